/*
 * Runs a stationary spotlight enemy that stays in its own cell and sweeps a light around itself
 * along a fixed twelve-step ring of cell offsets. update marks the cell as a wall and tests the
 * player against the piece and the light. It then advances the sweep through updateMoving, which
 * calls updateAfterMove after each full step to choose the next prev/next pair. draw places the
 * light from the same three points and position_lerp as the kill zone, so what is drawn and what
 * kills stay in step. The piece can only be killed while frozen; dying fades the red light and
 * ends when the death sprite stops.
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
    class Spot : BoardPiece
    {
        private const string cue_hum_name = "Hum";

        //Spot Light
        bool moving;
        /// <summary>
        /// Twelve cell offsets from the piece's cell, visited in order and wrapped by
        /// position_circle_index.
        /// </summary>
        Point[] position_circle = new Point[] {
            new Point(0,-2),
            new Point(1,-2),
            new Point(1,-1),
            new Point(1,0),
            new Point(1,1),
            new Point(0,1),
            new Point(-1,1),
            new Point(-2,1),
            new Point(-2,0),
            new Point(-2,-1),
            new Point(-2,-2),
            new Point(-1,-2)};

        Point[] ray_spots = new Point[]{
            new Point(0,0),
            new Point(1,0),
            new Point(0,1),
            new Point(1,1) };

        /// <summary>
        /// The light's ring cells around the current step; current switches from prev to next once
        /// position_lerp reaches 0.5, and Point.Zero in next marks a finished step.
        /// </summary>
        Point spot_position_next;
        Point spot_position_current;
        Point spot_position_prev;

        DrawData spotlight_red;
        DrawData spotlight_bot;
        DrawData spot_torch;

        /// <summary>
        /// Ring index of the step's target cell, kept within 0..11 by the modulo after each
        /// increment.
        /// </summary>
        int position_circle_index;

        /// <summary>
        /// Set by update when the player is within 200 units of the piece; draw then shows the red
        /// light.
        /// </summary>
        bool player_near;

        Cue cue_hum = null;
        
        public Spot(Point position, Dungeon dungeon, int id, int floor)
            : base(true, true, 1.0f, true, position, dungeon, id, floor, 15)
        {
            board_piece_type = type_spot;

            // Grid cells are 60 world units wide, so cell (3,4) sits at (180,240).
            world_position.X = position.X * 60;
            world_position.Y = position.Y * 60;

            //Spot light
            moving = true;
            position_circle_index = 0;
            // Counted in ring steps per second, since updateMoving adds elapsed seconds times
            // speed to position_lerp.
            speed = 2;
            spot_position_current = position;
            spot_position_current.X += position_circle[position_circle_index].X;
            spot_position_current.Y += position_circle[position_circle_index].Y;

            draw_normal = new DrawData();
            draw_normal.sprite = SpriteHolder.MonSpotLight(DIRECTION.UP).copySprite();
            draw_normal.sprite.startSprite();
            draw_data = draw_normal;

            draw_death = new DrawData();
            draw_death.sprite = SpriteHolder.monster_death.copySprite();

            spotlight_red = new DrawData();
            spotlight_red.sprite = SpriteHolder.monster_spot_light_red.copySprite();

            spotlight_bot = new DrawData();
            spotlight_bot.sprite = SpriteHolder.monster_spot_light_bottom.copySprite();

            torch = new DrawData();
            torch.sprite = SpriteHolder.torch.copySprite();
            torch.sprite.color.R = 0;
            torch.sprite.color.B = 255;
            torch.sprite.color.G = 255;
            torch.sprite.Scale = 0.7f;

            spot_torch = new DrawData();
            spot_torch.sprite = SpriteHolder.torch.copySprite();
            spot_torch.sprite.color.B = 180;
            spot_torch.sprite.Scale = 0.13892f;

            kill_zone_origin.X = 60;
            kill_zone_origin.Y = 60;

            // Seeds prev and next from index 0, leaving the index at 1; updateAfterMove does not
            // read the GameTime it is given.
            updateAfterMove(new GameTime());
        }

        /// <summary>
        /// The gameover flag is not used here; AsAuthored stops the hum the way the cue itself
        /// defines.
        /// </summary>
        public override void stopSound(bool gameover)
        {
            if(cue_hum != null && cue_hum.IsPlaying)
            {
                cue_hum.Stop(AudioStopOptions.AsAuthored);
            }
        }

        public override void setupAmbientCues()
        {
            if (!isAlive)
            {
                return;
            }

            // The emitter sits at the piece with height 2, and Apply3D runs before Play so the hum
            // starts already placed relative to the player's listener.
            emitter.Position = new Vector3(world_position, 2.0f);

            cue_hum = Game1.music_player.getSound(cue_hum_name);

            cue_hum.Apply3D(dungeon.player.listener, emitter);

            cue_hum.Play();
        }

        public override void onRoomEnter(Room room)
        {
            if (!isAlive)
            {
                return;
            }

            moving = true;
            // Restarts the sweep from the last ring cell toward the first: with the piece at
            // (5,5), prev is (4,3), the index wraps to 0 and next is (5,3).
            position_circle_index = 11;
            spot_position_prev = position_circle[position_circle_index];
            spot_position_prev.X += position_current.X;
            spot_position_prev.Y += position_current.Y;
            position_circle_index++;
            position_circle_index %= position_circle.Length;
            spot_position_next = position_current;
            spot_position_next.X += position_circle[position_circle_index].X;
            spot_position_next.Y += position_circle[position_circle_index].Y;

            draw_data = draw_normal;
            if (draw_normal.sprite != null)
            {
                draw_normal.sprite.startSprite();
            }
            // Undoes the torch and red-light changes that updateDying makes.
            torch.sprite.color.R = 0;
            torch.sprite.color.B = 255;
            torch.sprite.color.G = 255;
            torch.sprite.Scale = 0.7f;
            spotlight_red.sprite.Scale = 1.0f;
            spotlight_red.sprite.color = Color.White;

            base.onRoomEnter(room);
        }

        public override void update(GameTime game_time)
        {
            if (cue_hum != null && cue_hum.IsPlaying)
            {
                cue_hum.Apply3D(dungeon.player.listener, emitter);
            }

            // Re-marks the piece's cell as a wall every frame while it updates; onDeath clears it.
            dungeon.floors[floor].walls[position_current.X, position_current.Y] = true;

            // Adding 30, half a 60-unit cell, moves the kill zone to the light's cell centre.
            kill_zone_center = convertGametoWorld(spot_position_prev, spot_position_current, spot_position_next, position_lerp);
            
            kill_zone_center.X += 30;
            kill_zone_center.Y += 30;

            // The outer test around the piece sets nearness and speed; only inside it can the
            // 70-unit test around the light kill the player.
            if (InKillZoneCircle(ref world_position, 200.0f, ref dungeon.player.position_current_vect))
            {
                player_near = true;
                // At difficultyValue 0.5 this gives 3.25 steps per second, a full ring in about
                // 3.7 s, against 8 s at the idle 1.5.
                speed = 2.25f + dungeon.player.difficultyValue * 2.0f;
                if (InKillZoneCircle(ref kill_zone_center, 70.0f, ref dungeon.player.position_current_vect))
                {
                    dungeon.player.onDeath(Player.death_by_spotlight);
                }

                
            }
            else
            {
                speed = 1.5f;
                player_near = false;
            }

            Camera.current_room.tremor_value++;

            updateMoving(game_time);
        }

        private void updateMoving(GameTime game_time)
        {
            if (spot_position_next != Point.Zero)
            {
                moving = true;

                position_lerp += (float)game_time.ElapsedGameTime.TotalSeconds * speed;
                // The light's logical cell jumps to next halfway through a step, while drawing
                // still interpolates with position_lerp.
                if (position_lerp >= 0.5f)
                {
                    spot_position_current = spot_position_next;
                }
                else
                {
                    spot_position_current = spot_position_prev;
                }
                if (position_lerp >= 1.0f)
                {
                    spot_position_next = Point.Zero;
                    spot_position_prev = Point.Zero;
                    // Subtracting 1 keeps any overshoot, so 1.04 carries 0.04 into the next step.
                    position_lerp--;
                    updateAfterMove(game_time);
                }
            }
        }

        private void updateAfterMove(GameTime game_time)
        {
            // With the piece at (5,5) and index 0: prev becomes (5,3), the index becomes 1 and
            // next becomes (6,3).
            spot_position_prev = position_circle[position_circle_index];
            spot_position_prev.X += position_current.X;
            spot_position_prev.Y += position_current.Y;
            position_circle_index++;
            position_circle_index %= position_circle.Length;
            spot_position_next = position_current;
            spot_position_next.X += position_circle[position_circle_index].X;
            spot_position_next.Y += position_circle[position_circle_index].Y;
        }

        public override void onDeath(int death_type)
        {
            if (!isAlive)
            {
                return;
            }

            // An unfrozen spotlight only plays the Invincible sound and stays alive.
            if (!isFrozen)
            {
                Game1.music_player.playSound("Invincible");
                return;
            }

            Camera.current_room.tremor_value += 10;

            // Frees the cell that update kept marking as a wall.
            dungeon.floors[floor].walls[position_current.X, position_current.Y] = false;

            draw_data = draw_frozen_death;
            draw_data.sprite.startSprite();

            dungeon.player.total_killed_spotlight++;

            spot_torch.sprite.color.B = 0;
            spot_torch.sprite.Scale = 0.0f;

            base.onDeath(death_type);
        }

        public override bool updateDying(GameTime game_time)
        {
            // Scale drops one unit per second, and each channel is multiplied by the new scale
            // every frame, so colour fades faster than size: from scale 1 and alpha 255, a 0.016 s
            // frame gives scale 0.984 and alpha 250.
            spotlight_red.sprite.Scale = MathHelper.Clamp(spotlight_red.sprite.Scale - (float)game_time.ElapsedGameTime.TotalSeconds, 0, 10);
            spotlight_red.sprite.color.A = (byte)MathHelper.Clamp(spotlight_red.sprite.Scale * spotlight_red.sprite.color.A, 0, 255);
            spotlight_red.sprite.color.B = (byte)MathHelper.Clamp(spotlight_red.sprite.Scale * spotlight_red.sprite.color.B, 0, 255);
            spotlight_red.sprite.color.R = (byte)MathHelper.Clamp(spotlight_red.sprite.Scale * spotlight_red.sprite.color.R, 0, 255);
            spotlight_red.sprite.color.G = (byte)MathHelper.Clamp(spotlight_red.sprite.Scale * spotlight_red.sprite.color.G, 0, 255);

            if (cue_hum != null && cue_hum.IsPlaying)
            {
                cue_hum.Apply3D(dungeon.player.listener, emitter);
            }

            // The torch's blue follows the red light's scale, 100 at scale 1 down to 0.
            torch.sprite.color.B = (byte)MathHelper.Clamp(spotlight_red.sprite.Scale * 100, 0, 255);
            torch.sprite.Scale = 0.5f;

            // Dying ends when the frozen-death sprite started in onDeath stops running; the hum is
            // stopped and true is returned.
            if (!draw_data.sprite.running)
            {
                stopSound(false);
                bp_state = BP_STATE.DEAD;
                return true;
            }

            return false;
        }

        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            Point screen_position = default(Point);

            spotlight_bot.draw_position = Camera.DrawPosition(spot_position_prev, spot_position_current, spot_position_next, position_lerp);
            spotlight_bot.draw_position.X += 30;
            spotlight_bot.draw_position.Y += 30;
            spotlight_bot.sprite.rotation += (float)game_time.ElapsedGameTime.TotalSeconds;

            screen_position.X = (int)spotlight_bot.draw_position.X;
            screen_position.Y = (int)spotlight_bot.draw_position.Y;
            // The light and its torch are queued only when the light's centre lies inside the
            // camera box.
            if (Camera.camera_box.Contains(screen_position))
            {
                if (player_near)
                {
                    // The red sprite copies the bottom sprite's position, rotation, scale and
                    // colour so it matches it exactly.
                    spotlight_red.draw_position = spotlight_bot.draw_position;
                    spotlight_red.sprite.rotation = spotlight_bot.sprite.rotation;
                    spotlight_red.sprite.Scale = spotlight_bot.sprite.Scale;
                    spotlight_red.sprite.color = spotlight_bot.sprite.color;
                    layer.Add(spotlight_red);
                }
                else
                {
                    layer.Add(spotlight_bot);
                }

                torch.draw_position = spotlight_bot.draw_position;
                dungeon.layer_torch.Add(torch);
            }

            draw_data.sprite.update(game_time);
            // The body never moves, so it is drawn at its own cell with interpolation 0; its small
            // torch sits 28 pixels higher.
            draw_data.draw_position = Camera.DrawPosition(position_prev, position_current, position_next, 0.0f);
            screen_position.X = (int)draw_data.draw_position.X;
            screen_position.Y = (int)draw_data.draw_position.Y;


            //The top
            if (Camera.camera_box.Contains(screen_position))
            {
                spot_torch.draw_position = draw_data.draw_position;
                spot_torch.draw_position.Y -= 28;
                dungeon.layer_torch.Add(spot_torch);

                layer.Add(draw_data);
            }
        }

        public override void drawDying(List<DrawData> layer, GameTime game_time)
        {
            // Dying reuses normal drawing, so the fading red light and the death sprite both
            // appear.
            draw(layer, game_time);
        }

        public override void drawFrozen(List<DrawData> layer, GameTime game_time)
        {
            draw_frozen_bot.sprite.update(game_time);
            draw_frozen_bot.draw_position = Camera.worldToScreenPosition(world_position);
            
            layer.Add(draw_frozen_bot);

            draw_frozen_top.sprite.update(game_time);
            draw_frozen_top.draw_position = draw_frozen_bot.draw_position;

            layer.Add(draw_frozen_top);

            draw_data.draw_position = Camera.DrawPosition(position_prev, position_current, position_next, 0.0f);
            draw_data.draw_position.Y -= 0.1f;

            layer.Add(draw_data);
        }
    }
}
