using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Vallerel;
using Imml.Scene.Controls.Base;
using MelleVex.Data;
using MelleVex.Data.EventArg;
using MelleVex.Data.Collections;
using MelleVex.Common;
using SlimDX;
using MelleVex.Imml.Logging;
using MelleVex.Common.IO;

namespace MelleVex.Imml.Scene.Controls
{
    public class Model : global::Imml.Scene.Controls.Model, IParkObject, INetworkable, IImmlConvertible, ITriggerable, ITimelineExecutable, IPhysicsAppliable, IVisibleElement, IPositionalElement, ITransformable, IMaterialAppliable, IRuntimeReferencable, IVallerelDescribable, IDownloadable, ISelectable, IDefineStore, IImmlElementCollection
    {
        /// <summary>
        /// Guards the Physics setter: false means an outside caller is assigning, so the value is
        /// routed through Add; true means _LoadPhysics is storing the element directly.
        /// </summary>
        bool _IsInternalPhysicsSet = false; // NOTE : Dodgy, but will do will for now.

        Physics _Physics = null;

        IParkEngine _ParkEngine;

        /// <summary>
        /// Reads through _Physics without a null check, so this throws until a Physics element has
        /// been added.
        /// </summary>
        public bool IsCentreDefault
        {
            get
            {
                return _Physics.IsCentreDefault;
            }
        }
        
