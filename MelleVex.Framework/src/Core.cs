using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using MelleVex.Framework.Managers;
using MelleVex.FrameworkBase;
using MelleVex.FrameworkBase.ComponentModel;
using MelleVex.FrameworkBase.Collections;
using System.Threading;

namespace MelleVex.Framework
{
    /// <summary>
    /// Owns the background update thread. LogProvider and InstrumentationProvider are static, so
    /// each new Core replaces them for everyone.
    /// </summary>
    public class Core : IDisposable
    {
        public static ILogProvider LogProvider { get; private set; }
        internal static IInstrumentationProvider InstrumentationProvider { get; private set; }
        
        private TaskManager _TaskManager;        
        private ChangeManager _SceneChangeManager;
        private ChangeManager _ObjectChangeManager;

        private UniversalScene _UniversalScene;
        private Scheduler _Scheduler;
        private Thread _CoreThread;
        private string _SystemDirectory;
        private volatile bool _ContinueUpdate;

        public Core(ILogProvider log)
        {
            LogProvider = log;
            // Must exist before the scheduler runs, because Execute records task timings through
            // it.
            InstrumentationProvider = new Instrumentation();
            _CoreThread = new Thread(_UpdateLoop);
            _CoreThread.Name = "Core Framework Thread";
        }

        public void LoadSystems(string systemDirectory)
        {
            //Search the designated directory for .dll files.            
            _SystemDirectory = systemDirectory;
            _LoadSystems();
        }

        public void Start()
        {
            _ObjectChangeManager = new ChangeManager();
            _SceneChangeManager = new ChangeManager();
            
            _UniversalScene = new UniversalScene(_SceneChangeManager, _ObjectChangeManager);
            // Thread count comes from the "Threads" environment variable.
            _TaskManager = new TaskManager();
            _TaskManager.Initialise(EnvironmentVariables.GetValue<int>("Threads"));
            _Scheduler = new Scheduler(_TaskManager);
            // Installs an empty universal scene so the loop has a valid, possibly empty, scene
            // list before any CreateScene call.
            _Scheduler.SetScene(_UniversalScene);
            // Set before the thread starts, so a Dispose straight after Start is not overwritten.
            _ContinueUpdate = true;
            _CoreThread.Start();            
        }

