/*
 * A system contract that adds a shared animation speed and play, stop and pause for everything.
 */
using System;
using MelleVex.FrameworkBase;

namespace MelleVex.Framework.Systems
{
    public interface IAnimationSystem : ISystem, IDisposable
    {
        float AnimationSpeed { get; set; }
        void PlayAll();
        void StopAll();
        void PauseAll();
    }
}
