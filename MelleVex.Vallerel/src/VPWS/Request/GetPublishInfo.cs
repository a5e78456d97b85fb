/*
 * Request for the publishing information of the named group.
 */
namespace MelleVex.Vallerel.VPWS.Request {
	public class GetPublishInfo : RequestBase {
		public string GroupName { get; set; }
	}
}
