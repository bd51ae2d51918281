/*
 * A purple spinner enemy that wanders at random within a leash around its spawn tile, and may
 * start sealed in a pillar until breakFromPillar frees it. Each step picks a neighbouring cell by
 * a weighted random draw. The weights are kept per direction across calls, and a rule refuses one
 * direction right after a move. Its speed follows a clamped sine wave over time, which also sets
 * the room tremor, the hum cue variable and the animation rate, so these rise and fall together.
 * The player dies inside its 80-unit kill box. The pillar state is mirrored into the floor's wall
 * grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace DralaTra.BoardPieces
{
    public class MonsterSpinnerPurple : BoardPiece
    {
        /// <summary>
        /// Leash radius of 180 world units, three 60-unit tiles, measured from
        /// start_position_vector.
        /// </summary>
        private const float spinner_radius = 30.0f * 6.0f;

        private Vector2 start_position_vector;

        /// <summary>
        /// One generator shared by every purple spinner, created by the first constructor, so all
        /// of them draw from the same sequence.
        /// </summary>
        private static Random ran;

        const string cue_hum_name = "Spinner";

        const string spin_var = "SpinVelocity";

        /// <summary>
        /// start_in_pillar is the spawn state restored on room entry and reactivation; in_pillar is
        /// the live state; active_breaking_out blocks a repeated break-out while the dust plays.
        /// </summary>
        bool start_in_pillar;
        bool in_pillar;
        bool active_breaking_out;

        DrawData pillar_img;
        DrawData dust_explosion;

        Microsoft.Xna.Framework.Audio.Cue spinning_sound;

        public bool playerOnTop()
        {
            // setKillBox refreshes kill_zone_box before the square test against the player's
            // position.
            setKillBox();
            return InKillZoneSquare(ref kill_zone_box, ref dungeon.player.position_current_vect);
        }

        public override void stopSound(bool gameover)
        {
            // The cue is only created by setupAmbientCues or breakFromPillar, so it is null while
            // the spinner has never left its pillar.
            if (spinning_sound != null)
                if (spinning_sound.IsPlaying)
                    spinning_sound.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
        }

        public override void setupAmbientCues()
        {
            if (!isAlive || in_pillar)
                return;

            spinning_sound = Game1.music_player.getSound(cue_hum_name);
            emitter.Position = new Vector3(world_position, 1);
            spinning_sound.Apply3D(dungeon.player.listener, emitter);
            spinning_sound.Play();
        }

        public void breakFromPillar()
        {
            if (!in_pillar || active_breaking_out || !isAlive)
                return;

            // Set first, so a repeat call during the dust animation returns at the guard.
            active_breaking_out = true;
            dust_explosion.sprite.startSprite(0);
            // Clearing the wall cell unblocks the tile the pillar held.
            dungeon.floors[floor].walls[position_current.X, position_current.Y] = false;

            // The hum starts here because setupAmbientCues skipped it while sealed, and update
            // uses the cue once in_pillar clears.
            spinning_sound = Game1.music_player.getSound(cue_hum_name);
            emitter.Position = new Vector3(world_position, 1);
            spinning_sound.Apply3D(dungeon.player.listener, emitter);
            spinning_sound.Play();
            Game1.music_player.playSound("DebrisDust", ref world_position, 480, dungeon.player.position_current_vect);
        }

        /// <summary>
        /// The direction index move() will refuse on its next pick, or -1 when none is refused.
        /// </summary>
        int prev_dir = -1;

        public MonsterSpinnerPurple(Point position, Dungeon dungeon, int id, int floor, bool pillar)
            : base(true, true, 1, false, position, dungeon, id, floor, 10)
        {
            board_piece_type = 0;

            speed = 1;

            if (ran == null)
                ran = new Random();

            draw_death = new DrawData();
            draw_death.sprite = SpriteHolder.monster_death.copySprite();

            start_position_vector = new Vector2();
            // The spawn tile in world units at 60 per tile: tile (4, 2) gives (240, 120).
            start_position_vector.X = position.X * 60;
            start_position_vector.Y = position.Y * 60;

            prev_dir = -1;

            draw_normal = new DrawData();
            draw_normal.sprite = SpriteHolder.MonSpinnerPurple(DIRECTION.UP).copySprite();
            draw_normal.sprite.startSprite();
            draw_data = draw_normal;

            // Next(1, 10) gives each direction a starting weight from 1 to 9.
            weights = new int[4] { ran.Next(1, 10), ran.Next(1, 10), ran.Next(1, 10), ran.Next(1, 10) };
            // A random phase of 0 to 6 seconds, so spinners do not pulse in step.
            spd_sin = ran.Next(0, 7);
            kill_zone_box.Width = 80;
            kill_zone_box.Height = 80;
            kill_zone_origin.X = -kill_zone_box.Width / 2;
            kill_zone_origin.Y = -kill_zone_box.Height / 2;

            start_in_pillar = pillar;
            in_pillar = pillar;

            if (in_pillar)
            {
                dust_explosion = new DrawData();
                pillar_img = new DrawData();
                dust_explosion.sprite = SpriteHolder.dust_explosion.copySprite();
                pillar_img.sprite = SpriteHolder.mon_spinner_pillar_purple;
                // A sealed spinner blocks its tile as a wall until it is released.
                dungeon.floors[floor].walls[position_current.X, position_current.Y] = in_pillar;
            }
        }

        /// <summary>
        /// Accumulated elapsed seconds, fed to the sine in update.
        /// </summary>
        double spd_sin = 0f;

        public override void update(GameTime game_time)
        {
            // While sealed, including during the dust animation, nothing moves or sounds.
            if (in_pillar)
                return;

            if (!Moving)
                move();

            spd_sin += game_time.ElapsedGameTime.TotalSeconds;
            // With difficultyValue 0 the sine argument is spd_sin / 3, so one cycle lasts about
            // 18.8 seconds. There .85 + sin runs from -0.15 to 1.85 and is clamped to 0..1, so the
            // speed rests at 0 for part of each cycle and tops out at 1. With difficultyValue 1
            // the divisor is 1 and the cap is 2.
            speed = MathHelper.Clamp(.85f + (float)Math.Sin(spd_sin / (3 - dungeon.player.difficultyValue * 2)), 0, 1f + dungeon.player.difficultyValue);

            // The tremor grows by the current speed each update, so there is no shaking while the
            // speed is 0.
            Camera.current_room.tremor_value += speed;
            emitter.Position = new Vector3(world_position, 1);
            spinning_sound.Apply3D(dungeon.player.listener, emitter);
            spinning_sound.SetVariable(spin_var, speed);

            if (playerOnTop())
                dungeon.player.onDeath(Player.death_by_purple_spinner);

            base.update(game_time);
        }

        protected override void updateAfterMove(GameTime game_time)
        {
            move();
        }

        public override void onDeath(int death_type)
        {
            if (in_pillar)
            {
                // While sealed the spinner cannot be killed; only an "Invincible" sound plays.
                Game1.music_player.playSound("Invincible", ref world_position, 480, dungeon.player.position_current_vect);
                return;
            }

            if (!isAlive)
                return;

            //effects from getting killed
            Camera.current_room.tremor_value += 10;
            // The sprite chosen here is the one updateDying waits on.
            if (!isFrozen)
            {
                draw_death.sprite.startSprite(0);
                draw_data = draw_death;
            }
            else
            {
                draw_frozen_death.sprite.startSprite(0);
                draw_data = draw_frozen_death;
            }
            dungeon.player.total_killed_purple_spinner += 1;
            base.onDeath(death_type);
        }

        public override void onFrozen(int option)
        {
            if (in_pillar)
                return;

            draw_data.sprite.stopSprite();
            base.onFrozen(option);
        }

        public override void onRoomEnter(Room room)
        {
            if (!isAlive)
                return;

            // Re-entry restores the spawn state and, below, the wall cell that goes with it.
            in_pillar = start_in_pillar;
            active_breaking_out = false;

            draw_data = draw_normal;
            if (draw_normal.sprite != null)
                draw_normal.sprite.startSprite();
            base.onRoomEnter(room);

            // Done after base.onRoomEnter so the cell at position_current matches in_pillar.
            dungeon.floors[floor].walls[position_current.X, position_current.Y] = in_pillar;
        }

        public override void reActivateBP(bool gameover)
        {
            // Unlike onRoomEnter, this reset does not rewrite the wall grid.
            in_pillar = start_in_pillar;
            active_breaking_out = false;

            base.reActivateBP(gameover);
        }

        public override bool updateDying(GameTime game_time)
        {
            if (!draw_data.sprite.running)
            {
                bp_state = BP_STATE.DEAD;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Per-direction weights, indexed like directions; they persist between calls, so earlier
        /// choices shape later ones.
        /// </summary>
        int[] weights;
        
        private void move()
        {
            Floor floor = dungeon.getCurrentFloor();
            Point point = new Point();
            Vector2 world_pos = new Vector2();
            int res;
            // Blocked candidates get weight 0: a wall, a switch acting as a wall, a cell holding
            // another piece (id not -1), or a cell farther than 180 units from the spawn point.
            for (res = 0; res < directions.Length; res++)
            {
                point.X = position_current.X + directions[res].X;
                point.Y = position_current.Y + directions[res].Y;
                world_pos.X = point.X * 60;
                world_pos.Y = point.Y * 60;
                if (floor.walls[point.X, point.Y] || floor.switchActingAsWall(point) || floor.id_board_piece[point.X, point.Y] != -1 || !InKillZoneCircle(ref start_position_vector, spinner_radius, ref world_pos))
                {
                    weights[res] = 0;
                }
            }
            // When every direction is blocked there is no step this call, the weights are rerolled
            // from 1 to 9, and a later update tries again because the spinner is not moving.
            res = weights.Sum();
            if (res == 0)
            {
                this.weights = new int[4]
                {
                    MonsterSpinnerPurple.ran.Next(1, 10),
                    MonsterSpinnerPurple.ran.Next(1, 10),
                    MonsterSpinnerPurple.ran.Next(1, 10),
                    MonsterSpinnerPurple.ran.Next(1, 10)
                };
            }
            else
            {
                // Roulette pick: weights [3, 0, 5, 2] sum to 10; a roll of 4 passes index 0 at a
                // running total of 3, skips index 1, and stops at index 2 where the total reaches
                // 8.
                int res2 = MonsterSpinnerPurple.ran.Next(1, res + 1);
                int num = 0;
                bool flag = false;
                for (int index = 0; index < 4; ++index)
                {
                    if (weights[index] != 0)
                    {
                        num += weights[index];
                        if (res2 <= num)
                        {
                            // Rolling the refused direction means no move this call; flag stays
                            // false, so prev_dir resets to -1 and that direction is allowed next
                            // time.
                            if (prev_dir == index)
                                break;
                            // The chosen direction gains 2 here plus 1 below, 3 in all, so the
                            // spinner tends to keep going the same way.
                            weights[index] = weights[index] + 2;
                            // Stores index + 2 mod 4: after moving on index 1, the next pick
                            // refuses index 3.
                            prev_dir = (index + 2) % 4;
                            flag = true;
                            dungeon.moveBoardPiece(this, BoardPiece.directions[index], false);
                            break;
                        }
                    }
                }
                if (!flag)
                    prev_dir = -1;
                // Every weight, zeroed ones included, rises by 1, so a direction blocked now can
                // be picked again once it is clear.
                for (int index = 0; index < weights.Length; ++index)
                    ++weights[index];
            }
        }

        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            if (in_pillar)
            {
                world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);
                if (active_breaking_out)
                {
                    dust_explosion.sprite.update(game_time);
                    // Release completes when the dust animation stops; until then control falls
                    // through and the spinner sprite is drawn too.
                    in_pillar = dust_explosion.sprite.running;
                    dust_explosion.draw_position = Camera.worldToScreenPosition(world_position);
                    dungeon.layer_explosion.Add(dust_explosion);
                }
                else
                {
                    pillar_img.draw_position = Camera.worldToScreenPosition(world_position);
                    layer.Add(pillar_img);
                    return;
                }
            }
            // The spin animation is scaled by speed, so it halts while the speed is 0.
            if (isAlive)
                draw_data.sprite.update(((float)game_time.ElapsedGameTime.TotalSeconds) * speed);
            else
                draw_data.sprite.update(game_time);
            world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);
            draw_data.draw_position = Camera.worldToScreenPosition(world_position);
            Point pos = new Point();
            pos.X = (int)draw_data.draw_position.X;
            pos.Y = (int)draw_data.draw_position.Y;
            // The sprite is only added when the integer screen point lies inside the camera box.
            if (Camera.camera_box.Contains(pos))
                layer.Add(draw_data);
        }

        public override void drawDying(List<DrawData> layer, GameTime game_time)
        {
            draw(layer, game_time);
        }

        public override void drawFrozen(List<DrawData> layer, GameTime game_time)
        {
            // A frozen spinner is drawn as the ice bottom, then the ice top at the same spot, then
            // its own sprite 0.1 higher.
            draw_frozen_bot.sprite.update(game_time);
            world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);
            draw_frozen_bot.draw_position = Camera.worldToScreenPosition(world_position);
            layer.Add(draw_frozen_bot);

            draw_frozen_top.sprite.update(game_time);
            draw_frozen_top.draw_position = draw_frozen_bot.draw_position;
            layer.Add(draw_frozen_top);

            draw_data.draw_position = draw_frozen_bot.draw_position;
            draw_data.draw_position.Y -= 0.1f;
            layer.Add(draw_data);
        }
    }
}
