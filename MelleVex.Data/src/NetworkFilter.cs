/*
 * Element naming a target, with an enable flag, an update rate and a last-sent time. LastSent is
 * DateTime.MinValue until it is set.
 */
using System;

namespace MelleVex.Data
{
    public class NetworkFilter : ImmlElement
    {
        public string Target { get; set; }
        public bool Enabled { get; set; }
        public int UpdateRate { get; set; }
        public DateTime LastSent { get; set; }

        public NetworkFilter()
        {
        }
    }
}
