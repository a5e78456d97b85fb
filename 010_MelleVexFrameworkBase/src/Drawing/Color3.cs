using System;
using System.Xml.Serialization;

namespace MelleVex.FrameworkBase.Drawing
{
    /// <summary>
    /// Red, green and blue, each from 0 to 1.
    /// </summary>
    [Serializable]
    [XmlType("color3")]
    public struct Color3
    {
        public Color3(float red, float green, float blue)
        {
            this.Red = red;
            this.Green = green;
            this.Blue = blue;
        }

        [XmlAttribute("r")]
        public float Red;

        [XmlAttribute("g")]
        public float Green;

        [XmlAttribute("b")]
        public float Blue;
    }
}
