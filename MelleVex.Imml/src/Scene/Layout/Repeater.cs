/*
 * Expands a single child element into several copies when the repeater loads. A collection-changed
 * handler tracks the most recently added child as the base element. On Load, the base is written
 * to markup with the engine's writer and read back once per extra copy, and primitive copies go to
 * the render engine before the base Load runs. SetParkEngine must be set before Load whenever a
 * base element exists.
 */
using Imml.Scene;
using Imml.Scene.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MelleVex.Data;
using MelleVex.Data.EventArg;
using MelleVex.Common;

namespace MelleVex.Imml.Scene.Layout
{
    public class Repeater : global::Imml.Scene.Layout.Repeater, IParkObject
    {
        /// <summary>
        /// Holds the last child added, and is null after any other collection change.
        /// </summary>
        ImmlElement _BaseElement;
        List<ImmlElement> _VirtualElements;
        private IParkEngine _ParkEngine;
        
        public Repeater()
        {
            _VirtualElements = new List<ImmlElement>();
            ElementCollectionChanged += Repeater_ElementCollectionChanged;
        }

        void Repeater_ElementCollectionChanged(object sender, ImmlCollectionChangedEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Add)
            {
               // Only an Add sets the base. Any other action clears it, so a later Load makes no
               // copies.
               _BaseElement = e.Element;
            }
            else
            {
                _BaseElement = null;
            }
        }

        public override void Load()
        {
            if (_BaseElement != null)
            {
                var markup = _ParkEngine.ImmlWriter.Write(_BaseElement, false);

                //Add repeated elements. Begin at 1 so we do not count last added as virtual element
                for (int i = 1; i < Count; i++)
                {
                    // Every copy is parsed from the same markup string, so each is a separate
                    // instance.
                    var copy = _ParkEngine.ImmlReader.Read(markup);
                    _VirtualElements.Add(copy);
                    // Only copies that are Primitives are passed to the render engine; other
                    // element types are just stored.
                    if (copy is MelleVex.Imml.Scene.Controls.Primitive)
                    {
                        _ParkEngine.RenderEngine.Load(copy as MelleVex.Imml.Scene.Controls.Primitive);
                    }
                }
            }

            base.Load();
        }        

        public override void Dispose()
        {
            base.Dispose();
        }

        public void SetParkEngine(IParkEngine parkEngine)
        {
            _ParkEngine = parkEngine;
        }
    }
}
