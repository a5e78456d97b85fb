/*
 * Reply to a delete, carrying only the inherited error state.
 */
namespace MelleVex.Vallerel.VPWS.Response {
	public class DeleteResponse : ResponseBase {
	}
}
