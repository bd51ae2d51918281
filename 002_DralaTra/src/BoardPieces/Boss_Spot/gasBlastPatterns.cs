using System;
using Microsoft.Xna.Framework;

namespace DralaTra.BoardPieces.Boss_Spot
{   
    /// <summary>
    /// Pattern for blast_spot
    /// </summary>
    public struct blastPattern
    {
        /// <summary>
        /// Added to the blast's speed per unit of time while this pattern runs.
        /// </summary>
        public float speed_growth;

        /// <summary>
        /// Degrees turned per unit of time, and it changes by angle_change_growth.
        /// </summary>
        public float angle_change;
        public float angle_change_growth;

        /// <summary>
        /// Counted down by GasBlast, and the next pattern starts once it drops below zero.
        /// </summary>
        public float duration;

        /// <summary>
        /// A pattern that only waits: the blast flies straight at a constant speed for duration.
        /// </summary>
        public blastPattern(float duration)
        {
            this.duration = duration;
            speed_growth = 0.0f;

            angle_change = 0.0f;
            angle_change_growth = 0.0f;
        }

        public blastPattern(float speed_growth, float angle_change, float angle_change_growth, float duration)
        {
            this.speed_growth = speed_growth;
            this.angle_change = angle_change;
            this.duration = duration;
            this.angle_change_growth = angle_change_growth;
        }
    }

    /// <summary>
    /// Data for a set of gas shots
    /// </summary>
    public class patternData
    {
        public enum PATTERN_TYPE { COVER, FOLLOW, START_ON }

        public PATTERN_TYPE type;

        public int loop_times;

        public float wait_time;

        public float angle_change;

        /// <summary>
        /// The shots fired together for one clump of this pattern.
        /// </summary>
        public gasBlastData[] shoot_1;

        /// <param name="type">Type of pattern</param>
        /// <param name="loop_times">How many times does it loop</param>
        /// <param name="angle">Degree change on angle</param>
        /// <param name="wait_time">Wait this amount before stoping/restarting</param>
        /// <param name="data1">Data for a clump of shots of main</param>
        public patternData(PATTERN_TYPE type, int loop_times, float angle, float wait_time, gasBlastData[] data1)
        {
            this.angle_change = angle;
            this.shoot_1 = data1;
            this.loop_times = loop_times;
            this.wait_time = wait_time;
            this.type = type;
        }
    }
}
