/*
 * Declares a logging error contract with a readable and writable Description.
 */
namespace MelleVex.Common.Logging
{
  public interface ILogError
  {
    string Description { get; set; }
  }
}
