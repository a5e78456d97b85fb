/*
 * Declares the video engine contract, which also extends IUpdatable and IDisposable.
 */
using System;
using System.IO;
using Imml.Scene;
using Imml.Scene.Controls;
using MelleVex.Data;

namespace MelleVex.Common
{
  public interface IVideoEngine : IUpdatable, IDisposable
  {
    float Volume { get; set; }
    void Play(Video video);
    /// <summary>
    /// Both Load overloads report completion through the handler, and one reads from a memory
    /// stream.
    /// </summary>
    void Load(Video video, ContentLoadedHandler loadedHandler);
    void Load(Video video, MemoryStream memoryStream, ContentLoadedHandler loadedHandler);
    void Stop(Video video);
    void Remove(Video video);
    void RemoveCollection(IImmlContainer container);
    void Update(Video video);
    TimeSpan GetSeek(Video video);
    TimeSpan GetLength(Video video);
  }
}
