// Stand-in for the SlimDX library's math types (SlimDX.Color4): the Windows-only DirectX wrapper is not served by any registry.
using System;

namespace SlimDX
{
    [Serializable]
    public struct Color4
    {
        public float Alpha;
        public float Red;
        public float Green;
        public float Blue;

        public Color4(System.Drawing.Color color)
        {
            Alpha = color.A / 255f;
            Red = color.R / 255f;
            Green = color.G / 255f;
            Blue = color.B / 255f;
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "A:{0} R:{1} G:{2} B:{3}", Alpha, Red, Green, Blue);
        }

        public static implicit operator Color4(System.Drawing.Color color)
        {
            return new Color4(color);
        }
    }
}
