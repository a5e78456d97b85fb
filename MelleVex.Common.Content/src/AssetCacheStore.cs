/*
 * Serves cached asset data from an in-memory dictionary keyed by source, falling back to a file
 * under CachePath named from Util.GetMD5 of the source plus its extension. A file found on disk is
 * loaded into a MemoryStream and kept in the dictionary, so later Gets answer from memory. Any
 * exception during the disk lookup yields null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MelleVex.Data;
using MelleVex.Data.Collections;
using Metaforics = Vallerel;

namespace MelleVex.Common.Content {
	internal class AssetCacheStore {
		private ThreadSafeDictionary<string, MemoryStream> _FastPathAssetCache;

		public string CachePath {
			get; private set;
		}

		public ItemCacheExpiry AssetExpiry {
			get; set;
		}

		public AssetCacheStore(string cachePath) {
			CachePath = cachePath;
			_FastPathAssetCache = new ThreadSafeDictionary<string, MemoryStream>();
		}
		
		internal MemoryStream Get(Metaforics.Asset asset, out bool expired) {
			expired = false;
			// A memory hit skips the expiry check, so expired stays false here.
			if(_FastPathAssetCache.ContainsKey(asset.Source)) {
				return _FastPathAssetCache[asset.Source];
			}

			return _CheckAssetCache(asset, out expired);
		}

		internal MemoryStream Get(string source) {
			if(_FastPathAssetCache.ContainsKey(source)) {
				return _FastPathAssetCache[source];
			}

			return _CheckAssetCache(source);
		}
		
		private MemoryStream _CheckAssetCache(Metaforics.Asset asset, out bool expired) {
			expired = false;
			string cachePath = _GetCachePath(asset.Source);

			try {
				if(!File.Exists(cachePath)) {
					return null;
				}

				// Outside Session expiry, a file written before the asset's Modified time is
				// stale: it is deleted, expired is set, and null tells the caller to fetch again.
				if(AssetExpiry != ItemCacheExpiry.Session) {
					FileInfo cachedAssetFileInfo = new FileInfo(cachePath);
					DateTime lastWrite = cachedAssetFileInfo.LastWriteTime;

					if(lastWrite.Ticks < asset.Modified.Ticks) {
						File.Delete(cachePath);
						expired = true;

						return null;
					}
				}

				if(_FastPathAssetCache.ContainsKey(asset.Source)) {
					_FastPathAssetCache.Remove(asset.Source);
				}

				_FastPathAssetCache.Add(asset.Source, MelleVex.Common.IO.File.Load(cachePath));
				return _FastPathAssetCache[asset.Source];
			}
			catch {
			}

			return null;
		}

		private MemoryStream _CheckAssetCache(string source) {
			string cachePath = _GetCachePath(source);

			try {
				if(!File.Exists(cachePath)) {
					return null;
				}

				if(_FastPathAssetCache.ContainsKey(source)) {
					_FastPathAssetCache.Remove(source);
				}

				_FastPathAssetCache.Add(source, MelleVex.Common.IO.File.Load(cachePath));
				return _FastPathAssetCache[source];
			}
			catch {
			}

			return null;
		}

		private string _GetCachePath(string remoteUri) {
			int dotIndex = remoteUri.LastIndexOf('.');
			string extension = dotIndex != -1 ? remoteUri.Substring(dotIndex) : string.Empty;
			int invalidIndex = extension.IndexOfAny(Path.GetInvalidFileNameChars());
			if(invalidIndex != -1) {
				extension = extension.Substring(0, invalidIndex);
			}

			return CachePath + "\\" + Util.GetMD5(remoteUri) + extension;
		}

		internal void Clear() {
			// Only top-level disk files are removed, and files that cannot be deleted are skipped;
			// streams already in the memory dictionary stay.
			string[] files = Directory.GetFiles(CachePath, "*.*", SearchOption.TopDirectoryOnly);
			foreach(string file in files) {
				try {
					File.Delete(file);
				}
				catch {
				}
			}
		}
	}
}
