using System.Collections.Generic;
using SlimDX;
using MelleVex.Data;
using System.ComponentModel;

namespace Imml.Scene
{
	/// <summary>
	/// Imml ISLE Document interface
	/// </summary>
    public interface IImmlDocument : IImmlContainer
    {
        /// <summary>
        /// Address
        /// </summary>
        string Address
        {
            // These string members hold values exactly as given; the interface defines no format
            // for them.
            get;
            set;
        }

        /// <summary>
        /// Camera
        /// </summary>
        string Camera
        {
            get;
            set;
        }

        /// <summary>
        /// Portal
        /// </summary>
        string Portal
        {
            get;
            set;
        }

        /// <summary>
        /// Get/Set velocity factor
        /// </summary>
        float PhysicsSpeed
        {
            // PhysicsSpeed, SoundSpeed and AnimationSpeed are separate velocity factors, so each
            // subsystem can be sped up or slowed down on its own.
            get;
            set;
        }

        /// <summary>
        /// Get/Set velocity factor
        /// </summary>
        float SoundSpeed
        {
            get;
            set;
        }

        /// <summary>
        /// Get/Set velocity factor
        /// </summary>
        float AnimationSpeed
        {
            get;
            set;
        }

        /// <summary>
        /// Get/Set gravity
        /// </summary>
        Vector3 Gravity
        {
            get;
            set;
        }


        /// <summary>
        /// Get/Set global illumination
        /// </summary>
        RGB GlobalIllumination
        {
            get;
            set;
        }

        /// <summary>
        /// Get/Set background
        /// </summary>
        string Background
        {
            get;
            set;
        }      

        /// <summary>
        /// Get/Set author
        /// </summary>
        string Author
        {
            get;
            set;
        }

        /// <summary>
        /// Get/Set description
        /// </summary>
        string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Get/Set Tags
        /// </summary>
        List<string> Tags
        {
            // The whole list can be replaced as well as modified in place.
            get;
            set;
        }
	}
}
