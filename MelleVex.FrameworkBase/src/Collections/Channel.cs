using System;
using System.Collections;
using System.Collections.Generic;

using MelleVex.FrameworkBase.Threading.Collections;

namespace MelleVex.FrameworkBase.Collections
{
	public class Channel<T> : IChannel<T>
	{
		#region Attributes

		IList _List;
		ChannelType _ChannelType;

		#endregion

		#region Constructors

		/// <summary>
		/// Starts as Fifo. Take and Poll read index 0, or the last index when Type is Lifo.
		/// </summary>
		public Channel()
		{
			_List = new List<T>();
			_ChannelType = ChannelType.Fifo;
		}

		#endregion

		#region Methods

		// Put toPut into this channel
		// if this blocks and is interrupted, this does not throw an exception,
		// this will block forever
		// ONLY non-blocking for unbounded channels
		public void Put( T toPut )
		{
			_List.Add( toPut );
		}

		/// <summary>
		/// Appends just like Put and never waits, so it always returns true.
		/// </summary>
		public bool Offer( T toPut, System.TimeSpan timeout )
		{
			_List.Add( toPut );
			return true;
		}

		// Take the least recently put element off of the collection, or the most recent for Lifo
		public T Take()
		{
			T item;
			item = default(T);

			// Poll never blocks, so Take returns default(T) right away when the list is empty.
			this.Poll( out item, TimeSpan.MaxValue );

			return item;
		}

		// Take the least recently put element off of the collection, or the most recent for Lifo
		public bool Poll( out T output, System.TimeSpan timeout )
		{
			output = default(T);

			// Optimize speed
			if( _List.Count > 0 )
			{
				// object will need to be added into a list of type object until first
				// element is taken off.
				// Also, never replace this[0] with First because First enumerates, which
				// would kill the point of having a Channel at all when it comes to speed
				int index = ( _ChannelType == ChannelType.Lifo ) ? _List.Count - 1 : 0;
				object obj = _List[index];

				// A null element is taken off and returned like any other.
				_List.RemoveAt( index );
				output = (T)obj;
				return true;
			}

			return false;
		}

		// Current number of elements in the collection
		public int Count
		{
			get
			{
				return _List.Count;
			}
		}

		// Maximum size of the collection
		// ONLY useful for bounded channels
		public int Size
		{
			get
			{
				return int.MaxValue;
			}
		}

		public T[] Copy()
		{
			throw new NotImplementedException();
		}

		#endregion

		#region Properties

		// Channel collection type
		public ChannelType Type
		{
			get
			{
				return _ChannelType;
			}
			set
			{
				_ChannelType = value;
			}
		}

		#endregion
	}
}
