/*
 * Shows a short informational panel with two actions: a hyperlink whose handler passes a fixed web
 * address to Util.OpenWebpageExternal, and a close button that only raises CloseRequested, leaving
 * the host to remove the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using MelleVex.Design;

namespace MelleVex.ID.Design
{
    /// <summary>
    /// Interaction logic for WhatIsMelleVexID.xaml
    /// </summary>
    public partial class WhatIsMelleVexID : UserControl
    {
        public event EventHandler<EventArgs> CloseRequested;
        
        /// <summary>
        /// The handler is copied to a local before the null check; with no subscriber, clicking
        /// close does nothing.
        /// </summary>
        protected virtual void OnCloseRequested(EventArgs e)
        {
            EventHandler<EventArgs> Event = CloseRequested;
            if (Event != null) Event(this, e);
        }

        public WhatIsMelleVexID()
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
