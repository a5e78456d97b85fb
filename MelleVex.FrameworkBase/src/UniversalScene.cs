/*
 * Keeps one scene per system type and a list of named objects, and connects them through two
 * change managers. Extend asks a system to create its scene and registers that scene on the scene
 * change manager with this scene in the observer position; CreateObject does the same for each new
 * object and hands it the object change manager. CreateObjectLink registers subject-observer pairs
 * on the object change manager. ChangeOccurred reacts to scene notifications, routing extend
 * requests to objects found by name.
 */
using System;
using System.Collections.Generic;

namespace MelleVex.FrameworkBase
{
    /// <summary>
    /// Extend specific systems onto virtual objects
    /// </summary>
    public class UniversalScene : IObserver
    {
        #region Fields

        /// <summary>
        /// Collection of scenes in the universal scene
        /// </summary>
        Dictionary<SystemType, ISystemScene> _SystemScenes;

        /// <summary>
        /// Collection of all the virtual objects in a universal scene
        /// </summary>
        List<UniversalObject> _UniversalObjects;

        /// <summary>
        /// Every link made by either CreateObjectLink overload is appended here.
        /// </summary>
        List<ObjectLinkData> _ObjectLinks;

        /// <summary>
        /// The scene manager carries the system-scene and object registrations made with this scene
        /// as observer; the object manager carries links between objects and is assigned to every
        /// created object.
        /// </summary>
        protected IChangeManager _SceneChangeManager;
        protected IChangeManager _ObjectChangeManager;
        #endregion

        #region Constructors
        /// <summary>
        /// Initialize a new universal scene
        /// </summary>
        /// <param name="sceneChangeManager"></param>
        /// <param name="objectChangeManager"></param>
        public UniversalScene(IChangeManager sceneChangeManager, IChangeManager objectChangeManager)
            : base()
        {
            this._SceneChangeManager = sceneChangeManager;
            this._ObjectChangeManager = objectChangeManager;
            this._ObjectLinks = new List<ObjectLinkData>();
            this._SystemScenes = new Dictionary<SystemType, ISystemScene>();
            this._UniversalObjects = new List<UniversalObject>();
        }

        #endregion

        #region Functions

        /// <summary>
        /// Extends the functionality of the current universal scene environment with a new system
        /// </summary>
        /// <param name="system"></param>
        /// <returns></returns>
        public ISystemScene Extend(ISystem system)
        {
            // Only one scene per system type; a second Extend for the same type throws before
            // CreateScene is called.
            if (_SystemScenes.ContainsKey(system.SystemType)) throw new Exception("The scene for the specified system type already exists");

            // Create a new scene for the system and subscribe it to this universal scene
            ISystemScene systemScene = system.CreateScene();

            // A null scene from CreateScene is returned to the caller without being stored or
            // registered.
            if (systemScene != null)
            {
                _SystemScenes.Add(system.SystemType, systemScene);

                // Subscribe the system scene as an observer to this universal scene. Universal object creations
                // will be passed to the system scene in the form of a scene creation change.
                _SceneChangeManager.Register(systemScene, new List<ChangeType>() { ChangeType.All }, this, new List<SystemType>() { SystemType.All });
            }

            return systemScene;
        }

        /// <summary>
        /// Unextend the functionality of the universal scene
        /// </summary>
        public void Unextend(ISystemScene systemScene)
        {
            var system = systemScene.System;

            // Removal is keyed by the system's type, so the scene must report its System and that
            // type must already be registered.
            if (system == null) throw new Exception("No system to unextend");

            if (!_SystemScenes.ContainsKey(system.SystemType)) throw new Exception("The scene to delete for the system type does not exist");

            // The map entry and the registration are removed before DestroyScene, so the scene is
            // already out of the map when the system tears it down.
            _SystemScenes.Remove(system.SystemType);
            _SceneChangeManager.Unregister(systemScene, this);

            // Destroy the system scene
            system.DestroyScene(systemScene);
            
        }

