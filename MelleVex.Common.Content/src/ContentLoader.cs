using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using MelleVex.Data;
using MelleVex.Data.Collections;
using Metaforics = Vallerel;
using MelleVex.Vallerel.VPWS;

namespace MelleVex.Common.Content {
	public class ContentProgressData {
		public string Uri {
			get; set;
		}

		public bool Completed {
			get; set;
		}

		public double Progress {
			get; set;
		}

		public System.IO.MemoryStream Result {
			get; set;
		}

		public ErrorMessage Error {
			get; set;
		}

		public Metaforics.Item Item {
			get; set;
		}
	}

	public class ContentLoader {
		private ContentAcquirer _ContentAcquirer;
		private CacheManager _ItemCache;
		private AssetCacheStore _AssetCache;
		private ServiceConnector _ServiceConnector;

		private List<IResource> _Resources;
		private Thread _AsyncLoaderThread;
		private Version _MelleVexVersion;
		private ContentLoadProgress _ItemAcquisitionHandler;

		private ThreadSafeDictionary<string, ThreadSafeList<ContentLoadProgress>> _ProgressHandlers;

		private bool _ContinueLoaderLoop;
		private Queue<PendingLoad> _LoaderQueue;
		private object _LoaderQueueLock;
		private ManualResetEvent _LoaderWaitHandle;
		private Dictionary<string, List<string>> _UriMappings;
		private readonly string TIMESTAMP_PREFIX = "DT__";
		private object _ItemCacheLock = new object();

		public string CachePath {
			get; set;
		}

		public int Downloads {
			get {
				return _ContentAcquirer.Downloads;
			}
		}

		public double DownloadRate {
			get {
				return _ContentAcquirer.DownloadRate;
			}
		}

		public long BytesRemaining {
			get {
				return _ContentAcquirer.BytesRemaining;
			}
		}

		public ItemCacheExpiry ItemExpiry {
			get; set;
		}

		public ContentLoader(ServiceConnector serviceConnector, CacheManager itemCacheManager, Version melleVexVersion) {
			_ServiceConnector = serviceConnector;
			_MelleVexVersion = melleVexVersion;
			ItemExpiry = ItemCacheExpiry.FiveHours;
			_ItemCache = itemCacheManager;
			_LoaderQueue = new Queue<PendingLoad>();
			_Resources = new List<IResource>();
			CachePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\MelleVex\\common\\cache";
			_AssetCache = new AssetCacheStore(CachePath) { AssetExpiry = ItemExpiry };
			if(_ContentAcquirer == null) {
				_ContentAcquirer = new ContentAcquirer(CachePath, melleVexVersion, serviceConnector);
			}

			_ItemAcquisitionHandler = _ItemAcquisitionProgressUpdate;
			_ProgressHandlers = new ThreadSafeDictionary<string, ThreadSafeList<ContentLoadProgress>>();

			_UriMappings = new Dictionary<string, List<string>>();

			if(_AsyncLoaderThread == null) {
				_ContinueLoaderLoop = true;
				_LoaderQueueLock = new object();
				_AsyncLoaderThread = new Thread(_AsyncLoaderLoop);
				_AsyncLoaderThread.Priority = ThreadPriority.BelowNormal;
				_AsyncLoaderThread.Name = "ContentLoaderLoop";
				_AsyncLoaderThread.Start();
			}
		}

		/// <summary>
		/// Creates the wait handle on the loader thread itself; LoadAsync and Dispose signal it
		/// only once the loop has marked itself waiting.
		/// </summary>
		private void _AsyncLoaderLoop() {
			_IsWaiting = false;
			_LoaderWaitHandle = new ManualResetEvent(false);
			while(_ContinueLoaderLoop) {
				int queueCount = 0;
				lock(_LoaderQueueLock) {
					queueCount = _LoaderQueue.Count;
				}

				if(queueCount > 0) {
					PendingLoad load = null;
					lock(_LoaderQueueLock) {
						load = _LoaderQueue.Dequeue();
					}

					if(load != null) {
						try {
							_LoadAsync(load.Source, load.ProgressHandler);
						}
						catch {
							// If one of the consuming application's handlers throw an exception, blindly ignore it
						}
					}
				}
				else {
					// The reset comes before the flag and a second look at the queue, so a load
					// queued after the first look, or a Dispose, still wakes the loop.
					_LoaderWaitHandle.Reset();
					_IsWaiting = true;
					lock(_LoaderQueueLock) {
						queueCount = _LoaderQueue.Count;
					}

					if(queueCount == 0 && _ContinueLoaderLoop) {
						_LoaderWaitHandle.WaitOne();
					}
				}
			}
		}

