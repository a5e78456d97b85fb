/*
 * Base of the replies; HasError is true only when ErrorMessage is set and its code is nonzero, and
 * the constructor puts a new ErrorMessage in place so it starts non-null.
 */
namespace MelleVex.Vallerel.VPWS.Response {
	public class ResponseBase {
		public MelleVex.Data.ErrorMessage ErrorMessage { get; set; }
		public bool HasError {
			get {
				return ((ErrorMessage != null && ErrorMessage.ErrorCode != 0) ? true : false);
			}
		}
		public ResponseBase() {
			ErrorMessage = new MelleVex.Data.ErrorMessage();
		}
	}
}
