using System.Collections.Generic;
using MelleVex.FrameworkBase.Drawing;
using MelleVex.FrameworkBase.Math;

namespace MelleVex.FrameworkBase.ComponentModel
{
    /// <summary>
    /// The SceneDescription is an abstraction layer for VPS scene files,
    /// describing the scene settings and the nodes in the scene.
    /// </summary>
    public interface ISceneDescription
    {
        /// <summary>
        /// Gets the author.
        /// </summary>
        /// <value>The author.</value>
        string Author { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        /// Gets or sets the gravity.
        /// </summary>
        /// <value>The gravity.</value>
        Vector3 Gravity { get; set; }

        /// <summary>
        /// Gets or sets the global illumination.
        /// </summary>
        /// <value>The global illumination.</value>
        Color3 GlobalIllumination { get; set; }

        /// <summary>
        /// Gets or sets the animation speed.
        /// </summary>
        /// <value>The animation speed.</value>
        float AnimationSpeed { get; set; }

        /// <summary>
        /// Gets or sets the physics speed.
        /// </summary>
        /// <value>The physics speed.</value>
        float PhysicsSpeed { get; set; }

        /// <summary>
        /// Gets or sets the sound speed.
        /// </summary>
        /// <value>The sound speed.</value>
        float SoundSpeed { get; set; }

        /// <summary>
        /// The list of nodes in the scene.
        /// </summary>
        /// <value>The nodes.</value>
        List<ISceneNode> Nodes { get; }

        /// <summary>
        /// Gets the camera node
        /// </summary>
        ISceneNode Camera { get; }
    }
}
