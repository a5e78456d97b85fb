/*
 * Wraps an IMML script element so it can be run through a park engine's script engine, tracked as
 * a downloadable item and converted to and from IMML markup. SetParkEngine has to be called before
 * any Execute or BeginExecute call, because those methods use the engine without a null check.
 * ToImml and FromImml fall back to a new writer or reader when no engine has been set. Each of the
 * four execute methods first checks Payload. If it is null, the method logs an error and returns;
 * otherwise it hands the script to the engine and then raises Executed.
 */
using Imml.Scene.Controls;
using MelleVex.Data;
using MelleVex.Imml.Logging;
using MelleVex.Common;
using System;
using System.Linq;
using Vallerel;
using MelleVex.FrameworkBase.ComponentModel;

namespace MelleVex.Imml.Scene.Controls
{
    public class Script : global::Imml.Scene.Controls.Script, ITimelineExecutable, IParkObject, IVallerelDescribable, IDownloadable,IImmlConvertible
    {
        /// <summary>
        /// Set only through SetParkEngine and shared by the execute methods and the IMML conversion
        /// methods.
        /// </summary>
        private IParkEngine _ParkEngine;
        private double _DownloadProgress;

        /// <summary>
        /// Raised once the script has been handed to the script engine; the value is the custom
        /// data, or null.
        /// </summary>
        public event EventHandler<TypedEventArgs<object>> Executed;

        public override string ToString()
        {
            return this.Name +" {" + this.GetType().Name + "}";
        }

        public void BeginExecute()
        {
            if (this.Payload == null)
            {
                ImmlLogger.Log(new ImmlMessage(this.Name, ElementType.Script, ImmlMessageCategory.Error, "Attempt to execute script that doesn't have a payload"));
                return;
            }

            // The no-argument form passes null as the argument array, so Executed reports null
            // data.
            _ParkEngine.ScriptEngine.BeginExecute(this, null);
            Executed.Raise(this, null);
        }

        public void BeginExecute(object customSender, object customData)
        {
            if (this.Payload == null)
            {
                ImmlLogger.Log(new ImmlMessage(this.Name, ElementType.Script, ImmlMessageCategory.Error, "Attempt to execute script that doesn't have a payload"));
                return;
            }

            // Builds a two-element argument array: the sender as given, and the custom data
            // wrapped in an EventData. Executed still reports the unwrapped customData.
            _ParkEngine.ScriptEngine.BeginExecute(this, new object[] { customSender, new EventData() { Data = customData} });
            Executed.Raise(this, customData);
        }

        public void Execute()
        {
            if (this.Payload == null)
            {
                ImmlLogger.Log(new ImmlMessage(this.Name, ElementType.Script, ImmlMessageCategory.Error, "Attempt to execute script that doesn't have a payload"));
                return;
            }

            // This has the same guard and argument shape as BeginExecute(), but it calls the
            // engine's Execute instead of BeginExecute.
            _ParkEngine.ScriptEngine.Execute(this, null);
            Executed.Raise(this, null);
        }

        public void Execute(object customSender, object customData)
        {
            if (this.Payload == null)
            {
                ImmlLogger.Log(new ImmlMessage(this.Name, ElementType.Script, ImmlMessageCategory.Error, "Attempt to execute script that doesn't have a payload"));
                return;
            }

            _ParkEngine.ScriptEngine.Execute(this, new object[] { customSender, new EventData() { Data = customData } });
            Executed.Raise(this, customData);
        }

        public void SetParkEngine(IParkEngine parkEngine)
        {
            _ParkEngine = parkEngine;
        }

        #region IDownloadable
        /// <summary>
        /// The explicit interface member reads and writes the base Source, so the interface and the
        /// inherited property share one value.
        /// </summary>
        string IDownloadable.Source
        {
            get { return base.Source; }
            set { base.Source = value; }
        }

        //we have to declare the shadowed Source property here again because we do not want to include it in object reflection

        public Item Item
        {
            get;
            set;
        }
        
        public double DownloadProgress
        {
            get
            {
                return _DownloadProgress;
            }
            set
            {
                // Setting an equal value returns early, so assigning 0.5 twice raises
                // PropertyChanged only once.
                if (_DownloadProgress == value)
                    return;

                _DownloadProgress = value;

                RaisePropertyChanged("DownloadProgress");
            }
        }
        #endregion

        #region IImmlConvertible Members

        /// <summary>
        /// Uses the engine's writer when an engine is set, and otherwise a new ImmlWriter, so
        /// serialization works before SetParkEngine is called.
        /// </summary>
        public string ToImml()
        {
            //Serialize to xml using IMML writer
            if (_ParkEngine == null)
            {
                return new MelleVex.Imml.IO.ImmlWriter().Write(this, false);
            }
            else
            {
                return _ParkEngine.ImmlWriter.Write(this, false);
            }

        }

        /// <summary>
        /// The markup is read into this instance rather than into a new object, so existing
        /// properties are overwritten by what the reader sets.
        /// </summary>
        public void FromImml(string imml)
        {
            //Serialize from xml using IMML reader
            if (_ParkEngine == null)
            {
                // The reader fills this instance from the markup.
                new MelleVex.Imml.IO.ImmlReader().Read(imml, this);
            }
            else
            {
                _ParkEngine.ImmlReader.Read(imml, this);
            }
        }
        #endregion

    }

    #region Required for events on raising elements
    /// <summary>
    /// Event arguments that carry a single IMML element.
    /// </summary>
    public class AddElementArgs : EventArgs
    {
        public ImmlElement Element { get; set; }
    }
    #endregion
}
