namespace MelleVex.Data
{
    /// <summary>
    /// A bone of an animated model, as the render engine hands it out.
    /// </summary>
    public class BoneNode
    {
    }

    /// <summary>
    /// A physics body made by the render engine for a vehicle.
    /// </summary>
    public class VehiclePhysicsBody
    {
    }

    /// <summary>
    /// Settings for a vehicle physics body.
    /// </summary>
    public class VehiclePhysicsBodySettings
    {
    }

    /// <summary>
    /// Base of the physics body made by the render engine for an avatar.
    /// </summary>
    public abstract class AvatarPhysicsBodyBase
    {
    }

    /// <summary>
    /// A point on the screen.
    /// </summary>
    public struct Point
    {
    }
}
