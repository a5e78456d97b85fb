/*
 * Carries a Key and Value pair as plain text and raises a property change with the old and new
 * value only when a set really changes one. Unlike Define, it offers no typed reading of Value.
 */
namespace MelleVex.Data
{
    /// <summary>
    /// IMML element passing a keyed value to its parent.
    /// </summary>
    public class Parameter : ImmlElement
    {
        private string _Key;
        public string Key
        {
            get { return _Key; }
            set
            {
                // String == compares by content, so an equal string, or null set over null, raises
                // nothing.
                if (_Key == value) return;
                string old = _Key;
                _Key = value;
                RaisePropertyChanged("Key", old, _Key);
            }
        }

        private string _Value;
        public string Value
        {
            get { return _Value; }
            set
            {
                if (_Value == value) return;
                string old = _Value;
                _Value = value;
                RaisePropertyChanged("Value", old, _Value);
            }
        }
    }
}
