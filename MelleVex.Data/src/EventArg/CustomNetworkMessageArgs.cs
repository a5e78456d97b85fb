using MelleVex.FrameworkBase.Net;

namespace MelleVex.Data.EventArg
{
  /// <summary>
  /// Carries a custom network message and its sender.
  /// </summary>
  public class CustomNetworkMessageArgs : EventArgsBase
  {
    #region Properties

    /// <summary>
    /// No constructor sets Event here, unlike ConnectionRejectedArgs, so whoever raises it assigns
    /// it.
    /// </summary>
    public NetworkMessage Message { get; set; }

    public string SenderID { get; set; }

    public string SenderAlias { get; set; }

    public string Document { get; set; }

    #endregion
  }
}