        /// <summary>
        /// This will check the element AST for a
        /// physics element.
        /// </summary>
        public Physics Physics
        {
            get
            {
                return _Physics;
            }
            set
            {
                // An outside assignment is added as a child element so that
                // Model_ElementCollectionChanged runs _LoadPhysics, which removes any older
                // Physics and calls back in here with the flag set.
                if (!this._IsInternalPhysicsSet)
                {
                    // NOTE : Dodgey again, but see above.
                    base.Add(value);  
                }
                else
                {
                    // Unhooks the previous physics object so it stops raising "Physics" changes on
                    // this model after it has been replaced.
                    if (_Physics != null)
                    {
                        _Physics.PropertyChanged -= new PropertyChangedEventHandler(_Physics_PropertyChanged);
                    }

                    _Physics = value;

                    _Physics.PropertyChanged += new PropertyChangedEventHandler(_Physics_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// This event handler will take the incomming property change notifications
        /// it receives from its physics object and pass the notification on up the 
        /// inheritance hierarchy.
        /// </summary>
        /// <param name="sender">Sender element.</param>
        /// <param name="e">Property changed event arguments.</param>
        void _Physics_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change inside the physics element is reported as a change to the whole "Physics"
            // property.
            base.RaisePropertyChanged("Physics");
        }

        /// <summary>
        /// This dictionary holds the models various material groups, keyed by group id.
        /// </summary>
        public ThreadSafeDictionary<int, MaterialGroup> MaterialGroups
        {
            get;
            set;
        }

        /// <summary>
        /// This proeprty provides convenient access to the internal material data.
        /// </summary>
        public Material Material
        {
            get
            {
                // Group id -1 holds the model-wide material; this throws if no group with id -1
                // has been loaded.
                return MaterialGroups[-1].Material;
            }
        }

        /// <summary>
        /// This proeprty provides convenient access to the internal shader data.
        /// </summary>
        public Shader Shader
        {
            get
            {
                return MaterialGroups[-1].Shader;
            }
        }

        /// <summary>
        /// This proeprty provides convenient access to the internal texture data.
        /// </summary>
        public Texture Texture
        {
            get
            {
                return MaterialGroups[-1].Texture;
            }
        }

        /// <summary>
        /// This proeprty provides convenient access to the internal video data.
        /// </summary>
        public Video Video
        {
            get
            {
                return MaterialGroups[-1].Video;
            }
        }

        /// <summary>
        /// This property sets the object's Rotation.
        /// </summary>
        public override Vector3 Rotation
        {
            get
            {
                return base.Rotation;
            }
            set
            {
                // Angles are normalised before storing, so the getter can return a different value
                // from the one assigned.
                value = Util.UnifyAngle(value);

                base.Rotation = value;
            }
        }

        public bool IsAnimationPlaying { get; private set; }

        ThreadSafeDictionary<string, Animation> _Animations = new ThreadSafeDictionary<string, Animation>();
        Animation _SelectedAnimation = null;

        /// <summary>
        /// This property sets the animation & plays the animation if the model has been loaded.
        /// </summary>
        public override string Animation
        {
            get
            {
                return _Animation;
            }
            set
            {
                // Returning early on an unchanged name avoids a loop with
                // PlayBlendedAnimation(string, bool), which sets this property again.
                if (_Animation == value)
                    return;

                string oldValue = _Animation;

                _Animation = value;

                // Before Load the name is only recorded and announced; Load selects it once the
                // render engine has reported the model's animations.
                if(!_IsLoaded)
                {
                    base.RaisePropertyChanged("Animation", oldValue, _Animation);
                    return;
                }

                if (string.IsNullOrEmpty(_Animation))
                {
                    // A null or empty name stops playback, and the AnimationFinished handler uses
                    // this to clear the name.
                    StopAnimation();
                }
                else if (_Animations.ContainsKey(value))
                {
                    _SelectedAnimation = _Animations[value];
                    PlayBlendedAnimation();
                }
                else
                {
                    // An unknown name is logged and no change is raised, although _Animation
                    // already holds the new name.
                    ImmlLogger.Log(new ImmlMessage(Name, ElementType.Model, ImmlMessageCategory.Error, "The requested animation '" + value + "' does not exist in this model"));
                    return;
                }

                base.RaisePropertyChanged("Animation", oldValue, _Animation);
            }
        }

        public Model()
        {
            Triggers = new ThreadSafeDictionary<EventType, ThreadSafeList<Trigger>>();

            MaterialGroups = new ThreadSafeDictionary<int, MaterialGroup>();

            Visible = true;

            // Child Physics, MaterialGroup, Trigger, Network and Define elements are wired up
            // through this handler as they are added or removed.
            ElementCollectionChanged += new EventHandler<ImmlCollectionChangedEventArgs>(Model_ElementCollectionChanged);
        }

        public override void SynchronisePhysicsData()
        {
            // Only loaded, enabled and movable bodies take their pose back from the simulation.
            // This throws if Physics was never set.
            if (!_IsLoaded || !Physics.Enabled || !Physics.Movable)
                return;

            if(!_ParkEngine.RenderEngine.PhysicsSimulationEnabled)
                    return;

            // The flag is raised around the writes to Position and Rotation so that other code can
            // tell simulation updates apart from user edits.
            IsSynchronising = true;

            Position = _ParkEngine.RenderEngine.GetPhysicsBodyPosition(this);
            Rotation = _ParkEngine.RenderEngine.GetPhysicsBodyRotation(this);

            // Marks the cached world matrix for rebuild after the position and rotation change.
            _MatrixDirty = true;

            IsSynchronising = false;
        }

        public override void ApplyTransform()
        {
            // NOTE : This flag lets the whole hierarchy check whether a transform is in progress.
            this.IsTransforming = true;

            // The render engine is updated first so children transform against the parent's new
            // pose.
            _ParkEngine.RenderEngine.Update(this);

            if (!HasChildElements)
            {
                this.IsTransforming = false;
                return;
            }

            try
            {
                // Children are walked under the read lock, and the finally block releases it even
                // if a child throws. Exceptions from children are swallowed.
                _PositionalElements.AcquireReadLock();

                foreach (IPositionalElement e in _PositionalElements)
                {
                    e.ApplyTransform();
                }
            }
            catch
            {
            }
            finally
            {
                _PositionalElements.ReleaseReadLock();
            }

            this.IsTransforming = false;
        }

        /// <summary>
        /// This will ask the render engine to try to load the model.
        /// </summary>
        public override void Load()
        {
            // Load requires SetParkEngine to have been called. The animation table is replaced
            // here, and an animation name set before loading is only selected, not played.
            Animations = _ParkEngine.RenderEngine.GetAnimations(this);


            if (!string.IsNullOrEmpty(_Animation) && _Animations.ContainsKey( _Animation))
            {
                _SelectedAnimation = _Animations[_Animation];
            }

            _OriginalSize = _ParkEngine.RenderEngine.GetOriginalSize(this);

            // For now we can take it that if the size is default then we are just starting out.
            if (this.Size == Vector3.Zero)
            {
                this.Size = this._OriginalSize;
            }
            else
            {
                _UpdateScale();
            }

            // Base loading runs last so that size and animations are already in place when it
            // completes.
            base.Load();
        }
             
        public string ToImml()
        {
            return _ParkEngine.ImmlWriter.Write(this, false);
        }

        public void FromImml(string imml)
        {
            // The IMML is parsed into a fresh Model and copied onto this one, so this instance is
            // not partly overwritten if reading fails.
            Model other = new Model();

            _ParkEngine.ImmlReader.Read(imml, other);

            ImmlElementFactory.Copy((ImmlElement)other, this);
        }
        #region MEMBERS
        /// <summary>
        /// This event handler provides processing/loading of various model associated
        /// elements.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
         void Model_ElementCollectionChanged(object sender, ImmlCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case CollectionChangeAction.Add:
                    {
                        if (e.Element is Physics)
                        {
                            // Each matched branch breaks out of the switch, so only the first
                            // matching type is handled.
                            _LoadPhysics(e.Element);
                            break;
                        }
                        else if (e.Element is MaterialGroup)
                        {
                            _LoadMaterialGroup(e.Element);
                            break;
                        }
                        else if (e.Element is Trigger)
                        {
                            _LoadTrigger(e.Element);
                            break;
                        }
                        else if (e.Element is Network)
                        {
                            _LoadNetwork(e.Element as Network);
                            break;
                        }
                        else if (e.Element is Define)
                        {
                            Set((e.Element as Define).Key, (e.Element as Define).GetValue());
                            break;
                        }

                        break;
                    }
                case CollectionChangeAction.Remove:
                    {
                        if (e.Element is MaterialGroup)
                        {
                            MaterialGroup group = e.Element as MaterialGroup;
                            group.PropertyChanged -= new PropertyChangedEventHandler(mGroup_PropertyChanged);

                            MaterialGroups.Remove(group.Id);
                        }
                        else if (e.Element is Trigger)
                        {
                            Trigger trigger = e.Element as Trigger;

                            // Throws if no list exists for the trigger's event. An empty list is
                            // dropped so the key no longer counts as having triggers.
                            Triggers[trigger.Event].Remove(trigger);

                            if (Triggers[trigger.Event].Count == 0)
                                Triggers.Remove(trigger.Event);
                        }
                        else if (e.Element is Network)
                        {
                            // The network is reset only when the removed element is the current
                            // one; removing an older duplicate leaves it in place.
                            if (Network == e.Element)
                            {
                                _Network = new Network();
                            }
                        }
                        break;
                    }
                case CollectionChangeAction.Refresh:
                    {
                        // A refresh rebuilds state from scratch. Physics is not reset here and
                        // keeps its last value.
                        MaterialGroups.Clear();
                        Triggers.Clear();
                        _Network = new Network();
                        break;

                    }
            }
        }


        /// <summary>
        /// This method will load network configuration data into the model's
        /// network property.
        /// </summary>
        /// <param name="networkData">Origional network data.</param>
        void _LoadNetwork(Network networkData)
        {
            // Older Network children are collected first and removed afterwards, because removing
            // them during the loop would change Elements while it is enumerated.
            List<ImmlElement> removals = new List<ImmlElement>();

            foreach (ImmlElement e in Elements)
            {
                if (e is Network && e.ID != networkData.ID)
                    removals.Add(e);
            }

            foreach (ImmlElement e in removals)
            {
                this.Remove(e.ID);
            }

            // With the flag set, the Network setter stores the value directly instead of calling
            // Add again, which would recurse.
            _IsInternalNetworkDataSet = true;
            Network = networkData;
            _IsInternalNetworkDataSet = false;
        }

       /// <summary>
        /// This method will load the trigger data into the model's events.
        /// </summary>
        /// <param name="element">Trigger data.</param>
        void _LoadTrigger(ImmlElement element)
        {
            Trigger trigger = element as Trigger;

            // Creates the per-event list on first use, so triggers for one event share a single
            // list.
            if (!Triggers.ContainsKey(trigger.Event))
                Triggers.Add(trigger.Event, new ThreadSafeList<Trigger>());
            
            // Log a warning if a physics trigger is being set but physics is not enabled.
            if (trigger.Enabled && (trigger.Event == EventType.PhysicsDetection) && Physics != null && (!Physics.Enabled))
            {
                ImmlLogger.Log(new ImmlMessage(Name, ElementType.Model, ImmlMessageCategory.Warning, "Trigger for event '" + EventType.PhysicsDetection.ToString() + "' will not execute unless the associated element has physics enabled"));
            }

            // Add to respective event handler.
            Triggers[trigger.Event].Add(trigger);

        }

        /// <summary>
        /// This method will process detected duplicate elements;
        /// </summary>
        /// <param name="newElement">New element.</param>
        /// <returns>A list of old element references.</returns>
        List<string> _ProcessIds(ImmlElement newElement)
        {
            List<string> refs = new List<string>();

            foreach (ImmlElement element in Elements)
            {
                // Collects IDs of other elements of exactly the same runtime type; subclasses do
                // not count as matches.
                if (element.GetType() == newElement.GetType() && element != newElement)
                {
                    refs.Add(element.ID);
                }
            }

            return refs;
        }

        /// <summary>
        /// This method will load material data into the internal model material.
        /// </summary>
        /// <param name="element">Material data.</param>
        void _LoadMaterialGroup(ImmlElement element)
        {
            try
            {
                MaterialGroup group = element as MaterialGroup;
                group.PropertyChanged += new PropertyChangedEventHandler(mGroup_PropertyChanged);

                // NOTE : Load textures internally.
                if (group.Texture != null)
                    group.Texture.PropertyChanged += new PropertyChangedEventHandler(Texture_PropertyChanged);

                // A second group with the same Id replaces the first.
                if (MaterialGroups.ContainsKey(group.Id))
                {
                    Remove(MaterialGroups[group.Id].ID);
                }

                // Any exception, including a non-MaterialGroup or a null element, is swallowed, so
                // a bad group is skipped silently.
                MaterialGroups.Add(group.Id, group);
            }
            catch 
            {
            }
        }

        /// <summary>
        /// This method provides processing of texture property changes.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Property changed event args.</param>
        void Texture_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "Source")
                _LoadTexture(sender as Texture);
        }

