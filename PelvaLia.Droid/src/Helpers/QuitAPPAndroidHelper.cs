/*
 * Ends the app by killing its own process at once, so no code after the QuitAPP call runs.
 */
namespace PelvaLia.Droid.Helpers
{
    using Android.OS;
    using PelvaLia.Interfaces;
    
    /// <summary>
    /// 退出应用帮助类
    /// </summary>
    public class QuitAPPAndroidHelper : IQuitAPPHelper
    {
        /// <summary>
        /// 退出应用
        /// </summary>
        public void QuitAPP()
        {
            Process.KillProcess(Process.MyPid());
        }
    }
}
