/*
 * Holds the elements applied to a model and mirrors the current Material, Texture, Shader and
 * Video as properties. Setting Texture, Shader or Video from outside only adds the value to the
 * collection. The ElementCollectionChanged handler then sets an internal flag and calls the setter
 * again, and that pass stores the field, moves property-change forwarding and raises
 * PropertyChanged. Each add removes earlier elements of the same exact type, and removing the
 * element a property points to clears that property. The Material setter writes its field
 * directly, though adding a Material to the collection also reaches it; changes inside the
 * Material or Shader are raised again by the group under those names.
 */
using System.Collections.Generic;
using System.ComponentModel;
using MelleVex.Data;
using MelleVex.Data.EventArg;
using MelleVex.Imml.Scene.Controls;

namespace MelleVex.Imml
{
    /// <summary>
    /// Non standard imml element.
    /// </summary>
    /// <remarks>
    /// Represents a material group for markups applied to models.
    /// </remarks>
    public class MaterialGroup : ImmlElementCollection
    {
        #region Properties

        /// <summary>
        /// The unique 32-bit integer identifier of a MaterialGroup.
        /// </summary>
        /// <remarks>
        /// This attribute must be greater than or equal to -1. If
        /// the value of the attribute is -1, the application behaviour is undefined.
        /// </remarks>
        public int Id { get; set; }

