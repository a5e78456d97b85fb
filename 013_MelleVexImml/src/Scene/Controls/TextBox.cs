using MelleVex.Common;

namespace MelleVex.Imml.Scene.Controls
{
    public class TextBox : global::Imml.Scene.Controls.TextBox, IParkObject
    {
        IParkEngine _ParkEngine;

        public void SetParkEngine(IParkEngine parkEngine)
        {
            _ParkEngine = parkEngine;
        }
    }
}
