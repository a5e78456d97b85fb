using System.Linq;
using MelleVex.Data;
using MelleVex.Data.Collections;

namespace Imml.Scene
{
	/// <summary>
	/// Abstract collection base, inherits from ImmlElementCollection
	/// </summary>
	public abstract class ImmlElementCollectionBase : ImmlElementCollection
	{
	}
}
