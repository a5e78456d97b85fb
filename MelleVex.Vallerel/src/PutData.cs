/*
 * Holds the bytes, destination URI and caller data for one upload; the values cannot change after
 * construction.
 */
using System;

namespace MelleVex.Vallerel {
	public class PutData
	{
		public byte[] Bytes { get; private set; }
		public string Uri { get; private set; }
		public object CustomData { get; private set; }

		public PutData(byte[] bytes, string uri, object customData) {			
			Bytes = bytes;
			Uri = uri;
			CustomData = customData;
		}
	}
}
