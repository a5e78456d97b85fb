using System;
using System.IO;
using System.Net;
using System.Threading;

namespace MelleVex.Downloader
{
    /// <summary>
    /// Downloads one resource into memory on a background thread. Each attempt tries the next location
    /// (the main one, then the mirrors) and the whole download is retried DownloadManager.MaxRetries times
    /// before it ends Cancelled. The body is read in one stream, so segments is not used.
    /// </summary>
    public class Downloader
    {
        private const int BUFFER_SIZE = 8192;

        private ResourceLocation[] _Locations;
        private volatile bool _CancelRequested;
        private HttpWebRequest _Request;
        private DateTime _WorkStarted;
        private long _Transfered;
        private long _FileSize;
        private DownloaderState _State;
        private readonly object _StateLock = new object();

        public event EventHandler StateChanged;

        public ResourceLocation ResourceLocation { get; private set; }
        public MemoryStream MemoryStream { get; private set; }

        public DownloaderState State
        {
            get { return _State; }
        }

        /// <summary>
        /// Size reported by the server; 0 until connected or when the server gives none.
        /// </summary>
        public long FileSize
        {
            get { return Interlocked.Read(ref _FileSize); }
        }

        public long Transfered
        {
            get { return Interlocked.Read(ref _Transfered); }
        }

        /// <summary>
        /// Percentage done, 0 to 100; 100 once completed even when the size was unknown.
        /// </summary>
        public double Progress
        {
            get
            {
                if (_State == DownloaderState.Completed)
                    return 100;
                long size = FileSize;
                return size > 0 ? Math.Min(100.0, Transfered * 100.0 / size) : 0;
            }
        }

        /// <summary>
        /// Bytes per second while working; 0 otherwise.
        /// </summary>
        public double Rate
        {
            get
            {
                if (_State != DownloaderState.Working)
                    return 0;
                double seconds = (DateTime.UtcNow - _WorkStarted).TotalSeconds;
                return seconds > 0 ? Transfered / seconds : 0;
            }
        }

        public bool IsEnded
        {
            get { return _State == DownloaderState.Completed || _State == DownloaderState.Cancelled; }
        }

        public Downloader(ResourceLocation rl, ResourceLocation[] mirrors, int segments)
        {
            ResourceLocation = rl;
            mirrors = mirrors ?? new ResourceLocation[0];
            _Locations = new ResourceLocation[mirrors.Length + 1];
            _Locations[0] = rl;
            mirrors.CopyTo(_Locations, 1);
            _State = DownloaderState.NeedToPrepare;
        }

        public void Start()
        {
            if (_State != DownloaderState.NeedToPrepare)
                return;

            Thread thread = new Thread(_Run);
            thread.IsBackground = true;
            thread.Name = "Downloader " + ResourceLocation.URL;
            thread.Start();
        }

        /// <summary>
        /// Stops the transfer; the download thread then ends the download Cancelled.
        /// </summary>
        public void Cancel()
        {
            _CancelRequested = true;
            HttpWebRequest request = _Request;
            if (request != null)
                request.Abort();
            if (_State == DownloaderState.NeedToPrepare)
                _SetState(DownloaderState.Cancelled);
        }

        private void _Run()
        {
            for (int attempt = 0; attempt <= DownloadManager.MaxRetries && !_CancelRequested; attempt++)
            {
                try
                {
                    _Download(_Locations[attempt % _Locations.Length]);
                    _SetState(DownloaderState.Completed);
                    return;
                }
                catch
                {
                }
            }

            _SetState(DownloaderState.Cancelled);
        }

        /// <summary>
        /// Connecting is raised once the server has answered, so FileSize is known to its handlers.
        /// </summary>
        private void _Download(ResourceLocation location)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(location.URL);
            if (DownloadManager.Proxy != null)
                request.Proxy = DownloadManager.Proxy;
            _Request = request;

            using (WebResponse response = request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                MemoryStream memory = new MemoryStream(response.ContentLength > 0 ? (int)response.ContentLength : BUFFER_SIZE);
                Interlocked.Exchange(ref _Transfered, 0);
                Interlocked.Exchange(ref _FileSize, Math.Max(0, response.ContentLength));
                _SetState(DownloaderState.Connecting);

                _WorkStarted = DateTime.UtcNow;
                _SetState(DownloaderState.Working);

                byte[] buffer = new byte[BUFFER_SIZE];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    if (_CancelRequested)
                        throw new OperationCanceledException("Download cancelled");
                    memory.Write(buffer, 0, read);
                    Interlocked.Add(ref _Transfered, read);
                }

                memory.Position = 0;
                MemoryStream = memory;
            }
            _Request = null;
        }

        /// <summary>
        /// An ended download keeps its end state: a Cancel before the thread connects ends it at
        /// once, and the thread then finds it ended.
        /// </summary>
        private void _SetState(DownloaderState state)
        {
            lock (_StateLock)
            {
                if (IsEnded)
                    return;
                _State = state;
            }
            EventHandler handler = StateChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
