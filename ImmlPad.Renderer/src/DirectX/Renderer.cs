/*
 * Drives a Direct3D 9 scene through the game base class and exposes it as a render engine. The
 * Device property reads and writes the Device held by the Factory, so the mesh builder and the
 * frame loop share one device, and it must be assigned before Load(Primitive) or Render is called.
 * Load(Primitive) has the Factory build a MeshEntity and adds it to the inherited Components
 * collection. Render clears the frame and runs Tick between BeginScene and EndScene.
 */
namespace ImmlPad.Renderer.DirectX {
    using System;
    using System.Collections.Generic;
    using MelleVex.Common;
    using SampleFramework;
    using SlimDX.Direct3D9;
    using Imml.Scene.Controls;
    using MelleVex.Data;
    using SlimDX;

    public class Renderer : Game, IRenderEngine, IDisposable {
        /// <summary>
        /// Created in the constructor and not replaced afterwards. Device has no backing field of
        /// its own, so the device lives only here.
        /// </summary>
        private Factory _Factory;

        /// <summary>
        /// Both accessors forward to _Factory, so setting Device here is what gives Factory.Create
        /// a device to build meshes on. Reading it before any device is assigned returns whatever
        /// Factory.Device holds.
        /// </summary>
        public Device Device
        {
            get
            {
                return _Factory.Device;
            }
            set
            {
                _Factory.Device = value;
            }
        }

        /// <summary>
        /// Used by Render as the colour that fills the render target at the start of each frame.
        /// </summary>
        public System.Drawing.Color ClearColor { get; set; }
        
        /// <summary>
        /// Initialize runs before _Factory exists. Anything reached from Initialize that reads or
        /// writes Device would find _Factory still null.
        /// </summary>
        public Renderer()
            : base()
        {
            Initialize();
            // The three-argument FromArgb takes red, green and blue with alpha fixed at 255, so
            // the default clear colour is opaque white.
            ClearColor = System.Drawing.Color.FromArgb(255,255,255);
            _Factory = new Factory();
        }

        #region IRenderEngine Members

        public Camera ActiveCamera { get; set; }

        public void AddForce(IPhysicsElement e, SlimDX.Vector3 force)
        {
            throw new NotImplementedException();
        }

        public event EventHandler<MelleVex.Data.EventArg.AnimationEventArgs> AnimationFinished;

        public MultiSampleLevel AntiAliasing
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public string AssetPath
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void AssignBackground(Background background)
        {
            throw new NotImplementedException();
        }

        public SlimDX.Matrix CameraMatrix
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void ClearBackground()
        {
            throw new NotImplementedException();
        }

        public event EventHandler<ContentLoadFailureArgs> ContentLoadFailure;

        public AvatarPhysicsBodyBase CreateAvatarPhysicsBody(IPhysicsElement avatar, float weight, float diameter, float height)
        {
            throw new NotImplementedException();
        }

        public Imml.Scene.Controls.Texture CreateTexture(int width, int height)    
        {
            throw new NotImplementedException();
        }

        public MelleVex.Data.VehiclePhysicsBody CreateVehicleBody(IPhysicsElement chassis, IPhysicsElement frontRightWheel, IPhysicsElement frontLeftWheel, IPhysicsElement rearRightWheel, IPhysicsElement rearLeftWheel, VehiclePhysicsBodySettings settings)
        {
            throw new NotImplementedException();
        }

        public SlimDX.Ray CursorPositionToRay()
        {
            throw new NotImplementedException();
        }

        public void DeleteBoundingBox(string boxId)
        {
            throw new NotImplementedException();
        }

        public void Deselect(IPositionalElement e)
        {
            throw new NotImplementedException();
        }

        public bool EnableAsyncLoading
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool EnablePhysicsLoading
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool EnablePhysicsWireframe
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool EnableShadows
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool EnableSpecularLighting
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool EnableWireframe
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public float FOV
        {
            get { throw new NotImplementedException(); }
        }

        public void Freeze(IPhysicsElement element)
        {
            throw new NotImplementedException();
        }

        public float Gamma
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void GenerateExplosion(SlimDX.Vector3 position, float blastRadius, float strength)
        {
            throw new NotImplementedException();
        }

        public SlimDX.Vector3 GetActiveCameraDirection()
        {
            throw new NotImplementedException();
        }

        public SlimDX.Vector3 GetAngularVelocity(IPhysicsElement element)
        {
            throw new NotImplementedException();
        }

        public MelleVex.Data.Collections.ThreadSafeDictionary<string, MelleVex.Data.Animation> GetAnimations(Model model)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, MelleVex.Data.BoneNode> GetBones(Model model)
        {
            throw new NotImplementedException();
        }

        public SlimDX.BoundingBox GetBoundingBox(IPositionalElement element)
        {
            throw new NotImplementedException();
        }

