/*
 * Runs HTTP downloads through the static DownloadManager, with at most MaxConcurrentDownloads
 * handed to it at once and the rest waiting in _DownloadQueue. Download creates a Downloader and
 * queues it; the worker in _DownloadLoop moves queued items into _DownloadIndex and the manager as
 * slots free up, then sleeps on _DownloadResetEvent. A 250 ms timer reports progress to each
 * status handler, accumulates byte totals and refreshes DownloadRate, while the StateChanged
 * handler delivers results and removes finished downloads. _UpdateProgressSync serializes the
 * queue, the byte counters and the index bookkeeping across caller, worker, timer and downloader
 * threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using MelleVex.Downloader;
using System.Net;
using MelleVex.Data;
using MelleVex.Common.Content;
using MelleVex.Data.Collections;
using System.Threading;


namespace MelleVex.Common.Content
{
    public class DownloadEngine : BindableObject, IDownloadEngine, IDisposable
    {
        /// <summary>
        /// Pairs a not-yet-started Downloader with the handlers it will report to.
        /// </summary>
        private class PendingDownload
        {
            public DownloadData DownloadData {get;set;}
            public MelleVex.Downloader.Downloader Downloader { get; set; }
        }

        private class DownloadData
        {
            public FileDownloadStatusHandler StatusHandler { get; set; }
            public FileDownloadResultHandler ResultHandler { get; set; }
        }
        #region publics
        /// <summary>
        /// This property defines the time we will wait after a network failure
        /// before we try to connect to the internet
        /// </summary>
        public TimeSpan InterruptedNetworkWait
        { get; set; }

        /// <summary>
        /// Returns the last time we got an unrecoverable failure
        /// trying to download something (such as: NotFound, or slow connection)
        /// </summary>
        public DateTime LastInternetFailure
        {
            get
            {
                return _LastInternetFailure;
            }

        }

        /// <summary>
        /// Set from the timer; PropertyChanged is raised only when the value actually changes.
        /// </summary>
        public double DownloadRate
        {
            get
            {
                return _DownloadRate;
            }
            set
            {
                if (_DownloadRate == value)
                    return;

                _DownloadRate = value;
                RaisePropertyChanged("DownloadRate");
            }
        }

        /// <summary>
        /// Requested grows by each download's FileSize when it reaches Connecting and downloaded
        /// grows by timer deltas; both drop by a download's share when it ends, so the difference
        /// covers active downloads only.
        /// </summary>
        public long BytesRemaining
        {
            get { return _TotalBytesRequested - _TotalBytesDownloaded; }
        }

        /// <summary>
        /// Counts what the manager holds, not items still waiting in _DownloadQueue.
        /// </summary>
        public int Downloads
        {
            get { return DownloadManager.Downloads.Count; }
        }

        public int MaxConcurrentDownloads{get;set;}

        #endregion

        #region privates
        private DateTime _LastInternetFailure;

        private System.Timers.Timer _UpdateDownloadStatsTimer;

        private double _DownloadRate = 0;

        private Thread _DownloadThread;
        private Queue<PendingDownload> _DownloadQueue;

        private object _UpdateProgressSync;
        private long _TotalBytesDownloaded = 0;
        private long _TotalBytesRequested = 0;
        /// <summary>
        /// Bytes of each downloader already added to _TotalBytesDownloaded; an entry appears on the
        /// first timer tick that sees the downloader.
        /// </summary>
        private ThreadSafeDictionary<Downloader.Downloader, long> _AmountDownloaded;
        /// <summary>
        /// Handlers of each downloader given to the manager; the worker adds entries and
        /// StateChanged removes them when a download completes or is cancelled.
        /// </summary>
        private ThreadSafeDictionary<Downloader.Downloader, DownloadData> _DownloadIndex;
        private ManualResetEvent _DownloadResetEvent;
        /// <summary>
        /// True only while the worker is blocked or about to block; Download and the timer Set the
        /// event only then.
        /// </summary>
        private volatile bool _IsWaiting =false;
        private bool _ContinueDownloadWorker;
        #endregion

        #region ctor
        public DownloadEngine(WebProxy proxy)
        {

            // These are static DownloadManager settings, so they are shared with every other
            // engine instance.
            DownloadManager.MaxRetries = 2;
            DownloadManager.SetProxy(proxy);
            
            this.MaxConcurrentDownloads = 10;
            this.InterruptedNetworkWait = new TimeSpan(00, 5, 0);

            _AmountDownloaded = new ThreadSafeDictionary<Downloader.Downloader, long>();
            _UpdateProgressSync = new object();
            _DownloadIndex = new ThreadSafeDictionary<Downloader.Downloader, DownloadData>();
            _DownloadQueue = new Queue<PendingDownload>();

            // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the handler
            // takes _UpdateProgressSync.
            _UpdateDownloadStatsTimer = new System.Timers.Timer(250);
            _UpdateDownloadStatsTimer.Elapsed += new System.Timers.ElapsedEventHandler(_UpdateDownloadStatsTimer_Elapsed);
            _UpdateDownloadStatsTimer.Start();

            _DownloadResetEvent = new ManualResetEvent(false);
            _ContinueDownloadWorker = true;
            _DownloadThread = ThreadFactory.CreateThread(_DownloadLoop);
            _DownloadThread.Priority = ThreadPriority.BelowNormal;
            _DownloadThread.Name = "DownloadEngine Worker Thread";
            _DownloadThread.Start();
        }

        #endregion

        /// <summary>
        /// Runs every 250 ms. On a downloader's first tick it only records a baseline of 0, and later
        /// ticks add the bytes moved since the previous tick. The tick also wakes the worker when
        /// queued work is waiting, in case a Set from Download was missed.
        /// </summary>
        void _UpdateDownloadStatsTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // A tick already queued when Dispose clears the flag returns without touching state.
            if (!_ContinueDownloadWorker)
                return;

            lock (_UpdateProgressSync)
            {
                _DownloadIndex.AcquireReadLock();
                try
                {
                    foreach (Downloader.Downloader downloader in _DownloadIndex.Keys)
                    {
                            
                        if (!_AmountDownloaded.ContainsKey(downloader))
                        {
                            _AmountDownloaded.Add(downloader, 0);
                        }
                        else
                        {
                            _TotalBytesDownloaded += _GetTransferred(downloader);
                        }

                        // Status handlers run on the timer thread while _UpdateProgressSync and
                        // the index read lock are both held.
                        _DownloadIndex[downloader].StatusHandler(downloader.ResourceLocation.URL, downloader.Progress);
                    }
                }
                finally
                {
                    _DownloadIndex.ReleaseReadLock();
                }

                DownloadRate = DownloadManager.TotalDownloadRate;

                if(_DownloadQueue.Count>0 && _IsWaiting)
                    _DownloadResetEvent.Set();
            }
        }

        /// <summary>
        /// Returns bytes moved since the last call and advances the record. Example: record 4000,
        /// Transfered 6500 returns 2500 and sets the record to 6500; if Transfered then reads 3000,
        /// the negative delta is clamped to 0 and the record stays 6500.
        /// </summary>
        private long _GetTransferred(Downloader.Downloader downloader)
        {
            long downloadedSinceLast = downloader.Transfered - _AmountDownloaded[downloader];
            if (downloadedSinceLast <0)
                downloadedSinceLast = 0;
            
            _AmountDownloaded[downloader] = _AmountDownloaded[downloader] + downloadedSinceLast;
            return downloadedSinceLast;
        }


        #region IDownloadEngine Members

        /// <summary>
        /// Returns true for any address without checking it.
        /// </summary>
        public bool FileExists(string remoteAddress)
        {
            return true;
        }

        /// <summary>
        /// Queues the requested item for download. Progress and the downloaded
        /// stream are reported through the given handlers.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="statusHandler"></param>
        /// <param name="resultHandler"></param>
        public void Download(String address, FileDownloadStatusHandler statusHandler,
                                FileDownloadResultHandler resultHandler)
        {
            // A null or empty address first gets a failed result through resultHandler, then an
            // exception is thrown to the caller.
            if (address == null || address == String.Empty)
            {
                resultHandler(false, address, null);
                throw new Exception("Invalid download address specified");
            }
   
            Downloader.Downloader downloader = new Downloader.Downloader(new ResourceLocation() { URL = address, ProtocolProviderType = "http" }, null, 1);
            // Wired before queuing, so any state change after the manager gets the downloader
            // reaches this engine.
            downloader.StateChanged += new EventHandler(downloader_StateChanged);

            lock (_UpdateProgressSync)
                _DownloadQueue.Enqueue(new PendingDownload()
                {
                    Downloader = downloader,
                    DownloadData = new DownloadData()
                    {
                        ResultHandler = resultHandler,
                        StatusHandler = statusHandler
                    }
                });

            

            if (_IsWaiting)
                _DownloadResetEvent.Set();
        }

        /// <summary>
        /// For Completed or Cancelled, calls the status handler and then the result handler, with
        /// success only for Completed, all while _UpdateProgressSync is held, so handlers must not
        /// wait on work that needs that lock. Connecting adds the file size to the requested total.
        /// </summary>
        void downloader_StateChanged(object sender, EventArgs e)
        {
            if (!_ContinueDownloadWorker)
                return;

            bool clearEnded = false;

            lock (_UpdateProgressSync)
            {
                Downloader.Downloader downloader = sender as Downloader.Downloader;
                if (downloader.State == DownloaderState.Completed || downloader.State == DownloaderState.Cancelled)
                {
                    FileDownloadStatusHandler statusHandler = _DownloadIndex[downloader].StatusHandler;
                    FileDownloadResultHandler resultHandler = _DownloadIndex[downloader].ResultHandler;

                    statusHandler(downloader.ResourceLocation.URL, downloader.Progress);
                    resultHandler(downloader.State == DownloaderState.Completed, downloader.ResourceLocation.URL, downloader.MemoryStream);

                    // A download that ended before any tick has no record and added nothing to
                    // downloaded, so only its FileSize is taken back from requested.
                    if (_AmountDownloaded.ContainsKey(downloader))
                    {
                        // Fiddle with overall bytes downloaded
                        _TotalBytesDownloaded += _GetTransferred(downloader);

                        // Example: FileSize 6000 was added at Connecting and the record was 4000;
                        // with Transfered 6000 the final delta adds 2000 and the record becomes
                        // 6000, and subtracting 6000 from both totals removes this download's
                        // whole share.
                        _TotalBytesRequested -= _AmountDownloaded[downloader];
                        _TotalBytesDownloaded -= _AmountDownloaded[downloader];
                        
                        _AmountDownloaded.Remove(downloader);
                    }
                    else
                        _TotalBytesRequested -= downloader.FileSize;

                    _DownloadIndex.Remove(downloader);

                    clearEnded = true;
                }
                else if (downloader.State == DownloaderState.Connecting)
                {
                    _TotalBytesRequested += downloader.FileSize;
                }
            }

            // ClearEnded runs after the lock is released.
            if (clearEnded)
                // Clear out ended downloads
                DownloadManager.ClearEnded();
        }

        /// <summary>
        /// Example: with MaxConcurrentDownloads 10 and 7 downloads in the manager, up to 3 queued
        /// items start this pass. The index entry is added before the manager gets the downloader,
        /// so StateChanged finds its handlers.
        /// </summary>
        private void _DownloadLoop()
        {
            while (_ContinueDownloadWorker)
            {
                if (DownloadManager.Downloads.Count < MaxConcurrentDownloads)
                {
                    int slotsToFill = MaxConcurrentDownloads - DownloadManager.Downloads.Count;
                    lock (_UpdateProgressSync)
                        for (int i = 0; i < slotsToFill && _DownloadQueue.Count > 0; i++)
                        {
                            PendingDownload pendingDownload = _DownloadQueue.Dequeue();
                            _DownloadIndex.Add(pendingDownload.Downloader, pendingDownload.DownloadData);
                            DownloadManager.Add(pendingDownload.Downloader, true);
                        }
                }

                // The reset comes before the flag is read, so a Set from Dispose or Download after
                // that read is kept.
                _DownloadResetEvent.Reset();
                if (_ContinueDownloadWorker)
                {
                    // _IsWaiting is set under _UpdateProgressSync so that the timer sees it in step
                    // with the wait.
                    lock (_UpdateProgressSync)
                        _IsWaiting = true;
                    
                    _DownloadResetEvent.WaitOne();

                    lock (_UpdateProgressSync)
                        _IsWaiting = false;
                }
            }
        }

        /// <summary>
        /// Clears the flag first so ticks and state changes during shutdown return early, then
        /// stops the timer and wakes the worker so it leaves its loop, and calls the static
        /// DownloadManager.Stop. The worker is not joined.
        /// </summary>
        public void Dispose()
        {
            _ContinueDownloadWorker = false; ;

            lock (_UpdateProgressSync)
            {
                _UpdateDownloadStatsTimer.Stop();
                if (_DownloadResetEvent != null)
                    _DownloadResetEvent.Set();
            }

            DownloadManager.Stop();
        }

        /// <summary>
        /// Zeroes the byte counters, drops queued items and stops the manager, all under the lock;
        /// _DownloadIndex and _AmountDownloaded keep their entries, and the worker and timer keep
        /// running.
        /// </summary>
        public void Abort()
        {
            lock (_UpdateProgressSync)
            {
                _TotalBytesDownloaded = 0;
                _TotalBytesRequested = 0;
                _DownloadQueue.Clear();

                DownloadManager.Stop();
            }
        }
        #endregion


    }
}
