/*
 * Drives a large crab enemy that chases the player across the tile grid and kills on contact. Each
 * update derives the crab's world position from its interpolated tile positions and kills the
 * player when the inherited circle test with radius 45 passes. When the player is inside the 420
 * sight circle and the crab is idle, update asks move to step one tile toward the player. While a
 * step is under way it shakes the room and plays a footstep with a dust puff every quarter second.
 * Death swaps in a normal or frozen death sprite and counts the kill, while entering a room resets
 * speed, sprite and position; the remaining helpers test walls, free movement and line of sight on
 * the dungeon grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using DorlaLin;
using DralaTra;

namespace DralaTra.BoardPieces
{
    public class LargeCrab : BoardPiece
    {

        /// <summary>
        /// Radius passed to the circle test that decides whether the crab notices the player and
        /// starts chasing.
        /// </summary>
        private float see_selnetor_radius = 420;
        private bool see_selnetor_line_of_sight = false;
        /// <summary>
        /// Two scratch points used by moveCrab, one on each side of the path, refilled on every
        /// call.
        /// </summary>
        private Vector2[] width_test = new Vector2[2];
        private Vector2 temp_vect = new Vector2();
        private Vector2 players_last_seen_position = new Vector2();

        private const String cn_walk = "CrabWalk";
        /// <summary>
        /// Seconds left until the next footstep; it counts down in update and is refilled by
        /// foot_step_max, giving one step every 0.25 s while moving.
        /// </summary>
        double foot_step_timer = 0;
        double foot_step_max = 0.25;
        private Cue cue_walking;
        
        public LargeCrab(Dungeon dungeon, Point position, int id, int floor)
            : base(true, true, 1.25f, false, position, dungeon, id, floor,15)
        {
            this.board_piece_type = BoardPiece.type_large_crab;
            this.speed = 1.25f;

            // Starts world_position at the spawn tile in pixels, e.g. tile (3, 2) becomes (3 *
            // TILE_WIDTH, 2 * TILE_WIDTH).
            world_position = new Vector2();
            world_position.X = position.X * Room.TILE_WIDTH;
            world_position.Y = position.Y * Room.TILE_WIDTH;

            draw_data = new DrawData();
            draw_normal = new DrawData();
            draw_death = new DrawData();

            draw_normal.sprite = SpriteHolder.mon_large_crab.copySprite();
            draw_death.sprite = SpriteHolder.monster_death.copySprite();

            // The normal sprite stays active until onDeath or onRoomEnter swaps draw_data.
            draw_data = draw_normal;

            // Radius read by other pieces' code, such as IceBlast.explode, which adds 90 to it for
            // its freeze circle.
            this.bp_radius = 60;
        }

        public override void update(GameTime game_time)
        {
            // Recomputed every frame from the previous, current and next tiles and the lerp
            // factor, so the circle tests below use the crab's in-between position.
            world_position = Camera.WorldPosition(this.position_prev, this.position_current, this.position_next, this.position_lerp);

            // Every frame of a step adds 5 to the room's tremor value.
            if (is_moving == true)
                Camera.current_room.tremor_value += 5;

            //Kill the play if close enough
            if (InKillZoneCircle(ref world_position, 45, ref dungeon.player.position_current_vect))
            {
                // The contact kill runs on every frame the test passes, before any chase logic.
                dungeon.player.onDeath(Player.death_by_large_crab);
            }

            if (InKillZoneCircle(ref world_position, see_selnetor_radius, ref dungeon.player.position_current_vect))
            {
                // A new step is requested only after the previous one has finished, so the crab
                // advances one tile at a time.
                if (is_moving == false)
                    move(game_time);

                if (is_moving == true)
                {
                    // The overshoot below zero is carried into the refill, so a timer at -0.01
                    // becomes 0.24 and the average cadence stays at 0.25 s.
                    foot_step_timer -= game_time.ElapsedGameTime.TotalSeconds;
                    if (foot_step_timer < 0)
                    {
                        foot_step_timer += foot_step_max;
                        // The emitter is moved to the crab before Apply3D places the cue, so each
                        // step sounds from the crab's position relative to the player's listener.
                        emitter.Position = new Vector3(world_position, 0);

                        // A fresh cue is fetched from the music player for every footstep.
                        cue_walking = Game1.music_player.getSound(cn_walk);
                        dungeon.particle_engine.addLightDustParticle(world_position, Vector2.Zero, false);
                        cue_walking.Apply3D(dungeon.player.listener, emitter);
                        cue_walking.Play();
                    }
                }
                else
                {
                    // While idle in range the timer is re-armed to the full interval, so the first
                    // footstep of the next step plays 0.25 s after movement begins.
                    foot_step_timer = foot_step_max;
                }

            }

            // base.update runs last, after this frame's kill check and move request.
            base.update(game_time);
        }

        /// <summary>
        /// Steps one tile toward the player along the axis with the larger gap and falls back to
        /// the other axis when that step is refused; equal gaps try Y first. Example: player 3
        /// tiles right and 1 up (dx 3, dy -1) tries (1, 0) first, then (0, -1).
        /// </summary>
        public void move(GameTime game_time)
        {
            bool moving = false;
            // Tile difference from the crab to the player; Math.Sign later reduces each axis to a
            // step of -1, 0 or 1.
            Point distance_from_player = new Point(dungeon.player.position_current.X - position_current.X, dungeon.player.position_current.Y - position_current.Y);
            if (Math.Abs(distance_from_player.X) > Math.Abs(distance_from_player.Y))
            {
                //try moving in the x direction first
                Point move_attempt = new Point(Math.Sign(distance_from_player.X), 0);
                // The result of moveBoardPiece decides whether the other axis is tried.
                moving = dungeon.moveBoardPiece(this, move_attempt, false);
                if (moving == false)
                {
                    //try moving in the y direction
                    move_attempt = new Point(0, Math.Sign(distance_from_player.Y));
                    moving = dungeon.moveBoardPiece(this, move_attempt, false);
                }

            }
            else
            {
                Point move_attempt = new Point(0, Math.Sign(distance_from_player.Y));
                moving = dungeon.moveBoardPiece(this, move_attempt, false);

                if (moving == false)
                {
                    move_attempt = new Point(Math.Sign(distance_from_player.X), 0);
                    moving = dungeon.moveBoardPiece(this, move_attempt, false);
                }
            }
        }

        /// <summary>
        /// Probes three tiles with dungeon.movePlayer: the tile one step along moving_direction,
        /// then that tile offset by the directions entry one index after and by the entry one index
        /// before moving_direction, wrapping within 0 to 3. The first refusal returns false;
        /// otherwise it returns true.
        /// </summary>
        private bool checkWalls(DIRECTION direction)
        {

            bool can_move = true;

            //Need to find all the positions to check to see if a wall blocks us
            Point position_to_check = position_current;
            position_to_check.X += BoardPiece.directions[(int)moving_direction].X;
            position_to_check.Y += BoardPiece.directions[(int)moving_direction].Y;
            can_move = dungeon.movePlayer(position_to_check);

            //exit out to prevent us from calculating stuff that doesnt need to be
            if (can_move == false)
                return false;

            Point pos_forward = position_to_check;


            position_to_check = pos_forward;
            position_to_check.X += BoardPiece.directions[((int)moving_direction + 1) % 4].X;
            position_to_check.Y += BoardPiece.directions[((int)moving_direction + 1) % 4].Y;
            can_move = dungeon.movePlayer(position_to_check);

            //exit out to prevent us from calculating stuff that doesnt need to be
            if (can_move == false)
                return false;

            // Wraps index 0 round to 3, so the entry before the first is the last.
            int direct = (int)moving_direction - 1;
            if (direct < 0)
                direct = 3;

            position_to_check = pos_forward;
            position_to_check.X += BoardPiece.directions[direct].X;
            position_to_check.Y += BoardPiece.directions[direct].Y;
            can_move = dungeon.movePlayer(position_to_check);

            //exit out to prevent us from calculating stuff that doesnt need to be
            if (can_move == false)
                return false;

            return can_move;
        }

        /// <summary>
        /// Plays the death effects and counts the kill, then hands over to base.onDeath.
        /// </summary>
        public override void onDeath(int death_type)
        {
            // This guard keeps a second death call from adding tremor, restarting the death sprite
            // or counting the kill twice.
            if (isAlive == false)
                return;

            Camera.current_room.tremor_value += 10;

            // A frozen crab plays the frozen death sprite instead; that DrawData comes from the
            // base class.
            if (this.isFrozen == false)
            {
                draw_death.sprite.startSprite(0);
                draw_data = draw_death;
            }
            else
            {
                draw_frozen_death.sprite.startSprite(0);
                draw_data = draw_frozen_death;
            }
        

            dungeon.player.total_killed_lg_crab++;


            // base.onDeath runs only after the sprite swap and the counter.
            base.onDeath(death_type);
        }

        public override void onRoomEnter(Room room)
        {
            if (isAlive == false)
                return;

            // Replaces the constructor's 1.25 with a difficulty-based value, e.g. difficultyValue
            // 2 gives speed 3.
            speed = dungeon.player.difficultyValue + 1;

            players_last_seen_position = Vector2.Zero;

            draw_data = draw_normal;
            if (draw_normal.sprite != null)
                draw_normal.sprite.startSprite();

            // Cancels any step in progress, so update requests a fresh move in the new room.
            is_moving = false;

            base.onRoomEnter(room);

            // Snaps world_position to the tile grid after base.onRoomEnter, using the
            // position_current held after that call.
            world_position.X = position_current.X * Room.TILE_WIDTH;
            world_position.Y = position_current.Y * Room.TILE_WIDTH;

        }

        /// <summary>
        /// Sets the piece to DEAD once the active sprite has stopped, and returns whether the death
        /// sprite is still running.
        /// </summary>
        public override bool updateDying(GameTime game_time)
        {
            //racking blood splatter and goo animation

            if (!draw_data.sprite.running)
                bp_state = BP_STATE.DEAD;

            return draw_death.sprite.running;
        }

        /// <summary>
        /// Moves freely toward the player's pixel position. A step is accepted only when two points
        /// 10 pixels either side of the path, moved by the same step, land on the crab's own tile
        /// or on tiles dungeon.moveCritter accepts. The centre then moves, the floor's
        /// id_board_piece grid is updated, and the tile follows the rounded pixel position. It
        /// returns whether the crab moved.
        /// </summary>
        private bool moveCrab(GameTime game_time)
        {
            
            
            Vector2 move_dir = dungeon.player.position_current_vect - world_position;
            // With the player exactly on the crab there is no direction to normalize, so nothing
            // moves.
            if (move_dir == Vector2.Zero)
                return false;
            
            //normalize so we can width move it
            move_dir.Normalize();

            //set the width new chokepoints
            width_test[0] = world_position;
            width_test[1] = world_position;
            // Swapping the components and negating one per point below gives the perpendicular:
            // for move_dir (1, 0) the points sit at offsets (0, 10) and (0, -10).
            Vector2 dir_width = new Vector2(move_dir.Y , move_dir.X);
            width_test[0].X += dir_width.X * -10;
            width_test[0].Y += dir_width.Y * 10;

            width_test[1].X += dir_width.X * 10;
            width_test[1].Y += dir_width.Y * -10;


            //loop through 2 to test if you can move there
            bool can_move = true;
            for (int i = 0; i < width_test.Length; i++)
            {
                temp_vect = width_test[i];
                // The step length is Speed * 60 * dt pixels, so at 60 frames per second each frame
                // moves about Speed pixels.
                temp_vect += move_dir * Speed * 60 * (float)game_time.ElapsedGameTime.TotalSeconds;

                // Pixels become tiles by rounding to the nearest tile: 1.6 tiles' worth maps to
                // tile 2, and 1.4 maps to tile 1.
                position_next.X = (int)Math.Round((float)(temp_vect.X / Room.TILE_WIDTH), 0);
                position_next.Y = (int)Math.Round((float)(temp_vect.Y / Room.TILE_WIDTH), 0);


                // Side points still on the crab's own tile are not tested.
                if (position_current != position_next)
                    if (dungeon.moveCritter(position_next) == false)
                    {
                        can_move = false;
                        break;
                    }
            }
            
            if (can_move)
            {
                temp_vect = world_position;
                temp_vect += move_dir * Speed * 60 * (float)game_time.ElapsedGameTime.TotalSeconds;

                position_next.X = (int)Math.Round((float)(temp_vect.X / Room.TILE_WIDTH), 0);
                position_next.Y = (int)Math.Round((float)(temp_vect.Y / Room.TILE_WIDTH), 0);

                if (position_next != position_current)
                {
                    Floor current_floor = dungeon.floors[this.floor];

                    // Clears the old cell to -1 and writes this id into the new cell, so the grid
                    // matches position_current.
                    current_floor.id_board_piece[position_current.X, position_current.Y] = -1;
                    current_floor.id_board_piece[position_next.X, position_next.Y] = this.id;
                    position_current = position_next;

                }

                world_position = temp_vect;
                
                position_current = position_next;
            }

            return can_move;
            
            
           
        }

        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            // The animation advances only while the crab is moving, so an idle crab holds its
            // frame.
            if (is_moving == true)
                draw_data.sprite.update(game_time);

            //find layering thing and draw
            draw_data.draw_position = Camera.worldToScreenPosition(world_position);
            
            // Camera.onScreen with 30 decides culling; only visible sprites join the layer.
            if (Camera.onScreen(30, draw_data.draw_position))
                layer.Add(draw_data);
        }

        public override void drawDying(List<DrawData> layer, GameTime game_time)
        {
            // The dying sprite always advances, and its position comes from the tile interpolation
            // rather than from world_position.
            draw_data.sprite.update(game_time);
             //find layering thing and draw
            draw_data.draw_position = Camera.DrawPosition(this.position_prev, this.position_current, this.position_next, this.position_lerp);

           
            if (Camera.onScreen(60,draw_data.draw_position))
                layer.Add(draw_data);
        }

        /// <summary>
        /// Queues the bottom ice, the top ice and then the crab, all at the crab's screen position,
        /// in that order.
        /// </summary>
        public override void drawFrozen(List<DrawData> layer, GameTime game_time)
        {
            //little top ice hang
            draw_frozen_bot.sprite.update(game_time);
            draw_frozen_bot.draw_position = Camera.worldToScreenPosition(world_position);

            layer.Add(draw_frozen_bot);

            draw_frozen_top.sprite.update(game_time);
            draw_frozen_top.draw_position = draw_frozen_bot.draw_position;
            layer.Add(draw_frozen_top);

            draw_data.draw_position = draw_frozen_bot.draw_position;
            // The crab sprite sits 0.1 higher in Y than the ice layers' position.
            draw_data.draw_position.Y -= .1f;

            layer.Add(draw_data);
        }

        /// <summary>
        /// Walks from (start_x, start_y) toward position in unit-length steps, rounds each sample
        /// to a cell, and returns false at the first cell that dungeon.sight_blocked reports. The
        /// start cell is never tested. When the two points coincide the distance is 0, the loop
        /// never runs, and the method returns true.
        /// </summary>
        public bool isPathwayFree(int start_x, int start_y, Point position)
        {
            Vector2 world_door;
            Vector2 pwn_world;

            world_door = Vector2.Zero;
            pwn_world = Vector2.Zero;

            world_door.X = start_x;
            world_door.Y = start_y;

            pwn_world.X = position.X;
            pwn_world.Y = position.Y;

            Vector2 temp;

            Vector2 dir = pwn_world - world_door;
            // The number of samples is the rounded straight-line distance, e.g. 5 from (0, 0) to
            // (3, 4).
            int distance_from_mole = LORVOZAMathHelper.quickRound(dir.Length());
            dir.Normalize();

            for (int i = 1; i <= distance_from_mole; i++)
            {
                temp = world_door;
                temp += (dir * i);

                if (dungeon.sight_blocked(LORVOZAMathHelper.quickRound(temp.X), LORVOZAMathHelper.quickRound(temp.Y)) == true)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// An integer line walk in the style of Bresenham from (mx, my) to player_pos. It returns
        /// true on reaching the target and false as soon as a stepped-into cell is sight-blocked.
        /// The target is compared before its blocking is checked, so a blocked target cell still
        /// counts as seen. A target equal to the start returns true on the first pass, because
        /// every step is zero.
        /// </summary>
        public bool los(int mx, int my, Point player_pos)
        {
            Point target = player_pos;

            int  i,  x,  y,   w, h, dx, dy;

            dx = target.X - mx;
            dy = target.Y - my;

            // Doubling the absolute gaps keeps the error term in integers; h holds the x gap, w
            // holds the y gap, and the larger one picks the major axis.
            h = System.Math.Abs(dx) * 2;
            w = System.Math.Abs(dy) * 2;

            dx = System.Math.Sign(dx);
            dy = System.Math.Sign(dy);

            x = mx;
            y = my;

            if (h > w)
            {
                // Trace from (0, 0) to (4, 2): h is 8, w is 4 and i starts at 0. The walk visits
                // (1, 1), (2, 1) and (3, 2), then reaches (4, 2) and returns true.
                i = w - (h >> 1);

                do
                {

                    if (i >= 0)
                    {
                        y = y + dy;
                        i = i - h;
                    }

                    x = x + dx;

                    i = i + w;

                    //Success. We can see the good target and its not blocked!
                    if (x == target.X && y == target.Y)
                    {
                        return true;
                    }

                }
                while (dungeon.sight_blocked(x, y) == false); 
            }
            else
            {
                // Mirrors the branch above with y as the major axis; equal gaps also land here.
                i = h - (w >> 1);
                do
                {
                    if (i >= 0)
                    {
                        x = x + dx;
                        i = i - w;
                    }

                    y = y + dy;
                    i = i + h;

                    //Success. We can see the good target and its not blocked!
                    if (x == target.X && y == target.Y)
                    {
                        return true;
                    }

                }
                while (dungeon.sight_blocked(x, y) == false);

            }
            return false;

        }
      
    }
}