        /// <summary>
        /// This method will load a texture from file or uri.
        /// </summary>
        /// <param name="texture">Texture data.</param>
        void _LoadTexture(Texture texture)
        {
            // The texture's parent must be a MaterialGroup; the group Id tells the renderer which
            // material slot to fill.
            int materialId = (texture.Parent as MaterialGroup).Id;

            // An empty Source clears that slot on the renderer, synchronously.
            if (string.IsNullOrEmpty(texture.Source))
            {
                _ParkEngine.RenderEngine.SetTexture(null, this, materialId);
                return;
            }
            else
                texture.SetParkEngine(_ParkEngine);

            // The download and decode run on a worker thread, so SetTexture is called off the
            // caller's thread. Failures are logged, not thrown.
            ThreadFactory.QueueUserWorkItem((o) =>
            {
                try
                {
                    byte[] data = MelleVex.Common.IO.Web.PerformBinaryRequest(MelleVex.Common.IO.Web.CreateRequest(texture.Source));

                    texture.Load(data);
                    _ParkEngine.RenderEngine.SetTexture(texture, this, materialId);
                }
                catch
                {
                    ImmlLogger.Log(new ImmlMessage(Name, ElementType.Model, ImmlMessageCategory.Error, "Failed to load texture with uri: " + texture.Source));
                }
            });
        }

