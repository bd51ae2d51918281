/*
 * Gas mask pickup of type 101 and value 0. While it is uncollected, update checks whether the
 * player stands on it; if so it marks it collected, passes note_unlocked (X set to 7) to findNote,
 * sets the player's collected_gas_mask flag and returns true. draw adds its sprite to the layer at
 * the camera position of its cell.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace DralaTra.Pickups
{
    class ItemGasMask : Pickup
    {
        public ItemGasMask(Dungeon dungeon, Point position, int id, int floor) : base(dungeon, position, id, floor)
        {
            type = 101;
            item_value = 0;
            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.item_gasmask;
            note_unlocked.X = 7;
        }
        public override bool update(GameTime game_time)
        {
            if (!collected)
            {
                if (playerOnTop())
                {
                    hasBeenCollected(game_time);
                    dungeon.findNote(note_unlocked);
                    dungeon.player.collected_gas_mask = true;
                    return true;
                }
            }
            return false;
        }
        public override void draw(System.Collections.Generic.List<DrawData> layer)
        {
            draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0);
            layer.Add(draw_pickup);
        }
    }
}
