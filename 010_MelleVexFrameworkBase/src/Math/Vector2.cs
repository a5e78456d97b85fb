using System;
using System.Xml.Serialization;

namespace MelleVex.FrameworkBase.Math
{
    /// <summary>
    /// X and Y, saved as XML attributes.
    /// </summary>
    [Serializable()]
    [XmlType("vector2")]
    public struct Vector2
    {
        public Vector2(float x, float y)
        {
            this.X = x;
            this.Y = y;
        }

        [XmlAttribute("x")]
        public float X;

        [XmlAttribute("y")]
        public float Y;
    }
}