        public SlimDX.Vector3 GetCenterOffset(Imml.Scene.Controls.Base.VisibleElementCollection e)
        {
            throw new NotImplementedException();
        }

        public SlimDX.Vector3 GetForce(IPhysicsElement element)
        {
            throw new NotImplementedException();
        }

        public SlimDX.Vector3 GetInertia(IPhysicsElement element)
        {
            throw new NotImplementedException();
        }

        public SlimDX.Vector3 GetLinearVelocity(IPhysicsElement element)
        {
            throw new NotImplementedException();
        }

        public List<string> GetModelTextures(string path, MelleVex.Data.Manifest.MeshManifest manifest)
        {
            throw new NotImplementedException();
        }

        public SlimDX.Vector3 GetOriginalSize(Imml.Scene.Controls.Base.VisibleElementCollection e)
        {
            throw new NotImplementedException();
        }

        public SlimDX.Vector3 GetOriginalSize(IVisibleElement visibleElement)
        {
            throw new NotImplementedException();
        }

        public SlimDX.Vector3 GetPhysicsBodyPosition(IPhysicsElement e)
        {
            throw new NotImplementedException();
        }

        public SlimDX.Vector3 GetPhysicsBodyRotation(IPhysicsElement e)
        {
            throw new NotImplementedException();
        }

        public SlimDX.Vector3 GetPositionInEntitySpace(SlimDX.Vector3 posInGlobalSpace, IPositionalElement e)
        {
            throw new NotImplementedException();
        }

        public List<KeyValuePair<string, string>> GetShaderParameters(Shader shader)
        {
            throw new NotImplementedException();
        }

        public RGB GlobalAmbient
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public SlimDX.Vector3 Gravity
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public float GridSpacing
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool HideCursor
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> HideCursorStateChanged;

        public bool IsFullscreen
        {
            get { throw new NotImplementedException(); }
        }

        public void Load(Text text)
        {
            throw new NotImplementedException();
        }

        public void Load(Video video)
        {
            throw new NotImplementedException();
        }

        public void Load(Imml.Scene.Controls.Light light)
        {
            throw new NotImplementedException();
        }

        public void Load(Portal portal)
        {
            throw new NotImplementedException();
        }

        public void Load(Sound sound)
        {
            throw new NotImplementedException();
        }

        public void Load(Camera camera)
        {
            throw new NotImplementedException();
        }

        public void Load(Imml.Scene.Controls.Texture texture, byte[] bytes, int width, int height)
        {
            throw new NotImplementedException();
        }

        public void Load(Imml.Scene.Controls.Texture texture, byte[] bytes)
        {
            throw new NotImplementedException();
        }

        public void Load(Web surface, System.IO.MemoryStream ms)
        {
            throw new NotImplementedException();
        }

        public void Load(Background background, System.IO.MemoryStream ms)
        {
            throw new NotImplementedException();
        }

        public void Load(Background background)
        {
            throw new NotImplementedException();
        }

        public void Load(Shader shader, System.IO.MemoryStream ms)
        {
            throw new NotImplementedException();
        }

        public void Load(Web surface)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each call builds and adds a new entity, so loading the same primitive twice adds two
        /// components. An unsupported primitive type throws inside Factory.Create, before anything
        /// is added.
        /// </summary>
        public void Load(Primitive prim)
        {
            Components.Add(_Factory.Create(prim)); 
        }

        public void Load(Model model, string localPath, MelleVex.Data.Manifest.MeshManifest manifest, ContentLoadedHandler completionHandler)
        {
            throw new NotImplementedException();
        }

        public void Load(Model model, System.IO.MemoryStream ms, ContentLoadedHandler handler)
        {
            throw new NotImplementedException();
        }

        public string LoadBoundingBox(SlimDX.BoundingBox boundingBox)
        {
            throw new NotImplementedException();
        }

        public bool Pause
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public List<PhysicsCollisionResult> PhysicsCollisionResults
        {
            get { throw new NotImplementedException(); }
        }

        public bool PhysicsSimulationEnabled
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public float PhysicsSimulationModifier
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void PlayAnimation(Model model, string animationName, bool loop)
        {
            throw new NotImplementedException();
        }

        public void PlayBlendedAnimation(Model model, string animationName, bool loop)
        {
            throw new NotImplementedException();
        }

        public Point PositionTo2DPoint(IPositionalElement e)
        {
            throw new NotImplementedException();
        }

        public CollisionResult RayCollision(SlimDX.Vector3 startPosition, SlimDX.Vector3 endPosition, List<string> ignoreList)
        {
            throw new NotImplementedException();
        }

        public void Remove(ImmlElement element, bool removeChildren)
        {
            throw new NotImplementedException();
        }

