/*
 * Reply carrying the items matched by a list request.
 */
using System.Collections.Generic;

namespace MelleVex.Vallerel.VPWS.Response {
	public class ListResponse : ResponseBase {
        public List<global::Vallerel.Item> Items { get; set; }
	}
}
