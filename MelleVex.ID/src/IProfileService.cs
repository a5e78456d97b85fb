namespace MelleVex.ID
{
    /// <summary>
    /// The profile service; signing in is ILoginProvider's.
    /// </summary>
    public interface IProfileService
    {
    }
}
