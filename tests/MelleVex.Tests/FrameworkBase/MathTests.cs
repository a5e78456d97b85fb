/*
 * Checks the framework's math value types: bounding boxes built from points, with exact and
 * tolerant equality, and quaternion slerp, normalisation, length setters and conversion to angles.
 * It also checks the remoting lifetime class. Quaternions are built as X, Y, Z, W, so S45 in both
 * Y and W is a 90-degree turn about Y.
 */
using System;
using MelleVex.FrameworkBase;
using MelleVex.FrameworkBase.Math;
using Xunit;

namespace MelleVex.Tests.FrameworkBase
{
    public class MathTests
    {
        [Fact]
        public void BoundingBoxFromPointsSpansThePoints()
        {
            // The box takes the minimum and maximum on each axis. X runs from -3 to 1, Y from 0
            // (supplied by the zero point) to 5, and Z from -2 to 4.
            var box = BoundingBox.FromPoints(new[] { new Vector3(1, 5, -2), new Vector3(-3, 2, 4), new Vector3(0) });

            // The constructor takes the minimum X, Y, Z and then the maximum X, Y, Z, as the
            // matching box shows.
            Assert.True(box == new BoundingBox(-3, 0, -2, 1, 5, 4));
            Assert.Equal(new BoundingBox(-3, 0, -2, 1, 5, 4), box);
            Assert.False(box != new BoundingBox(-3, 0, -2, 1, 5, 4));
            // An exact comparison sees a 0.02 difference, while the tolerant Equals below accepts
            // 0.005 within 0.01.
            Assert.True(box != new BoundingBox(-3, 0, -2, 1, 5, 4.02f));
            Assert.True(box.Equals(new BoundingBox(-3, 0, -2, 1, 5, 4.005f), 0.01f));
            // Width is the X extent: 1 - (-3) = 4.
            Assert.Equal(4, box.Width);
            Assert.True(BoundingBox.FromPoints(new Vector3[0]).IsEmpty);
        }

        /// <summary>
        /// sin(π/4) equals cos(π/4), about 0.7071, which is the half-angle term of a 90-degree
        /// turn.
        /// </summary>
        static readonly float S45 = (float)Math.Sin(Math.PI / 4);

        [Fact]
        public void SlerpHalfwayGivesTheHalfAngle()
        {
            var quarterTurn = new Quaternion(0, S45, 0, S45);
            // Half of a 90-degree turn is 45 degrees, whose quaternion uses the half-angle π/8 in
            // both sin and cos.
            var expected = new Quaternion(0, (float)Math.Sin(Math.PI / 8), 0, (float)Math.Cos(Math.PI / 8));

            Assert.True(Quaternion.Slerp(Quaternion.Identity, quarterTurn, 0.5f).Equals(expected, 1e-5f));
            // The same rotation written with all signs flipped takes the short way too.
            var flipped = new Quaternion(0, -S45, 0, -S45);
            Assert.True(Quaternion.Slerp(Quaternion.Identity, flipped, 0.5f).Equals(expected, 1e-5f));
        }

        [Fact]
        public void SlerpOfEqualInputsFallsBackToLinear()
        {
            // Interpolating between two identical inputs at t = 0.25 must still give identity.
            Assert.True(Quaternion.Slerp(Quaternion.Identity, Quaternion.Identity, 0.25f).Equals(Quaternion.Identity, 1e-6f));
        }

        [Fact]
        public void NormaliseAndLengthScaleTheComponents()
        {
            // The length is sqrt(1 + 4 + 4 + 16) = 5, so each component is divided by 5.
            var q = new Quaternion(1, 2, 2, 4);
            q.Normalise();
            Assert.True(q.Equals(new Quaternion(0.2f, 0.4f, 0.4f, 0.8f), 1e-6f));

            var r = new Quaternion(0, 0, 0, 2);
            // Setting LengthSquared to 1 rescales (0,0,0,2) to unit length, and setting Length to
            // 3 scales it to 3. The direction is kept both times.
            r.LengthSquared = 1;
            Assert.Equal(new Quaternion(0, 0, 0, 1), r);
            r.Length = 3;
            Assert.Equal(new Quaternion(0, 0, 0, 3), r);
        }

        [Fact]
        public void ToYawPitchRollGivesPitchYawRoll()
        {
            // The result holds pitch in X, yaw in Y and roll in Z. A 90-degree turn about Y
            // therefore gives Y = π/2.
            Vector3 yaw = new Quaternion(0, S45, 0, S45).ToYawPitchRoll();
            Assert.Equal(0, yaw.X, 5);
            Assert.Equal(Math.PI / 2, yaw.Y, 5);
            Assert.Equal(0, yaw.Z, 5);

            // At the pole pitch is folded into yaw and roll is a right angle, as just off the pole.
            Vector3 pole = new Quaternion(0, 0, S45, S45).ToYawPitchRoll();
            Assert.Equal(0, pole.X, 5);
            Assert.Equal(0, pole.Y, 5);
            Assert.Equal(Math.PI / 2, pole.Z, 5);
            // A half-angle of 0.24π is a 0.48π turn about Z, just short of the pole. Its roll of
            // 0.48π lies next to the pole's π/2.
            Vector3 nearPole = new Quaternion(0, 0, (float)Math.Sin(Math.PI * 0.24), (float)Math.Cos(Math.PI * 0.24)).ToYawPitchRoll();
            Assert.Equal(0, nearPole.X, 5);
            Assert.Equal(Math.PI * 0.48, nearPole.Z, 4);
        }

        [Fact]
        public void InfiniteRemotingLifetimeNeverExpires()
        {
            // A null lease from InitializeLifetimeService means the remoting runtime never expires
            // the object.
            Assert.Null(new InfiniteRemotingLifetime().InitializeLifetimeService());
        }
    }
}
