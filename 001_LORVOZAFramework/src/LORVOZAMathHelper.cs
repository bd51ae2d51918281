using System;
using System.Linq;
using Microsoft.Xna.Framework;
using System.Threading;

namespace DorlaLin
{
    /// <summary>
    /// Used for computing higher level math that load times relies on.
    /// </summary>
    public static class LORVOZAMathHelper
    {
        /// <summary>
        /// An array of directions.
        /// </summary>
        private static Vector2[] directions;

        /// <summary>
        /// The thread that fills the directions; a reader waits for it.
        /// </summary>
        private static Thread directions_thread;

        /// <summary>
        /// Creates a direction from a angle. The degree or radian option is boolean.
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static Vector2 directionByAngle(float angle, bool degrees)
        {
            try {
            directions_thread.Join();
            if ( degrees == true ) {

                /// 1. Make sure the angle is between 0 and 360 degrees.
                while ( angle < 0 )
                    angle += 360;
                if ( angle >= 360 )
                    angle %= 360; ;

                return directions[(int)Math.Round((angle * 10), 0)];
            }

            /// 2. Make sure the angle is between 0 and 2 pi.
            while ( angle < 0 )
                angle += (2 * MathHelper.Pi);
            while ( angle >= (2 * MathHelper.Pi) )
                angle -= (2 * MathHelper.Pi);

            return directions[(int)Math.Round((MathHelper.ToDegrees(angle) * 10), 0)];

            } catch ( Exception e ) {

                Console.WriteLine(e.Message);
            }

            return Vector2.Zero;
        }
        /// <summary>
        /// Performs the cos opperation to a degree and returns a float. 
        /// </summary>
        /// <param name="angle">The angle that is put in for cos.</param>
        /// <param name="degrees">Is the angle in degrees? If not, it defaults to radians.</param>
        /// <returns>A float representing what would be returned in cos</returns>
        public static float floatCos(float angle, bool degrees)
        {
            return directionByAngle(angle, degrees).X;
        }
        /// <summary>
        /// Performs the sin opperation to a degree and returns a float. 
        /// </summary>
        /// <param name="angle">The angle that is put in for sin.</param>
        /// <param name="degrees">Is the angle in degrees? If not, it defaults to radians.</param>
        /// <returns>A float representing what would be returned in sin</returns>
        public static float floatSin(float angle, bool degrees)
        {
            return directionByAngle(angle, degrees).Y;
        }

        /// <summary>
        /// Performs a quick round, using float math instead of precision math.
        /// </summary>
        /// <returns>Returns a rounded integer.</returns>
        public static int quickRound(double number)
        {
            return (int)(number + .5);
        }
        /// <summary>
        /// Performs a quick round, using float math instead of precision math.
        /// </summary>
        /// <returns>Returns a rounded integer.</returns>
        public static int quickRound(float number)
        {
            return (int)(number + .5f);
        }

        /// <summary>
        /// Tests to see if one circluar distance is in another circulars kill zone. A distance circle is a circle around an actual circle with another radii.
        /// This method does not use square roots. This works best for unit collision with other units as well for units to locations.
        /// </summary>
        /// <param name="unit_position">The position of the unit inside the distance cicle.</param>
        /// <param name="unit_radius">The radius of the unit inside the distance circle.</param>
        /// <param name="unit2_position">The position of the unit made where the distance circle is placed, or the kill zone circle.</param>
        /// <param name="unit2_radius">The radii of the distance circle that create the kills zone radius.</param>
        /// <returns>Return a true or false if the unit is within the kill zone.</returns>
        public static bool InKillZoneCircle(ref Vector2 unit_position, float unit_radius, ref Vector2 unit2_position, float unit2_radius)
        {
            return ( ( unit_position.X - unit2_position.X ) * ( unit_position.X - unit2_position.X ) +
                ( unit_position.Y - unit2_position.Y ) * ( unit_position.Y - unit2_position.Y )
                <= ( unit_radius + unit2_radius ) * ( unit_radius + unit2_radius ) );
        }

        /// <summary>
        /// Tells the library to start preperation for the math library.
        /// </summary>
        public static void initializeMathVariables()
        {
            ThreadStart ts = new ThreadStart(initalizeDirections);

            directions_thread = new Thread(ts);
            directions_thread.Start();
        }
        private static void initalizeDirections()
        {
            directions = new Vector2[3601];

            /// 1. Loop through and add one tencenth to each element.
            lock ( directions ) {

                float radians = 0;

                for ( int i = 0; i < directions.Length; i++ ) {

                    radians = ( i * .1f );

                    directions[i] = new Vector2();
                    directions[i].X = (float)Math.Cos(MathHelper.ToRadians(radians));
                    directions[i].Y = (float)Math.Sin(MathHelper.ToRadians(radians));
                }
            }
        }

        /// <summary>
        /// This system is based on barycentric coordinates. It  will find if a single point is within a triangle with tri_x and reference and is relative to test_point.
        /// </summary>
        /// <param name="tri_a">First coordinate for the trianlge.</param>
        /// <param name="tri_b">Second coordinate for the trianlge.</param>
        /// <param name="tri_c">Third coordinate for the trianlge.</param>
        /// <param name="test_point">The point that is being measured agianst the triangle.</param>
        /// <returns></returns>
        public static bool barycentricCollision(ref Vector2 tri_a, ref Vector2 tri_b, ref Vector2 tri_c, ref Vector2 test_point)
        {
            /// 1. Compute a vector within the triangle.
            Vector2 v0 = tri_c - tri_a;
            Vector2 v1 = tri_b - tri_a;
            Vector2 v2 = test_point - tri_a;

            /// 2. Compute dot products.
            float dot00 = Vector2.Dot(v0, v0);
            float dot01 = Vector2.Dot(v0, v1);
            float dot02 = Vector2.Dot(v0, v2);
            float dot11 = Vector2.Dot(v1, v1);
            float dot12 = Vector2.Dot(v1, v2);

            /// 3. Compute barycentric coordinate barycentricont.
            float inverDenom = 1 / ( dot00 * dot11 - dot01 * dot01 );

            float u = ( dot11 * dot02 - dot01 * dot12 ) * inverDenom;
            float v = ( dot00 * dot12 - dot01 * dot02 ) * inverDenom;

            /// 4. Check if point is the triangle.
            return ( u > 0 ) && ( v > 0 ) && ( ( u + v ) < 1 );
        }
    }
}
