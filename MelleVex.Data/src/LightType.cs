using System.Linq;

namespace MelleVex.Data
{
    /// <summary>
    /// Represents the type of a Light element.
    /// </summary>
    public enum LightType
    {
        /// <summary>
        /// Represents a light which would help illuminate an outdoor scene, 
        /// like the sunlight.
        /// </summary>
        Directional,
        /// <summary>
        /// Represents a light which spreads evenly in all directions, away from
        /// the object in a controllable radius.
        /// </summary>
        Point,
        /// <summary>
        /// Represents a light which spreads evenly in ONE direction, away from the
        /// object in a controllable radius.
        /// </summary>
        Spot
    }
}
