namespace PelvaLia.Interfaces
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System;

    /// <summary>
    /// Download manager for handle the download queue, manage the download files by file's status,
    /// start, pause and continue the download by start, abort methods.
    /// </summary>
    public interface IDownloadManager
    {
        /// <summary>
        /// Represents the download queue, can add or delete queue.
        /// </summary>
        /// <value>Download file queue</value>
        IEnumerable<IDownloadFile> Queue { get; }

        /// <summary>
        /// Occurs when queue of DownloadManager changed.
        /// </summary>
        event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Gets or sets download path
        /// </summary>
        /// <value>Downlaod path</value>
        Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }

        /// <summary>
        /// To Create a download file with a url
        /// </summary>
        /// <param name="url">Network file url</param>
        /// <returns>Download file</returns>
        IDownloadFile CreateDownloadFile(string url);

        /// <summary>
        /// To Create a download file with url and custom http headers
        /// </summary>
        /// <returns>The download file.</returns>
        /// <param name="url">URL.</param>
        /// <param name="headers">Headers.</param>
        IDownloadFile CreateDownloadFile(string url, IDictionary<string, string> headers);

        /// <summary>
        /// Start the specified file and downloadMobileNetworkAllowed.
        /// </summary>
        /// <param name="file">File.</param>
        /// <param name="mobileNetworkAllowed">If set to <c>true</c> mobile network allowed.</param>
        void Start(IDownloadFile file, bool mobileNetworkAllowed = true);

        /// <summary>
        /// To Pause and continue the download
        /// </summary>
        /// <param name="file">Download file</param>
        void Abort(IDownloadFile file);

        /// <summary>
        /// To pause all the download
        /// </summary>
        void AbortAll();
    }
}
