namespace MelleVex.Data.EventArg
{
    /// <summary>
    /// Raised when a sound has finished.
    /// </summary>
    public class SoundEventArgs : EventArgsBase
    {
    }
}
