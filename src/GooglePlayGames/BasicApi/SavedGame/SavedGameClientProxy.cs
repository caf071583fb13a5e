namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Data source option.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Read cache or consult the network.  Buyer beware.  
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Force a read from the network.
        /// </summary>
        ReadNetworkOnly
    }

    /// <summary>
    /// Enumeration for the possible values returned from interactive UI
    /// </summary>
    public enum SelectUIStatus
    {
        /// <summary>
        /// Success!  A saved game has been selected
        /// </summary>
        SavedGameSelected = 1,

        /// <summary>
        /// The user closed the UI manually
        /// </summary>
        UserClosedUI = 2,

        /// <summary>
        /// The data for the request was not available
        /// </summary>
        InternalError = -1,

        /// <summary>
        /// The request timed out.
        /// </summary>
        TimeoutError = -2,

        /// <summary>
        /// The user needs to sign in before requesting data
        /// </summary>
        AuthenticationError = -3,

        /// <summary>
        /// The request contained bad input.
        /// </summary>
        BadInputError = -4
    }
}
