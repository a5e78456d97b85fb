using System;
using MelleVex.Data;
using SlimDX;
using MelleVex.Data.Collections;
using MelleVex.Data.EventArg;

namespace Imml.Scene.Controls.Base
{
	/// <summary>
	/// This is the root class for a visible element
	/// - It allows an element to be seen in the 3d environment (like Box)
	/// </summary>
	public abstract class VisibleElementCollection : PositionalElementCollection, IVisibleElement
	{
        // Private members
        // These are usefull for accessing parents properties in real time
        private VisibleElementCollection _VisibleParent;
        /// <summary>
        /// The parent's scale captured when Parent is assigned.
        /// </summary>
        private Vector3 _ParentsScaleWhenNested;
        private Vector3 _ScaleWhenNested;
        /// <summary>
        /// The parent scale seen on the last Matrix read; it starts at (1,1,1), so that value is
        /// what the first change is measured against.
        /// </summary>
        private Vector3 _ParentsOldScale;
        private Vector3 _ArtificialScaleModification;
        private Vector3 _PositionBeforeParentScaled;
        /// <summary>
        /// The Matrix getter sets this when the parent's scale has changed and clears it when the
        /// change is treated as a no-op.
        /// </summary>
        private bool _ParentHasBeenScaled;
        private Vector3 _ChildPosition;
        /// <summary>
        /// Once this is true, Position returns _ChildPosition instead of the raw stored value.
        /// </summary>
        private bool _ChildPositionCalculated;


        #region Declarations

        // these two variables belong to the __child__ element
        protected Vector3 _OriginalSize;
        protected Vector3 _Size;

        // cast shadow?
        protected bool _CastShadows;

        // Protected members
        protected bool _Visible = true;
        /// <summary>
        /// Ratio of Size to OriginalSize on each axis; _UpdateScale keeps it at 1 on any axis whose
        /// original size is 0.
        /// </summary>
        protected Vector3 _Scale; // This scale represents the scale between the original size and the current size

        #endregion

