namespace MelleVex.Downloader
{
    /// <summary>
    /// Completed and Cancelled are the two end states; a download that fails after its retries ends Cancelled.
    /// </summary>
    public enum DownloaderState
    {
        NeedToPrepare,
        Connecting,
        Working,
        Completed,
        Cancelled
    }
}
