/*
 * Decides whether a trigger may fire by checking each child Condition against the triggering
 * element or its event data. Condition children are mirrored into a private list by a handler on
 * the collection's change event, so conditions have to be added through the inherited Add for
 * ShouldInvoke to see them. ShouldInvoke picks each condition's data with _GetData and tests it
 * with _ExpressionEvaluatesTrue, which reads a named property through reflection and compares it
 * with a literal. The first failing condition ends the check with false.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using MelleVex.Data.EventArg;

namespace MelleVex.Data
{
    /// <summary>
    /// Element which allows triggering Lua script functions on events. 
    /// </summary>
    public class Trigger : ImmlElementCollection
    {
        /// <summary>
        /// Kept in step with the Condition children by Trigger_ElementCollectionChanged;
        /// ShouldInvoke reads only this list, not the collection itself.
        /// </summary>
        private List<Condition> _Conditions;

        /// <summary>
        /// The event which will cause the trigger to fire.
        /// </summary>
        public EventType Event { get; set; }

        /// <summary>
        /// The ID or variable name of an element to cause the trigger to fire.
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// Turns the trigger on or off.
        /// </summary>
        public bool Enabled { get; set; }

        public Trigger()
        {
            // Setting Name goes through the inherited setter, which raises a property change; the
            // trigger starts enabled.
            Name = "trigger";
            Enabled = true;

            _Conditions = new List<Condition>();
            // Subscribed here so every later Add, Remove or Clear on this collection updates
            // _Conditions.
            ElementCollectionChanged += new EventHandler<ImmlCollectionChangedEventArgs>(Trigger_ElementCollectionChanged);
        }

        /// <summary>
        /// Whether or not the conditions have been met for the Trigger to be allowed to fire.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="eventData"></param>
        /// <returns></returns>
        public bool ShouldInvoke(ImmlElement element, Object eventData)
        {
            //If no conditions are specified, invoke the trigger
            if (_Conditions.Count == 0)
                return true;

            //conditions are ANDy ... so they all must return true to fire a trigger
            bool result = true;

            // Result is always true at the top of each pass, since any false returns at once; a
            // condition whose Type is neither Allow nor Ignore therefore leaves it true and
            // passes.
            foreach (Condition condition in _Conditions)
            {
                // Source picks the element or the event data; any other source passes null.
                object data = _GetData(condition.Source, element, eventData);

                //evaluate trigger
                if (condition.Type == ConditionType.Allow)
                    result = _ExpressionEvaluatesTrue(condition.Expression, data);
                else if (condition.Type == ConditionType.Ignore)
                    result = !_ExpressionEvaluatesTrue(condition.Expression, data);

                //Short circuit early if we get a false condition
                if (!result)
                    return false;
            }

            return true;
        }

        private object _GetData(ConditionSource conditionSource, ImmlElement element, Object eventData)
        {
            object data = null;

            if (conditionSource == ConditionSource.Element)
                data = element;
            else if(conditionSource == ConditionSource.EventData)
                data = eventData;

            return data;
        }

        private bool _ExpressionEvaluatesTrue(string expression, Object data)
        {
            try
            {
                // Expects three space-separated tokens, property, operator and literal: "Health >
                // 5" splits into source "Health", op ">" and compareto "5". Fewer tokens, a
                // missing property or any exception ends in false; tokens past the third are
                // ignored, so the literal cannot contain a space.
                string[] expressionSplit = expression.Split(' ');
                string source = expressionSplit[0];
                string op = expressionSplit[1];
                string compareto = expressionSplit[2];

                object context = null;
                // Resolves source against data and hands back, through context, the object the
                // property must be read from.
                PropertyInfo pi = Util.GetProperty(data, source, out context);

                if (pi != null)
                {
                    var val = pi.GetValue(context, null);
                    switch (op)
                    {
                        // Equality tests compare TypeConvert.Parse of the value with the literal
                        // token as given, without converting the literal.
                        case "==": return TypeConvert.Parse(val) == compareto;
                        case "!=": return TypeConvert.Parse(val) != compareto;
                        case ">":
                            {
                                // The value goes through TypeConvert.Parse and back to its own
                                // runtime type, and the literal is parsed to that same type, so
                                // both sides share one type; only float and int are compared, and
                                // any other type breaks out to false.
                                object valRef = TypeConvert.Parse(TypeConvert.Parse(val), val.GetType());
                                object compareToRef = TypeConvert.Parse(compareto, val.GetType());

                                if (valRef is float)
                                    return (float)valRef > (float)compareToRef;
                                else if (valRef is int)
                                    return (int)valRef > (int)compareToRef;

                            } break;
                        case "<":
                            {
                                object valRef = TypeConvert.Parse(TypeConvert.Parse(val), val.GetType());
                                object compareToRef = TypeConvert.Parse(compareto, val.GetType());

                                if (valRef is float)
                                    return (float)valRef < (float)compareToRef;
                                else if (valRef is int)
                                    return (int)valRef < (int)compareToRef;

                            } break;
                        case ">=":
                            {
                                object valRef = TypeConvert.Parse(TypeConvert.Parse(val), val.GetType());
                                object compareToRef = TypeConvert.Parse(compareto, val.GetType());

                                if (valRef is float)
                                    return (float)valRef >= (float)compareToRef;
                                else if (valRef is int)
                                    return (int)valRef >= (int)compareToRef;

                            } break;
                        case "<=":
                            {
                                object valRef = TypeConvert.Parse(TypeConvert.Parse(val), val.GetType());
                                object compareToRef = TypeConvert.Parse(compareto, val.GetType());

                                if (valRef is float)
                                    return (float)valRef <= (float)compareToRef;
                                else if (valRef is int)
                                    return (int)valRef <= (int)compareToRef;

                            } break;
                        // An unknown operator gives false.
                        default: return false;
                    }
                }
            }
            catch { }

            return false;
        }
        #region Handle child condition objects added/removed
        /// <summary>
        /// Only Condition children matter; Refresh is what Clear raises, so it empties the list in
        /// one step.
        /// </summary>
        void Trigger_ElementCollectionChanged(object sender, ImmlCollectionChangedEventArgs e)
        {
            if (!(e.Element is Condition))
                return;

            switch (e.Action)
            {
                case CollectionChangeAction.Add: _Conditions.Add(e.Element as Condition); break;
                case CollectionChangeAction.Remove: _Conditions.Remove(e.Element as Condition); break;
                case CollectionChangeAction.Refresh: _Conditions.Clear(); break;
            }
        }
        #endregion
    }
}
