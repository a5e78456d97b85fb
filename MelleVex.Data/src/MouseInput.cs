/*
 * Mouse buttons and wheel moves. None is listed last and means unbound, so the default value is
 * LeftButton.
 */
namespace MelleVex.Data
{
    public enum MouseInput
    {
        LeftButton,
        RightButton,
        MiddleButton,
        FourthButton,
        WheelUp,
        WheelDown,
        None
    }
}
