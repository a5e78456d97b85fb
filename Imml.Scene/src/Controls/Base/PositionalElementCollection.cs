using System;
using System.Collections.Generic;
using MelleVex.Data;
using SlimDX;
using MelleVex.Data.Collections;
using System.ComponentModel;
using MelleVex.Data.EventArg;

namespace Imml.Scene.Controls.Base
{
    /// <summary>
    /// This is the root class for a Positional element
    /// - It allows an element to be translated and rotated around in a 3D space
    /// - This element is actully abstract and must be inherited by another immml element (like PositionalElement)
    /// </summary>
    public abstract class PositionalElementCollection : ImmlReferrableElementCollectionBase, IPositionalElement
    {
        /// <summary>
        /// Holds the parent only when it is an IPositionalElement; it is updated by the Parent
        /// setter and is null otherwise, which makes this element a root for Matrix, WorldPosition
        /// and WorldRotation.
        /// </summary>
        protected IPositionalElement _PositionalParent = null;

        /// <summary>
        /// Local transform built from position and rotation; it is rebuilt only while _MatrixDirty
        /// is true, so every setter that changes position or rotation must set that flag.
        /// </summary>
        protected Matrix _CachedMatrix;
        protected bool _MatrixDirty;
        /// <summary>
        /// Set by the WorldPosition setter when a positional parent exists; derived classes can
        /// read it to re-correct the position against the parent on the next matrix build.
        /// </summary>
        protected bool _PositionChanged;

        protected Vector3 _Rotation;
        protected Vector3 _Position;

        /// <summary>
        /// For Performance reasons, we track all the Positional items of this collection
        /// - Used in Draw() method NOT Position or Rotation items
        /// </summary>
        protected ThreadSafeList<IPositionalElement> _PositionalElements;

        /// <summary>
        /// Applies the current transform; the base element has no engine to hand it to, so
        /// engine-aware elements override this
        /// </summary>
        public virtual void ApplyTransform()
        {
        }

        /// <summary>
        /// We need to set up some variables whenever a new Parent is set
        /// </summary>
        public override ImmlElementCollection Parent
        {
            get
            {
                return base.Parent;
            }
            // The base Parent must be assigned first so that later reads of Parent see the new
            // value; a parent that is not positional clears the cached reference, so the element
            // stops inheriting any transform.
            set
            {
                // base method
                base.Parent = value;

                // checks
                if (value is IPositionalElement)
                {
                    // set it
                    _PositionalParent = value as IPositionalElement;
                }
                else
                {
                    // set it to null
                    _PositionalParent = null;
                }
            }
        }

        /// <summary>
        /// Returns the transformation matrix of this element
        /// </summary>
        public virtual Matrix Matrix
        {
			// With an ILayoutProvider parent, the layout's position and rotation replace the
			// element's own values, but only when the matrix is rebuilt, so a layout change shows
			// up only after the element is marked dirty.
			get
			{
                Vector3 position = _Position;
                Vector3 rotation = _Rotation;
                
                // check to see of this object has a ILayoutProvider parent
                if (this.Parent is ILayoutProvider)
                {
                    // get the position
                    position = (this.Parent as ILayoutProvider).GetPositionOfChild(this);

                    // get the rotation
                    rotation = (this.Parent as ILayoutProvider).GetRotationOfChild(this);
                }

                // rebuild the matrix if it is dirty
                if (_MatrixDirty)
                {
                    // create the matrix FIRST
                    _CachedMatrix = Util.CreateMatrix(position, rotation);
                    // Clearing the flag here means the cached local matrix is reused until
                    // Position or Rotation changes again.
                    _MatrixDirty = false;
                }

                // check to see if a positional parent object exists
                if (_PositionalParent != null)
                {
                    // post-concatenate the to the parents matrix
                    return _CachedMatrix * _PositionalParent.Matrix;
                }
                else
                {
                    // return the _CachedMatrix
                    return _CachedMatrix;
                }
			}
		} // End Matrix

        /// <summary>
        /// Note that changing the position just means the pivot is a different position
        /// Need to also include the position of the VisibleElementCollection!!
        ///     WorldPosition will return local as its top parent!
        /// Also: changing the worldPosition is just changing pivot!!
        /// </summary>
        public Vector3 WorldPosition
        {
            get
            {
                // Check if this control has a parent with a position that needs to be taken into account
                if (_PositionalParent != null)
                {
                    // Get the position of this control, using the matrix
                    // Translation of the full local-times-parent matrix, so parent rotation and
                    // scale are included, not just parent position added on.
                    return this.Matrix.Translation;
                }
                else
                {
                    // get the local position
                    return Position;
                }
            } // End get

            // SET
            set
            {
                // Check if the control have a parent with a position that needs to be taken into account
                if (_PositionalParent != null)
                {
                    // Flags the move so that a derived Matrix getter can re-express the position
                    // in the parent's frame.
                    _PositionChanged = true;
                    // Subtraction alone ignores the parent's rotation and scale; for example, a
                    // world value of (5,0,0) under a parent at (2,0,0) stores a local Position of
                    // (3,0,0).
                    Position = (value - _PositionalParent.WorldPosition);
                }
                else
                {
                    // Update the local position
                    Position = value;
                }
            } // End set
        } // End WorldPosition
        /// <summary>
        /// World rotation is the per-axis sum of Euler angles along the parent chain rather than a
        /// composed rotation; for example, a parent at (0,90,0) and a child at (0,45,0) give
        /// (0,135,0).
        /// </summary>
        public Vector3 WorldRotation
        {
            get
            {
                // Check if this control has a parent with a position that needs to be taken into account
                if (_PositionalParent != null)
                {
                    // return the position
                    return _PositionalParent.WorldRotation + _Rotation;
                }
                else
                {
                    // get the local rotation
                    return _Rotation;
                }
            } // End get

            // SET
            set
            {
                // Check if the control have a parent with a position that needs to be taken into account
                if (_PositionalParent != null)
                {
                    // The inverse of the getter's sum, so setting and then reading WorldRotation
                    // returns the same value.
                    Rotation = value - _PositionalParent.WorldRotation;
                }
                else
                {
                    // Update the local position
                    Rotation = value;
                }
            } // End set
        } // WorldRotation


