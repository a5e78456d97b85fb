/*
 * A scene widget that hands its transform, element lookups, selection and per-frame updates to a
 * container widget attached later through SetContainer. Until that container is attached,
 * Position, Rotation and Size are kept in the base class. As child elements are added or removed,
 * the widget keeps Triggers grouped by event type and stores each added Define value through Set.
 * SetParkEngine should be called before SetContainer, because the engine is only handed to the
 * container at the moment it is attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Imml.Scene.Controls;
using Vallerel;
using SlimDX;
using MelleVex.Common;
using MelleVex.Data;
using MelleVex.Data.Collections;
using MelleVex.Data.EventArg;
using MelleVex.Imml.Container;

namespace MelleVex.Imml.Scene.Controls {
    public class Widget : global::Imml.Scene.Controls.Widget, ITriggerable, IVallerelDescribable, IDownloadable, IParkObject, ISelectable, IUpdatable, IDefineStore, IImmlElementCollection {
        private Container.Widget _WidgetContainer;
        private double _DownloadProgress;
        private IParkEngine _ParkEngine;
        private bool _IsContainerSet;

        /// <summary>
        /// Reads come from the container once one is attached, while writes go to both, so the base
        /// always holds the latest value; Rotation and Size follow the same pattern.
        /// </summary>
        public override Vector3 Position {
            get { return _WidgetContainer != null ? _WidgetContainer.Position : base.Position; }
            set {
                base.Position = value;
                if (_WidgetContainer != null) _WidgetContainer.Position = value;
            }
        }

        public override Vector3 Rotation {
            get { return _WidgetContainer != null ? _WidgetContainer.Rotation : base.Rotation; }
            set {
                base.Rotation = value;
                if (_WidgetContainer != null) _WidgetContainer.Rotation = value;
            }
        }

        public override Vector3 Size {
            get { return _WidgetContainer != null ? _WidgetContainer.Size : base.Size; }
            set {
                base.Size = value;
                if (_WidgetContainer != null) _WidgetContainer.Size = value;
            }
        }

        public Widget() {
            // Enabled by default - unless overriden in the IMML file
            Enabled = true;
            Triggers = new ThreadSafeDictionary<EventType, ThreadSafeList<Trigger>>();
            ElementCollectionChanged += Widget_ElementCollectionChanged;
        }

        /// <summary>
        /// This and the other delegating members require SetContainer to have run first, because
        /// _WidgetContainer is null until then.
        /// </summary>
        public override void ApplyTransform() {
            _WidgetContainer.ApplyTransform();
        }

        /// <summary>
        /// Lookups by id or name search the container's elements, not this widget's own collection.
        /// </summary>
        public override ImmlElement GetElementByID(string id) {
            return _WidgetContainer.GetElementByID(id);
        }

        public override ImmlElement GetElementByName(string name) {
            return _WidgetContainer.GetElementByName(name);
        }

        public override bool ContainsID(string id) {
            return _WidgetContainer.ContainsID(id);
        }

        public override bool ContainsName(string name) {
            return _WidgetContainer.ContainsName(name);
        }

        /// <summary>
        /// On Add, triggers are grouped into one list per event; on Remove, an emptied list is
        /// dropped so Triggers only holds keys for events that still have triggers; any other
        /// action clears the whole index without rebuilding it.
        /// </summary>
        private void Widget_ElementCollectionChanged(object sender, ImmlCollectionChangedEventArgs e) {
            switch (e.Action) {
                case CollectionChangeAction.Add:
                    // if the element is a trigger, add to our trigger collection for quick lookup 
                    if (e.Element is Trigger) {
                        var trigger = e.Element as Trigger;
                        // The list is created on the first trigger for an event, so adding two
                        // Click triggers gives one Click key whose list has a count of two.
                        if (!Triggers.ContainsKey(trigger.Event)) Triggers.Add(trigger.Event, new ThreadSafeList<Trigger>());
                        Triggers[trigger.Event].Add(trigger);
                    }
                    // if the element is a define, store its value
                    else if (e.Element is Define) Set((e.Element as Define).Key, (e.Element as Define).GetValue());
                    break;
                case CollectionChangeAction.Remove:
                    if (e.Element is Trigger) {
                        var trigger = e.Element as Trigger;
                        Triggers[trigger.Event].Remove(trigger);
                        // remove the collection on the dictionary too as we no more contain this element
                        if (Triggers[trigger.Event].Count == 0) Triggers.Remove(trigger.Event);
                    }
                    break;
                default:
                    Triggers.Clear();
                    break;
            }
        }

        public override string ToString() {
            return Name + " {" + GetType().Name + "}";
        }

        public Item Item { get; set; }
        public double DownloadProgress {
            get { return _DownloadProgress; }
            set {
                // Assigning an unchanged value returns early, so PropertyChanged is raised only
                // when the progress actually changes.
                if (_DownloadProgress == value) return;
                _DownloadProgress = value;
                RaisePropertyChanged("DownloadProgress");
            }
        }
        public ThreadSafeDictionary<EventType, ThreadSafeList<Trigger>> Triggers { get; set; }

        public void SetParkEngine(IParkEngine parkEngine) {
            // The engine is only stored here and is passed on to the container when SetContainer
            // runs.
            _ParkEngine = parkEngine;
        }

        public void SetContainer(Container.Widget widget) {
            // The container can be attached once; a second call throws InvalidOperationException.
            if (_IsContainerSet) throw new InvalidOperationException();
            _WidgetContainer = widget;
            _WidgetContainer.SetParkEngine(_ParkEngine);
            // The base holds the values set before the container; the getters read the container now.
            _WidgetContainer.Position = base.Position;
            _WidgetContainer.Rotation = base.Rotation;
            _WidgetContainer.Size = base.Size;
            // The flag is set only after the engine and transform have been handed over.
            _IsContainerSet = true;
        }

        public List<ImmlElement> GetElements() {
            // Callers get a new list, so adding to or removing from it leaves the container's
            // Elements unchanged.
            return new List<ImmlElement>(_WidgetContainer.Elements);
        }

        public void Select() {
            _WidgetContainer.Select();
        }

        public void Deselect() {
            _WidgetContainer.Deselect();
        }

        public bool Enabled { get; set; }

        public void Update() {
            _WidgetContainer.Update();
        }

        public Dictionary<string, object> Defines {
            get { return _Defines; }
        }

        /// <summary>
        /// The explicit interface members pass straight through to the base class's Source, Get and
        /// Set.
        /// </summary>
        string IDownloadable.Source {
            get { return base.Source; }
            set { base.Source = value; }
        }

        object IDefineStore.Get(string key) {
            return base.Get(key);
        }

        void IDefineStore.Set(string key, object value) {
            base.Set(key, value);
        }
    }
}
