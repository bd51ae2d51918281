/*
 * A rolling stone wheel that drops onto the board, rolls in a fixed direction and crushes the
 * player. activate places it and starts its rolling cue. Over the first second, update shrinks the
 * sprite from scale 2 to 1 while fading it in. Only at scale 1 does the wheel either fall into a
 * pitfall under it or become dangerous and shake the room. A dangerous wheel kills a player within
 * 45 pixels and falls once it rolls onto a pitfall; the fall, driven by onDeath and updateDying,
 * shrinks, fades and slows it over falling_time_max seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace DralaTra.BoardPieces
{
    public class Wheel : BoardPiece
    {
        private Point direction;
        private DIRECTION dir;

        private float explode_past;
        public bool active_wheel;

        float falling_time;
        float falling_time_max = 1f;

        //Sound
		private const string cue_rolling_sound = "Wheel";

		private Cue cue_rolling;

        bool dangerous = false;

        public Wheel(Dungeon dungeon, Point position, int id, DIRECTION direction)
            :   base(false, true, 1f, false, position, dungeon, 0, 0, 0)
        {
            this.active_wheel = false;
            this.speed = 2f;
            dir = direction;
            // Unit step for the rolling direction, looked up from BoardPiece.directions.
            this.direction = BoardPiece.directions[(int)direction];

            draw_normal = new DrawData();
            draw_normal.sprite = SpriteHolder.Wheel(direction).copySprite();
            draw_normal.sprite.startSprite();
            draw_normal.sprite.Scale = 2f;
            draw_normal.sprite.color = Color.White;

            draw_data = draw_normal;

            // Aims one tile ahead so interpolation starts along the rolling path.
            position_next = position_current;
            position_next.X += this.direction.X;
            position_next.Y += this.direction.Y;
            position_prev = position_current;
        }

        public void activate(Point position)
        {
            bp_state = BP_STATE.ALIVE;
            position_current = position;
            active_wheel = true;
			// Rolling speed rises with difficulty: 1.75 at difficultyValue 0, and 2.25 at 0.5.
			speed = 1.75f + (dungeon.player.difficultyValue);
            // Starts invisible, at scale 2 and on layer 10; update fades it in as it shrinks.
            draw_normal.sprite.color = Color.Transparent;
            draw_normal.sprite.layer = 10f;
            draw_normal.sprite.startSprite();
            draw_normal.sprite.Scale = 2f;
            draw_data = draw_normal;
            // Harmless until the drop finishes.
            dangerous = false;
            position_next = position_current;
            position_next.X += direction.X;
            position_next.Y += direction.Y;
            position_prev = position_current;
            position_lerp = 0f;

            //Sound
            world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);
            cue_rolling = Game1.music_player.getSound(cue_rolling_sound);

            emitter.Position = new Vector3(world_position, 0f);
            cue_rolling.Apply3D(dungeon.player.listener, emitter);
            cue_rolling.Play();
        }

		#region movement update

		public override void update(GameTime game_time)
		{
            try
            {
                // Scale falls by one per second toward 1, and alpha is (2 − scale)·255 with R, G
                // and B equal to it. After 0.5 s the scale is 1.5 and every channel is 127.
                draw_normal.sprite.Scale = MathHelper.Clamp(draw_normal.sprite.Scale - (float)game_time.ElapsedGameTime.TotalSeconds, 1f, 2f);

                draw_normal.sprite.color.A = (byte)((2f - (draw_normal.sprite.Scale)) * 255);
                draw_normal.sprite.color.B = draw_normal.sprite.color.A;
                draw_normal.sprite.color.G = draw_normal.sprite.color.A;
                draw_normal.sprite.color.R = draw_normal.sprite.color.A;

                world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);

				//Sound
				emitter.Position = new Vector3(world_position, 0f);
				cue_rolling.Apply3D(dungeon.player.listener, emitter);

                if(!dangerous)
                {
                    // Landing happens on the frame the scale reaches exactly 1, which the clamp
                    // makes reachable.
                    if (draw_normal.sprite.Scale == 1f)
                    {
                        Floor get_floor = dungeon.getCurrentFloor();
                        // Landing on a pitfall starts the fall at once through death type 100.
                        if (get_floor.floor_look[position_current.X, position_current.Y].type == FLOOR_LOOK.PITFALL)
                        {
                            onDeath(100);
                        }
                        else
                        {
                            // On landing the sprite moves to layer 4 and the room shakes once by
                            // 10.
                            draw_normal.sprite.layer = 4f;
                            Camera.current_room.tremor_value += 10d;
                            dangerous = true;
                        }
                    }

                    // While dropping, the wheel still runs the base update but skips the kill and
                    // pitfall checks below.
                    base.update(game_time);

                    return;
                }

                // Each frame of rolling adds 5 to the room tremor.
                Camera.current_room.tremor_value += 5d;

                // Kills a player whose pixel vector lies within 45 pixels of the wheel's world
                // position.
                if (InKillZoneCircle(ref world_position, 45f, ref dungeon.player.position_current_vect))
                {
                    dungeon.player.onDeath(Player.death_by_stone_roller);
                }
                else
                {
                    Floor get_floor = dungeon.getCurrentFloor();
                    if (get_floor.floor_look[position_current.X, position_current.Y].type == FLOOR_LOOK.PITFALL)
                    {
                        onDeath(100);
                    }
                }

                base.update(game_time);
            }
            catch (Exception err)
            {
                // Any exception is written to the console and ends this wheel's update for the
                // frame.
                Console.Write(err.Message);
            }
		}

		public override void stopSound(bool gameover)
		{
			if (cue_rolling != null)
			{
				if (cue_rolling.IsPlaying)
				{
					cue_rolling.Stop(AudioStopOptions.Immediate);
				}
			}
		}
	
		public override bool updateDying(GameTime game_time)
		{
			// falling_time runs from falling_time_max down to 0, so scale and alpha shrink
			// together. With a maximum of 1, after 0.25 s the scale is 0.75 and alpha 191.
			draw_normal.sprite.Scale = falling_time / falling_time_max;
            draw_normal.sprite.color.A = (byte)(MathHelper.Clamp((falling_time / falling_time_max) * 255f, 0f, 255f));
			draw_normal.sprite.color.B = draw_normal.sprite.color.A;
			draw_normal.sprite.color.G = draw_normal.sprite.color.A;
			draw_normal.sprite.color.R = draw_normal.sprite.color.A;
			world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);
			//Sound
			emitter.Position = new Vector3(world_position, (1f - draw_normal.sprite.Scale) * 180f);
			cue_rolling.Apply3D(dungeon.player.listener, emitter);

			// Forward motion is weighted by the remaining fall time, so the wheel slows as it
			// drops.
			position_lerp += (float)game_time.ElapsedGameTime.TotalSeconds * speed * falling_time;

			falling_time -= (float)game_time.ElapsedGameTime.TotalSeconds;

			// The rolling cue is stopped on every falling frame.
			stopSound(false);

			if (falling_time <= 0f)
			{
				return true;
			}

			return false;
		}
	
		public override void onDeath(int death_type)
		{
			// Death type 100, which the pitfall checks use, gets through even when the wheel is no
			// longer alive.
			if (!isAlive && death_type != 100) return;

            falling_time = falling_time_max;
            explode_past = 2f;

            bp_state = BP_STATE.DYING;
            // Rebuilds the path one tile ahead so the fall carries on in the rolling direction.
            position_next = position_current;
            position_next.X += direction.X;
            position_next.Y += direction.Y;
            position_prev = position_current;

            position_lerp--;
		}
		#endregion

		#region movement
		protected override void updateAfterMove(GameTime game_time)
        {
            // After each step the wheel aims one more tile ahead in the same direction, so it
            // never turns.
            position_next = position_current;
            position_next.X += direction.X;
            position_next.Y += direction.Y;
            position_prev = position_current;
        }
		#endregion

		#region draw
		public override void draw(List<DrawData> layer, GameTime game_time)
        {
            draw_data.sprite.update(game_time);
            world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);
            draw_data.draw_position = Camera.worldToScreenPosition(world_position);            
            
			Point p = default(Point);
			p.X = (int)draw_data.draw_position.X;
			p.Y = (int)draw_data.draw_position.Y;

            if (Camera.camera_box.Contains(p))
            {
                layer.Add(draw_data);
            }
        }

		public override void drawDying(List<DrawData> layer, GameTime game_time)
		{
			draw(layer, game_time);
		}

        public override void drawFrozen(List<DrawData> layer, GameTime game_time)
		{
			// The wheel's own sprite is drawn with BoardPiece.frozen_time in place of the frame's
			// time, and then the ice layers go on top.
			draw(layer, BoardPiece.frozen_time);
			draw_frozen_bot.sprite.update(game_time);
			world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);
			draw_frozen_bot.draw_position = Camera.worldToScreenPosition(world_position);
			layer.Add(draw_frozen_bot);
			draw_frozen_top.sprite.update(game_time);
			draw_frozen_top.draw_position = draw_frozen_bot.draw_position;
			layer.Add(draw_frozen_top);
		}
		#endregion
	}
}
