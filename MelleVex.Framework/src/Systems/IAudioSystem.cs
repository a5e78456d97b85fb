/*
 * A system contract that adds a playback speed and pause, resume and play for everything.
 */
using System;
using MelleVex.FrameworkBase;

namespace MelleVex.Framework.Systems
{
    public interface IAudioSystem : ISystem, IDisposable
    {
        float PlaybackSpeed { get; set; }
        void PauseAll();
        void ResumeAll();
        void PlayAll();
    }
}
