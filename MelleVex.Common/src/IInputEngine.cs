using System;

namespace MelleVex.Common
{
  /// <summary>
  /// The park engine's input engine; the park engine hands it out and no caller uses a member of it yet
  /// </summary>
  public interface IInputEngine
  {
  }
}
