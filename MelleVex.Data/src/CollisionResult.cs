/*
 * Value holding one collision hit: the element ID, an address string, the hit position in entity
 * and in global space, and the surface normal, with == and != operators and an Empty default.
 */
using SlimDX;

namespace MelleVex.Data
{
    public struct CollisionResult
    {
        public Vector3 PositionInEntitySpace { get; set; }
        private string _ParkAddress;
        public string ParkAddress
        {
            get { return _ParkAddress; }
            set { _ParkAddress = value; }
        }

        public string ElementID { get; set; }
        public Vector3 PositionInGlobalSpace { get; set; }
        private Vector3 _Normal;
        public Vector3 Normal
        {
            get { return _Normal; }
            set { _Normal = value; }
        }

        //equality
        public static bool operator ==(CollisionResult value1, CollisionResult value2)
        {
            // Equality is the negation of the != operator below, so the two operators always agree
            // field by field.
            if (value1 != value2)
                return false;

            return true;
        }

        /// <summary>
        /// Returns true at the first field that differs. Strings compare by value, so two results
        /// with the same ID, address, normal and both positions are equal.
        /// </summary>
        public static bool operator !=(CollisionResult value1, CollisionResult value2)
        {
            if (value1.ElementID != value2.ElementID)
                return true;

            if (value1.Normal != value2.Normal)
                return true;

            if (value1.ParkAddress != value2.ParkAddress)
                return true;

            if (value1.PositionInEntitySpace != value2.PositionInEntitySpace)
                return true;

            if (value1.PositionInGlobalSpace != value2.PositionInGlobalSpace)
                return true;

            return false;
        }

        /// <summary>
        /// All-default instance: null strings and zero vectors.
        /// </summary>
        public static readonly CollisionResult Empty = new CollisionResult();
    }
}
