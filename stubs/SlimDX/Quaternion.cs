// Stand-in for the SlimDX library's math types (SlimDX.Quaternion): the Windows-only DirectX wrapper is not served by any registry.
using System;

namespace SlimDX
{
    [Serializable]
    public struct Quaternion
    {
    }
}
