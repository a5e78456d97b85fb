/*
 * Code-behind for the terms view: its link opens a web page outside the application, and its close
 * button raises CloseRequested for the host to handle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MelleVex.Design;

namespace MelleVex.ID.Design
{
    /// <summary>
    /// Interaction logic for TermsAndConditions.xaml
    /// </summary>
    public partial class TermsAndConditions : UserControl
    {
        public event EventHandler<EventArgs> CloseRequested;

        protected virtual void OnCloseRequested(EventArgs e)
        {
            // The handler is copied first, so a subscriber leaving between the null check and the
            // call cannot cause a null call.
            EventHandler<EventArgs> Event = CloseRequested;
            if (Event != null) Event(this, e);
        }

        public TermsAndConditions()
        {
            InitializeComponent();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Util.OpenWebpageExternal("http://www.mellevex.example");
        }

        private void _Close_Click(object sender, RoutedEventArgs e)
        {
            OnCloseRequested(EventArgs.Empty);
        }
    }
}
