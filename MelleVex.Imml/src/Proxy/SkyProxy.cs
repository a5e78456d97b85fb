/*
 * Wraps a scene Background element as a sky proxy that exposes only its Source. The overridden
 * InternalElement setter keeps the typed _Sky field on the same object as the base element.
 */
using MelleVex.Data;
using MelleVex.Imml.Scene.Controls;
namespace MelleVex.Imml.Proxy
{
    public class SkyProxy : ImmlElement
    {
        Background _Sky;
        public string Source
        {
            get
            {
                return _Sky.Source;
            }
            set
            {
                _Sky.Source = value;
            }
        }

        public SkyProxy()
        {
            // The element is created through the factory, keyed by the Background type's simple
            // name.
            _Sky = (Background)ImmlElementFactory.CreateElement(typeof(Background).Name);
            InternalElement= _Sky;
        }
        internal override MelleVex.Data.ImmlElement InternalElement
        {
            get
            {
                return base.InternalElement;
            }
            set
            {
                _Sky = value as MelleVex.Imml.Scene.Controls.Background;
                base.InternalElement = value;
            }
        }

    }
}
