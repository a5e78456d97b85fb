/*
 * Fetches content for uris on a dedicated acquisition thread and hands results to callers through
 * DownloadNotifier. AcquireAsync queues a request, the loop thread dequeues it, and _AcquireAsync
 * sends it either to the ServiceConnector or to a DownloadEngine; downloaded streams are also
 * written to disk by a BackgroundCacher under a name from _GetCachePath. The engine and cacher are
 * static and shared by every instance and counted by _ReferenceCount, so the first constructor
 * makes them and the Dispose that brings the count to zero tears them down.
 */
using MelleVex.Data.Collections;
using MelleVex.Data;
using MelleVex.Vallerel.VPWS;
using MelleVex.Settings;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Caching.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Caching.BackingStoreImplementations;
using Microsoft.Practices.EnterpriseLibrary.Common.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using MelleVex.Common.IO;
using MelleVex.Downloader;
using MelleVex.Data.Exceptions;

namespace MelleVex.Common.Content
{
    class ContentAcquirer
    {
        /// <summary>
        /// Number of live instances sharing the static engine and cacher; the constructor raises it
        /// and Dispose lowers it, with no lock around either.
        /// </summary>
        private static int _ReferenceCount = 0;
        private static BackgroundCacher _BackgroundCacher;
        private static DownloadEngine _DownloadEngine;
        private string _CachePath;
        private Thread _AcquisitionThread;
        private bool _ContinueAcquisitionThread = false;
        /// <summary>
        /// Uris with a fetch in flight; a second request for one of these only registers its
        /// handler and shares the first fetch's completion.
        /// </summary>
        private ThreadSafeList<string> _CurrentDownloadRequests;
        private Queue<PendingAcquisition> _PendingAcquisitions;
        private static List<IResource> _Resources;
        /// <summary>
        /// Held for all of _AcquireAsync and for the shared teardown in Dispose, so the engine and
        /// cacher are not disposed while a request is being dispatched.
        /// </summary>
        private object _ContentAcquisitionLock = new object();
        /// <summary>
        /// Created by the acquisition thread itself when it starts; AcquireAsync and Dispose only
        /// Set it once that thread has raised _IsWaiting.
        /// </summary>
        private ManualResetEvent _WaitHandle;
        private bool _IsWaiting = false;
        private Version _MelleVexVersion;
        private ServiceConnector _ServiceConnector;

        /// <summary>
        /// Guards _PendingAcquisitions, a plain Queue shared by callers of AcquireAsync and the
        /// acquisition thread.
        /// </summary>
        private object _PendingAcquisitionLock;

        /// <summary>
        /// Reads the shared engine, so the three counters cover downloads from every instance, and
        /// return 0 once the last instance has disposed the engine.
        /// </summary>
        public long BytesRemaining
        {
            get
            {
                if (_DownloadEngine != null)
                    return _DownloadEngine.BytesRemaining;

                return 0;
            }
        }

        public double DownloadRate
        {
            get
            {
                if (_DownloadEngine != null)
                    return _DownloadEngine.DownloadRate;

                return 0;
            }
        }

        public int Downloads
        {
            get
            {
                if (_DownloadEngine != null)
                    return _DownloadEngine.Downloads;

                return 0;
            }
        }

        /// <summary>
        /// Queue, in-flight list and thread belong to this instance; the shared engine and cacher
        /// are created only when their static fields are null, that is for the first instance or
        /// after the last one was disposed.
        /// </summary>
        public ContentAcquirer(string cachePath, Version melleVexVersion, ServiceConnector serviceConnector)
        {
            _ServiceConnector = serviceConnector;
            _CachePath = cachePath;
            _MelleVexVersion = melleVexVersion;

            _CurrentDownloadRequests = new ThreadSafeList<string>();
            _PendingAcquisitions = new Queue<PendingAcquisition>();

            if (_DownloadEngine == null)
            {
                _DownloadEngine = new DownloadEngine(Web.GetProxy());
            }

            if (_BackgroundCacher == null)
            {
                _BackgroundCacher = new BackgroundCacher();
            }
            if (_Resources == null)
            {
                _Resources = new List<IResource>();
            }
            _PendingAcquisitionLock = new object();

            _ReferenceCount++;

            _ContinueAcquisitionThread = true;
            _AcquisitionThread = new Thread(_ContentAcquisitionLoop);
            _AcquisitionThread.Priority = ThreadPriority.BelowNormal;
            _AcquisitionThread.Name = "ContentAcquisition";
            _AcquisitionThread.Start();
        }

