/*
 * Keeps, per source uri, the progress handlers waiting on it, so one fetch reports to every
 * requester. Register adds handlers, ReportProgress sends non-final updates, and NotifyCompletion
 * makes one final call to each and then forgets the uri; Reset forgets every uri. _NotifierLock
 * serializes all four, so handlers are called while it is held.
 */
using System;
using System.Collections.Generic;
using MelleVex.Data.Collections;
using MelleVex.Data;
using System.IO;

namespace MelleVex.Common.Content
{
    static class DownloadNotifier
    {
        static ThreadSafeDictionary<string, ThreadSafeList<ContentLoadProgress>> _WaitingForDownload;
        static object _NotifierLock;

        static DownloadNotifier()
        {
            _NotifierLock = new object();
            _WaitingForDownload = new ThreadSafeDictionary<string, ThreadSafeList<ContentLoadProgress>>();
        }

        /// <summary>
        /// Creates the list on a uri's first request; a handler already listed, by delegate
        /// equality, is not added twice.
        /// </summary>
        internal static void Register(string sourceUri, ContentLoadProgress progressHandler)
        {
            lock (_NotifierLock)
            {
                if (!_WaitingForDownload.ContainsKey(sourceUri))
                {
                        _WaitingForDownload.Add(sourceUri, new ThreadSafeList<ContentLoadProgress>());
                }

                if (!_WaitingForDownload[sourceUri].Contains(progressHandler))
                    _WaitingForDownload[sourceUri].Add(progressHandler);
            }
        }

        /// <summary>
        /// Every handler gets the same data: Completed true, Progress 100, the stream or item, and
        /// any error. A handler that throws ends the loop through the catch, so later handlers are
        /// not called, yet the uri's whole entry is still removed. An unknown uri is ignored.
        /// </summary>
        internal static void NotifyCompletion(string sourceUri, MemoryStream ms, ErrorMessage error, global::Vallerel.Item item = null)
        {
            lock (_NotifierLock)
            {
                List<string> emptyQueues = new List<string>();
                if (_WaitingForDownload.ContainsKey(sourceUri))
                {
                    ThreadSafeList<ContentLoadProgress> progressList = _WaitingForDownload[sourceUri];

                    List<ContentLoadProgress> removeContent = new List<ContentLoadProgress>();
                    try
                    {
                        progressList.AcquireReadLock();
                        foreach (ContentLoadProgress progress in progressList)
                        {
                            removeContent.Add(progress);
                            progress(new ContentProgressData()
                            {
                                Completed = true, 
                                Progress = 100, 
                                Result = ms, 
                                Uri = sourceUri,
                                Error = error,
                                Item = item
                            });
                        }
                    }
                    catch
                    { /* eat the error */ }
                    finally
                    {
                        progressList.ReleaseReadLock();
                    }

                    foreach (ContentLoadProgress progress in removeContent)
                        _WaitingForDownload[sourceUri].Remove(progress);


                    // With the entry gone, a later Register for the same uri starts a new list.
                    _WaitingForDownload.Remove(sourceUri);
                }

                foreach (string emptyQueue in emptyQueues)
                {
                    if (_WaitingForDownload[emptyQueue].Count == 0)
                        _WaitingForDownload.Remove(emptyQueue);
                }
            }
        }

        /// <summary>
        /// Sends Completed false with the given percentage to each handler of the uri; an exception
        /// from a handler silently ends that round. Uris not registered, for example after Reset,
        /// are ignored.
        /// </summary>
        internal static void ReportProgress(string remoteAddress, double percentage)
        {
            lock (_NotifierLock)
            {
                if (_WaitingForDownload.ContainsKey(remoteAddress))
                {
                    try
                    {
                        _WaitingForDownload.AcquireReadLock();
                        ThreadSafeList<ContentLoadProgress> progressList = _WaitingForDownload[remoteAddress];
                        try
                        {
                            progressList.AcquireReadLock();
                            foreach (ContentLoadProgress progress in progressList)
                            {
                                progress(new ContentProgressData()
                                {
                                    Completed = false,
                                    Progress = percentage,
                                    Uri = remoteAddress
                                });
                            }
                        }
                        catch { }
                        finally { progressList.ReleaseReadLock(); }
                    }
                    catch { }
                    finally { _WaitingForDownload.ReleaseReadLock(); }
                }
            }
        }

        /// <summary>
        /// Handlers cleared here are never called, even if their fetch completes later.
        /// </summary>
        internal static void Reset()
        {
            lock (_NotifierLock)
            {
                _WaitingForDownload.Clear();
            }
        }
    }
}
