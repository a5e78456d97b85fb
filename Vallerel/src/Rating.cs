using System;

namespace Vallerel
{
	/// <summary>
	/// The rating of one category.
	/// </summary>
	[Serializable()]
	public class Rating
	{
		#region Properties
		public RatingCategory Category { get; set; }
		public RatingValue Value { get; set; }
		#endregion
	}
}
