namespace MelleVex.Data.Manifest
{
    /// <summary>
    /// Base of the content manifests written beside packaged content with XmlSerializer.
    /// </summary>
    public class ManifestBase
    {
    }
}
