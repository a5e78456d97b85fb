namespace MelleVex.Data
{
    /// <summary>
    /// IMML element under a Trigger: an expression such as "Visible == True" tested against the
    /// element or the event data before the trigger fires.
    /// </summary>
    public class Condition : ImmlElement
    {
        private ConditionSource _Source;
        public ConditionSource Source
        {
            get { return _Source; }
            set
            {
                if (_Source == value) return;
                ConditionSource old = _Source;
                _Source = value;
                RaisePropertyChanged("Source", old, _Source);
            }
        }

        private ConditionType _Type;
        public ConditionType Type
        {
            get { return _Type; }
            set
            {
                if (_Type == value) return;
                ConditionType old = _Type;
                _Type = value;
                RaisePropertyChanged("Type", old, _Type);
            }
        }

        private string _Expression;
        public string Expression
        {
            get { return _Expression; }
            set
            {
                if (_Expression == value) return;
                string old = _Expression;
                _Expression = value;
                RaisePropertyChanged("Expression", old, _Expression);
            }
        }
    }
}
