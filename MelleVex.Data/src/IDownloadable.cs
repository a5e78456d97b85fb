/*
 * Anything loaded from a Source address, with a settable download progress.
 */
namespace MelleVex.Data
{
    public interface IDownloadable
    {
        double DownloadProgress { get; set; }
        string Source { get; set; }
    }
}
