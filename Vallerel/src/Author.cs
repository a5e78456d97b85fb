using System;
using System.Xml.Serialization;

namespace Vallerel
{
	/// <summary>
	/// The &lt;author&gt; element is used to provide information about the author.
	/// </summary>
	[Serializable()]
	public class Author
	{
		#region Members
		//<![CDATA[ Author email ]]>
		String _email;		
		//<![CDATA[ Author name ]]>
		String _name;
		//<![CDATA[ Author website URI ]]>
		String _uri;
		//<![CDATA[ Default author description text ]]>
		String _description;
		#endregion

		#region Properties
		/// <summary>
		/// Defines the email address of the author.
		/// </summary>
		public String Email {
			get{ return _email; }
			// Stored as given with no format check, so null, empty or malformed addresses pass
			// through unchanged.
			set{ _email = value; }
		}
		/// <summary>
		/// Defines the name of the author.
		/// </summary>
		public String Name {
			get{ return _name; }
			set{ _name = value; }
		}
		/// <summary>
		/// Defines the author's website URI.
		/// </summary>
		public String Uri {
			get{ return _uri; }
			// Kept as a plain string rather than parsed, so relative or invalid addresses are
			// accepted.
			set{ _uri = value; }
		}
		/// <summary>
		/// Defines the default author description text.
		/// </summary>
		public String Description {
			get{ return _description; }
			set{ _description = value; }
		}
		#endregion
	}
}
