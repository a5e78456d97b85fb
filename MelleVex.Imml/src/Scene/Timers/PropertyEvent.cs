/*
 * Sets one property on a named scene element when the timeline fires it, or eases that property
 * toward a target value one step per call. Both paths use the same lookup. The engine's current
 * context resolves the element by name, then the target path resolves a reflected property and the
 * object that owns it. Each failed lookup is logged against the parent timeline and ends the call.
 * Execute parses the event's string Value to the property's type, while Tween reads the current
 * value and writes the step returned by ValueTweener.
 */
using MelleVex.Data;
using MelleVex.Imml.Logging;
using System.Reflection;
using MelleVex.Common;
using MelleVex.FrameworkBase.ComponentModel;

namespace MelleVex.Imml.Scene.Timers
{
    /// <summary>
    /// MelleVex specialization of the PropertyEvent contained in the Imml specification
    /// </summary>
    public class PropertyEvent : global::Imml.Scene.Timers.PropertyEvent, ITimelineExecutable, IParkObject
    {
        /// <summary>
        /// Set only through SetParkEngine. Every element lookup reads its Context, so it must be
        /// set before Execute, BeginExecute or Tween runs.
        /// </summary>
        private IParkEngine _ParkEngine;

        /// <summary>
        /// Raised once the property has been set.
        /// </summary>
        public event System.EventHandler<TypedEventArgs<object>> Executed;

        #region ITimelineExecutable
        /// <summary>
        /// Executes the PropertyEvent
        /// </summary>
        public void Execute()
        {
            // A missing element has already been logged by _GetElement, so the event ends here and
            // Executed is not raised.
            ImmlElement element = this._GetElement();
            if(element == null)
            {
                return;
            }

            object ownerElement = null;
            // The value is later set on ownerElement, the object returned by the path lookup,
            // which is not necessarily element itself.
            PropertyInfo pInfo = this._GetProperty(element, out ownerElement);
            if (pInfo == null)
            {
                return;
            }
            
            this._SetProperty(pInfo, ownerElement);

            // Raised even when _SetProperty caught a parse or set failure, because that method
            // logs the failure rather than throwing.
            this.Executed.Raise(this, null);
        }
        
        /// <summary>
        /// Executes the PropertyEvent
        /// </summary>
        /// <param name="sender">The object executing</param>
        /// <param name="args">The arguments (if applicable)</param>
        public void Execute(object sender, object args)
        {
            // The sender and args are ignored, so both overloads behave the same.
            this.Execute();
        }
        #endregion

        #region IParkObject
        /// <summary>
        /// Converts the event's string Value to the property's declared type and assigns it on the
        /// owner. Any exception from parsing or from the setter is caught and logged under the
        /// parent timeline's name, and the property keeps its previous value.
        /// </summary>
        private void _SetProperty(PropertyInfo pInfo, object ownerElement)
        {
            try
            {
                object value = TypeConvert.Parse(this.Value, pInfo.PropertyType);
                pInfo.SetValue(ownerElement, value, null);
            }
            catch
            {
                ImmlLogger.Log(new ImmlMessage(
                    ((ImmlElement)this.Parent).Name,
                    ElementType.Timeline,
                    ImmlMessageCategory.Error,
                    "Invalid value specified for target of type " + pInfo.Name));
            }
        }

        private PropertyInfo _GetProperty(ImmlElement element, out object ownerElement)
        {
            // Resolves this.Target as a path starting from element. A null result means no
            // property matched the path.
            PropertyInfo pInfo = Util.GetProperty(element, this.Target, out ownerElement);
            if (pInfo == null)
            {
                ImmlLogger.Log(new ImmlMessage(
                    ((ImmlElement)this.Parent).Name,
                    ElementType.Timeline,
                    ImmlMessageCategory.Error,
                    "Invalid target path specified for element of type " + element.GetType().Name));

                return null;
            }

            return pInfo;
        }

