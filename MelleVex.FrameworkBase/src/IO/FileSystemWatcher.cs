/*
 * Watches files by polling on a timer and comparing snapshots, raising FileSystemChanged with
 * Added, Changed or Deleted. Two maps hold the state: _FileState keeps every tracked file with its
 * last seen write time, length and caller data, and _DirectoryState keeps, per watched folder, the
 * files seen there. Each timer tick runs _UpdateStates, which checks known files first and then
 * scans folders for new ones, each pass under _Lock. AddFile and AddDirectory record a baseline
 * without events, so only later changes are reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Timers;
using MelleVex.FrameworkBase.ComponentModel;

namespace MelleVex.FrameworkBase.IO
{
    public class FileSystemWatcher
    {
        /// <summary>
        /// Snapshot of one file: Modified and Length as last recorded, and CustomData as given to
        /// AddFile, handed back in each event for that file.
        /// </summary>
        private class FileData
        {
            public DateTime Modified { get; set; }
            public object CustomData { get; set; }
            public long Length { get; set; }

            public FileData(DateTime modified, long length, object customData)
            {
                this.Modified = modified;
                this.Length = length;
                this.CustomData = customData;
            }
        }

        /// <summary>
        /// Events are raised only from timer ticks, which System.Timers.Timer delivers on
        /// thread-pool threads unless a SynchronizingObject is set, so handlers cannot assume the
        /// UI thread.
        /// </summary>
        public event EventHandler<FileSystemChangedArgs> FileSystemChanged;
        protected virtual void OnFileSystemChanged(FileSystemChangedArgs e)
        {
            // The delegate is copied first so a handler removed on another thread between the null
            // test and the call cannot leave a null to invoke.
            var handler = FileSystemChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Starts at 0, so the constructor's assignment of 1000 passes the equal-value check and
        /// reaches the timer.
        /// </summary>
        private int _UpdateInterval;
        private bool _Enabled;

        private Dictionary<string, Dictionary<string, FileData>> _DirectoryState;
        private Dictionary<string, FileData> _FileState;
        private Timer _FileWatchTimer;
        private object _Lock;
        /// <summary>
        /// Set for the length of a scan, so a tick that fires meanwhile returns at once instead of
        /// queuing behind _Lock.
        /// </summary>
        private bool _IsCheckingState;

        public int UpdateInterval
        {
            get
            {
                return _UpdateInterval;
            }
            set
            {
                if (_UpdateInterval == value)
                {
                    return;
                }
                // System.Timers.Timer throws ArgumentException for an Interval of zero or less, so
                // only positive values work here.
                _UpdateInterval = value;
                this._FileWatchTimer.Interval = value;
            }
        }
        public bool Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                if (this._Enabled == value)
                {
                    return;
                }
                // The scan runs while _Enabled is still false, so anything that changed while
                // disabled is absorbed into the baseline without events; enabling never reports
                // those changes.
                if (value)
                {
                    _UpdateStates();
                }
                _Enabled = value;
                this._FileWatchTimer.Interval = this.UpdateInterval;
                this._FileWatchTimer.Enabled = value;
            }
        }

        public List<string> FileTypes { get; set; }

        #region Constructors

        public FileSystemWatcher()
        {
            _FileWatchTimer = new Timer();
            _FileWatchTimer.Elapsed += _FileWatchTimer_Elapsed;
            _FileState = new Dictionary<string, FileData>();
            _DirectoryState = new Dictionary<string, Dictionary<string, FileData>>();
            _Lock = new object();

            // The timer must exist before these setters touch it; FileTypes is still null when
            // Enabled runs its first scan, which does no harm only because no folder is watched
            // yet.
            UpdateInterval = 1000;
            Enabled = true;

            FileTypes = new List<string>();
        }

        #endregion

        void _FileWatchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // AddFile and AddDirectory can switch the timer on while Enabled is false, so this
            // check is what keeps a disabled watcher quiet.
            if (!Enabled || _IsCheckingState)
            {
                return;
            }
            _UpdateStates();
        }

        /// <summary>
        /// First pass: report deletions and changes for known files. Second pass: find new files in
        /// watched folders. Events are raised inside the lock, so a handler that calls back into
        /// this watcher from another thread will block. The scan flag is cleared even when a handler
        /// throws, so later ticks still scan.
        /// </summary>
        private void _UpdateStates()
        {
            _IsCheckingState = true;
            try
            {
                // make sure all files in filestate still exist
                lock (_Lock)
                {
                    // Deleted paths are collected and removed after the loop because removing from
                    // _FileState while enumerating its Keys would throw.
                    List<string> nonexistentFiles = new List<string>();
                    foreach (string filePath in _FileState.Keys)
                    {
                        if (!File.Exists(filePath))
                        {
                            nonexistentFiles.Add(filePath);
                            if (Enabled)
                            {
                                OnFileSystemChanged(new FileSystemChangedArgs(filePath, FileChangeType.Deleted, _FileState[filePath].CustomData));
                            }
                        }
                        else
                        {
                            FileInfo fInfo = new FileInfo(filePath);
                            // Only a newer write time counts, and only once the file can be opened
                            // exclusively; a file still held by its writer keeps its old Modified
                            // and is retried next tick. Example: stored 10:00:00, saved at
                            // 10:00:05 but still open gives no event; the next tick after it is
                            // closed raises Changed and stores 10:00:05.
                            if (_FileState[filePath].Modified < fInfo.LastWriteTime && _IsFileReadable(filePath))
                            {
                                // The FileData's properties are changed rather than the entry
                                // replaced, which is allowed during enumeration; when AddDirectory
                                // shared this object with a folder map, that copy moves too.
                                _FileState[filePath].Length = fInfo.Length;
                                _FileState[filePath].Modified = fInfo.LastWriteTime;
                                if (Enabled)
                                {
                                    OnFileSystemChanged(new FileSystemChangedArgs(filePath, FileChangeType.Changed, _FileState[filePath].CustomData));
                                }
                            }
                        }
                    }

                    // remove nonexistent files and directories
                    foreach (string filePath in nonexistentFiles)
                    {
                        _FileState.Remove(filePath);
                        // A deleted file is dropped from every folder map as well, so if it
                        // reappears in a watched folder the scan sees it as new and raises Added.
                        foreach (string dirPath in _DirectoryState.Keys)
                        {
                            if (_DirectoryState[dirPath].ContainsKey(filePath))
                            {
                                _DirectoryState[dirPath].Remove(filePath);
                            }
                        }
                    }

                }

                // The lock is released and retaken between the passes, so calls to the Add and
                // Remove methods from other threads can run in between.
                lock (_Lock)
                {
                    // find new files in directory states
                    foreach (string dirPath in _DirectoryState.Keys)
                    {
                        var existingFiles = _DirectoryState[dirPath];
                        // A watched folder that has vanished yields nothing here; its files were
                        // already reported Deleted by the first pass.
                        var dirFiles = _GetFileInfo(dirPath);

                        foreach (FileInfo fInfo in dirFiles)
                        {
                            bool isReadable = false;

                            // if directory state does not contain info and either filestate doesn't
                            // or file is just created
                            if (!existingFiles.ContainsKey(fInfo.FullName) && !_FileState.ContainsKey(fInfo.FullName))
                            {
                                // The exclusive open fails while another process still has the
                                // file open, so a file still being written is left out and tried
                                // again next tick. An exception from an Added handler is also
                                // caught below; isReadable is already true then, so the file still
                                // goes into the folder map.
                                try
                                {
                                    // try to open file
                                    using (System.IO.File.Open(fInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.None))
                                    { }
                                    // is readable
                                    _FileState.Add(fInfo.FullName, new FileData(fInfo.LastWriteTime, fInfo.Length, null));
                                    isReadable = true;
                                    if (Enabled)
                                    {
                                        // _TryGetCustomData finds the entry just added with null
                                        // data, so CustomData in this Added event is always null.
                                        OnFileSystemChanged(new FileSystemChangedArgs(fInfo.FullName, FileChangeType.Added, _TryGetCustomData(fInfo.FullName)));
                                    }
                                }
                                catch
                                { }
                            }
                            // only update data if file has been saved
                            if (isReadable)
                            {
                                // This adds to the inner map held in existingFiles, not to the
                                // Keys being enumerated, so the outer loop stays valid.
                                _DirectoryState[dirPath].Add(fInfo.FullName, new FileData(fInfo.LastWriteTime, fInfo.Length, _TryGetCustomData(fInfo.FullName)));
                            }
                        }
                    }
                }
            }
            finally
            {
                _IsCheckingState = false;
            }
        }

        /// <summary>
        /// Opens with FileShare.None, so this returns false while any other handle, even another
        /// reader, is open, and also for missing or access-denied files.
        /// </summary>
        private bool _IsFileReadable(string filePath)
        {
            try
            {
                using (System.IO.File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                { }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private object _TryGetCustomData(string filePath)
        {
            if (_FileState.ContainsKey(filePath))
            {
                return _FileState[filePath].CustomData;
            }
            return null;
        }

        /// <summary>
        /// Records every matching file already in the folder and its subfolders as a baseline
        /// without events; a file not yet in _FileState shares one FileData object between both
        /// maps, while one already tracked keeps its own entry and custom data.
        /// </summary>
        public void AddDirectory(string path)
        {
            lock (_Lock)
            {
                if (_DirectoryState.ContainsKey(path))
                {
                    return;
                }

                _DirectoryState.Add(path, new Dictionary<string, FileData>());

                var files = _GetFileInfo(path);

                foreach (var fInfo in files)
                {
                    var fileData = new FileData(fInfo.LastWriteTime, fInfo.Length, null);
                    _DirectoryState[path].Add(fInfo.FullName, fileData);
                    if (!_FileState.ContainsKey(fInfo.FullName))
                    {
                        _FileState.Add(fInfo.FullName, fileData);
                    }
                }

                // Restarts a timer stopped by Clear; the Enabled property is not touched.
                if (!_FileWatchTimer.Enabled)
                {
                    _FileWatchTimer.Enabled = true;
                }
            }
        }

        public void AddFile(string filePath)
        {
            _AddFile(filePath, null);
        }

        /// <summary>
        /// Duplicates are ignored, so the first custom data given for a path stays, and a file
        /// first seen by AddDirectory keeps null. FileInfo.Length throws FileNotFoundException for
        /// a missing file, so the path must exist when added. Keys are matched exactly against the
        /// FileInfo.FullName strings the folder scan stores.
        /// </summary>
        private void _AddFile(string filePath, object customData)
        {
            lock (_Lock)
            {
                if (_FileState.ContainsKey(filePath))
                {
                    return;
                }

                FileInfo fInfo = new FileInfo(filePath);

                _FileState.Add(filePath, new FileData(fInfo.LastWriteTime, fInfo.Length, customData));

                if (!_FileWatchTimer.Enabled)
                {
                    _FileWatchTimer.Enabled = true;
                }
            }
        }

        public void AddFile(string filePath, object customData)
        {
            _AddFile(filePath, customData);
        }

        /// <summary>
        /// Returns an empty list for a missing folder or on any I/O error. With no FileTypes, or
        /// any pattern ending in ".*", every file in every subfolder is returned. Otherwise each
        /// pattern is searched separately, and a file matched by two patterns appears once.
        /// </summary>
        private List<FileInfo> _GetFileInfo(string path)
        {
            List<FileInfo> files = new List<FileInfo>();

            var dInfo = new DirectoryInfo(path);
            if (!dInfo.Exists)
            {
                return files;
            }

            try
            {
                // check if asterisks is in file types
                // if so, just return all files and avoid filter
                if (this.FileTypes.Count == 0 || FileTypes.Where(f => f.EndsWith(".*")).Any())
                {
                    var newFiles = dInfo.GetFiles("*.*", SearchOption.AllDirectories);
                    files.AddRange(newFiles);
                }
                else
                {
                    // Example: with patterns "*.txt" and "a*.txt", a1.txt is found twice and
                    // GroupBy on FullName keeps one FileInfo for it.
                    var newFiles = FileTypes.SelectMany(p => dInfo.GetFiles(p, SearchOption.AllDirectories)).GroupBy(f => f.FullName).Select(g => g.First()).ToArray();
                    if (newFiles.Any())
                    {
                        files.AddRange(newFiles);
                    }
                }
            }
            catch
            {

            }
            
            return files;
        }

        /// <summary>
        /// Only the folder map is dropped; files found under the folder stay in _FileState and are
        /// still checked for changes and deletion.
        /// </summary>
        public void RemoveDirectory(string path)
        {
            lock (_Lock)
            {
                     // remove directory from state list
                if (_DirectoryState.ContainsKey(path))
                {
                    _DirectoryState.Remove(path);
                    return;
                }
            }
        }

        public void RemoveFile(string filePath)
        {
            lock (_Lock)
            {
                // Only the file map entry is dropped; a folder map still holding the path keeps
                // it, so the next folder scan does not report it as Added again.
                if (_FileState.ContainsKey(filePath))
                {
                    _FileState.Remove(filePath);
                    return;
                }
            }
        }

        /// <summary>
        /// Stops timer and clears directory and file lists
        /// </summary>
        public void Clear()
        {
            // Enabled and the attached handlers stay as they are; a later AddFile or AddDirectory
            // starts the timer again.
            lock (_Lock)
            {
                _FileWatchTimer.Enabled = false;
                _DirectoryState.Clear();
                _FileState.Clear();
            }
        }
    }

    /// <summary>
    /// Path is the FullName for files found by a folder scan and the string given to AddFile
    /// otherwise; CustomData is what AddFile stored, or null.
    /// </summary>
    public class FileSystemChangedArgs : EventArgs
    {
        public string Path { get; private set; }
        public FileChangeType Action { get; private set; }
        public object CustomData { get; private set; }

        public FileSystemChangedArgs(string path, FileChangeType action, object customData)
        {
            this.Path = path;
            this.Action = action;
            this.CustomData = customData;
        }
    }
}
