using System;
using System.Collections.Generic;
using System.IO;
using Imml.Scene;
using Imml.Scene.Controls;
using Imml.Scene.Controls.Base;
using SlimDX;
using MelleVex.Data;
using MelleVex.Data.Collections;
using MelleVex.Data.EventArg;
using MelleVex.Data.Manifest;
using Quaternion=SlimDX.Quaternion;
using Vector3=SlimDX.Vector3;

namespace MelleVex.Common
{
  /// <summary>
  /// Callback for asynchronous texture work such as snapshots; the error message describes any
  /// failure.
  /// </summary>
  public delegate void TextureLoadedHandler(ErrorMessage errorMsg, Texture texture);

  /// <summary>
  /// A rendering context is the state variables that our renderer uses to render 3d objects - for example transformation matrices, texture/sampler state etc.
  /// <para>The IRenderEngine encapsulates a rendering context that is meant to be used by our 3 dimensional world. This class handles loading, rendering and updating vertices and index data.</para>
  /// </summary>
  public interface IRenderEngine : IDisposable
  {
    /// <summary>
    /// Raised after the viewport size changes, so dependents can re-read the viewport width and
    /// height.
    /// </summary>
    event EventHandler<EventArgs> ViewportResized;
    event EventHandler<EventArgs> HideCursorStateChanged;
    /// <summary>
    /// Raised when content cannot be loaded, whether or not the load was asynchronous.
    /// </summary>
    event EventHandler<ContentLoadFailureArgs> ContentLoadFailure;
    /// <summary>
    /// Raised when a model animation ends; a looping animation may not raise it.
    /// </summary>
    event EventHandler<AnimationEventArgs> AnimationFinished;

