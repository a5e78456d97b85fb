/*
 * Code-behind for the profile view: when it becomes visible it copies the alias and email of the
 * signed-in user from the login provider into bindable properties, and its buttons log out or ask
 * the host to close it. LoginProvider has to be set by the host before the view is shown or the
 * logout button is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MelleVex.ID.Design.Views
{
    /// <summary>
    /// Shows the profile of the signed-in user and lets them log out.
    /// </summary>
    public partial class ProfileView : UserControl
    {
        #region Dependency Properties
        /// <summary>
        /// Both properties default to an empty string, so bindings show nothing until a profile has
        /// been read.
        /// </summary>
        public static readonly DependencyProperty AliasProperty =
            DependencyProperty.Register("Alias",
                typeof(string), typeof(ProfileView), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty EmailProperty =
            DependencyProperty.Register("Email",
                typeof(string), typeof(ProfileView), new UIPropertyMetadata(string.Empty));
        #endregion
        #region Events
        public event EventHandler<EventArgs> LogoutSucceeded;
        protected virtual void OnLogoutSucceeded(EventArgs e)
        {
            EventHandler<EventArgs> handler = LogoutSucceeded;
            if (handler != null)
                handler(this, e);
        }

        public event EventHandler<EventArgs> CloseRequested;
        protected virtual void OnCloseRequested(EventArgs e)
        {
            EventHandler<EventArgs> handler = CloseRequested;
            if (handler != null)
                handler(this, e);
        }
        #endregion
        #region Public Properties
        public string Alias
        {
            get { return (string)GetValue(AliasProperty); }
            set { SetValue(AliasProperty, value); }
        }
        public string Email
        {
            get { return (string)GetValue(EmailProperty); }
            set { SetValue(EmailProperty, value); }
        }

        /// <summary>
        /// Plain field, not a dependency property, so it cannot be bound in XAML and is only set
        /// from code.
        /// </summary>
        private ILoginProvider loginProvider;
        public ILoginProvider LoginProvider
        {
            get { return loginProvider; }
            set { loginProvider = value; }
        }
        #endregion
        #region Constructor
        public ProfileView()
        {
            InitializeComponent();
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// The dialog shows this view after a login, so the profile is read each time it is shown.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Nothing is read while hidden, without a provider, or when signed out; the previous
            // alias and email then stay as they were.
            if (IsVisible && loginProvider != null && loginProvider.IsLoggedIn && loginProvider.UserProfile != null)
            {
                Profile profile = loginProvider.UserProfile.CurrentProfile;
                Alias = profile.Alias;
                Email = profile.Email;
            }
        }

        private void _Logout_Click(object sender, RoutedEventArgs e)
        {
            // There is no null check here, so clicking logout with no provider set throws.
            loginProvider.Logout();
            // The event is raised after Logout returns, so handlers already see the provider
            // signed out.
            OnLogoutSucceeded(EventArgs.Empty);
        }

        private void _Close_Click(object sender, RoutedEventArgs e)
        {
            OnCloseRequested(EventArgs.Empty);
        }
        #endregion
    }
}
