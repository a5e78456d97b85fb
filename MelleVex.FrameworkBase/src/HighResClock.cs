using System;
using System.Diagnostics;

namespace MelleVex
{
    /// <summary>
    /// A clock with Stopwatch resolution. It starts from DateTime.Now when first used and adds the
    /// elapsed Stopwatch time, so its values stay comparable with DateTime.Now.
    /// </summary>
    public static class HighResClock
    {
        static readonly DateTime _Start = DateTime.Now;
        static readonly Stopwatch _Stopwatch = Stopwatch.StartNew();

        public static DateTime Now
        {
            get { return _Start.AddTicks(_Stopwatch.Elapsed.Ticks); }
        }
    }
}
