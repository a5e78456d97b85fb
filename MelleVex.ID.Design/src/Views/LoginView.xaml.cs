/*
 * Runs a login form against an ILoginProvider without freezing the window. The Login and Cancel
 * buttons queue the real work on a pool thread, which shows a busy panel, calls the provider
 * synchronously and then either shows the error text again or finishes the login. Every touch of a
 * control from that thread goes through Dispatcher.Invoke. On success the returned profile list is
 * kept in Alias, the credentials are written to LoginSavePath if "remember me" is checked, and
 * LoginSucceeded is raised. LoginProvider must be assigned before any login starts; the other
 * buttons only raise events for the host.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using MelleVex.FrameworkBase;
using System.Threading;
using MelleVex.Design;
using MelleVex.FrameworkBase.Serialization;

namespace MelleVex.ID.Design.Views
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : UserControl
    {
        public event EventHandler<EventArgs> MelleVexIdRequested;

        /// <summary>
        /// Copying the handler to a local before the null check means a handler removed on another
        /// thread between the check and the call can't lead to invoking null; the other raisers
        /// follow the same pattern.
        /// </summary>
        protected virtual void OnMelleVexIdRequested(EventArgs e)
        {
            EventHandler<EventArgs> Event = MelleVexIdRequested;
            if (Event != null) Event(this, e); 
        }

        public event EventHandler<LoginCompletedArgs> LoginSucceeded;

        protected virtual void OnLoginSucceeded(LoginCompletedArgs e)
        {
            EventHandler<LoginCompletedArgs> Event = LoginSucceeded;
            if (Event != null) Event(this, e);
        }
        
        public event EventHandler<EventArgs> LoginCancelled;

        protected virtual void OnLoginCancelled(EventArgs e)
        {
            EventHandler<EventArgs> Event = LoginCancelled;
            if (Event != null) Event(this, e);
        }

        public event EventHandler<EventArgs> CreateUserRequested;

        protected virtual void OnCreateUserRequested(EventArgs e)
        {
            EventHandler<EventArgs> Event = CreateUserRequested;
            if (Event != null) Event(this, e);
        }

        public event EventHandler<EventArgs> ResetPasswordRequested;

        protected virtual void OnResetPasswordRequested(EventArgs e)
        {
            EventHandler<EventArgs> Event = ResetPasswordRequested;
            if (Event != null) Event(this, e);
        }
     
        
        /// <summary>
        /// A dependency property, so the view's XAML can bind to it; it starts empty and is set
        /// only when the provider reports an error.
        /// </summary>
        public static readonly DependencyProperty LoginFailureReasonProperty = DependencyProperty.Register("LoginFailureReason", typeof(string), typeof(LoginView), new UIPropertyMetadata(string.Empty));
        public string LoginFailureReason
        {
            get { return (string)GetValue(LoginFailureReasonProperty); }
            set { SetValue(LoginFailureReasonProperty, value); }
        }

        /// <summary>
        /// Replaced by each successful login with the profile list from the response, then copied
        /// into LoginCompletedArgs.
        /// </summary>
        private List<string> mAlias;
        public List<string> Alias
        {
            get { return mAlias; }
            set { mAlias = value; }
        }


        private ILoginProvider mLoginProvider;

        public ILoginProvider LoginProvider
        {
            get { return mLoginProvider; }
            set { mLoginProvider = value; }
        }

        /// <summary>
        /// The destination handed to CredentialSerialiser.Write, used only when a login succeeds
        /// with "remember me" checked.
        /// </summary>
        private string mLoginSavePath;

        public string LoginSavePath
        {
            get { return mLoginSavePath; }
            set { mLoginSavePath = value; }
        }
        

        public LoginView()
        {
            InitializeComponent();
        }

        private void _Login_Click(object sender, RoutedEventArgs e)
        {
            // The boxes are read here on the UI thread; the login runs on a pool thread so the busy
            // panel renders while the service call blocks.
            string username = _Username.Text;
            string password = _Password.Password;
            ThreadPool.QueueUserWorkItem(delegate(object state) { _DoLogin(username, password, false); });
        }

        /// <summary>
        /// Runs on whatever thread calls it, normally a pool thread; passwordHashed true means the
        /// password is already hashed and is saved as given.
        /// </summary>
        private void _DoLogin(string username, string password, bool passwordHashed)
        {
            // Invoke is synchronous, so the busy panel is shown before the blocking Login call
            // below begins.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new ThreadStart(delegate()
            {
                _LoginEntry.Visibility = Visibility.Collapsed;
                _LoggingIn.Visibility = Visibility.Visible;
            }));

            // Blocks this thread until the provider answers; a null LoginProvider throws here, on
            // the worker thread.
            ServiceResponse<User> response = LoginProvider.Login(username, password, passwordHashed);
            if (response.HasError)
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, new ThreadStart(delegate()
                {
                    // The entry panel is restored together with the message so the user can retry
                    // straight away.
                    LoginFailureReason = response.Error.Description;
                    _LoginFailed.Visibility = Visibility.Visible;
                    _LoggingIn.Visibility = Visibility.Collapsed;
                    _LoginEntry.Visibility = Visibility.Visible;
                }));
            }
            else
            {

                Alias = response.Data.AvailableProfiles;

                // The checkbox belongs to the UI thread, so it is read inside Invoke; because
                // Invoke waits, saveLogin holds the real value by the time it is tested.
                bool saveLogin = false;
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, new ThreadStart(delegate()
                {
                    saveLogin = _RememberMe.IsChecked.Value;
                    _LoggingIn.Visibility = Visibility.Collapsed;
                }));

                if (saveLogin)
                {
                    // Only a plain password is hashed, so the saved credentials hold the hash
                    // rather than the typed text, and an already hashed one isn't hashed twice.
                    if (!passwordHashed)
                    {
                        password = LoginProvider.HashPassword(password);
                    }


                    CredentialSerialiser.Write(LoginSavePath, username, password);
                }
                // Raised on the worker thread, so handlers that touch UI must dispatch themselves.
                OnLoginSucceeded(new LoginCompletedArgs() { Alias = this.Alias }); 
            }
        }

        /// <summary>
        /// Lets code log in without a click: the name is put in the box on the UI thread, then the
        /// login runs on the calling thread, blocking it until the provider replies.
        /// </summary>
        public void DoLogin(string username, string password)
        {
            // thread safety
            Dispatcher.Invoke(new ThreadStart(delegate()
            {
                _Username.Text = username;
            }));

            _DoLogin(username, password, false);
        }

        private void _Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel logs in as the guest account instead of raising LoginCancelled; Handled stops
            // the click from bubbling to parent elements.
            ThreadPool.QueueUserWorkItem(delegate(object state) { DoLogin("guest", "guest"); });
            e.Handled = true;
        }

        private void _Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The shim is a placeholder over the password box shown only while it is empty; Hidden
            // rather than Collapsed keeps its layout space.
            if(_Password.Password.Length > 0)
            {
                _PasswordShim.Visibility = Visibility.Hidden;
            }
            else
            {
                _PasswordShim.Visibility = Visibility.Visible;
            }
        }

        private void _Password_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus fades the placeholder, and losing focus brings it back to 0.67.
            _PasswordShim.Opacity = 0.33;
        }

        private void _Password_LostFocus(object sender, RoutedEventArgs e)
        {
            _PasswordShim.Opacity = 0.67;
        }

        private void _ForgotPassword_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void _ForgotPassword_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void _ForgotPassword_Click(object sender, RoutedEventArgs e)
        {
            OnResetPasswordRequested(EventArgs.Empty);
        }

        private void _CreateAccount_Click(object sender, RoutedEventArgs e)
        {
            OnCreateUserRequested(EventArgs.Empty);
        }

        private void _WhatIsMelleVexID_Click(object sender, RoutedEventArgs e)
        {
            OnMelleVexIdRequested(EventArgs.Empty);
        }
    }
}
