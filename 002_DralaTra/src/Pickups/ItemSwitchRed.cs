/*
 * A floor switch that works only one way. While its floor's switch_blue_down flag is true, the
 * player standing on it turns the flag false with a sound. Its sprite is chosen from that flag
 * every frame.
 */
using System.Collections.Generic;
using DorlaLin.Graphics;
using DorlaLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace DralaTra.Pickups
{
    class ItemSwitchRed : Pickup
    {
        private const string cue_name_down = "SwitchDown";
        private const string cue_name_up = "SwitchUp";
        public ItemSwitchRed(Dungeon dungeon, Point position, int id, int floor)
            : base(dungeon, position, id, floor)
        {
            this.type = type_switch_red;
            this.item_value = 0;
            draw_pickup = new DrawData();
            // The initial sprite reflects the flag of the floor this switch was placed on.
            draw_pickup.sprite = SpriteHolder.ItemSwitchRed(dungeon.floors[floor].switch_blue_down);
        }

        public override bool update(GameTime game_time)
        {
            // Can only turn on the switch, and its a one way switch that can only be turned off via code
            if (dungeon.floors[dungeon.current_floor].switch_blue_down)
            {
                if (playerOnTop())
                {
                    Game1.music_player.playSound(cue_name_down);
                    dungeon.floors[dungeon.current_floor].switch_blue_down = false;
                }
            }

            // Reads the flag of this switch's own floor, whereas the check above uses the
            // dungeon's current floor.
            draw_pickup.sprite = SpriteHolder.ItemSwitchRed(dungeon.floors[floor].switch_blue_down);

            // Never reports completion, so the switch stays in play.
            return false;
        }

        public override void draw(List<DrawData> layer)
        {
            draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0);

            layer.Add(draw_pickup);
        }
    }
}
