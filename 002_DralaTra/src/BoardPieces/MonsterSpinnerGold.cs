/*
 * A gold spinner monster that may start hidden in a pillar and, once free, chases the player while
 * they are within eight tiles of its home, returning home otherwise. While in the pillar it counts
 * as a wall tile, skips updates and freezing, and shrugs off death. breakFromPillar clears the
 * wall and starts a dust animation, and draw clears in_pillar only when that animation stops. Once
 * free, it speeds up while the player stands still, feeds that speed to the camera tremor and to
 * the hum cue's SpinVelocity variable, and kills the player on contact. It dies only while frozen
 * or to death type 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra.BoardPieces
{
    public class MonsterSpinnerGold : BoardPiece
    {
		private const float spinner_radius = 6.0f;
		private const string spin_var = "SpinVelocity";
		Random ran;

        string cue_hum_name = "Spinner";

        /// <summary>
        /// Pillar state chosen at construction; onRoomEnter and reActivateBP restore in_pillar from
        /// it.
        /// </summary>
        bool start_in_pillar;
        bool in_pillar;
		/// <summary>
		/// Set by breakFromPillar, so repeated calls do nothing while the dust animation plays.
		/// </summary>
		bool active_breaking_out;
        DrawData pillar_img;
        DrawData dust_explosion;



        Vector2 player_pos = default(Vector2);
		Vector2 spin_pos = default(Vector2);
		Cue spinning_sound;
		/// <summary>
		/// Tile distance from the player to the spinner's home, not to its current tile. It is
		/// recomputed in each update and read by move and draw.
		/// </summary>
		float distance;
		double wait_for_player;

        public MonsterSpinnerGold(Point position, Dungeon dungeon, int id, int floor, bool pillar)
            :   base(true, true, 1f, false, position, dungeon, id, floor, 20)
        {
            base.board_piece_type = type_spinner_gold;
            speed = 1f;
			ran = new Random();

            draw_death = new DrawData();
            draw_death.sprite = SpriteHolder.monster_death.copySprite();

            torch = new DrawData();
            torch.sprite = SpriteHolder.torch.copySprite();
            torch.sprite.Scale = 1f;


            draw_normal = new DrawData();
            draw_normal.sprite = SpriteHolder.MonSpinnerGold(DIRECTION.UP).copySprite();
            draw_normal.sprite.startSprite();

            draw_data = draw_normal;


            // The kill box is one tile plus 20 pixels square. Its origin is shifted by half of
            // that, so the box sits centred with a 10-pixel margin on every side.
            kill_zone_box.Width = Room.TILE_WIDTH + 20;
            kill_zone_box.Height = Room.TILE_WIDTH + 20;
            kill_zone_origin.X = -Room.TILE_WIDTH / 2 - 10;
            kill_zone_origin.Y = -Room.TILE_WIDTH / 2 - 10;


            start_in_pillar = pillar;
            in_pillar = pillar;

            if (in_pillar)
            {
                dust_explosion = new DrawData();
                pillar_img = new DrawData();

                dust_explosion.sprite = SpriteHolder.dust_explosion.copySprite();
                pillar_img.sprite = SpriteHolder.mon_spinner_pillar_gold;

                // Marks the spinner's tile in the floor's walls grid while it sits in the pillar.
                dungeon.floors[floor].walls[position_current.X, position_current.Y] = in_pillar;
            }
        }

		public bool playerOnTop()
		{
			// setKillBox runs first so the box matches the current position before the player's
			// pixel vector is tested.
			setKillBox();
			return InKillZoneSquare(ref kill_zone_box, ref dungeon.player.position_current_vect);
		}

        #region update
        public override void update(GameTime game_time)
        {
            // Nothing moves, hums or kills while in the pillar, and that includes the whole dust
            // animation.
            if (in_pillar) return;

			player_pos.X = dungeon.player.position_current.X;
			player_pos.Y = dungeon.player.position_current.Y;
			
			spin_pos.X = home_position.X;
			spin_pos.Y = home_position.Y;

			distance = Vector2.Distance(player_pos, spin_pos);

            if (!dungeon.player.Moving)
            {
                // Speed climbs while the player stands still, at 1.75 + difficultyValue per
                // second, clamped to [1, 3.5 + 2·difficultyValue]. With difficultyValue 0.5 that
                // is 2.25 per second up to 4.5, reached about 1.6 seconds after starting from 1.
                speed = MathHelper.Clamp(speed + ((float)game_time.ElapsedGameTime.TotalSeconds * (1.75f + dungeon.player.difficultyValue)), 1f, 3.5f + (dungeon.player.difficultyValue * 2));
                wait_for_player += game_time.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                // Any player movement drops the speed back to 1.
                speed = 1f;
                wait_for_player = 0;
            }

            
            // Beyond eight tiles from home the spinner is walking back, so it gets no speed-up.
            if(distance > 8f)
            {
                speed = 1f;
            }
            

            // A step is started here only when idle; updateAfterMove chains every later step.
            if (!Moving)
            {
                move();
            }
            

            // The room tremor grows by the current speed on every frame.
            Camera.current_room.tremor_value += (double)speed;

            if (playerOnTop())
            {
                dungeon.player.onDeath(Player.death_by_gold_spinner);
            }

			emitter.Position = new Vector3(world_position, 1f);
			spinning_sound.Apply3D(dungeon.player.listener, emitter);
			// The hum's SpinVelocity variable follows speed. spinning_sound is set only by
			// setupAmbientCues or breakFromPillar, so one of them must have run before an update
			// outside the pillar.
			spinning_sound.SetVariable(spin_var, speed);

            base.update(game_time);
        }

		public override void stopSound(bool gameover)
		{
			if (spinning_sound != null)
			{
				if (spinning_sound.IsPlaying)
				{
					spinning_sound.Stop(AudioStopOptions.Immediate);
				}
			}
		}

		public override void setupAmbientCues()
		{
			// Dead spinners and spinners still in the pillar stay silent; breakFromPillar starts
			// the hum later.
			if (!isAlive || in_pillar) return;


			spinning_sound = Game1.music_player.getSound(cue_hum_name);

			emitter.Position = new Vector3(world_position, 1f);

			spinning_sound.Apply3D(dungeon.player.listener, emitter);

			spinning_sound.Play();
		}

        protected override void updateAfterMove(GameTime game_time)
        {
            move();
        }

        public void breakFromPillar()
        {
            if(!in_pillar || !isAlive)
            {
                return;
            }
            if (active_breaking_out) return;//if already breaking out, return

			active_breaking_out = true;
            // in_pillar stays true here. draw clears it once the dust sprite stops running, and
            // only then does update start moving the spinner.
            dust_explosion.sprite.startSprite(0);



            // Clears the wall mark that was set while the spinner was in the pillar.
            dungeon.floors[floor].walls[position_current.X, position_current.Y] = false;


			spinning_sound = Game1.music_player.getSound(cue_hum_name);

			emitter.Position = new Vector3(world_position, 1f);

			spinning_sound.Apply3D(dungeon.player.listener, emitter);

			spinning_sound.Play();

			Game1.music_player.playSound("DebrisDust");
        }

		public override void onDeath(int death_type)
		{
            // A spinner in its pillar cannot die; the invincible sound plays instead.
            if (in_pillar)
            {
                Game1.music_player.playSound("Invincible");
                return;
            }

			if (!isAlive) return;

            // Death type 100 bypasses the frozen requirement.
            if(!isFrozen && death_type != 100) //only frozen monsters can die
            {
                Game1.music_player.playSound("Invincible");
                return;
            }

			Camera.current_room.tremor_value += 10d;
			// Swaps to the frozen death sprite; updateDying waits for it to stop.
			draw_frozen_death.sprite.startSprite(0);
			draw_data = draw_frozen_death;

            dungeon.player.total_killed_gold_spinner++;

			base.onDeath(death_type);
        }

		public override bool updateDying(GameTime game_time)
		{
			// The piece is marked DEAD as soon as whichever sprite is current stops running.
			if(draw_data.sprite.running == false)
			{
				bp_state = BP_STATE.DEAD;
				return true;
			}

			return false;
		}

        public override void onFrozen(int option)
        {
            if (in_pillar) return;
            // Stops the spin animation so the spinner stays still inside the ice.
            draw_data.sprite.stopSprite();
            base.onFrozen(option);


        }

        public override void onRoomEnter(Room room)
        {
            if (!isAlive) return;
            // Speed stays 0 only until the next update clamps it back to at least 1, which also
            // hides the torch until then.
            speed = 0f;
            wait_for_player = 0f;
            in_pillar = start_in_pillar;
            active_breaking_out = false;
            draw_data = draw_normal;

            if (draw_normal.sprite != null)
            {
                draw_normal.sprite.startSprite();
            }

            base.onRoomEnter(room);
            // Set after the base call, so the wall flag follows the restored pillar state at the
            // tile position_current holds at that point.
            dungeon.floors[floor].walls[position_current.X, position_current.Y] = in_pillar;
        }

        public override void reActivateBP(bool gameover)
        {
            in_pillar = start_in_pillar;
			active_breaking_out = false;
            speed = 0f;
            wait_for_player = 0f;
            base.reActivateBP(gameover);
        }

		#endregion

		#region movement

		/// <summary>
		/// Steps one tile toward the player while within eight tiles of home, otherwise one tile
		/// toward home. The axis with the larger gap is tried first, and the other axis if that
		/// move fails; ties try the vertical axis first. With the player 3 tiles right and 1 up, it
		/// tries (1,0) and then (0,-1).
		/// </summary>
		private void move()
		{
            if(distance <= 8f)
			{
                bool move_success = false;
                Point dir = new Point(dungeon.player.position_current.X - position_current.X, dungeon.player.position_current.Y - position_current.Y);

                if (Math.Abs(dir.X) > Math.Abs(dir.Y))
                {
                    move_success = dungeon.moveBoardPiece(this, new Point(Math.Sign(dir.X), 0), false);
                    if (!move_success)
                    {
                        move_success = dungeon.moveBoardPiece(this, new Point(0, Math.Sign(dir.Y)), false);
                    }
                }
                else
                {
                    move_success = dungeon.moveBoardPiece(this, new Point(0, Math.Sign(dir.Y)), false);
                    if (!move_success)
                    {
                        move_success = dungeon.moveBoardPiece(this, new Point(Math.Sign(dir.X), 0), false);
                    }
                }
			}
            else if(home_position != position_current)
            {
                bool move_success = false;
                Point dir = new Point(home_position.X - position_current.X, home_position.Y - position_current.Y);

                if (Math.Abs(dir.X) > Math.Abs(dir.Y))
                {
                    move_success = dungeon.moveBoardPiece(this, new Point(Math.Sign(dir.X), 0), false);
                    if (!move_success)
                    {
                        move_success = dungeon.moveBoardPiece(this, new Point(0, Math.Sign(dir.Y)), false);
                    }
                }
                else
                {
                    move_success = dungeon.moveBoardPiece(this, new Point(0, Math.Sign(dir.Y)), false);
                    if (!move_success)
                    {
                        move_success = dungeon.moveBoardPiece(this, new Point(Math.Sign(dir.X), 0), false);
                    }
                }
            }
		}

		#endregion

		#region draw
		public override void draw(List<DrawData> layer, GameTime game_time)
        {
            if (in_pillar)
            {
                // The world position is needed even when only the pillar or the dust is drawn.
                world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);

                if (active_breaking_out)
                {
                    dust_explosion.sprite.update(game_time);
                    // The spinner leaves the pillar on the frame the dust sprite stops. Until then
                    // this branch falls through, so the spinner is drawn beneath the dust as well.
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

            if (isAlive)
            {
                // A living spinner animates only while stepping, with frame time scaled by speed,
                // so a faster spinner visibly spins faster.
                if (Moving)
                {
                    draw_data.sprite.update((float)game_time.ElapsedGameTime.TotalSeconds * speed);
                }
            }
            else
            {
                draw_data.sprite.update(game_time);
            }

            world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);
            draw_data.draw_position = Camera.worldToScreenPosition(world_position);

			Point dp = default(Point);
			dp.X = (int)draw_data.draw_position.X;
			dp.Y = (int)draw_data.draw_position.Y;

            // Culled against the camera box using truncated screen coordinates.
            if (Camera.camera_box.Contains(dp))
            {
                // The torch glow shows only while speed is positive and the player is within range
                // of home.
                if (speed > 0f && distance <= 8f)
                {
                    torch.draw_position = draw_data.draw_position;
                    dungeon.layer_torch.Add(torch);
                }

                layer.Add(draw_data);
            }
        }

        public override void drawDying(List<DrawData> layer, GameTime game_time)
        {
            draw(layer, game_time);
        }

        public override void drawFrozen(List<DrawData> layer, GameTime game_time)
        {
            draw_frozen_bot.sprite.update(game_time);
            world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);
            draw_frozen_bot.draw_position = Camera.worldToScreenPosition(world_position);
            layer.Add(draw_frozen_bot);
            draw_frozen_top.sprite.update(game_time);
            draw_frozen_top.draw_position = draw_frozen_bot.draw_position;
            layer.Add(draw_frozen_top);

            draw_data.draw_position = draw_frozen_bot.draw_position;
            // The spinner is drawn at the ice's position, nudged 0.1 upward.
            draw_data.draw_position.Y -= .1f;

            layer.Add(draw_data);
        }
		#endregion
	}
}