        /// <summary>
        /// We need to set up some variables whenever a new Parent is set
        /// </summary>
        public override ImmlElementCollection Parent
        {
            get
            {
                return base.Parent;
            }
            // Like the base class, a parent that is not a VisibleElementCollection clears _VisibleParent.
            set
            {
                // base method
                base.Parent = value;

                // set it up
                _VisibleParent = value as VisibleElementCollection;

                // the cached matrix and child position were worked out under the old parent
                _MatrixDirty = true;
                _ChildPositionCalculated = false;

                // checks
                if (_VisibleParent != null)
                {
                    // note the parent's scale at nesting
                    _ParentsScaleWhenNested = _VisibleParent._Scale;
                }
            }
        }
        /// <summary>
        /// Adds scale and compensation for nested visible parents to the base transform; reading
        /// this getter can change Size, _Position and _ChildPosition, so it has side effects.
        /// </summary>
        public override Matrix Matrix
		{
			// GET
			get
            {
                // Check to see if this element is nested inside another _VisibleChild
                if (_VisibleParent != null && _IsLoaded && _VisibleParent._IsLoaded)
                {
                    // Check to see if the PARENTS scale has changed
                    if (_ParentsOldScale != _VisibleParent._Scale)
                    {
                        // set them flag
                        _ParentHasBeenScaled = true;

                        // take note of the old position so we can apply a modification without being compounded
                        _PositionBeforeParentScaled = this._Position;

                        // Need to create a artfical modification to cover this gap
                        float XModification = _VisibleParent._Scale.X / _ParentsOldScale.X;
                        // These are per-axis ratios of the parent's new scale to its old scale;
                        // for example, a parent going from 2 to 3 gives 1.5, and an old scale of 0
                        // gives infinity or NaN.
                        float YModification = _VisibleParent._Scale.Y / _ParentsOldScale.Y;
                        float ZModification = _VisibleParent._Scale.Z / _ParentsOldScale.Z;

                        // Check for any clear errors. The _ParentsOldScale = 0. How if the _Size in INIT is 0?!
                        if (Math.Round(XModification,5) == 1d &&
                            Math.Round(YModification, 5) == 1d &&
                            Math.Round(ZModification, 5) == 1d)
                        {
                            // If every axis rounds to a ratio of 1, the change is discarded and
                            // _ParentsOldScale is left unchanged.
                            _ArtificialScaleModification = Vector3.Zero;
                            _ParentHasBeenScaled = false;
                        }
                        else
                        {
                            // If the parent was rescaled after it loaded, the child's size is
                            // multiplied by the same ratios so it keeps its proportion inside the
                            // parent.
                            _ArtificialScaleModification = new Vector3(XModification, YModification, ZModification);

                            // Had the size of this Gui entity actually been scaled?
                            // or have we just initianlly moved it?
                            if (_VisibleParent._Scale != _VisibleParent._ScaleWhenNested)
                            {
                                // The size needs to be modified too
                                Size = new Vector3(Size.X * XModification, Size.Y * YModification, Size.Z * ZModification);
                            }

                            // store the old scale so we can compare against next time
                            _ParentsOldScale = _VisibleParent._Scale;
                        }
                    }
                }

                // Calculate the TransformationMatrix with the scale
                Vector3 scale = this._Scale;

				// Rebuild the matrix if it is dirty
				if(_MatrixDirty)
				{
                    // The same ILayoutProvider override as in the base class, applied only on a
                    // rebuild.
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

                    // Check to see if this child is nested into a visible parent	
                    if (_VisibleParent != null)
					{
                        // calulate the scale between when the __occupying__ entity was noted as when it actually is currently
                        float xWhenNestedScale;
                        // The parent's growth since it loaded; an axis with a load-time scale of 0
                        // counts as no growth.
                        if (_VisibleParent._ScaleWhenNested.X != 0)
                            xWhenNestedScale = _VisibleParent._Scale.X / _VisibleParent._ScaleWhenNested.X;
                        else
                            xWhenNestedScale = 1;

                        float yWhenNestedScale;
                        if (_VisibleParent._ScaleWhenNested.Y != 0)
                            yWhenNestedScale = _VisibleParent._Scale.Y / _VisibleParent._ScaleWhenNested.Y;
                        else
                            yWhenNestedScale = 1;

                        float zWhenNestedScale;
                        if (_VisibleParent._ScaleWhenNested.Z != 0)
                            zWhenNestedScale = _VisibleParent._Scale.Z / _VisibleParent._ScaleWhenNested.Z;
                        else
                            zWhenNestedScale = 1;

                        // Do Artificial Scaling
                        scale.X = scale.X / xWhenNestedScale;
                        // Divides the parent's growth back out of the child's scale; for example,
                        // a child scale of 2 under a parent that doubled gives 1, which keeps the
                        // child from being scaled twice through the parent matrix.
                        scale.Y = scale.Y / yWhenNestedScale;
                        scale.Z = scale.Z / zWhenNestedScale;
					}

					// Create the matrix FIRST
                    _CachedMatrix = Util.CreateMatrix(position, rotation, scale);
					_MatrixDirty = false;
				}

				// Check to see if a parent gui entity exists
				if(_PositionalParent != null)
				{
                    // Handles a WorldPosition assignment by undoing the parent's rotation and
                    // scale growth on the cached matrix and taking the result as the new local
                    // position.
                    if (_PositionChanged && _VisibleParent != null)
                    {
                        Vector3 parentScale = _VisibleParent.Scale;
                        Vector3 parentRotation = _VisibleParent.Rotation;

                        // Scale to be performed
                        Vector3 scaleModification = new Vector3();
                        Vector3 originalParentScale = (_VisibleParent._ScaleWhenNested);
                        scaleModification.X = originalParentScale.X / parentScale.X;
                        scaleModification.Y = originalParentScale.Y / parentScale.Y;
                        scaleModification.Z = originalParentScale.Z / parentScale.Z;

                        // Rotate
                        Matrix rotationXAxisMatrix = Matrix.RotationX(parentRotation.X * -1);
                        Matrix rotationYAxisMatrix = Matrix.RotationY(parentRotation.Y * -1);
                        Matrix rotationZAxisMatrix = Matrix.RotationZ(parentRotation.Z * -1);

                        // The inverse rotations are applied in the order Y, X, then Z.
                        Matrix combinedRotationMatrix = Matrix.Multiply(Matrix.Multiply(rotationYAxisMatrix, rotationXAxisMatrix), rotationZAxisMatrix);

                        // Scale
                        Matrix scaleMatrix = Matrix.Scaling(scaleModification);

                        // Combine the matrices
                        Matrix matrixResultant = Matrix.Multiply(combinedRotationMatrix, scaleMatrix);

                        // Recorrect the _Position
                        _CachedMatrix = _CachedMatrix * matrixResultant;
                        _Position = _CachedMatrix.Translation;

                        // Rebuilt from the corrected position using the scale worked out in this
                        // read, or the current _Scale if the cached matrix was still clean.
                        _CachedMatrix = Util.CreateMatrix(_Position, _Rotation, scale);
                        _PositionChanged = false;
                    }

                    Matrix transformMatrix;
                    // Cancels the parent's load-time scale so that only growth after loading
                    // carries through; for example, a load-time scale of 2 gives a factor of 0.5
                    // ahead of the parent matrix.
                    if (_VisibleParent != null && _VisibleParent._ScaleWhenNested != new Vector3(1, 1, 1) && _VisibleParent._IsLoaded)
					{
                        Matrix negationMatrix = Matrix.Scaling(new Vector3() { X = 1 / _VisibleParent._ScaleWhenNested.X, Y = 1 / _VisibleParent._ScaleWhenNested.Y, Z = 1 / _VisibleParent._ScaleWhenNested.Z });
                        transformMatrix = _CachedMatrix * negationMatrix * _PositionalParent.Matrix;
					}
                    else
					{
                        transformMatrix = _CachedMatrix * _PositionalParent.Matrix;
					}

                    if (_VisibleParent != null)
                    {
                        // Records the parent scale so the next read does not detect the same
                        // change again.
                        _ParentsOldScale = _VisibleParent._Scale;

                        Vector3 parentScale = _VisibleParent.Scale;

                        // Uses the parent's growth since loading; an axis with a load-time scale
                        // of 0 falls back to the parent's raw Scale.
                        if (_VisibleParent._ScaleWhenNested.X != 0)
                            parentScale.X = _VisibleParent._Scale.X / _VisibleParent._ScaleWhenNested.X;

                        if (_VisibleParent._ScaleWhenNested.Y != 0)
                            parentScale.Y = _VisibleParent._Scale.Y / _VisibleParent._ScaleWhenNested.Y;

                        if (_VisibleParent._ScaleWhenNested.Z != 0)
                            parentScale.Z = _VisibleParent._Scale.Z / _VisibleParent._ScaleWhenNested.Z;

                        Matrix scaleMatrix = Matrix.Scaling(parentScale);

                        Matrix matrixResultant = _CachedMatrix * scaleMatrix;
                        Vector3 oldpos = _CachedMatrix.Translation;

                        Vector3 newpos = matrixResultant.Translation;
                        // Any axis that IsValid rejects keeps the unscaled translation instead.
                        if (newpos.X.IsValid() == false)
                            newpos.X = oldpos.X;
                        if (newpos.Y.IsValid() == false)
                            newpos.Y = oldpos.Y;
                        if (newpos.Z.IsValid() == false)
                            newpos.Z = _CachedMatrix.Translation.Z;

                        // Cached so that Position reports the position scaled by the parent.
                        _ChildPosition = newpos;

                        _ChildPositionCalculated = true;
                    }

					return transformMatrix;
				}
				else
				{
                    return _CachedMatrix;
				}
			}
		} // End Matrix

