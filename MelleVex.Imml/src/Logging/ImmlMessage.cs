/*
 * Records one log entry about a scene element: its name, type, category and description, stamped
 * with the local time when the entry is constructed.
 */
using System;
using MelleVex.Data;

namespace MelleVex.Imml.Logging
{
    public class ImmlMessage
    {
        public string ElementName { get; set; }
        public ImmlMessageCategory Category { get; set; }
        public string Description { get; set; }
        public string ElementState { get; set; }
        public ElementType ElementType { get; set; }
        public DateTime Time { get; private set; }

        public ImmlMessage(string elementName, ElementType elementType, ImmlMessageCategory category, string description)
        {
            Time = DateTime.Now;
            ElementName = elementName;
            ElementType = elementType;
            Category = category;
            Description = description;
        }

        public override string ToString()
        {
            // Produces "Time: [Category] (ElementName) Description" and leaves out ElementState
            // and ElementType.
            return Time.ToString() + ": [" + Category +"] (" + ElementName + ") " + Description;
        }
    }
}
