/*
 * Pairs a Key with an optional map of pressed flags that IsKeyPressed reads.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace MelleVex.FrameworkBase.ComponentModel
{
    public class KeyboardState
    {
        public Key Key { get; private set; }
        private Dictionary<Key, bool> _KeyboardState;

        public KeyboardState(Key key)
        {
            this.Key = key;
        }
        public KeyboardState(Key key, Dictionary<Key, bool> state)
        {
            this.Key = key;
            // Stored by reference, so caller changes show through.
            this._KeyboardState = state;
        }

        public bool IsKeyPressed(Key key)
        {
            // Keys absent from the map, or any key when no map was given, read as not pressed.
            if (this._KeyboardState == null || !this._KeyboardState.ContainsKey(key))
            {
                return false;
            }
            return this._KeyboardState[key];
        }
    }
}
