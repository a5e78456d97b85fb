/*
 * Event data for a failed download: the exception, remote address and local save path.
 */
using System;

namespace MelleVex.Data.EventArg
{
    public class ContentDownloadFailedArgs : EventArgs
    {
        public Exception Exception { get; set; }
        public string RemoteAddress { get; set; }
        public string LocalSavePath { get; set; }
    }
}
