#region Using Directives

#endregion

namespace MelleVex.Data.EventArg
{
  /// <summary>
  /// Carries the result of a proximity check.
  /// </summary>
  public class ProximityEventArgs : EventArgsBase
  {
    #region Properties

    /// <summary>
    /// No constructor sets it, so it is null until assigned.
    /// </summary>
    public ProximityResult Result { get; set; }

    #endregion
  }
}
