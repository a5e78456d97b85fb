/*
 * Request naming the item to delete by its publisher and name.
 */
namespace MelleVex.Vallerel.VPWS.Request {
	public class DeleteRequest : RequestBase {
		public string Publisher { get; set; }
		public string Name { get; set; }

		public DeleteRequest() {
		}
	}
}