    #region Properties
    /// <summary>
    /// Render settings below are read and written by the host and may take effect on the next
    /// rendered frame.
    /// </summary>
    MultiSampleLevel AntiAliasing { get; set; }
    TextureFilter TextureFilter { get; set; }
    /// <summary>
    /// When true, loads may finish after the Load call returns, and completion is reported through
    /// the handler.
    /// </summary>
    bool EnableAsyncLoading { get; set; }
    float Gamma { get; set; }
    float ViewportWidth { get; }
    float ViewportHeight { get; }
    float GridSpacing { get; set; }
    bool RenderUIHelperItems { get; set; }
    bool RenderInvisibleMeshAsWireframe { get; set; }
    /// <summary>
    /// Scales the physics simulation step relative to elapsed time.
    /// </summary>
    float PhysicsSimulationModifier { get; set; }
    Vector3 Gravity { get; set; }
    bool PhysicsSimulationEnabled { get; set; }
    bool HideCursor { get; set; }
    string AssetPath { get; set; }
    /// <summary>
    /// The camera transform used for rendering.
    /// </summary>
    Matrix CameraMatrix { get; set; }
    /// <summary>
    /// Triangle count of the current scene, useful for debug output.
    /// </summary>
    int TriangleCount { get; }
    bool EnableShadows { get; set; }
    bool EnablePhysicsLoading { get; set; }
    bool ShowDebugOutput { get; set; }
    bool ShowAxisGrid { get; set; }
    bool ShowFPS { get; set; }
    /// <summary>
    /// Pausing stops updates but keeps loaded content.
    /// </summary>
    bool Pause { get; set; }
    bool EnableSpecularLighting { get; set; }
    bool EnableWireframe { get; set; }
    bool EnablePhysicsWireframe { get; set; }
    RGB GlobalAmbient { get; set; }
    #endregion
    /// <summary>
    /// Returns the model's bones keyed by bone name.
    /// </summary>
    Dictionary<string, BoneNode> GetBones(Model model);
    void Update(BoneNode boneNode);
    void UpdatePhysics();
    void UpdateAnimation();
    void ResetCollisionTable();
    /// <summary>
    /// Renders one frame.
    /// </summary>
    void Render();
    /// <summary>
    /// Weight, diameter and height size the avatar's physics body.
    /// </summary>
    AvatarPhysicsBodyBase CreateAvatarPhysicsBody(IPhysicsElement avatar, float weight, float diameter, float height);
    VehiclePhysicsBody CreateVehicleBody(IPhysicsElement chassis, IPhysicsElement frontRightWheel, IPhysicsElement frontLeftWheel, IPhysicsElement rearRightWheel, IPhysicsElement rearLeftWheel, VehiclePhysicsBodySettings settings);
    /// <summary>
    /// Loads a model from bytes already in memory and reports completion through the handler.
    /// </summary>
    void Load(Model model, MemoryStream ms, ContentLoadedHandler handler);
    /// <summary>
    /// Loads a model from a local file, with the manifest describing its related assets.
    /// </summary>
    void Load(Model model, string localPath, MeshManifest manifest, ContentLoadedHandler completionHandler);
    void Load(Primitive prim);
    void Load(Web surface);
    void Load(Shader shader, MemoryStream ms);
    /// <summary>
    /// Loads the sky like a skybox.
    /// </summary>
    /// <param name="background">The element to be rendered or updated.</param>
    void Load(Background background);
    /// <summary>
    /// Loads the sky like a skybox.
    /// </summary>
    /// <param name="background">The element to be rendered or updated.</param>
    /// <param name="ms">The byte data for the background mesh.</param>
    void Load(Background background, MemoryStream ms);
    void Load(Web surface, MemoryStream ms);
    /// <summary>
    /// Loads a texture from encoded image bytes.
    /// </summary>
    void Load(Texture texture, byte[] bytes);
    /// <summary>
    /// Loads a texture from raw bytes with the given pixel dimensions.
    /// </summary>
    void Load(Texture texture, byte[] bytes, int width, int height);
    void Load(Camera camera);
    void Load(Sound sound);
    void Load(Portal portal);
    void Load(Light light);
    void Load(Video video);
    /// <summary>
    /// Removes every element in the container from rendering.
    /// </summary>
    void RemoveCollection(IImmlContainer container);
    /// <summary>
    /// When removeChildren is false, only the element itself is removed.
    /// </summary>
    void Remove(ImmlElement element, bool removeChildren);
    /// <summary>
    /// The index identifies a movable sphere physics body.
    /// </summary>
    void RemoveMovableSpherePhysicsBody(int index);
    Vector3 GetOriginalSize(IVisibleElement visibleElement);
    Vector3 GetPhysicsBodyPosition(IPhysicsElement e);
    Vector3 GetPhysicsBodyRotation(IPhysicsElement e);
    /// <summary>
    /// Converts a global position into the local space of the given element.
    /// </summary>
    Vector3 GetPositionInEntitySpace(Vector3 posInGlobalSpace, IPositionalElement e);
    Vector3 GetOriginalSize(VisibleElementCollection e);
    Vector3 GetCenterOffset(VisibleElementCollection e);
    BoundingBox GetBoundingBox(IPositionalElement element);
    /// <summary>
    /// Update loads elements already created. So if this element doesn't exist in the renderEngine. Nothing will happen.
    /// </summary>
    /// <param name="positional">The element to be rendered or updated.</param>
    void Update(IPositionalElement positional);
    void Update(Model model);
    void Update(Light light);
    void Update(Shader shader);
    void Update(Primitive prim);
    void Update(Background sky);
    void Update(Camera camera);
    void Update(Portal portal);
    void Update(Sound sound);
    void Update(Web web);
    void Update(Video video);
    void Update(Texture texture, byte[] bytes);
    void AssignBackground(Background background);
    void ClearBackground();
    /// <summary>
    /// Field of view of the active camera.
    /// </summary>
    float FOV { get; }
    /// <summary>
    /// An impulse changes velocity at once; AddForce and SetForce act through the simulation.
    /// </summary>
    void SetImpulse(IPhysicsElement e, Vector3 impulse);
    void SetLinearVelocity(IPhysicsElement e, Vector3 velocity);
    void SetAngularVelocity(IPhysicsElement e, Vector3 velocity);
    Camera ActiveCamera { get; set; }
    void AddForce(IPhysicsElement e, Vector3 force);
    /// <summary>
    /// Applies force to bodies within blastRadius of the position, scaled by strength.
    /// </summary>
    void GenerateExplosion(Vector3 position, float blastRadius, float strength);
    Vector3 GetForce(IPhysicsElement element);
    Vector3 GetInertia(IPhysicsElement element);
    Vector3 GetLinearVelocity(IPhysicsElement element);
    Vector3 GetAngularVelocity(IPhysicsElement element);
    void Freeze(IPhysicsElement element);
    void Unfreeze(IPhysicsElement element);
    void SetForce(IPhysicsElement e, Vector3 force);
    /// <summary>
    /// Thread-safe because animations may be read while they play.
    /// </summary>
    ThreadSafeDictionary<string, Animation> GetAnimations(Model model);
    /// <summary>
    /// The pair is "parameter name", "value"
    /// </summary>
    List<KeyValuePair<string, string>> GetShaderParameters(Shader shader);
    void Select(IPositionalElement e);
    void Deselect(IPositionalElement e);
    /// <summary>
    /// Blends into the named animation rather than switching at once.
    /// </summary>
    void PlayBlendedAnimation(Model model, string animationName, bool loop);
    void PlayAnimation(Model model, string animationName, bool loop);
    void StopAnimation(Model model);
    void ResizeViewport();
    /// <summary>
    /// Projects the element's position onto the 2D viewport.
    /// </summary>
    Point PositionTo2DPoint(IPositionalElement e);
    /// <summary>
    /// Relative to the active camera....
    /// </summary>
    Ray CursorPositionToRay();
    /// <summary>
    /// Collision test along the segment; elements whose ids are in ignoreList are skipped.
    /// </summary>
    CollisionResult RayCollision(Vector3 startPosition, Vector3 endPosition, List<string> ignoreList);
    Vector3 GetActiveCameraDirection();
    void ToggleFullscreen();
    bool IsFullscreen { get; }
    void RemovePhysicsBody(IPhysicsElement e);
    List<PhysicsCollisionResult> PhysicsCollisionResults { get; }
    /// <summary>
    /// The group index selects which part of the element's mesh receives the texture.
    /// </summary>
    void SetTexture(Texture texture, IVisibleElement e, int group);
    void SetShader(Shader shader, IPhysicsElement e, int group);
    void SetMaterial(Material material, IPhysicsElement e, int group);
    void Update(Web surface, MemoryStream memoryStream);
    /// <summary>
    /// Captures a frame after frameDelay, scaled to the desired size, and reports the resulting
    /// texture through the handler.
    /// </summary>
    void Snapshot(string path, int frameDelay, int desiredWidth, int desiredHeight, TextureLoadedHandler handler);
    Texture CreateTexture(int width, int height);
    List<string> GetModelTextures(string path, MeshManifest manifest);
    void Load(Text text);
    /// <summary>
    /// Returns an id for use with UpdateBoundingBox and DeleteBoundingBox.
    /// </summary>
    string LoadBoundingBox(BoundingBox boundingBox);
    void UpdateBoundingBox(string id, BoundingBox boundingBox);
    void DeleteBoundingBox(string boxId);
  }
}
