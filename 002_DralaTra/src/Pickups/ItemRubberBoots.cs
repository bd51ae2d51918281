/*
 * Rubber boots pickup of type 100 and value 0. On the first update with the player standing on it,
 * it is marked collected, a note lookup runs with note_unlocked and floor -1, and the player's
 * collected_rubber_boots flag is set.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DralaTra.BoardPieces;

namespace DralaTra.Pickups
{
    class ItemRubberBoots : Pickup
    {
        public ItemRubberBoots(Dungeon dungeon, Point position, int id, int floor)
            : base(dungeon, position, id, floor)
        {
            type = 100;
            item_value = 0;
            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.item_boots;
            // Only X is set to 8 here; Y is left unchanged.
            note_unlocked.X = 8;
        }

        public override bool update(GameTime game_time)
        {
            if (!collected && playerOnTop())
            {
                hasBeenCollected(game_time);

                Player player = dungeon.player;
                dungeon.findNote(note_unlocked, -1);
                player.collected_rubber_boots = true;
                return true;
            }
            return false;
        }
        public override void draw(List<DrawData> layer)
        {
            draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0f);
            layer.Add(draw_pickup);
        }
    }
}