        /// <summary>
        /// This event handler is designed to provide notification of any property value
        /// changes at an even higher level that simple property name.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Property changed event args.</param>
        void mGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Assumes the group raises PropertyNotificationEventArgs; any other argument type
            // causes a null dereference here.
            PropertyNotificationEventArgs args = e as PropertyNotificationEventArgs;
            MaterialGroup owner = args.Owner as MaterialGroup;

            if (args.PropertyName == "Material" ||
                args.PropertyName == "Shader" ||
                args.PropertyName == "Texture")
            {
                // Re-raised with a path such as "MaterialGroups[2].Material.Diffuse", so listeners
                // can locate the changed value.
                RaisePropertyChanged("MaterialGroups", null,
                    Util.GetPropertyValue(owner, args.PropertyHierarchy), "MaterialGroups[" + owner.Id + "]." + args.PropertyHierarchy);
            }
        }
        
        /// <summary>
        /// This method will load the physics information into the internal
        /// physics element.
        /// </summary>
        /// <param name="physicsData">Physics data.</param>
        void _LoadPhysics(ImmlElement physicsData)
        {
            // Remove old assoicated physcis data.
            List<ImmlElement> removals = new List<ImmlElement>();

            foreach (ImmlElement e in Elements)
            {
                if (e is Physics && e.ID != physicsData.ID)
                    removals.Add(e);
            }

            foreach (ImmlElement e in removals)
            {
                this.Remove(e.ID);
            }

            // The flag makes the Physics setter swap the subscription instead of adding the
            // element again.
            _IsInternalPhysicsSet = true;
            Physics = physicsData as Physics;
            _IsInternalPhysicsSet = false;
        }

