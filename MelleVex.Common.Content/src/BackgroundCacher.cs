using MelleVex.Data.Collections;
using MelleVex.Data;
using MelleVex.Common.Content;
using MelleVex.Vallerel.VPWS;
using System;
using System.Threading;
using System.IO;
using System.Collections.Generic;

namespace MelleVex.Common.Content
{
    /// <summary>
    /// Caches remote resources on another thread.
    /// </summary>
    internal class BackgroundCacher : IDisposable
    {
        private bool _DisposeRequested = false;
        private Thread _CacheAssetThread;
        private ThreadSafeDictionary<string, byte[]> _PendingAssetCacheData;
        private ManualResetEvent _WriteToAssetCacheResetEvent;

        public BackgroundCacher()
        {
            _WriteToAssetCacheResetEvent = new ManualResetEvent(false);

            _PendingAssetCacheData = new ThreadSafeDictionary<string, byte[]>();
            _CacheAssetThread = ThreadFactory.CreateThread(_CacheAssets);
            _CacheAssetThread.Priority = ThreadPriority.Lowest;
            _CacheAssetThread.Name = "Cache Asset Thread";
            _CacheAssetThread.Start();
        }

        /// <summary>
        /// Queues up the given asset to be cached.
        /// </summary>
        /// <param name="destination">The destination to cache the asset.</param>
        /// <param name="memoryStream">The stream holding the asset.</param>
        internal void Queue(string destination, MemoryStream memoryStream)
        {
            // The bytes are copied out here, and the dictionary is keyed by destination, so
            // queuing the same path twice keeps only the latest bytes.
            byte[] bytes = memoryStream.ToArray();

            _PendingAssetCacheData.Add(destination, bytes);

            // Make a new memory stream to avoid closed stream write exception
            memoryStream = new MemoryStream(bytes);

            _WriteToAssetCacheResetEvent.Set();
        }

        /// <summary>
        /// Caches the asset. Meant to be ran only on the asset
        /// caching thread.
        /// </summary>
        private void _CacheAssets()
        {
            while (!_DisposeRequested)
            {
                if (_PendingAssetCacheData.Count > 0)
                {
                    // Cache any remaining pending assets
                    List<string> keys = new List<string>();

                    string currentKey = string.Empty;

                    // Any write error stops the whole pass. The failing key is dropped, and the
                    // keys not yet reached stay queued for the next wake-up.
                    try
                    {
                        _PendingAssetCacheData.AcquireReadLock();
                        foreach (string key in _PendingAssetCacheData.Keys)
                        {
                            currentKey = key;

                            // replace bad characters in file
                            FileInfo fInfo = new FileInfo(key);
                            string name = fInfo.Name;
                            int invalidCharIdx = name.IndexOfAny(Path.GetInvalidFileNameChars());
                            // Invalid characters in the file-name part are replaced with '_', for
                            // example "a?b.png" becomes "a_b.png". The directory part is not
                            // changed.
                            while (invalidCharIdx >= 0)
                            {
                                name = name.Replace(name[invalidCharIdx], '_');
                                invalidCharIdx = name.IndexOfAny(Path.GetInvalidFileNameChars());
                            }

                            File.WriteAllBytes(fInfo.Directory + "\\" + name, _PendingAssetCacheData[key]);
                            keys.Add(key);
                        }
                    }
                    catch
                    {
                        keys.Add(currentKey);
                    }
                    finally
                    {
                        _PendingAssetCacheData.ReleaseReadLock();
                    }

                    foreach (string key in keys)
                    {
                        _PendingAssetCacheData.Remove(key);
                    }
                }

                // The reset follows the wait, so a Set from Queue or Dispose during a pass is kept.
                _WriteToAssetCacheResetEvent.WaitOne();
                _WriteToAssetCacheResetEvent.Reset();
            }
        }

        public void Dispose()
        {
            _DisposeRequested = true;
            _WriteToAssetCacheResetEvent.Set();
        }
    }
}
