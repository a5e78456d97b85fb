/*
 * Acquires and releases a read lock, and tells whether one is held.
 */
namespace MelleVex.Data
{
    public interface IReadLockable
    {
        void AcquireReadLock();
        void ReleaseReadLock();
        bool IsReaderLockHeld { get; }
    }
}
