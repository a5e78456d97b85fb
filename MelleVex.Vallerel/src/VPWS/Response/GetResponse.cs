/*
 * Reply carrying a single fetched item plus any error.
 */
namespace MelleVex.Vallerel.VPWS.Response {
	public class GetResponse : ResponseBase {
        public global::Vallerel.Item Item { get; set; }
	}
}
