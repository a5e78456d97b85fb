/*
 * Puts the library primitive under a park engine and tracks its Network and Physics children and
 * its material groups from the element's collection-change event. SetParkEngine supplies the
 * engine that ApplyTransform, Acquire, Release, ToImml and FromImml use. The Network and Physics
 * setters only add a child, which the handler then picks up.
 */
using System;
using System.ComponentModel;
using MelleVex.Common;
using MelleVex.Data;
using MelleVex.Data.Collections;
using MelleVex.Data.EventArg;

namespace MelleVex.Imml.Scene.Controls
{
    public class Primitive : global::Imml.Scene.Controls.Primitive, IParkObject, INetworkable, IPhysicsAppliable, IMaterialAppliable
    {
        IParkEngine _ParkEngine;
        Network _Network;
        Physics _Physics;

        public Primitive()
        {
            // The dictionary is made before the handler is attached, so it already exists when the
            // first collection change reaches MaterialGroupsChanged.
            MaterialGroups = new ThreadSafeDictionary<int, MaterialGroup>();
            ElementCollectionChanged += new EventHandler<ImmlCollectionChangedEventArgs>(Primitive_ElementCollectionChanged);
        }

        public ThreadSafeDictionary<int, MaterialGroup> MaterialGroups { get; private set; }

        /// <summary>
        /// An outside assignment is added as a child; the collection handler then stores it.
        /// </summary>
        public Network Network
        {
            get { return _Network; }
            set { Add(value); }
        }

        /// <summary>
        /// Set the same way as Network.
        /// </summary>
        public Physics Physics
        {
            get { return _Physics; }
            set { Add(value); }
        }

        public bool IsCentreDefault
        {
            // Reads through _Physics, so a Physics child must have been added first; before that,
            // and after a Refresh, the field is null.
            get { return _Physics.IsCentreDefault; }
        }

        void Primitive_ElementCollectionChanged(object sender, ImmlCollectionChangedEventArgs e)
        {
            _Network = ElementSupport.Kept(this, e, _Network);
            _Physics = ElementSupport.Kept(this, e, _Physics);
            ElementSupport.MaterialGroupsChanged(this, this, e);
            // A Refresh overrides whatever Kept returned: after one, both Network and Physics
            // report null even if a matching child was kept.
            if (e.Action == CollectionChangeAction.Refresh)
            {
                _Network = null;
                _Physics = null;
            }
        }

        public override void ApplyTransform()
        {
            IsTransforming = true;
            // _ParkEngine must already be set by SetParkEngine, since its render engine is read
            // here.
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
