/*
 * Launches a fixed pool of five Wheel pieces from this piece's home position on a repeating timer,
 * reusing them in round-robin order. The constructor staggers the first launch by the timing
 * position. update drains the timer faster on higher difficulty and fires a wheel each time the
 * timer reaches zero. Only wheels flagged active are updated and drawn. Entering a room
 * deactivates every wheel and restarts the countdown, so each visit begins from the same stagger.
 */
#region using

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion

namespace DralaTra.BoardPieces
{
    public class WheelBase : BoardPiece
    {
        /// <summary>
        /// Period between launches in timer units; at difficultyValue 0 the timer drops by one per
        /// second, so a wheel fires every 5 seconds.
        /// </summary>
        public const double fire_round_at = 5.0;
        public double start_time;

        double time_before_next_shot;

        public Point direction;

        public DIRECTION direction_save;

        Wheel[] wheels;
     
        int cur_ball;

        public WheelBase(Dungeon dungeon, Point position, int id, int timing_position, 
            DIRECTION direction, int floor)
            : base(false, false, 1.0f, false, position, dungeon, id, floor, 0)
        {
            // Grid cells are 60 world units apart, so cell (3, 4) sits at (180, 240).
            this.world_position.X = position.X * 60;
            this.world_position.Y = position.Y * 60;

            cur_ball = 0;

            direction_save = direction;
            this.direction = BoardPiece.directions[(int)direction];

            // Five slots cap how many wheels can be out at once; a sixth launch reuses slot 0
            // whatever its state.
            wheels = new Wheel[5];
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i] = new Wheel(dungeon, position, i, direction);
            }
            // Stagger example: timing_position 2 gives start_time 2.5, so the first shot comes
            // after 5.0 - 2.5 = 2.5 timer units instead of a full period.
            start_time = timing_position;
            start_time *= 1.25;

            time_before_next_shot = fire_round_at - start_time;
            
        }

        public override void stopSound(bool gameover)
        {
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].stopSound(gameover);
            }
        }

        public override void update(GameTime game_time)
        {
            try
            {

                if (time_before_next_shot <= 0)
                {
                    // Adding the period rather than assigning it keeps any overshoot below zero,
                    // so the average interval stays at fire_round_at.
                    time_before_next_shot += fire_round_at;
                    addWheel();
                }

                updateWheels(game_time);
                // Difficulty multiplies elapsed time: difficultyValue 1 drains the timer twice as
                // fast, so a wheel fires every 2.5 seconds.
                time_before_next_shot -= game_time.ElapsedGameTime.TotalSeconds*(dungeon.player.difficultyValue + 1);


            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
            }
        }

        private void addWheel()
        {
            // activate re-arms the slot from home_position whatever it was doing, then the index
            // wraps 4 -> 0.
            wheels[cur_ball].activate(home_position);
            cur_ball = (cur_ball + 1) % wheels.Length;
        }

        public override void onRoomEnter(Room room)
        {
            if (!isAlive)
                return;

            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].active_wheel = false;
            }
            cur_ball = 0;

            // Restores the initial stagger so repeated visits fire on the same schedule.
            time_before_next_shot = fire_round_at - start_time;
            base.onRoomEnter(room);
        }

        private void updateWheels(GameTime game_time)
        {
            for (int i = 0; i < wheels.Length; i++)
            {
                if (wheels[i].active_wheel)
                {
                    if (wheels[i].isAlive)
                    {
                        wheels[i].update(game_time);
                    }
                    else
                    {
                        // A dead wheel keeps running its dying sequence until updateDying returns
                        // true, then its slot stops being updated and drawn.
                        if (wheels[i].updateDying(game_time))
                            wheels[i].active_wheel = false;
                    }
                }
            }
        }

        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            for (int i = 0; i < wheels.Length; i++)
            {
                if (wheels[i].active_wheel)
                {
                    // Wheels go to the dungeon's unit layer rather than the layer list passed in.
                    wheels[i].draw(dungeon.layer_unit, game_time);
                }
            }
        }
    }
}
