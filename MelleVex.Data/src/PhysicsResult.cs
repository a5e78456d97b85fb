/*
 * Read-only snapshot of one physics collision: force, speeds, contact position and normal, and the
 * element that was hit.
 */
using SlimDX;

namespace MelleVex.Data
{
    public class PhysicsResult
    {
        public float Force { get; private set; }
        public float Speed { get; private set; }
        public float TangentSpeed { get; private set; }
        public Vector3 Position { get; private set; }
        public Vector3 Normal { get; private set; }
        public ImmlElement CollidedElement { get; private set; }

        /// <summary>
        /// Copies the five values from the collision result and stores the element. Code outside
        /// the class cannot change them afterwards.
        /// </summary>
        public PhysicsResult(PhysicsCollisionResult result, ImmlElement collidedElement)
        {
            CollidedElement = collidedElement;
            Force = result.Force;
            Speed = result.Speed;
            Normal = result.Normal;
            Position = result.Position;
            TangentSpeed = result.TangentSpeed;
        }
    }
}
