namespace MelleVex.Downloader
{
    /// <summary>
    /// Where a download comes from; ProtocolProviderType names the protocol ("http").
    /// </summary>
    public class ResourceLocation
    {
        public string URL { get; set; }
        public string ProtocolProviderType { get; set; }
    }
}
