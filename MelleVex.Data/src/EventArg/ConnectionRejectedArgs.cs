/*
 * Event data that carries why a network connection was rejected.
 */
namespace MelleVex.Data.EventArg
{
  public class ConnectionRejectedArgs : EventArgsBase
  {
    #region Properties

    /// <summary>
    /// Rejection message.
    /// </summary>
    public string Reason { get; set; }
    #endregion

    #region Constructor

    public ConnectionRejectedArgs(string reason)
    {
      Reason = reason;
      // The event type is set here, so every instance reports a rejected connection.
      Event = EventType.NetworkConnectionRejected;
    }
    #endregion
  }
}
