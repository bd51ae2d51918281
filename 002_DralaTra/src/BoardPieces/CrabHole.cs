/*
 * A large crab board piece that waits at its base cell and, while the player is within 420 units,
 * steps one grid cell at a time toward them, killing the player on contact and shaking the room
 * while it walks. update runs the chase and the footstep sound before handing over to the base
 * class; after death, updateDead puts it back on its base cell as soon as that cell is free. The
 * draw methods share a dust cloud drawn at the base cell into the explosion layer. moveCrab,
 * checkWalls, isPathwayFree and los give free movement, wall probing and line-of-sight tests over
 * the dungeon grid.
 */
using System;
using System.Collections.Generic;
using DorlaLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
namespace DralaTra.BoardPieces
{
    public class CrabHole : BoardPiece
    {
        const string cn_walk = "CrabWalk";

        public LargeCrab crab;
        Vector2[] width_test = new Vector2[2];
        Vector2 temp_vect = new Vector2();
        Vector2 players_last_seen_position = new Vector2();
        Point base_position;
        DrawData dust_cloud;

        /// <summary>
        /// Chase range in world units: the crab only starts steps while the player is inside this
        /// circle.
        /// </summary>
        float see_selnetor_radius = 420.0f;
        bool see_selnetor_line_of_sight;
        /// <summary>
        /// Seconds between footstep sounds and light dust puffs while walking.
        /// </summary>
        double foot_step_max = 0.25;
        double foot_step_timer;
        Cue cue_walking;

        public CrabHole(Dungeon dungeon, Point position, int id, int floor)
            : base(true, true, 1.25f, false, position, dungeon, id, floor, 10)
        
        {
            board_piece_type = type_crab_hole;
            speed = 1.25f;
            world_position = new Vector2();
            world_position.X = position.X * 60;
            world_position.Y = position.Y * 60;
            base_position = position;

            draw_data = new DrawData();
            draw_normal = new DrawData();
            draw_death = new DrawData();
            dust_cloud = new DrawData();
            dust_cloud.sprite = SpriteHolder.dust_explosion.copySprite();
            draw_normal.sprite = SpriteHolder.mon_large_crab.copySprite();
            draw_death.sprite = SpriteHolder.monster_death.copySprite();
            draw_data = draw_normal;
            bp_radius = 30;

            
        }

        public override void update(GameTime game_time)
        {
            // World position is interpolated between previous, current and next cells by
            // position_lerp, so the kill and chase tests use the in-between position.
            world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);
            if (is_moving)
            {
                // Added on every update while walking, not once per step.
                Camera.current_room.tremor_value += 5.0;
            }
            // The contact kill is tested before the chase and also applies outside the chase
            // range.
            if (InKillZoneCircle(ref world_position, 45, ref dungeon.player.position_current_vect))
            {
                dungeon.player.onDeath(Player.death_by_large_crab);
            }
            if (InKillZoneCircle(ref world_position, see_selnetor_radius, ref dungeon.player.position_current_vect))
            {
                // A new step is requested only once the previous one has finished; the request may
                // fail, so is_moving is tested again.
                if (!is_moving)
                {
                    move(game_time);
                }
                if (is_moving)
                {
                    // The timer counts down while walking and is held at 0.25 s while idle, so the
                    // first sound and dust puff come a quarter second into a walk and then every
                    // 0.25 s; adding foot_step_max rather than assigning it keeps the rhythm when
                    // a frame overshoots.
                    foot_step_timer -= game_time.ElapsedGameTime.TotalSeconds;
                    if (foot_step_timer < 0)
                    {
                        foot_step_timer += foot_step_max;
                        emitter.Position = new Vector3(world_position, 0);
                        cue_walking = Game1.music_player.getSound(cn_walk);
                        cue_walking.Apply3D(dungeon.player.listener, emitter);
                        dungeon.particle_engine.addLightDustParticle(world_position, Vector2.Zero, false);
                        cue_walking.Play();
                    }
                }
                else
                {
                    foot_step_timer = foot_step_max;
                }
            }
            base.update(game_time);
        }

