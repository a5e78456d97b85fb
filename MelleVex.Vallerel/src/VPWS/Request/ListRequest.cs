/*
 * Describes a list query over items, with filters, a limit and a sort choice.
 */
using System;
using System.Collections.Generic;

namespace MelleVex.Vallerel.VPWS.Request {
	public enum SortField {
		CreatedDate,
		ModifiedDate,
		Name,
		Publisher,
		PublisherGroup,
		Type,
	}

	public enum SortOrder {
		Ascending,
		Descending
	}

	public class ListRequest : RequestBase {
        public string PublisherGroup { get; set; }
        public string PublishedBy { get; set; }
        public string TaggedAs { get; set; }
        public string NameLike { get; set; } 
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
		
		public int Limit { get; set; }

		public string Context { get; set; }
		public List<string> Types { get; set; }
		public SortField SortField { get; set; }
		public SortOrder SortOrder { get; set; }

		/// <summary>
		/// Types starts empty so types can be added directly. Unset fields keep their defaults:
		/// zero Limit, DateTime.MinValue for both dates, and CreatedDate with Ascending for the
		/// sort.
		/// </summary>
		public ListRequest() {
            Types = new List<string>();
		}
	}
}
