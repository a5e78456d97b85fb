/*
 * Looks up, by action name, the keyboard Key bound to it, or whether a given mouse button or
 * scroll direction triggers it.
 */
using System.Windows.Input;

namespace MelleVex.FrameworkBase.ComponentModel
{
    public interface IInputMapping
    {
        Key GetKey(string action);

        bool IsLeftButton(string action);

        bool IsRightButton(string action);

        bool IsMiddleButton(string action);

        bool IsScrollForward(string action);

        bool IsScrollBackward(string action);
    }
}
