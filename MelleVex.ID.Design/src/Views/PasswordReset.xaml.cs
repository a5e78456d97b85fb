/*
 * Collects an email address, checks it, and asks the login provider to reset the password on a
 * thread-pool thread, swapping panels to show the sending, error or success state. HasError and
 * ErrorText are dependency properties, so the markup can bind to them. LoginProvider is called
 * with no null check, so it must be assigned before Submit is clicked. The Close button raises
 * CloseRequested for the host to handle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace MelleVex.ID.Design.Views
{
    public partial class PasswordReset : UserControl
    {
        #region Dependency Properties
        public static readonly DependencyProperty HasErrorProperty =
            DependencyProperty.Register("HasError",
                typeof(bool), typeof(PasswordReset), new UIPropertyMetadata(false));

        public static readonly DependencyProperty ErrorTextProperty =
            DependencyProperty.Register("ErrorText",
                typeof(string), typeof(PasswordReset), new UIPropertyMetadata(string.Empty));
        #endregion
        #region Events
        public event EventHandler<EventArgs> CloseRequested;
        protected virtual void OnCloseRequested(EventArgs e)
        {
            // Copying the delegate to a local means a handler removed by another thread between
            // the null check and the call cannot cause a null invocation.
            EventHandler<EventArgs> handler = CloseRequested;
            if (handler != null)
                handler(this, e);
        }
        #endregion
        #region Public Properties
        public bool HasError
        {
            get { return (bool)GetValue(HasErrorProperty); }
            set { SetValue(HasErrorProperty, value); }
        }
        public string ErrorText
        {
            get { return (string)GetValue(ErrorTextProperty); }
            set { SetValue(ErrorTextProperty, value); }
        }

        private ILoginProvider loginProvider;
        public ILoginProvider LoginProvider
        {
            get { return loginProvider; }
            set { loginProvider = value; }
        }
        #endregion
        #region Constructor
        public PasswordReset()
        {
            InitializeComponent();
        }
        #endregion
        #region Event Handlers
        private void _Submit_Click(object sender, RoutedEventArgs e)
        {
            // Empty text is rejected before any parsing, and any text that MailAddress cannot
            // parse also shows the error without contacting the provider.
            if(string.IsNullOrEmpty(_Email.Text) || !_IsValidEmail(_Email.Text))
            {
                ErrorText = "Please enter a valid email address";
                HasError = true;
            }
            else
            {
                // Invoke runs at Render priority and waits, so the sending panel is shown before
                // the work is queued.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new System.Threading.ThreadStart(delegate() {
                    _ControlsView.Visibility = System.Windows.Visibility.Hidden;
                    _ResetPasswordView.Visibility = System.Windows.Visibility.Hidden;
                    _SendingRequest.Visibility = System.Windows.Visibility.Visible;
                }));
                // The text is read here on the UI thread because the pool thread may not touch the
                // TextBox.
                string email = _Email.Text;
                System.Threading.ThreadPool.QueueUserWorkItem(delegate(object state) {
                    // This runs on a pool thread, so a slow provider call blocks that thread and
                    // not the UI.
                    ServiceResponse<object> response = loginProvider.ResetPassword(email, null);
                    if (response.HasError)
                    {
                        // UI elements and dependency properties belong to the dispatcher thread,
                        // so results are applied through Invoke.
                        this.Dispatcher.Invoke(new System.Threading.ThreadStart(delegate()
                        {
                            // On failure the form and its controls are restored so the user can
                            // correct the address and submit again.
                            ErrorText = response.Error.Description;
                            HasError = true;
                            _ResetPasswordView.Visibility = System.Windows.Visibility.Visible;
                            _SendingRequest.Visibility = System.Windows.Visibility.Hidden;
                            _ControlsView.Visibility = System.Windows.Visibility.Visible;
                        }));
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new System.Threading.ThreadStart(delegate()
                        {
                            // On success the form stays hidden and only the close controls remain,
                            // so no second request can be sent from this view.
                            _SendingRequest.Visibility = System.Windows.Visibility.Hidden;
                            _RequestSuccessful.Visibility = System.Windows.Visibility.Visible;
                            _ControlsView.Visibility = System.Windows.Visibility.Hidden;
                            _CloseControlsView.Visibility = System.Windows.Visibility.Visible;
                        }));
                    }
                });
            }
        }

        private bool _IsValidEmail (string email)
        {
            try
            {
                new System.Net.Mail.MailAddress(email);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void _Close_Click(object sender, RoutedEventArgs e)
        {
            OnCloseRequested(EventArgs.Empty);
        }
        #endregion
    }
}
