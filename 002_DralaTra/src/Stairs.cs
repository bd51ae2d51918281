/*
 * A staircase tile going up or down. It draws its step sprite on the dungeon's floor layer and the
 * shared top sprite on the gas layer at the same spot.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using DorlaLin.Graphics;

namespace DralaTra
{
    public class Stairs : BoardPiece
    {
        public bool going_up;

        public Stairs(Dungeon dungeon, Point position, int id, int floor, bool going_up)
            : base(false, false, 1.0f, false, position, dungeon, id,floor, 0)
        {
            // Sets the board piece type code to 25 for stairs.
            this.board_piece_type = 25;

            this.going_up = going_up;
            this.draw_normal = new DrawData();
            this.draw_data = new DrawData();
            this.draw_data.sprite = SpriteHolder.floor_stairs_top;
            if (going_up)
                this.draw_normal.sprite = SpriteHolder.floor_stairs_up;
            else
                this.draw_normal.sprite = SpriteHolder.floor_stairs_down;
        }

        /// <summary>
        /// The layer argument is ignored: both sprites go straight into the dungeon's own layers,
        /// and position_current decides where they are drawn.
        /// </summary>
        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            this.draw_normal.draw_position = Camera.DrawPosition(Point.Zero, this.position_current, Point.Zero, 0);
            dungeon.layer_floor.Add(draw_normal);
            // The top sprite copies the step's position, so the two parts always line up.
            draw_data.draw_position = draw_normal.draw_position;
            dungeon.layer_gas.Add(draw_data);
        }




    }
}
