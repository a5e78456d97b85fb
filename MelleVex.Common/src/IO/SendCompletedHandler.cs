/*
 * Callback delegate whose only argument is a user state object; it returns nothing.
 */
namespace MelleVex.Common.IO
{
  public delegate void SendCompletedHandler(object userState);
}
