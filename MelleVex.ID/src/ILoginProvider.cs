namespace MelleVex.ID
{
    /// <summary>
    /// What the sign-in dialogs call; ProfileService implements it.
    /// </summary>
    public interface ILoginProvider
    {
        bool IsLoggedIn { get; }
        /// <summary>
        /// The user of the last Login call.
        /// </summary>
        User UserProfile { get; }

        ServiceResponse<User> Login(string username, string password, bool passwordHashed);
        void Logout();
        ServiceResponse<object> CreateUser(ServiceRequest<User> request);
        ServiceResponse<object> ResetPassword(string email, string username);
        string HashPassword(string password);
    }
}
