/*
 * Event data that pairs a collection change action, such as Add or Remove, with the ImmlElement it
 * affected.
 */
#region Using Directives

using System;
using System.ComponentModel;

#endregion

namespace MelleVex.Data.EventArg
{
    public class ImmlCollectionChangedEventArgs : EventArgs
    {
        public CollectionChangeAction Action { get; set; }

        public ImmlElement Element { get; set; }

        public ImmlCollectionChangedEventArgs(CollectionChangeAction action, ImmlElement element)
        {
            Action = action;
            Element = element;
        }
    }
}
