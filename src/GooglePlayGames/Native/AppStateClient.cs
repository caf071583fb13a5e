/*
 * Internal interface that loads or updates byte data for a numbered slot, reporting to a listener.
 */
namespace GooglePlayGames.Native
{
    using GooglePlayGames.BasicApi;

    internal interface AppStateClient
    {
        void LoadState(int slot, OnStateLoadedListener listener);

        void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
    }
}
