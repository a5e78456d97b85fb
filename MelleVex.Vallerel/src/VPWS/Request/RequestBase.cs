/*
 * Base of most requests; its session key is internal, so only this assembly can set it.
 */
namespace MelleVex.Vallerel.VPWS.Request {
	public class RequestBase {
		internal string SessionKey { get; set; }
		public RequestBase() {
		}
	}
}
