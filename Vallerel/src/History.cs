using System;
using System.Xml.Serialization;

namespace Vallerel
{
	/// <summary>
	/// This element is used to specify the historical information of the file.
	/// </summary>
	[Serializable()]
	public class History
	{
		#region Members
		/// <summary>
		/// A value type, so an unset Date reads as DateTime.MinValue rather than null.
		/// </summary>
		System.DateTime _dateTime;
		String _source;
		#endregion

		#region Properties
		/// <summary>
		/// Defines the date and time.
		/// </summary>
		public System.DateTime Date {
			get{ return _dateTime; }
			// Stored with its Kind unchanged; no UTC conversion.
			set{ _dateTime = value; }
		}
		/// <summary>
		/// Link to original source document.
		/// </summary>
		public String Source {
			get{ return _source; }
			set{ _source = value; }
		}
		#endregion
	}
}
