/*
 * Lays out visible child elements as a vertical stack: the first sits at the stack's own position
 * and each next one is raised by the height of the one before. Children are repositioned on load
 * and each time Position is set. ApplyTransform then passes the transform on to the positional
 * elements while holding a read lock. A park engine stored through SetParkEngine is handed to
 * children that implement IParkObject when they are added.
 */
using System;
using System.Collections.Generic;
using Imml.Scene;
using System.ComponentModel;
using MelleVex.Data;
using MelleVex.Data.EventArg;
using MelleVex.Common;

namespace MelleVex.Imml.Scene.Layout
{
    public class Stack : global::Imml.Scene.Layout.Stack, IParkObject
    {
        IParkEngine _ParkEngine;

        /// <summary>
        /// Set the relative position of the stack.
        /// </summary>
        [Category("ImmlLayoutStack")]
        public override SlimDX.Vector3 Position { 
            get{ return base.Position; }
            set
            {
                    base.Position = value;
                    _UpdateChildren();
            }
        }


        public Stack()
        {                                     
            // event when an element is added or removed to the collection
            this.ElementCollectionChanged += new EventHandler<ImmlCollectionChangedEventArgs>(Stack_ElementCollectionChanged);
        }

        

      
        void Stack_ElementCollectionChanged(object sender, ImmlCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case CollectionChangeAction.Add:
                    // Only additions forward the engine, and each new child gets whatever engine
                    // is stored at that moment.
                    if(e.Element is IParkObject)
                        (e.Element as IParkObject).SetParkEngine(_ParkEngine);
                    break;
            }
           
        }

        public override void ApplyTransform()
        {
            // If a child's transform throws, the loop stops and the exception is swallowed, but
            // the finally block still releases the read lock.
            IsTransforming = true; 
            try
            {
                _PositionalElements.AcquireReadLock();
           
                // apply transform to the contents
                foreach (IPositionalElement posel in _PositionalElements)
                {
                    posel.ApplyTransform();

                }
            }
            catch { }
            finally
            {
                _PositionalElements.ReleaseReadLock();               
            }
            IsTransforming = false;
        }


        public override void Load()
        {
            // Children are placed before the base load runs.
            _UpdateChildren();
            base.Load();
        }
     
     
        /// <summary>
        /// Update the child elements.
        /// </summary>
        void _UpdateChildren()
        {
            // Vector3 is a struct, so advancing pos leaves the stack's own position unchanged.
            SlimDX.Vector3 pos = _Position;

            foreach (ImmlElement element in this.Elements)
            {
                if (!(element is IVisibleElement))
                    continue;

                IVisibleElement visElement = element as IVisibleElement;
                visElement.Position = pos;

                // Example: with the stack at Y=0 and children of heights 2 and 3, the first sits
                // at Y=0 and the second at Y=2.
                pos.Y += _CalcNextPosition(visElement);
            }
        }


        /// <summary>
        /// Gives the child's Y size as the offset to the next child.
        /// </summary>
        private float _CalcNextPosition(IVisibleElement posElement)
        {
            if (this.Rotation == SlimDX.Vector3.Zero)
            {
                return posElement.Size.Y;
            }
            else
            {
                return posElement.Size.Y;
            }
        }


        public void SetParkEngine(IParkEngine parkEngine)
        {
            _ParkEngine = parkEngine;
        }
    }
}
