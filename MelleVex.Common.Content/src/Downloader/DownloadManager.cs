using System.Collections.Generic;
using System.Net;

namespace MelleVex.Downloader
{
    /// <summary>
    /// Holds every download added and not yet cleared, with the settings they share.
    /// </summary>
    public static class DownloadManager
    {
        private static readonly List<Downloader> _Downloads = new List<Downloader>();

        /// <summary>
        /// Attempts after the first one before a download ends Cancelled.
        /// </summary>
        public static int MaxRetries { get; set; }

        public static WebProxy Proxy { get; private set; }

        /// <summary>
        /// The live list; change it through Add and ClearEnded.
        /// </summary>
        public static List<Downloader> Downloads
        {
            get { return _Downloads; }
        }

        /// <summary>
        /// Bytes per second of all working downloads together.
        /// </summary>
        public static double TotalDownloadRate
        {
            get
            {
                double rate = 0;
                lock (_Downloads)
                {
                    foreach (Downloader downloader in _Downloads)
                        rate += downloader.Rate;
                }
                return rate;
            }
        }

        /// <summary>
        /// A null proxy leaves requests on the default proxy.
        /// </summary>
        public static void SetProxy(WebProxy proxy)
        {
            Proxy = proxy;
        }

        public static void Add(Downloader downloader, bool autoStart)
        {
            lock (_Downloads)
                _Downloads.Add(downloader);

            if (autoStart)
                downloader.Start();
        }

        public static void ClearEnded()
        {
            lock (_Downloads)
                _Downloads.RemoveAll(d => d.IsEnded);
        }

        /// <summary>
        /// Cancels every download that has not ended.
        /// </summary>
        public static void Stop()
        {
            List<Downloader> active;
            lock (_Downloads)
                active = _Downloads.FindAll(d => !d.IsEnded);

            foreach (Downloader downloader in active)
                downloader.Cancel();
        }
    }
}