        /// <summary>
        /// Get/Set the rotation in degrees
        /// </summary>
        public virtual Vector3 Rotation
        {
            // GET
            get
            {
                return _Rotation;
            } // End Get

            // SET
            set
            {
                // ignore if nothing changed
                if (_Rotation == value)
                    return;

                // store the old value
                Vector3 oldValue = _Rotation;

                // set the value
                _Rotation = value;
                // Marks the cached matrix for rebuild before listeners are told, so a handler that
                // reads Matrix sees the new rotation.
                _MatrixDirty = true;

                // raise the property changed event
                this.RaisePropertyChanged("Rotation", oldValue, _Rotation);
            } // End Set
        } // End Rotation

        /// <summary>
        /// Get/Set the position in meters
        /// </summary>
        public virtual Vector3 Position
        {
            // GET
            get
            {
                return _Position;
            } // End Get

            // SET
            set
            {
                // ignore if nothing changed
                if (_Position == value)
                    return;

                // store the old value
                Vector3 oldValue = _Position;

                // set the value
                _Position = value;
                // Marks the cached matrix for rebuild before the change event, for the same reason
                // as in Rotation.
                _MatrixDirty = true;

                // raise the property changed event
                this.RaisePropertyChanged("Position", oldValue, _Position);
            } // End Set
        } // End Position

        /// <summary>
        /// The constructor
        /// </summary>
        public PositionalElementCollection()
        {
            // Set the defaults
            _Position = new Vector3();
            _Rotation = new Vector3();

            // create the positional elements list
            _PositionalElements = new ThreadSafeList<IPositionalElement>();

            // Invalidate the matrix
            _MatrixDirty = true;

            // Keeps _PositionalElements in step with the children; elements that are not
            // positional are never tracked.
            this.ElementCollectionChanged += new EventHandler<ImmlCollectionChangedEventArgs>(PositionalElementCollection_ElementCollectionChanged);
        }

        private void PositionalElementCollection_ElementCollectionChanged(object sender, ImmlCollectionChangedEventArgs e)
        {
            // which action
            switch (e.Action)
            {
                // ADD
                case CollectionChangeAction.Add:
                    // do nothing if the item is not IPositionlElement
                    if ((e.Element is IPositionalElement) == false)
                        break;

                    // add the positional item
                    _PositionalElements.Add(e.Element as IPositionalElement);
                    break;

                // REMOVE
                case CollectionChangeAction.Remove:
                    // do nothing if the item is not IPositionlElement
                    if ((e.Element is IPositionalElement) == false)
                        break;

                    // remove the positional item
                    _PositionalElements.Remove(e.Element as IPositionalElement);
                    break;

                // A refresh clears the tracked list without re-adding any children, so any
                // positional items still present stay untracked until they are added again.
                case CollectionChangeAction.Refresh:
                    _PositionalElements.Clear();

                    break;
            }
        }

        /// <summary>
        /// Is this object currently being transformed (a moving elevator, a door, etc)
        /// </summary>
        public bool IsTransforming
        {
            get;
            protected set;
        }

        /// <summary>
        /// Returns the local bounding box of this element
        /// </summary>
        public virtual BoundingBox BoundingBox
        {
            get
            {
                // With no extent, the local box collapses to a single point at Position.
                return BoundingBox.FromPoints(new Vector3[] { Position });
            }
        }

        /// <summary>
        /// Returns the world bounding box of this element
        /// </summary>
        public virtual BoundingBox WorldBoundingBox
        {
            get
            {
                // A zero-size box at the world translation.
                return BoundingBox.FromPoints(new Vector3[] { this.Matrix.Translation });
            }
        }

        /// <summary>
        /// Get/Set the container of this element
        /// </summary>
        public IElementContainer Container
        {
            get;
            set;
        }

        /// <summary>
        /// The linear velocity of this element
        /// </summary>
        public Vector3 LinearVelocity
        {
            get;
            protected set;
        }

        /// <summary>
        /// The angular velocity of this element
        /// </summary>
        public Vector3 AngularVelocity
        {
            get;
            protected set;
        }
    }
}
