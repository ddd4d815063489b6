namespace PelvaLia.Models
{
    /// <summary>
    /// App最新版本
    /// </summary>
    public class MobileVersion
    {
        public string Version { get; set; }

        public string ChinaServerAPKDownloadUrl { get; set; }

        public string HKServerAPKDownloadUrl { get; set; }
    }
}