        public override void updateDead(GameTime game_time)
        {
            // Revives only when the base cell is empty (-1) or already holds this crab's id, so
            // another piece standing there delays it.
            Floor floor_data = dungeon.floors[floor];
            if (floor_data.id_board_piece[base_position.X, base_position.Y] == -1 ||
                floor_data.id_board_piece[base_position.X, base_position.Y] == id)
            {
                bp_state = BP_STATE.ALIVE;
                draw_data = draw_normal;
                // The current cell is cleared before the base cell is claimed, so a crab that died
                // on its base cell keeps its id there.
                floor_data.id_board_piece[position_current.X, position_current.Y] = -1;
                floor_data.id_board_piece[base_position.X, base_position.Y] = id;
                position_current = base_position;
                // Lerp and neighbour cells are zeroed so no step is in progress after the revive.
                position_lerp = 0;
                position_next = Point.Zero;
                position_prev = Point.Zero;
                world_position = new Vector2(base_position.X * 60, base_position.Y * 60);
                if (draw_normal.sprite != null)
                {
                    draw_normal.sprite.startSprite();
                }
                dust_cloud.sprite.startSprite();
            }
        }

        public void move(GameTime game_time)
        {
            bool change_position = false;
            // Offset to the player in cells; the larger axis is tried first and the other axis if
            // that step fails. For an offset of (3, -1) it tries (1, 0) and then (0, -1); on a tie
            // the vertical step comes first.
            Point player_position = new Point(dungeon.player.position_current.X - position_current.X, dungeon.player.position_current.Y - position_current.Y);

            if (Math.Abs(player_position.X) > Math.Abs(player_position.Y))
            {
                Point attempt = new Point(Math.Sign(player_position.X), 0);
                change_position = dungeon.moveBoardPiece(this, attempt, false);
                if (!change_position)
                {
                    attempt = new Point(0, Math.Sign(player_position.Y));
                    change_position = dungeon.moveBoardPiece(this, attempt, false);
                }
            }
            else
            {
                Point attempt = new Point(0, Math.Sign(player_position.Y));
                change_position = dungeon.moveBoardPiece(this, attempt, false);
                if (!change_position)
                {
                    attempt = new Point(Math.Sign(player_position.X), 0);
                    change_position = dungeon.moveBoardPiece(this, attempt, false);
                }
            }
            
        }

        /// <summary>
        /// Tests the cell ahead in moving_direction and the two cells beside that forward cell,
        /// using the next and previous direction indexes wrapped over four; any cell refused by
        /// movePlayer gives false.
        /// </summary>
        bool checkWalls(DIRECTION direction)
        {
            bool movePossible = true;

            Point test = position_current; 
            test.X += directions[(int)moving_direction].X;
			test.Y += directions[(int)moving_direction].Y;

            movePossible = dungeon.movePlayer(test);
            if (movePossible == false)
            {
                return false;
            }

            Point forward = test;
            test = forward;
            test.X += directions[((int)moving_direction + 1) % 4].X;
            test.Y += directions[((int)moving_direction + 1) % 4].Y;

            movePossible = dungeon.movePlayer(test);
            if (movePossible == false)
            {
                return false;
            }
            
            // Previous direction index, wrapping 0 round to 3.
            int move_dir = (int)moving_direction - 1;
            if (move_dir < 0)
            {
                move_dir = 3;
            }

            test = forward;
            test.X += directions[move_dir].X;
            test.Y += directions[move_dir].Y;
            movePossible = dungeon.movePlayer(test);
            if (movePossible == false)
            {
                return false;
            }

            return movePossible;
        }
        
        public override void onDeath(int death_type)
        {
            // A second death call adds no tremor and no kill count.
            if (!isAlive)
                return;

            Camera.current_room.tremor_value += 10.0;
            
            // Frozen crabs use the frozen death animation; both start from frame 0.
            if (!isFrozen)
            {
                draw_data = draw_death;
                draw_death.sprite.startSprite(0);
            }
            else
            {
                draw_data = draw_frozen_death;
                draw_frozen_death.sprite.startSprite(0);
            }

            dungeon.player.total_killed_lg_crab++;
            base.onDeath(death_type);
        }