        private ImmlElement _GetElement()
        {
            ImmlElement element = null;

            // An Element name equal to the context's own name selects the context itself. The
            // as-cast yields null if the context is not an ImmlElement, and callers then return.
            if (this._ParkEngine.Context.Name == this.Element)
            {
                element = this._ParkEngine.Context as ImmlElement;
            }
            else
            {
                // Checked before GetElementByName so that an unknown name is logged with the name
                // itself and null is returned.
                if (!this._ParkEngine.Context.ContainsName(this.Element))
                {
                    ImmlLogger.Log(new ImmlMessage(
                        ((ImmlElement)this.Parent).Name,
                        ElementType.Timeline,
                        ImmlMessageCategory.Error,
                        "Unable to find element with name " + this.Element + " in the current document"));
                    return null;
                }

                element = this._ParkEngine.Context.GetElementByName(this.Element);
            }

            return element;
        }

        /// <summary>
        /// Sets the park engine (required)
        /// </summary>
        /// <param name="parkEngine">A reference to the current Park Engine</param>
        public void SetParkEngine(IParkEngine parkEngine)
        {
            this._ParkEngine = parkEngine;
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Each call moves the property one step toward its destination. Only float, Vector3 and
        /// RGB are handled; the timeline eases no other type.
        /// </summary>
        internal void Tween(TweenInstruction tweenInstruction)
        {
            // A null destination can never be reached, so the instruction is marked complete and
            // the timeline stops asking for further steps.
            if (tweenInstruction.DestinationValue == null)
            {
                ImmlLogger.Log(new ImmlMessage(
                        ((ImmlElement)this.Parent).Name,
                        ElementType.Timeline,
                        ImmlMessageCategory.Error,
                        "Invalid value specified for target type."));
                tweenInstruction.IsComplete = true;
                return;
            }

            // locate element and get propertyinfo
            ImmlElement element = this._GetElement();
            if (element == null)
            {
                return;
            }

            object ownerElement = null;
            PropertyInfo pInfo = this._GetProperty(element, out ownerElement);
            if (pInfo == null)
            {
                return;
            }

            // The runtime type of the current value picks the branch. A value of any other type
            // leaves both the property and IsComplete unchanged.
            object value = pInfo.GetValue(ownerElement, null);
            if (value is float)
            {
                float currentValue = (float)value;
                float newValue = ValueTweener.Tween(currentValue, tweenInstruction);
                
                pInfo.SetValue(ownerElement, newValue, null);

                // Completion requires exact equality with the destination, so it is reached only
                // when ValueTweener returns the destination value itself.
                tweenInstruction.IsComplete = newValue == (float)tweenInstruction.DestinationValue;
            }
            else if (value is SlimDX.Vector3)
            {
                SlimDX.Vector3 currentValue = (SlimDX.Vector3)value;
                SlimDX.Vector3 newValue = ValueTweener.Tween(currentValue, tweenInstruction);

                pInfo.SetValue(ownerElement, newValue, null);

                tweenInstruction.IsComplete = newValue == (SlimDX.Vector3)tweenInstruction.DestinationValue;
            }
            else if (value is RGB)
            {
                RGB currentValue = (RGB)value;
                RGB newValue = ValueTweener.Tween(currentValue, tweenInstruction);

                pInfo.SetValue(ownerElement, newValue, null);

                // RGB completion is judged channel by channel, with Red, Green and Blue each
                // compared for equality.
                tweenInstruction.IsComplete = this._IsRGBComplete(newValue, (RGB)tweenInstruction.DestinationValue);
            }
        }

        private bool _IsRGBComplete(RGB rgb1, RGB rgb2)
        {
            if (rgb1.Blue == rgb2.Blue &&
                rgb1.Green == rgb2.Green &&
                rgb1.Red == rgb2.Red)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region ITimelineExecutable
        /// <summary>
        /// Executes the PropertyEvent
        /// </summary>
        public void BeginExecute()
        {
            // The whole event runs at once with nothing deferred, so BeginExecute does the same as
            // Execute.
            this.Execute();
        }

        /// <summary>
        /// Executes the PropertyEvent
        /// </summary>
        /// <param name="sender">The object executing</param>
        /// <param name="args">The arguments (if applicable)</param>
        public void BeginExecute(object sender, object args)
        {
            this.Execute();
        }
        #endregion
    }
}
