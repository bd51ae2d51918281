/*
 * Runs a cannonball that travels tile by tile in a fixed direction, grows in from nothing, kills
 * the player on contact and explodes when it reaches a wall, debris or a switch that acts as a
 * wall. The constructor builds a dormant ball, activate launches it from a given tile, update
 * grows it, pans its movement sound and checks hits, onDeath switches it to the explosion
 * animation, and updateDying drifts and fades it until that animation finishes. update and
 * updateDying read world_position, but only draw recomputes it, so they work with the position
 * from the last draw.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace DralaTra.BoardPieces {

    class CannonBall : BoardPiece {
        const string cue_move_name = "Cannon";
        const string cue_exp = "CannonEx";

        /// <summary>
        /// Grid step per move, read from directions by the DIRECTION in dir, and added to
        /// position_current to get position_next after every move.
        /// </summary>
        Point direction;
        DIRECTION dir;


        /// <summary>
        /// Drift multiplier used while dying: death_type / 4, so a hit on the player (4) gives 1
        /// and a wall hit (0) gives 0, which leaves the ball where it stopped.
        /// </summary>
        float explode_past;

        public bool active_cannonball;

        Cue cue_movement;
        Cue cue_explosion;

        bool update_sound;
        /// <summary>
        /// Flipped by every constructor so consecutive cannonballs start on opposite frame parity,
        /// and their 3D sound updates fall on alternate frames.
        /// </summary>
        static bool start_update_sound = false;
        /// <summary>
        /// This instance's starting parity, restored by activate so each reuse keeps the same
        /// alternation.
        /// </summary>
        bool reset_update_sound;

        Vector3 sound_position;

        public CannonBall(Dungeon dungeon, Point position, int id, DIRECTION direction)
            : base(false, false, 1.0f, false, position, dungeon, 0, 0, 0) {
            active_cannonball = false;

            speed = 3;

            dir = direction;
            this.direction = directions[(int)direction];

            draw_normal = new DrawData();

            draw_normal.sprite = SpriteHolder.MonCannonBall(direction).copySprite();
            draw_normal.sprite.startSprite();
            draw_normal.sprite.Scale = 0;
            draw_data = draw_normal;

            // Example: the first ball built gets false, the second true, the third false again.
            reset_update_sound = start_update_sound;
            start_update_sound = !start_update_sound;

            update_sound = reset_update_sound;

            draw_death = new DrawData();
            draw_death.sprite = SpriteHolder.MonCannonBallDeath(direction).copySprite();

            sound_position = new Vector3();
            sound_position.Z = 1;

            torch = new DrawData();
            torch.sprite = SpriteHolder.torch.copySprite();
            torch.sprite.color.B = 255;
            torch.sprite.Scale = 1.68f;

            // Points the interpolation one tile ahead, so movement starts along the firing
            // direction.
            position_next = position_current;
            position_next.X += this.direction.X;
            position_next.Y += this.direction.Y;

            position_prev = position_current;
        }

        public override void stopSound(bool gameover) {
            if (cue_explosion != null && cue_explosion.IsPlaying) {
                cue_explosion.Stop(AudioStopOptions.AsAuthored);
            }
            if (cue_movement != null && cue_movement.IsPlaying) {
                cue_movement.Stop(AudioStopOptions.AsAuthored);
            }
        }

        /// <summary>
        /// Reuses the ball: clears growth, resets the path to start at position, and starts a new
        /// movement cue, so it can be called again after a previous death.
        /// </summary>
        public void activate(Point position) {
            bp_state = BP_STATE.ALIVE;
            position_current = position;
            active_cannonball = true;
            // Launch speed rises with difficulty; for example, difficultyValue 0.5 gives 2.5 + 1.5
            // = 4.
            speed = 2.5f + dungeon.player.difficultyValue * 3;

            draw_normal.sprite.startSprite();
            draw_normal.sprite.Scale = 0;
            draw_data = draw_normal;

            update_sound = reset_update_sound;

            torch.sprite.color.B = 255;
            torch.sprite.color.A = 255;
            torch.sprite.Scale = 1.68f;

            position_next = position_current;
            position_next.X += direction.X;
            position_next.Y += direction.Y;

            position_prev = position_current;

            position_lerp = 0;
            // Computed here because update and the sound emitter need a position before the first
            // draw.
            world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);
            cue_movement = Game1.music_player.getSound(cue_move_name);

            sound_position.X = world_position.X;
            sound_position.Y = world_position.Y;

            emitter.Position = sound_position;
            cue_movement.Apply3D(dungeon.player.listener, emitter);
            cue_movement.Play();
        }

        public override void update(GameTime game_time) {
            try {
                Camera.current_room.tremor_value++;
                // Growth runs at speed scale units per second; at speed 3 the ball reaches full
                // size in about a third of a second, clamped so it never passes 1.
                draw_normal.sprite.Scale = MathHelper.Clamp(draw_normal.sprite.Scale + (float)game_time.ElapsedGameTime.TotalSeconds * speed, 0, 1);

                // While the ball is still growing it moves but cannot hit the player or a wall.
                if (draw_normal.sprite.Scale != 1) {
                    base.update(game_time);
                    return;
                }

                // The emitter is moved only on every other frame, because update_sound is toggled
                // just below.
                if (update_sound) {
                    sound_position.X = world_position.X;
                    sound_position.Y = world_position.Y;

                    emitter.Position = sound_position;
                    cue_movement.Apply3D(dungeon.player.listener, emitter);
                }

                update_sound = !update_sound;

                //seek out player check.
                if (InKillZoneCircle(ref world_position, 37, ref dungeon.player.position_current_vect)) {
                    dungeon.player.onDeath(Player.death_by_cannon);
                    // Type 4 makes the explosion keep drifting forward in updateDying.
                    onDeath(4);
                } else {
                    Floor f = dungeon.getCurrentFloor();
                    if (f.walls[position_current.X, position_current.Y] || (f.id_board_piece[position_current.X, position_current.Y] != -1 && f.board_pieces[f.id_board_piece[position_current.X, position_current.Y]] is Debrie) || f.switchActingAsWall(position_current)) {
                        // For these wall tiles the death sprite is made transparent, so no
                        // explosion graphic is shown there, though the sound still plays.
                        if (f.id_board_piece[position_current.X, position_current.Y] != -1 && f.board_pieces[f.id_board_piece[position_current.X, position_current.Y]] is Wall) {
                            Wall wall = (Wall)f.board_pieces[f.id_board_piece[position_current.X, position_current.Y]];
                            if (wall.tile == TRANSITION_TILE.HORIZONTAL_UP || wall.tile == TRANSITION_TILE.CORNER_BL_OUT ||
                                wall.tile == TRANSITION_TILE.CORNER_BR_OUT) {
                                draw_death.sprite.color = Color.Transparent;
                            }
                        }
                        // Type 0 gives explode_past 0, so the explosion stays on the tile that
                        // blocked it.
                        onDeath(0);
                    }
                }
                base.update(game_time);
            } catch (Exception e) {
                Console.Write(e.Message);
            }
        }

        public override void onDeath(int death_type) {
            // Prevents a second hit in the same frame from stopping or disposing the already
            // disposed movement cue.
            if (!isAlive) {
                return;
            }
            cue_movement.Stop(AudioStopOptions.AsAuthored);
            cue_movement.Dispose();

            // The explosion is played as a one-off sound at the ball's position rather than
            // through cue_explosion.
            Game1.music_player.playSound(cue_exp, ref world_position, 360, dungeon.player.position_current_vect);

            Camera.current_room.tremor_value += 10;
            explode_past = death_type / 4.0f;
            draw_death.sprite.startSprite();
            draw_data = draw_death;

            bp_state = BP_STATE.DYING;
            // Rebases the path on the current tile; position_lerp is lowered by one alongside this
            // so the interpolation continues from the new start tile.
            position_next = position_current;
            position_next.X += direction.X;
            position_next.Y += direction.Y;

            position_prev = position_current;
            position_lerp--;
        }

        protected override void updateAfterMove(GameTime game_time) {
            position_next = position_current;
            position_next.X += direction.X;
            position_next.Y += direction.Y;

            position_prev = position_current;
        }

        public override bool updateDying(GameTime game_time) {
            sound_position.X = world_position.X;
            sound_position.Y = world_position.Y;

            Camera.current_room.tremor_value++;
            // Torch scale grows from 0.42 to 0.72 as the death animation plays, and its alpha
            // falls from full to about 51 (0.2 × 255).
            torch.sprite.Scale = 0.42f + 0.3f * ((draw_death.sprite.TotalDuration - draw_death.sprite.DurationLeft) / draw_death.sprite.TotalDuration);
            torch.sprite.color.A = (byte)MathHelper.Clamp((0.2f + draw_death.sprite.DurationLeft / draw_death.sprite.TotalDuration) * 255, 0, 255);

            // Drift slows as position_lerp grows and stops where it reaches twice speed; for
            // example, speed 4, lerp 0 and 1/60 s add about 0.067.
            position_lerp += (float)game_time.ElapsedGameTime.TotalSeconds * (speed - position_lerp / 2f) * explode_past;

            // Returning true reports that dying is finished, once the explosion animation stops.
            if (!draw_data.sprite.running) {
                return true;
            }
            return false;
        }

        public override void draw(List<DrawData> layer, GameTime game_time) {
            draw_data.sprite.update(game_time);
            // The interpolated world position is stored here for update and the sound code to use
            // on the next frame.
            world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);
            draw_data.draw_position = Camera.worldToScreenPosition(world_position);

            Point camera_position = new Point();
            camera_position.X = (int)draw_data.draw_position.X;
            camera_position.Y = (int)draw_data.draw_position.Y;

            // Off-screen balls are culled, but the torch light is still added every frame.
            if (Camera.camera_box.Contains(camera_position)) {
                layer.Add(draw_data);
            }

            torch.draw_position = draw_data.draw_position;
            dungeon.layer_torch.Add(torch);
        }

        public override void drawDying(List<DrawData> layer, GameTime game_time) {
            draw(layer, game_time);
        }
    }
}