        /// <summary>
        /// Blocks on _WaitHandle while the queue is empty. Once a request is seen, the inner loop
        /// takes over and polls the queue every 10 ms until Dispose clears the flag, without going
        /// back to the wait.
        /// </summary>
        void _ContentAcquisitionLoop()
        {
            _IsWaiting = false;

            _WaitHandle = new ManualResetEvent(true);
            
            while (_ContinueAcquisitionThread)
            {

                int count = 0;
                lock (_PendingAcquisitionLock)
                    count = _PendingAcquisitions.Count;

                if (count > 0)
                {
                    while (_ContinueAcquisitionThread)
                    {
                        PendingAcquisition pending = null;

                        lock (_PendingAcquisitionLock)
                        {
                            if (_PendingAcquisitions.Count > 0)
                                pending = _PendingAcquisitions.Dequeue();
                        }

                        if (pending != null)
                        {
                            // _AcquireAsync only starts the fetch and returns; results arrive
                            // later through callbacks on other threads.
                            _AcquireAsync(pending.Uri, pending.ProgressHandler);
                        }

                        Thread.Sleep(10);
                    }
                    
                }
                else
                {
                    // The reset comes before the flag and a second look at the queue, so a request
                    // queued after the first look, or a Dispose, still wakes the thread.
                    _WaitHandle.Reset();
                    _IsWaiting = true;
                    lock (_PendingAcquisitionLock)
                        count = _PendingAcquisitions.Count;

                    // The flag is checked again so a Dispose that ran before _IsWaiting was
                    // raised, and therefore did not Set, does not leave the thread blocked.
                    if (count == 0 && _ContinueAcquisitionThread)
                        _WaitHandle.WaitOne();
                }
            }
        }

        /// <summary>
        /// Registers the handler before the duplicate check, so every caller of a shared uri gets
        /// the one completion. The uri leaves _CurrentDownloadRequests when its callback runs, so a
        /// later request for it starts a new fetch.
        /// </summary>
        void _AcquireAsync(string uri, ContentLoadProgress progress)
        {
            lock (_ContentAcquisitionLock)
            {
                DownloadNotifier.Register(uri, progress);

                if (_CurrentDownloadRequests.Contains(uri))
                {
                    // Currently being downloaded
                    return;
                }

                _CurrentDownloadRequests.Add(uri);

                // Uris the service connector accepts go to the web service. Its item goes through
                // the notifier to every registered handler, and an error goes straight to this
                // request's handler and through the notifier.
                if (_ServiceConnector.IsValidServiceRequest(uri))
                {
                    _ServiceConnector.GetAsync(new Vallerel.VPWS.Request.GetRequest(uri), (response) =>
                        {
                            // Removed before anything is reported, so a handler that asks for the
                            // same uri again starts a fresh request.
                            _CurrentDownloadRequests.Remove(uri);

                            DownloadNotifier.ReportProgress(uri, 100);
                            if (response.HasError)
                            {
                                progress(new ContentProgressData()
                                {
                                    Error = response.ErrorMessage,
                                    Completed = true,
                                    Uri = uri
                                });

                                DownloadNotifier.NotifyCompletion(uri, null, response.ErrorMessage);
                            }
                            else
                            {
                                DownloadNotifier.NotifyCompletion(uri, null, null, (response as Vallerel.VPWS.Response.GetResponse).Item);
                            }
                        });
                }
                else
                {
                    _DownloadEngine.Download(uri,
                        (remoteAddress, percentage) =>
                        {
                            DownloadNotifier.ReportProgress(remoteAddress, percentage);
                        },
                    (succeeded, remoteAddress, memoryStream) =>
                        {
                            _CurrentDownloadRequests.Remove(uri);

                            if (succeeded)
                            {
                                // Listeners get the stream first; Queue then copies its bytes with
                                // ToArray, so the disk write does not read the stream the
                                // listeners were given.
                                DownloadNotifier.NotifyCompletion(remoteAddress, memoryStream, null);

                                // Cache the asset
                                _BackgroundCacher.Queue(_GetCachePath(remoteAddress), memoryStream);
                            }
                            else
                            {
                                // A failed download gives listeners a fixed description and no
                                // stream.
                                DownloadNotifier.NotifyCompletion(remoteAddress, null, new ErrorMessage() { ErrorDescription = "Failed to download asset" });
                            }

                        });
                }
            }
        }
        
