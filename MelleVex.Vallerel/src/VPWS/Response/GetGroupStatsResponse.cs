/*
 * Reply giving a group's item and storage usage next to their limits.
 */
namespace MelleVex.Vallerel.VPWS.Response {
	public class GetGroupStatsResponse : ResponseBase {
		public int Items {get;set;}
		public int ItemLimit { get; set; }
		public float Storage { get; set; }
		public float StorageLimit { get; set; }
		public string GroupName { get; set; }
		public GetGroupStatsResponse(){}
		/// <summary>
		/// Arguments come in the order items, storage, itemLimit, storageLimit; the storage values
		/// are widened to float and GroupName stays unset.
		/// </summary>
		public GetGroupStatsResponse(int items, int storage, int itemLimit, int storageLimit) {
			Items = items;
			Storage = storage;
			ItemLimit = itemLimit;
			StorageLimit = storageLimit;
		}
	}
}
