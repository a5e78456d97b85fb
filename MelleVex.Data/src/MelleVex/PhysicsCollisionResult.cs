#region Using Directives
using SlimDX;
#endregion <<<<<<<<<<<<<<<<<<<<<<<<>>>>>>>>>>>>>>>>>>

namespace MelleVex
{
    namespace Data
    {
        /// <summary>
        /// Defines the methods and properties for dump the physics simulation collision results
        /// </summary>
        public class PhysicsCollisionResult
        {
            private int _PhysicsID1;
            public int PhysicsID1
            {
                get { return _PhysicsID1; }
                set { _PhysicsID1 = value; }
            }

            private int _PhysicsID2;
            public int PhysicsID2
            {
                get { return _PhysicsID2; }
                set { _PhysicsID2 = value; }
            }

            /// <summary>
            /// Stores the two simulation body IDs and the contact data. MelleVexID1 and MelleVexID2
            /// are not set here and stay null until assigned.
            /// </summary>
            public PhysicsCollisionResult(int id1, int id2, float force, float speed,
                float tgtSpeed, Vector3 pos, Vector3 normal)
            {
                _PhysicsID1 = id1;
                _PhysicsID2 = id2;
                _Force = force;
                _Speed = speed;
                _TangentSpeed = tgtSpeed;
                _Position = pos;
                _Normal = normal;
            }

            /// <summary>
            /// String identifiers of the two colliding objects, kept apart from the integer physics
            /// IDs. MelleVexID1 pairs with PhysicsID1 and MelleVexID2 with PhysicsID2.
            /// </summary>
            public string MelleVexID1
            {
                get;
                set;
            }

            public string MelleVexID2
            {
                get;
                set;
            }

            private float _Force;
            public float Force
            {
                get { return _Force; }
                set { _Force = value; }
            }

            private float _Speed;
            public float Speed
            {
                get { return _Speed; }
                set { _Speed = value; }
            }

            private float _TangentSpeed;
            public float TangentSpeed
            {
                get { return _TangentSpeed; }
                set { _TangentSpeed = value; }
            }

            /// <summary>
            /// Vector3 is a value type, so the getter and setter copy the position rather than
            /// share it.
            /// </summary>
            private Vector3 _Position;
            public Vector3 Position
            {
                get { return _Position; }
                set { _Position = value; }
            }

            private Vector3 _Normal;
            public Vector3 Normal
            {
                get { return _Normal; }
                set { _Normal = value; }
            }
        }
    }
}
