/*
 * Updatable, disposable plugin part with a Load step and a way to add elements.
 */
using System;

namespace MelleVex.Data
{
    public interface IPluginComponent : IUpdatable, IDisposable
    {
        void Load();
        void AddElement(ImmlElement element);
    }
}
