/*
 * Hosts the account views in one window and moves between them by toggling their Visibility. The
 * constructor gives the same login provider to the login, profile, create-account and
 * password-reset views, picks the starting view, and subscribes to the events those views raise.
 * Navigation is a set of small handlers, each hiding the view that raised the event and showing
 * the next one. Closing the window from the terms or password-reset view goes back a step instead
 * of closing. A logout deletes the file at the auth save path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using MelleVex.FrameworkBase.Serialization;
using MelleVex.ID.Design.Views;

namespace MelleVex.ID.Design
{
    public partial class UserDialog : Window
    {
        /// <summary>
        /// Path handed to the login view as LoginSavePath; any file at that path is deleted on
        /// logout.
        /// </summary>
        private string _AuthSavePath;
        /// <summary>
        /// Remembers which view opened the what-is view so closing it returns there; false means
        /// the login view.
        /// </summary>
        private bool _ReturnToCreateAccountView;

        public UserDialog(ILoginProvider loginProvider, string authSavePath, bool createUserView)
        {
            this.InitializeComponent();
            this._AuthSavePath = authSavePath;

            this._LoginView.LoginProvider = loginProvider;
            this._LoginView.LoginSavePath = authSavePath;

            this._ProfileView.LoginProvider = loginProvider;
            this._CreateAccountView.LoginProvider = loginProvider;
            this._PasswordResetView.LoginProvider = loginProvider;

            // A logged-in user whose current alias is not "guest" starts on the profile view
            // instead of the login view.
            if (loginProvider.IsLoggedIn && loginProvider.UserProfile.CurrentProfile.Alias != "guest")
            {
                this._ProfileView.Visibility = Visibility.Visible;
                this._LoginView.Visibility = Visibility.Hidden;
            }

            // Checked after the profile case, so a request to create a user hides the login view
            // and shows the create-account form.
            if (createUserView)
            {
                this._CreateAccountView.Visibility = Visibility.Visible;
                this._LoginView.Visibility = Visibility.Hidden;
            }

            this._LoginView.LoginSucceeded += new EventHandler<MelleVex.ID.Design.Views.LoginCompletedArgs>(this._LoginView_LoginSucceeded);
            this._LoginView.LoginCancelled += new EventHandler<EventArgs>(this._LoginView_LoginCancelled);
            this._LoginView.CreateUserRequested += new EventHandler<EventArgs>(this._LoginView_CreateUserRequested);
            this._LoginView.MelleVexIdRequested += new EventHandler<EventArgs>(this._LoginView_MelleVexIdRequested);
            this._PersonaView.PersonaSelected += new EventHandler<EventArgs>(this._PersonaView_PersonaSelected);
            this._ProfileView.LogoutSucceeded += new EventHandler<EventArgs>(this._ProfileView_LogoutSucceeded);
            this._ProfileView.CloseRequested += new EventHandler<EventArgs>(this._ProfileView_CloseRequested);
            this._CreateAccountView.LoginRequested += new EventHandler<MelleVex.FrameworkBase.ComponentModel.TypedEventArgs<KeyValuePair<string, string>>>(this._CreateAccountView_LoginRequested);
            this._CreateAccountView.MelleVexIdRequested += new EventHandler<EventArgs>(this._CreateAccountView_MelleVexIdRequested);
        }

        private void _CreateAccountView_MelleVexIdRequested(object sender, EventArgs e)
        {
            // Set before switching views so that _WhatIsMelleVexIdView_CloseRequested restores the
            // create-account view.
            this._ReturnToCreateAccountView = true;

            this._CreateAccountView.Visibility = Visibility.Hidden;
            this._WhatIsMelleVexIdView.Visibility = Visibility.Visible;
        }

        private void _LoginView_MelleVexIdRequested(object sender, EventArgs e)
        {
            this._ReturnToCreateAccountView = false;

            this._LoginView.Visibility = Visibility.Hidden;
            this._WhatIsMelleVexIdView.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// CreateAccount raises this from a thread-pool worker, so the visibility changes go
        /// through Dispatcher.Invoke; DoLogin then runs on that same worker thread with Key as the
        /// username and Value as the password.
        /// </summary>
        private void _CreateAccountView_LoginRequested(object sender, MelleVex.FrameworkBase.ComponentModel.TypedEventArgs<KeyValuePair<string, string>> e)
        {
            this.Dispatcher.Invoke(new System.Threading.ThreadStart(() => 
            {
                this._CreateAccountView.Visibility = Visibility.Hidden;
                this._LoginView.Visibility = Visibility.Visible;
            }));

            this._LoginView.DoLogin(e.Value.Key, e.Value.Value);
        }

        private void _LoginView_CreateUserRequested(object sender, EventArgs e)
        {
            this._LoginView.Visibility = Visibility.Hidden;
            this._CreateAccountView.Visibility = Visibility.Visible;
        }

        private void _ProfileView_CloseRequested(object sender, EventArgs e)
        {
            this.Close();
        }

        private void _LoginView_LoginCancelled(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Resets the login form fields and shows its entry panel, so the next user starts from a
        /// blank form.
        /// </summary>
        private void _ProfileView_LogoutSucceeded(object sender, EventArgs e)
        {
            this._ProfileView.Visibility = Visibility.Hidden;
            this._PersonaView.Visibility = Visibility.Hidden;
            this._LoginView._Username.Clear();
            this._LoginView._Password.Clear();
            this._LoginView._RememberMe.IsChecked = false;
            this._LoginView._LoginEntry.Visibility = Visibility.Visible;
            this._LoginView.Visibility = Visibility.Visible;

            // Removes the file at the save path so nothing from the logged-out session remains
            // there.
            if (File.Exists(_AuthSavePath))
            {
                File.Delete(_AuthSavePath);
            }
        }

        private void _PersonaView_PersonaSelected(object sender, EventArgs e)
        {
            this._PersonaView.Visibility = Visibility.Hidden;
            this._ProfileView.Visibility = Visibility.Visible;
        }

        private void _LoginView_LoginSucceeded(object sender, MelleVex.ID.Design.Views.LoginCompletedArgs e)
        {
            // Marshalled to the dispatcher so the handler works whichever thread LoginView raises
            // the event from.
            this.Dispatcher.Invoke(new System.Threading.ThreadStart(() =>
            {
                this._LoginView.Visibility = Visibility.Hidden;
                this._PersonaView.Alias = e.Alias;

                // More than one alias shows the persona picker; for example, two aliases lead to
                // the persona view and one leads straight to the profile, and the picker's
                // PersonaSelected later moves on to the profile.
                if (e.Alias.Count > 1)
                {
                    this._PersonaView.Visibility = Visibility.Visible;
                }
                else
                {
                    this._ProfileView.Visibility = Visibility.Visible;
                }
           }));
        }

        private void _CreateAccountView_CloseRequested(object sender, EventArgs e)
        {
            this._CreateAccountView.Visibility = Visibility.Hidden;
            this._LoginView.Visibility = Visibility.Visible;
        }

        private void _TermsAndConditions_CloseRequested(object sender, EventArgs e)
        {
            this._TermsAndConditionsView.Visibility = Visibility.Hidden;
            this._CreateAccountView.Visibility = Visibility.Visible;
        }

        private void _CreateAccountView_TermsAndConditionsRequested(object sender, EventArgs e)
        {
            this._CreateAccountView.Visibility = Visibility.Hidden;
            this._TermsAndConditionsView.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Closing while the terms or password-reset view is open cancels the close and returns to
        /// the view that opened it, create-account or login respectively; any other view lets the
        /// window close.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this._TermsAndConditionsView.Visibility == System.Windows.Visibility.Visible)
            {
                e.Cancel = true;
                this._TermsAndConditionsView.Visibility = Visibility.Hidden;
                this._CreateAccountView.Visibility = Visibility.Visible;
            }
            else if (this._PasswordResetView.Visibility == System.Windows.Visibility.Visible)
            {
                e.Cancel = true;
                this._PasswordResetView.Visibility = Visibility.Hidden;
                this._LoginView.Visibility = Visibility.Visible;
            }
        }

        private void _PasswordResetView_CloseRequested(object sender, EventArgs e)
        {
            this._LoginView.Visibility = Visibility.Visible;
            this._PasswordResetView.Visibility = Visibility.Hidden;
        }

        private void _LoginView_ResetPasswordRequested(object sender, EventArgs e)
        {
            this._LoginView.Visibility = Visibility.Hidden;
            this._PasswordResetView.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Uses the flag set by whichever view opened this one; it defaults to false, so the login
        /// view is shown unless the create-account view set it.
        /// </summary>
        private void _WhatIsMelleVexIdView_CloseRequested(object sender, EventArgs e)
        {
            if (this._ReturnToCreateAccountView)
                this._CreateAccountView.Visibility = Visibility.Visible;
            else
                this._LoginView.Visibility = Visibility.Visible;
            this._WhatIsMelleVexIdView.Visibility = Visibility.Hidden;
        }
    }
}
