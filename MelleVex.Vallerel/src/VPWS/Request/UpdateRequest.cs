/*
 * Put request that ContentPublisher sends instead of PutRequest in update mode.
 */
namespace MelleVex.Vallerel.VPWS.Request {
	public class UpdateRequest : PutRequest {
		public UpdateRequest() {
		}
	}
}
