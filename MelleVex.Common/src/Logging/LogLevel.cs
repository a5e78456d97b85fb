/*
 * Log levels valued 0 to 3 in declared order, ending with DoNotWrite.
 */
namespace MelleVex.Common.Logging
{
  public enum LogLevel { Notice, Warning, Error, DoNotWrite };
}
