using System;
using System.IO;
using Imml.Scene;
using Imml.Scene.Controls;
using SlimDX;
using MelleVex.Data;
using MelleVex.Data.EventArg;

namespace MelleVex.Common
{
  /// <summary>
  /// Whenever the engine encounters an sound element to render it will add that element to a list of elements to render. When it comes time to render the elements we call render on the entity.
  /// </summary>
  public interface ISoundEngine : IDisposable
  {
    /// <summary>
    /// Raised when a sound finishes playing.
    /// </summary>
    event EventHandler<SoundEventArgs> SoundFinished;

    bool DesignerMode { get; set; }
    /// <summary>
    /// Listener values position the user for 3D sound and should follow the camera each update.
    /// </summary>
    Vector3 ListenerPosition { get; set; }
    Vector3 ListenerForwards { get; set; }
    Vector3 ListenerUp { get; set; }
    Vector3 ListenerVelocity { get; set; }
    SpeakerType SpeakerMode { get; set; }
    /// <summary>
    /// Master volume for all sounds.
    /// </summary>
    float Volume { get; set; }
    float PitchShift { get; set; }
    /// <summary>
    /// Updates the position of 3d sounds.
    /// </summary>
    void Update();
    void StopAllSounds();
    void Load(Sound sound, MemoryStream ms);
    /// <summary>
    /// Streams the sound from the source instead of loading it fully into memory.
    /// </summary>
    void Load(Sound sound, string streamingSource);
    void Play(Sound sound);
    void Record(Sound sound);
    void Remove(Sound sound);
    void Clear();
    /// <summary>
    /// Path where the sound engine writes its log.
    /// </summary>
    string LogPath { get; set; }
    void RemoveCollection(IImmlContainer container);
    void Update(Sound sound);
    bool IsSoundPlaying(Sound sound);
    /// <summary>
    /// If asking for left and right spectrum then the left and right samples are placed in order in the return.
    /// <para>So say this is 256 samples then the order will go:</para>
    /// <para>1 left sample, 1 right sample, 2 left sample, 2 right sample...</para>
    /// </summary>
    /// <param name="sound">The sound file to get the spectrum from.</param>
    /// <param name="frequencyRange">The number of samples to get from the sound.</param>
    /// <param name="multiChannel">Indicates how left and right spectrums will be ordered in result.</param>
    /// <returns>Array of samples.</returns>
    float[] GetSpectrum(Sound sound, int frequencyRange, bool multiChannel);
    /// <summary>
    /// Spectrum of the combined output rather than one sound.
    /// </summary>
    float[] GetSpectrum(int frequencyRange, bool multiChannel);
    /// <summary>
    /// Sample rate of the given sound, in samples per second.
    /// </summary>
    float GetSampleRate(Sound sound);
  }
}
