using System;
using System.Collections.Generic;

namespace Vallerel
{
	/// <summary>
	/// The items of one Vallerel document.
	/// </summary>
	[Serializable()]
	public class ItemContainer
	{
		public List<Item> Items { get; set; }

		public ItemContainer()
		{
			Items = new List<Item>();
		}
	}
}
