using SlimDX;

namespace MelleVex.Data
{
    /// <summary>
    /// IMML element storing a keyed value on its parent's defines.
    /// </summary>
    public class Define : ImmlElement
    {
        private string _Key;
        public string Key
        {
            get { return _Key; }
            set
            {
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

        /// <summary>
        /// The value as a bool, int, float or Vector3 when its text reads as one, else the text.
        /// </summary>
        public object GetValue()
        {
            foreach (System.Type type in new System.Type[] { typeof(bool), typeof(int), typeof(float), typeof(Vector3) })
            {
                try
                {
                    return TypeConvert.Parse(_Value, type);
                }
                catch { }
            }
            return _Value;
        }
    }
}
