/*
 * Declares the connector contract that ProfileService forwards to, a plain record of client
 * hardware and version details, and a callback delegate for receiving a typed service response.
 * The interface covers login, logout, user creation, password reset, item lookup and storage
 * operations, and checking a request URI.
 */
using System;
using System.Collections.Generic;

namespace MelleVex.ID
{
    public class ClientInfo
    {
        #region Properties

        public Version Version { get; set; }
        public Int32 SystemMemory { get; set; }
        public Int32 NumberOfCores { get; set; }
        public Int32 VideoMemory { get; set; }

        #endregion
    }

    public interface IServiceConnector
    {
        bool IsLoggedIn { get; }

        ServiceResponse<Object> CreateUser(User request);
        IServiceResponse<object> Delete(IServiceItem request);
        IServiceResponse<List<IServiceItem>> Find(string request);
        /// <summary>
        /// Batch form of Get: takes several item ids and returns one response holding a list of
        /// items.
        /// </summary>
        IServiceResponse<List<IServiceItem>> Get(List<string> serviceItemIds);
        IServiceResponse<IServiceItem> Get(string serviceItemId);
        ServiceResponse<User> Login(string username, string password);
        void Logout();
        IServiceResponse<Object> Put(IServiceItem request);
        IServiceResponse<object> Update(IServiceItem request);
        ServiceResponse<object> ResetPassword(string email, string username);

        bool IsRequestValid(string uri);
    }

    /// <summary>
    /// Lets a caller receive a typed response asynchronously instead of as a return value.
    /// </summary>
    public delegate void ResponseCallback<T>(IServiceResponse<T> response);
}
