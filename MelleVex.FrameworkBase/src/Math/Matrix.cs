namespace MelleVex.FrameworkBase.Math
{
    /// <summary>
    /// A 4x4 transform.
    /// </summary>
    public struct Matrix
    {
    }
}
