using System;
using Imml.Scene;
using Imml.Scene.Controls;
using MelleVex.Data;
using MelleVex.Data.EventArg;
using MelleVex.Profile;

namespace MelleVex.Common
{
  /// <summary>
  /// Keeps track of the park's environment, users, scripting, rendering, and sound. Inlcudes engine
  /// for scripting, sound, networking, input, video, and rendering.
  /// </summary>
  public interface IParkEngine
  {
    /// <summary>
    /// Raised when an element finishes loading, so listeners can act on content that arrives after
    /// the scene was read.
    /// </summary>
    event EventHandler<ElementLoadedArgs> ElementLoaded;
    /// <summary>
    /// Engine for handling scripts and distributing events.
    /// </summary>
    IScriptEngine ScriptEngine { get; }

    /// <summary>
    /// Handles loading and rendering elements.
    /// </summary>
    IRenderEngine RenderEngine { get; }

    /// <summary>
    /// All input from keyboard, mouse, joystick or gamepad go through this engine.
    /// </summary>
    IInputEngine InputEngine { get; }

    /// <summary>
    /// Plays and streams video through the render engine.
    /// </summary>
    IVideoEngine VideoEngine { get; }

    /// <summary>
    /// Handles playing sound.
    /// </summary>
    ISoundEngine SoundEngine { get; }

    /// <summary>
    /// The client/server component for networking.
    /// </summary>
    INetworkClient NetworkClient { get; }

    /// <summary>
    /// The root of the world.
    /// </summary>
    IImmlContainer Context { get; }

    /// <summary>
    /// The camera which input can be directed by user.
    /// </summary>
    Camera UserCamera { get; }

    /// <summary>
    /// The user needs a trusted site and user/pass to authenticate with.
    /// Once logged in the persona information can be used to identify the user.
    /// </summary>
    User User { get; }

    /// <summary>
    /// Streams immml from an immml container object.
    /// </summary>
    IImmlWriter ImmlWriter { get; }

    /// <summary>
    /// Reads IMML markup.
    /// </summary>
    IImmlReader ImmlReader { get; }

    /// <summary>
    /// The time since the last time the engine was updated.
    /// </summary>
    TimeSpan TimeSinceLastUpdate { get; }

    /// <summary>
    /// A persona contains all physical attributes and the geometry for an avatar.
    /// </summary>
    /// <param name="persona">Source where the persona is found.</param>
    /// <returns>A Persona object reference.</returns>
    Persona GetProfile(string persona);
  }
}
