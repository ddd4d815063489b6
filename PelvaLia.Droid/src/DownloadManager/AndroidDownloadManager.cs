/*
 * Downloads files over HTTP on background tasks and tracks them in an observable queue. Start
 * fixes the destination, marks the file PENDING, queues it and runs DownloadAsync. DownloadAsync
 * streams the body into a ".download" sibling, swaps it into place and sets a final status. The
 * temporary file is then deleted and the entry leaves the queue. Caller and worker threads both
 * touch the queue, so each access locks it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using PelvaLia.Interfaces;

namespace PelvaLia.Droid.DownloadManager
{
    /// <summary>
    /// 下载管理：HttpClient下载到指定路径，先写临时文件，完成后改名
    /// </summary>
    public class AndroidDownloadManager : IDownloadManager
    {
        private static readonly HttpClient httpClient = new HttpClient();
        private readonly ObservableCollection<IDownloadFile> queue = new ObservableCollection<IDownloadFile>();

        /// <summary>
        /// Returns a copy made under the lock, so AbortAll can enumerate it while downloads finish
        /// and remove themselves.
        /// </summary>
        public IEnumerable<IDownloadFile> Queue { get { lock (queue) return queue.ToList(); } }

        /// <summary>
        /// Handlers attach to the inner collection and run on whichever thread adds or removes; for
        /// removals that is the worker thread.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { queue.CollectionChanged += value; }
            remove { queue.CollectionChanged -= value; }
        }

        public Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }

        public IDownloadFile CreateDownloadFile(string url) => CreateDownloadFile(url, null);

        public IDownloadFile CreateDownloadFile(string url, IDictionary<string, string> headers) => new DownloadFile(url, headers);

        public void Start(IDownloadFile file, bool mobileNetworkAllowed = true)
        {
            // Only DownloadFile instances are accepted; any other IDownloadFile throws
            // InvalidCastException here.
            var downloadFile = (DownloadFile)file;
            downloadFile.DestinationPathName = PathNameForDownloadedFile?.Invoke(file) ?? downloadFile.DestinationPathName;
            downloadFile.Status = DownloadFileStatus.PENDING;
            lock (queue) queue.Add(file);
            // Not awaited: DownloadAsync catches its own errors and reports them through Status.
            Task.Run(() => DownloadAsync(downloadFile));
        }

        public void Abort(IDownloadFile file) => ((DownloadFile)file).Cancellation.Cancel();

        public void AbortAll()
        {
            foreach (var file in Queue)
            {
                Abort(file);
            }
        }

        private async Task DownloadAsync(DownloadFile file)
        {
            var token = file.Cancellation.Token;
            var tempPath = file.DestinationPathName + ".download";
            try
            {
                file.Status = DownloadFileStatus.RUNNING;
                using (var request = new HttpRequestMessage(HttpMethod.Get, file.Url))
                {
                    foreach (var header in file.Headers)
                    {
                        // Returns false instead of throwing for headers that do not belong on a
                        // request, so such headers are silently dropped.
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    // ResponseHeadersRead returns once the headers arrive, so the body is streamed
                    // below rather than buffered whole.
                    using (var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token))
                    {
                        response.EnsureSuccessStatusCode();
                        // This is 0 when the server sends no Content-Length.
                        file.TotalBytesExpected = response.Content.Headers.ContentLength ?? 0;
                        Directory.CreateDirectory(Path.GetDirectoryName(file.DestinationPathName));
                        using (var input = await response.Content.ReadAsStreamAsync())
                        using (var output = File.Create(tempPath))
                        {
                            var buffer = new byte[81920];
                            int read;
                            while ((read = await input.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                            {
                                await output.WriteAsync(buffer, 0, read, token);
                                file.TotalBytesWritten += read;
                            }
                        }
                    }
                }
                // File.Move fails if the target exists, so an older copy is deleted first; a
                // missing file is no error for File.Delete.
                File.Delete(file.DestinationPathName);
                File.Move(tempPath, file.DestinationPathName);
                file.Status = DownloadFileStatus.COMPLETED;
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                // Only cancellations from Abort land here; other cancellations, such as an
                // HttpClient timeout, fall through and are reported as FAILED.
                file.Status = DownloadFileStatus.CANCELED;
            }
            catch (Exception ex)
            {
                // Details are set before Status, so a Status handler can already read the message.
                file.StatusDetails = ex.Message;
                file.Status = DownloadFileStatus.FAILED;
            }
            finally
            {
                File.Delete(tempPath);
                lock (queue) queue.Remove(file);
            }
        }
    }
}
