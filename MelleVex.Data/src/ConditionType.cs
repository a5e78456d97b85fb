using System.Linq;

namespace MelleVex.Data
{
	/// <summary>
	/// Represents the type of condition.
	/// </summary>

    public enum ConditionType
    {
        /// <summary>
        /// Indicates the condition will allow the event to fire.
        /// </summary>
        Allow,
        /// <summary>
        /// Indicates the condition will prevent the event from firing.
        /// </summary>
        Ignore
    }
}
