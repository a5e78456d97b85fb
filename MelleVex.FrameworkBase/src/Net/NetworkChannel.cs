namespace MelleVex.FrameworkBase.Net
{
    /// <summary>
    /// The transport channel an INetworkChannel runs on.
    /// </summary>
    public class NetworkChannel
    {
    }
}
