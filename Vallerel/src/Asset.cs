/*
 * Holds one asset's source, type, size, dates, licence and lists of authors, ratings, permissions
 * and parameters.
 */
using System;
using System.Collections.Generic;

namespace Vallerel
{
	/// <summary>
	/// One downloadable file of an item. Type holds an ItemType name (VallerelUtil.ParseType).
	/// </summary>
	[Serializable()]
	public class Asset
	{
		#region Properties
		public String Source { get; set; }
		public String Type { get; set; }
		public Int32 Size { get; set; }
		public DateTime Created { get; set; }
		public DateTime Modified { get; set; }
		public String License { get; set; }
		public List<Author> Authors { get; set; }
		public List<Rating> Ratings { get; set; }
		public List<Permission> Permissions { get; set; }
		public Dictionary<String, String> Parameters { get; set; }
		#endregion

		/// <summary>
		/// Every collection starts empty rather than null, so a new Asset can be added to at once;
		/// a setter can still replace one with null.
		/// </summary>
		public Asset()
		{
			Authors = new List<Author>();
			Ratings = new List<Rating>();
			Permissions = new List<Permission>();
			Parameters = new Dictionary<String, String>();
		}
	}
}
