using MelleVex.Common;
using Vallerel;

namespace MelleVex.Imml.Scene.Controls
{
    public class Shader : global::Imml.Scene.Controls.Shader, IParkObject, IVallerelDescribable
    {
        IParkEngine _ParkEngine;

        public Item Item { get; set; }

        public void SetParkEngine(IParkEngine parkEngine)
        {
            _ParkEngine = parkEngine;
        }
    }
}
