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
        bool _IsInternalNetworkDataSet;
        bool _IsInternalPhysicsSet;

        public Primitive()
        {
            MaterialGroups = new ThreadSafeDictionary<int, MaterialGroup>();
            Visible = true;
            ElementCollectionChanged += new EventHandler<ImmlCollectionChangedEventArgs>(Primitive_ElementCollectionChanged);
        }

        public ThreadSafeDictionary<int, MaterialGroup> MaterialGroups { get; private set; }

        /// <summary>
        /// An outside assignment is added as a child; the collection handler then stores it.
        /// </summary>
        public Network Network
        {
            get { return _Network; }
            set
            {
                if (!_IsInternalNetworkDataSet)
                    Add(value);
                else
                    _Network = value;
            }
        }

        /// <summary>
        /// Set the same way as Network.
        /// </summary>
        public Physics Physics
        {
            get { return _Physics; }
            set
            {
                if (!_IsInternalPhysicsSet)
                    Add(value);
                else
                    _Physics = value;
            }
        }

        public bool IsCentreDefault
        {
            get { return _Physics.IsCentreDefault; }
        }

        void Primitive_ElementCollectionChanged(object sender, ImmlCollectionChangedEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Add)
            {
                if (e.Element is Network)
                {
                    ElementSupport.RemoveOthers(this, e.Element);
                    _IsInternalNetworkDataSet = true;
                    Network = e.Element as Network;
                    _IsInternalNetworkDataSet = false;
                }
                else if (e.Element is Physics)
                {
                    ElementSupport.RemoveOthers(this, e.Element);
                    _IsInternalPhysicsSet = true;
                    Physics = e.Element as Physics;
                    _IsInternalPhysicsSet = false;
                }
                else if (e.Element is MaterialGroup)
                {
                    ElementSupport.LoadMaterialGroup(this, this, e.Element as MaterialGroup);
                }
            }
            else if (e.Action == CollectionChangeAction.Remove)
            {
                if (e.Element == _Network)
                    _Network = null;
                else if (e.Element == _Physics)
                    _Physics = null;
                else if (e.Element is MaterialGroup)
                    ElementSupport.UnloadMaterialGroup(this, e.Element as MaterialGroup);
            }
            else if (e.Action == CollectionChangeAction.Refresh)
            {
                MaterialGroups.Clear();
                _Network = null;
                _Physics = null;
            }
        }

        public override void ApplyTransform()
        {
            IsTransforming = true;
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