		private void _ItemAcquisitionProgressUpdate(ContentProgressData progressData) {
			if(!_ContinueLoaderLoop) {
				return;
			}

			if(progressData.Error != null) {
				List<ContentLoadProgress> completedHandlers = new List<ContentLoadProgress>();

				// On error every waiting handler is told the load completed with no result. A
				// handler that throws stops the rest from being called and keeps them registered.
				_ProgressHandlers[progressData.Uri].AcquireReadLock();
				try {
					foreach(ContentLoadProgress handler in _ProgressHandlers[progressData.Uri]) {
						handler(new ContentProgressData() {
							Error = progressData.Error,
							Completed = true,
							Item = progressData.Item,
							Uri = progressData.Uri,
							Result = null,
							Progress = 100.0
						});

						completedHandlers.Add(handler);
					}
				}
				catch {
					// If one of the consuming application's handlers throw an exception, blindly ignore it
				}
				finally {
					_ProgressHandlers[progressData.Uri].ReleaseReadLock();
				}

				foreach(ContentLoadProgress progressHandler in completedHandlers) {
					_ProgressHandlers[progressData.Uri].Remove(progressHandler);
				}

				return;
			}

			if(!progressData.Completed) {
				return;
			}

			// Every completed item fetch stores the item together with a UTC tick timestamp under
			// a prefixed key; expiry is worked out from that stamp.
			_CacheItem(progressData.Uri, progressData.Item);

			// Once we have the Item details, check to see if its asset is in the local cache
			Metaforics.Asset correctAsset = _GetCorrectAsset(progressData.Item);
			MemoryStream cachedAssetData = null;

			if(!_IsItemExpired(progressData.Uri)) {
				// Item is not expired, so if the asset is in the cache we can simply return it
				bool assetExpired = false;
				cachedAssetData = _AssetCache.Get(correctAsset, out assetExpired);

				// A stale asset also drops the item and its timestamp, so the next load fetches
				// the item again.
				if(assetExpired) {
					_ItemCache.Remove(progressData.Item.UpdateUri);
					_ItemCache.Remove(_GetTimestampKey(progressData.Item.UpdateUri));
				}
			}


			if(cachedAssetData != null) {
				List<ContentLoadProgress> completedHandlers = new List<ContentLoadProgress>();

				_ProgressHandlers[progressData.Uri].AcquireReadLock();
				try {
					foreach(ContentLoadProgress handler in _ProgressHandlers[progressData.Uri]) {
						handler(new ContentProgressData() {
							Completed = true,
							Item = progressData.Item,
							Uri = progressData.Uri,
							Result = cachedAssetData,
							Progress = 100.0
						});

						completedHandlers.Add(handler);
					}
				}
				catch {
					// If one of the consuming application's handlers throw an exception, blindly ignore it
				}
				finally {
					_ProgressHandlers[progressData.Uri].ReleaseReadLock();
				}

				foreach(ContentLoadProgress progressHandler in completedHandlers) {
					_ProgressHandlers[progressData.Uri].Remove(progressHandler);
				}

				return;
			}

			// Asset was not in the local cache - queue it up for download

			// Every item waiting on the same asset source is kept, so each one hears of it.
			lock(_UriMappings) {
				if(_UriMappings.ContainsKey(correctAsset.Source)) {
					if(!_UriMappings[correctAsset.Source].Contains(progressData.Uri)) {
						_UriMappings[correctAsset.Source].Add(progressData.Uri);
					}
				}
				else {
					_UriMappings.Add(correctAsset.Source, new List<string> { progressData.Uri });
				}
			}

			_ContentAcquirer.AcquireAsync(correctAsset.Source, _AssetAcquisitionProgressUpdate);
		}

		private void _CacheItem(string uri, Metaforics.Item item) {
			lock(_ItemCacheLock) {
				try {
					_ItemCache.Add(uri, item);
					_ItemCache.Add(_GetTimestampKey(uri), DateTime.UtcNow.Ticks);
				}
				catch {
				}
			}
		}

