namespace PelvaLia.Helpers
{
    /// <summary>
    /// 请求头RawName常量
    /// </summary>
    public class RequestRawNames
    {
        /// <summary>
        /// 查看和上传设备
        /// </summary>
        public const string Devices = "Devices";

        /// <summary>
        /// 查看和上传设备系统
        /// </summary>
        public const string OS = "OS";

        /// <summary>
        /// IP地址
        /// </summary>
        public const string IP = "IP";
    }
}
