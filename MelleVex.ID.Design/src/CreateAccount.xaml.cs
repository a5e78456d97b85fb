/*
 * Collects a username, email and password for a new account and validates them on the UI thread.
 * It then creates the user on a thread-pool worker through LoginProvider. While the request runs,
 * the form and its controls are hidden behind a progress view. If the response has an error, the
 * form comes back with the error text; otherwise LoginRequested carries the username and password
 * so the host can sign the new account in. The other buttons and links only raise events for
 * close, terms and the what-is page, and leave navigation to the host.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using MelleVex.FrameworkBase;
using System.Collections.Generic;
using MelleVex.FrameworkBase.Serialization;
using System.Windows.Documents;
using System.Windows.Input;
using MelleVex.FrameworkBase.ComponentModel;
using System.Windows.Threading;

namespace MelleVex.ID.Design
{
    public partial class CreateAccount : UserControl
    {
        public event EventHandler<EventArgs> MelleVexIdRequested;
        /// <summary>
        /// Copying the delegate to a local before the null check means a subscriber that
        /// unsubscribes between the check and the call cannot cause a null invocation; the other
        /// raisers here follow the same pattern.
        /// </summary>
        protected virtual void OnMelleVexIdRequested(EventArgs e)
        {
            var handler = MelleVexIdRequested;
            if (handler != null) handler(this, e);
        }

        public event EventHandler<EventArgs> CloseRequested;
        protected virtual void OnCloseRequested(EventArgs e)
        {
            var handler = CloseRequested;
            if (handler != null) handler(this, e);
        }

        public event EventHandler<EventArgs> TermsAndConditionsRequested;
        protected virtual void OnTermsAndConditionsRequested(EventArgs e)
        {
            var handler = TermsAndConditionsRequested;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Key is the username and Value the password of the account just created; this event is
        /// raised from a thread-pool thread, so handlers that touch UI must marshal to the
        /// dispatcher.
        /// </summary>
        public event EventHandler<TypedEventArgs<KeyValuePair<string, string>>> LoginRequested;
        protected virtual void OnLoginRequested(TypedEventArgs<KeyValuePair<string, string>> e)
        {
            var handler = LoginRequested;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Set to true together with ErrorText whenever validation or account creation fails.
        /// </summary>
        public static readonly DependencyProperty HasErrorProperty = DependencyProperty.Register("HasError", typeof(bool), typeof(CreateAccount), new UIPropertyMetadata(false));
        public bool HasError
        {
            get { return (bool)GetValue(HasErrorProperty); }
            set { SetValue(HasErrorProperty, value); }
        }

        public static readonly DependencyProperty ErrorTextProperty = DependencyProperty.Register("ErrorText", typeof(string), typeof(CreateAccount), new UIPropertyMetadata(String.Empty));
        public string ErrorText
        {
            get { return (string)GetValue(ErrorTextProperty); }
            set { SetValue(ErrorTextProperty, value); }
        }

        private ILoginProvider _LoginProvider;
        /// <summary>
        /// Must be assigned before a valid submit, because the worker calls CreateUser on it
        /// without a null check.
        /// </summary>
        public ILoginProvider LoginProvider
        {
            get { return _LoginProvider; }
            set { this._LoginProvider = value; }
        }   

        public CreateAccount()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The checks run in order and only the first failure is reported; for example, an empty
        /// username together with a bad email shows only the username message.
        /// </summary>
        private void _Submit_Click(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrEmpty(this._Username.Text))
            {
                this.ErrorText = "Please enter a username";
                this.HasError = true;
            }
            else if (String.IsNullOrEmpty(this._Email.Text) ||
                !_IsValidEmail(this._Email.Text))
            {
                this.ErrorText = "Please enter a valid email address";
                this.HasError = true;
            }
            else if (String.IsNullOrEmpty(this._Password.Password) ||
                String.IsNullOrEmpty(this._ConfirmPassword.Password))
            {
                this.ErrorText = "Please enter a password";
                this.HasError = true;
            }
            else if (this._Password.Password != this._ConfirmPassword.Password)
            {
                this.ErrorText = "Password and password confirmation do not match";
                this.HasError = true;
            }
            else
            {
                // Swaps to the creating-account view before the worker is queued, so the hidden
                // form cannot be submitted again while the request is pending.
                this.Dispatcher.Invoke(DispatcherPriority.Render, new ThreadStart(() =>
                    {
                        this._ControlsView.Visibility = Visibility.Hidden;
                        this._CreateAccountView.Visibility = Visibility.Hidden;
                        this._CreatingAccount.Visibility = Visibility.Visible;
                    }));

                // The values are read here on the UI thread because WPF controls may only be
                // accessed from the thread that owns them, and the worker uses these copies.
                string username = _Username.Text;
                string email = _Email.Text;
                string password = _Password.Password;

                ThreadPool.QueueUserWorkItem(new WaitCallback((state) =>
                    {
                        User user = new User(new Profile(username, null, null), username, password, email, "firstname", "lastname");

                        var response = LoginProvider.CreateUser(new MelleVex.ID.ServiceRequest<User>(user));
                        // This runs on the worker thread, so on an error response the views are
                        // restored through the dispatcher rather than set directly.
                        if (response.HasError)
                        {
                            this.Dispatcher.Invoke(new ThreadStart(() => 
                            {
                                this.ErrorText = response.Error.Description;
                                this.HasError = true;
                                this._CreateAccountView.Visibility = Visibility.Visible;
                                this._CreatingAccount.Visibility = Visibility.Hidden;
                                this._ControlsView.Visibility = Visibility.Visible;
                            }));
                        }
                        else
                        {
                            OnLoginRequested(new TypedEventArgs<KeyValuePair<string,string>>(new KeyValuePair<string,string>(username, password)));
                        }
                    }));
            }
        }

        private bool _IsValidEmail(string email)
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
            this.OnCloseRequested(EventArgs.Empty);
        }

        /// <summary>
        /// Bolds a hyperlink on hover, and MouseLeave puts back the default-constructed weight.
        /// </summary>
        private void Hyperlink_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Hyperlink).FontWeight = (System.Windows.FontWeight)new System.Windows.FontWeightConverter().ConvertFromString("Bold");
        }

        private void Hyperlink_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Hyperlink).FontWeight = new System.Windows.FontWeight();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            this.OnTermsAndConditionsRequested(EventArgs.Empty);
        }

        /// <summary>
        /// Raises CloseRequested, the same event as the close button, so the host cannot tell these
        /// two buttons apart.
        /// </summary>
        private void _RequestLogin_Click(object sender, RoutedEventArgs e)
        {
            this.OnCloseRequested(EventArgs.Empty);
        }

        private void _WhatIsMelleVexID_Click(object sender, RoutedEventArgs e)
        {
            this.OnMelleVexIdRequested(EventArgs.Empty);
        }
    }
}
