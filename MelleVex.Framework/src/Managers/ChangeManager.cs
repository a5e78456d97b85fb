/*
 * Keeps a registry of subjects and the observers interested in each, keyed by an integer id that
 * this manager hands out. Register either adds an observer to a subject already known here and
 * widens that subject's interest list, or assigns a new id and attaches the subject with it. The
 * task manager is supplied separately through SetTaskManager, after construction. All changes to
 * the registry in Register happen under one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelleVex.FrameworkBase;

namespace MelleVex.Framework.Managers
{
    class ChangeManager : IChangeManager, IObserver
    {
        private TaskManager _TaskManager;
        /// <summary>
        /// Maps the ids this manager assigns to each subject's observers and combined interests.
        /// </summary>
        private Dictionary<int, SubjectData> _Subjects;
        private int _LastSubjectId;
        private object _UpdateLock;

        internal ChangeManager()
        {
            _UpdateLock = new object();
            _Subjects = new Dictionary<int, SubjectData>();
        }

        internal void SetTaskManager(TaskManager taskManager)
        {
            _TaskManager = taskManager;
        }

        public void Register(ISubject subjectToObserve, List<ChangeType> interestList, IObserver observer, List<SystemType> observerSystemTypes)
        {
            if (subjectToObserve == null)
            {
                throw new ArgumentNullException("subjectToObserve");
            }
            if (observer == null)
            {
                throw new ArgumentNullException("observer");
            }
                        
            // The lock keeps the id lookup and the id allocation together, so two concurrent
            // registrations of new subjects cannot receive the same id.
            lock (_UpdateLock)
            {
                // A result of -1 selects the new-subject branch below; any other value is used
                // directly as a key into _Subjects.
                int id = subjectToObserve.GetID(this);
                if (id != -1)
                {
                    SubjectData subjectData = _Subjects[id];
                    subjectData.Observers.Add(new ObserverRequest(observer, interestList, observerSystemTypes));
                    // Each change type is kept at most once, so registering [A] and then [A, B]
                    // leaves the subject's interests as [A, B].
                    foreach (ChangeType change in interestList)
                    {
                        if (!subjectData.Interests.Contains(change))
                        {
                            subjectData.Interests.Add(change);
                        }
                    }
                    subjectToObserve.UpdateInterests(this, interestList);
                }
                else
                {
                    // The pre-increment makes the first id 1 and the second id 2, so an assigned
                    // id never equals -1.
                    id = ++_LastSubjectId;
                    SubjectData subjectData = new SubjectData();
                    subjectData.Subject = subjectToObserve;
                    subjectData.Observers.Add(new ObserverRequest(observer, interestList, observerSystemTypes));
                    subjectData.Interests.AddRange(interestList);
                    _Subjects.Add(id, subjectData);
                    subjectToObserve.Attach(this, id, interestList);
                }
            }
        }

        public void Unregister(ISubject subjectToObserve, IObserver observer)
        {
            subjectToObserve.Detach(observer);
        }

        public void DistributeQueuedChanges(List<ISystem> systemsToNotify, List<ChangeType> changesToDistribute)
        {

        }

        public void ChangeOccurred(ISubject subject, List<ChangeType> changeTypes)
        {
        }
    }
}
