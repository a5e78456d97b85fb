using System;
using SlimDX;

namespace MelleVex.Data
{
    /// <summary>
    /// Specifies the target values, and time frame in which a value should be tweened from one to the other.
    /// </summary>
    public class TweenInstruction
    {
        /// <summary>
        /// Original value being tweened.
        /// </summary>
        public object OriginalValue { get; set; }

        /// <summary>
        /// Destination value for the tween process to reach.
        /// </summary>
        public object DestinationValue { get; set; }

        /// <summary>
        /// Time the tween process started.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Total time the tween should complete in.
        /// </summary>
        public float TotalTime { get; set; }

        /// <summary>
        /// Indicates the tween value has completed.
        /// </summary>
        public bool IsComplete { get; set; }
    }
}
