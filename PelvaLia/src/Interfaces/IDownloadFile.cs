/*
 * Describes one download. Callers set the destination and read the URL, headers, status and byte
 * counts, and changes are raised through INotifyPropertyChanged.
 */
namespace PelvaLia.Interfaces
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// A file in the download queue.
    /// </summary>
    public interface IDownloadFile : INotifyPropertyChanged
    {
        string Url { get; }

        string DestinationPathName { get; set; }

        IDictionary<string, string> Headers { get; }

        DownloadFileStatus Status { get; }

        string StatusDetails { get; }

        float TotalBytesExpected { get; }

        float TotalBytesWritten { get; }
    }
}
