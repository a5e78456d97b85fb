using SlimDX;
using System;
using MelleVex.Data.Collections;

namespace MelleVex.Data
{
    /// <summary>
    /// A struct with a reference-type field, so copies share the same Keys dictionary; Reset on a
    /// copy clears the original's keys too.
    /// </summary>
    public struct KeyboardState
    {
        public ThreadSafeDictionary<System.Windows.Input.Key, bool> Keys;

        /// <summary>
        /// Gets a value indicating whether the specified key is pressed.
        /// </summary>
        /// <remarks> This property is obsolte, use <see cref="IsKeyPressed"/> instead</remarks>
        /// <param name="input">The key to test.</param>
        /// <returns><c>true</c> when the specified key is pressed.</returns>
        [Obsolete("Use IsKeyPressed instead")]
        public bool this[System.Windows.Input.Key input]
        {
            get
            {
                // A key never recorded throws here, unlike IsKeyPressed, which returns false.
                return Keys[input];
            }
        }

        public void Reset()
        {
            foreach (System.Windows.Input.Key key in Enum.GetValues(typeof(System.Windows.Input.Key)))
            {
                // Only keys already present are cleared; no entries are added.
                if (Keys.ContainsKey(key))
                    Keys[key] = false;
            }
        }

        public bool IsKeyPressed(System.Windows.Input.Key key)
        {
            return Keys.ContainsKey(key) && Keys[key];
        }
    }
}
