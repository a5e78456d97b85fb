/*
 * Carries login credentials and domain; unlike the other requests it does not derive from
 * RequestBase and has no session key.
 */
namespace MelleVex.Vallerel.VPWS.Request {
	public class LoginRequest {
		public string Username { get; set; }
		public string Password { get; set; }
		public string Domain { get; set; }

		public LoginRequest(string username, string password, string domain) {
			Username = username;
			Password = password;
			Domain = domain;
		}
	}
}
