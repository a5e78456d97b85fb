/*
 * Request carrying, in a container, the items to store on the service.
 */
namespace MelleVex.Vallerel.VPWS.Request {
	public class PutRequest : RequestBase {
        public global::Vallerel.ItemContainer ItemContainer { get; set; }
	}
}