        public Dictionary<SystemType, ISystemScene> GetSystemScenes()
        {
            // The live dictionary is returned, so changes by the caller alter this scene's state.
            return this._SystemScenes;
        }

        public UniversalObject CreateObject(string name)
        {
            UniversalObject universalObject = new UniversalObject(this, name);
            universalObject.ChangeManager = this._ObjectChangeManager;
            _UniversalObjects.Add(universalObject);
            // Null is passed for system types here, where Extend passes a list holding
            // SystemType.All.
            _SceneChangeManager.Register(universalObject, new List<ChangeType>() { ChangeType.All }, this, null);
            return universalObject;
        }

        public void DestroyObject(UniversalObject universalObject)
        {
            _SceneChangeManager.Unregister(universalObject, this);
            // List.Remove drops the first matching entry and returns false without throwing if the
            // object is absent.
            _UniversalObjects.Remove(universalObject);
        }

        public UniversalObject FindObject(string name)
        {
            // Names need not be unique; the first object created with the name wins, and null
            // means no match.
            foreach (var o in _UniversalObjects)
            {
                if (name == o.Name) return o;
            }

            return null;
        }

        public void CreateObjectLink(ISystemObject subject, ISystemObject observer)
        {
            // Interests are the subject's potential changes followed by the observer's desired
            // ones, duplicates kept; if both are empty nothing is registered, recorded or
            // notified.
            List<ChangeType> interests = subject.GetPotentialSystemChanges();
            interests.AddRange(observer.GetDesiredSystemChanges());

            if (interests.Count > 0)
            {
                _ObjectChangeManager.Register(subject, interests, observer, new List<SystemType>() { SystemType.All });
                ObjectLinkData link = new ObjectLinkData() { Subject = subject, Observer = observer };
                _ObjectLinks.Add(link);
                // The subject is told of the link with ChangeType.Link here and with
                // ChangeType.ParentLink in the UniversalObject overload.
                subject.NotifyChanges(new List<ChangeType>() { ChangeType.Link });
            }
        }

        public void CreateObjectLink(UniversalObject subject, ISystemObject observer)
        {
            List<ChangeType> interests = subject.GetPotentialSystemChanges();
            interests.AddRange(observer.GetDesiredSystemChanges());

            if (interests.Count > 0)
            {
                _ObjectChangeManager.Register(subject, interests, observer, new List<SystemType>() { SystemType.All });
                ObjectLinkData link = new ObjectLinkData() { Subject = subject, Observer = observer };
                _ObjectLinks.Add(link);
                subject.NotifyChanges(new List<ChangeType>() { ChangeType.ParentLink });
            }
        }

        public List<UniversalObject> GetObjects()
        {
            return _UniversalObjects;
        }

        public void ChangeOccurred(ISubject subject, List<ChangeType> changeTypes)
        {
            // Subjects sending CreateObject or ExtendObject must be ISceneBase, because sceneBase
            // is used without a null check.
            ISceneBase sceneBase = subject as ISceneBase;

            foreach (ChangeType changeType in changeTypes)
            {
                switch (changeType)
                {
                    case ChangeType.CreateObject:
                        sceneBase.GetCreateObjects();
                        break;
                    case ChangeType.ExtendObject:
                        var extendObjectData = sceneBase.GetExtendObjects();
                        foreach (var e in extendObjectData)
                        {
                            // Extend data naming no known object is skipped; otherwise the scene
                            // builds the extension from the name and custom data and the object
                            // takes it.
                            var universalObject = FindObject(e.Name);
                            if (universalObject != null)
                            {
                                universalObject.Extend(sceneBase.ExtendObject(e.Name, e.CustomData));
                            }
                        }
                        break;
                    case ChangeType.UnextendObject:
                        break;
                }
            }
        }

        #endregion
    }
}
