using System.Collections.Generic;
using System.ComponentModel;
using MelleVex.Common;
using MelleVex.Data;
using MelleVex.Data.Collections;
using MelleVex.Data.EventArg;
using MelleVex.Imml.IO;
using MelleVex.Imml.Scene.Controls;

namespace MelleVex.Imml
{
    /// <summary>
    /// What the engine-aware elements share: one Network or Physics child at a time, network
    /// acquire/release, IMML conversion and handing transforms to the render engine.
    /// </summary>
    internal static class ElementSupport
    {
        /// <summary>
        /// Removes the owner's other children of the kept element's type, so the newest one wins.
        /// </summary>
        internal static void RemoveOthers(ImmlElementCollection owner, ImmlElement kept)
        {
            List<ImmlElement> removals = new List<ImmlElement>();
            foreach (ImmlElement e in owner.Elements)
            {
                if (e.GetType() == kept.GetType() && e != kept)
                    removals.Add(e);
            }
            foreach (ImmlElement e in removals)
            {
                owner.Remove(e.ID);
            }
        }

        /// <summary>
        /// The child of type T that the owner keeps after a change to its children: an added one
        /// replaces the others, and removing the kept one leaves none.
        /// </summary>
        internal static T Kept<T>(ImmlElementCollection owner, ImmlCollectionChangedEventArgs e, T kept) where T : ImmlElement
        {
            if (e.Action == CollectionChangeAction.Add && e.Element is T)
            {
                RemoveOthers(owner, e.Element);
                return (T)e.Element;
            }
            if (e.Action == CollectionChangeAction.Remove && e.Element == kept)
                return null;
            return kept;
        }

        /// <summary>
        /// Keeps the appliable's groups in step with the owner's children: a new group replaces the
        /// group with the same Id, and a refresh empties them.
        /// </summary>
        internal static void MaterialGroupsChanged(ImmlElementCollection owner, IMaterialAppliable appliable, ImmlCollectionChangedEventArgs e)
        {
            MaterialGroup group = e.Element as MaterialGroup;
            if (e.Action == CollectionChangeAction.Add && group != null)
            {
                if (appliable.MaterialGroups.ContainsKey(group.Id))
                    owner.Remove(appliable.MaterialGroups[group.Id].ID);
                appliable.MaterialGroups.Add(group.Id, group);
            }
            else if (e.Action == CollectionChangeAction.Remove && group != null)
            {
                if (appliable.MaterialGroups.ContainsKey(group.Id) && appliable.MaterialGroups[group.Id] == group)
                    appliable.MaterialGroups.Remove(group.Id);
            }
            else if (e.Action == CollectionChangeAction.Refresh)
                appliable.MaterialGroups.Clear();
        }

        internal static void Acquire(IParkEngine parkEngine, ImmlElement element, string handler)
        {
            parkEngine.NetworkClient.Acquire(element.Name, _RunHandler(parkEngine, element, handler));
        }

        internal static void Release(IParkEngine parkEngine, ImmlElement element, string handler)
        {
            parkEngine.NetworkClient.Release(element.Name, _RunHandler(parkEngine, element, handler));
        }

        /// <summary>
        /// The reply runs the Script named by handler with the element as sender.
        /// </summary>
        private static NetworkUsageHandler _RunHandler(IParkEngine parkEngine, ImmlElement element, string handler)
        {
            return (response) =>
            {
                Script handlerScript = parkEngine.Context.GetElementByName(handler) as Script;
                handlerScript.Execute(element, response);
            };
        }

        internal static string ToImml(IParkEngine parkEngine, ImmlElement element)
        {
            return (parkEngine == null ? new ImmlWriter() : parkEngine.ImmlWriter).Write(element, false);
        }

        /// <summary>
        /// The markup is read into a new element of the same class, built by the factory with its
        /// defaults, and copied over, so a failed read leaves the element unchanged.
        /// </summary>
        internal static void FromImml(IParkEngine parkEngine, string imml, ImmlElementCollection element)
        {
            ImmlElementCollection other = (ImmlElementCollection)ImmlElementFactory.CreateElement(element.GetType().FullName);
            (parkEngine == null ? new ImmlReader() : parkEngine.ImmlReader).Read(imml, other);
            ImmlElementFactory.Copy((ImmlElement)other, (ImmlElement)element);
        }

        /// <summary>
        /// Hands the children's transforms on after the element's own.
        /// </summary>
        internal static void ApplyChildTransforms(ThreadSafeList<IPositionalElement> positionalElements)
        {
            try
            {
                positionalElements.AcquireReadLock();
                foreach (IPositionalElement e in positionalElements)
                {
                    e.ApplyTransform();
                }
            }
            catch
            {
            }
            finally
            {
                positionalElements.ReleaseReadLock();
            }
        }
    }
}
