namespace MelleVex.FrameworkBase.Drawing
{
    /// <summary>
    /// A colour: red, green and blue.
    /// </summary>
    public struct Color3
    {
    }
}
