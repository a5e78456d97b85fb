/*
 * Checks that ValueTweener.Tween and RGB.Tween move floats, vectors and colours from an origin
 * towards a destination in proportion to the time elapsed since a start time, and clamp at the
 * destination once the time is used up. Each case builds its instruction through _Started, which
 * backdates the start. The asserts use ranges rather than exact values wherever the tween is still
 * moving, because the clock keeps running between building the instruction and reading it.
 */
using System;
using MelleVex;
using MelleVex.Data;
using SlimDX;
using Xunit;

namespace MelleVex.Tests.Data
{
    public class TweenTests
    {
        /// <summary>
        /// Sets StartTime msAgo milliseconds before now, so a call of 500 against the default 1000
        /// ms total puts the tween about half way; time spent before Tween reads the clock only
        /// pushes it further on.
        /// </summary>
        private static TweenInstruction _Started(object from, object to, double msAgo, float totalMs = 1000f)
        {
            return new TweenInstruction { OriginalValue = from, DestinationValue = to, TotalTime = totalMs,
                StartTime = HighResClock.Now - TimeSpan.FromMilliseconds(msAgo) };
        }

        [Fact]
        public void FloatTweenMovesWithElapsedTimeAndStopsAtTheDestination()
        {
            // From 0 to 10, half way through: 0 + 10 × 500/1000 = 5, so about 5. The upper bound
            // of 5.5 leaves room for the clock moving on.
            float half = ValueTweener.Tween(0f, _Started(0f, 10f, 500));
            // At 1500 of 1000 ms the fraction is past 1, so the result must be exactly 10, not 15.
            float late = ValueTweener.Tween(half, _Started(0f, 10f, 1500));
            // Going down from 10 to 0 half way gives about 5; further elapsed time can only lower
            // it, hence the range 4.5 to 5.1.
            float down = ValueTweener.Tween(10f, _Started(10f, 0f, 500));

            Assert.InRange(half, 4.9f, 5.5f);
            Assert.Equal(10f, late);
            Assert.InRange(down, 4.5f, 5.1f);
        }

        [Fact]
        public void Vector3TweenMovesEachAxisTowardsItsDestination()
        {
            // At 2000 of 1000 ms every axis, including the negative Y and the unchanged Z, must
            // land exactly on its destination.
            Vector3 v = ValueTweener.Tween(new Vector3(0f), _Started(new Vector3(0f), new Vector3(10f, -10f, 0f), 2000));

            Assert.Equal(new Vector3(10f, -10f, 0f), v);
        }

        [Fact]
        public void RgbTweenReportsCompletionOnceItReachesTheDestination()
        {
            var colour = new RGB(0f, 0f, 0f);

            // Tween changes the colour it is called on and returns whether it has reached the
            // destination; red at half time is about 0.5 of its 0 to 1 span.
            bool midway = colour.Tween(_Started(new RGB(0f, 0f, 0f), new RGB(1f, 0.5f, 0f), 500));
            Assert.False(midway);
            Assert.InRange(colour.Red, 0.49f, 0.6f);

            bool done = colour.Tween(_Started(new RGB(0f, 0f, 0f), new RGB(1f, 0.5f, 0f), 1500));
            Assert.True(done);
            Assert.Equal(new RGB(1f, 0.5f, 0f), colour);
        }

        [Fact]
        public void AnAxisAlreadyAtItsDestinationIsNotDrivenBackPastItsOrigin()
        {
            // X already sits at its destination 10; half way from origin 0 the result must stay
            // between the half-way value and 10, not drop back towards 0.
            Vector3 v = ValueTweener.Tween(new Vector3(10f, 2f, 0f), _Started(new Vector3(0f), new Vector3(10f, 10f, 0f), 500));
            RGB tweened = ValueTweener.Tween(new RGB(1f, 0.1f, 0f), _Started(new RGB(0f, 0f, 0f), new RGB(1f, 0.5f, 0f), 500));
            var colour = new RGB(1f, 0.1f, 0f);
            colour.Tween(_Started(new RGB(0f, 0f, 0f), new RGB(1f, 0.5f, 0f), 500));

            Assert.InRange(v.X, 4.9f, 10f);
            Assert.InRange(tweened.Red, 0.49f, 1f);
            Assert.InRange(colour.Red, 0.49f, 1f);
        }

        [Fact]
        public void ZeroLengthTweenEndsAtTheDestinationAndLeavesStillAxes()
        {
            // TotalTime is 0 with the start 1 ms ago, so the tween must finish at once; Y and Z,
            // whose origin and destination are equal, must stay exactly 0.
            Vector3 v = ValueTweener.Tween(new Vector3(0f), _Started(new Vector3(0f), new Vector3(5f, 0f, 0f), 1, 0f));
            var colour = new RGB(0f, 0f, 0f);
            colour.Tween(_Started(new RGB(0f, 0f, 0f), new RGB(1f, 0f, 0f), 1, 0f));

            Assert.Equal(new Vector3(5f, 0f, 0f), v);
            Assert.Equal(new RGB(1f, 0f, 0f), colour);
        }
    }
}
