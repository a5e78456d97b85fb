using System.Linq;
using MelleVex.Data;

namespace Imml.Scene
{
	/// <summary>
	/// Inherits from ImmlElementCollectionBase
	/// - Used to reference a element collection to another element (as appposed to including a inline copy)
	/// </summary>
	public abstract class ImmlReferrableElementCollectionBase : ImmlElementCollectionBase
	{
	}
}
