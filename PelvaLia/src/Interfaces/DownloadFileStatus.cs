namespace PelvaLia.Interfaces
{
    /// <summary>
    /// File status
    /// </summary>
    public enum DownloadFileStatus
    {
        /// <summary>
        /// The file have been initialized
        /// </summary>
        INITIALIZED,
        /// <summary>
        /// The file are pending
        /// </summary>
        PENDING,
        /// <summary>
        /// The file are running, file are downloading
        /// </summary>
        RUNNING,
        /// <summary>
        /// The file download have been suspend
        /// </summary>
        PAUSED,
        /// <summary>
        /// The file have been complete
        /// </summary>
        COMPLETED,
        /// <summary>
        /// The file download have been canceled
        /// </summary>
        CANCELED,
        /// <summary>
        /// The file download failed
        /// </summary>
        FAILED
    }
}
