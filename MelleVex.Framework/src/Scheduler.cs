using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MelleVex.Framework.Managers;
using MelleVex.FrameworkBase;
using MelleVex.FrameworkBase.ComponentModel;

namespace MelleVex.Framework
{
    /// <summary>
    /// Runs every active system scene's update task, and the queued custom tasks, once per call
    /// from the core update loop.
    /// </summary>
    public class Scheduler : IScheduler
    {
        private List<ISystemScene> _ScenesToExecute;
        internal bool EnableThreading { get; set; }
        internal int Frequency { get; set; }
        private Queue<ISystemTask> _CustomScheduledTasks;
        private TaskManager _TaskManager;
        private object _SceneLock;
        private DateTime _LastExecuted;

        /// <summary>
        /// Set by the constructor, so it refers to the most recently constructed scheduler.
        /// </summary>
        private static Scheduler _Instance;
        public static Scheduler Instance { get { return _Instance; } }

        internal Scheduler(TaskManager taskManager)
        {
            _TaskManager = taskManager;
            _ScenesToExecute = new List<ISystemScene>();
            _CustomScheduledTasks = new Queue<ISystemTask>();
            _SceneLock = new object();
            _Instance = this;
        }

        internal void Execute()
        {
            // Elapsed milliseconds since the previous call. On the first call _LastExecuted is
            // still DateTime default, so the first delta is very large.
            float time = (float)HighResClock.Now.Subtract(_LastExecuted).TotalMilliseconds;               

            // With threading enabled, only the system tasks run here. Custom tasks stay queued and
            // are not drained on this path.
            if (EnableThreading)
            {
                lock (_SceneLock)
                {
                    foreach (ISystemScene scene in _ScenesToExecute)
                    {
                        scene.SystemTask.Update(time);
                    }
                }
            }
            else
            {
                // The whole pass runs under _SceneLock, so SetScene and AddTask block until it
                // finishes.
                lock (_SceneLock)
                {
                    foreach (ISystemScene scene in _ScenesToExecute)
                    {
                        scene.SystemTask.Update(time);
                    }

                    // Unfinished tasks are collected and re-queued after the loop. Enqueuing them
                    // directly would make the while loop spin forever on a task that never
                    // completes.
                    List<ISystemTask> tasksNotComplete = new List<ISystemTask>();
                    while (_CustomScheduledTasks.Count > 0)
                    {
                        ISystemTask nextTask = _CustomScheduledTasks.Dequeue();
                        // Timing is bracketed by Add and Update under the task's name. Two queued
                        // tasks sharing a name share one statistics entry.
                        Core.InstrumentationProvider.Add(nextTask.Name);
                        nextTask.Update(time);
                        Core.InstrumentationProvider.Update(nextTask.Name);

                        if (!nextTask.IsComplete)
                        {
                            tasksNotComplete.Add(nextTask);
                        }
                        else
                        {
                            // Statistics are read before Remove, which discards them.
                            InstrumentationStatistics stats = Core.InstrumentationProvider.GetStatistics(nextTask.Name);
                            Core.InstrumentationProvider.Remove(nextTask.Name);
                            Core.LogProvider.Write("Task completed: " + nextTask.Name + ". Spent " + stats.TotalTime + "ms on this task", LogLevel.Message);

                        }
                    }

                    foreach (ISystemTask task in tasksNotComplete)
                    {
                        _CustomScheduledTasks.Enqueue(task);
                    }
                }                
            }
            // Stamped after the updates, so the next delta also counts the time spent updating
            // plus the loop's sleep.
            _LastExecuted = HighResClock.Now;
        }

        /// <summary>
        /// Replaces the set of executing scenes. The old scenes' tasks are waited on outside the
        /// lock so the update loop is not blocked during the wait.
        /// </summary>
        internal void SetScene(UniversalScene universalScene)
        {
            //Both the systems and nodes are stored in a dictionary where the key is the enum representing the system/node
            int systemTypesCount = Enum.GetValues(typeof(SystemType)).Length;

            //Get a list of the current tasks that are to be executed. This operation should be quick, and will allow us
            //to wait for only these tasks to complete
            List<ISystemTask> tasksToWaitFor = new List<ISystemTask>(systemTypesCount);

            //Lock the scene as we dont want the update loop to access the list whilst we're editing it
            lock (_SceneLock)
            {
                foreach (ISystemScene scene in _ScenesToExecute)
                {
                    tasksToWaitFor.Add(scene.SystemTask);
                }
                //Remove all the systems from the tasks to execute, so that next loop we dont
                //execute the same set of systems again
                _ScenesToExecute.Clear();
            }

            //Wait for systems to complete before applying changes to the graph in the next loop
            if (tasksToWaitFor.Count > 0)
            {
                _TaskManager.WaitForSystemTasks(tasksToWaitFor);
            }

            Dictionary<SystemType, ISystemScene> systemScenes = universalScene.GetSystemScenes();
            foreach (ISystemScene systemScene in systemScenes.Values)
            {
                // Scenes with no system task are never scheduled.
                if (systemScene.SystemTask != null)
                {
                    lock (_SceneLock)
                    {
                        _ScenesToExecute.Add(systemScene);
                    }
                }
            }           
            
        }

        /// <summary>
        /// Safe to call from any thread. The task first runs on the next non-threaded Execute.
        /// </summary>
        public void AddTask(ISystemTask task)
        {
            lock (_SceneLock)
            {
                _CustomScheduledTasks.Enqueue(task);
            }
        }

        /// <summary>
        /// Disposes queued custom tasks that implement IDisposable and empties the queue. System
        /// scene tasks are not touched.
        /// </summary>
        internal void Dispose()
        {
            lock (_SceneLock)
            {
                foreach (ISystemTask task in _CustomScheduledTasks)
                {
                    if (task is IDisposable)
                    {
                        (task as IDisposable).Dispose();
                    }
                }
                _CustomScheduledTasks.Clear();
            }

        }
    }
}
