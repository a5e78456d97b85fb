/*
 * Wraps a scene Script element as a generic ImmlElement proxy and forwards Payload, Source and
 * both Execute and BeginExecute overloads to it. The overridden InternalElement setter keeps the
 * typed _Script field and the base element on the same object, so any assignment to
 * InternalElement retargets every forwarded call.
 */
using MelleVex.Data;
using MelleVex.Imml.Scene.Controls;

namespace MelleVex.Imml.Proxy
{
    public class ScriptProxy : ImmlElement
    {
        Scene.Controls.Script _Script;

        public string Payload
        {
            get
            {
                return _Script.Payload;
            }
            set
            {
                _Script.Payload = value;
            }
        }

        public string Source
        {
            get
            {
                return _Script.Source;
            }
            set
            {
                _Script.Source = value;
            }
        }

        public ScriptProxy()
        {
            // The factory is keyed by the type's simple name, and the explicit cast throws if it
            // returns a non-Script object.
            _Script = (MelleVex.Imml.Scene.Controls.Script)ImmlElementFactory.CreateElement(typeof(MelleVex.Imml.Scene.Controls.Script).Name);
            InternalElement = _Script;
        }

        public void BeginExecute()
        {
            _Script.BeginExecute();
        }

        public void BeginExecute(object sender, object argsData)
        {
            _Script.BeginExecute(sender, argsData);
        }

        public void Execute()
        {
            _Script.Execute();
        }

        public void Execute(object sender, object argsData)
        {
            _Script.Execute(sender, argsData);
        }


        internal override MelleVex.Data.ImmlElement InternalElement
        {
            get
            {
                return base.InternalElement;
            }
            set
            {
                // A non-Script value leaves _Script null, and the forwarding members then throw.
                _Script = value as MelleVex.Imml.Scene.Controls.Script;
                base.InternalElement = value;
            }
        }
    }
}
