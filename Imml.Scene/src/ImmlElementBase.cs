using System.Linq;
using MelleVex.Data;

namespace Imml.Scene
{
	/// <summary>
	/// Inherits from ImmlElement
	/// </summary>
	public abstract class ImmlElementBase : ImmlElement
	{
	}
}
