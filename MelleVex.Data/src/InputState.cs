/*
 * Holds the input snapshot: enable flags for mouse and keyboard, the cursor's collision result,
 * and mouse and keyboard states. Reset turns off both devices and restores the constructor's
 * starting values.
 */
namespace MelleVex.Data
{
  public class InputState
  {
    #region Properties

    public bool IsMouseEnabled { get; set; }

    public bool IsKeyboardEnabled { get; set; }

    public CollisionResult CursorCollisionResult;
    public MouseState MouseState;
    public KeyboardState KeyboardState;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes the input state.
    /// </summary>
    public InputState()
    {
      CursorCollisionResult = CollisionResult.Empty;
      // Mouse coordinates start at -1, the same values Reset restores.
      MouseState = new MouseState { AbsX = -1, AbsY = -1 };
      KeyboardState = new KeyboardState();
      // The key map is a thread-safe dictionary, so key flags can be read and written from
      // different threads.
      KeyboardState.Keys = new Collections.ThreadSafeDictionary<System.Windows.Input.Key, bool>();
    }
    #endregion

    #region Methods
    public void Reset()
    {
      IsKeyboardEnabled = false;
      IsMouseEnabled = false;
      CursorCollisionResult = CollisionResult.Empty;
      MouseState = new MouseState { AbsX = -1, AbsY = -1 };
      KeyboardState.Reset();
    } 
    #endregion
  }
}