        /// <summary>
        /// The material to apply.
        /// </summary>
        public Material Material
        {
            get
            {
                return _Material;
            }
            set
            {
                // Assigning an equal material returns here, so the handler is never hooked twice
                // to the same material.
                if (_Material != null && _Material.Equals(value))
                {
                    return;
                }
                if (_Material != null)
                {
                    // Unhooking the previous material first stops its later changes from being
                    // reported as changes of this group.
                    _Material.PropertyChanged -= _Material_PropertyChanged;
                }

                // Setting Material raises no PropertyChanged for Material itself, unlike Texture,
                // Shader and Video; only changes inside the assigned material are forwarded,
                // through the handler hooked below.
                _Material = value;

                if (_Material != null)
                {
                    _Material.PropertyChanged += _Material_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// The texture to apply. A texture is always layered above a Material.
        /// </summary>
        public Texture Texture
        {
            get
            {
                return _Texture;
            }
            set
            {
                // Outside the collection handler the value is only added to the collection; the
                // Add event then calls this setter again with _InternalTextureSet true, and that
                // pass stores the field.
                if (!_InternalTextureSet)
                {
                    base.Add(value);
                }
                else
                {
                    Texture oldTexture = _Texture;
                    _Texture = value;
                    // Carries both the old and the new texture so listeners can tell what was
                    // replaced.
                    base.RaisePropertyChanged("Texture", oldTexture, _Texture);
                }
            }
        }

        /// <summary>
        /// The shader to apply.
        /// </summary>
        public Shader Shader
        {
            get
            {
                return _Shader;
            }
            set
            {
                if (!_InternalShaderSet)
                {
                    // A public null is ignored, so the shader is cleared only by removing it from
                    // the collection, which reaches the branch below with the flag set.
                    if (value == null)
                    {
                        return;
                    }
                    base.Add(value);
                }
                else
                {
                    // Assigning an equal shader returns before any unhooking, rehooking or
                    // notification.
                    if (_Shader != null && _Shader.Equals(value))
                    {
                        return;
                    }

                    if (_Shader != null)
                    {
                        _Shader.PropertyChanged -= _Shader_PropertyChanged;
                    }

                    _Shader = value;
                    if (_Shader != null)
                    {
                        _Shader.PropertyChanged += _Shader_PropertyChanged;
                    }
                    // Unlike Texture, raised with the property name only, without old and new
                    // values.
                    base.RaisePropertyChanged("Shader");
                }
            }
        }

        /// <summary>
        /// The video to apply. A video is always layered above a Shader.
        /// </summary>
        public Video Video
        {
            get
            {
                return _Video;
            }
            set
            {
                if (!_InternalVideoSet)
                {
                    if (value == null)
                    {
                        return;
                    }
                    base.Add(value);

                }
                else
                {
                    if (_Video != null && _Video.Equals(value))
                    {
                        return;
                    }

                    if (_Video != null)
                    {
                        _Video.PropertyChanged -= _Video_PropertyChanged;
                    }

                    _Video = value;
                    if (_Video != null)
                    {
                        // The hooked handler has an empty body, so changes inside the video are
                        // not raised again by the group.
                        _Video.PropertyChanged += _Video_PropertyChanged;
                    }
                    base.RaisePropertyChanged("Video");
                }
            }
        }
        #endregion

        #region Private data members
        private Material _Material;
        /// <summary>
        /// True only while the collection handler assigns Texture; it makes the setter store the
        /// field instead of adding to the collection again.
        /// </summary>
        private bool _InternalTextureSet;
        private Texture _Texture;
        /// <summary>
        /// Same role for Shader: set only around the handler's assignment, so public sets still go
        /// through the collection.
        /// </summary>
        private bool _InternalShaderSet;
        private Shader _Shader;
        /// <summary>
        /// Same role for Video as the other two flags.
        /// </summary>
        private bool _InternalVideoSet;
        private Video _Video;
        #endregion

        #region Event handlers

        void _Video_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Initialises a new instance of MaterialGroup.
        /// </summary>
        public MaterialGroup()
        {
            _Init();
        }
        #endregion

        #region Initialisation

        private void _Init()
        {
            // Starts at -1 until a caller assigns an Id.
            Id = -1;
            // Hooked at construction so every later add or remove is mirrored in the properties.
            ElementCollectionChanged += MaterialGroup_ElementCollectionChanged;
        }

        void MaterialGroup_ElementCollectionChanged(object sender, ImmlCollectionChangedEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Add)
            {
                if (e.Element is Shader)
                {
                    // The flag wraps just this one assignment and is cleared right after, so the
                    // next public set goes through the collection again.
                    _InternalShaderSet = true;
                    Shader = e.Element as Shader;
                    _InternalShaderSet = false;
                }

                else if (e.Element is Material)
                {
                    Material = e.Element as Material;
                }

                else if (e.Element is Texture)
                {
                    _InternalTextureSet = true;
                    Texture = e.Element as Texture;
                    _InternalTextureSet = false;
                }

                else if (e.Element is Video)
                {
                    _InternalVideoSet = true;
                    Video = e.Element as Video;
                    _InternalVideoSet = false;
                }
                // Runs for every added element, including types no property tracks. Example: with
                // Shader A present, adding Shader B sets Shader to B, then A's ID is returned here
                // and removed; that Remove event finds A equal to none of the current properties,
                // so nothing is cleared.
                List<string> sameTypeElementIds = _ProcessIds(e.Element);
                foreach (string id in sameTypeElementIds)
                {
                    Remove(id);
                }
            }
            else if (e.Action == CollectionChangeAction.Remove)
            {

                // Each branch returns after clearing its property; an element that no property
                // points to falls through and changes nothing.
                if (e.Element == Material)
                {
                    Material = null;
                    return;
                }

                if (e.Element == Texture)
                {
                    // With the flag set the setter stores null and raises Texture instead of
                    // adding null to the collection.
                    _InternalTextureSet = true;
                    Texture = null;
                    _InternalTextureSet = false;
                    return;
                }

                if (e.Element == Video)
                {
                    _InternalVideoSet = true;
                    Video = null;
                    _InternalVideoSet = false;
                    return;
                }

                if (e.Element == Shader)
                {
                    _InternalShaderSet = true;
                    Shader = null;
                    RaisePropertyChanged("Shader");
                    _InternalShaderSet = false;
                }

            }
        }

        /// <summary>
        /// Validates all the elements in the collection
        /// </summary>
        /// <remarks>
        /// This function checks whether the newly added element showed be added or not.
        /// i.e. default values check.
        /// </remarks>
        /// <param name="newElement">The new element in queue</param>
        /// <returns>List of baseIds which needs to be removed</returns>
        private List<string> _ProcessIds(ImmlElement newElement)
        {
            // Compares exact runtime types, so a subclass instance is not taken as the same type
            // as its base, and the new element itself is skipped. Collecting IDs here and removing
            // them afterwards in the handler leaves Elements unchanged while this loop enumerates
            // it.
            List<string> idsToProcess = new List<string>();
            foreach (ImmlElement me in Elements)
            {
                if (me.GetType() == newElement.GetType() && me != newElement)
                {
                    idsToProcess.Add(me.ID);
                }
            }
            return idsToProcess;
        }

        void _Material_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Progress updates of a downloading material are dropped so they don't appear as
            // material changes of the group.
            if (e.PropertyName == "DownloadProgress")
            {
                return;
            }

            PropertyNotificationEventArgs pnea = e as PropertyNotificationEventArgs;
            // Raises the inner change again under the name Material, keeping its old value, new
            // value and property hierarchy, so listeners on the group see nested edits.
            RaisePropertyChanged("Material", pnea.OldValue, pnea.NewValue, pnea.PropertyHierarchy);
        }
        void _Shader_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DownloadProgress")
            {
                return;
            }

            PropertyNotificationEventArgs pnea = e as PropertyNotificationEventArgs;
            // Same forwarding as for Material, under the name Shader.
            RaisePropertyChanged("Shader", pnea.OldValue, pnea.NewValue, pnea.PropertyHierarchy);
        }
        #endregion
    }
}
