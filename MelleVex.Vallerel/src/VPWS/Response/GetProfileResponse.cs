/*
 * Reply carrying the requested persona's profile plus any error.
 */
namespace MelleVex.Vallerel.VPWS.Response {
	public class GetProfileResponse : ResponseBase {
		public MelleVex.Profile.Persona Persona { get; set; }
		public GetProfileResponse() {
		}
	}
}
