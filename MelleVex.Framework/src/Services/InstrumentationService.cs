/*
 * An empty service whose constructor takes no arguments and holds no state.
 */
using MelleVex.FrameworkBase.Math;
using MelleVex.FrameworkBase.ComponentModel;

namespace MelleVex.Framework.Services
{
    public class InstrumentationService
    {
        public InstrumentationService()
        {

        }
    }
}
