/*
 * A boss gas ball that flies along a curving, speeding path through up to three timed patterns,
 * dropping trail particles and bursting when it hits the player or cannot enter its next grid
 * cell. The constructor is run once; reset then places the ball, restores timers and the first
 * pattern and plays the shot sound before update runs. update returns true when the ball is
 * finished: the last pattern has run out, its cell is refused, or it hit the player.
 */
using DorlaLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
namespace DralaTra.BoardPieces.Boss_Spot
{
    public class GasBlastSmall
    {
        /// <summary>
        /// One generator shared by all instances, created by the first constructor; it picks burst
        /// speeds and the drawn frame.
        /// </summary>
        static Random random;
        Dungeon dungeon;
        DrawData blast;
        public bool active;

        const double timer_bot_max = 25;
        double timer_bot;
        const double timer_top_max = 25;
        double timer_top;
        public gasBlastData data;
        blastPattern current_pattern;
        public Vector2 current_direction;
        byte currrent_pat;
        Vector2 world_position;
        Point position;
        Point start_pos;
        bool hit_player;
        const string cue_name = "Shot";
        Cue shot_sound;

        public GasBlastSmall(Point position, Dungeon dungeon, gasBlastData data)
        {
            if (random == null)
            {
                random = new Random();
            }
            this.data = data;
            // Grid cells are 60 units wide, so cell (3, 2) starts at world position (180, 120).
            world_position = new Vector2(position.X * 60, position.Y * 60);
            this.position = position;
            this.start_pos = position;
            this.dungeon = dungeon;
            currrent_pat = 1;
            current_pattern = data.pattern1;
            blast = new DrawData();
        }

        public void reset(Point position, gasBlastData data, AudioEmitter emitter)
        {
            // Both trail timers start above their maximum of 25, so trail particles appear from
            // the first updates, and the top trail starts 25 ahead of the bottom one.
            timer_bot = 50;
            timer_top = 75;
            this.world_position = new Vector2(position.X * 60, position.Y * 60);
            currrent_pat = 1;
            hit_player = false;

            this.data = data;
            this.current_pattern = data.pattern1;
            shot_sound = Game1.music_player.getSound(cue_name);
            shot_sound.Apply3D(dungeon.player.listener, emitter);
            shot_sound.Play();
        }
        
        public bool update(float time_passed)
        {
            try
            {
                // When the active pattern runs out the index moves on; only patterns 2 and 3 have
                // cases. With pattern_count 2, the end of pattern 2 takes the index to 3 and
                // returns true.
                current_pattern.duration -= time_passed;
                if (current_pattern.duration < 0)
                {
                    currrent_pat++;
                    switch (currrent_pat)
                    {
                        case 2:
                            {
                                current_pattern = data.pattern2;
                            }
                            break;
                        case 3:
                            {
                                current_pattern = data.pattern3;
                            }
                            break;
                    }
                    if (currrent_pat > data.pattern_count)
                    {
                        return true;
                    }
                }
                // Turn rate, heading and speed are each integrated over time_passed; heading and
                // speed live in data, so they carry over from one pattern to the next.
                current_pattern.angle_change += current_pattern.angle_change_growth * time_passed;
                data.current_angle += time_passed * current_pattern.angle_change;
                data.speed += current_pattern.speed_growth * time_passed;
                current_direction = LORVOZAMathHelper.directionByAngle(data.current_angle, true);
                world_position += (current_direction * data.speed * time_passed);
                // The grid cell is the world position divided by the 60-unit cell size and
                // rounded.
                position.X = LORVOZAMathHelper.quickRound(world_position.X / 60.0f);
                position.Y = LORVOZAMathHelper.quickRound(world_position.Y / 60.0f);
                if (!dungeon.moveGasBall(position))
                {
                    createExpParticle();
                    return true;
                }

                updateParticles(time_passed, data.speed);
                if (!hit_player)
                {
                    // Circles of radius 30 around the ball and 15 around the player; a hit costs
                    // one HUD hit and 3 pink gas with the mask or 4.5 without, and ends the ball.
                    if (LORVOZAMathHelper.InKillZoneCircle(ref world_position, 30.0f, ref dungeon.player.position_current_vect, 15.0f))
                    {
                        hit_player = true;
                        HUD.hitPlayer(1);
                        if (dungeon.player.collected_gas_mask)
                        {
                            dungeon.player.addPinkGas(-3);
                        }
                        else
                        {
                            dungeon.player.addPinkGas(-4.5);
                        }
                        createExpParticle();
                        return true;
                    }
                }

            }
            catch (System.Exception e)
            {
                // Exceptions go to the console and the ball keeps flying, since false is returned.
                System.Console.Write(e.Message);
            }

            return false;
        }

        private void updateParticles(float time, float speed)
        {
            // Trail timers advance by distance travelled rather than time, so a faster ball drops
            // particles more often; each timer emits at most one particle per update and keeps the
            // remainder.
            timer_bot += time * speed;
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

        void createBottomParticle()
        {
            dungeon.particle_engine.addBossBlastBotParticle(world_position);
            timer_bot -= timer_bot_max;
        }

        void createTopParticle()
        {
            dungeon.particle_engine.addBossBlastTopParticle(world_position);
            timer_top -= timer_top_max;
        }

        private void createExpParticle()
        {
            Vector2 velocity;
            // Six particles at 60-step angles around the heading, each with a random speed from
            // 20% up to below 40% of the ball's speed, plus a shared 40% push along the heading.
            // At speed 100 that is 20 to 39 outward plus 40 forward.
            int min = (int)(data.speed * .2f);
            int max = (int)(data.speed * .4f);
            Vector2 dir = current_direction * max;
            for (int p = 0; p < 6; p++)
            {
                velocity = LORVOZAMathHelper.directionByAngle(data.current_angle + (60 * p), true) * random.Next(min, max);
                velocity += dir;
                dungeon.particle_engine.addGasBlastDeathParticle(world_position, velocity);
            }
        }

        public void draw(List<DrawData> layer)
        {
            // A random frame is chosen on every draw, and the same DrawData object is added each
            // time.
            blast.sprite = SpriteHolder.mon_boss_tower_ball[random.Next(0, SpriteHolder.mon_boss_tower_ball.Length)];
            blast.draw_position = Camera.worldToScreenPosition(world_position);
            layer.Add(blast);
        }
    }
}
