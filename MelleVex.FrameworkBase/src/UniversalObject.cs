/*
 * Holds one system object per SystemType for a named scene object and wires them together through
 * ChangeManager. Extend sets this instance as the system object's parent and registers this
 * instance for all of its changes. It then registers the object with every system scene and every
 * other held system object whose wanted changes overlap its possible ones, in both directions.
 * Unextend undoes those registrations before the scene destroys the object. Changes reaching
 * ChangeOccurred go on to the owning UniversalScene only for All, Geometry or Graphics.
 * ChangeManager must be assigned before Extend or Unextend is called, since the constructor leaves
 * it null.
 */
using System;
using System.Collections.Generic;

using MelleVex.FrameworkBase.ComponentModel;
using MelleVex.FrameworkBase.Math;

namespace MelleVex.FrameworkBase
{
    /// <summary>
    /// Represents an instance of an object
    /// </summary>
    public class UniversalObject : Subject, IObserver, ITransformable
    {
        #region Private member variables

        private List<ObserverRequest>                _Observers;
        /// <summary>
        /// Keyed by SystemType, so an object holds at most one system object per system; Unextend
        /// finds the one to remove by the scene's SystemType.
        /// </summary>
        private Dictionary<SystemType, ISystemObject> _SystemObjects;
        private object                               _NotifyLock;
        private UniversalScene                       _Scene;

        #endregion

        #region Public properties

        public String Name { get; private set; }
        public Matrix Matrix { get; set; }
        public IChangeManager ChangeManager { get; set; }

        #endregion

        #region Constructor

