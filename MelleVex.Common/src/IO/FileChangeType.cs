/*
 * Kinds of file change, with fixed values Added 0, Changed 1, Deleted 2.
 */
namespace MelleVex.Common.IO
{
  public enum FileChangeType { Added = 0, Changed = 1, Deleted = 2 };
}
