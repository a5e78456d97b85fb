namespace MelleVex.FrameworkBase
{
    /// <summary>
    /// The kind of a scene node.
    /// </summary>
    public enum NodeType
    {
        Dynamic,
        Complex
    }
}
