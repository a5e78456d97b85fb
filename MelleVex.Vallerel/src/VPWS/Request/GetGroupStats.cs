/*
 * Request for the usage statistics of one group, chosen by name.
 */
namespace MelleVex.Vallerel.VPWS.Request {
	public class GetGroupStats : RequestBase {
		public string GroupName { get; set; }
		public GetGroupStats() {

		}
	}
}
