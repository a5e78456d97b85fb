using System;
using MelleVex.Data;

namespace MelleVex.Common
{
  /// <summary>
  /// Client of the network service that shares elements between users
  /// </summary>
  public interface INetworkClient
  {
    /// <summary>
    /// Asks for ownership of the named element; the handler receives the reply
    /// </summary>
    void Acquire(string elementName, NetworkUsageHandler handler);

    /// <summary>
    /// Gives up ownership of the named element; the handler receives the reply
    /// </summary>
    void Release(string elementName, NetworkUsageHandler handler);
  }
}
