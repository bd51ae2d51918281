/*
 * Gold token pickup of type 104 and value 600 whose sprite animates on every update. When the
 * player first stands on it, it is marked collected and the player's collected_token_gold flag is
 * set, which SpriteHolder.update reads to fade the gold switch overlay.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DralaTra.BoardPieces;

namespace DralaTra.Pickups
{
    class ItemTokenGold : Pickup
    {
        public ItemTokenGold(Dungeon dungeon, Point position, int id, int floor)
            : base(dungeon, position, id, floor)
        {
            type = 104;
            item_value = 600;
            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.item_token_gold;
            draw_pickup.sprite.startSprite();
        }

        public override bool update(GameTime game_time)
        {
            // The animation advances on every update, whether or not the token is collected.
            draw_pickup.sprite.update(game_time);
            if (!collected && playerOnTop())
            {
                hasBeenCollected(game_time);

                Player player = dungeon.player;
                player.collected_token_gold = true;
                Floor floor = dungeon.getCurrentFloor();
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
