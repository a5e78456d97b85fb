using System;
using System.Collections.Generic;
using MelleVex.ID;
using MelleVex.ID.Policy;
using Xunit;

namespace MelleVex.Tests.Formats
{
    using Profile = MelleVex.ID.Profile;

    public class ProfileServiceTests
    {
        /// <summary>
        /// Reversing makes a hashed value visibly different from its input ("secret" becomes
        /// "terces") and gives a different value if hashing happened twice.
        /// </summary>
        class Reverser : IPasswordHashingAlgorithm
        {
            public string Hash(string password) { var c = password.ToCharArray(); Array.Reverse(c); return new string(c); }
        }

        /// <summary>Records what ProfileService hands on; CreateUser keeps the request body as a real connector would send it.</summary>
        class RecordingConnector : IServiceConnector
        {
            /// <summary>
            /// Each field keeps the last argument of the matching call so tests can check what
            /// ProfileService passed on.
            /// </summary>
            public string Password, Body, ResetEmail;
            public bool IsLoggedIn { get; private set; }

            public ServiceResponse<User> Login(string username, string password)
            {
                Password = password;
                IsLoggedIn = true;
                // The User returned has one profile whose alias is the login name, which the login
                // test reads back as CurrentProfile and AvailableProfiles.
                return new ServiceResponse<User> { Data = new User(new Profile(username, null, null), new List<Profile> { new Profile(username, null, null) }, username, null) };
            }
            /// <summary>
            /// Serialising the request with ToXML keeps the body as text so the test can look for
            /// element names in it.
            /// </summary>
            public ServiceResponse<object> CreateUser(User request) { Body = request.ToXML(); return new ServiceResponse<object>(); }
            public ServiceResponse<object> ResetPassword(string email, string username)
            {
                ResetEmail = email;
                // Always answers with an error so the test can check that ResetPassword passes it
                // through.
                return new ServiceResponse<object> { Error = new ServiceError { Description = "unknown address" } };
            }
            public void Logout() { IsLoggedIn = false; }
            /// <summary>
            /// Methods the tests do not use throw NotSupportedException, so any unexpected call
            /// fails the test instead of passing silently.
            /// </summary>
            public IServiceResponse<object> Delete(IServiceItem request) { throw new NotSupportedException(); }
            public IServiceResponse<List<IServiceItem>> Find(string request)
            {
                // Returns data and an error together, letting the Find test check that both
                // arrive.
                return new ServiceResponse<List<IServiceItem>> { Data = new List<IServiceItem>(), Error = new ServiceError { Description = "no match: " + request } };
            }
            public IServiceResponse<List<IServiceItem>> Get(List<string> serviceItemIds) { throw new NotSupportedException(); }
            public IServiceResponse<IServiceItem> Get(string serviceItemId) { throw new NotSupportedException(); }
            public IServiceResponse<object> Put(IServiceItem request) { throw new NotSupportedException(); }
            public IServiceResponse<object> Update(IServiceItem request) { throw new NotSupportedException(); }
            public bool IsRequestValid(string uri) { return true; }
        }

        [Fact]
        public void LoginHashesThePasswordAndKeepsTheUser()
        {
            var connector = new RecordingConnector();
            ILoginProvider provider = new ProfileService(connector, new Reverser());

            // The third argument false marks the password as not yet hashed, so ProfileService
            // hashes it before calling the connector.
            ServiceResponse<User> response = provider.Login("ann", "secret", false);

            Assert.False(response.HasError);
            // The connector must see the hash, "terces", and never the plain password.
            Assert.Equal("terces", connector.Password);
            Assert.True(provider.IsLoggedIn);
            Assert.Equal("ann", provider.UserProfile.CurrentProfile.Alias);
            Assert.Equal(new List<string> { "ann" }, response.Data.AvailableProfiles);
        }

        [Fact]
        public void LoginPassesAnAlreadyHashedPasswordUnchanged()
        {
            var connector = new RecordingConnector();
            ILoginProvider provider = new ProfileService(connector, new Reverser());

            // With true the already hashed value is passed on as it is; hashing it again would
            // reverse "terces" back to "secret".
            provider.Login("ann", provider.HashPassword("secret"), true);

            Assert.Equal("terces", connector.Password);
        }

        [Fact]
        public void CreateUserSendsTheUserAsXml()
        {
            var connector = new RecordingConnector();
            ILoginProvider provider = new ProfileService(connector, new Reverser());
            var user = new User(new Profile("ann", null, null), "ann", "pw", "ann@example.org", "Ann", "Lee");

            // The User is wrapped in a ServiceRequest; what reaches the connector is the User
            // itself, serialised to XML.
            var response = provider.CreateUser(new ServiceRequest<User>(user));

            Assert.False(response.HasError);
            // The profile is written as a Persona element whose first child is Alias, checked here
            // as one string.
            Assert.Contains("<Username>ann</Username>", connector.Body);
            Assert.Contains("<Email>ann@example.org</Email>", connector.Body);
            Assert.Contains("<Persona><Alias>ann</Alias>", connector.Body);
        }

        [Fact]
        public void ResetPasswordReturnsTheServiceError()
        {
            var connector = new RecordingConnector();
            ILoginProvider provider = new ProfileService(connector, new Reverser());

            // The username is null; only the address is needed for the connector call.
            ServiceResponse<object> response = provider.ResetPassword("ann@example.org", null);

            Assert.Equal("ann@example.org", connector.ResetEmail);
            Assert.True(response.HasError);
            Assert.Equal("unknown address", response.Error.Description);
        }

        [Fact]
        public void FindHandsOnTheConnectorsDataAndError()
        {
            var service = new ProfileService(new RecordingConnector(), new Reverser());

            IServiceResponse<List<IServiceItem>> response = service.Find("tree");

            // HasError is true even though Data is set, so callers must check the error rather
            // than the presence of data.
            Assert.Empty(response.Data);
            Assert.True(response.HasError);
            Assert.Equal("no match: tree", response.Error.Description);
        }
    }
}
