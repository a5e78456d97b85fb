/*
 * Request for the profile of the persona named in Persona.
 */
namespace MelleVex.Vallerel.VPWS.Request {
	public class GetProfileRequest : RequestBase {
		public string Persona { get; set; }
	}
}
