/*
 * Implements a green token pickup that animates in place. The first time the player stands on it,
 * it is marked collected, the player's green-token flag is set and its value of 400 gold is added.
 */
using Microsoft.Xna.Framework;
using DralaTra.BoardPieces;
using DralaTra.Pickups;
using System.Collections.Generic;

namespace DralaTra.Pickups
{
    class ItemTokenGreen : Pickup
    {
        public ItemTokenGreen(Dungeon dungeon, Point position, int id, int floor) : base(dungeon, position, id, floor)
        {
            this.type = 102;
            item_value = 400;

            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.item_token_green.copySprite();
            draw_pickup.sprite.startSprite();
        }

        public override bool update(GameTime game_time)
        {
            draw_pickup.sprite.update(game_time);
            // Collection happens once, and update returns true only on that frame.
            if (!collected && playerOnTop())
            {
                hasBeenCollected(game_time);
                Player player = dungeon.player;
                player.collected_token_green = true;
                player.addGold(item_value);
                dungeon.getCurrentFloor();
                return true;
            }
            return false;
        }



        public override void draw(List<DrawData> layer)
        {
            // Drawn at its fixed tile with no interpolation.
            draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0.0f);
            layer.Add(draw_pickup);
        }
    }
}
