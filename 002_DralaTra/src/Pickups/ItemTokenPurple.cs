/*
 * Purple token lying on the floor: it animates on every update and, the first time the player
 * stands on its tile, marks itself collected, sets the player's purple token flag and pays 200
 * gold.
 */
using System.Collections.Generic;
using DorlaLin;
using Microsoft.Xna.Framework;
using DralaTra.BoardPieces;

namespace DralaTra.Pickups
{
    class ItemTokenPurple : Pickup
    {
        public ItemTokenPurple(Dungeon dungeon, Point position, int id, int floor)
            : base(dungeon,position,id,floor)
        {
            this.type = Pickup.type_token_purple;
            this.item_value = 200;
            draw_pickup = new DrawData();
            // Works on a sprite returned by copySprite, started at frame 0, which update advances
            // every frame.
            draw_pickup.sprite = SpriteHolder.item_token_purple.copySprite();
            draw_pickup.sprite.startSprite(0);
        }

        public override bool update(GameTime game_time)
        {
            this.draw_pickup.sprite.update(game_time);
            // The collected flag stops repeat payouts until resetPickup clears it; true is
            // returned only on the collecting frame.
            if (collected == false) { if (this.playerOnTop()) { this.hasBeenCollected(game_time);

                    Player p = dungeon.player;
                    p.collected_token_purple = true;
                    p.addGold(this.item_value);
                    dungeon.getCurrentFloor();
                    return true;
                } }
            return false;
        }
        public override void draw(List<DrawData> layer)
        {
            this.draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, this.position, Point.Zero, 0);
            layer.Add(this.draw_pickup);
        }
    }
}
