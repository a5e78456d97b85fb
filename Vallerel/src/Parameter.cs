using System;

namespace Vallerel
{
	/// <summary>
	/// A key and value read from a Parameter element; Asset stores them in its Parameters dictionary.
	/// </summary>
	[Serializable()]
	public class Parameter
	{
		#region Properties
		public String Key { get; set; }
		public String Value { get; set; }
		#endregion
	}
}
