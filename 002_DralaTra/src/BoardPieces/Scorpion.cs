/*
 * An enemy driven by a six-state machine. It pauses, picks a new random direction, walks one to
 * three squares, and charges in a straight line when the player is in view ahead of it. Each
 * update advances the current state and tests whether the player is inside its kill circle. While
 * it is idle or walking it also checks line of sight along its facing. Moves are started in update
 * and continued in updateAfterMove, so walking and charging go on square by square until blocked
 * or out of squares. draw sets world_position, which update then uses for the kill test and the
 * positioned sounds, and it shows the sprite that matches the state.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace DralaTra.BoardPieces
{
    public class Scorpion : BoardPiece
    {
        /// <summary>
        /// PAUSED waits, NEW_DIR picks a heading, MOVE walks, START_CHARGING waits for the opening
        /// animation, CHARGE runs until blocked, STOP_CHARGING waits for the closing animation and
        /// returns to PAUSED.
        /// </summary>
        private enum SCORPION_STATE { PAUSED, NEW_DIR, MOVE, START_CHARGING, CHARGE, STOP_CHARGING };
        #region fields
        /// <summary>
        /// Seconds spent in PAUSED before a new direction is chosen.
        /// </summary>
        double ps_wait_time_max = 1.0;

        const String cn_chomp = "BeakChomp";
        const String cn_scrch = "BeakScreech";
        const String cn_walk = "BeakWalk";
        const String cn_charge= "BeakRun";

        Microsoft.Xna.Framework.Audio.Cue cue_chomp;
        Microsoft.Xna.Framework.Audio.Cue cue_screech;
        Microsoft.Xna.Framework.Audio.Cue cue_walk;
        Microsoft.Xna.Framework.Audio.Cue cue_charge;

        SCORPION_STATE state;
        /// <summary>
        /// Holds the sign of the offset from this scorpion to the player on each axis during the
        /// sight check.
        /// </summary>
        Point temp_pnt = new Point();


        /// <summary>
        /// One DrawData per animation; all five are rebuilt for the facing whenever the direction
        /// changes, since each sprite is made for one direction.
        /// </summary>
        DrawData cs_opening = new DrawData();
        DrawData cs_closing = new DrawData();
        DrawData cs_charging = new DrawData();
        DrawData ms_moving = new DrawData();
        DrawData ms_closed = new DrawData();

        /// <summary>
        /// Counts down to the next footstep sound and dust puff while walking or charging.
        /// </summary>
        double foot_step_timer = 0;

        /// <summary>
        /// Created by the first scorpion and shared by all of them afterwards.
        /// </summary>
        static Random random;
        double ps_wait_time = 0;

        /// <summary>
        /// Squares left in the current walk; set to 1 to 3 in NEW_DIR and reduced in
        /// updateAfterMove.
        /// </summary>
        int ms_square_count = 0;
        #endregion

        /// <summary>
        /// Seconds between footsteps.
        /// </summary>
        double foot_step_max = 0.5;
        public Scorpion(Dungeon dungeon, Point position, int id, int floor)
            : base(true, 
                   true,
                   1.0f, 
                   false, position,
                   dungeon,
                   id,
                   floor,
                   15)
        {
            // Starts facing a random direction in PAUSED with a zero wait, so the first update
            // goes straight to NEW_DIR.
            if (random == null)
                random = new Random();

            board_piece_type = type_scorpion;

            moving_direction = (DIRECTION)random.Next(0, 4);

            cs_opening.sprite = SpriteHolder.monScorpionOpening(moving_direction).copySprite();
            cs_closing.sprite = SpriteHolder.monScorpionClosing(moving_direction).copySprite();
            cs_charging.sprite = SpriteHolder.monScorpionCharging(moving_direction).copySprite();
            ms_moving.sprite = SpriteHolder.monScorpionMoving(moving_direction).copySprite();
            ms_closed.sprite = SpriteHolder.monScorpionClose(moving_direction).copySprite();

            // Shown when it dies
            draw_death = new DrawData();
            draw_death.sprite = SpriteHolder.monster_death.copySprite();

            draw_data = new DrawData();

            bp_radius = 40;
            state = SCORPION_STATE.PAUSED;
        }

        public override void update(GameTime game_time)
        {
            switch (state)
            {
                case SCORPION_STATE.PAUSED:
                    // Once the wait runs out it resets speed and the wait, and hands over to
                    // NEW_DIR for a heading.
                    ps_wait_time -= game_time.ElapsedGameTime.TotalSeconds;
                    if (ps_wait_time < 0)
                    {
                        speed = 0;
                        ps_wait_time = ps_wait_time_max;
                        state = SCORPION_STATE.NEW_DIR;
                        is_moving = false;
                    }
                    break;
                case SCORPION_STATE.NEW_DIR:
                    // Makes up to 11 attempts. Each attempt picks a direction other than the
                    // current one, rebuilds the sprites, and tries to start a move if checkWalls
                    // passes. The loop stops at the first move that starts. If every attempt
                    // fails, the state is still MOVE with is_moving false, so the next update
                    // drops back to PAUSED.
                    int newDir_tyr_count = 0;
                    DIRECTION newDir;
                    do
                    {
                        newDir_tyr_count++;
                        do
                        {
                            newDir = (DIRECTION)random.Next(0, 4);
                        } while (newDir == moving_direction);
                        moving_direction = newDir;

                        // Random.Next(1, 4) excludes the upper bound, so a walk is 1, 2 or 3
                        // squares.
                        ms_square_count = random.Next(1, 4);
                        state = SCORPION_STATE.MOVE;

                        cs_opening.sprite = SpriteHolder.monScorpionOpening(moving_direction).copySprite();
                        cs_closing.sprite = SpriteHolder.monScorpionClosing(moving_direction).copySprite();
                        cs_charging.sprite = SpriteHolder.monScorpionCharging(moving_direction).copySprite();
                        ms_moving.sprite = SpriteHolder.monScorpionMoving(moving_direction).copySprite();
                        ms_closed.sprite = SpriteHolder.monScorpionClose(moving_direction).copySprite();
                        ms_moving.sprite.startSprite(0);

                        if (checkWalls(moving_direction) == true)
                        {
                            is_moving = dungeon.moveBoardPiece(
                                                 this,
                                                 directions[(int)moving_direction],
                                                 false);
                        }
                        else
                            is_moving = false;
                    } while (newDir_tyr_count <= 10 && is_moving == false);
                    foot_step_timer = foot_step_max;
                    break;
                case SCORPION_STATE.MOVE:
                    // Speed grows by the elapsed seconds and is capped at 1.5 + 2 ×
                    // difficultyValue; e.g. difficulty 1 gives a cap of 3.5.
                    base.speed = MathHelper.Clamp(base.speed + (float)game_time.ElapsedGameTime.TotalSeconds, 0.0f, 1.5f + dungeon.player.difficultyValue * 2);
                    if (is_moving == false)
                        state = SCORPION_STATE.PAUSED;

                    foot_step_timer -= game_time.ElapsedGameTime.TotalSeconds;
                    if(foot_step_timer < 0 && is_moving)
                    {
                        // Adding the interval back, instead of resetting it, keeps footsteps every
                        // 0.5 s even when a frame overshoots.
                        foot_step_timer += foot_step_max;
                        emitter.Position = new Vector3(world_position, 0);
                        dungeon.particle_engine.addLightDustParticle(world_position, Vector2.Zero, false);
                        cue_walk = Game1.music_player.getSound(cn_walk);
                        cue_walk.Apply3D(dungeon.player.listener, emitter);
                        cue_walk.Play();
                    }

                    base.update(game_time);
                    break;
                case SCORPION_STATE.START_CHARGING:
                    // Waits for the opening animation to finish, then starts the charge from zero
                    // speed. A move starts only if none is running and checkWalls passes.
                    if (cs_opening.sprite.running == false)
                    {
                        base.speed = 0.0f;

                        cs_charging.sprite.startSprite(0);
                        state = SCORPION_STATE.CHARGE;

                        if(checkWalls(moving_direction) == true)
                        {
                            if (is_moving == false)
                            {
                                is_moving = dungeon.moveBoardPiece(
                                                 this,
                                                 directions[(int)moving_direction],
                                                 false);
                            }
                        }
                        else
                            is_moving = false;
                    }
                    break;
                case SCORPION_STATE.CHARGE:
                    // Speed grows at 2 + 2 × difficultyValue per second and is capped at 3.5, e.g.
                    // 4 per second at difficulty 1. Once no move is running, the chomp plays and
                    // the state goes to STOP_CHARGING.
                    base.speed = MathHelper.Clamp(base.speed + (float)(game_time.ElapsedGameTime.TotalSeconds) *
                        (2.0f + dungeon.player.difficultyValue * 2.0f), 0.0f, 3.5f);
                    if (is_moving == false)
                    {
                        cue_chomp = Game1.music_player.getSound(cn_chomp);
                        emitter.Position = new Vector3(world_position, 0);
                        cue_chomp.Apply3D(dungeon.player.listener, emitter);
                        cue_chomp.Play();

                        state = SCORPION_STATE.STOP_CHARGING;
                    }

                    foot_step_timer -= game_time.ElapsedGameTime.TotalSeconds;
                    if (foot_step_timer < 0 && is_moving)
                    {
                        foot_step_timer += foot_step_max;
                        dungeon.particle_engine.addLightDustParticle(world_position, Vector2.Zero, false);
                        cue_charge = Game1.music_player.getSound(cn_charge);
                        emitter.Position = new Vector3(world_position, 0);
                        cue_charge.Apply3D(dungeon.player.listener, emitter);
                        cue_charge.Play();
                    }

                    base.update(game_time);
                    break;
                case SCORPION_STATE.STOP_CHARGING:
                    // Waits for the closing animation, then pauses. Holding foot_step_timer at its
                    // maximum makes the next walk or charge start with a full interval.
                    if(cs_closing.sprite.running == false)
                    {
                        base.speed = 0.0f;

                        state = SCORPION_STATE.PAUSED;
                    }
                    foot_step_timer = foot_step_max;
                    break;
            }

            // Kills the player when the player's position is within 45 units of the scorpion's
            // world_position, in any state.
            if (InKillZoneCircle(ref world_position, 45, ref dungeon.player.position_current_vect) == true)
            {
                dungeon.player.onDeath(Player.death_by_scorpian);
            }

            // Can I see the player?
            if (state == SCORPION_STATE.PAUSED || state == SCORPION_STATE.NEW_DIR || state == SCORPION_STATE.MOVE)
            {
                // First check: the player must be in the same column when facing up or down, or
                // the same row when facing left or right.
                bool see_player = false;
                switch (moving_direction)
                {
                    case DIRECTION.UP: case DIRECTION.DOWN:
                        if (dungeon.player.position_current.X == position_current.X)
                            see_player = true;
                        break;
                    case DIRECTION.RIGHT: case DIRECTION.LEFT:
                        if (dungeon.player.position_current.Y == position_current.Y)
                            see_player = true;
                        break;
                }
                if (see_player == false)
                    return;

                // Reduces the offset to -1, 0 or 1 per axis. The next check requires the player to
                // be ahead or level, with UP meaning smaller Y.
                temp_pnt.X = dungeon.player.position_current.X - position_current.X;
                temp_pnt.Y = dungeon.player.position_current.Y - position_current.Y;

                temp_pnt.X = Math.Sign(temp_pnt.X);
                temp_pnt.Y = Math.Sign(temp_pnt.Y);

                see_player = false;
                switch (moving_direction)
                {
                    case DIRECTION.UP:
                        if (temp_pnt.Y <= 0)
                            see_player = true;
                        break;
                    case DIRECTION.DOWN:
                        if (temp_pnt.Y >= 0)
                            see_player = true;
                        break;
                    case DIRECTION.RIGHT:
                        if (temp_pnt.X >= 0)
                            see_player = true;
                        break;
                    case DIRECTION.LEFT:
                        if (temp_pnt.X <= 0)
                            see_player = true;
                        break;
                }

                if (see_player == false)
                    return;

                // A player on the same cell returns here. Otherwise every cell strictly between
                // the two is tested, and any blocked cell cancels the sighting. Example: scorpion
                // at Y 5 facing down and player at Y 8 tests cells 6 and 7.
                switch (moving_direction)
                {
                    case DIRECTION.UP: case DIRECTION.DOWN:
                        if (temp_pnt.Y == 0)
                            return;
                        for (int i = position_current.Y + temp_pnt.Y; 
                             i != dungeon.player.position_current.Y; 
                             i += temp_pnt.Y)
                        {
                            if (dungeon.sight_blocked(position_current.X, i))
                                see_player = false;
                        }
                        break;
                    case DIRECTION.RIGHT: case DIRECTION.LEFT:
                        if (temp_pnt.X == 0)
                            return;
                        for (int i = position_current.X + temp_pnt.X; 
                             i != dungeon.player.position_current.X; 
                             i += temp_pnt.X)
                        {
                            if (dungeon.sight_blocked(i, position_current.Y))
                                see_player = false;
                        }

                        break;
                }

                // Sees player change state to screaching
                if (see_player)
                {
                    // A new screech starts only if none has played yet, or the last one has
                    // stopped while no chomp is playing, so the sounds do not overlap.
                    if (cue_screech == null || (cue_screech.IsStopped && (cue_chomp == null || cue_chomp.IsStopped)))
                    {
                        cue_screech = Game1.music_player.getSound(cn_scrch);
                        emitter.Position = new Vector3(world_position, 0);
                        cue_screech.Apply3D(dungeon.player.listener, emitter);
                        cue_screech.Play();
                    }

                    // Switching to START_CHARGING stops further sight checks until it returns to
                    // PAUSED. The opening animation is restarted to drive the wait.
                    state = SCORPION_STATE.START_CHARGING;

                    Camera.current_room.tremor_value = Camera.current_room.tremor_value + 25;

                    cs_opening.sprite.startSprite(0);
                }
                // Reached only when the player is in line ahead and not on the same cell, whether
                // or not sight was blocked; the shake grows with the current speed.
                Camera.current_room.tremor_value = Camera.current_room.tremor_value + base.speed;
            }
        }

        /// <summary>
        /// Finishes once the death or frozen-death sprite chosen in onDeath has stopped running.
        /// </summary>
        public override bool updateDying(GameTime game_time)
        {
            if (draw_data.sprite.running == false)
            {
                bp_state = BP_STATE.DEAD;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets to PAUSED with no wait so the scorpion picks a direction on its first update in
        /// the room. A dead scorpion skips this.
        /// </summary>
        public override void onRoomEnter(Room room)
        {
            if (isAlive == false)
                return;

            ps_wait_time = 0;
            state = SCORPION_STATE.PAUSED;

            base.onRoomEnter(room);
        }

        /// <summary>
        /// Runs after each finished square. While walking, it uses up one square and steps again
        /// until the count hits zero or the path is blocked, then pauses. While charging, it keeps
        /// stepping until blocked, then starts the closing animation and goes to STOP_CHARGING.
        /// </summary>
        protected override void updateAfterMove(GameTime game_time)
        {
            if (state == SCORPION_STATE.MOVE)
            {
                ms_square_count--;
                if (ms_square_count <= 0)
                {
                    state = SCORPION_STATE.PAUSED;
                }
                else
                {
                    Point temp_direction = position_current;
                    temp_direction.X += directions[(int)moving_direction].X * 2;
                    temp_direction.Y += directions[(int)moving_direction].Y * 2;
                    if (checkWalls(moving_direction) == true)
                    {
                        is_moving = dungeon.moveBoardPiece(
                                             this,
                                             directions[(int)moving_direction],
                                             false);
                    }
                    else
                        is_moving = false;

                    if (is_moving == false)
                        state = SCORPION_STATE.PAUSED;
                }
            }

            if (state == SCORPION_STATE.CHARGE)
            {
                Point temp_direction = position_current;
                temp_direction.X += directions[(int)moving_direction].X * 2;
                temp_direction.Y += directions[(int)moving_direction].Y * 2;
                if (checkWalls(moving_direction) == true)
                {
                    is_moving = dungeon.moveBoardPiece(
                                         this,
                                         directions[(int)moving_direction],
                                         false);
                }
                else
                    is_moving = false;

                if (is_moving == false)
                {
                    cs_closing.sprite.startSprite(0);
                    state = SCORPION_STATE.STOP_CHARGING;
                }
            }
        }

        /// <summary>
        /// Checks moving_direction using dungeon.movePlayer as a passability test on three cells.
        /// These are the cell two steps ahead and its two neighbours across the path. The
        /// neighbours use direction index + 1 mod 4 and index - 1, with -1 wrapping to 3. For index
        /// 0 that gives indices 1 and 3. It returns false at the first cell that fails.
        /// </summary>
        private bool checkWalls(DIRECTION direction)
        {
            bool result = true;

            Point temp_location = position_current;
            temp_location.X += directions[(int)moving_direction].X * 2;
            temp_location.Y += directions[(int)moving_direction].Y * 2;

            result = dungeon.movePlayer(
                                 temp_location);
            if (result == false)
                return result;

            Point save = temp_location;
            temp_location = save;
            temp_location.X += directions[(((int)moving_direction) + 1) % 4].X;
            temp_location.Y += directions[(((int)moving_direction) + 1) % 4].Y;

            result = dungeon.movePlayer(
                                 temp_location);

            if (result == false)
                return result;

            int temp_dir = (int)moving_direction - 1;
            if (temp_dir < 0)
                temp_dir = 3;

            temp_location = save;
            temp_location.X += directions[temp_dir].X;
            temp_location.Y += directions[temp_dir].Y;

            result = dungeon.movePlayer(
                                 temp_location);

            if (result == false)
                return result;

            return result;
        }

        /// <summary>
        /// The isAlive guard keeps a second hit from counting the kill twice. The frozen or normal
        /// death sprite becomes draw_data, which updateDying watches.
        /// </summary>
        public override void onDeath(int death_type)
        {
            if (isAlive == false)
                return;

            Camera.current_room.tremor_value += 10;

            dungeon.player.total_killed_scorpion++;

            if (isFrozen == false)
            {
                draw_death.sprite.startSprite(0);
                draw_data = draw_death;
            }
            else
            {
                draw_frozen_death.sprite.startSprite(0);
                draw_data = draw_frozen_death;
            }
            
            base.onDeath(death_type);
        }

        /// <summary>
        /// Freezing sends it back to PAUSED with no wait, so after the freeze it chooses a fresh
        /// direction at once.
        /// </summary>
        public override void onFrozen(int option)
        {
            ps_wait_time = 0;
            state = SCORPION_STATE.PAUSED;
            ms_closed.sprite.stopSprite();
            base.onFrozen(option);
        }

        /// <summary>
        /// Sets world_position from the interpolated grid position before culling at a 50-unit
        /// margin. PAUSED and NEW_DIR show the closed sprite without advancing it. Every other
        /// state steps its own animation, which the START_CHARGING and STOP_CHARGING waits in
        /// update depend on.
        /// </summary>
        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            world_position = Camera.WorldPosition(position_prev, position_current, 
                                                  position_next, position_lerp);
            if (Camera.onScreen(50, Camera.worldToScreenPosition(world_position)) == false)
            {
                return;
            }

            switch (state)
            {
                case SCORPION_STATE.PAUSED:
                case SCORPION_STATE.NEW_DIR:
                    ms_closed.draw_position = Camera.worldToScreenPosition(world_position);
                    layer.Add(ms_closed);
                    break;
                case SCORPION_STATE.MOVE:
                    ms_moving.sprite.update(game_time);
                    ms_moving.draw_position = Camera.worldToScreenPosition(world_position);
                    layer.Add(ms_moving);
                    break;
                case SCORPION_STATE.CHARGE:
                    cs_charging.sprite.update(game_time);
                    cs_charging.draw_position = Camera.worldToScreenPosition(world_position);
                    layer.Add(cs_charging);
                    break;
                case SCORPION_STATE.START_CHARGING:
                    cs_opening.sprite.update(game_time);
                    cs_opening.draw_position = Camera.worldToScreenPosition(world_position);
                    layer.Add(cs_opening);
                    break;
                case SCORPION_STATE.STOP_CHARGING:
                    cs_closing.sprite.update(game_time);
                    cs_closing.draw_position = Camera.worldToScreenPosition(world_position);
                    layer.Add(cs_closing);
                    break;
            }
        }

        public override void drawDying(List<DrawData> layer, GameTime game_time)
        {
            world_position = Camera.WorldPosition(position_prev, position_current,
                                                   position_next, position_lerp);
            draw_data.sprite.update(game_time);
            draw_data.draw_position = Camera.worldToScreenPosition(world_position);
            layer.Add(draw_data);
        }

        /// <summary>
        /// The ice bottom is placed 0.1 lower in Y with the top at the same point. The normal draw
        /// then runs with frozen_time in place of game_time.
        /// </summary>
        public override void drawFrozen(List<DrawData> layer, GameTime game_time)
        {
            draw_frozen_bot.sprite.update(game_time);
            world_position = Camera.WorldPosition(position_prev, position_current,
                                                  position_next, position_lerp);
            draw_frozen_bot.draw_position = Camera.worldToScreenPosition(world_position);
            draw_frozen_bot.draw_position.Y = draw_frozen_bot.draw_position.Y + 0.1f;
            layer.Add(draw_frozen_bot);

            draw_frozen_top.sprite.update(game_time);
            draw_frozen_top.draw_position = draw_frozen_bot.draw_position;
            layer.Add(draw_frozen_top);

            draw(layer, frozen_time);
        }
    }
}
