using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Metadata of a saved game.
    /// </summary>
    public interface ISavedGameMetadata
    {
        /// <summary>
        /// Gets a value indicating whether the saved game is open.
        /// </summary>
        /// <value><c>true</c> if this instance is open; otherwise, <c>false</c>.</value>
        bool IsOpen
        {
            // Read-only: the interface has no setter, so callers cannot open or close a save
            // through it.
            get;
        }

        /// <summary>
        /// Gets the filename associated with this saved game
        /// </summary>
        /// <value>The filename.</value>
        string Filename
        {
            // Unlike CoverImageURL, no null case is stated for this value.
            get;
        }

        /// <summary>
        /// Gets the description of the saved game.
        /// </summary>
        /// <value>The description.</value>
        string Description
        {
            get;
        }

        /// <summary>
        /// Gets the URL for the image associated with this saved game,
        /// or <c>null</c> if there is no image associated with the saved game.
        /// </summary>
        /// <value>The cover image URL.</value>
        string CoverImageURL
        {
            // Test for null before loading an image from this value.
            get;
        }

        /// <summary>
        /// Gets the total (realtime) time spent playing this game.
        /// </summary>
        /// <value>The total time played.</value>
        TimeSpan TotalTimePlayed
        {
            // TimeSpan is a value type, so this getter cannot return null.
            get;
        }

        /// <summary>
        /// Gets the last modified timestamp.
        /// </summary>
        /// <value>The last modified timestamp.</value>
        DateTime LastModifiedTimestamp
        {
            // DateTime is a value type and cannot be null. This contract does not fix its Kind, so
            // compare timestamps with care.
            get;
        }
    }

    /// <summary>
    /// Indicates the status of the data associated with a call to ISavedGame
    /// </summary>
    public enum SavedGameRequestStatus
    {
        /// <summary>
        /// Success
        /// </summary>
        Success = 1,

        /// <summary>
        /// The request timed out.
        /// </summary>
        TimeoutError = -1,

        /// <summary>
        /// The data for the request was not available
        /// </summary>
        InternalError = -2,

        /// <summary>
        /// The user needs to sign in before requesting data
        /// </summary>
        AuthenticationError = -3,

        /// <summary>
        /// The request contained bad input.
        /// </summary>
        BadInputError = -4,
    }
}
