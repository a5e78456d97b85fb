/*
 * Holds timing figures for one task; the task id and start time are fixed at construction, while
 * the time and update-count properties are left for callers to fill in.
 */
namespace MelleVex.FrameworkBase.ComponentModel
{
    using System;

    public class InstrumentationStatistics
    {
        public float AverageUpdateTime { get; set; }
        public float MaxUpdateTime { get; set; }
        public float MinUpdateTime { get; set; }
        private string _TaskId;
        public DateTime Started { get; private set; }
        public float TotalTime { get; set; }
        public int Updates { get; set; }

        public InstrumentationStatistics(string taskId)
        {
            this._TaskId = taskId;
            // Started has a private setter, so this value cannot change later.
            this.Started = HighResClock.Now;
        }
    }

}
