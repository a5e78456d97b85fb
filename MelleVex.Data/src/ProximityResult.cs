namespace MelleVex.Data
{
  /// <summary>
  /// Stores the values as given with no checks, so ProximityElement may be null and Distance is not
  /// clamped.
  /// </summary>
  public class ProximityResult
  {
    #region Properties
    /// <summary>
    /// The nearest distance from the visitors representation
    /// and the element in focus.
    /// </summary>
    public float Distance { get; set; }

    /// <summary>
    /// The element that is closest to the visitor.
    /// </summary>
    public ImmlElement ProximityElement { get; set; }
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="distance">Distance to object.</param>
    /// <param name="proximityElement">Element in proximity.</param>
    public ProximityResult(float distance, ImmlElement proximityElement)
    {
      Distance = distance;
      ProximityElement = proximityElement;
    }
    #endregion
  }
}
