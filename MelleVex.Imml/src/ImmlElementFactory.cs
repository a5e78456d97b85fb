/*
 * Builds, copies and clones IMML scene elements, and decides which property values count as format
 * defaults. Elements are made in two ways. By class name, through reflection, in CreateElement and
 * _CreateElementEmpty. Or by typed Create methods, some of which fill in a disabled Network, a
 * disabled Physics and a default material group with Id -1. Clone(ImmlElement) makes an empty
 * element of the source's runtime class, applies those same defaults, then hands both to Copy. For
 * collections, Copy first merges children, then dispatches on GetType to a type-specific _Copy
 * overload. Those overloads share helpers for position, visibility and material groups.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using SlimDX;

using Imml.Scene.Design;

using MelleVex.Imml.Scene.Controls;
using MelleVex.Imml.Scene.Layout;
using MelleVex.Imml.Scene.Timers;

using MelleVex.Imml;
using MelleVex.Imml.Container;

using MelleVex.Data;

namespace MelleVex.Imml
{
    /// <summary>
    /// ImmlElementFactory is a static class that provides 
    /// methods for creating Imml elements.
    /// </summary>
    public static partial class ImmlElementFactory
    {
        #region Defaults

        /// <summary>
        /// Gives a networkable element a disabled Network when it has none. An existing Network,
        /// enabled or not, is left untouched, so calling this twice changes nothing the second
        /// time.
        /// </summary>
        private static void ApplyDefaultNetwork(INetworkable networkable)
        {
            if (networkable.Network == null)
                networkable.Network = new Network() { Enabled = false };
        }

        /// <summary>
        /// Sets physics of elements without physics specified
        /// </summary>
        /// <param name="physicsAppliable">An element that supports a physics class, such as Primitive or Video.</param>
        public static void ApplyDefaultPhysics(IPhysicsAppliable physicsAppliable)
        {
            // Same pattern as ApplyDefaultNetwork: only a null Physics is replaced, by a new one
            // with Enabled false. A Physics the caller already set keeps all its values.
            if (physicsAppliable.Physics == null)
                physicsAppliable.Physics = new Physics() { Enabled = false };
        }

        /// <summary>
        /// Makes material groups have a default material if needed.
        /// </summary>
        /// <param name="materialAppliable">An element that supports a material class, such as Primitive, Model and Video.</param>
        public static void ApplyDefaultMaterials(IMaterialAppliable materialAppliable)
        {
            // Works in two steps: make sure a group with Id -1 exists, then make sure that group
            // holds a material. Each step acts only when its part is missing, so a group -1 the
            // caller already filled keeps its own material.
            if (!materialAppliable.MaterialGroups.ContainsKey(-1))
            {
                MaterialGroup def = new MaterialGroup() { Id = -1 };
                // The lookup below indexes MaterialGroups[-1] straight after this Add, so Add has
                // to register the group in MaterialGroups under its Id.
                materialAppliable.Add(def);
            }

            if (materialAppliable.MaterialGroups[-1].Material == null)
            {
                // Runs both for a group created just above and for an existing group -1 that had
                // no material yet.
                materialAppliable.MaterialGroups[-1].Add(Material.Default);
            }

        }
        #endregion

        #region Misc
        /// <summary>
        /// Gets the <see cref="ElementType"/> of an <see cref="ImmlElement"/>
        /// </summary>
        /// <param name="element">The element to get the type of</param>
        /// <returns>The <see cref="ElementType"/> of the <see cref="ImmlElement"/></returns>
        public static ElementType GetType(ImmlElement element)
        {
            // The first matching check wins. A class that derives from an earlier-listed class
            // reports that earlier type, so the order of these checks matters. Anything unmatched
            // is All.
            if(element is Camera) return ElementType.Camera;
            if(element is Dock) return ElementType.Dock;
            if(element is Effect) return ElementType.Effect;
            if(element is Light) return ElementType.Light;
            if(element is Model) return ElementType.Model;
            if(element is Scene.Controls.Plugin) return ElementType.Plugin;
            if(element is Portal) return ElementType.Portal;
            if(element is Primitive) return ElementType.Primitive;
            if(element is Script) return ElementType.Script;
            if(element is Shader) return ElementType.Shader;
            if(element is Background) return ElementType.Background;
            if(element is Sound) return ElementType.Sound;
            if(element is Stack) return ElementType.Stack;
            if(element is Text) return ElementType.Text;
            if(element is Timeline) return ElementType.Timeline;
            if(element is Trigger) return ElementType.Trigger;
            if(element is Video) return ElementType.Video;
            if(element is Web) return ElementType.Web;
            if(element is Scene.Controls.Widget) return ElementType.Widget;
            return ElementType.All; 
        }
        #endregion

        #region Clone
        /// <summary>
        /// Builds a new Camera named "UserCamera", whatever the source is called, and keeps the
        /// source's ID. It carries over the chase offsets, chase target, FOV, position and
        /// rotation, and does not go through Copy.
        /// </summary>
        public static Camera Clone(Camera cameraToClone)
        {
            Camera toCamera = new Camera() { Name = "UserCamera", ID = cameraToClone.ID };
            toCamera.ChaseLookAtOffset = cameraToClone.ChaseLookAtOffset;
            toCamera.ChasePositionOffset = cameraToClone.ChasePositionOffset;
            toCamera.ChaseTarget = cameraToClone.ChaseTarget;
            toCamera.FOV = cameraToClone.FOV;

            toCamera.Position = cameraToClone.Position;
            toCamera.Rotation = cameraToClone.Rotation;
            // Each child goes through Clone(ImmlElement), since e is typed ImmlElement. So every
            // child is a fresh object built by Copy, not the source's own child.
            foreach (ImmlElement e in cameraToClone.Elements)
            {
                toCamera.Add(Clone(e));
            }
            return toCamera;  
        }

        /// <summary>
        /// Copies values from one element onto another of the same kind. For collections, children
        /// are merged first. Then both sides must map to the same ElementType, or an Exception is
        /// thrown; by that point the children have already been merged. Afterwards the name is
        /// copied and the switch picks the _Copy overload for the kind.
        /// </summary>
        public static void Copy(ImmlElement elementToCopyFrom, ImmlElement elementToCopyTo)
        {
            if (elementToCopyFrom is ImmlElementCollection && elementToCopyTo is ImmlElementCollection)
            {
                // The casts steer overload resolution. Without them the arguments would stay typed
                // ImmlElement, and this call would pick this same method again instead of the
                // collection overload.
                Copy(elementToCopyFrom as ImmlElementCollection, elementToCopyTo as ImmlElementCollection);
            }

            // Both sides are compared through GetType. Two different classes that both map to
            // ElementType.All pass this check and reach the default branch.
            if (GetType(elementToCopyFrom) != GetType(elementToCopyTo))
            {
                throw new Exception("Elements don't match!");
            }

            // Name is the one value copied for every kind, including those the switch has no case
            // for.
            elementToCopyTo.Name = elementToCopyFrom.Name;

            // Each case casts both sides with as. The ElementType check above is what makes the
            // two casts agree for the listed kinds.
            switch (GetType(elementToCopyFrom))
            {
                case ElementType.Camera:
                    _Copy(elementToCopyFrom as Camera, elementToCopyTo as Camera);
                    break;
                case ElementType.Dock:
                    _Copy(elementToCopyFrom as Dock, elementToCopyTo as Dock);
                    break;
                case ElementType.Effect:
                    // Effect has no values of its own to copy.
                    break;
                case ElementType.Light:
                    _Copy(elementToCopyFrom as Light, elementToCopyTo as Light);
                    break;
                case ElementType.Model:
                    _Copy(elementToCopyFrom as Model, elementToCopyTo as Model);
                    break;
                case ElementType.Plugin:
                    _Copy(elementToCopyFrom as Scene.Controls.Plugin, elementToCopyTo as Scene.Controls.Plugin);
                    break;
                case ElementType.Portal:
                    _Copy(elementToCopyFrom as Portal, elementToCopyTo as Portal);
                    break;
                case ElementType.Primitive:
                    _Copy(elementToCopyFrom as Primitive, elementToCopyTo as Primitive);
                    break;
                case ElementType.Script:
                    _Copy(elementToCopyFrom as Script, elementToCopyTo as Script);
                    break;
                case ElementType.Shader:
                    _Copy(elementToCopyFrom as Shader, elementToCopyTo as Shader);
                    break;
                case ElementType.Trigger:
                    _Copy(elementToCopyFrom as Trigger, elementToCopyTo as Trigger);
                    break;
                case ElementType.Background:
                    _Copy(elementToCopyFrom as Background, elementToCopyTo as Background);
                    break;
                case ElementType.Sound:
                    _Copy(elementToCopyFrom as Sound, elementToCopyTo as Sound);
                    break;
                case ElementType.Text:
                    _Copy(elementToCopyFrom as Text, elementToCopyTo as Text);
                    break;
                case ElementType.Timeline:
                    _Copy(elementToCopyFrom as Timeline, elementToCopyTo as Timeline);
                    break;
                case ElementType.Video:
                    _Copy(elementToCopyFrom as Video, elementToCopyTo as Video);
                    break;
                case ElementType.Web:
                    _Copy(elementToCopyFrom as Web, elementToCopyTo as Web);
                    break;
                case ElementType.Widget:
                    _Copy(elementToCopyFrom as Scene.Controls.Widget, elementToCopyTo as Scene.Controls.Widget);
                    break;
                // Network, Physics, NetworkFilter, Material and Define have no ElementType of
                // their own here, so they arrive as All and are told apart by runtime type.
                // Any other such element gets only its name copied.
                default:

                    // Stack has its own ElementType but no case above, so a Stack also lands in
                    // this branch. It matches none of the checks and gets only its name. Only the
                    // source is tested in each check; the target is expected to be the same class.
                    if (elementToCopyFrom is Network)
                    {
                        _Copy(elementToCopyFrom as Network, elementToCopyTo as Network);
                        break;
                    }
                    if (elementToCopyFrom is Physics)
                    {
                        _Copy(elementToCopyFrom as Physics, elementToCopyTo as Physics);
                        break;
                    }

                    if (elementToCopyFrom is NetworkFilter)
                    {
                        _Copy(elementToCopyFrom as NetworkFilter, elementToCopyTo as NetworkFilter);
                        break;
                    }

                    if (elementToCopyFrom is Material)
                    {
                        _Copy(elementToCopyFrom as Material, elementToCopyTo as Material);
                        break;
                    }
                    if (elementToCopyFrom is Define)
                    {
                        _Copy(elementToCopyFrom as Define, elementToCopyTo as Define);
                        break;
                    }

                    break;
            }
        }


        /// <summary>
        /// Copies eight lighting and blending values and touches no child elements. Copy's default
        /// branch calls it, and so does _Copy(IMaterialAppliable), which writes into a freshly made
        /// Material.
        /// </summary>
        private static void _Copy(Material materialFrom, Material materialTo)
        {
            materialTo.AlphaThreshold = materialFrom.AlphaThreshold;
            materialTo.Ambient = materialFrom.Ambient;
            materialTo.Diffuse = materialFrom.Diffuse;
            materialTo.Emissive = materialFrom.Emissive;
            materialTo.EnableTextures = materialFrom.EnableTextures;
            materialTo.Opacity = materialFrom.Opacity;
            materialTo.Power = materialFrom.Power;
            materialTo.Specular = materialFrom.Specular;
        }

        /// <summary>
        /// Copies the bounding shape, centre, enabled flag, movability and weight into an existing
        /// Physics; the target object must already exist.
        /// </summary>
        private static void _Copy(Physics physicsFrom, Physics physicsTo)
        {
            physicsTo.Bounding = physicsFrom.Bounding;
            physicsTo.Centre = physicsFrom.Centre;
            physicsTo.Enabled = physicsFrom.Enabled;
            physicsTo.Movable = physicsFrom.Movable;
            physicsTo.Weight = physicsFrom.Weight;
        }

        /// <summary>
        /// Copies Enabled, Target and UpdateRate.
        /// </summary>
        private static void _Copy(NetworkFilter networkFilterFrom, NetworkFilter networkFilterTo)
        {
            networkFilterTo.Enabled = networkFilterFrom.Enabled;
            networkFilterTo.Target = networkFilterFrom.Target;
            networkFilterTo.UpdateRate = networkFilterFrom.UpdateRate;
        }

        /// <summary>
        /// Copies only Enabled and Owner. The collection Copy uses it to update a target's existing
        /// Network in place.
        /// </summary>
        private static void _Copy(Network networkFrom, Network networkTo)
        {
            networkTo.Enabled = networkFrom.Enabled;
            networkTo.Owner = networkFrom.Owner;
        }

        /// <summary>
        /// Copies a Define's key and value. Inside a collection, defines are merged through
        /// IDefineStore instead.
        /// </summary>
        private static void _Copy(Define defineFrom, Define defineTo)
        {
            defineTo.Key = defineFrom.Key;
            defineTo.Value = defineFrom.Value;
        }

        /// <summary>
        /// Copies the two alignments and Offset.
        /// </summary>
        private static void _Copy(Dock dockFrom, Dock dockTo)
        {
            dockTo.HorizontalAlignment = dockFrom.HorizontalAlignment;
            dockTo.Offset = dockFrom.Offset;
            dockTo.VerticalAlignment = dockFrom.VerticalAlignment;
        }

        /// <summary>
        /// Copies Enabled and Source.
        /// </summary>
        private static void _Copy(Scene.Controls.Widget widgetFrom, Scene.Controls.Widget widgetTo)
        {
            widgetTo.Enabled = widgetFrom.Enabled;
            widgetTo.Source = widgetFrom.Source;
        }

        /// <summary>
        /// Both Webs need a Physics object here. Clone supplies one for the new element: Web is
        /// IPhysicsAppliable (CreateWeb passes it to ApplyDefaultPhysics), and Clone applies that
        /// default before calling Copy.
        /// </summary>
        private static void _Copy(Web webFrom, Web webTo)
        {
            webTo.Enabled = webFrom.Enabled;
            // The Physics values are copied into the target's own Physics object.
            _Copy(webFrom.Physics, webTo.Physics);
            webTo.Source = webFrom.Source;
            // The cast selects the IVisibleElement overload, which also brings Position and
            // Rotation.
            _Copy((IVisibleElement)webFrom, (IVisibleElement)webTo);
        }

        /// <summary>
        /// Copies Enabled, Source, Stream and Volume. Videos held inside material groups are
        /// rebuilt separately in _Copy(IMaterialAppliable), which also takes Loop and Seek.
        /// </summary>
        private static void _Copy(Video videoFrom, Video videoTo)
        {
            videoTo.Enabled = videoFrom.Enabled;
            videoTo.Source = videoFrom.Source;
            videoTo.Stream = videoFrom.Stream;
            videoTo.Volume = videoFrom.Volume;
        }

        /// <summary>
        /// Copies AutoTween, Enabled, Loop and Speed.
        /// </summary>
        private static void _Copy(Timeline timelineFrom, Timeline timelineTo)
        {
            timelineTo.AutoTween = timelineFrom.AutoTween;
            timelineTo.Enabled = timelineFrom.Enabled;
            timelineTo.Loop = timelineFrom.Loop;
            timelineTo.Speed = timelineFrom.Speed;
        }

        /// <summary>
        /// Copies Enabled, Event and Target.
        /// </summary>
        private static void _Copy(Trigger triggerFrom, Trigger triggerTo)
        {
            triggerTo.Enabled = triggerFrom.Enabled;
            triggerTo.Event = triggerFrom.Event;
            triggerTo.Target = triggerFrom.Target;
        }

        /// <summary>
        /// Copies Source.
        /// </summary>
        private static void _Copy(Background backgroundFrom, Background backgroundTo)
        {
            backgroundTo.Source = backgroundFrom.Source;
        }

        /// <summary>
        /// Copies seven playback values, then Position and Rotation through the positional
        /// overload.
        /// </summary>
        private static void _Copy(Sound soundFrom, Sound soundTo)
        {
            soundTo.Enabled = soundFrom.Enabled;
            soundTo.Loop = soundFrom.Loop;
            soundTo.Pitch = soundFrom.Pitch;
            soundTo.Source = soundFrom.Source;
            soundTo.Spatial = soundFrom.Spatial;
            soundTo.Stream = soundFrom.Stream;
            soundTo.Volume = soundFrom.Volume;
            _Copy((IPositionalElement)soundFrom, (IPositionalElement)soundTo);
        }

        /// <summary>
        /// Text goes through the positional overload, not the visible one, so Visible and Opacity
        /// are set directly here.
        /// </summary>
        private static void _Copy(Text textFrom, Text textTo)
        {
            textTo.Bold = textFrom.Bold;
            textTo.Billboard = textFrom.Billboard;
            textTo.Colour = textFrom.Colour;
            textTo.Font = textFrom.Font;
            textTo.Italic = textFrom.Italic;
            textTo.Opacity = textFrom.Opacity;
            textTo.Size = textFrom.Size;
            textTo.Underline = textFrom.Underline;
            textTo.Value = textFrom.Value;
            textTo.Visible = textFrom.Visible;
            _Copy((IPositionalElement)textFrom, (IPositionalElement)textTo);
        }

        /// <summary>
        /// Copies Enabled and Source.
        /// </summary>
        private static void _Copy(Shader shaderFrom, Shader shaderTo)
        {
            shaderTo.Enabled = shaderFrom.Enabled;
            shaderTo.Source = shaderFrom.Source;
        }

        /// <summary>
        /// Copies Payload and Source.
        /// </summary>
        private static void _Copy(Script scriptFrom, Script scriptTo)
        {
            scriptTo.Payload = scriptFrom.Payload;
            scriptTo.Source = scriptFrom.Source;
        }

        /// <summary>
        /// Copies Complexity and Type, then the visible values, which include Position and
        /// Rotation.
        /// </summary>
        private static void _Copy(Primitive primitiveFrom, Primitive primitiveTo)
        {
            primitiveTo.Complexity = primitiveFrom.Complexity;
            primitiveTo.Type = primitiveFrom.Type;
            _Copy((IVisibleElement)primitiveFrom, (IVisibleElement)primitiveTo);
        }

        /// <summary>
        /// Copies Type, then Position and Rotation.
        /// </summary>
        private static void _Copy(Portal portalFrom, Portal portalTo)
        {
            portalTo.Type = portalFrom.Type;
            _Copy((IPositionalElement)portalFrom, (IPositionalElement)portalTo);
        }

        /// <summary>
        /// Copies Enabled and Source.
        /// </summary>
        private static void _Copy(Scene.Controls.Plugin pluginFrom, Scene.Controls.Plugin pluginTo)
        {
            pluginTo.Enabled = pluginFrom.Enabled;
            pluginTo.Source = pluginFrom.Source;
        }



        /// <summary>
        /// Of the type-level overloads, this one alone calls the IMaterialAppliable helper. It runs
        /// after the visible values, so each of the model's material groups is copied too.
        /// </summary>
        private static void _Copy(Model modelFrom, Model modelTo)
        {
            modelTo.LoopAnimation = modelFrom.LoopAnimation;
            modelTo.Animation = modelFrom.Animation;
            modelTo.Source = modelFrom.Source;
            _Copy((IVisibleElement)modelFrom, (IVisibleElement)modelTo);
            _Copy((IMaterialAppliable)modelFrom, (IMaterialAppliable)modelTo);
        }

        /// <summary>
        /// Copies twelve light values, then Position and Rotation.
        /// </summary>
        private static void _Copy(Light lightFrom, Light lightTo)
        {
            lightTo.CastShadows = lightFrom.CastShadows;
            lightTo.ConstantAttenuation = lightFrom.ConstantAttenuation;
            lightTo.Diffuse = lightFrom.Diffuse;
            lightTo.Enabled = lightFrom.Enabled;
            lightTo.Falloff = lightFrom.Falloff;
            lightTo.InnerCone = lightFrom.InnerCone;
            lightTo.LinearAttenuation = lightFrom.LinearAttenuation;
            lightTo.OuterCone = lightFrom.OuterCone;
            lightTo.QuadraticAttenuation = lightFrom.QuadraticAttenuation;
            lightTo.Range = lightFrom.Range;
            lightTo.Specular = lightFrom.Specular;
            lightTo.Type = lightFrom.Type;
            _Copy((IPositionalElement)lightFrom, (IPositionalElement)lightTo);
        }

        /// <summary>
        /// Copies the chase damping, offsets, mass, stiffness and target, plus Enabled and FOV,
        /// then Position and Rotation.
        /// </summary>
        private static void _Copy(Camera cameraFrom, Camera cameraTo)
        {
            cameraTo.ChaseDamping = cameraFrom.ChaseDamping;
            cameraTo.ChaseLookAtOffset = cameraFrom.ChaseLookAtOffset;
            cameraTo.ChaseMass = cameraFrom.ChaseMass;
            cameraTo.ChasePositionOffset = cameraFrom.ChasePositionOffset;
            cameraTo.ChaseStiffness = cameraFrom.ChaseStiffness;
            cameraTo.ChaseTarget = cameraFrom.ChaseTarget;
            cameraTo.Enabled = cameraFrom.Enabled;
            cameraTo.FOV = cameraFrom.FOV;
            _Copy((IPositionalElement)cameraFrom, (IPositionalElement)cameraTo);
        }

        /// <summary>
        /// Shared by the Sound, Text, Portal, Light and Camera overloads.
        /// </summary>
        private static void _Copy(IPositionalElement copyFrom, IPositionalElement copyTo)
        {
            copyTo.Position = copyFrom.Position;
            copyTo.Rotation = copyFrom.Rotation;
        }
        
        /// <summary>
        /// Shared by the Web, Primitive and Model overloads. It sets Position and Rotation itself,
        /// so those overloads make no separate positional call.
        /// </summary>
        private static void _Copy(IVisibleElement copyFrom, IVisibleElement copyTo)
        {
            copyTo.CastShadows = copyFrom.CastShadows;
            copyTo.Pivot = copyFrom.Pivot;
            copyTo.Size = copyFrom.Size;
            copyTo.Visible = copyFrom.Visible;
            copyTo.Position = copyFrom.Position;
            copyTo.Rotation = copyFrom.Rotation;
        }

        /// <summary>
        /// Walks every group key of the source, making sure the target has a group with that key.
        /// It then rebuilds each part the source group holds and adds the copy to the target group.
        /// </summary>
        private static void _Copy(IMaterialAppliable copyFrom, IMaterialAppliable copyTo)
        { 
            foreach (int key in copyFrom.MaterialGroups.Keys)
            {
                // A group missing on the target is created with the same Id, so the indexer on the
                // next lines finds it on both sides. Example: the source has groups -1 and 2, the
                // target only -1. Group 2 is created here and then filled.
                if (!copyTo.MaterialGroups.ContainsKey(key))
                    copyTo.Add(new MaterialGroup { Id = key });
                MaterialGroup groupFrom = copyFrom.MaterialGroups[key];
                MaterialGroup groupTo = copyTo.MaterialGroups[key];

                // Each part is rebuilt as a new object rather than moved, so the source group
                // keeps its own Material, Texture, Shader and Video. A part that is null on the
                // source leaves the target's part as it was.
                if (groupFrom.Material != null)
                {
                    Material mat = new Material();
                    _Copy(groupFrom.Material, mat);
                    groupTo.Add(mat);
                    
                }

                if (groupFrom.Texture != null)
                {
                    Texture tex = new Texture()
                    {
                        Source = groupFrom.Texture.Source,
                        TileU = groupFrom.Texture.TileU,
                        TileV = groupFrom.Texture.TileV,
                        Type = groupFrom.Texture.Type,
                    };
                    groupTo.Add(tex);
                    
                }

                if (groupFrom.Shader != null)
                {
                    Shader shad = new Shader()
                    {
                        Enabled = groupFrom.Shader.Enabled,
                        Source = groupFrom.Shader.Source
                    };
                    groupTo.Add(shad);
                    
                }

                if (groupFrom.Video != null)
                {
                    Video video = new Video()
                    {
                        Enabled = groupFrom.Video.Enabled,
                        Loop = groupFrom.Video.Loop,
                        Seek = groupFrom.Video.Seek,
                        Source = groupFrom.Video.Source,
                        Stream = groupFrom.Video.Stream,
                        Volume = groupFrom.Video.Volume
                    };
                    groupTo.Add(video);
                    
                }
            }
        }

        /// <summary>
        /// Merges one collection's children into another in three passes. First, clone in children
        /// the target lacks. Second, copy values child by child. Third, drop target children whose
        /// names the source does not have. A source with no child elements returns here, so nothing
        /// is added to or removed from the target in that case.
        /// </summary>
        public static void Copy(ImmlElementCollection elementToCopyFrom, ImmlElementCollection elementToCopyTo)
        {
            if (!elementToCopyFrom.HasChildElements)
            {
                return;
            }

            foreach (ImmlElement child in elementToCopyFrom.Elements)
            {
                // _IsAddValid decides what "lacking" means for each kind: a group Id, an unset
                // Network or Physics, a define key, or otherwise an element name.
                if (_IsAddValid(child, elementToCopyTo))
                {
                    // A clone is added, not the source child, so this pass shares no child objects
                    // between the two trees.
                    ImmlElement toAdd = Clone(child);
                    elementToCopyTo.Add(toAdd);
                }
            }

            // This pass also reaches named children that the first pass just cloned in. Each is
            // found by name below and copied onto once more.
            foreach (ImmlElement e in elementToCopyFrom.Elements)
            {
                if (e is MaterialGroup)
                {
                    // Copies every group of this child's parent, so with several MaterialGroup
                    // children the whole set is copied once per group.
                    _Copy(e.Parent as IMaterialAppliable, elementToCopyTo as IMaterialAppliable);
                }
                else if (e is Material)
                {
                    // The target is expected to be a MaterialGroup that already has a Material;
                    // the values go into that existing Material.
                    _Copy(e as Material, (elementToCopyTo as MaterialGroup).Material);
                }
                else if (e is Network)
                {
                    // Values go into the target's existing Network. When the target had no
                    // Network, the first pass cloned one in.
                    _Copy(e as Network, (elementToCopyTo as INetworkable).Network);
                }
                else if (e is Physics)
                {
                    _Copy(e as Physics, (elementToCopyTo as IPhysicsAppliable).Physics);
                }
                else if (e is Define)
                {
                    // Defines are stored by key, so a source key overwrites the target's value for
                    // that key and leaves other keys alone.
                    Define d = e as Define;
                    (elementToCopyTo as IDefineStore).Defines[d.Key] = d.Value;
                }
                else
                {
                    // Other children are matched by name. A match is copied onto recursively
                    // through Copy(ImmlElement, ImmlElement), which throws if the two map to
                    // different ElementTypes.
                    if (elementToCopyTo.ContainsName(e.Name))
                    {
                        ImmlElement same = elementToCopyTo.GetElementByName(e.Name);
                        Copy(e, same);
                    }
                    else
                    {
                        // With no match, the source child object itself is added, not a clone.
                        elementToCopyTo.Add(e);
                    }
                }
            }

            // remove elements not present in the source
            {

                // Candidates are gathered first and removed in a second loop, so Elements is not
                // changed during its own enumeration.
                List<ImmlElement> toRemoveLater = new List<ImmlElement>();

                foreach (ImmlElement child in elementToCopyTo.Elements)
                {
                    // Network, Physics, Material, Shader and Video children are kept whatever
                    // their names. Any other child stays only if the source has a child of the
                    // same name.
                    if (!(child is Network ||child is Physics || child is Material ||
                    child is Shader || child is Video || elementToCopyFrom.ContainsName(child.Name)))
                    {
                        toRemoveLater.Add(child);
                    }
                }

                foreach (ImmlElement child in toRemoveLater)
                {
                    // Removal goes by ID, so a child's ID must identify it within the target.
                    elementToCopyTo.Remove(child.ID);
                }
            }
        }

        /// <summary>
        /// Tells the collection Copy's first pass whether to clone a child into the target. The
        /// target is cast to the interface that matches the child's kind (IMaterialAppliable,
        /// INetworkable, IPhysicsAppliable or IDefineStore) and is expected to implement it.
        /// </summary>
        private static bool _IsAddValid(ImmlElement childToAdd, ImmlElementCollection elementToCopyTo)
        {
            bool isValid = true;
            if (childToAdd is MaterialGroup)
            {
                if ((elementToCopyTo as IMaterialAppliable).MaterialGroups.ContainsKey((childToAdd as MaterialGroup).Id))
                    isValid = false;
            }
            else if (childToAdd is Network)
            {
                // A Network or Physics is added only when the target has none at all; an existing
                // one is updated by the second pass instead.
                isValid = (elementToCopyTo as INetworkable).Network == null;
            }
            else if (childToAdd is Physics)
            {
                isValid =(elementToCopyTo as IPhysicsAppliable).Physics == null;
            }
            else if (childToAdd is Define)
            {
                if ((elementToCopyTo as IDefineStore).Defines.ContainsKey((childToAdd as Define).Key))
                    isValid = false;  
            }
            else
            {
                // Example: a child named "lamp" is added only when the target has no child named
                // "lamp". A duplicate name therefore never gets cloned in.
                isValid = !elementToCopyTo.ContainsName(childToAdd.Name);
            }
            return isValid;
        }
        #endregion Clone

        #region Create

        /// <summary>
        /// Creates an ImmlElement by string, usually classname,
        /// and applies defaults to defaultable fields
        /// </summary>
        /// <param name="elementClassName">classname that will be created</param>
        /// <returns></returns>
        public static ImmlElement CreateElement(string elementClassName)
        {
            // These two names return straight away, before the reflection lookup and before the
            // default steps below, so neither result gets defaults applied here.
            if (elementClassName == "Widget")
                return new Scene.Controls.Widget();

            if (elementClassName == typeof(Network).Name)
                return new Network();

            ImmlElement newIe = null;

            try
            {
                // The class is looked up first in the executing assembly. When Util.ContainsObject
                // does not report it there, the lookup moves to the assembly that defines
                // BindableObject.
                string assemblyName = Assembly.GetExecutingAssembly().FullName;
                if (Util.ContainsObject(elementClassName, assemblyName))
                {
                    newIe = (ImmlElement)Util.CreateObject(elementClassName, assemblyName);
                }
                else
                {
                    newIe = (ImmlElement)Util.CreateObject(elementClassName, Assembly.GetAssembly(typeof(BindableObject)).FullName);
                }
            }
            catch {}

            // Any exception from the lookup or the cast is caught above and leaves newIe null.
            // Since null is never an instance of any type, none of these steps run and null is
            // returned. For a created element, each step fills only a part that is still null or
            // missing.
            if (newIe is IMaterialAppliable) ApplyDefaultMaterials(newIe as IMaterialAppliable);
            if (newIe is IPhysicsAppliable) ApplyDefaultPhysics(newIe as IPhysicsAppliable);
            if (newIe is INetworkable) ApplyDefaultNetwork(newIe as INetworkable);

            return newIe;
        }


        /// <summary>
        /// Creates an ImmlElement by string, usually classname, wihout any specific defaults
        /// does not apply defaults to defaultable fields
        /// </summary>
        /// <param name="elementClassName">classname that will be created</param>
        /// <returns></returns>
        public static ImmlElement _CreateElementEmpty(string elementClassName)
        {
            // Uses the same lookup as CreateElement but applies no defaults and has no Network
            // shortcut, so "Network" also goes through reflection. Clone(ImmlElement) calls it
            // with the runtime class name and then applies the defaults itself.
            if (elementClassName == "Widget")
                return new Scene.Controls.Widget();

            ImmlElement newIe = null;

            try
            {
                string assemblyName = Assembly.GetExecutingAssembly().FullName;
                if (Util.ContainsObject(elementClassName, assemblyName))
                {
                    newIe = (ImmlElement)Util.CreateObject(elementClassName, assemblyName);
                }
                else
                {
                    newIe = (ImmlElement)Util.CreateObject(elementClassName, Assembly.GetAssembly(typeof(BindableObject)).FullName);
                }
            }
            catch { }

            
            // Null when the class can't be found or created, because exceptions in the lookup are
            // caught above.
            return newIe;
        }


        /// <summary>
        /// Creates a <see cref="Model"/> elment with default settings applied.
        /// </summary>
        /// <returns>A <see cref="Model"/> elment with default settings applied.</returns>
        public static Model CreateModel()
        {
            // Gets all three defaults: material group -1, a disabled Network and a disabled
            // Physics.
            Model m = new Model();
            ApplyDefaultMaterials(m);
            ApplyDefaultNetwork(m);
            ApplyDefaultPhysics(m);

            return m;
        }

        /// <summary>
        /// Creates a <see cref="Sound"/> elment with default settings applied.
        /// </summary>
        /// <returns>A <see cref="Sound"/> elment with default settings applied.</returns>
        public static Sound CreateSound()
        {
            // Gets only the disabled Network default; no material or physics default is applied
            // here.
            Sound s = new Sound();
            ApplyDefaultNetwork(s);
            return s;
        }

        /// <summary>
        /// Creates a <see cref="Shader"/> elment with default settings applied.
        /// </summary>
        /// <returns>A <see cref="Shader"/> elment with default settings applied.</returns>
        public static ImmlElement CreateShader()
        {
            // Declared to return ImmlElement, so callers need a cast to reach Shader members.
            return new Shader();
        }


        /// <summary>
        /// Creates a <see cref="Web"/> elment with default settings applied.
        /// </summary>
        /// <returns>A <see cref="Web"/> elment with default settings applied.</returns>
        public static Web CreateWeb()
        {
            // Gets all three defaults, which also gives the Web the Physics object that _Copy(Web)
            // writes into.
            Web w = new Web();
            ApplyDefaultMaterials(w);
            ApplyDefaultNetwork(w);
            ApplyDefaultPhysics(w);

            return w;
        }

        /// <summary>
        /// Creates a <see cref="Script"/> elment with default settings applied.
        /// </summary>
        /// <returns>A <see cref="Script"/> elment with default settings applied.</returns>
        public static Script CreateScript()
        {
            // Returned with no defaults applied.
            return new Script();
        } 


        /// <summary>
        /// Creates a <see cref="Light"/> elment with default settings applied.
        /// </summary>
        /// <returns>A <see cref="Light"/> elment with default settings applied.</returns>
        public static Light CreateLight()
        {
            // Gets only the disabled Network default.
            Light l = new Light();

            ApplyDefaultNetwork(l);
            return l;
        }

        /// <summary>
        /// Creates a <see cref="Camera"/> elment with default settings applied.
        /// </summary>
        /// <returns>A <see cref="Camera"/> elment with default settings applied.</returns>
        public static Camera CreateCamera()
        {
            // Gets only the disabled Network default.
            Camera c = new Camera();
            ApplyDefaultNetwork(c);
            return c;
        }

        /// <summary>
        /// Creates a <see cref="Video"/> elment with default settings applied.
        /// </summary>
        /// <returns>A <see cref="Video"/> elment with default settings applied.</returns>
        public static Video CreateVideo()
        {
            // Returned with no defaults applied.
            return new Video();
        }
        
        /// <summary>
        /// Creates a <see cref="Background"/> elment with default settings applied.
        /// </summary>
        /// <returns>A <see cref="Background"/> elment with default settings applied.</returns>
        public static Background CreateBackground()
        {
            return new Background();
        }


        public static Style CreateStyle()
        {
            // Returned as constructed, with nothing added.
            return new Style();
        }

        public static Material CreateMaterial()
        {
            // A plain Material. ApplyDefaultMaterials puts Material.Default into group -1 rather
            // than a Material from here.
            return new Material();
        }

        public static Texture CreateTexture()
        {
            // Returned as constructed, with nothing added.
            return new Texture();
        }

        

        


        /// <summary>
        /// Creates an interaction <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="Interaction"/></returns>
        public static Interaction CreateInteraction()
        {
            return new Interaction();
        }

        /// <summary>
        /// Creates a material group <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="MaterialGroup"/></returns>
        public static MaterialGroup CreateMaterialGroup()
        {
            // The Id is left as the constructor sets it. The copy helpers instead set Id
            // explicitly on each group they create.
            return new MaterialGroup();
        }

        /// <summary>
        /// Creates a physics <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="Physics"/></returns>
        public static Physics CreatePhysics()
        {
            return new Physics();
        }

        /// <summary>
        /// Creates an effect <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>An <see cref="Effect"/></returns>
        public static Effect CreateEffect()
        {
            return new Effect();
        }

        /// <summary>
        /// Creates a portal <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="Portal"/></returns>
        public static Portal CreatePortal()
        {
            // Gets only the disabled Network default.
            Portal p = new Portal();
            ApplyDefaultNetwork(p);
            return p;
        }

        /// <summary>
        /// Creates a trigger <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="Trigger"/></returns>
        public static Trigger CreateTrigger()
        {
            return new Trigger();
        }

        /// <summary>
        /// Creates a repeater <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="Repeater"/></returns>
        public static Repeater CreateRepeater()
        {
            return new Repeater();
        }

        /// <summary>
        /// Creates a stack <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="Stack"/></returns>
        public static Stack CreateStack()
        {
            return new Stack();
        }

        /// <summary>
        /// Creates a define <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="Define"/></returns>
        public static Define CreateDefine()
        {
            return new Define();
        }


        /// <summary>
        /// Creates a dock <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="Dock"/></returns>
        public static Dock CreateDock()
        {
            // Gets only the disabled Network default.
            Dock d = new Dock();
            ApplyDefaultNetwork(d);

            return d;
        }

        /// <summary>
        /// Creates a network <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="Network"/></returns>
        public static Network CreateNetwork()
        {
            return new Network();
        }

        /// <summary>
        /// Creates a network filter <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="NetworkFilter"/></returns>
        public static NetworkFilter CreateNetworkFilter()
        {
            return new NetworkFilter();
        }

        /// <summary>
        /// Creates a timeline <see cref="ImmlElement"/> 
        /// </summary>  
        /// <returns>A <see cref="Timeline"/></returns>
        public static Timeline CreateTimeline()
        {
            // Gets only the disabled Network default.
            Timeline t = new Timeline() { };
            ApplyDefaultNetwork(t);

            return t;
        }

        /// <summary>
        /// Creates a propertyevent <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="PropertyEvent"/></returns>
        public static PropertyEvent CreatePropertyEvent()
        {
            return new PropertyEvent();
        }

        /// <summary>
        /// Creates an executeevent <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="ExecuteEvent"/></returns>
        public static ExecuteEvent CreateExecuteEvent()
        {
            return new ExecuteEvent();
        }

        /// <summary>
        /// Creates a keyframeevent <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="KeyframeEvent"/></returns>
        public static KeyframeEvent CreateKeyframeEvent()
        {
            return new KeyframeEvent();
        }

        /// <summary>
        /// Creates a condition <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="Condition"/></returns>
        public static Condition CreateCondition()
        {
            return new Condition();
        }

        /// <summary>
        /// Creates a parameter <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="Parameter"/></returns>
        public static Parameter CreateParameter()
        {
            return new Parameter();
        }

        /// <summary>
        /// Creates a primitive <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="Primitive"/></returns>
        public static Primitive CreatePrimitive()
        {
            // Gets all three defaults, in the order network, materials, physics. Each step is
            // independent of the others.
            Primitive p = new Primitive();
            ApplyDefaultNetwork(p);
            ApplyDefaultMaterials(p);
            ApplyDefaultPhysics(p);

            return p;
        }

        /// <summary>
        /// Creates a text <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="Text"/></returns>
        public static Text CreateText()
        {
            // Gets only the disabled Network default.
            Text t = new Text();
            ApplyDefaultNetwork(t);

            return t;
        }

        /// <summary>
        /// Creates a plugin <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="Plugin"/></returns>
        public static Scene.Controls.Plugin CreatePlugin()
        {
            return new Scene.Controls.Plugin();
        }

        /// <summary>
        /// Creates a widget <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="Widget"/></returns>
        public static Scene.Controls.Widget CreateWidget()
        {
            return new Scene.Controls.Widget();
        }

        /// <summary>
        /// Creates an immlelement <see cref="ImmlElement"/>
        /// </summary>
        /// <returns>A <see cref="ImmlElement"/></returns>
        public static ImmlElement CreateImmlElement()
        {
            return new ImmlElement();
        }


        /// <summary>
        /// Creates a <see cref="ImmlDocument"/>
        /// </summary>
        /// <returns>A <see cref="ImmlDocument"/></returns>
        public static ImmlDocument CreateDocument()
        {
            return new ImmlDocument();
        }
        #endregion
        #region Clone
        public static Shader Clone(Shader shader)
        {
            // Unlike Clone(ImmlElement), this keeps the original's ID and Parent, takes the same
            // Parameters and Item values, and does not go through Copy.
            return new Shader() { 
                Source = shader.Source,
                Item = shader.Item,
                Parameters = shader.Parameters,
                Parent = shader.Parent,
                Enabled = shader.Enabled,
                Name = shader.Name,
                ID = shader.ID
            };
        }

        public static Video Clone(Video video)
        {
            // Like Clone(Shader), this keeps the original's ID and Parent and does not go through
            // Copy.
            return new Video()
            {
                Source = video.Source,
                Item = video.Item,
                Parent = video.Parent,
                Enabled = video.Enabled,
                Name = video.Name,
                ID = video.ID
                
            };
        }
        #endregion
        /// <summary>
        /// This decides whether a property value equals its format default, so that ImmlWriter can
        /// leave the value out. Checks by value type come before checks by name. A Vector3 counts as
        /// default when it is zero, except for a property named "Value". A RenderMode is default
        /// when it equals RenderMode.Fill, and a BoundingType when it equals Box.
        /// </summary>
        internal static bool IsDefaultValue(string propertyName, object propertyValue, ImmlElement element)
        {
            // Value-type checks come before name checks. Any Vector3 except one named "Value" is
            // default only at zero: a Vector3 at (0,0,0) gives true, at (0,1,0) false. A Vector3
            // named "Value" goes on to the switch, which has no "Value" case, and ends up false.
            if (propertyValue is Vector3 && propertyName != "Value")
            {
                return (Vector3)propertyValue == Vector3.Zero;
            }
            else if (propertyValue is RenderMode)
            {
                return (RenderMode)propertyValue == RenderMode.Fill;
            }
            else if (propertyValue is BoundingType)
            {
                return (BoundingType)propertyValue == BoundingType.Box;
            }
            // Each listed name returns from inside the switch, so its rule is final. For example,
            // Opacity 0.5f returns false here and never reaches the zero check below. The casts
            // expect each name to carry the type its rule implies.
            switch ( propertyName)
            {
                
                case "Opacity": return (float)propertyValue == 1f;
                case "Power": return (float)propertyValue == 1f;
                case "Visible": return (bool)propertyValue == true;
                // For a Light the default is true, so the value itself is the answer. For any
                // other element the default is false.
                case "CastShadows": if (element is Light) return (bool)propertyValue; return (bool)propertyValue == false;
                case "Volume": return (float)propertyValue == .5f;
                case "Pitch": return (float)propertyValue == 1f;
                case "Loop": return (bool)propertyValue == false;
                case "OuterCone": return (float)propertyValue == 100f;
                case "InnerCone": return (float)propertyValue == 1f;
                case "Spatial": return (bool)propertyValue == true;
                // Type is default for PortalType.Spawn or LightType.Directional. Any other Type
                // value breaks out to the float check, which a non-float value fails, giving
                // false.
                case "Type":
                    if (propertyValue is PortalType && (PortalType)propertyValue == PortalType.Spawn)
                        return true;
                    if (propertyValue is LightType && (LightType)propertyValue == LightType.Directional)
                        return true;
                    break;
                case "PhysicsSpeed": return (float)propertyValue == 1f;
                case "SoundSpeed": return (float)propertyValue == 1f;
                case "AnimationSpeed": return (float)propertyValue == 1f;
                // Compared with an RGB built from the hex string, through Equals.
                case "GlobalIllumination": return ((RGB)propertyValue).Equals(new RGB("#4c4c4c"));
                case "AlphaThreshold": return (float)propertyValue == .5f;
                // An empty property name is always treated as default.
                case "": return true;
            }

            // Fallback for names not returned above: any float at 0 counts as default. Example: an
            // unlisted float property at 0f gives true, at 2f false.
            if (propertyName != "Volume" && propertyValue is float && (float)propertyValue == 0)
            {
                return true;
            }

            return false;
        }

        internal static ImmlElement CreateTextbox()
        {
            // Returned typed as ImmlElement, with no defaults applied.
            return new TextBox();
        }

        /// <summary>
        /// Clone the given ImmlElement
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static ImmlElement Clone(ImmlElement element)
        {

            // The new element is made by runtime class name, so a subclass is cloned as that
            // subclass when reflection finds it by that name. If creation fails, newElement is
            // null and Copy below throws.
            ImmlElement newElement = _CreateElementEmpty(element.GetType().Name);

            // Defaults go in before Copy. Because the default Network is already set, _IsAddValid
            // refuses to clone in the source's Network child; the collection Copy's second pass
            // copies its Enabled and Owner into the default one instead.
            if (newElement is IMaterialAppliable) ApplyDefaultMaterials(newElement as IMaterialAppliable);
            if (newElement is IPhysicsAppliable) ApplyDefaultPhysics(newElement as IPhysicsAppliable);
            if (newElement is INetworkable) ApplyDefaultNetwork(newElement as INetworkable);

            
            // Copy sets Name but never ID, so the clone's ID is whatever its constructor gave it,
            // unlike Clone(Camera), Clone(Shader) and Clone(Video).
            Copy(element, newElement);
            return newElement;
        }
    }
}
