/*
 * Runs a boss crab that waits at its spawn point and chases the player while they are inside a
 * 400-unit InKillZoneCircle around that point. It walks home when the player leaves that circle,
 * and it breaks off to visit a dead crab hole found inside its bounding box. Each update first
 * scans the crab-hole list that onRoomEnter builds, then advances the state machine. Every
 * movement goes through moveTowards, whose is_moving flag drives the footstep dust and sound. The
 * player dies whenever they come within 80 units, in any state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace DralaTra.BoardPieces
{
    public class GiantCrab : BoardPiece
    {
        /// <summary>
        /// SITTING waits at start_pos, CHASING follows the player, BABY walks to a dead crab hole
        /// and lingers there, and MOVING_BACK returns to start_pos.
        /// </summary>
        private enum STATE2
        {
            SITTING,
            CHASING,
            BABY,
            MOVING_BACK
        }
        private const string cn_walk = "BossCrabWalk";

        private const string crab_angry = "BossCrabMad";

        private const string crab_sad = "BossCrabSad";

        private STATE2 state;

        private Vector2 target;

        private Vector2 direction_vector;

        private Vector2 start_pos;

        /// <summary>
        /// Seconds spent beside a dead crab hole before heading home; it is set back to 2 each time
        /// BABY is entered.
        /// </summary>
        private double timer_wait = 2;

        private double foot_step_timer;

        /// <summary>
        /// Seconds between footsteps while moving; foot_step_timer starts at 0, so the first step
        /// fires on the first frame the crab moves.
        /// </summary>
        private double foot_step_max = 0.25;

        private Cue cue_walking;

        private Rectangle bounding_box;

        /// <summary>
        /// Crab-hole pieces of the current room, refilled by onRoomEnter; the capacity of 8 is only
        /// an initial size.
        /// </summary>
        private List<BoardPiece> crabs;

        private Room room_ref;

        public GiantCrab(Dungeon dungeon, Point position, int id, int floor)
             : base(false, false, 1f, false, position, dungeon, id, floor, 0)
        {
            this.state = STATE2.SITTING;
            this.speed = 0;
            this.draw_data = new DrawData();
            this.draw_data.sprite = SpriteHolder.mon_giant_crab.copySprite();
            this.draw_data.sprite.Scale = 1.25f;

            this.draw_data.sprite.startSprite();
            // Tile coordinates times 60 give the world position, e.g. tile (3, 4) becomes (180,
            // 240); this is also the home point the chase radius is measured from.
            this.start_pos = new Vector2(position.X * 60, position.Y * 60);
            this.world_position = this.start_pos;

            this.board_piece_type = type_giant_crab;
            // Fixed region tested against each dead crab hole's position_current; only holes
            // inside it pull the crab into BABY.
            this.bounding_box = new Rectangle(153, 150, 22, 22);
            crabs = new List<BoardPiece>(8);
        }

        public override void update(GameTime game_time)
        {
            // Reset every frame, so the crab counts as moving only when a moveTowards call in this
            // update actually changes its position.
            is_moving = false;
            // Skipped while already in BABY so the target and the timer are not reset mid-visit;
            // the break stops at the first matching hole.
            if (state != STATE2.BABY)
            {
                foreach (BoardPiece piece in crabs)
                {
                    if (!piece.isAlive)
                    {
                        if (bounding_box.Contains(piece.position_current))
                        {
                            Game1.music_player.playSound(crab_sad, ref world_position, 900f, dungeon.player.position_current_vect);
                            state = GiantCrab.STATE2.BABY;
                            this.speed = 4f;
                            this.target = piece.world_position;
                            this.timer_wait = 2;
                            break;
                        }
                    }
                }
            }
            switch (this.state)
            {
                case STATE2.SITTING:
                    if (InKillZoneCircle(ref this.start_pos, 400f, ref this.dungeon.player.position_current_vect))
                    {
                        this.state = GiantCrab.STATE2.CHASING;
                        this.speed = 3.5f;
                        Game1.music_player.playSound(crab_angry, ref world_position, 900f, dungeon.player.position_current_vect);
                    }
                    break;
                // Leaving the radius switches to MOVING_BACK, but the rest of this case still
                // runs, so the crab takes one more step toward the player this frame.
                case STATE2.CHASING:
                    if (!InKillZoneCircle(ref this.start_pos, 400f, ref this.dungeon.player.position_current_vect))
                    {
                        this.state = GiantCrab.STATE2.MOVING_BACK;
                        this.speed = 3f;
                    }
                    if (this.dungeon.player.isAlive)
                    {
                        // The sprite animates only while the crab walks, so it freezes while
                        // sitting or lingering by a hole.
                        this.draw_data.sprite.update(game_time);
                        this.moveTowards(this.dungeon.player.position_current_vect, game_time);
                    }
                    break;
                case STATE2.MOVING_BACK:
                    if (InKillZoneCircle(ref this.start_pos, 400f, ref this.dungeon.player.position_current_vect))
                    {
                        state = STATE2.CHASING;
                        speed = 3.5f;
                    }
                    this.draw_data.sprite.update(game_time);
                    this.moveTowards(this.start_pos, game_time);
                    // Arrival uses a 10-unit radius instead of equality because moveTowards steps
                    // a fixed distance and can pass over the exact point; the crab may stop up to
                    // 10 units away from start_pos.
                    if (this.InKillZoneCircle(ref this.world_position, 10f, ref this.start_pos))
                    {
                        this.state = GiantCrab.STATE2.SITTING;
                    }
                    break;

                case STATE2.BABY:
                    if (this.InKillZoneCircle(ref this.target, 20f, ref this.world_position))
                    {
                        // The countdown rate scales by difficultyValue + 0.75, so at difficulty 1
                        // the 2-second wait lasts about 1.14 s and at difficulty 0 about 2.67 s.
                        timer_wait -= game_time.ElapsedGameTime.TotalSeconds * (dungeon.player.difficultyValue + 1 - 0.25);
                        if (this.timer_wait <= 0.0)
                        {
                            this.state = GiantCrab.STATE2.MOVING_BACK;
                            this.speed = 2.75f;
                        }
                    }
                    else
                    {
                        this.draw_data.sprite.update(game_time);
                        this.moveTowards(this.target, game_time);
                    }
                    break;
            }
            // foot_step_timer counts down only while moving; adding foot_step_max instead of
            // resetting the timer keeps the 0.25 s rhythm even when a frame overshoots.
            if (is_moving)
            {
                this.foot_step_timer -= game_time.ElapsedGameTime.TotalSeconds;
                if (this.foot_step_timer < 0.0)
                {
                    this.foot_step_timer += this.foot_step_max;
                    this.dungeon.particle_engine.addDustParticle(this.world_position, new Vector2(15, 15), false);
                    Game1.music_player.playSound(cn_walk, ref world_position, 480f, dungeon.player.position_current_vect);
                }
            }
            // Runs after the state switch in every state, including SITTING, so touching the crab
            // at rest also kills the player.
            if (InKillZoneCircle(ref this.world_position, 80, ref this.dungeon.player.position_current_vect))
            {
                this.dungeon.player.onDeath(Player.death_by_large_crab);
            }
        }

        /// <summary>
        /// Moves world_position one unclamped step toward target; speed is in units per 60 Hz
        /// frame, so a speed of 3.5 covers 210 units per second.
        /// </summary>
        private void moveTowards(Vector2 target, GameTime game_time)
        {
            this.direction_vector = target - this.world_position;
            // Returning on a zero vector avoids normalising it, which would give NaN components
            // and corrupt world_position.
            if (this.direction_vector == Vector2.Zero)
            {
                return;
            }
            this.is_moving = true;
            this.direction_vector.Normalize();
            this.world_position += this.direction_vector * this.speed * (float)game_time.ElapsedGameTime.TotalSeconds * 60;
        }

        /// <summary>
        /// Clearing first keeps a re-entered room from adding its holes twice; the list takes every
        /// piece of type_crab_hole, alive or not, and update checks aliveness each frame.
        /// </summary>
        public override void onRoomEnter(Room room)
        {
            this.room_ref = room;
            crabs.Clear();
            this.draw_data.sprite.startSprite();
            foreach (BoardPiece piece in room.pieces_in_room)
            {
                if (piece.board_piece_type == type_crab_hole)
                {
                    crabs.Add(piece);
                }
            }

        }

        /// <summary>
        /// Only a screen-position check with a 100-unit margin happens here; the animation advances
        /// in update.
        /// </summary>
        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            this.draw_data.draw_position = Camera.worldToScreenPosition(this.world_position);
            if (Camera.onScreen(100f, this.draw_data.draw_position))
            {
                layer.Add(this.draw_data);
            }
        }
    }
}
