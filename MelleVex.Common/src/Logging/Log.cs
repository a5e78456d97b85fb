using System;
using System.IO;

namespace MelleVex.Common.Logging {
    #region "Log"

    /// <summary>
    /// Used to log messages to a file (i.e. Log.Write(message)).
    /// </summary>
    public class Log : IDisposable {
        #region "Fields"

        StreamWriter _StreamWriter;
        object _Sync;
        LogLevel _MinimumLogLevel;
        bool _IsDisposed;

        #endregion //"Fields"

        #region "Properties"

        /// <summary>
        /// Path of file that this instance of "Log" is writing to.
        /// </summary>
        public string Path { get; private set; }

        #endregion //"Properties"

        #region "Constructors/Destructors"

        /// <summary>
        /// Creates a log at the specified path; overwrites an existing file.
        /// Defaults to minimum log level Notice.
        /// </summary>
        /// <param name="path">Path to the log file</param>
        public Log(string path) : this(path, true)
        {}

        /// <summary>
        /// Creates a log at the specified path; overwrites existing file (or creates a new
        /// one if the file doesn't exist) if "overwrite" is true.
        /// Defaults to minimum log level Notice.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="overwrite"></param>
        public Log(string path, bool overwrite) {
            Path = path;
            // FileMode.Append is only allowed with write-only access, which this uses.
            // FileShare.ReadWrite lets other readers and writers open the file while this instance
            // holds it. Open failures are not caught and reach the caller.
            FileStream fs = new FileStream(path, _GetFileMode(overwrite), FileAccess.Write, FileShare.ReadWrite);
            _StreamWriter = new StreamWriter(fs);
            _Sync = new object();
            _MinimumLogLevel = LogLevel.Notice;
        }

        FileMode _GetFileMode(bool overwrite) {
            if (overwrite == true) {
                return FileMode.Create;
            } else {
                return FileMode.Append;
            }
        }

        /// <summary>
        /// Creates a log at the specified path. Overwrites existing file (or creates new file
        /// if the file doesn't exist) if "overwrite" is true.
        /// Sets the minimum level of logging to the specified "LogLevel".
        /// </summary>
        /// <param name="path">Path to the log file.</param>
        /// <param name="overwrite">Specifies whether to overwrite or append existing file.</param>
        /// <param name="minLogLevelToWrite">Minimum level or logging.</param>
        public Log(string path, bool overwrite, LogLevel minLogLevelToWrite) : this(path, overwrite) {
            _MinimumLogLevel = minLogLevelToWrite;
        }

        #endregion //"Constructors/Destructors"

        #region "Methods"

        /// <summary>
        /// Thread-safe.  Logs message of the specified type.
        /// </summary>
        /// <param name="log"></param>
        /// <param name="type"></param>
        public void Write(string log, LogLevel type) {

            // Don't actually write this if our minimum log level is higher
            if (type < _MinimumLogLevel) {
                return;
            }

            try {
                // After Dispose the writer is null; the resulting exception is swallowed here, so
                // later writes do nothing.
                lock(_Sync) {
                    // The level is upper-cased with no space after its colon, e.g. Notice gives
                    // "<timestamp>: NOTICE:message". The timestamp uses the current culture's
                    // format.
                    _StreamWriter.WriteLine(DateTime.Now.ToString() + ": " + type.ToString().ToUpper() + ":" + log);
                    // Flushing every line keeps entries on disk even if Dispose is never called.
                    _StreamWriter.Flush();
                }
            } catch {} //for now, just eat it
        }

        /// <summary>
        /// Thread-safe.  Logs the specified message without a level.
        /// </summary>
        /// <param name="log"></param>
        public void Write(string log) {
            // This overload has no level, so it is always written regardless of the minimum.
            try {
                lock(_Sync) {
                    _StreamWriter.WriteLine(DateTime.Now.ToString() + ": " + log);
                    _StreamWriter.Flush();
                }
            } catch {} //for now, just eat it
        }

        /// <summary>
        /// Destructor that flushes the file in case IDisposable.Dispose() wasn't called.
        /// </summary>
        ~Log() {
            // Dispose does not suppress finalization, so this flag stops a second dispose.
            if (_IsDisposed == true) {
                return;
            }

            try {
                _StreamWriter.Dispose();
            } catch {}
            _StreamWriter = null;
        }

        /// <summary>
        /// Closes the underlying StreamWriter.
        /// </summary>
        public void Dispose() {
            try {
                _StreamWriter.Dispose();
            } catch {}
            // Nulling the writer makes a repeated Dispose throw inside the try, so it is ignored.
            _StreamWriter = null;
            _IsDisposed = true;
        }

        #endregion //"Methods"
    }

    #endregion //"Log"
}
