/*
 * Stores Enterprise Library cache items as file pairs in a configured directory:
 * <storageKey>.cachedata holds the value serialized by SerializationUtility, and
 * <storageKey>.cacheinfo holds two lines, the item key and its last-accessed time.
 * BaseBackingStore calls the overrides; LoadDataFromStore rebuilds items from the pairs and
 * deletes ones it cannot read, the add, remove and update overrides touch single pairs, and Flush
 * and Count scan for data files. Priority, refresh action and expirations are not written, so
 * loaded items come back with Normal priority and none of the others.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Caching.BackingStoreImplementations;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Caching.Configuration;
using System.Collections.Specialized;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Common.Utility;

namespace MelleVex.Common.Content
{
    /// <summary>
    /// Lets configuration name this class as custom cache storage; the constructor then receives
    /// that element's attributes.
    /// </summary>
    [ConfigurationElementType(typeof(CustomCacheStorageData))]
    public class ItemCacheBackingStore : BaseBackingStore
    {
        private string _CacheDir;
        const string CONFIG_FILE_PATH = "path";
        const string DATA_EXTENSION = ".cachedata";
        const string INFO_EXTENSION = ".cacheinfo";

        /// <summary>
        /// Expands only the first %NAME% pair. Example: "%TEMP%\cache" takes TEMP from between the
        /// first two '%' signs and replaces "%TEMP%" with its value. A later pair stays as written,
        /// a single '%' gives a negative length so Substring throws, and an unset variable returns
        /// null, which Replace treats as empty, so "%X%\c" becomes "\c".
        /// </summary>
        public ItemCacheBackingStore(NameValueCollection configAttributes)
        {
            string path = configAttributes[CONFIG_FILE_PATH];
            if (!String.IsNullOrEmpty(path))
            {
                _CacheDir = path;

                if (_CacheDir.Contains("%"))
                {
                    int nStart = _CacheDir.IndexOf("%");
                    string variableName = _CacheDir.Substring(nStart + 1, _CacheDir.IndexOf("%", nStart + 1) - nStart - 1);
                    string variableValue = System.Environment.GetEnvironmentVariable(variableName);
                    _CacheDir = _CacheDir.Replace("%" + variableName + "%", variableValue);
                }

                if (!Directory.Exists(_CacheDir))
                {
                    Directory.CreateDirectory(_CacheDir);
                }
            }
            else
            {
                throw new Exception("Error in application configuration, 'path' attribute not found");
            }
        }

        #region BaseBackingStore
        /// <summary>
        /// Items with a null value are skipped. The info file is written before the data file, each
        /// deleted first, and any IO error is rethrown as FileNotFoundException naming the file; a
        /// failure on the data write leaves an info file that loading never reads, since loading
        /// starts from data files.
        /// </summary>
        protected override void AddNewItem(int storageKey, CacheItem newItem)
        {
            if (newItem.Value == null)
            {
                return;
            }

            string[] cacheInfo = new string[2]; // key and timestamp
            cacheInfo[0] = newItem.Key;
            // Formatted with the current culture, and LoadDataFromStore reads it back with the
            // culture-dependent TryParse.
            cacheInfo[1] = newItem.LastAccessedTime.ToString();

            string cacheInfoPath = Path.Combine(_CacheDir, storageKey.ToString() + INFO_EXTENSION);
            try
            {
                if (File.Exists(cacheInfoPath))
                {
                    File.Delete(cacheInfoPath);
                }
                File.WriteAllLines(cacheInfoPath, cacheInfo);
            }
            catch (Exception)
            {
                throw new FileNotFoundException("Cannot create cache info file", cacheInfoPath);
            }

            // write cache data to file
            byte[] newItemBytes = Microsoft.Practices.EnterpriseLibrary.Caching.SerializationUtility.ToBytes(newItem.Value);

            string cacheDataPath = Path.Combine(_CacheDir, storageKey.ToString() + DATA_EXTENSION);
            try
            {
                if (File.Exists(cacheDataPath))
                {
                    File.Delete(cacheDataPath);
                }
                File.WriteAllBytes(cacheDataPath, newItemBytes);
            }
            catch (Exception)
            {
                throw new FileNotFoundException("Cannot create cache data file", cacheDataPath);
            }
        }

        /// <summary>
        /// Counts .cachedata files only, whether or not each has its info file.
        /// </summary>
        public override int Count
        {
            get
            {
                string pattern = "*" + DATA_EXTENSION; // data files
                string[] files = Directory.GetFiles(_CacheDir, pattern, SearchOption.TopDirectoryOnly);
                return files.Length;
            }
        }

        /// <summary>
        /// Deletes each data file and its info file, ignoring delete errors; info files with no
        /// data file and any other files are left.
        /// </summary>
        public override void Flush()
        {
            string pattern = "*" + DATA_EXTENSION; // data files
            string[] files = Directory.GetFiles(_CacheDir, pattern, SearchOption.TopDirectoryOnly);
            foreach (string dataFile in files)
            {
                // GetFiles returns paths that already include _CacheDir; when that directory is
                // rooted, Path.Combine returns dataFile unchanged.
                string filePath = Path.Combine(_CacheDir, dataFile);
                string infoFile = Path.GetFileNameWithoutExtension(dataFile) + INFO_EXTENSION;
                string infoFilePath = Path.Combine(_CacheDir, infoFile);

                try
                {
                    File.Delete(filePath);
                }
                catch
                { ; }
                try
                {
                    File.Delete(infoFilePath);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// Pairs each data file with the info file of the same base name. No info file or an
        /// unparsable timestamp deletes the data file only; an info file with fewer than two lines
        /// is skipped with both files left; a read or deserialization failure deletes both. Two
        /// info files holding the same key make Hashtable.Add throw, and the catch deletes the
        /// second pair.
        /// </summary>
        protected override Hashtable LoadDataFromStore()
        {
            Hashtable cacheItems = new Hashtable();

            string pattern = "*" + DATA_EXTENSION; // data files
            string[] files = Directory.GetFiles(_CacheDir, pattern, SearchOption.TopDirectoryOnly);

            List<string> filesToDelete = new List<string>();

            foreach (string dataFile in files)
            {
                string infoFile = Path.GetFileNameWithoutExtension(dataFile) + INFO_EXTENSION;
                string infoFilePath = Path.Combine(_CacheDir, infoFile);
                if (!File.Exists(infoFilePath))
                {
                    // corresponding info file doesn't exist - delete stale data file
                    filesToDelete.Add(dataFile);
                    continue;
                }
                string[] cacheInfo = File.ReadAllLines(infoFilePath);
                if (cacheInfo.Length < 2)
                {
                    // invalid cache info
                    continue;
                }
                string key = cacheInfo[0];
                DateTime timestamp = DateTime.MinValue;
                if (!DateTime.TryParse(cacheInfo[1], out timestamp))
                {
                    filesToDelete.Add(dataFile);
                    continue;
                }
                try
                {
                    byte[] newItemBytes = File.ReadAllBytes(Path.Combine(_CacheDir, dataFile));
                    object value = Microsoft.Practices.EnterpriseLibrary.Caching.SerializationUtility.ToObject(newItemBytes);

                    CacheItem cacheItem = new CacheItem(timestamp, key, value, CacheItemPriority.Normal, null);
                    cacheItems.Add(key, cacheItem);
                }
                catch (Exception)
                {
                    filesToDelete.Add(dataFile);
                    filesToDelete.Add(infoFilePath);
                }
            }

            // delete bogus cache data
            foreach (string file in filesToDelete)
            {
                // Not guarded; an IO error here propagates out of the load.
                File.Delete(file);
            }

            return cacheItems;
        }

        /// <summary>
        /// Throws FileNotFoundException when the data file is missing; a failed info delete is
        /// ignored, and that orphan info file is never loaded.
        /// </summary>
        protected override void Remove(int storageKey)
        {
            string dataPath = Path.Combine(_CacheDir, storageKey.ToString() + DATA_EXTENSION);
            string infoPath = Path.Combine(_CacheDir, storageKey.ToString() + INFO_EXTENSION);

            if (File.Exists(dataPath))
            {
                File.Delete(dataPath);
                try
                {
                    File.Delete(infoPath);
                }
                catch
                {
                    ; // clean up later
                }
            }
            else
            {
                throw new FileNotFoundException("Cannot remove cached item", dataPath);
            }
        }

        /// <summary>
        /// Unlike Remove, a missing file is not an error, since File.Delete does nothing for a
        /// nonexistent path, and other delete errors are ignored.
        /// </summary>
        protected override void RemoveOldItem(int storageKey)
        {
            string dataPath = Path.Combine(_CacheDir, storageKey.ToString() + DATA_EXTENSION);
            string infoPath = Path.Combine(_CacheDir, storageKey.ToString() + INFO_EXTENSION);

            try
            {
                File.Delete(dataPath);

            }
            catch
            { ; }

            try
            {
                File.Delete(infoPath);
            }
            catch
            {
                ; // clean up later
            }
        }

        /// <summary>
        /// Rewrites the second line only. A missing info file throws FileNotFoundException; an info
        /// file with fewer than two lines makes contents[1] throw, which is caught and ignored like
        /// IO errors.
        /// </summary>
        protected override void UpdateLastAccessedTime(int storageKey, DateTime timestamp)
        {
            string infoPath = Path.Combine(_CacheDir, storageKey.ToString() + INFO_EXTENSION);

            if (File.Exists(infoPath))
            {
                try
                {
                    string[] contents = File.ReadAllLines(infoPath);
                    contents[1] = timestamp.ToString();
                    File.WriteAllLines(infoPath, contents);
                }
                catch
                { ; }
            }
            else
            {
                throw new FileNotFoundException("Cannot find cache info file", infoPath);
            }
        }
        #endregion
    }
}
