/*
 * Reply to a login, with its Alias list created empty so a new instance never holds null.
 */
using System.Collections.Generic;

namespace MelleVex.Vallerel.VPWS.Response {
	public class LoginResponse : ResponseBase {
		public List<string> Alias { get; set; }
		public LoginResponse() {
			Alias = new List<string>();
		}
	}
}
