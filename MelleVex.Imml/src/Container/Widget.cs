/*
 * A document that is also a park object: it stores its own position, rotation and size, hands the
 * engine to its IParkObject children, and fans ApplyTransform, Select, Deselect and Update out to
 * the direct children that support each call. Children added after an engine is set receive it
 * through the collection-changed handler hooked up in the constructor.
 */
using SlimDX;
using MelleVex.Common;
using MelleVex.Data;
using MelleVex.Data.EventArg;

namespace MelleVex.Imml.Container
{
    /// <summary>
    /// Holds the elements of a widget's own document; the Widget element hands its transform and
    /// engine on to it and passes lookups, selection and updates through it.
    /// </summary>
    public class Widget : ImmlDocument, IParkObject
    {
        /// <summary>
        /// Stays null until SetParkEngine runs; while it is null, added children get no engine.
        /// </summary>
        private IParkEngine _ParkEngine;
        private Vector3 _Position;
        private Vector3 _Rotation;
        private Vector3 _Size;

        public Widget()
        {
            // Elements added later get the engine that is set at that moment; those added while
            // there is none get it from SetParkEngine.
            ElementCollectionChanged += Widget_ElementCollectionChanged;
        }

        /// <summary>
        /// Position, Rotation and Size are only stored and announced here; ApplyTransform below
        /// does not read them.
        /// </summary>
        public Vector3 Position
        {
            get { return _Position; }
            set
            {
                if (_Position == value)
                    return;
                Vector3 oldValue = _Position;
                _Position = value;
                RaisePropertyChanged("Position", oldValue, _Position);
            }
        }

        public Vector3 Rotation
        {
            get { return _Rotation; }
            set
            {
                if (_Rotation == value)
                    return;
                Vector3 oldValue = _Rotation;
                _Rotation = value;
                RaisePropertyChanged("Rotation", oldValue, _Rotation);
            }
        }

        public Vector3 Size
        {
            get { return _Size; }
            set
            {
                if (_Size == value)
                    return;
                Vector3 oldValue = _Size;
                _Size = value;
                RaisePropertyChanged("Size", oldValue, _Size);
            }
        }

        /// <summary>
        /// The field is set before the loop, so a child added afterwards picks up this engine in
        /// the handler. A null engine is handed on as it is, and only direct children are reached;
        /// a nested widget passes the engine on in its own SetParkEngine.
        /// </summary>
        public void SetParkEngine(IParkEngine parkEngine)
        {
            _ParkEngine = parkEngine;
            foreach (ImmlElement element in Elements)
            {
                if (element is IParkObject)
                    (element as IParkObject).SetParkEngine(parkEngine);
            }
        }

        void Widget_ElementCollectionChanged(object sender, ImmlCollectionChangedEventArgs e)
        {
            // Only additions are handled, so a removed child keeps the engine it was given.
            if (e.Action == System.ComponentModel.CollectionChangeAction.Add && e.Element is IParkObject && _ParkEngine != null)
                (e.Element as IParkObject).SetParkEngine(_ParkEngine);
        }

        /// <summary>
        /// Children that do not implement ITransformable are skipped.
        /// </summary>
        public void ApplyTransform()
        {
            foreach (ImmlElement element in Elements)
            {
                if (element is ITransformable)
                    (element as ITransformable).ApplyTransform();
            }
        }

        public void Select()
        {
            foreach (ImmlElement element in Elements)
            {
                if (element is ISelectable)
                    (element as ISelectable).Select();
            }
        }

        public void Deselect()
        {
            foreach (ImmlElement element in Elements)
            {
                if (element is ISelectable)
                    (element as ISelectable).Deselect();
            }
        }

        public void Update()
        {
            foreach (ImmlElement element in Elements)
            {
                // Disabled updatables are skipped; Enabled is checked on every call, so toggling
                // it takes effect on the next Update.
                if (element is IUpdatable && (element as IUpdatable).Enabled)
                    (element as IUpdatable).Update();
            }
        }
    }
}
