/*
 * A boulder that sits as a 3x3 pathfinding obstacle until activate() sends it rolling downward
 * from its home position. While it rolls, update ramps its speed, sheds dust and kills the player
 * inside a 96-unit circle. It also kills any piece in the row two cells below its centre and stops
 * when that row holds a wall. updateAfterMove keeps position_next one cell further down so the
 * inherited movement carries it on. draw interpolates its world position between the previous,
 * current and next cells.
 */
using System;
using System.Collections.Generic;
using DorlaLin.Graphics;
using DorlaLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace DralaTra.BoardPieces
{
    public class Boulder : BoardPiece
    {
        /// <summary>
        /// This is the amount of world distance needs to be traveled before making another dust trail
        /// </summary>
        private const double make_dust_trail_distance = 20;
        private const string cn_rolling = "Boulder";
        
        /// <summary>
        /// Grid offset for one step, taken from the inherited directions table for dir; stays DOWN
        /// throughout.
        /// </summary>
        private Point direction;
        private DIRECTION dir;
        private float speed_max = 2.9f;
        public bool active_boulder;
        private Random random;
        /// <summary>
        /// Travel in world units accumulated since the last dust puff.
        /// </summary>
        private double make_dust_trail;
        Cue cue_rolling;
        public Boulder(Dungeon dungeon, Point position, int id, int floor)
            : base(false, false, 1.0f, false, position, dungeon, id, floor, 0)
        {
            active_boulder = false;

            speed = speed_max;  // Speed when its active
            dir = DIRECTION.DOWN;

            direction = directions[(int)dir];

            draw_normal = new DrawData();
            // The fixed seed makes every boulder produce the same dust sequence.
            random = new Random(14);

            draw_normal.sprite = SpriteHolder.boulder;

            draw_normal.sprite.startSprite();
            draw_normal.sprite.color = Color.White;

            draw_data = draw_normal;

            // Sets the previous and next cells one step along direction so the interpolated draw
            // position is valid before the first move.
            position_next = position_current;
            position_next.X += direction.X;
            position_next.Y += direction.Y;

            position_prev = position_current;
        }

        public override void stopSound(bool gameover)
        {
            if (cue_rolling != null)
            {
                if (cue_rolling.IsPlaying)
                {
                    cue_rolling.Stop(AudioStopOptions.AsAuthored);
                }
            }
        }

        /// <summary>
        /// Called when woken up by something.. will roll until it hit a wall
        /// </summary>
        public void activate()
        {
            bp_state = BP_STATE.ALIVE;
            Floor floor = dungeon.getCurrentFloor();
            // Marks the 3x3 footprint as walls at the cell it leaves and again at home_position,
            // so both spots block pathfinding.
            for (int y = position_current.Y - 1; y <= position_current.Y + 1; y++)
            {
                for (int x = position_current.X - 1; x <= position_current.X + 1; x++)
                {
                    floor.walls[x, y] = true;// used for pathfinding
                }
            }

            position_current = home_position;

            for (int y = position_current.Y - 1; y <= position_current.Y + 1; y++)
            {
                for (int x = position_current.X - 1; x <= position_current.X + 1; x++)
                {
                    floor.walls[x, y] = true;// used for pathfinding
                }
            }

            active_boulder = true;
            speed = .25f;

            draw_normal.sprite = SpriteHolder.boulder_rolling;
            // Both sprites share layer 4 while rolling; a player kill in update raises them to 10.
            SpriteHolder.boulder_rolling.layer = 4f;
            SpriteHolder.boulder.layer = 4f;

            draw_normal.sprite.startSprite(0);

            draw_data = draw_normal;

            position_next = position_current;
            position_next.X += direction.X;
            position_next.Y += direction.Y;

            position_prev = position_current;

            // A zero lerp restarts interpolation at the current cell; speed restarts at 0.25 and
            // ramps up in update.
            position_lerp = 0;
        }

        /// <summary>
        /// Sets or clears the 3x3 block of walls centred on the current cell.
        /// </summary>
        public void makeWalls(bool on)
        {
            Floor floor = dungeon.getCurrentFloor();
            for (int y = position_current.Y - 1; y <= position_current.Y + 1; y++)
            {
                for (int x = position_current.X - 1; x <= position_current.X + 1; x++)
                {
                    floor.walls[x, y] = on;// used for pathfinding
                }
            }
        }

        /// <summary>
        /// Only stops rolling; position is left as it is and update restores the still sprite on
        /// the next frame.
        /// </summary>
        public override void reActivateBP(bool gameover)
        {
            active_boulder = false;
        }

        public override void onRoomEnter(Room room)
        {

        }

        public override void update(GameTime game_time)
        {
            try
            {
                #region Not Active
                // While idle the footprint is re-marked as walls every frame and base.update is
                // skipped, so the boulder does not move.
                if (!active_boulder)
                {
                    draw_normal.sprite = SpriteHolder.boulder;
                    Floor floor = dungeon.getCurrentFloor();
                    for (int y = position_current.Y - 1; y <= position_current.Y + 1; y++)
                    {
                        for (int x = position_current.X - 1; x <= position_current.X + 1; x++)
                        {
                            floor.walls[x, y] = true;// used for pathfinding
                        }
                    }
                    return;
                }
                #endregion
                #region Active
                else
                {
                    // Speed climbs by one unit per second of game time from the 0.25 set in
                    // activate, reaching the 2.9 cap after 2.65 seconds.
                    speed += (float)game_time.ElapsedGameTime.TotalSeconds;
                    if (speed > speed_max)
                    {
                        speed = speed_max;
                    }

                    // Counts elapsed time as 60 frames per second: at full speed and 1/60 s per
                    // frame this adds 2.9, so a puff appears roughly every 7 frames.
                    make_dust_trail += (speed * (game_time.ElapsedGameTime.TotalSeconds * 60));

                    if (make_dust_trail >= make_dust_trail_distance)
                    {
                        make_dust_trail -= make_dust_trail_distance;

                        Vector2 world_pos = this.world_position;
                        // Puffs spawn 70 units above the centre with a sideways jitter of -15 to
                        // 15, and drift by up to 15 sideways and 0 to 14 upward.
                        world_pos.Y -= 70;
                        world_pos.X += random.Next(-15, 16);
                        Vector2 world_vect = Vector2.Zero;
                        world_vect.X += random.Next(-15, 16);
                        world_vect.Y -= random.Next(0, 15);

                        dungeon.particle_engine.addDustParticle(world_pos, world_vect, false);
                    }

                    // Kills the player if at all boulder touches player
                    if (InKillZoneCircle(ref world_position, 96f, ref dungeon.player.position_current_vect))
                    {
                        SpriteHolder.boulder_rolling.layer = 10f;
                        SpriteHolder.boulder.layer = 10f;
                        dungeon.player.onDeath(Player.death_by_boulder);
                    }

                    #region Wall Detection
                    Floor floor = dungeon.getCurrentFloor();
                    // Checks the three cells two rows below the centre, just past the bottom of
                    // the footprint. Any piece there is killed with type -1. Because the loop
                    // never breaks, each wall cell among the three stops the boulder and releases
                    // its own burst of nine puffs.
                    for (int i = 0; i < 3; i++)
                    {
                        if (floor.id_board_piece[position_current.X + (i - 1), position_current.Y + 2] != -1)
                        {
                            floor.board_pieces[floor.id_board_piece[position_current.X + (i - 1), position_current.Y + 2]].onDeath(-1);
                        }
                        if (floor.floor_look[position_current.X + (i - 1), position_current.Y + 2].type == FLOOR_LOOK.WALL)
                        {
                            active_boulder = false; // Makes it stop and be an obstacle now
                            draw_normal.sprite = SpriteHolder.boulder;

                            Vector2 dust_pos = Vector2.Zero;
                            Vector2 dust_vect = Vector2.Zero;
                            bool left_right = true;
                            for (int j = 0; j < 9; j++)
                            {
                                dust_pos = this.world_position;
                                dust_pos.Y += 60;

                                // The sum of two draws in -50..50 gives -100..100, weighted toward
                                // 0; the same value sets the puff's sideways velocity.
                                int accum_num = random.Next(-50, 51) + random.Next(-50, 51);
                                dust_pos.X += accum_num;
                                // dust_vect.Y is not reset per puff, so each puff in the burst
                                // rises faster than the one before by 10 to 40.
                                dust_vect.Y -= random.Next(5, 21) + random.Next(5, 21);

                                dust_vect.X = accum_num;

                                dungeon.particle_engine.addDustParticle(dust_pos, dust_vect, left_right);

                                left_right = !left_right;
                            }
                        }
                    }
                    #endregion

                }
                #endregion
                // Runs only while active, including the frame it hits a wall; idle frames have
                // already returned.
                base.update(game_time);
            }
            catch (Exception e)
            {
                // Any exception in the frame, such as an out-of-range grid index, is written to
                // the console and the rest of the frame is dropped.
                Console.Write(e.Message);
            }
        }

        public override void onDeath(int death_type)
        {
            // Dying is entered once; later calls do nothing.
            if (!isAlive)
            {
                return;
            }
            bp_state = BP_STATE.DYING;

            // Zeroed neighbour cells and a paused sprite freeze the boulder, while its footprint
            // stays blocked for pathfinding.
            position_next = Point.Zero;
            position_prev = Point.Zero;

            draw_data.sprite.pauseSprite();

            Floor floor = dungeon.getCurrentFloor();
            for (int y = position_current.Y - 1; y <= position_current.Y + 1; y++)
            {
                for (int x = position_current.X - 1; x <= position_current.X + 1; x++)
                {
                    floor.walls[x, y] = true;// used for pathfinding
                }
            }
        }

        protected override void updateAfterMove(GameTime game_time)
        {
            position_next = position_current;
            position_next.X += direction.X;
            position_next.Y += direction.Y;

            position_prev = position_current;
        }

        /// <summary>
        /// Always reports still dying, so a destroyed boulder stays on the board and keeps being
        /// drawn through drawDying.
        /// </summary>
        public override bool updateDying(GameTime game_time)
        {
            return false;
        }

        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            // Animation advances in proportion to speed: full rate at the cap, and about 9% (0.25
            // / 2.9) just after activation.
            draw_data.sprite.update((float)(game_time.ElapsedGameTime.TotalSeconds * speed / speed_max));

            world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);

            draw_data.draw_position = Camera.worldToScreenPosition(world_position);

            layer.Add(draw_data);
        }

        public override void drawDying(List<DrawData> layer, GameTime game_time)
        {
            draw(layer, game_time);
        }
    }
}
