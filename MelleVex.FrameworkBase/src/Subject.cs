using System;
using System.Collections.Generic;

namespace MelleVex.FrameworkBase
{
	/// <summary>
	/// Base class used to for observer subject classes
	/// </summary>
	public abstract class Subject : ISubject
	{

		#region Protected member variables

		/// <summary>
		/// Observers in attach order, each at most once, because Attach rejects an observer already
		/// in the list.
		/// </summary>
		protected List<ObserverRequest> _ObserverRequests;

		#endregion

		#region Public methods

		/// <summary>
		/// Returns a list of changes that occurred to an object
		/// </summary>
		/// <returns></returns>
		public abstract List<ChangeType> GetPotentialSystemChanges();

		/// <summary>
		/// Constructor
		/// </summary>
		public Subject()
		{
            _ObserverRequests = new List<ObserverRequest>();
		}

		/// <summary>
		/// Attaches an observer with a set of interests
		/// </summary>
		/// <param name="observer"></param>
		/// <param name="id"></param>
		/// <param name="interests"></param>
		public virtual void Attach(IObserver observer,int id, List<ChangeType> interests)
		{
            // Matching is by reference, so a second wrapper around the same target counts as a
            // different observer.
            ObserverRequest observerRequest = _FindObserverRequest(observer);

            if (observerRequest != null)            
                throw new Exception("Observer already attached");
            
            _ObserverRequests.Add(new ObserverRequest(observer, interests, id));
		}

		/// <summary>
		/// Removes an observer from the subject's collection of observers
		/// </summary>
		/// <param name="observer"></param>
		public virtual void Detach(IObserver observer)
		{
            ObserverRequest observerRequest = _FindObserverRequest(observer);

            // Detaching an observer that is not attached does nothing.
            if (observerRequest != null)            
                _ObserverRequests.Remove(observerRequest);
		}

		/// <summary>
		/// Gets the ID of an observer
		/// </summary>
		/// <param name="observer"></param>
		/// <returns></returns>
		public virtual int GetID(IObserver observer)
		{
            ObserverRequest observerRequest = _FindObserverRequest(observer);

            if (observerRequest != null)
                return observerRequest.Id;

			// -1 means the observer is not attached.
			return -1;
		}

		/// <summary>
		/// Notify all observers that all the changes have occurred
		/// </summary>
		/// <param name="interests"></param>
		public virtual void NotifyChanges(List<ChangeType> interests)
		{
            List<ChangeType> changes;

            // The loop runs over a copy, so an observer may attach or detach inside ChangeOccurred;
            // the change applies from the next notification.
            foreach (ObserverRequest observerRequest in _ObserverRequests.ToArray())
            {
                // Each observer gets only the overlap of its own interests with the reported
                // changes, in its own interest order. For example, interests {Geometry, Graphics}
                // and reported {Graphics, All} deliver {Graphics}.
                changes = new List<ChangeType>();

                foreach (ChangeType changeType in observerRequest.Interests)
                {
                    if (interests.Contains(changeType))
                        changes.Add(changeType);
                }

                // Observers with no overlap are not called at all.
                if (changes.Count > 0)
                    observerRequest.Observer.ChangeOccurred(this, changes);
            }
		}

		/// <summary>
		/// Updates the interests of the observer subject
		/// </summary>
		/// <param name="observer"></param>
		/// <param name="interests"></param>
		public virtual void UpdateInterests(IObserver observer, List<ChangeType> interests)
		{
            ObserverRequest observerRequest = _FindObserverRequest(observer);

            // Interests only grow here: nothing is removed, duplicates are skipped, and an
            // unattached observer is ignored.
            if (observerRequest != null)
            {
                foreach (ChangeType interest in interests)
                {
                    if (!observerRequest.Interests.Contains(interest))
                        observerRequest.Interests.Add(interest);
                }
            }
		}

		#endregion

		#region Private methods

		private ObserverRequest _FindObserverRequest(IObserver observer)
		{
            ObserverRequest found = null;            

            foreach (ObserverRequest observerRequest in _ObserverRequests)
            {

                if (observerRequest.Observer == observer)
                {
                    found = observerRequest;
                    break;
                }
            }

            return found;
		}
        #endregion
    }
}
