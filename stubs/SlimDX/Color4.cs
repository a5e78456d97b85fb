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

        public Color4(float alpha, float red, float green, float blue)
        {
            Alpha = alpha;
            Red = red;
            Green = green;
            Blue = blue;
        }

        public Color4(System.Drawing.Color color)
        {
            Alpha = color.A / 255f;
            Red = color.R / 255f;
            Green = color.G / 255f;
            Blue = color.B / 255f;
        }

        public int ToArgb()
        {
            return System.Drawing.Color.FromArgb((int)(Alpha * 255f), (int)(Red * 255f), (int)(Green * 255f), (int)(Blue * 255f)).ToArgb();
        }

        public static implicit operator Color4(System.Drawing.Color color)
        {
            return new Color4(color);
        }
    }
}
