namespace MelleVex.FrameworkBase.ComponentModel
{
    /// <summary>
    /// A snapshot of the mouse handed to IInputSource subscribers.
    /// </summary>
    public class MouseState
    {
    }
}
