/*
 * Reply to an update, adding nothing to the put reply it derives from.
 */
namespace MelleVex.Vallerel.VPWS.Response {
	public class UpdateResponse : PutResponse {
		public UpdateResponse() {

		}
	}
}
