/*
 * Exposes a list of alias strings and a selected persona as bindable dependency properties, and
 * raises PersonaSelected when its button is clicked. The click handler does not change
 * SelectedPersona. It only signals, with empty event arguments, so a listener has to read the
 * control's properties to learn the choice.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace MelleVex.ID.Design.Views
{
    public partial class SelectPersonaView : UserControl
    {
        #region Dependency Properties
        /// <summary>
        /// The default is null, so Alias holds no list until one is assigned or bound.
        /// </summary>
        public static readonly DependencyProperty AliasProperty =
            DependencyProperty.Register("Alias",
                typeof(List<string>), typeof(SelectPersonaView), new UIPropertyMetadata(null));
        /// <summary>
        /// The default is the empty string rather than null, so reading SelectedPersona before any
        /// selection gives "".
        /// </summary>
        public static readonly DependencyProperty SelectedPersonaProperty =
            DependencyProperty.Register("SelectedPersona",
                typeof(string), typeof(SelectPersonaView), new UIPropertyMetadata(string.Empty));
        #endregion
        #region Events
        public event EventHandler<EventArgs> PersonaSelected;
        protected virtual void OnPersonaSelected(EventArgs e)
        {
            // The local copy keeps the handler from being removed between the null check and the
            // call.
            EventHandler<EventArgs> handler = PersonaSelected;
            if (handler != null)
                handler(this, e);
        }
        #endregion
        #region Public Properties
        public List<string> Alias
        {
            get { return (List<string>)GetValue(AliasProperty); }
            set { SetValue(AliasProperty, value); }
        }
        public string SelectedPersona
        {
            get { return (string)GetValue(SelectedPersonaProperty); }
            set { SetValue(SelectedPersonaProperty, value); }
        }
        #endregion
        #region Constructor
        public SelectPersonaView()
        {
            InitializeComponent();
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Each click raises the event again, repeated clicks included, with no check on whether a
        /// persona is set.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            OnPersonaSelected(EventArgs.Empty);
        }
        #endregion
    }
}
