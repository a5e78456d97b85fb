using System;
using System.Windows.Input;

namespace MelleVex.Data
{
    /// <summary>
    /// Represents the key press returned from the KeyboardState object.
    /// </summary>
    public class KeyResult
    {
        /// <summary>
        /// Modifier key that was held down during the press.
        /// </summary>
        public ModifierKeys Modifiers { get; private set; }

        /// <summary>
        /// The key which was pressed.
        /// </summary>
        public Key Key { get; private set; }

        /// <summary>
        /// A human readable version of the keypress. ie. has shift modifiers etc applied.
        /// </summary>
        public string Character { get; private set; }

        /// <summary>
        /// Indicates the result is a letter value.
        /// </summary>
        public bool IsLetter { get; private set; }

        /// <summary>
        /// Indicates the result is a numeric digit character.
        /// </summary>
        public bool IsDigit { get; set; }

        /// <summary>
        /// Initializes a new instance of the MelleVex.Data.KeyResult class with the specified key and modifiers;
        /// </summary>
        /// <param name="key"></param>
        /// <param name="modifiers"></param>
        public KeyResult(Key key, ModifierKeys modifiers)
        {
            Key = key;
            Modifiers = modifiers;

            // ToLower means letters come out lower-case, and modifiers such as Shift are not
            // applied, despite the Character summary.
            string keyVal = new KeyConverter().ConvertToString(key).ToLower();
            // Only single-character key names produce a Character. Keys such as "Space" or "F1"
            // leave Character null and both flags false.
            if (keyVal.Length == 1)
            {
                char c = keyVal[0];

                IsDigit = char.IsDigit(c);
                IsLetter = char.IsLetter(c);

                if (IsLetter || IsDigit)
                {
                    Character = new string(c, 1);
                }
            }
        }
    }
}
