/*
 * Holds the state of one queued download: URL, headers, destination, status, progress and the
 * cancellation source the manager checks. Setters store the value at once but post PropertyChanged
 * to the UI thread, so a getter sees the new value before any handler runs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using PelvaLia.Interfaces;
using Xamarin.Forms;

namespace PelvaLia.Droid.DownloadManager
{
    /// <summary>
    /// 下载队列中的文件；属性变化在主线程通知
    /// </summary>
    public class DownloadFile : IDownloadFile
    {
        private DownloadFileStatus status;
        private string statusDetails;
        private float totalBytesExpected;
        private float totalBytesWritten;

        public DownloadFile(string url, IDictionary<string, string> headers)
        {
            Url = url;
            // A null header set becomes an empty one, so the manager can enumerate it without a
            // check.
            Headers = headers ?? new Dictionary<string, string>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Url { get; }

        public string DestinationPathName { get; set; }

        public IDictionary<string, string> Headers { get; }

        public DownloadFileStatus Status { get => status; set => Set(ref status, value); }

        public string StatusDetails { get => statusDetails; set => Set(ref statusDetails, value); }

        public float TotalBytesExpected { get => totalBytesExpected; set => Set(ref totalBytesExpected, value); }

        public float TotalBytesWritten { get => totalBytesWritten; set => Set(ref totalBytesWritten, value); }

        /// <summary>
        /// Created once and never replaced, so after Abort the same instance stays cancelled if it
        /// is started again.
        /// </summary>
        internal CancellationTokenSource Cancellation { get; } = new CancellationTokenSource();

        /// <summary>
        /// There is no equality check, so every assignment notifies. The handler reads the property
        /// later, and by then it may hold a newer value.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            Device.BeginInvokeOnMainThread(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)));
        }
    }
}
