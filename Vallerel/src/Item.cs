using System;
using System.Collections.Generic;

namespace Vallerel
{
	/// <summary>
	/// A catalogue entry. Plain properties are written as attributes of the Item element; Assets,
	/// Permissions, History and Description become child elements.
	/// </summary>
	[Serializable()]
	public class Item
	{
		#region Properties
		public String Name { get; set; }
		public String Publisher { get; set; }
		public String Context { get; set; }
		public DateTime Created { get; set; }
		public DateTime Modified { get; set; }
		/// <summary>
		/// The service address this item was fetched from.
		/// </summary>
		public String UpdateUri { get; set; }
		public String Description { get; set; }
		public List<Asset> Assets { get; set; }
		public List<Permission> Permissions { get; set; }
		public List<History> History { get; set; }
		#endregion

		public Item()
		{
			Assets = new List<Asset>();
			Permissions = new List<Permission>();
			History = new List<History>();
		}
	}
}
