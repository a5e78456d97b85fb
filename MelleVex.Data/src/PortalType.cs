using System.Linq;

namespace MelleVex.Data
{
    /// <summary>
    /// Represents the type of a portal.
    /// </summary>
    public enum PortalType
    {
        /// <summary>
        /// Indicates a portal used to specify from where a user would initially presented with.
        /// </summary>
        Spawn,
        /// <summary>
        /// Indicates a portal's use to move a user elsewhere within a geometric space.
        /// </summary>
        GeometricLink,
        /// <summary>
        /// Indicates a portal's use to move a user elsewhere within an unrelated geometric space.
        /// </summary>
        NonGeometricLink,
    }
}
