using MelleVex.FrameworkBase.Math;
using MelleVex.FrameworkBase.ComponentModel;

namespace MelleVex.Framework.Services
{
    public class GraphicsService
    {
        /// <summary>
        /// Raised by NotifyScreenResize.
        /// </summary>
        public event Event<Vector2> ScreenResized;
        public void NotifyScreenResize(Vector2 screenSize)
        {
            // Raise is an extension on Event, so how it behaves with no subscribers depends on
            // that helper.
            ScreenResized.Raise(this, screenSize);
        }
        //These settings are supposedly device independent.
        //   * I.e. the IDisplayComponent for  the DirectX9 renderer
        //     should know about the graphics card attached to the system.
        //     Also, the graphics pipeline might not support a specific
        //     setting despite being a cross API (DXF9, 10, OpenGL etc..) setting
        //     example - DXF9 does not support multi sampling with HDR rendering
        public bool ShowFPS { get; set; }
        public bool Wireframe { get; set; }
        //Some sort of multisample setting 
        //should be available for each pipeline
        public int MultiSampling { get; set; }
        /// <summary>
        /// No range or unit is enforced here.
        /// </summary>
        public int Filtering { get; set; }
        public bool Shadows { get; set; }
        public Vector2 Resolution { get; set; }
    }
}
