namespace MelleVex.Data
{
    /// <summary>
    /// IMML element stating whether its parent is shared over the network, and by whom it is owned.
    /// </summary>
    public class Network : ImmlElement
    {
        private bool _Enabled = true;
        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                if (_Enabled == value) return;
                bool old = _Enabled;
                _Enabled = value;
                RaisePropertyChanged("Enabled", old, _Enabled);
            }
        }

        private string _Owner;
        public string Owner
        {
            get { return _Owner; }
            set
            {
                if (_Owner == value) return;
                string old = _Owner;
                _Owner = value;
                RaisePropertyChanged("Owner", old, _Owner);
            }
        }
    }
}