		/// <summary>
		/// Forwards each asset progress step to every handler of each item waiting on the asset.
		/// Handlers are removed only once the download reports completion.
		/// </summary>
		private void _AssetAcquisitionProgressUpdate(ContentProgressData progressData) {
			foreach(string uri in _GetOriginalUris(progressData.Uri)) {
				List<ContentLoadProgress> completedHandlers = new List<ContentLoadProgress>();

				_ProgressHandlers[uri].AcquireReadLock();
				try {
					Metaforics.Item item = null;
					lock(_ItemCacheLock) {
						item = _ItemCache[uri] as Metaforics.Item;
					}

					foreach(ContentLoadProgress handler in _ProgressHandlers[uri]) {
						handler(new ContentProgressData() {
							Completed = progressData.Completed,
							Error = progressData.Error,
							Item = item,
							Progress = progressData.Progress,
							Result = progressData.Result,
							Uri = uri
						});

						if(progressData.Completed) {
							completedHandlers.Add(handler);
						}
					}
				}
				catch {
					// If one of the consuming application's handlers throw an exception, blindly ignore it
				}
				finally {
					_ProgressHandlers[uri].ReleaseReadLock();
				}

				foreach(ContentLoadProgress progressHandler in completedHandlers) {
					_ProgressHandlers[uri].Remove(progressHandler);
				}
			}
		}

		private List<string> _GetOriginalUris(string uri) {
			lock(_UriMappings) {
				if(_UriMappings.ContainsKey(uri)) {
					return new List<string>(_UriMappings[uri]);
				}
			}

			return new List<string> { uri };
		}

		public void LoadAsync(string source, ContentLoadProgress progress) {
			if(string.IsNullOrEmpty(source)) {
				throw new Exception("Invalid source specified to load from");
			}

			if(progress == null) {
				throw new Exception("Invalid progress handler specified");
			}

			lock(_LoaderQueueLock) {
				_LoaderQueue.Enqueue(new PendingLoad(source, progress));
			}

			if(_IsWaiting) {
				_IsWaiting = false;
				_LoaderWaitHandle.Set();
			}
		}

		private bool _IsWaiting;
		private void _LoadAsync(string source, ContentLoadProgress progress) {
			// Only the first registered resource is consulted.
			if(_Resources.Count > 0 && _Resources[0].Contains(source)) {
				progress(new ContentProgressData {
					Completed = true,
					Progress = 100.0,
					Result = _Resources[0].GetResource(source),
					Uri = source
				});

				return;
			}

			if(_ServiceConnector.IsValidServiceRequest(source)) {
				// This is something we can request from the Vallerel Web Services
				// First check if it is in the local cache and is not expired
				if(_ItemCache.Contains(source) && !_IsItemExpired(source)) {
					// Item is cached and not expired - so simply return it to the consumer
					Metaforics.Item item = null;
					// The item is handed to the consumer at once, before its asset, with Completed
					// left false.
					lock(_ItemCacheLock) {
						item = _ItemCache[source] as Metaforics.Item;
						progress(new ContentProgressData { Item = item });

						// Check if the corresponding asset is in the local cache
						bool assetExpired = false;
						MemoryStream cachedAssetData = _AssetCache.Get(_GetCorrectAsset(item), out assetExpired);
						if(assetExpired) {
							_ItemCache.Remove(item.UpdateUri);
							_ItemCache.Remove(_GetTimestampKey(item.UpdateUri));
						}

						if(cachedAssetData != null) {
							progress(new ContentProgressData() {
								Completed = true,
								Progress = 100.0,
								Result = cachedAssetData,
								Uri = source,
								Item = item
							});

							return;
						}
					}
				}

				// Item was not cached - pass it along to the ContentAcquirer to obtain this
				// remote URL
				if(!_ProgressHandlers.ContainsKey(source)) {
					_ProgressHandlers.Add(source, new ThreadSafeList<ContentLoadProgress>());
				}

				_ProgressHandlers[source].Add(progress);
				_ContentAcquirer.AcquireAsync(source, _ItemAcquisitionHandler);
				return;
			}

			// The requested source is a plain-old file or web URL - send it off to the ContentAcquirer too
			MemoryStream data = _AssetCache.Get(source);
			if(data != null) {
				progress(new ContentProgressData() {
					Completed = true,
					Progress = 100.0,
					Result = data,
					Uri = source
				});

				return;
			}

			_ContentAcquirer.AcquireAsync(source, progress);
		}

