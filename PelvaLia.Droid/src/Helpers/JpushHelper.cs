/*
 * Forwards alias set and delete requests to the JPush SDK with the Context shared through
 * VersionManagerConfig, passing the caller's sequence number through unchanged.
 */
using CN.Jpush.Android.Api;
using PelvaLia.Droid.DownloadManager;
using PelvaLia.Interfaces;

namespace PelvaLia.Droid.Helpers
{
    public class JPushHelper : IJPushHelper
    {
        public void DeleteAlias(int sequence)
        {
            JPushInterface.DeleteAlias(VersionManagerConfig.Context, sequence);
        }

        public void SetAlias(int sequence, string alias)
        {
            JPushInterface.SetAlias(VersionManagerConfig.Context, sequence, alias);
        }
    }
}
