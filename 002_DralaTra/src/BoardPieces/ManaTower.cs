using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using DralaTra.Traps;
using DorlaLin.Graphics;

namespace DralaTra.BoardPieces
{
    class ManaTower : BoardPiece
    {
        private int level;
        private double time_passed_max = 5;
        private double time_passed_near = 0;
        private float range = 100;
        private bool near;
        private Notification addmana;

        public ManaTower(Dungeon dungeon, Point position, int id, int level)
            : base(true, false, 1, true, position, dungeon, id, level, 0)
        {
            this.level = level;
            
            draw_normal = new DrawData();
            draw_normal.sprite = SpriteHolder.mana_tower;

            draw_data = draw_normal;

            torch = new DrawData();
            torch.sprite = SpriteHolder.floor_wall_torch.copySprite();
            torch.sprite.color = new Color(0f, 0.5f,0.5f,0.5f);
            torch.sprite.Scale = 1.25f;

            board_piece_type = type_mana_tower;

            time_passed_near = 0;

            world_position = new Vector2();
            // Tile position times 60 gives the point that the 100-unit range is measured from.
            world_position.X = position.X * 60;
            world_position.Y = position.Y * 60;

            addmana = new Notification();
            addmana.color = Color.White;
            addmana.text = "+1 mana";
        }
        public override void update(GameTime game_time)
        {
            if (dungeon.player.has_mana_powers)
            {
                // near is refreshed only while the player has mana powers; otherwise it keeps its
                // last value.
                near = InKillZoneCircle(ref world_position, range, ref dungeon.player.position_current_vect);
            }

            if (near)
            {
                time_passed_near += game_time.ElapsedGameTime.TotalSeconds;
                // Each update while near, the player gets a negative rate equal to the elapsed
                // seconds.
                dungeon.player.addManaRate(-game_time.ElapsedGameTime.TotalSeconds);
            }
            else
            {
                // Time near drops to 0 as soon as the player leaves range.
                time_passed_near = 0;
            }
        }
        /// <summary>
        /// Empty, so this path never kills the tower or changes its state.
        /// </summary>
        public override void onDeath(int death_type)
        { }
        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            draw_data.sprite.update(game_time);
            draw_data.draw_position = Camera.DrawPosition(position_prev, position_current, position_next, position_lerp);
            torch.draw_position = draw_data.draw_position;

            Point p = new Point();
            p.X = (int)draw_data.draw_position.X;
            p.Y = (int)draw_data.draw_position.Y;
            if (Camera.camera_box.Contains(p))
            {
                layer.Add(draw_data);
            }

            // The torch is queued every frame, even when the tower is off-screen.
            dungeon.layer_torch.Add(torch);
        }
    }
}