        public void RemoveCollection(Imml.Scene.IImmlContainer container)
        {
            throw new NotImplementedException();
        }

        public void RemoveMovableSpherePhysicsBody(int index)
        {
            throw new NotImplementedException();
        }

        public void RemovePhysicsBody(IPhysicsElement e)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The order matters: the clear comes first, so the frame starts from ClearColor and an
        /// empty depth buffer. Tick runs inside the BeginScene/EndScene pair, so any drawing it
        /// triggers is recorded into this frame's scene.
        /// </summary>
        public void Render()
        {
            // Clears the colour target and the depth buffer. Depth is reset to 1.0, the far plane,
            // so the first geometry drawn passes the depth test. The stencil value of 0 has no
            // effect because the Stencil flag is not set.
            Device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, ClearColor, 1.0f, 0);
            Device.BeginScene();
            // Tick comes from the game base class and does the per-frame work while the scene is
            // open.
            Tick();
            Device.EndScene();
        }

        public bool RenderInvisibleMeshAsWireframe
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool RenderUIHelperItems
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void ResetCollisionTable()
        {
            throw new NotImplementedException();
        }

        public void ResizeViewport()
        {
            throw new NotImplementedException();
        }

        public void Select(IPositionalElement e)
        {
            throw new NotImplementedException();
        }

        public void SetAngularVelocity(IPhysicsElement e, SlimDX.Vector3 velocity)
        {
            throw new NotImplementedException();
        }

        public void SetForce(IPhysicsElement e, SlimDX.Vector3 force)
        {
            throw new NotImplementedException();
        }

        public void SetImpulse(IPhysicsElement e, SlimDX.Vector3 impulse)
        {
            throw new NotImplementedException();
        }

        public void SetLinearVelocity(IPhysicsElement e, SlimDX.Vector3 velocity)
        {
            throw new NotImplementedException();
        }

        public void SetMaterial(MelleVex.Data.Material material, IPhysicsElement e, int group)
        {
            throw new NotImplementedException();
        }

        public void SetShader(Shader shader, IPhysicsElement e, int group)
        {
            throw new NotImplementedException();
        }

        public void SetTexture(Imml.Scene.Controls.Texture texture, IVisibleElement e, int group)
        {
            throw new NotImplementedException();
        }

        public bool ShowAxisGrid
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool ShowDebugOutput
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool ShowFPS
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void Snapshot(string path, TextureLoadedHandler handler)
        {
            throw new NotImplementedException();
        }

        public void Snapshot(TextureLoadedHandler handler)
        {
            throw new NotImplementedException();
        }

        public void Snapshot(string path, int frameDelay, int desiredWidth, int desiredHeight, TextureLoadedHandler handler)
        {
            throw new NotImplementedException();
        }

        public void StopAnimation(Model model)
        {
            throw new NotImplementedException();
        }

        public MelleVex.Data.TextureFilter TextureFilter
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void ToggleFullscreen()
        {
            throw new NotImplementedException();
        }

        public int TriangleCount
        {
            get { throw new NotImplementedException(); }
        }

        public void Unfreeze(IPhysicsElement element)
        {
            throw new NotImplementedException();
        }

        public void Update(Web surface, System.IO.MemoryStream memoryStream)
        {
            throw new NotImplementedException();
        }

        public void Update(Imml.Scene.Controls.Texture texture, byte[] bytes)
        {
            throw new NotImplementedException();
        }

        public void Update(Video video)
        {
            throw new NotImplementedException();
        }

        public void Update(Web web)
        {
            throw new NotImplementedException();
        }

        public void Update(Sound sound)
        {
            throw new NotImplementedException();
        }

        public void Update(Portal portal)
        {
            throw new NotImplementedException();
        }

        public void Update(Camera camera)
        {
            throw new NotImplementedException();
        }

        public void Update(Background sky)
        {
            throw new NotImplementedException();
        }

        public void Update(Primitive prim)
        {
            throw new NotImplementedException();
        }

        public void Update(Shader shader)
        {
            throw new NotImplementedException();
        }

        public void Update(Imml.Scene.Controls.Light light)
        {
            throw new NotImplementedException();
        }

        public void Update(Model model)
        {
            throw new NotImplementedException();
        }

        public void Update(IPositionalElement positional)
        {
            throw new NotImplementedException();
        }

        public void Update(BoneNode boneNode)
        {
            throw new NotImplementedException();
        }

        public void UpdateAnimation()
        {
            throw new NotImplementedException();
        }

        public void UpdateBoundingBox(string id, SlimDX.BoundingBox boundingBox)
        {
            throw new NotImplementedException();
        }

        public void UpdatePhysics()
        {
            throw new NotImplementedException();
        }

        public float ViewportHeight
        {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<EventArgs> ViewportResized;

        public float ViewportWidth
        {
            get { throw new NotImplementedException(); }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
