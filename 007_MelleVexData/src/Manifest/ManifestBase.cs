using System.Xml.Serialization;

namespace MelleVex.Data.Manifest
{
    /// <summary>
    /// Base of the content manifests written beside packaged content with XmlSerializer.
    /// </summary>
    [XmlInclude(typeof(MeshManifest))]
    [XmlInclude(typeof(ShaderManifest))]
    public class ManifestBase
    {
    }
}