        public UniversalObject(UniversalScene scene, String name)
        {
            _Scene        = scene;
            Name          = name;
            _NotifyLock   = new object();
            _Observers     = new List<ObserverRequest>();
            _SystemObjects = new Dictionary<SystemType, ISystemObject>();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Extends an object with a given system
        /// </summary>
        /// <param name="scene"></param>
        /// <returns></returns>
        public ISystemObject Extend(ISystemScene scene, ISceneNode sceneNode)
        {
            // Only scene is checked here; sceneNode is handed to CreateObject as it is.
            if (scene == null) 
                throw new ArgumentNullException("scene");

            ISystemObject systemObject = scene.CreateObject(sceneNode);

            Extend(systemObject);

            return systemObject;
        }

        /// <summary>
        /// Extends an object with a given system
        /// </summary>
        /// <param name="systemObject"></param>
        public void Extend(ISystemObject systemObject)
        {
            systemObject.Parent = this;

            List<ChangeType>   objPotChanges     = systemObject.GetPotentialSystemChanges();
            List<ChangeType>   objDesireChanges  = systemObject.GetDesiredSystemChanges();
            Dictionary<SystemType, ISystemScene> systemScenes = _Scene.GetSystemScenes();

            // This instance is registered for every change type and every system, so any change
            // from the system object can reach ChangeOccurred, which then filters it.
            ChangeManager.Register(systemObject, new List<ChangeType>() { ChangeType.All },
                                    this, new List<SystemType>() { SystemType.All });            

            foreach (ISystemScene systemScene in systemScenes.Values)
            {

                // A scene is registered only if at least one change the object can make is one the
                // scene wants, and then only for the scene's wanted types.
                if (_IsMatch(objPotChanges, systemScene.GetDesiredSystemChanges()))
                {
                    ChangeManager.Register(systemObject, systemScene.GetDesiredSystemChanges(),
                                        systemScene, new List<SystemType>() { SystemType.All });
                }
            }

            // Pairing runs against objects added earlier, so each pair is wired once, when its
            // later member joins; the new object is not yet in the dictionary, so it is never
            // paired with itself.
            foreach (ISystemObject otherSystemObject in _SystemObjects.Values)
            {
                if (_IsMatch(otherSystemObject.GetPotentialSystemChanges(), objDesireChanges))
                {
                    ChangeManager.Register(otherSystemObject, systemObject.GetDesiredSystemChanges(),
                                            systemObject, new List<SystemType>() { SystemType.All });
                }

                if (_IsMatch(objPotChanges, otherSystemObject.GetDesiredSystemChanges()))
                {
                    ChangeManager.Register(systemObject, otherSystemObject.GetDesiredSystemChanges(),
                                            otherSystemObject, new List<SystemType>() { SystemType.All });
                }

            }

            // Added last; Dictionary.Add throws when an object with the same SystemType is already
            // held.
            _SystemObjects.Add(systemObject.SystemType, systemObject);
        }

        /// <summary>
        /// Unextends the object
        /// </summary>
        /// <param name="systemScene"></param>
        public void Unextend(ISystemScene systemScene)
        {

            // The scene's SystemType selects the object, so it must match the key under which
            // Extend stored it.
            if (!_SystemObjects.ContainsKey(systemScene.System.SystemType))
                throw new Exception("The object to delete doesn't exist in the scene");

            ISystemObject systemObject = _SystemObjects[systemScene.System.SystemType];

            // unregister if they are registered
            foreach (ISystemObject otherSystemObject in _SystemObjects.Values)
            {
                // Skips the object being removed, since Extend never paired an object with itself.
                if (systemObject != otherSystemObject)
                {
                    ChangeManager.Unregister(otherSystemObject, systemObject);
                    ChangeManager.Unregister(systemObject, otherSystemObject);
                }
            }                        

            Dictionary<SystemType, ISystemScene> systemScenes = _Scene.GetSystemScenes();                    

            foreach (ISystemScene otherSystemScene in systemScenes.Values)
            {
                // Tried for every system scene, whether or not Extend registered the object with
                // it.
                ChangeManager.Unregister(systemObject, otherSystemScene);
            }
                       
            // unregister from scene
            ChangeManager.Unregister(systemObject, this);

            // destroy object from system
            systemScene.DestroyObject(systemObject);            
            // Removal comes after the loops, because changing the dictionary while enumerating its
            // Values would throw.
            _SystemObjects.Remove(systemScene.System.SystemType);
            
        }



        /// <summary>
        /// Returns true as soon as one possible change appears in desiredChanges; for possible
        /// {Geometry, Graphics} and desired {Graphics} it returns true on the second element, and
        /// an empty possible list gives false.
        /// </summary>
        bool _IsMatch(List<ChangeType> potentialChanges, List<ChangeType> desiredChanges)
        {
            foreach (ChangeType changeType in potentialChanges)
            {
                if (desiredChanges.Contains(changeType))
                    return true;
            }

            return false;
        }

        #endregion

        #region Overridden public methods

        /// <summary>
        /// Occurs when observers are notified of a change
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="changeTypes"></param>
        public void ChangeOccurred(ISubject subject, List<ChangeType> changeTypes)
        {
            // A list holding only types other than these three never reaches the scene.
            if (changeTypes.Contains(ChangeType.All) || changeTypes.Contains(ChangeType.Geometry) || changeTypes.Contains(ChangeType.Graphics))
                _Scene.ChangeOccurred(subject, changeTypes);
        }

        /// <summary>
        /// Returns the changes that can occur on behalf of an object
        /// </summary>
        /// <returns></returns>
        public override List<ChangeType> GetPotentialSystemChanges()
        {
            // A new list is built on each call, so a caller that changes it does not alter later
            // results.
            return new List<ChangeType>() {ChangeType.All, 
                                          ChangeType.Geometry,
                                          ChangeType.Graphics };
        }

        #endregion
    }

    #region WebNavigationToken

    /// <summary>
    /// Carries a navigation target and its request; Uri and WebRequest are fixed at construction,
    /// while Cancel can be set afterward.
    /// </summary>
    public class WebNavigationToken
    {
        public Boolean Cancel { get; set; }


        public Uri Uri { get; private set; }

        public System.Net.WebRequest WebRequest { get; private set;}


        /// <summary>
        /// Creates a web navigation token
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="webRequest"></param>
        public WebNavigationToken(Uri uri, System.Net.WebRequest webRequest)
        {
            Uri = uri;
            WebRequest = webRequest;
        }
    }

    #endregion
}