        public override void onRoomEnter(Room room)
        {
            if (!isAlive)
                return;

            // Speed comes from the player's difficulty value and is set again on every room entry,
            // as are the last-seen position and walking state.
            speed = 1.0f + dungeon.player.difficultyValue; 
            players_last_seen_position = Vector2.Zero;
            draw_data = draw_normal;
            if (draw_normal.sprite != null)
            {
                draw_normal.sprite.startSprite();
            }
            is_moving = false;
            base.onRoomEnter(room);
            // World position is recomputed from position_current after the base call.
            world_position.X = position_current.X * 60;
            world_position.Y = position_current.Y * 60;
        }
        
        public override bool updateDying(GameTime game_time)
        {
            if (!draw_data.sprite.running)
            {
                bp_state = BP_STATE.DEAD;
            }
            return draw_death.sprite.running;
        }

        bool moveCrab(GameTime game_time)
        {
            // Heads straight at the player's vector position; a zero offset returns false before
            // Normalize, which would give NaN. Two probes sit 10 units either side of the path, at
            // offsets (-dir.Y, dir.X) * 10 and the reverse, so a heading of (1, 0) probes at y +
            // 10 and y - 10.
            Vector2 dir = dungeon.player.position_current_vect - world_position;
            if (dir == Vector2.Zero)
                return false;
            dir.Normalize();
            width_test[0] = world_position;
            width_test[1] = world_position;
            width_test[0].X += dir.Y * -10;
            width_test[0].Y += dir.X * 10;
            width_test[1].X += dir.Y * 10;
            width_test[1].Y += dir.X * -10;
            bool change = true;
            for (int i = 0; i < width_test.Length; i++)
            {
                temp_vect = width_test[i];
                // Each probe advances Speed * 60 units per second; a probe that lands in a new
                // cell refused by moveCritter cancels the whole move.
                temp_vect += (dir * Speed * 60) * (float)game_time.ElapsedGameTime.TotalSeconds;
                position_next.X = (int)Math.Round(temp_vect.X / 60, 0);
                position_next.Y = (int)Math.Round(temp_vect.Y / 60, 0);

                if (position_current != position_next && !dungeon.moveCritter(position_next))
                {
                    change = false;
                    break;
                }
            }
            if (change)
            {
                temp_vect = world_position;
                temp_vect += (dir * Speed * 60) * (float)game_time.ElapsedGameTime.TotalSeconds;
                position_next.X = (int)Math.Round(temp_vect.X / 60, 0);
                position_next.Y = (int)Math.Round(temp_vect.Y / 60, 0);
                // The board-piece id grid follows the crab only when its rounded cell changes.
                if (position_next != position_current)
                {
                    Floor floor = dungeon.floors[this.floor];
                    floor.id_board_piece[position_current.X, position_current.Y] = -1;
                    floor.id_board_piece[position_next.X, position_next.Y] = id;
                    position_current = position_next;
                }
               
                world_position = temp_vect;
                position_current = position_next;
            }
            return change;
        }

        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            // While its animation runs, the dust cloud is advanced and drawn at the base cell;
            // drawDying and drawFrozen do the same.
            if (dust_cloud.sprite.running)
            {
                dust_cloud.sprite.update(game_time);
                dust_cloud.draw_position = Camera.DrawPosition(Point.Zero, base_position, Point.Zero, 0);
                dungeon.layer_explosion.Add(dust_cloud);
            }
            // The walking animation only advances during a step, and Camera.onScreen with 30
            // decides whether the crab is added.
            if (is_moving)
            {
                draw_data.sprite.update(game_time);
            }
            draw_data.draw_position = Camera.worldToScreenPosition(world_position);
            if (Camera.onScreen(30, draw_data.draw_position))
            {
                layer.Add(draw_data);
            }
        }

        public override void drawDying(List<DrawData> layer, GameTime game_time)
        {
            if (dust_cloud.sprite.running)
            {
                dust_cloud.sprite.update(game_time);
                dust_cloud.draw_position = Camera.DrawPosition(Point.Zero, base_position, Point.Zero, 0);
                dungeon.layer_explosion.Add(dust_cloud);
            }
            
            // While dying, the animation always advances and nothing is culled.
            draw_data.sprite.update(game_time);
            draw_data.draw_position = Camera.DrawPosition(position_prev, position_current, position_next, position_lerp);
            layer.Add(draw_data);
        }

        public override void drawFrozen(List<DrawData> layer, GameTime game_time)
        {
            if (dust_cloud.sprite.running)
            {
                dust_cloud.sprite.update(game_time);
                dust_cloud.draw_position = Camera.DrawPosition(Point.Zero, base_position, Point.Zero, 0);
                dungeon.layer_explosion.Add(dust_cloud);
            }
            // Layers go bottom ice, top ice, then the crab at the same screen spot raised by 0.1
            // on Y.
            draw_frozen_bot.sprite.update(game_time);
            draw_frozen_bot.draw_position = Camera.worldToScreenPosition(world_position);
            layer.Add(draw_frozen_bot);
            draw_frozen_top.sprite.update(game_time);
            draw_frozen_top.draw_position = draw_frozen_bot.draw_position;
            layer.Add(draw_frozen_top);
            draw_data.draw_position = draw_frozen_bot.draw_position;
            draw_data.draw_position.Y -= 0.1f;
            layer.Add(draw_data);
        }

        public bool isPathwayFree(int start_x, int start_y, Point position)
        {
            // Samples the straight line from the start cell to the given cell at unit steps,
            // rounding each sample to a cell and failing on the first one that blocks sight. From
            // (0, 0) to (3, 4) the length is 5 and the samples are (0.6, 0.8), (1.2, 1.6), (1.8,
            // 2.4), (2.4, 3.2), (3, 4), target included. The start cell is never tested, and equal
            // points return true with no tests.
            Vector2 turret = new Vector2();
            Vector2 player = new Vector2();
            turret.X = start_x;
            turret.Y = start_y;
            player.X = position.X;
            player.Y = position.Y;

            Vector2 diff = player - turret;
            int distance = LORVOZAMathHelper.quickRound(diff.Length());
            diff.Normalize();
            for (int i = 1; i <= distance; i++)
            {
                Vector2 check = turret;
                check += (diff * i);
                if (dungeon.sight_blocked(LORVOZAMathHelper.quickRound(check.X), LORVOZAMathHelper.quickRound(check.Y)))
                {
                    return false;
                }
            }
            return true;
        }

        public bool los(int mx, int my, Point player_pos)
        {
            Point target = player_pos;

            // Integer line walk from (mx, my) toward player_pos: ymax holds twice the x span and
            // xmax twice the y span. It returns true on reaching the target, before that cell is
            // tested, and false at the first cell on the way that blocks sight; the start cell is
            // never tested.
            int f, xmax, ymax, dx, dy, xstep, ystep;
            int diff_x = target.X - mx;
            int diff_y = target.Y - my;

            ymax = Math.Abs(diff_x) * 2;
            xmax = Math.Abs(diff_y) * 2;

            xstep = Math.Sign(diff_x);
            ystep = Math.Sign(diff_y);

            dx = mx;
            dy = my;

            if (ymax > xmax)
            {
                // Wider than tall: x steps every iteration and y steps when f is not negative.
                // From (0, 0) to (4, 2), ymax is 8, xmax 4 and f starts at 0; the walk visits (1,
                // 1), (2, 1), (3, 2), then reaches (4, 2).
                f = xmax - (ymax >> 1);
                do
                {
                    if (f >= 0)
                    {
                        dy = dy + ystep;
                        f = f - ymax;
                    }

                    dx = dx + xstep;
                    f = f + xmax;
                    if (dx == target.X && dy == target.Y)
                    {
                        return true;
                    }
                }
                while (!dungeon.sight_blocked(dx, dy));

                return false;
            }
            else
            {
                // Taller or square lines step y every iteration; when start and target are the
                // same cell both steps are zero and the first iteration returns true.
                f = ymax - (xmax >> 1);
                do
                {
                    if (f >= 0)
                    {
                        dx = dx + xstep;
                        f = f - xmax;
                    }

                    dy = dy + ystep;
                    f = f + ymax;
                    if (dx == target.X && dy == target.Y)
                    {
                        return true;
                    }
                }
                while (!dungeon.sight_blocked(dx, dy));
                return false;
            }
        }
     
    }
}