		public void AddResource(IResource resource) {
			_Resources.Add(resource);
		}

		public void RemoveResource(IResource resource) {
			_Resources.Remove(resource);
		}

		public void Abort() {
			_ContentAcquirer.Abort();
		}

		/// <summary>
		/// With one asset it is used as is. Otherwise the first asset whose MelleVexVersion
		/// parameter matches this build's major and minor is picked, for example "2.3" for version
		/// 2.3.x. Values that do not parse are skipped and the first asset is the fallback. An item
		/// with no assets throws.
		/// </summary>
		private Metaforics.Asset _GetCorrectAsset(Metaforics.Item item) {
			if(item.Assets.Count == 1) {
				return item.Assets[0];
			}

			foreach(Metaforics.Asset asset in item.Assets) {
				foreach(Metaforics.Parameter parameter in asset.Parameters) {
					if(parameter.Key == "MelleVexVersion") {

						try {
							Version requiredVer = new Version(parameter.Value);
							if(requiredVer.Major == _MelleVexVersion.Major && requiredVer.Minor == _MelleVexVersion.Minor) {
								return asset;
							}
						}
						catch {
						}
					}
				}
			}

			return item.Assets[0];
		}

		private string _GetTimestampKey(string source) {
			return TIMESTAMP_PREFIX + source;
		}

		private bool _IsItemExpired(string source) {
			// When the service status is not online, consider all items as not expired
			if(_ServiceConnector.Status == ServiceStatus.Unavailable) {
				return false;
			}

			string key = _GetTimestampKey(source);
			if(!_ItemCache.Contains(key)) {
				return true;
			}

			// Never means the item is always treated as expired and fetched again, while Session
			// means it never expires.
			if(ItemExpiry == ItemCacheExpiry.Never) {
				return true;
			}

			if(ItemExpiry == ItemCacheExpiry.Session) {
				return false;
			}

			// The stored UTC ticks are read as a span so the expiry can be added. For example, an
			// item stored at tick T with FiveHours expires once now passes T plus 5 hours.
			long itemCacheTicks = (long)_ItemCache[key];
			TimeSpan ts = TimeSpan.FromTicks(itemCacheTicks);

			if(ts.Add(_GetExpiry(ItemExpiry)).Ticks < DateTime.UtcNow.Ticks) {
				return true;
			}

			return false;
		}

		private TimeSpan _GetExpiry(ItemCacheExpiry itemCacheExpiry) {
			switch(itemCacheExpiry) {
				case ItemCacheExpiry.FiveMinutes:
					return TimeSpan.FromMinutes(5);

				case ItemCacheExpiry.TenMinutes:
					return TimeSpan.FromMinutes(10);

				case ItemCacheExpiry.Hour:
					return TimeSpan.FromHours(1);

				case ItemCacheExpiry.TwoHours:
					return TimeSpan.FromHours(2);

				case ItemCacheExpiry.ThreeHours:
					return TimeSpan.FromHours(3);

				case ItemCacheExpiry.FiveHours:
					return TimeSpan.FromHours(5);

				case ItemCacheExpiry.TenHours:
					return TimeSpan.FromHours(10);

				case ItemCacheExpiry.Day:
					return TimeSpan.FromHours(24);

				case ItemCacheExpiry.Week:
					return TimeSpan.FromDays(7);

				default:
					// Default to FiveHours if an unknown time is requested
					return TimeSpan.FromHours(5);
			}
		}

		public void ClearCache(bool item, bool asset, bool plugin) {
			if(item) {
				_ItemCache.Flush();
			}

			if(asset) {
				_AssetCache.Clear();
			}
		}

		/// <summary>
		/// Stops the loop and wakes it if idle; a load in progress still runs to the end.
		/// </summary>
		public void Dispose() {
			_ContinueLoaderLoop = false;
			_ContentAcquirer.Dispose();

			lock(_LoaderQueueLock) {
				if(_IsWaiting) {
					_LoaderWaitHandle.Set();
				}
			}
		}

		public bool IsVallerel(string uri) {
			return _ServiceConnector.IsValidServiceRequest(uri);
		}

		private class PendingLoad {
			public string Source {
				get; set;
			}

			public ContentLoadProgress ProgressHandler {
				get; set;
			}

			public PendingLoad(string source, ContentLoadProgress progressHandler) {
				Source = source;
				ProgressHandler = progressHandler;
			}
		}
	}
}
