namespace MelleVex.FrameworkBase.Math
{
    /// <summary>
    /// A point or direction in two dimensions.
    /// </summary>
    public struct Vector2
    {
    }
}