        /// <summary>
        /// Puts a request for the given resource into the pending queue. The
        /// acquisition thread takes it from there and fetches it from the
        /// service or from the network.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="progress"></param>
        internal void AcquireAsync(string source, ContentLoadProgress progress)
        {
            // Only enqueues; _IsWaiting is cleared before Set so further calls skip the Set until
            // the thread waits again.
            lock (_PendingAcquisitionLock)
                _PendingAcquisitions.Enqueue(new PendingAcquisition(source, progress));
            
            if (_IsWaiting)
            {
                _IsWaiting = false;
                _WaitHandle.Set();
            }
        }

        private class PendingAcquisition
        {
            public string Uri { get; set; }
            public ContentLoadProgress ProgressHandler { get; set; }

            public PendingAcquisition(string uri, ContentLoadProgress progressHandler)
            {
                Uri = uri;
                ProgressHandler = progressHandler;
            }
        }

        private string _GetCachePath(string remoteUri)
        {
            string extension = remoteUri.Substring(remoteUri.LastIndexOf('.'));

            int invalidCharacter = extension.IndexOfAny(Path.GetInvalidFileNameChars());
            if (invalidCharacter != -1)
                extension = extension.Substring(0, invalidCharacter);

            // Generate a filename based on the resource source.
            return _CachePath + "\\" + Util.GetMD5(remoteUri) + extension;
        }

        /// <summary>
        /// Stops this instance's thread, which is woken but not joined. The last instance disposes
        /// the shared engine and cacher and nulls them so a later constructor makes new ones; an
        /// error from either Dispose is swallowed so the other still runs.
        /// </summary>
        internal void Dispose()
        {
            _ContinueAcquisitionThread = false;

            lock (_PendingAcquisitionLock)
                if (_IsWaiting)
                    _WaitHandle.Set();

            _ReferenceCount--;
            if (_ReferenceCount == 0)
            {
                lock (_ContentAcquisitionLock)
                {
                    try
                    {
                        if (_DownloadEngine != null)
                        {
                            _DownloadEngine.Dispose();
                            _DownloadEngine = null;
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        if (_BackgroundCacher != null)
                        {
                            _BackgroundCacher.Dispose();
                            _BackgroundCacher = null;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        internal void Abort()
        {
            // Drops queued and in-flight bookkeeping, stops the shared engine's downloads and
            // clears every handler in DownloadNotifier, including other instances' handlers, so
            // those callers get no completion. The thread and shared objects stay alive.
            lock (_PendingAcquisitionLock)
                _PendingAcquisitions.Clear();

            _CurrentDownloadRequests.Clear();

            if (_DownloadEngine != null)
                _DownloadEngine.Abort();

            DownloadNotifier.Reset();
        }
    }
}
