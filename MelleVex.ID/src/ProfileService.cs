/*
 * Exposes login and account operations to callers, forwarding them to an IServiceConnector and
 * hashing passwords with an IPasswordHashingAlgorithm first where needed. Login is the only method
 * that keeps state: it records the returned User in UserProfile. Login state is read from the
 * connector itself rather than tracked here, and every other method passes its request straight
 * through.
 */
using System;
using System.Collections.Generic;
using MelleVex.ID.Policy;

namespace MelleVex.ID
{
    public class ProfileService : IProfileService, ILoginProvider
    {
        #region Fields

        IServiceConnector _ServiceConnector;
        IPasswordHashingAlgorithm _PasswordHashingAlgorithm;
        #endregion

        #region Properties

        public User UserProfile { get; private set; }
        /// <summary>
        /// Reads login state from the connector on each access, so it always reflects the
        /// connector's view rather than whether UserProfile is set.
        /// </summary>
        public bool IsLoggedIn { get { return _ServiceConnector.IsLoggedIn; } }
        #endregion

        #region Initialization

        public ProfileService(IServiceConnector serviceConnector, IPasswordHashingAlgorithm passwordHashAlgorithm)
        {
            _ServiceConnector = serviceConnector;
            _PasswordHashingAlgorithm = passwordHashAlgorithm;
        }

        #endregion

        #region Methods
        /// <summary>
        /// With passwordHashed false, the plain password is hashed before sending; with true, it is
        /// sent as given, for example a value from HashPassword.
        /// </summary>
        public ServiceResponse<User> Login(string username, string password, bool passwordHashed)
        {
            if(passwordHashed == false)
            {
                password = _PasswordHashingAlgorithm.Hash(password);
            }

            var response = _ServiceConnector.Login(username, password);
            // UserProfile is replaced with the response's Data on every call, whatever the outcome.
            this.UserProfile = response.Data;

            return response;
        }

        public ServiceResponse<object> CreateUser(ServiceRequest<User> request)
        {
            // Only the User inside the request envelope is forwarded; any other content of the
            // request is not used here.
            return _ServiceConnector.CreateUser(request.Data);
        }

        public ServiceResponse<object> ResetPassword(string email, string username)
        {
            return _ServiceConnector.ResetPassword(email, username);
        } 

        public IServiceResponse<List<IServiceItem>> Find(string request)
        {
            return _ServiceConnector.Find(request);
        }

        public IServiceResponse<IServiceItem> Get(string request)
        {
            return _ServiceConnector.Get(request);
        }

        public IServiceResponse<List<IServiceItem>> Get(List<string> request)
        {
            return _ServiceConnector.Get(request);
        }

        public IServiceResponse<Object> Delete(IServiceItem request)
        {
            return _ServiceConnector.Delete(request);
        }

        public IServiceResponse<object> Put(IServiceItem request)
        {
            return _ServiceConnector.Put(request);
        }

        public void Logout()
        {
            _ServiceConnector.Logout();
        }

        public bool IsRequestValid(string uri)
        {
            return _ServiceConnector.IsRequestValid(uri);
        }

        /// <summary>
        /// Uses the same algorithm as Login, so its output can be passed back to Login with
        /// passwordHashed set to true.
        /// </summary>
        public string HashPassword(string password)
        {
            return _PasswordHashingAlgorithm.Hash(password);
        }
        #endregion
    }
}
