/*
 * Runs a floor checkpoint that the player makes current by stepping on it. A static field records
 * which checkpoint is current, and every checkpoint's update reads it to grow or shrink its gem
 * sprite and to switch its torch between the active and inactive looks. Stepping on the tile plays
 * a sound, stores the reload position and switch direction on the player, and makes this
 * checkpoint current. Draw queues the floor tile, the gems and the torch into the dungeon's layers
 * when the tile is on camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra.Pickups
{
    public class ItemCheckPoint : Pickup
    {
        private Microsoft.Xna.Framework.Audio.Cue step_on_sound;
        private Microsoft.Xna.Framework.Audio.AudioEmitter emitter;

        public static string quick_save = null;

        /// <summary>
        /// Shared by all checkpoints; the one it holds is drawn as active, and dispose sets it to
        /// null.
        /// </summary>
        public static ItemCheckPoint current_check_point;
        private DrawData floor_tile;
        public int floor;
        /// <summary>
        /// Edge flag so the step-on logic runs once per arrival, not on every frame the player
        /// stands there.
        /// </summary>
        bool ontop = false;



        DrawData torch = null;

        private Color color_active = new Color(0.0f, 0.25f, .85f, .85f);
        private float scale_active = 1.0f;

        private Color color_inactive = new Color(0f, 0.5f, .9f, .9f);
        private float scale_inactive = 0.4f;
        public ItemCheckPoint(Dungeon dungeon, Point position, int id, int floor) :
            base(dungeon, position, id, floor)
        {
            this.floor = floor;

            type = Pickup.type_check_point;
            item_value = 0;
            ontop = false;

            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.floor_check_point_gems.copySprite();
            // The gems start invisible and fade in only after this checkpoint becomes current.
            draw_pickup.sprite.Scale = 0;
            draw_pickup.sprite.startSprite();

            floor_tile = new DrawData();
            floor_tile.sprite = SpriteHolder.floor_check_point;

            torch = new DrawData();
            torch.sprite = SpriteHolder.torch.copySprite();
            torch.sprite.color = color_inactive;
            torch.sprite.Scale = scale_inactive;

            emitter = new Microsoft.Xna.Framework.Audio.AudioEmitter();
            emitter.Forward = Vector3.Up;
            // The sound source is fixed at the tile's pixel position.
            emitter.Position = new Vector3(position.X * Room.TILE_WIDTH, position.Y * Room.TILE_WIDTH, 0);
        }

        public override void dispose()
        {
            current_check_point = null;
            base.dispose();
        }

        public override bool update(GameTime game_time)
        {
            draw_pickup.sprite.update(game_time);

            if (this == ItemCheckPoint.current_check_point)
            {
                torch.sprite.color = color_active;
                torch.sprite.Scale = scale_active;

                // Scale changes by 1 per second, clamped to 0..1, and every colour channel follows
                // it: scale 0.5 gives 127 (0.5 * 255 truncated), so the gems brighten and fade
                // with their size.
                draw_pickup.sprite.Scale = MathHelper.Clamp(draw_pickup.sprite.Scale + (float)game_time.ElapsedGameTime.TotalSeconds, 0, 1);
                draw_pickup.sprite.color.A = (byte)MathHelper.Clamp(draw_pickup.sprite.Scale * 255, 0, 255);
                draw_pickup.sprite.color.R = (byte)MathHelper.Clamp(draw_pickup.sprite.Scale * 255, 0, 255);
                draw_pickup.sprite.color.G = (byte)MathHelper.Clamp(draw_pickup.sprite.Scale * 255, 0, 255);
                draw_pickup.sprite.color.B = (byte)MathHelper.Clamp(draw_pickup.sprite.Scale * 255, 0, 255);
            }
            else
            {
                torch.sprite.color = color_inactive;
                torch.sprite.Scale = scale_inactive;

                draw_pickup.sprite.Scale = MathHelper.Clamp(draw_pickup.sprite.Scale - (float)game_time.ElapsedGameTime.TotalSeconds, 0, 1);
                draw_pickup.sprite.color.A = (byte)MathHelper.Clamp(draw_pickup.sprite.Scale * 255, 0, 255);
                draw_pickup.sprite.color.R = (byte)MathHelper.Clamp(draw_pickup.sprite.Scale * 255, 0, 255);
                draw_pickup.sprite.color.G = (byte)MathHelper.Clamp(draw_pickup.sprite.Scale * 255, 0, 255);
                draw_pickup.sprite.color.B = (byte)MathHelper.Clamp(draw_pickup.sprite.Scale * 255, 0, 255);


            }

            if (playerOnTop())
            {
                // A cue that is still playing is repositioned on every frame the player stands on
                // the tile.
                if (step_on_sound != null && step_on_sound.IsPlaying)
                    step_on_sound.Apply3D(dungeon.player.listener, emitter);

                if (ontop == false)
                {
                    ontop = true; //just stepped on

               


                    // The sound is skipped only when the player's reload point is already this
                    // tile and the previous cue has not stopped, so re-entering the current
                    // checkpoint mid-sound does not restart it.
                    if (dungeon.player.reload_position != position || step_on_sound == null || step_on_sound.IsStopped)
                    {
                        step_on_sound = Game1.music_player.getSound("CheckPoint");
                        step_on_sound.Apply3D(dungeon.player.listener, emitter);
                        step_on_sound.Play();
                    }

                    ItemCheckPoint.current_check_point = this;
                    // The respawn data comes from this tile and from the floor's switch_blue_down.
                    dungeon.player.reload_position = position;
                    dungeon.player.reload_switch_dir = dungeon.floors[floor].switch_blue_down;
                    

                    
                }
            }
            else
            {
                ontop = false;
            }
            // Always returns false, so the checkpoint never finishes as a collected pickup.
            return false;
        }

        public override void draw(List<DrawData> layer)
        {
           
            
            draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0);
            Point p = new Point();
            p.X = (int)draw_pickup.draw_position.X;
            p.Y = (int)draw_pickup.draw_position.Y;
            // Culls against the camera box using the truncated screen position; on camera, the
            // three sprites go to the dungeon's floor, unit and torch layers.
            if (Camera.camera_box.Contains(p))
            {
                floor_tile.draw_position = draw_pickup.draw_position;
                dungeon.layer_floor.Add(floor_tile);

                dungeon.layer_unit.Add(draw_pickup);


                torch.draw_position = draw_pickup.draw_position;
                dungeon.layer_torch.Add(torch);
            }
        }
    }
}
