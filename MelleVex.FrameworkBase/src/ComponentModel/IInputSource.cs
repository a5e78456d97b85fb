namespace MelleVex.FrameworkBase.ComponentModel
{
    /// <summary>
    /// The IInputSource interface provides means for tracking input events from
    /// devices like keyboard and mouse.
    /// </summary>
    public interface IInputSource
    {
        #region Keyboard

        /// <summary>
        /// Subscribe to or unsubscribe from this event to implement receiving corresponding notification
        /// </summary>
        event Event<KeyboardState> KeyDown;

        /// <summary>
        /// Subscribe to or unsubscribe from this event to implement receiving corresponding notification
        /// </summary>
        event Event<KeyboardState> KeyUp;

        /// <summary>
        /// Subscribe to or unsubscribe from this event to implement receiving corresponding notification
        /// </summary>
        event Event<KeyboardState> KeyPressed;

        #endregion Keyboard

        #region Mouse

        /// <summary>
        /// Subscribe to or unsubscribe from this event to implement receiving corresponding notification
        /// </summary>
        event Event<MouseState> MouseMoved;

        /// <summary>
        /// Subscribe to or unsubscribe from this event to implement receiving corresponding notification
        /// </summary>
        event Event<MouseState> MouseEnter;

        /// <summary>
        /// Subscribe to or unsubscribe from this event to implement receiving corresponding notification
        /// </summary>
        event Event<MouseState> MouseLeave;

        /// <summary>
        /// Subscribe to or unsubscribe from this event to implement receiving corresponding notification
        /// </summary>
        event Event<MouseState> MouseHover;

        /// <summary>
        /// Subscribe to or unsubscribe from this event to implement receiving corresponding notification
        /// </summary>
        event Event<MouseState> MouseLeftButtonDown;

        /// <summary>
        /// Subscribe to or unsubscribe from this event to implement receiving corresponding notification
        /// </summary>
        event Event<MouseState> MouseLeftButtonUp;

        /// <summary>
        /// Subscribe to or unsubscribe from this event to implement receiving corresponding notification
        /// </summary>
        event Event<MouseState> MouseButtonUp;

        /// <summary>
        /// Subscribe to or unsubscribe from this event to implement receiving corresponding notification
        /// </summary>
        event Event<MouseState> MouseButtonDown;

        /// <summary>
        /// Subscribe to or unsubscribe from this event to implement receiving corresponding notification
        /// </summary>
        event Event<MouseState> Click;

        /// <summary>
        /// Subscribe to or unsubscribe from this event to implement receiving corresponding notification
        /// </summary>
        event Event<MouseState> MouseDoubleClick;

        #endregion Mouse

        /// <summary>
        /// Gets the mouse state.
        /// </summary>
        /// <returns>MouseState.</returns>
        MouseState GetMouseState();

        /// <summary>
        /// Gets the keyboard state.
        /// </summary>
        /// <returns>KeyboardState.</returns>
        KeyboardState GetKeyboardState();
    }
}
