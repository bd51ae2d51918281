/*
 * Checks the framework's table-based trigonometry and its collision and rounding helpers. The
 * static constructor builds the table once, before any test in the class runs. The first test
 * reads directions, sines and cosines in degrees and radians, including wrapped and negative
 * angles, then rebuilds the table repeatedly while reading from it. The second test covers circle
 * overlap, the point-in-triangle check and rounding.
 */
using System.Diagnostics;
using Microsoft.Xna.Framework;
using DorlaLin;
using Xunit;

namespace LORVOZAFramework.Tests
{
    public class MathHelperTests
    {
        static MathHelperTests()
        {
            LORVOZAMathHelper.initializeMathVariables();
        }

        [Fact]
        public void directionsComeFromTheTableInDegreesAndRadians()
        {
            Vector2 up = LORVOZAMathHelper.directionByAngle(90, true);
            Assert.Equal(0, up.X, 4);
            Assert.Equal(1, up.Y, 4);
            // -270, 450 and 90 degrees plus a full turn in radians all wrap to 90, and the exact
            // equality shows that each gives the identical vector.
            Assert.Equal(up, LORVOZAMathHelper.directionByAngle(-270, true));
            Assert.Equal(up, LORVOZAMathHelper.directionByAngle(450, true));
            Assert.Equal(up, LORVOZAMathHelper.directionByAngle(MathHelper.PiOver2 + MathHelper.TwoPi, false));
            Assert.Equal(0.5f, LORVOZAMathHelper.floatCos(60, true), 4);
            Assert.Equal(0.5f, LORVOZAMathHelper.floatSin(MathHelper.Pi / 6, false), 4);
            // Cosine is even and sine is odd, so the negative angles give +0.5 and -0.5.
            Assert.Equal(0.5f, LORVOZAMathHelper.floatCos(-60, true), 4);
            Assert.Equal(-0.5f, LORVOZAMathHelper.floatSin(-MathHelper.Pi / 6, false), 4);
            // read while the table is being built, a direction waits for the table
            for (int i = 0; i < 100; i++)
            {
                LORVOZAMathHelper.initializeMathVariables();
                for (Stopwatch watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < 2; )
                    Assert.Equal(1, LORVOZAMathHelper.directionByAngle(359.9f, true).X, 4);
            }
        }

        [Fact]
        public void killZonesAndTrianglesTestWithoutRoots()
        {
            Vector2 unit = new Vector2(0, 0);
            Vector2 near = new Vector2(3, 4);
            Vector2 far = new Vector2(6, 8);
            Vector2 touching = new Vector2(0, 6);
            // Distances from the origin are 5, 6 and 10. The first two count as inside and the
            // last does not.
            Assert.True(LORVOZAMathHelper.InKillZoneCircle(ref unit, 3, ref near, 4));
            Assert.True(LORVOZAMathHelper.InKillZoneCircle(ref unit, 3, ref touching, 4));
            Assert.False(LORVOZAMathHelper.InKillZoneCircle(ref unit, 3, ref far, 4));

            Vector2 a = new Vector2(0, 0), b = new Vector2(10, 0), c = new Vector2(0, 10);
            Vector2 inside = new Vector2(2, 2), outside = new Vector2(8, 8), edge = new Vector2(5, 0);
            // (2,2) sums to 4, under the hypotenuse x + y = 10, while (8,8) sums to 16, over it.
            // (5,0) lies on edge a-b and counts as outside.
            Assert.True(LORVOZAMathHelper.barycentricCollision(ref a, ref b, ref c, ref inside));
            Assert.False(LORVOZAMathHelper.barycentricCollision(ref a, ref b, ref c, ref outside));
            Assert.False(LORVOZAMathHelper.barycentricCollision(ref a, ref b, ref c, ref edge));
            // 2.5 rounds up to 3, where Math.Round's default rounding to even would give 2.
            Assert.Equal(3, LORVOZAMathHelper.quickRound(2.5f));
        }
    }
}
