/*
 * Maps named actions to a default key or mouse button, lets each default input be rebound to a
 * custom key or button, and answers whether an action or input is currently pressed in an
 * InputState. Six dictionaries hold the state: two map default inputs to action names, and four
 * map each default input to its current custom key or custom button. Actions are registered with
 * AddDefaultInputBinding, rebound with BindCustomKey or BindCustomInput, and queried through
 * IsKeyPressed and IsMouseButtonPressed, which read the custom mapping of the default input.
 * Lookups by action name are linear scans of the name maps.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace MelleVex.Data
{
    public class InputHandler
    {
        /// <summary>
        /// Default input to action name. An action registered through AddDefaultInputBinding sits
        /// in at most one of these two maps, because its earlier binding is removed first.
        /// </summary>
        private Dictionary<Key, string> _DefaultKeyToNameBinding;
        private Dictionary<MouseInput, string> _DefaultButtonToNameBinding;

        /// <summary>
        /// A default key has at most one rebinding entry across these two maps, because both bind
        /// methods remove the other entry before adding.
        /// </summary>
        private Dictionary<Key, Key> _DefaultKeyToCustomKeyBinding;
        private Dictionary<Key, MouseInput> _DefaultKeyToCustomButtonBinding;
        /// <summary>
        /// Same rule for default buttons: one entry across the button-to-button and button-to-key
        /// maps.
        /// </summary>
        private Dictionary<MouseInput, MouseInput> _DefaultButtonToCustomButtonBinding;
        private Dictionary<MouseInput, Key> _DefaultButtonToCustomKeyBinding;

        public InputHandler()
        {
            _DefaultKeyToNameBinding = new Dictionary<Key, string>();
            _DefaultButtonToNameBinding = new Dictionary<MouseInput, string>();

            _DefaultKeyToCustomKeyBinding = new Dictionary<Key, Key>();
            _DefaultKeyToCustomButtonBinding = new Dictionary<Key, MouseInput>();
            _DefaultButtonToCustomButtonBinding = new Dictionary<MouseInput, MouseInput>();
            _DefaultButtonToCustomKeyBinding = new Dictionary<MouseInput, Key>();
        }

        /// <summary>
        /// Builds a new list on every read: the key-bound action names first, then the button-bound
        /// ones, each in dictionary enumeration order.
        /// </summary>
        private List<string> ActionNames
        {
            get
            {
                List<string> actions = new List<string>();

                foreach (string action in _DefaultKeyToNameBinding.Values)
                {
                    actions.Add(action);
                }

                foreach (string action in _DefaultButtonToNameBinding.Values)
                {
                    actions.Add(action);
                }

                return actions;
            }
        }

        /// <summary>
        /// Drops every rebinding and maps each default key and button back to itself. The name maps
        /// are untouched, so registered actions survive. Indexer assignment is used, so no entry
        /// can collide.
        /// </summary>
        public void ResetInputBindingToDefault()
        {
            _DefaultKeyToCustomKeyBinding.Clear();
            _DefaultKeyToCustomButtonBinding.Clear();

            _DefaultButtonToCustomKeyBinding.Clear();
            _DefaultButtonToCustomButtonBinding.Clear();

            foreach (Key key in _DefaultKeyToNameBinding.Keys)
            {
                _DefaultKeyToCustomKeyBinding[key] = key;
            }

            foreach (MouseInput mouseInput in _DefaultButtonToNameBinding.Keys)
            {
                _DefaultButtonToCustomButtonBinding[mouseInput] = mouseInput;
            }
        }

        /// <summary>
        /// Only the key-to-key map is consulted, so an unknown key, or a key rebound to a mouse
        /// button, gives Key.None.
        /// </summary>
        public Key GetCustomBinding(Key key)
        {
            if (_DefaultKeyToCustomKeyBinding.ContainsKey(key))
            {
                return _DefaultKeyToCustomKeyBinding[key];
            }

            return Key.None;
        }

        /// <summary>
        /// Removes the action's previous binding first, so registering "Jump" on Space and then on
        /// J leaves only J. Dictionary.Add throws if the key already belongs to another action.
        /// </summary>
        public void AddDefaultInputBinding(string actionName, Key key)
        {
            _RemoveInputBinding(actionName);

            _DefaultKeyToNameBinding.Add(key, actionName);
            _DefaultKeyToCustomKeyBinding.Add(key, key);
        }

        /// <summary>
        /// Works like the key overload: the action's old key or button binding is removed, and a
        /// button already used by another action makes Add throw.
        /// </summary>
        public void AddDefaultInputBinding(string actionName, MouseInput mouseButton)
        {
            _RemoveInputBinding(actionName);

            _DefaultButtonToNameBinding.Add(mouseButton, actionName);
            _DefaultButtonToCustomButtonBinding.Add(mouseButton, mouseButton);
        }

        /// <summary>
        /// Finds the action's default key and default button and deletes each one together with any
        /// rebinding attached to it. An action with no binding leaves every map unchanged.
        /// </summary>
        private void _RemoveInputBinding(string actionName)
        {
            // Remove the action from the keys.
            Key key = _GetKeyBinding(actionName);

            if (key != Key.None)
            {
                _DefaultKeyToNameBinding.Remove(key);

                if (_DefaultKeyToCustomKeyBinding.ContainsKey(key))
                {
                    _DefaultKeyToCustomKeyBinding.Remove(key);
                }

                if (_DefaultKeyToCustomButtonBinding.ContainsKey(key))
                {
                    _DefaultKeyToCustomButtonBinding.Remove(key);
                }
            }

            // Remove the action from the mouse buttons.
            MouseInput mouseButton = _GetMouseButtonBinding(actionName);

            if (mouseButton != MouseInput.None)
            {
                _DefaultButtonToNameBinding.Remove(mouseButton);

                if (_DefaultButtonToCustomButtonBinding.ContainsKey(mouseButton))
                {
                    _DefaultButtonToCustomButtonBinding.Remove(mouseButton);
                }

                if (_DefaultButtonToCustomKeyBinding.ContainsKey(mouseButton))
                {
                    _DefaultButtonToCustomKeyBinding.Remove(mouseButton);
                }
            }
        }

        /// <summary>
        /// Returns the first key whose action name matches by ordinal string equality, or Key.None.
        /// The starting Key.A is never returned, because the found flag decides the result.
        /// </summary>
        private Key _GetKeyBinding(string actionName)
        {
            bool found = false;
            Key key = Key.A;

            foreach (Key currentKey in _DefaultKeyToNameBinding.Keys)
            {
                if (_DefaultKeyToNameBinding[currentKey] == actionName)
                {
                    found = true;
                    key = currentKey;
                    break;
                }
            }

            if (found == false)
            {
                return Key.None;
            }

            return key;
        }

        /// <summary>
        /// Same scan as _GetKeyBinding but over the button map. LeftButton is only a starting
        /// value, and None means unbound.
        /// </summary>
        private MouseInput _GetMouseButtonBinding(string actionName)
        {
            bool found = false;
            MouseInput mouseButton = MouseInput.LeftButton;

            foreach (MouseInput button in _DefaultButtonToNameBinding.Keys)
            {
                if (_DefaultButtonToNameBinding[button] == actionName)
                {
                    found = true;
                    mouseButton = button;
                    break;
                }
            }

            if (found == false)
            {
                return MouseInput.None;
            }

            return mouseButton;
        }

        /// <summary>
        /// Treats key as a default key. If it was rebound to another key, that key is read from the
        /// keyboard state; if it was rebound to a mouse button, that button is read from the mouse
        /// state. For example, W rebound to Up makes this report whether Up is down. A key that was
        /// never registered gives false even when it is physically pressed.
        /// </summary>
        public bool IsKeyPressed(Key key, InputState inputState)
        {
            if (inputState == null)
            {
                return false;
            }

            if (_DefaultKeyToCustomKeyBinding.ContainsKey(key))
            {
                Key found = _DefaultKeyToCustomKeyBinding[key];

                return inputState.KeyboardState.IsKeyPressed(found);
            }

            if (_DefaultKeyToCustomButtonBinding.ContainsKey(key))
            {
                MouseInput found = _DefaultKeyToCustomButtonBinding[key];

                return inputState.MouseState[found];
            }

            return false;
        }

        /// <summary>
        /// Only key-bound actions can return true; button-bound actions give false. Only the custom
        /// mapping of the default key counts, so after a rebind the default key no longer triggers
        /// the action.
        /// </summary>
        public bool IsKeyPressed(string action, InputState inputState)
        {
            if (inputState == null)
            {
                return false;
            }

            Key key = _GetKeyBinding(action);

            if (key == Key.None)
            {
                return false;
            }

            // GetCustomBinding gives Key.None for a default key that was moved to a mouse button.
            // The key overload below then reads that button from the mouse state.
            if (inputState.KeyboardState.IsKeyPressed(GetCustomBinding(key)))
            {
                return true;
            }

            if (this.IsKeyPressed(key, inputState))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirrors the key overload. The default button's custom button is read from the mouse
        /// state, or its custom key from the keyboard state. An unregistered button gives false.
        /// </summary>
        public bool IsMouseButtonPressed(MouseInput mouseInput, InputState inputState)
        {
            if (inputState == null)
            {
                return false;
            }

            if (_DefaultButtonToCustomButtonBinding.ContainsKey(mouseInput))
            {
                MouseInput found = _DefaultButtonToCustomButtonBinding[mouseInput];

                return inputState.MouseState[found];
            }

            if (_DefaultButtonToCustomKeyBinding.ContainsKey(mouseInput))
            {
                Key found = _DefaultButtonToCustomKeyBinding[mouseInput];

                return inputState.KeyboardState.IsKeyPressed(found);
            }

            return false;
        }

        /// <summary>
        /// Rebinds the action's default input to mouseButton; an unknown action is silently
        /// ignored. For example, "Fire" on Space becomes Space → LeftButton in the key-to-button
        /// map, and IsKeyPressed(Space, state) then reports the left button.
        /// </summary>
        public void BindCustomInput(string actionName, MouseInput mouseButton)
        {
            // Get the default binding for this action.
            bool actionIsKey = true;
            bool actionIsMouse = true;

            Key key = _GetKeyBinding(actionName);
            MouseInput mouseInput = _GetMouseButtonBinding(actionName);

            if (key == Key.None)
            {
                actionIsKey = false;
            }

            if (mouseInput == MouseInput.None)
            {
                actionIsMouse = false;
            }

            if (actionIsKey == false && actionIsMouse == false)
            {
                return;
            }

            // Perform rebinding.
            if (actionIsKey)
            {
                // Both possible rebindings of the key are removed, so the Add below cannot throw
                // and the key keeps a single target.
                if (_DefaultKeyToCustomKeyBinding.ContainsKey(key))
                {
                    _DefaultKeyToCustomKeyBinding.Remove(key);
                }

                if (_DefaultKeyToCustomButtonBinding.ContainsKey(key))
                {
                    _DefaultKeyToCustomButtonBinding.Remove(key);
                }

                _DefaultKeyToCustomButtonBinding.Add(key, mouseButton);
            }
            else if (actionIsMouse)
            {
                if (_DefaultButtonToCustomKeyBinding.ContainsKey(mouseInput))
                {
                    _DefaultButtonToCustomKeyBinding.Remove(mouseInput);
                }

                if (_DefaultButtonToCustomButtonBinding.ContainsKey(mouseInput))
                {
                    _DefaultButtonToCustomButtonBinding.Remove(mouseInput);
                }

                // Maps the default button to the new button, for example RightButton →
                // MiddleButton, which IsMouseButtonPressed then reads.
                _DefaultButtonToCustomButtonBinding.Add(mouseInput, mouseButton);
            }
        }

        /// <summary>
        /// Same flow as BindCustomInput, but the target is a key. A key-bound action goes into the
        /// key-to-key map, and a button-bound action goes into the button-to-key map.
        /// </summary>
        public void BindCustomKey(string actionName, Key inputKey)
        {
            // Get the default binding for this action.
            bool actionIsKey = true;
            bool actionIsMouse = true;

            Key key = _GetKeyBinding(actionName);
            MouseInput mouseInput = _GetMouseButtonBinding(actionName);

            if (key == Key.None)
            {
                actionIsKey = false;
            }

            if (mouseInput == MouseInput.None)
            {
                actionIsMouse = false;
            }

            if (actionIsKey == false && actionIsMouse == false)
            {
                return;
            }

            // Perform rebinding.
            if (actionIsKey)
            {
                if (_DefaultKeyToCustomKeyBinding.ContainsKey(key))
                {
                    _DefaultKeyToCustomKeyBinding.Remove(key);
                }

                if (_DefaultKeyToCustomButtonBinding.ContainsKey(key))
                {
                    _DefaultKeyToCustomButtonBinding.Remove(key);
                }

                _DefaultKeyToCustomKeyBinding.Add(key, inputKey);
            }
            else if (actionIsMouse)
            {
                if (_DefaultButtonToCustomKeyBinding.ContainsKey(mouseInput))
                {
                    _DefaultButtonToCustomKeyBinding.Remove(mouseInput);
                }

                if (_DefaultButtonToCustomButtonBinding.ContainsKey(mouseInput))
                {
                    _DefaultButtonToCustomButtonBinding.Remove(mouseInput);
                }

                _DefaultButtonToCustomKeyBinding.Add(mouseInput, inputKey);
            }
        }

        /// <summary>
        /// Empties the name maps as well as the rebindings. Every action is forgotten, so
        /// ResetInputBindingToDefault has nothing to restore afterwards, and actions must be
        /// registered again.
        /// </summary>
        internal void ClearBindings()
        {
            _DefaultButtonToCustomButtonBinding.Clear();
            _DefaultButtonToCustomKeyBinding.Clear();
            _DefaultButtonToNameBinding.Clear();
            _DefaultKeyToCustomButtonBinding.Clear();
            _DefaultKeyToCustomKeyBinding.Clear();
            _DefaultKeyToNameBinding.Clear();
        }
    }
}
