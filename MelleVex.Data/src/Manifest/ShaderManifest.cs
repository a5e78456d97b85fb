/*
 * A manifest type that adds nothing to ManifestBase.
 */
namespace MelleVex.Data.Manifest
{
    public class ShaderManifest : ManifestBase
    {

    }
}
