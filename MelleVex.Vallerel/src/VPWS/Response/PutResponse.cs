/*
 * Reply to a put, carrying only the inherited error state.
 */
namespace MelleVex.Vallerel.VPWS.Response {
	public class PutResponse : ResponseBase {
	}
}
