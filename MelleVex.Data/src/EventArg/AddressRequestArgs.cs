/*
 * Event data carrying one address string, given at construction and replaceable afterwards through
 * the public setter.
 */
using System;

namespace MelleVex.Data.EventArg
{
    public class AddressRequestArgs : EventArgs
    {
        private string _Address;
        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        public AddressRequestArgs(string address)
        {
            _Address = address;
        }
    }
}
