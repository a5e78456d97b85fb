using MelleVex.Common;

namespace MelleVex.Imml.Scene.Controls
{
    public class Plugin : global::Imml.Scene.Controls.Plugin, IParkObject
    {
        IParkEngine _ParkEngine;

        public void SetParkEngine(IParkEngine parkEngine)
        {
            _ParkEngine = parkEngine;
        }
    }
}
