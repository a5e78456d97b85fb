/*
 * Pairs a subject with the change types it is tracked for and the observers registered against it,
 * and describes one such observer registration. Both lists in SubjectData start empty rather than
 * null; Subject starts null.
 */
using System;
using System.Collections.Generic;

using MelleVex.FrameworkBase.Collections;

namespace MelleVex.FrameworkBase
{
    public class SubjectData
    {
        public ISubject Subject;

        public List<ChangeType> Interests
        {
            get;
            set;
        }

        public List<ObserverRequest> Observers
        {
            get;
            set;
        }

        public SubjectData()
        {
            this.Interests = new List<ChangeType>();
            this.Observers = new List<ObserverRequest>();
        }
    }

    public class ObserverRequest
    {
        public IObserver Observer
        {
            get;
            private set;
        }

        public List<ChangeType> Interests
        {
            get;
            private set;
        }

        public List<SystemType> SystemTypes
        {
            get;
            private set;
        }

        public int Id
        {
            get;
            private set;
        }

        /// <summary>
        /// The lists are stored by reference, so later changes by the caller show here; Id stays 0
        /// with this constructor.
        /// </summary>
        public ObserverRequest(IObserver observer, List<ChangeType> interests, List<SystemType> observerSystemTypes)
        {
            this.Observer = observer;
            this.Interests = interests;
            this.SystemTypes = observerSystemTypes;
        }

        /// <summary>
        /// Chains to the other constructor with a new list holding only SystemType.All, then sets
        /// Id.
        /// </summary>
        public ObserverRequest(IObserver observer, List<ChangeType> interests, int id) : this(observer, interests, new List<SystemType>() { SystemType.All })
        {
            this.Id = id;
        }
    }
}