		/// <summary>Get/Set the position in meters</summary>
        public override Vector3 Position
		{
			// GET
			get
            {
                // Only a nested element returns _ChildPosition, and only once Matrix has computed
                // it; before that it returns the stored local value.
                if (_VisibleParent != null)
                {
                    if (_ChildPositionCalculated)
                        return _ChildPosition;
                    else
                        return _Position;
                }

                return base.Position;
            } // End Get

            set
            {
                base.Position = value;
            }
        } // End Position
        
        public virtual Vector3 OriginalSize
        {
            get
            {
                return _OriginalSize;
            }
        }

        /// <summary>Get/Set the size in meters</summary>
        public virtual Vector3 Size
		{
			// GET
			get
            {
                return _Size;
            } // End Get

            // SET
            set
            {
                // ignore if nothing changed
                if (_Size.X == value.X &&
                    _Size.Y == value.Y &&
                    _Size.Z == value.Z)
                    return;

				// store the old value
                Vector3 oldValue = _Size;

                // set the value
                _Size = value;
                // _UpdateScale also sets the dirty flag, so this line on its own is not what keeps
                // the matrix in sync.
                _MatrixDirty = true;

                // update the scale
                this._UpdateScale();

                // raise the property changed event
                this.RaisePropertyChanged("Size",  oldValue, _Size);
			} // End Set
		} // End Size

