using System;
using System.IO;

namespace MelleVex.Common.Content
{
    /// <summary>
    /// Progress of one download as a percentage, 0 to 100.
    /// </summary>
    public delegate void FileDownloadStatusHandler(string remoteAddress, double percentage);

    /// <summary>
    /// End of one download; the stream holds the bytes when it succeeded and is null or partial otherwise.
    /// </summary>
    public delegate void FileDownloadResultHandler(bool succeeded, string remoteAddress, MemoryStream memoryStream);

    public interface IDownloadEngine
    {
        bool FileExists(string remoteAddress);
        void Download(String address, FileDownloadStatusHandler statusHandler, FileDownloadResultHandler resultHandler);
        void Abort();
    }
}
