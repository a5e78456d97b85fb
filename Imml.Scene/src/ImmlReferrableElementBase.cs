using System.Linq;
using MelleVex.Data;

namespace Imml.Scene
{
	/// <summary>
	/// Inherits from ImmlElementBase
	/// - Used to reference a element to another element (as appposed to including a inline copy)
	/// </summary>
	public abstract class ImmlReferrableElementBase : ImmlElementBase
	{
	}
}
