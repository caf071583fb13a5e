namespace GooglePlayGames.BasicApi.SavedGame
{ 
    /// <summary>
    /// A strategy for resolving a conflict.
    /// </summary>
    public enum ConflictResolutionStrategy {
      /// <summary>
      /// Select the data with highest progress.
      /// The original snapshot data will be used if the progress is equal. 
      /// </summary>
      UseLongestPlaytime,

      /// <summary>
      /// Select the original snapshot data.
      /// </summary>
      UseOriginal,

      /// <summary>
      /// Select the unmerged snapshot data.
      /// </summary>
      UseUnmerged
    }

    /// <summary>
    /// A callback to resolve a conflict.
    /// </summary>
    /// <param name="resolver">Resolver.</param>
    /// <param name="original">Original metadata</param>
    /// <param name="originalData">Original data.</param>
    /// <param name="unmerged">Unmerged metadata.</param>
    /// <param name="unmergedData">Unmerged data.</param>
    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, 
                            ISavedGameMetadata unmerged, byte[] unmergedData);

    /// <summary>
    /// Conflict resolver.  This interface represents a callback to
    /// resolve a conflict when opening of a saved game.  There will be 
    /// an "original", which refers to the version already in the cloud
    /// and an "unmerged" snapshot, which are local changes that occurred
    /// while offline.
    /// </summary>
    public interface IConflictResolver {

        /// <summary>
        /// Takes the chosen metadata as a parameter.
        /// This chosen data should be what is stored when the game is saved.
        /// </summary>
        /// <param name="chosenMetadata">Resolved snapshot metadata.</param>
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }
}
