/*
 * Reply carrying the group whose publishing information was asked for.
 */
namespace MelleVex.Vallerel.VPWS.Response {
	public class GetPublishInfoResponse : ResponseBase {
		public MelleVex.Profile.Group Group { get; set; }
	}
}