        #endregion

        #region HELPER METHODS
        /// <summary>
        /// This method returns a string representation of the
        /// model.
        /// </summary>
        /// <returns>String name of model.</returns>
        public override string ToString()
        {
            return Name + " {" + GetType().Name + "}";
        }
        #endregion

        /// <summary>
        /// This property returns true or false based on
        /// whether or not the current model has animations.
        /// </summary>
        public bool HasAnimation
        {
            get
            {
                return _Animations.Count > 0;
            }
        }

        /// <summary>
        /// This method provides direct access to the model's animations.
        /// </summary>
        public ThreadSafeDictionary<string, Animation> Animations
        {
            get
            {
               return _Animations; 
            }
            set
            {
                _Animations = value;
            }
        }

        /// <summary>
        /// This method requests that the model's animation be
        /// stopped.
        /// </summary>
        public void StopAnimation()
        {
            if (_SelectedAnimation != null)
            {
                // The render engine is only asked to stop when an animation has been selected, but
                // the flag is always cleared.
                _ParkEngine.RenderEngine.StopAnimation(this);
            }

            IsAnimationPlaying = false;
        }

        /// <summary>
        /// This method requests that the model's animation
        /// be played.
        /// </summary>
        public void PlayAnimation()
        {
            // Throws if Animation is null, because the dictionary lookup cannot take a null key.
            if (!_Animations.ContainsKey(Animation))
            {
                ImmlLogger.Log(new ImmlMessage(Name, ElementType.Model, ImmlMessageCategory.Error, "The requested animation '" + Animation + "' does not exist in this model"));
                return;
            }

            _SelectedAnimation = _Animations[Animation];

            _ParkEngine.RenderEngine.PlayAnimation(this, _SelectedAnimation.Name, LoopAnimation);

            IsAnimationPlaying = true;
        }

