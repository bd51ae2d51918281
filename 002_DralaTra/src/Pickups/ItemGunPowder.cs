/*
 * An animated gunpowder pickup that, once the player steps on it, marks itself collected, gives
 * the player gunpowder and starts the player's gunpowder timer at 120.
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
    public class ItemGunPowder : Pickup
    {
        public const float gunpowder_time = 120;

        public ItemGunPowder(Dungeon dungeon, Point position, int id, int floor)
            :base(dungeon, position, id, floor)
        {
            type = type_gun_powder;
            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.item_gun_powder;
        }

        public override bool update(GameTime game_time)
        {
            // The sprite animates on every update, collected or not.
            this.draw_pickup.sprite.update(game_time);
            // Collection is skipped once collected is set.
            if (!collected && playerOnTop())
            {
                hasBeenCollected(game_time);
                this.dungeon.player.HAS_GUNPOWDER = true;
                // Each pickup sets the timer to the full 120 rather than adding to what remains.
                this.dungeon.player.gunpowder_timer = ItemGunPowder.gunpowder_time;
                return true;
            }
            return false;
        }

        public override void draw(List<DrawData> layer)
        {
            draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0.0f);
            layer.Add(draw_pickup);
        }
    }
}
