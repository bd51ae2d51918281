/*
 * A stationary cannon that fires a pool of four cannonballs along its facing on a repeating timer.
 * Cannons in the same timing slot are staggered by a static counter that all cannons share. update
 * counts the timer down and, when it runs out, activates the next ball and shakes the room. The
 * update, freeze and dying paths all step the active balls, and dying only ends once no ball is
 * still active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace DralaTra.BoardPieces
{
    class Cannon : BoardPiece
    {
        /// <summary>
        /// Base period in seconds; update scales it by difficultyValue + 1, and the start delay
        /// subtracts the timing slot from it.
        /// </summary>
        public const double fire_round_at = 4.0;

        public int start_time;
        double time_before_next_shot;
        public Point direction;
        public DIRECTION direction_save;

        /// <summary>
        /// Four balls reused in turn; cur_ball is the index of the next one to fire.
        /// </summary>
        CannonBall []cannon_balls;
        int cur_ball;

        /// <summary>
        /// Counts, for each timing slot, how many cannons have been built in it so far.
        /// fire_at_value keeps this cannon's place in its slot so cannons in one slot do not fire
        /// together.
        /// </summary>
        static short[] fire_at_counter;
        short fire_at_value;

        public Cannon(Dungeon dungeon, Point position, int id, int timing_position, DIRECTION direction, int floor)
            : base(true,
                   true,
                   1.0f,
                   true, position,
                   dungeon,
                   id,
                   floor,
                   20)
        {
            
            board_piece_type = type_cannon;

            // Grid cell to world units at 60 per cell, e.g. cell (3, 2) gives (180, 120).
            world_position.X = position.X * 60;
            world_position.Y = position.Y * 60;

            if (fire_at_counter == null)
            {
                fire_at_counter = new short[4];
            }

            cur_ball = 0;
            direction_save = direction;

            moving_direction = direction;

            this.direction = BoardPiece.directions[(int)direction];

            cannon_balls = new CannonBall[4];
            for (int i = 0; i < cannon_balls.Length; i++)
            {
                cannon_balls[i] = new CannonBall(dungeon, position, i, direction);
            }

            // Delay is fire_round_at - start_time plus (0.02 × earlier cannons in the slot) mod 1;
            // e.g. slot 1 after three cannons gives 4.0 - 1 + 0.06 = 3.06 s. A timing_position
            // outside 1 to 4 throws on the array access, the message goes to the console and the
            // delay and fire_at_value stay zero, so it fires on its first update.
            try
            {
                start_time = timing_position;
                time_before_next_shot = (fire_round_at - (start_time) +
                                           +0.02f * fire_at_counter[start_time - 1] % 1.0f);
                fire_at_value = fire_at_counter[start_time - 1];
                fire_at_counter[start_time - 1]++;
            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
            }



            draw_normal = new DrawData();
            draw_normal.sprite = SpriteHolder.MonCannon(direction);
            draw_data = draw_normal;

            // Set when it dies
            draw_death = new DrawData();
            draw_death.sprite = SpriteHolder.monster_death.copySprite();
        }
        
        public override void stopSound(bool gameover)
        {
            for (int i = 0; i < cannon_balls.Length; i++)
            {
                cannon_balls[i].stopSound(gameover);
            }
        }

        public override void update(GameTime game_time)
        {
            try
            {
                // Adds the period to the leftover instead of resetting, so overshoot carries into
                // the next interval; at difficultyValue 1 the period is 4.0 × 2 = 8 s.
                if (time_before_next_shot <= 0)
                {
                    time_before_next_shot = time_before_next_shot + (fire_round_at * (dungeon.player.difficultyValue + 1));
                    addCannonBall();
                }
                updateCannonBalls(game_time);
                time_before_next_shot -= game_time.ElapsedGameTime.TotalSeconds;
            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
            }
        }

        /// <summary>
        /// The fifth shot reuses the first ball, re-activating it at home_position even if it is
        /// still in flight.
        /// </summary>
        private void addCannonBall()
        {
            Camera.current_room.tremor_value = Camera.current_room.tremor_value + 20;
            cannon_balls[cur_ball].activate(home_position);
            cur_ball = (cur_ball + 1) % cannon_balls.Length;
        }

        /// <summary>
        /// An unfrozen cannon cannot die: if alive it only plays the Invincible sound and
        /// base.onDeath is not reached. Only a frozen cannon shows the frozen death sprite, counts
        /// the kill and calls base.onDeath.
        /// </summary>
        public override void onDeath(int death_type)
        {
            if (isFrozen == false)
            {
                if (isAlive)
                    Game1.music_player.playSound("Invincible");
            }
            else
            {
                draw_data = draw_frozen_death;
                draw_data.sprite.startSprite();
                dungeon.player.total_killed_cannon++;
                base.onDeath(death_type);
            }
        }

        /// <summary>
        /// The cell is cleared as a wall first so a dead cannon's cell becomes passable; a live one
        /// blocks it again, drops its balls and restarts its timer.
        /// </summary>
        public override void onRoomEnter(Room room)
        {
            dungeon.floors[floor].walls[position_current.X, position_current.Y] = false;
            if (isAlive == false)
                return;

            dungeon.floors[floor].walls[position_current.X, position_current.Y] = true;
            draw_data = draw_normal;

            for (int i = 0; i < cannon_balls.Length; i++)
            {
                cannon_balls[i].active_cannonball = false;
            }

            cur_ball = 0;
            // On re-entry the offset is 0.05 per earlier cannon in the slot, with no wrap; slot 2
            // with fire_at_value 1 gives 4.0 - 2 + 0.05 = 2.05 s.
            time_before_next_shot = (fire_round_at - (start_time) +
                                     +0.05f * (fire_at_value));
            base.onRoomEnter(room);

        }

        public override void updateFrozen(GameTime game_time)
        {
            updateCannonBalls(game_time);
            base.updateFrozen(game_time);
        }

        /// <summary>
        /// Returns true only when the death sprite has stopped and no ball is active, so balls in
        /// flight finish after the cannon dies.
        /// </summary>
        public override bool updateDying(GameTime game_time)
        {
            updateCannonBalls(game_time);

            bool no_active = true;
            for (int i = 0; i < cannon_balls.Length; i++)
            {
                if(cannon_balls[i].active_cannonball == true)
                {
                    no_active = false;
                    break;
                }
            }

            if (draw_data.sprite.running == false)
            {
                if (no_active)
                {
                    bp_state = BP_STATE.DEAD;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A ball that is no longer normal runs its dying update and goes back to the pool once
        /// that reports done.
        /// </summary>
        private void updateCannonBalls(GameTime game_time)
        {
            for (int i = 0; i < cannon_balls.Length; i++)
            {
                if(cannon_balls[i].active_cannonball == true)
                {
                    if (cannon_balls[i].isNormal)
                    {
                        cannon_balls[i].update(game_time);
                    }
                    else
                    {
                        if (cannon_balls[i].updateDying(game_time))
                            cannon_balls[i].active_cannonball = false;
                    }
                }
            }
        }

        /// <summary>
        /// Balls go to dungeon.layer_unit, not the passed layer; the cannon is added only if its
        /// truncated draw position lies inside Camera.camera_box.
        /// </summary>
        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            for (int i = 0; i < cannon_balls.Length; i++)
            {
                if(cannon_balls[i].active_cannonball)
                {
                    cannon_balls[i].draw(dungeon.layer_unit, game_time);
                }
            }
           
            draw_data.sprite.update(game_time);
                       
            draw_data.draw_position = Camera.DrawPosition(position_prev, position_current,
                                                           position_next, position_lerp);

            Point cameraPosition = new Point();

            cameraPosition.X = (int)draw_data.draw_position.X;
            cameraPosition.Y = (int)draw_data.draw_position.Y;

            if (Camera.camera_box
                     .Contains(cameraPosition))
                layer.Add(draw_data);
        }

        public override void drawDying(List<DrawData> layer, GameTime game_time)
        {
            draw(layer, game_time);
        }

        public override void drawFrozen(List<DrawData> layer, GameTime game_time)
        {
            for (int i = 0; i < cannon_balls.Length; i++)
            {
                if (cannon_balls[i].active_cannonball)
                {
                    cannon_balls[i].draw(dungeon.layer_unit, game_time);
                }
            }
            draw_frozen_bot.sprite.update(game_time);
            world_position = Camera.WorldPosition(position_prev, position_current,
                                                  position_next, position_lerp);
            draw_frozen_bot.draw_position = Camera.worldToScreenPosition(world_position);
            layer.Add(draw_frozen_bot);

            draw_frozen_top.sprite.update(game_time);
            draw_frozen_top.draw_position = draw_frozen_bot.draw_position;
            layer.Add(draw_frozen_top);

            // The cannon sprite shares the frozen layers' position with Y reduced by 0.1.
            draw_data.draw_position = draw_frozen_bot.draw_position;
            draw_data.draw_position.Y -= 0.1f;
            layer.Add(draw_data);
        }
    }
}
