/*
 * Texture control that hands raw bytes to the park engine's render engine to load, reload or
 * update it; SetParkEngine must run first, since every other method reads the stored engine.
 */
using System.Collections.Generic;

namespace MelleVex.Imml.Scene.Controls
{
    public class Texture : global::Imml.Scene.Controls.Texture, IParkObject
    {
        /// <summary>
        /// Set after the first load, so each later load removes the earlier render data before
        /// loading again.
        /// </summary>
        bool _HasLoadBeenUsed;

        MelleVex.Common.IParkEngine _ParkEngine;

        /// <summary>
        /// Uses the render engine's Update instead of Load and leaves the load flag unchanged.
        /// </summary>
        public void Write(byte[] bytes)
        {
            _ParkEngine.RenderEngine.Update(this, bytes);
        }

        public void Load(byte[] bytes)
        {
            if (_HasLoadBeenUsed)
            {
                _ParkEngine.RenderEngine.Remove(this, false);
            }

            _ParkEngine.RenderEngine.Load(this, bytes);
            _HasLoadBeenUsed = true;
        }

        public void Load(byte[] bytes, int width, int height)
        {
            if (_HasLoadBeenUsed)
            {
                _ParkEngine.RenderEngine.Remove(this, false);
            }

            _ParkEngine.RenderEngine.Load(this, bytes, width, height);
            _HasLoadBeenUsed = true;
        }

        #region IParkObject Members

        public void SetParkEngine(MelleVex.Common.IParkEngine parkEngine)
        {
            _ParkEngine = parkEngine;
        }

        #endregion
    }
}
