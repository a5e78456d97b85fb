/*
 * Runs the library text element through a park engine. SetParkEngine stores the engine;
 * ApplyTransform refreshes the text in the engine's render engine before transforming its
 * positional children. Acquire, Release, ToImml and FromImml pass the engine and the text to
 * ElementSupport. The Network property is filled from the element's collection-change event, while
 * its setter only adds a child.
 */
using System;
using MelleVex.Common;
using MelleVex.Data;
using MelleVex.Data.EventArg;

namespace MelleVex.Imml.Scene.Controls
{
    public class Text : global::Imml.Scene.Controls.Text, IParkObject, INetworkable
    {
        IParkEngine _ParkEngine;
        Network _Network;

        public Text()
        {
            // Without this subscription a Network given to the setter would become a child but the
            // getter would still return null.
            ElementCollectionChanged += new EventHandler<ImmlCollectionChangedEventArgs>(Text_ElementCollectionChanged);
        }

        /// <summary>
        /// An outside assignment is added as a child; the collection handler then stores it.
        /// </summary>
        public Network Network
        {
            get { return _Network; }
            set { Add(value); }
        }

        void Text_ElementCollectionChanged(object sender, ImmlCollectionChangedEventArgs e)
        {
            _Network = ElementSupport.Kept(this, e, _Network);
        }

        public override void ApplyTransform()
        {
            IsTransforming = true;
            // SetParkEngine must have been called first, because _ParkEngine is read here.
            _ParkEngine.RenderEngine.Update(this);
            ElementSupport.ApplyChildTransforms(_PositionalElements);
            IsTransforming = false;
        }

        public void Acquire(string handler)
        {
            ElementSupport.Acquire(_ParkEngine, this, handler);
        }

        public void Release(string handler)
        {
            ElementSupport.Release(_ParkEngine, this, handler);
        }

        public string ToImml()
        {
            return ElementSupport.ToImml(_ParkEngine, this);
        }

        public void FromImml(string imml)
        {
            ElementSupport.FromImml(_ParkEngine, imml, this);
        }

        public void SetParkEngine(IParkEngine parkEngine)
        {
            _ParkEngine = parkEngine;
        }
    }
}
