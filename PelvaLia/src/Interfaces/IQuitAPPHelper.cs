namespace PelvaLia.Interfaces
{
    /// <summary>
    /// 平台相关退出App操作
    /// </summary>
    public interface IQuitAPPHelper
    {
        /// <summary>
        /// 退出当前App
        /// </summary>
        void QuitAPP();
    }
}
