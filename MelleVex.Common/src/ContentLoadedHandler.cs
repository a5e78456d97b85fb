using MelleVex.Data;

namespace MelleVex.Common
{
  /// <summary>
  /// Called when an engine has loaded an element's content; errorMsg is null on success
  /// </summary>
  public delegate void ContentLoadedHandler(ErrorMessage errorMsg, ImmlElement element);
}
