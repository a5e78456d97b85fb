using System;

namespace Vallerel
{
	/// <summary>
	/// A whitelist or blacklist entry; the element name carries the Type.
	/// </summary>
	[Serializable()]
	public class Permission
	{
		#region Properties
		public PermissionType Type { get; set; }
		public String Context { get; set; }
		public String Scope { get; set; }
		public String Value { get; set; }
		#endregion
	}
}
