/*
 * Moves one boss gas shot through up to three timed motion phases, each of which bends its heading
 * and changes its speed, and reports when the shot is over. update consumes the active
 * blastPattern and writes the resulting angle and speed into data. It then steps world_position,
 * maps it back to a grid tile and asks the dungeon whether the ball may occupy that tile. A
 * refused tile or a hit on the player spawns a burst of death particles and returns true so the
 * caller can retire the shot. Trail particles are spaced by distance travelled, and reset restarts
 * the shot with new data and plays its 3D sound.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using DorlaLin;

namespace DralaTra.BoardPieces.Boss_Spot
{
    /// <summary>
    /// Launch parameters of one shot: up to three motion phases plus speed, reload time and
    /// heading. speed and current_angle are overwritten while the shot flies, because
    /// GasBlast.update writes into its own copy.
    /// </summary>
    public struct gasBlastData
    {
        public blastPattern pattern1;
        public blastPattern pattern2;
        public blastPattern pattern3;

        /// <summary>
        /// Number of phases update plays before the shot ends. Each constructor sets it to the
        /// number of patterns it receives, from 1 to 3.
        /// </summary>
        public byte pattern_count;
        public float speed;
        public float reload_time;
        /// <summary>
        /// Heading in degrees; every frame, update adds the active phase's turn rate to it.
        /// </summary>
        public float current_angle;

        public gasBlastData(blastPattern pattern1, float intial_speed, float reload_time, float start_angle)
        {
            this.speed = intial_speed;
            this.reload_time = reload_time;
            this.current_angle = start_angle;
            this.pattern1 = pattern1;
            this.pattern_count = 1;
            // Unused phases are zeroed so the struct is fully assigned. update switches to one
            // only in the same call that returns true because pattern_count has been passed.
            this.pattern2 = default(blastPattern);
            this.pattern3 = default(blastPattern);
        }

        public gasBlastData(blastPattern pattern1, blastPattern pattern2, float intial_speed, float reload_time, float start_angle)
        {
            this.speed = intial_speed;
            this.reload_time = reload_time;
            this.current_angle = start_angle;
            this.pattern1 = pattern1;
            this.pattern2 = pattern2;
            this.pattern_count = 2;
            this.pattern3 = default(blastPattern);
        }

        public gasBlastData(blastPattern pattern1, blastPattern pattern2, blastPattern pattern3, float 
            intial_speed, float reload_time, float start_angle)
        {
            this.speed = intial_speed;
            this.reload_time = reload_time;
            this.current_angle = start_angle;
            this.pattern1 = pattern1;
            this.pattern2 = pattern2;
            this.pattern3 = pattern3;
            this.pattern_count = 3;
        }
    }
    
    public class GasBlast
    {
        /// <summary>
        /// Distance between two trail particles of each kind, measured as speed times seconds.
        /// </summary>
        private const double timer_bot_max = 30.0;
        private const double timer_top_max = 30.0;

        private const string cue_name = "Shot";

        private Dungeon dungeon;
        /// <summary>
        /// Shared by every GasBlast and created by the first constructor that runs.
        /// </summary>
        private static Random random;
        private DrawData blast;

        public bool active;
        private double timer_bot;
        private double timer_top;
        public gasBlastData data;
        /// <summary>
        /// Working copy of the active phase. Its duration and angle_change are consumed in place,
        /// which leaves the phases in data untouched because blastPattern is a struct.
        /// </summary>
        private blastPattern current_pattern;

        public Vector2 current_direction;
        /// <summary>
        /// One-based index of the active phase, compared against data.pattern_count.
        /// </summary>
        private byte currrent_pat;

        /// <summary>
        /// Latches the first contact, so one shot damages the player at most once.
        /// </summary>
        private bool hit_player;

        /// <summary>
        /// Pixel position; one grid tile is 60 pixels, the same as Room.TILE_WIDTH.
        /// </summary>
        private Vector2 world_position;
        private Point position;

        private Point start_pos;

        private Microsoft.Xna.Framework.Audio.Cue shot_sound;

        public GasBlast(Point position, Dungeon dungeon, gasBlastData data)
        {
            if (random == null)
                random = new Random();

            this.data = data;
            // Converts grid to pixels: tile (3, 5) starts at (180, 300).
            this.world_position = new Vector2((float)(position.X * 60), (float)(position.Y * 60));
            this.position = position;
            this.start_pos = position;
            this.dungeon = dungeon;
            this.currrent_pat = 1;
            this.current_pattern = data.pattern1;

            this.blast = new DrawData();
        }


        public void reset(Point position, gasBlastData data, AudioEmitter emitter)
        {
            // Both trail timers start above their 30 limit, so the first updates emit trail
            // particles straight away.
            timer_bot = 60.0;
            timer_top = 60.0;

            world_position = new Vector2((float)(position.X * 60), (float)(position.Y * 60));

            currrent_pat = 1;

            hit_player = false;
            this.data = data;
            current_pattern = data.pattern1;

            // The cue is fetched again on every reset and placed in 3D relative to the player's
            // listener.
            shot_sound = Game1.music_player.getSound(cue_name);
            shot_sound.Apply3D(dungeon.player.listener, emitter);
            shot_sound.Play();
        }

        /// <summary>
        /// Returns true when the shot is finished (phases used up, blocked by the dungeon, or hit
        /// the player) and false while it keeps flying.
        /// </summary>
        public bool update(float time_passed)
        {
            try
            {
                // Time left over past zero is dropped, not carried into the next phase.
                current_pattern.duration -= time_passed;
                if (current_pattern.duration < 0.0f)
                {
                    currrent_pat++;
                    switch (currrent_pat)
                    {
                        case 2: current_pattern = data.pattern2; break;
                        case 3: current_pattern = data.pattern3; break;
                    }

                    // Past the last phase the shot ends without moving this frame. With
                    // pattern_count 3, currrent_pat becomes 4, matches no case and ends here.
                    if (currrent_pat > data.pattern_count)
                        return true;
                }

                // The turn rate grows linearly and the heading integrates it. For example,
                // angle_change 10 and growth 20 with 0.5 s frames give a rate of 20 and a heading
                // change of +10 degrees.
                current_pattern.angle_change += current_pattern.angle_change_growth * time_passed;
                this.data.current_angle += time_passed * current_pattern.angle_change;

                this.data.speed += current_pattern.speed_growth * time_passed;

                current_direction = LORVOZAMathHelper.directionByAngle(this.data.current_angle, true);

                // Difficulty scales travel: difficultyValue 0.25 gives a factor of 1.0, and 0.5
                // gives 1.25.
                this.world_position += current_direction * this.data.speed * time_passed * (this.dungeon.player.difficultyValue + 0.75f);

                // Converts pixels back to a tile index for the dungeon's occupancy check.
                position.X = LORVOZAMathHelper.quickRound(world_position.X / 60.0f);
                position.Y = LORVOZAMathHelper.quickRound(world_position.Y / 60.0f);

                // A false result means the tile cannot hold the ball, so it bursts where it is.
                if (!dungeon.moveGasBall(position))
                {
                    createExpParticle();
                    return true;
                }

                updateParticles(time_passed, data.speed);

                // Hit test between a circle of radius 30 around the ball and one of radius 15
                // around the player.
                if (!hit_player && LORVOZAMathHelper.InKillZoneCircle(ref world_position, 30.0f, ref dungeon.player.position_current_vect, 15.0f))
                {
                    hit_player = true;
                    HUD.hitPlayer(1);

                    // The gas mask lessens the pink gas change from -4.5 to -3.
                    if (dungeon.player.collected_gas_mask)
                    { dungeon.player.addPinkGas(-3.0);}
                    else
                    { dungeon.player.addPinkGas(-4.5); }

                    createExpParticle();
                    return true;
                }

            }
            catch (Exception e)
            {
                // Errors are printed and the call falls through to report false, so the shot stays
                // alive.
                System.Console.Write(e.Message);
            }


            return false;
        }

        /// <summary>
        /// Both timers accumulate distance rather than time, so spacing along the path stays fixed
        /// whatever the speed. At most one particle of each kind appears per frame, and the excess
        /// is carried over.
        /// </summary>
        private void updateParticles(float time, float speed)
        {
            this.timer_bot += time * speed;
            if (timer_bot > timer_bot_max)
            {
                createBottomParticle();
            }

            timer_top += time * speed;
            if (timer_top > timer_top_max)
            {
                createTopParticle();
            }
        }

        private void createBottomParticle()
        {
            // Picks a direction 120 to 240 degrees from the heading, which is within 60 degrees of
            // straight back. For example, heading 30 gives 150 to 270.
            float angle_offset = (this.data.current_angle + 120.0f + (float)(random.NextDouble() * 120.0)) % 360.0f;
            // Places the particle 10 to 30 pixels from the ball.
            Vector2 offset = this.world_position + LORVOZAMathHelper.directionByAngle(angle_offset, true) * (float)(random.NextDouble() * 20.0 + 10.0);

            dungeon.particle_engine.addGasBlastBotParticle(offset);

            this.timer_bot -= timer_bot_max;
        }

        private void createTopParticle()
        {
            dungeon.particle_engine.addGasBlastTopParticle(this.world_position);
            this.timer_top -= timer_top_max;
        }

        private void createExpParticle()
        { 
            Vector2 temp;
            // Burst speeds scale with the current speed: speed 100 gives pieces of 20 to 40, and
            // each piece also drifts 40 along the heading.
            int low_offset = (int)(data.speed * 0.2f);
            int high_offset = (int)(data.speed * 0.4f);

            Vector2 offset_2 = current_direction * (float)high_offset;

            for (int i = 0; i < 6; i ++)
            {
                // Six pieces spaced 60 degrees apart, starting at the heading; random.Next
                // excludes its upper bound.
                temp = LORVOZAMathHelper.directionByAngle((this.data.current_angle + 60 * i), true) * random.Next(low_offset,high_offset);

                temp += offset_2;

                dungeon.particle_engine.addGasBlastDeathParticle(world_position, temp);
            }
        }

        public void draw(List<DrawData> layer)
        {
            // A random frame is picked on every draw call, so the ball flickers.
            this.blast.sprite = SpriteHolder.mon_gas_tower_ball[random.Next(0, SpriteHolder.mon_gas_tower_ball.Length)];
            this.blast.draw_position = Camera.worldToScreenPosition(this.world_position);
            layer.Add(blast);
        }
    }
}
