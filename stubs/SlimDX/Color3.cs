// Stand-in for the SlimDX library's math types (SlimDX.Color3): the Windows-only DirectX wrapper is not served by any registry.
using System;

namespace SlimDX
{
    [Serializable]
    public struct Color3
    {
        public float Red;
        public float Green;
        public float Blue;

        public Color3(float red, float green, float blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public Color3(System.Drawing.Color color)
        {
            Red = color.R / 255f;
            Green = color.G / 255f;
            Blue = color.B / 255f;
        }
    }
}
