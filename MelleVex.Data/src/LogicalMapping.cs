/*
 * Plain data for a logical mapping: a list of named items, each with position, rotation and scale
 * vectors, plus a generic two-value Pair struct.
 */
using System.Collections.Generic;
using SlimDX;

namespace MelleVex.Data
{
    /// <summary>
    /// A struct, so assigning or returning a Pair copies both values; changing a copy leaves the
    /// original untouched.
    /// </summary>
    public struct Pair<T1,T2>
    {
        private T1 _Value1;
        public T1 Value1
        {
            get { return _Value1; }
            set { _Value1 = value; }
        }

        private T2 _Value2;
        public T2 Value2
        {
            get { return _Value2; }
            set { _Value2 = value; }
        }

        public Pair(T1 value1, T2 value2)
        {
            _Value1 = value1;
            _Value2 = value2;
        }
    }

    public class LogicalMappingItem
    {
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private Vector3 _Position;
        public Vector3 Position
        {
            get { return _Position; }
            set { _Position = value; }
        }

        private Vector3 _Rotation;
        public Vector3 Rotation
        {
            get { return _Rotation; }
            set { _Rotation = value; }
        }

        private Vector3 _Scale;
        public Vector3 Scale
        {
            get { return _Scale; }
            set { _Scale = value; }
        }

        /// <summary>
        /// Leaves Name null and all three vectors zero until they are set.
        /// </summary>
        public LogicalMappingItem()
        {

        }
    }

    public class LogicalMapping
	{
        private List<LogicalMappingItem> _Children;
        public List<LogicalMappingItem> Children
        {
            get { return _Children; }
            set { _Children = value; }
        }

        public LogicalMapping()
        {
            // Children starts as an empty list, though the setter accepts any list, or null.
            _Children = new List<LogicalMappingItem>();
        }
	}
}
