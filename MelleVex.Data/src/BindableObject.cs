using System.ComponentModel;

namespace MelleVex.Data
{
    /// <summary>
    /// Base for objects whose property changes are observed. Every raise passes a
    /// PropertyNotificationEventArgs carrying the old and new values and the property path.
    /// </summary>
    public class BindableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            RaisePropertyChanged(propertyName, null, null);
        }

        protected void RaisePropertyChanged(string propertyName, object oldValue, object newValue)
        {
            RaisePropertyChanged(propertyName, oldValue, newValue, null);
        }

        /// <summary>
        /// The hierarchy is the path below propertyName reported by a child, e.g. "Diffuse" raised
        /// as "Material" gives "Material.Diffuse". A hierarchy already starting with the name is kept.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName, object oldValue, object newValue, string hierarchy)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler == null)
                return;

            if (string.IsNullOrEmpty(hierarchy))
                hierarchy = propertyName;
            else if (!hierarchy.StartsWith(propertyName))
                hierarchy = propertyName + "." + hierarchy;

            handler(this, new PropertyNotificationEventArgs(propertyName, oldValue, newValue, hierarchy, this));
        }
    }

    /// <summary>
    /// PropertyChangedEventArgs with the values before and after the change.
    /// </summary>
    public class PropertyNotificationEventArgs : PropertyChangedEventArgs
    {
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
        public string PropertyHierarchy { get; private set; }
        /// <summary>
        /// The object that raised the change.
        /// </summary>
        public object Owner { get; private set; }

        public PropertyNotificationEventArgs(string propertyName, object oldValue, object newValue, string propertyHierarchy, object owner)
            : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
            PropertyHierarchy = propertyHierarchy;
            Owner = owner;
        }
    }
}