        private void _LoadSystems()
        {
            if (!Directory.Exists(_SystemDirectory))
            {
                LogProvider.Write("No systems were found to load", LogLevel.Warning);
               
                return;
            }
            // Searches subfolders as well. An assembly that fails to load or reflect is skipped and
            // logged by the catch.
            string[] files = Directory.GetFiles(_SystemDirectory, "*.dll", System.IO.SearchOption.AllDirectories);


            foreach (string file in files)
            {
                try
                {
                    Assembly assembly = Assembly.LoadFrom(file);
                    Type[] types = assembly.GetTypes();
                    foreach (Type type in types)
                    {
                        if (type.IsClass && !type.IsAbstract)
                        {
                            // Matches the interface by simple name only, so any interface named
                            // ISystem qualifies.
                            if (type.GetInterface(typeof(ISystem).Name) != null)
                            {
                                string typeString = type.ToString();
                                try
                                {
                                    ISystem system = (ISystem)assembly.CreateInstance(typeString);
                                    // The first system found for a type wins. Later ones are
                                    // instantiated and then dropped, which avoids the exception from
                                    // Add.
                                    if (SystemManager.Get(system.SystemType) == null)
                                    {
                                        SystemManager.Add(system);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    // one faulty system does not stop the others in its assembly
                                    LogProvider.Write("System " + typeString + " in " + file + " could not be loaded: " + exc.Message, LogLevel.Warning);
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    LogProvider.Write("Systems in " + file + " could not be loaded: " + exc.Message, LogLevel.Warning);
                }
            }
            
        }

        /// <summary>
        /// Runs on _CoreThread. Only the Graphics system is initialised here, with the window
        /// handle from the "Handle" environment variable.
        /// </summary>
        private void _UpdateLoop()
        {
            _ObjectChangeManager.SetTaskManager(_TaskManager);
            _SceneChangeManager.SetTaskManager(_TaskManager);
            List<ISystem> systems = SystemManager.GetSystems();
            foreach (ISystem system in systems)
            {
                if (system.SystemType == SystemType.Graphics)
                {
                    PropertyCollection properties = new PropertyCollection();
                    properties.SetValue("Handle", EnvironmentVariables.GetValue<IntPtr>("Handle"));
                    system.Initialise(properties, Scheduler.Instance);
                }
                
            }

            while (_ContinueUpdate)
            {
                _Scheduler.Execute();

                _ObjectChangeManager.DistributeQueuedChanges(null, new List<ChangeType>() { ChangeType.Child });
                _SceneChangeManager.DistributeQueuedChanges(null, new List<ChangeType>() { ChangeType.Child });

                // Fixed sleep of 16 ms, so one iteration takes 16 ms plus the work done. The
                // scheduler's delta reflects that total.
                Thread.Sleep(16);
            }

            // Cleanup happens on the core thread after Dispose clears the flag. It waits for the
            // current iteration to finish and never interrupts it.
            Scheduler.Instance.Dispose();
            _TaskManager.Dispose();
        }

        public void Dispose()
        {
            // Only signals the loop to stop and does not join the thread.
            _ContinueUpdate = false;
        }

        /// <summary>
        /// Builds one system scene per system actually used by the description's nodes, then makes
        /// the new scene the one the scheduler runs.
        /// </summary>
        public UniversalScene CreateScene(ISceneDescription sceneDescription)
        {
           UniversalScene universalScene = new UniversalScene(_SceneChangeManager, _ObjectChangeManager);
           //First create our list of systems, one for each type this scene will ever use.
           //We use it generated here to initialise every object created.
           Dictionary<ISystem, ISystemScene> systemSceneList = new Dictionary<ISystem, ISystemScene>();

           //Create objects with systems
           //1) Get registered systems for each object in our scene description. Create System Scene if it does not exist.
           //2) Use the registered systems for each object that was described in our scene description.
           foreach (ISceneNode node in sceneDescription.Nodes)
           {
               List<ISystem> systems = SystemManager.GetSystems(node.Type);
               foreach (ISystem system in systems)
               {
                   //Create system scene (if it does not already exist)
                   if (!systemSceneList.ContainsKey(system))
                   {
                       ISystemScene systemScene = universalScene.Extend(system);
                       systemSceneList.Add(system, systemScene);
                   }

                   //Create object and extend object with system
                   UniversalObject universalObject = universalScene.CreateObject(node.GetProperty<string>("Name"));
                   ISystemObject systemObject = universalObject.Extend(systemSceneList[system], node);         
                   systemObject.Initialise(node.GetProperties());
               }
           }

           // Blocks until the previous scene's running tasks complete.
           _Scheduler.SetScene(universalScene);
           return universalScene;
        }

        /// <summary>
        /// Creates an object for every system type the specified ScenenNode exists for. The created
        /// objects are inserted into the specified UniversalScene.
        /// </summary>
        public void InsertNode(ISceneNode node, UniversalScene universalScene)
        {
            //Get all systems this node supports
            List<ISystem> systems = SystemManager.GetSystems(node.Type);

            //get system scenes for every system
            Dictionary<SystemType, ISystemScene> systemScenes = universalScene.GetSystemScenes();
            // Only systems that already have a scene in universalScene get an object. A system new
            // to this node type is not extended.
            foreach (ISystemScene systemScene in systemScenes.Values)
            {
                //If the systems for this scene system type is contained in the system list for matching that node type..
                if (systems.Contains(systemScene.System))
                {
                    //Create object and extend object with system
                    UniversalObject universalObject = universalScene.CreateObject(node.GetProperty<string>("Name"));
                    ISystemObject systemObject = universalObject.Extend(systemScenes[systemScene.System.SystemType], node);
                    systemObject.Initialise(node.GetProperties());
                }
            }
        }
    }
}
