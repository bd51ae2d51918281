/*
 * A chalk pickup worth 50 that, while the player stands on it, reports its note_unlocked value,
 * with X set to 4, to the dungeon and adds ten chalk uses.
 */
#region using

using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion

namespace DralaTra.Pickups
{
    class ItemChalk : Pickup
    {
        public ItemChalk(Dungeon dungeon, Point position, int id, int floor)
            : base(dungeon, position, id, floor)
        {
            type = type_chalk;
            item_value = 50;
            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.item_chalk;

            note_unlocked.X = 4;
        }

        public override bool update(GameTime game_time)
        {
            // Returns true on any frame the player is on top, after recording the note and adding
            // 10 chalk uses.
            if (playerOnTop())
            {
                dungeon.findNote(note_unlocked, -1);
                dungeon.player.chalk_uses += 10;
                return true;
            }
            return false;
        }

        public override void draw(List<DrawData> layer)
        {
            // The draw position is recomputed each frame from the grid position through Camera.
            draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0.0f);
            layer.Add(draw_pickup);
        }

    }
}
