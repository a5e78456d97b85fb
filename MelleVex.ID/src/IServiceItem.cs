namespace MelleVex.ID
{
    /// <summary>
    /// An item stored by the profile service; the connector decides its shape.
    /// </summary>
    public interface IServiceItem
    {
    }
}