        /// <summary>
        /// This method requests that the model's animation
        /// be played blended with the currently playing animation.
        /// </summary>
        public void PlayBlendedAnimation()
        {
            // An unknown name is ignored silently here, unlike in PlayAnimation.
            if (!_Animations.ContainsKey(Animation))
            {
                return;
            }

            _SelectedAnimation = _Animations[Animation];

            _ParkEngine.RenderEngine.PlayBlendedAnimation(this, _SelectedAnimation.Name, LoopAnimation);

            IsAnimationPlaying = true;
        }

        /// <summary>
        /// This method requests that the model's animation
        /// be played blended with the currently playing animation.
        /// </summary>
        public void PlayBlendedAnimation(string animationName, bool loop)
        {
            if (!_Animations.ContainsKey(animationName))
            {
                return;
            }

            // Need this because the draw loop will try to play it again
            // and an infinite Animation changed event loop will occur.
            LoopAnimation = loop;

            _SelectedAnimation = _Animations[animationName];

            // When the model is loaded, this setter already starts the blended play, so the
            // renderer is asked twice.
            Animation = animationName;

            _ParkEngine.RenderEngine.PlayBlendedAnimation(this, _SelectedAnimation.Name, loop);

            IsAnimationPlaying = true;
        }

        /// <summary>
        /// This method requests that the model's animation
        /// be played.
        /// </summary>
        public void PlayAnimation(string animationName, bool loop)
        {
            if (!_Animations.ContainsKey(animationName))
            {
                return;
            }

            // Need this because the draw loop will try to play it again
            // and an infinite Animation changed event loop will occur.
            LoopAnimation = loop;

            _SelectedAnimation = _Animations[animationName];

            _ParkEngine.RenderEngine.PlayAnimation(this, _SelectedAnimation.Name, loop);

            IsAnimationPlaying = true;
        }

        /// <summary>
        /// This method provides explicity invocation of the associated processing
        /// routine of object.
        /// </summary>
        public void Execute()
        {
            PlayAnimation();

            EventHandler<MelleVex.FrameworkBase.ComponentModel.TypedEventArgs<object>> handler = Executed;
            if (handler != null)
                handler(this, new MelleVex.FrameworkBase.ComponentModel.TypedEventArgs<object>(null));
        }

        /// <summary>
        /// Raised after each execution, whichever overload started it.
        /// </summary>
        public event EventHandler<MelleVex.FrameworkBase.ComponentModel.TypedEventArgs<object>> Executed;

        /// <summary>
        /// This method provides the explicit invocation of the associated processing
        /// routine of object.
        /// </summary>
        /// <param name="sender">Message sender.</param>
        /// <param name="args">Arguments/params.</param>
        public void Execute(object sender, object args)
        {
            Execute();
        }

        /// <summary>
        /// This method sets a reference to the active park engine.
        /// </summary>
        /// <param name="parkEngine">Active park engine.</param>
        public void SetParkEngine(IParkEngine parkEngine)
        {
            _ParkEngine = parkEngine;
            
            // The handler subscribes on every call and is never removed, so calling this twice
            // makes each finish event clear the animation twice.
            _ParkEngine.RenderEngine.AnimationFinished += new EventHandler<AnimationEventArgs>(RenderEngine_AnimationFinished);
        }

        /// <summary>
        /// This method provides processing of animation finished events.
        /// </summary>
        /// <param name="sender">What caused the event.</param>
        /// <param name="e">Event args.</param>
        void RenderEngine_AnimationFinished(object sender, AnimationEventArgs e)
        {
            // The render engine raises one event for every model, so only this model's ID is acted
            // on.
            if (e.ElementID == ID)
            {
                // Clearing the name goes through the setter, which stops the animation and raises
                // the change.
                Animation = string.Empty;  
            }
        }

