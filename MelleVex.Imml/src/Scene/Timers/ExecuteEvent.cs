/*
 * Passes a timeline call on to another element found by name. The Element string is looked up in
 * the park engine's context, the target has to implement ITimelineExecutable, and its Execute or
 * BeginExecute is called before Executed is raised. SetParkEngine has to run first, since both
 * paths read _ParkEngine.
 */
using System;
using MelleVex.Data;
using MelleVex.Imml.Scene.Timers;
using MelleVex.Common;
using MelleVex.FrameworkBase.ComponentModel;

namespace MelleVex.Imml.Scene.Timers
{
    public class ExecuteEvent : global::Imml.Scene.Timers.ExecuteEvent, ITimelineExecutable, IParkObject
    {
        /// <summary>
        /// Raised once the call has been passed on to the named element.
        /// </summary>
        public event EventHandler<TypedEventArgs<object>> Executed;

        public void Execute()
        {

            MelleVex.Data.ImmlElement element = null;
            

            // A missing name throws before any target is called and before Executed is raised.
            if (!_ParkEngine.Context.ContainsName(this.Element))
            {
                throw (new Exception("Element with name: " + this.Element + " was not found"));
            }
            else
            {
                element = _ParkEngine.Context.GetElementByName(this.Element);
            }

            // A named element that is not ITimelineExecutable also throws, so Executed is raised
            // only after the target's call has returned.
            if (!(element is ITimelineExecutable))
            {
                throw (new Exception("Element with name: " + this.Element + " is not timeline executable"));
            }
            else
            {
                (element as ITimelineExecutable).Execute();
            }
            Executed.Raise(this, null);
        }
        /// <summary>
        /// Takes event-style arguments and ignores both.
        /// </summary>
        public void Execute(object sender, object args)
        {
            Execute();
        }

        #region IParkObject Members
        private IParkEngine _ParkEngine;
        public void SetParkEngine(IParkEngine parkEngine)
        {
            _ParkEngine = parkEngine;
        }

        #endregion

        public void BeginExecute()
        {
            MelleVex.Data.ImmlElement element = null;


            if (!_ParkEngine.Context.ContainsName(this.Element))
            {
                throw (new Exception("Element with name: " + this.Element + " was not found"));
            }
            else
            {
                element = _ParkEngine.Context.GetElementByName(this.Element);
            }

            if (!(element is ITimelineExecutable))
            {
                throw (new Exception("Element with name: " + this.Element + " is not timeline executable"));
            }
            else
            {
                (element as ITimelineExecutable).BeginExecute();
            }
            // As in Execute, raised only after the lookup, the type check and the target's
            // BeginExecute have all succeeded.
            Executed.Raise(this, null);
        }
        public void BeginExecute(object sender, object args)
        {
            BeginExecute();
        }
    }
}
