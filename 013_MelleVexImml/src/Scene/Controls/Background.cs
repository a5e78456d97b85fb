using MelleVex.Common;

namespace MelleVex.Imml.Scene.Controls
{
    public class Background : global::Imml.Scene.Controls.Background, IParkObject
    {
        IParkEngine _ParkEngine;

        public void SetParkEngine(IParkEngine parkEngine)
        {
            _ParkEngine = parkEngine;
        }
    }
}