        /// <summary>
        /// This property provides direct access to this element's A2MF item.
        /// </summary>
        public Item Item { get; set; }

        double _DownloadProgress = 0.0d;
        public double DownloadProgress
        {
            get
            {
                return _DownloadProgress;
            }
            set
            {
                if (_DownloadProgress == value)
                    return;

                _DownloadProgress = value;

                RaisePropertyChanged("DownloadProgress");
            }
        }

        /// <summary>
        /// This ThreadSafe dictionary provides direct access to this element's triggers.
        /// </summary>
        public ThreadSafeDictionary<EventType, ThreadSafeList<Trigger>> Triggers { get; set; }

        bool _IsInternalNetworkDataSet = false;

        /// <summary>
        /// This method provides submission of an acquire network request for
        /// an element.
        /// </summary>
        /// <param name="handler">Element to handle the response.</param>
        public void Acquire(string handler)
        {
            _ParkEngine.NetworkClient.Acquire(Name, (response) =>
            {
                // The reply runs whenever the network answers. A handler name that does not
                // resolve to a Script throws inside the callback.
                Script handlerScript = _ParkEngine.Context.GetElementByName(handler) as Script;
                handlerScript.Execute(this, response);
            });
        }

        /// <summary>
        /// This method provides submission of a release network request for
        /// an element.
        /// </summary>
        /// <param name="handler">Element to handle the response.</param>
        public void Release(string handler)
        {
            _ParkEngine.NetworkClient.Release(Name, (response) =>
            {
                Script handlerScript = _ParkEngine.Context.GetElementByName(handler) as Script;
                handlerScript.Execute(this, response);
            });
        }

        private Network _Network;

        /// <summary>
        /// This method provides direct access to this element's network 
        /// configuration.
        /// </summary>
        public Network Network
        {
            get
            {
                return _Network;
            }
            set
            {
                if (!_IsInternalNetworkDataSet)
                {
                    // An outside assignment is added as a child so that _LoadNetwork can evict
                    // older Network elements first.
                    Add(value);
                }
                else
                {
                    _Network = value;
                }
            }
        }

        /// <summary>
        /// This method submits a select request to the render engine for this
        /// element.
        /// </summary>
        public void Select()
        {
            _ParkEngine.RenderEngine.Select(this);
        }

        /// <summary>
        /// This method submits a deselect request to the render engine for
        /// this element.
        /// </summary>
        public void Deselect()
        {
            _ParkEngine.RenderEngine.Deselect(this);
        }

        /// <summary>
        /// This method provides explicity invocation of the associated processing
        /// routine of object.
        /// </summary>
        public void BeginExecute()
        {
            Execute();
        }

        /// <summary>
        /// This method provides the explicit invocation of the associated processing
        /// routine of object.
        /// </summary>
        /// <param name="sender">Message sender.</param>
        /// <param name="args">Arguments/params.</param>
        public void BeginExecute(object sender, object args)
        {
            Execute();
        }

        /// <summary>
        /// This property provides direct access to the element's defines.
        /// </summary>
        public Dictionary<string, object> Defines
        {
            get
            {
                return _Defines;
            }
            
        }

        public Dictionary<string, BoneNode> GetBones()
        {
            return _ParkEngine.RenderEngine.GetBones(this);
        }

        public void UpdateBone(BoneNode node)
        {
            _ParkEngine.RenderEngine.Update(node);
        }

        string IDownloadable.Source
        {
            get
            {
                return base.Source;
            }
            set
            {
                base.Source = value;
            }
        }

        object IDefineStore.Get(string name)
        {
            return base.Get(name);
        }

        void IDefineStore.Set(string name, object value)
        {
            base.Set(name, value);
        }
    }
}