        /// <summary>Get/Set the pivot point (As a percentage for the size. 0 is left, top-corner, 1 is right, bottom-corner, 0.5,0.5,0.5)</summary>
		public virtual Vector3 Pivot
        {
            get;
            set;
        }

		/// <summary>Get/Set whether the visible element is visible or not</summary>
		public virtual bool Visible
        {
			// GET
			get
			{
                return _Visible;
			} // End Get

			// SET
			set
            {
				// do nothing if nothing changed
                if (_Visible == value)
					return;

                // set the value
                _Visible = value;

                // raise the property changed event
                this.RaisePropertyChanged("Visible", !_Visible, _Visible);
			} // End Set
		} // End Visible

        /// <summary>Checks to see if this element and all its parents are visible</summary>
        public bool IsVisible
        {
            get
            {   // check for any visible parents
                if (this.Parent != null &&
                    this.Parent is IVisibleElement)
                    return (this.Parent as IVisibleElement).IsVisible && Visible;
                else
                    return Visible;
            }
        } // End is visible

        /// <summary>Get/Set if this element should cast shadow or not</summary>
        public virtual bool CastShadows
        {
            // GET
            get
            {
                return _CastShadows;
            } // End Get

            // SET
            set
            {
                // do nothing if nothing changed
                if (_CastShadows == value)
                    return;

                // set the value
                _CastShadows = value;

                // raise the property changed event
                this.RaisePropertyChanged("CastShadows", !_CastShadows, _CastShadows);
            } // End Set
        } // End CastShadow


        /// <summary>
        /// The 'Scale' is a object-level variable (ie: running and live) that infers the scale between the Size and the OriginalSize
        /// </summary>
        public Vector3 Scale
        {
            get
            {
                return _Scale;
            } // End Get
        }

        /// <summary>
        /// Constructor
        /// </summary>
		public VisibleElementCollection()
		{
            _Scale = new Vector3(1);
            _ParentsOldScale = new Vector3(1);
        } // End Constructor


        /// <summary>
        /// Recomputes _Scale as Size over OriginalSize on each axis, using 1 where the original
        /// size is 0; for example, a Size of 4 with an OriginalSize of 2 gives 2.
        /// </summary>
        protected void _UpdateScale()
        {
            if (_OriginalSize.X == 0)
                this._Scale.X = 1;
            else
                this._Scale.X = this._Size.X / this._OriginalSize.X;

            if (_OriginalSize.Y == 0)
                this._Scale.Y = 1;
            else
                this._Scale.Y = this._Size.Y / this._OriginalSize.Y;

            if (_OriginalSize.Z == 0)
                this._Scale.Z = 1;
            else
                this._Scale.Z = this._Size.Z / this._OriginalSize.Z;

            // set it dirty RIGHT NOW!!
            this._MatrixDirty = true;
        }
        public override BoundingBox BoundingBox
        {
            get
            {
                // The box is centred on Position in X and Z and starts at Position in Y, so it
                // extends from the base upward by Size.Y and ignores rotation.
                Vector3 vectorMin = new Vector3(Position.X - (Size.X / 2), Position.Y, Position.Z - (Size.Z / 2));

                Vector3 vectorMax = new Vector3(Position.X + (Size.X / 2), Position.Y + Size.Y, Position.Z + (Size.Z / 2));

                return BoundingBox.FromPoints(new Vector3[] { vectorMin, vectorMax });
            }
        }
        public override BoundingBox WorldBoundingBox
        {
            get
            {
                // Uses the same base-anchored layout around the world translation; note that each
                // Translation read re-runs the Matrix getter.
                Vector3 vectorMin = new Vector3(this.Matrix.Translation.X - (Size.X / 2), this.Matrix.Translation.Y, this.Matrix.Translation.Z - (Size.Z / 2));

                Vector3 vectorMax = new Vector3(this.Matrix.Translation.X + (Size.X / 2), this.Matrix.Translation.Y + Size.Y, this.Matrix.Translation.Z + (Size.Z / 2));

                return BoundingBox.FromPoints(new Vector3[] { vectorMin, vectorMax });
            }
        }

        public override void Load()
        {
            // Captures the scale at load time as the reference for every later
            // nesting-compensation ratio, so a scale change before Load does not count as growth.
            _ScaleWhenNested = _Scale;

            base.Load();
        }
    }
}
