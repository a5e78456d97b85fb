/*
 * Runs a timed sequence of scene events, driven by repeated Update calls. Loaded children fall
 * into three groups. Keyframe events become one ElementKeyFramer per named element. Property
 * events whose target holds a float, Vector3 or RGB are eased each update when AutoTween is on.
 * Every other event sits in a sorted map from time to event list and fires once the elapsed time,
 * scaled by Speed, reaches its key. Update starts the timeline on its first call; when all three
 * groups report done, the timeline restarts if Loop is set and otherwise stops. Start, stop,
 * restart and the update body share _UpdateLock, and SetParkEngine must be called first because
 * element lookups go through the engine's context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ImmlTimers = global::Imml.Scene.Timers;
using MelleVex.Data;
using MelleVex.Imml.Scene.Controls;
using MelleVex.Common.Transitions;
using MelleVex.Data.Exceptions;
using MelleVex.Data.Collections;
using MelleVex.Common;
using MelleVex.Imml.Logging;
using MelleVex.FrameworkBase.ComponentModel;
using Meta = Vallerel;

namespace MelleVex.Imml.Scene.Timers
{
    /// <summary>
    /// MelleVex specialization of the Timeline contained in the Imml Specification
    /// </summary>
    public class Timeline : ImmlTimers.Timeline, IParkObject, IUpdatable, INetworkable, IImmlElementCollection, IImmlConvertible, ITimelineExecutable
    {
        #region Fields
        /// <summary>
        /// Holds every event other than keyframe events, grouped by their Time. The collection's
        /// cursor (MoveNext, Current, Reset) marks the next time slot to fire.
        /// </summary>
        private ThreadSafeSortedList<TimeSpan, ThreadSafeList<ImmlTimers.TimelineEvent>> _Events;
        /// <summary>
        /// The events from _Events whose targets can be eased. It is filled in Load, or in _Add
        /// once the timeline is loaded, and is not emptied on stop or restart.
        /// </summary>
        private List<ImmlTimers.TimelineEvent> _Tweenables;
        /// <summary>
        /// Keyframe events are kept apart from _Events and are turned into key framers only during
        /// Load.
        /// </summary>
        private List<KeyframeEvent> _KeyframeEvents;
        /// <summary>
        /// Origin for elapsed time. It is set on start and restart and moved forward on resume, so
        /// time spent paused is not counted.
        /// </summary>
        private DateTime _StartTime;
        /// <summary>
        /// Cleared on stop and restart, but never filled.
        /// </summary>
        private ThreadSafeDictionary<ImmlTimers.TimelineEvent, TweenInstruction> _TweenInstructions;
        /// <summary>
        /// In-progress tweens keyed by element name and target path, so only one tween per property
        /// is stored at a time.
        /// </summary>
        private ThreadSafeDictionary<Pair<string, string>, TweenableTimelineInstruction> _CurrentTweens;
        /// <summary>
        /// One key framer per element name. Entries whose element is missing or is not positional
        /// are removed at start.
        /// </summary>
        private ThreadSafeDictionary<string, ElementKeyFramer> _KeyFramers;
        /// <summary>
        /// Set by _Stop. Update returns early while it is set, until _Start clears it.
        /// </summary>
        private bool _IsFinished;
        /// <summary>
        /// Counts the framers that reported completion in this pass. Keyframe work is done when
        /// this equals the framer count, so with no framers it is done at once.
        /// </summary>
        private int _CompletedKeyFramers;
        private DateTime _PauseTime;
        /// <summary>
        /// Property events whose tween finished in this pass. They are not tweened again until stop
        /// or restart clears the list, and _CalcTotalTime reads them as earlier waypoints.
        /// </summary>
        private List<PropertyEvent> _CompletedTweenEvents;
        private IParkEngine _ParkEngine;
        /// <summary>
        /// True only inside _LoadNetwork. It tells the Network setter to store the value rather
        /// than add it as a child.
        /// </summary>
        private bool _IsInternalNetworkDataSet;
        private Network _NetworkData;
        #endregion

        #region Properties
        /// <summary>
        /// Gets if the Timeline has been started
        /// </summary>
        public bool IsStarted
        {
            get;
            set;
        }

        /// <summary>
        /// Gets if the Timeline is paused
        /// </summary>
        public bool IsPaused
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Timeline is enabled
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                // Enabled starts or stops the run only when an engine is present. Before
                // SetParkEngine, only the base flag changes, and the first Update starts the
                // timeline later.
                base.Enabled = value;
                if (this._ParkEngine != null)
                {
                    if (value == true)
                    {
                        this._Start();
                    }
                    else
                    {
                        this._Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Keeps start, stop, restart and the body of Update from running at the same time. Pause
        /// does not take this lock.
        /// </summary>
        private object _UpdateLock = new object();

        /// <summary>
        /// Raised once the Timeline has been executed (enabled).
        /// </summary>
        public event EventHandler<TypedEventArgs<object>> Executed;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new Timeline
        /// </summary>
        public Timeline()
        {
            this._KeyFramers = new ThreadSafeDictionary<string, ElementKeyFramer>();
            this._Events = new ThreadSafeSortedList<TimeSpan, ThreadSafeList<ImmlTimers.TimelineEvent>>();
            this._KeyframeEvents = new List<KeyframeEvent>();
            this._Tweenables = new List<ImmlTimers.TimelineEvent>();
            this._TweenInstructions = new ThreadSafeDictionary<ImmlTimers.TimelineEvent, TweenInstruction>();
            this._CurrentTweens = new ThreadSafeDictionary<Pair<string, string>, TweenableTimelineInstruction>();
            this._CompletedTweenEvents = new List<PropertyEvent>();
            this._NetworkData = new Network();
       
            // A Speed of 1 plays event times as written, because the timing code divides by Speed.
            this.Speed = 1;
            // Added and removed children are routed through this handler, which files events into
            // _Events or _KeyframeEvents and tracks the network data.
            this.ElementCollectionChanged += new EventHandler<MelleVex.Data.EventArg.ImmlCollectionChangedEventArgs>(Timeline_ElementCollectionChanged);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Loads the Timeline from the file specifed
        /// </summary>
        public override void Load()
        {
            // create any tweenable data
            foreach (KeyValuePair<TimeSpan, ThreadSafeList<ImmlTimers.TimelineEvent>> kvp in this._Events)
            {
                // Tween data is built here because _Add builds it only once _IsLoaded is set.
                // Events added before loading are therefore handled in this loop.
                foreach (ImmlTimers.TimelineEvent tweenEvent in kvp.Value)
                {
                    if (this._IsTweenable(tweenEvent))
                    {
                        this._CreateTweenData(tweenEvent);
                    }
                }
            }

            // create any keyframe data
            foreach (KeyframeEvent keyframeEvent in this._KeyframeEvents)
            {
                this._CreateKeyframeData(keyframeEvent);
            }

            base.Load();
        }
        #endregion

        #region Private Methods
        private void _CreateKeyframeData(KeyframeEvent keyframeEvent)
        {
            // Keyframe events without an element name are skipped.
            if (String.IsNullOrEmpty(keyframeEvent.Element))
            {
                return;
            }

            // The first event for an element creates its framer and copies Loop at that moment.
            // Later changes to Loop do not reach framers that already exist.
            if (!this._KeyFramers.ContainsKey(keyframeEvent.Element))
            {
                this._KeyFramers.Add(keyframeEvent.Element, new ElementKeyFramer());
                this._KeyFramers[keyframeEvent.Element].Loop = this.Loop;
                this._KeyFramers[keyframeEvent.Element].KeyFramesCompleted += new EventHandler<EventArgs>(Timeline_KeyFramesCompleted);
            }

            // Targets other than these three kinds add no key frame.
            switch (keyframeEvent.Target)
            {
                case KeyFrameType.Position:
                    try
                    {
                        // Time is truncated to whole milliseconds. If the framer throws, the error
                        // is logged and this key frame is skipped, but the framer stays in
                        // _KeyFramers.
                        this._KeyFramers[keyframeEvent.Element].AddTranslationKeyFrame((int)keyframeEvent.Time.TotalMilliseconds,
                            keyframeEvent.Relative, keyframeEvent.Value);
                    }
                    catch (Exception e)
                    {
                        ImmlLogger.Log(new ImmlMessage(
                            this.Name,
                            ElementType.Timeline,
                            ImmlMessageCategory.Error,
                            "Invalid KeyFrameEvent: " + e.Message));
                    }
                    break;
                case KeyFrameType.Rotation:
                    try
                    {
                        this._KeyFramers[keyframeEvent.Element].AddRotationKeyFrame((int)keyframeEvent.Time.TotalMilliseconds,
                            keyframeEvent.Relative, keyframeEvent.Value);
                    }
                    catch (Exception e)
                    {
                        ImmlLogger.Log(new ImmlMessage(
                            this.Name,
                            ElementType.Timeline,
                            ImmlMessageCategory.Error,
                            "Invalid KeyFrameEvent: " + e.Message));
                    }
                    break;
                case KeyFrameType.Size:
                    try
                    {
                        this._KeyFramers[keyframeEvent.Element].AddSizeKeyFrame((int)keyframeEvent.Time.TotalMilliseconds,
                            keyframeEvent.Relative, keyframeEvent.Value);
                    }
                    catch (Exception e)
                    {
                        ImmlLogger.Log(new ImmlMessage(
                            this.Name,
                            ElementType.Timeline,
                            ImmlMessageCategory.Error,
                            "Invalid KeyFrameEvent: " + e.Message));
                    }
                    break;
            }
        }

        /// <summary>
        /// The framer is disabled so it does not raise completion again before the next start or
        /// restart. A framer that completes twice would push the count past the framer total, and
        /// keyframe work would never count as done.
        /// </summary>
        private void Timeline_KeyFramesCompleted(object sender, EventArgs e)
        {
            (sender as ElementKeyFramer).Enabled = false;
            this._CompletedKeyFramers++;
        }

        private void _CreateTweenData(ImmlTimers.TimelineEvent timelineEvent)
        {
            // The Contains check keeps an event from being listed twice when both Load and _Add
            // reach it.
            if (!this._Tweenables.Contains(timelineEvent))
            {
                this._Tweenables.Add(timelineEvent);
            }
        }

        private void Timeline_ElementCollectionChanged(object sender, MelleVex.Data.EventArg.ImmlCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.ComponentModel.CollectionChangeAction.Add:
                    // Timeline events are filed by type. An added Network is stored through
                    // _LoadNetwork, so the Network setter does not add it as a child a second
                    // time.
                    if (e.Element is ImmlTimers.TimelineEvent)
                    {
                        this._Add(e.Element as ImmlTimers.TimelineEvent);
                    }
                    else if (e.Element is Network)
                    {
                        this._LoadNetwork(e.Element as Network);
                    }
                    break;
                case System.ComponentModel.CollectionChangeAction.Remove:
                    if (e.Element is ImmlTimers.TimelineEvent)
                    {
                        this._Remove(e.Element as ImmlTimers.TimelineEvent);
                    }
                    else if ((e.Element is Network)
                        && (e.Element == this.Network))
                    {
                        this._NetworkData = new Network();
                    }
                    break;
                case System.ComponentModel.CollectionChangeAction.Refresh:
                    // Refresh resets the network data but leaves the events untouched.
                    this._NetworkData = new Network();
                    break;
            }
        }

        private void _Remove(ImmlTimers.TimelineEvent timelineEvent)
        {
            // The event is looked up under its current Time, the key it is filed under.
            if (this._Events.ContainsKey(timelineEvent.Time)
                && this._Events[timelineEvent.Time].Contains(timelineEvent))
            {
                this._Events[timelineEvent.Time].Remove(timelineEvent);
                // A slot left empty is removed rather than kept in the sorted list.
                if (this._Events[timelineEvent.Time].Count == 0) // Remove than the list is empty
                {
                    this._Events.Remove(timelineEvent.Time);
                }
            }
        }

        private void _Add(ImmlTimers.TimelineEvent timelineEvent)
        {
            if (timelineEvent == null)
            {
                // A null entry is rejected with an exception instead of being filed.
                throw new TimelineEntryInvalidException();
            }

            if (timelineEvent is KeyframeEvent)
            {
                this._KeyframeEvents.Add(timelineEvent as KeyframeEvent);
            }
            else
            {
                if (!this._Events.ContainsKey(timelineEvent.Time))
                {
                    this._Events.Add(timelineEvent.Time, new ThreadSafeList<ImmlTimers.TimelineEvent>());
                }

                this._Events[timelineEvent.Time].Add(timelineEvent);
                if (this._IsLoaded && this._IsTweenable(timelineEvent))
                {
                    this._CreateTweenData(timelineEvent);
                }
            }
        }

        private void _Start()
        {
            lock (_UpdateLock)
            {
                // Does nothing if the timeline is already started, so repeated Enabled = true or
                // Update calls do not reset the clock.
                if (!this.IsStarted)
                {
                    ImmlLogger.Log(new ImmlMessage(
                        this.Name,
                        ElementType.Timeline,
                        ImmlMessageCategory.Message,
                        "Timeline started"));

                    // The high-resolution clock sets the origin here, as in Pause and Restart, so
                    // elapsed time is always measured on the one clock.
                    this._StartTime = HighResClock.Now;
                    this._CompletedKeyFramers = 0;
                    this.IsPaused = false;
                    this.IsStarted = true;
                    // Moves the event cursor onto the first time slot, which _UpdateNonTweening
                    // then reads as Current.
                    this._Events.MoveNext();

                    // Bad names are collected and removed after the loop, because the dictionary's
                    // keys are being enumerated inside it.
                    List<string> badKeyFramers = new List<string>();
                    foreach (string elementName in this._KeyFramers.Keys)
                    {
                        if (!this._ParkEngine.Context.ContainsName(elementName))
                        {
                            ImmlLogger.Log(new ImmlMessage(
                                this.Name,
                                ElementType.Timeline,
                                ImmlMessageCategory.Error,
                                "Element '" + elementName + "' doesn't exist in the current document"));
                            badKeyFramers.Add(elementName);
                            continue;
                        }

                        ImmlElement element = this._ParkEngine.Context.GetElementByName(elementName);
                        if (!(element is IPositionalElement))
                        {
                            ImmlLogger.Log(new ImmlMessage(
                                this.Name,
                                ElementType.Timeline,
                                ImmlMessageCategory.Error,
                                "The specified Element is not valid in this context"));
                            badKeyFramers.Add(elementName);
                            continue;
                        }

                        // The framer is bound to the element it moves, enabled so it can report
                        // completion again, and started.
                        this._KeyFramers[elementName].Element = element as IPositionalElement;
                        this._KeyFramers[elementName].Enabled = true;
                        this._KeyFramers[elementName].Start();
                    }
                    foreach (string item in badKeyFramers)
                    {
                        this._KeyFramers.Remove(item);
                    }
                    this._IsFinished = false;
                }
            }
        }

        /// <summary>
        /// Only properties holding RGB, Vector3 or float can be eased. Any lookup failure,
        /// including a missing element, path or engine, counts as not easeable.
        /// </summary>
        private bool _IsTweenable(ImmlTimers.TimelineEvent timelineEvent)
        {
            // An event that is neither an ExecuteEvent nor a PropertyEvent makes propEvent null,
            // and the exception that follows lands in the empty catch below.
            if (timelineEvent is ExecuteEvent)
            {
                return false;
            }
            PropertyEvent propEvent = timelineEvent as PropertyEvent;
            try
            {
                if (this._ParkEngine.Context.ContainsName(propEvent.Element))
                {
                    object ownerElement = null;
                    ImmlElement element = this._ParkEngine.Context.GetElementByName(propEvent.Element);
                    System.Reflection.PropertyInfo pInfo = Util.GetProperty(element, propEvent.Target, out ownerElement);

                    // The decision rests on the runtime type of the value currently held, not on
                    // the declared property type.
                    object value = pInfo.GetValue(ownerElement, null);
                    if (value is RGB ||
                        value is SlimDX.Vector3 ||
                        value is float)
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        private void _Stop()
        {
            lock (_UpdateLock)
            {
                this.IsStarted = false;
                // base.Enabled is set directly so the overridden Enabled setter does not call
                // _Stop again.
                base.Enabled = false;
                this._IsFinished = true;
                // Rewinds the event cursor. The next start calls MoveNext to reach the first slot.
                this._Events.Reset();
                this._TweenInstructions.Clear();
                this._CurrentTweens.Clear();
                this._CompletedTweenEvents.Clear();
                foreach (ElementKeyFramer keyframer in this._KeyFramers.Values)
                {
                    keyframer.Stop();
                }
                ImmlLogger.Log(new ImmlMessage(
                    this.Name,
                    ElementType.Timeline,
                    ImmlMessageCategory.Message,
                    "Timeline stopped"));
            }
        }

        /// <summary>
        /// Pauses the timeline
        /// </summary>
        public void Pause()
        {
            // Each call toggles between pausing and resuming. The call does not check IsStarted.
            if (!this.IsPaused)
            {
                this._PauseTime = HighResClock.Now;
                foreach (ElementKeyFramer keyframer in this._KeyFramers.Values)
                {
                    keyframer.Pause();
                }
            }
            else
            {
                // Resuming moves the start forward by the paused span. Example: started at 0 s,
                // paused at 4 s, resumed at 10 s gives a start of 6 s, so elapsed time reads 4 s
                // and events carry on from there.
                this._StartTime = this._StartTime.Add(HighResClock.Now - this._PauseTime);
                foreach (ElementKeyFramer keyframer in this._KeyFramers.Values)
                {
                    keyframer.Start();
                }
            }

            this.IsPaused = !this.IsPaused;
        }

        /// <summary>
        /// Restarts the Timeline
        /// </summary>
        public void Restart()
        {
            lock (_UpdateLock)
            {
                this._Events.Reset();
                // Restart keeps IsStarted. Looping key framers run on through their Loop setting;
                // they are enabled again so that each reports the end of its next pass.
                this._StartTime = HighResClock.Now;
                // Rewinds and then advances the cursor to the first slot, as _Start does, while
                // IsStarted stays true.
                this._Events.MoveNext();
                this._TweenInstructions.Clear();
                this._CurrentTweens.Clear();
                this._CompletedTweenEvents.Clear();
                // Resetting the count together with re-enabling the framers lets completions in
                // the next pass add up to the framer total again.
                this._CompletedKeyFramers = 0;
                foreach (ElementKeyFramer keyframer in this._KeyFramers.Values)
                {
                    keyframer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Updates the Timeline
        /// </summary>
        public void Update()
        {
            // After a stop, _IsFinished blocks any update until the Enabled setter or Execute
            // calls _Start, which clears it.
            if (this.IsPaused 
                || !Enabled 
                || this._IsFinished)
            {
                return;
            }

            // The first update of an enabled timeline starts it. This covers timelines enabled
            // before SetParkEngine, whose Enabled setter did not call _Start.
            if (!this.IsStarted)
            {
                this._Start();
            }

            lock (_UpdateLock)
            {
                this._Update();
            }
        }

        private void _Update()
        {
            // All three groups are updated every call, without short-circuiting, so each keeps
            // advancing regardless of the others.
            bool nonTweenDone = this._UpdateNonTweening();
            bool tweenDone = this._UpdateTweening();
            bool keyframeDone = this._UpdateKeyframes();

            if (nonTweenDone
                && tweenDone
                && keyframeDone)
            {
                if (this.Loop)
                {
                    // Restart if looping
                    this.Restart();
                }
                else
                {
                    // Otherwise, turn off
                    this._Stop();
                }
            }
        }

        private bool _UpdateKeyframes()
        {
            foreach (ElementKeyFramer keyframer in this._KeyFramers.Values)
            {
                // Speed is copied to each framer on every update, so a change to Speed takes
                // effect on the next update.
                keyframer.Speed = this.Speed;
                keyframer.Update();
            }
            return this._CompletedKeyFramers == this._KeyFramers.Count;
        }

        private bool _UpdateTweening()
        {
            // With AutoTween off, nothing is eased and tweenable events fire on time with the
            // rest, so this group reports done.
            if (this.AutoTween)
            {
                this._UpdateCurrentTweensList();

                // Done once every tweenable event has completed in this pass.
                // _CompletedTweenEvents only ever receives tweenables, so the counts are
                // comparable.
                if (this._Tweenables.Count <= this._CompletedTweenEvents.Count)
                {
                    return true;
                }

                // Each running tween moves one step per update.
                foreach (TweenableTimelineInstruction tweenInstruction in this._CurrentTweens.Values)
                {
                    tweenInstruction.PropertyEvent.Tween(tweenInstruction.TweenInstruction);
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        private void _UpdateCurrentTweensList()
        {
            // get any new tweening data
            foreach (PropertyEvent propEvent in this._Tweenables)
            {
                // are we already doing this property? Check to see if existing tween is 
                // complete, needs to be reset to origin value
                Pair<string, string> key = new Pair<string, string>(propEvent.Element, propEvent.Target);
                // A property with no running tween gets one now. The completion check for it waits
                // until the next update because of the continue below.
                if (!this._CurrentTweens.ContainsKey(key))
                {
                    try
                    {
                        TweenInstruction t = this._CreateInstruction(propEvent);
                        this._CurrentTweens.Add(key, new TweenableTimelineInstruction() 
                            { TweenInstruction = t, PropertyEvent = propEvent });
                    }
                    catch
                    {
                        // Any exception from _CreateInstruction is logged and the property gets no
                        // tween this update. It is tried again on the next update.
                        ImmlLogger.Log(new ImmlMessage(
                            this.Name,
                            ElementType.Timeline,
                            ImmlMessageCategory.Error,
                            "Element '" + propEvent.Element + "' doesn't exist in the current document"));
                    }
                    continue;
                }
                // A completed tween is recorded against the event being visited, and its key is
                // freed so a new tween can be stored under it below in the same pass.
                if (this._CurrentTweens[key].TweenInstruction.IsComplete 
                    && !this._CompletedTweenEvents.Contains(propEvent))
                {
                    this._CompletedTweenEvents.Add(propEvent);  // you complete for this instance
                    this._CurrentTweens.Remove(key);            // remove from list so you can be reset later
                }

                // An event not yet completed whose key is free starts a fresh tween, with its
                // origin taken from the property's value at that moment.
                if (!this._CompletedTweenEvents.Contains(propEvent)
                    && !this._CurrentTweens.ContainsKey(key))
                {
                    try
                    {
                        TweenInstruction t = this._CreateInstruction(propEvent);
                        this._CurrentTweens.Add(key, new TweenableTimelineInstruction()
                            { TweenInstruction = t, PropertyEvent = propEvent });   // you are new or repeating
                    }
                    catch
                    {
                        ImmlLogger.Log(new ImmlMessage(
                            this.Name,
                            ElementType.Timeline,
                            ImmlMessageCategory.Error,
                            "Element '" + propEvent.Element + "' doesn't exist in the current document"));
                    }
                }
            }
        }

        private bool _UpdateNonTweening()
        {
            // get more events
            TimeSpan timeSpan = HighResClock.Now.Subtract(this._StartTime);
            // Fires at most one time slot per update. The slot's key is divided by Speed, so at
            // Speed 2 a slot at 3000 ms fires once 1500 ms have elapsed.
            if (timeSpan.CompareTo(TimeSpan.FromMilliseconds(
                this._Events.Current.Key.TotalMilliseconds / this.Speed)) >= 0)
            {
                ThreadSafeList<ImmlTimers.TimelineEvent> events = this._Events.Current.Value;
                try
                {
                    if (events != null)
                    {
                        // get a read lock to iterate over the events
                        events.AcquireReadLock();

                        // execute events
                        foreach (ImmlTimers.TimelineEvent te in events)
                        {
                            // When AutoTween is on, tweenable events are eased by _UpdateTweening
                            // instead of being set outright here.
                            if (!this.AutoTween || !this._Tweenables.Contains(te))
                            {
                                (te as ITimelineExecutable).BeginExecute();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception from any event ends the rest of that slot and is logged. The
                    // cursor still moves on to the next slot.
                    ImmlLogger.Log(new ImmlMessage(
                        this.Name,
                        ElementType.Timeline,
                        ImmlMessageCategory.Error,
                        "There was an error processing an ExecuteEvent: " + e.Message));
                }
                finally
                {
                    if (events != null)
                    {
                        // Released in finally so that a throwing event does not leave the slot's
                        // list read-locked.
                        events.ReleaseReadLock();
                    }
                }
                // True only when the cursor cannot move past this slot, which marks the timed
                // events as done. A slot not yet due returns false below.
                return !this._Events.MoveNext();
            }

            return false;
        }

        private TweenInstruction _CreateInstruction(ImmlTimers.TimelineEvent timelineEvent)
        {
            // Captures the property's present value as the tween's origin, cloning it when it
            // implements ICloneable. The destination is the event's Value parsed to that value's
            // runtime type. A missing element or path throws here, and the caller logs it.
            PropertyEvent propEvent = timelineEvent as PropertyEvent;

            object ownerElement = null;
            ImmlElement element = this._ParkEngine.Context.GetElementByName(propEvent.Element);
            System.Reflection.PropertyInfo propInfo = Util.GetProperty(element, propEvent.Target, out ownerElement);

            object originalValue = propInfo.GetValue(ownerElement, null);
            if (originalValue is ICloneable)
            {
                originalValue = (originalValue as ICloneable).Clone();
            }

            // Create tweenable entry
            return new TweenInstruction()
            {
                StartTime = HighResClock.Now,
                TotalTime = this._CalcTotalTime(propEvent),
                OriginalValue = originalValue,
                DestinationValue = TypeConvert.Parse(propEvent.Value, originalValue.GetType())
            };
        }

        private float _CalcTotalTime(PropertyEvent propEvent)
        {
            // The duration runs from the latest completed event on the same element and target up
            // to this event, divided by Speed. Example at Speed 1 with events at 2000 ms and 5000
            // ms on one property: the first gets 2000 ms, since nothing has completed yet, and the
            // second gets 3000 ms once the first completes. At Speed 2 these become 1000 ms and
            // 1500 ms.
            double totalTime = 0;
            foreach (PropertyEvent te in this._CompletedTweenEvents)
            {
                if (te.Target == propEvent.Target
                    && te.Element == propEvent.Element)
                {
                    if (te.Time.TotalMilliseconds > totalTime)
                    {
                        totalTime = te.Time.TotalMilliseconds;
                    }
                }
            }

            // If totaltime is still zero, this is the first time through
            return Convert.ToSingle(
                    propEvent.Time.TotalMilliseconds - totalTime) 
                    / this.Speed;
        }

        /// <summary>
        /// Sets the park engine (required)
        /// </summary>
        /// <param name="parkEngine">A reference to the current park engine</param>
        public void SetParkEngine(IParkEngine parkEngine)
        {
            this._ParkEngine = parkEngine;
        }

        /// <summary>
        /// Acquire the network data
        /// </summary>
        /// <param name="handler">The handler to use when the repsonse has been received</param>
        public void Acquire(string handler)
        {
            // The handler is looked up by name when the response arrives, not when the request is
            // made, and it must be a Script or the cast fails.
            this._ParkEngine.NetworkClient.Acquire(
                this.Name,
                delegate(NetworkUseData response)
                {
                    Script script = (Script)this._ParkEngine.Context.GetElementByName(handler);
                    script.Execute(this, response);
                });
        }

        /// <summary>
        /// Release previously acquired network data
        /// </summary>
        /// <param name="handler">The handler to use when the response has been received</param>
        public void Release(string handler)
        {
            this._ParkEngine.NetworkClient.Release(
                this.Name,
                delegate(NetworkUseData response)
                {
                    Script script = (Script)this._ParkEngine.Context.GetElementByName(handler);
                    script.Execute(this, response);
                });
        }

        private void _LoadNetwork(Network networkData)
        {
            // Internal set Network
            this._IsInternalNetworkDataSet = true;
            // The flag makes the Network setter store the value directly. Without it, the setter
            // would add the value as a child again and re-enter the collection handler.
            this.Network = networkData;
            this._IsInternalNetworkDataSet = false;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the Network information for this Timeline
        /// </summary>
        public Network Network
        {
            get
            {
                return this._NetworkData;
            }
            set
            {
                // Outside _LoadNetwork, assigning Network adds the value as a child. The
                // collection-changed handler then stores it through _LoadNetwork.
                if (this._IsInternalNetworkDataSet == false)
                {
                    // User set, treat it like it is via imml
                    base.Add(value);
                }
                else
                {
                    this._NetworkData = value;
                }
            }
        }
        #endregion

        #region Implementations
        #region IExecutable
        /// <summary>
        /// Executes (enables) the Timeline
        /// </summary>
        public void Execute()
        {
            // Setting Enabled starts the timeline when an engine is present. Executed is raised
            // either way.
            this.Enabled = true;

            this.Executed.Raise(this, null);
        }

        /// <summary>
        /// Executes (enables) the Timeline
        /// </summary>
        /// <param name="sender">The object executing</param>
        /// <param name="args">The arguments (if applicable)</param>
        public void Execute(object sender, object args)
        {
            this.Execute();
        }
        #endregion

        #region IImmlConvertible
        /// <summary>
        /// Converts this element to its Imml representation
        /// </summary>
        /// <returns>A string containing the Imml representation of this element</returns>
        public string ToImml()
        {
            return this._ParkEngine.ImmlWriter.Write(this, false);
        }

        /// <summary>
        /// Reads an imml string into this element
        /// </summary>
        /// <param name="imml">The Imml string containing the updated </param>
        public void FromImml(string imml)
        {
            // The IMML is read into a new Timeline and then copied onto this instance, so this one
            // takes the parsed values.
            Timeline other = new Timeline();
            this._ParkEngine.ImmlReader.Read(imml, other);
            ImmlElementFactory.Copy((ImmlElement)other, this);
        }
        #endregion

        /// <summary>
        /// Gets the string representation of this Timeline
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.GetType() + "[" + this.Name + "]";
        }
        #endregion

        #region ITimelineExecutable
        /// <summary>
        /// Starts the clock for the repeating action
        /// </summary>
        public void BeginExecute()
        {
            this.Execute();
        }

        /// <summary>
        /// Executes (enables) the Timeline
        /// </summary>
        /// <param name="sender">The object executing</param>
        /// <param name="args">The arguments (if applicable)</param>
        public void BeginExecute(object sender, object args)
        {
            this.Execute();
        }
        #endregion

        #region Nested classes
        /// <summary>
        /// Pairs a running tween's state with the property event that steps it. These pairs are the
        /// values stored in _CurrentTweens.
        /// </summary>
        private class TweenableTimelineInstruction
        {
            public TweenInstruction TweenInstruction
            {
                get;
                set;
            }

            public PropertyEvent PropertyEvent
            {
                get;
                set;
            }
        }
        #endregion
    }
}
