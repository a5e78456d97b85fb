namespace MelleVex.ID.Policy
{
    /// <summary>
    /// Handed in by ProfileService's caller; turns a plain password into the form the service expects.
    /// </summary>
    public interface IPasswordHashingAlgorithm
    {
        string Hash(string password);
    }
}
