/*
 * Blue floor switch that is pressed when the player steps on it: it plays the down cue and sets
 * the switch_blue_down flag of the dungeon's current floor, and every update redraws its sprite
 * from its own floor's flag.
 */
using System.Collections.Generic;
using DorlaLin;
using Microsoft.Xna.Framework;

namespace DralaTra.Pickups
{
    class ItemSwitchBlue:Pickup
    {
        const string cue_name_down = "SwitchDown";
        const string cue_name_up = "SwitchUp";

        public ItemSwitchBlue(Dungeon dungeon, Point position, int id, int floor)
            : base(dungeon, position, id, floor)
        {
            type = Pickup.type_switch_blue;
            item_value = 0;
            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.ItemSwitchBlue(dungeon.floors[floor].switch_blue_down);
        }

        public override bool update(GameTime game_time)
        {
            // This fires only while the flag is false, so the cue plays once and does not repeat
            // until the flag is cleared elsewhere.
            if (!dungeon.floors[dungeon.current_floor].switch_blue_down) { if (this.playerOnTop()) {
                    Game1.music_player.playSound(cue_name_down);
                    dungeon.floors[dungeon.current_floor].switch_blue_down = true; } }

            draw_pickup.sprite = SpriteHolder.ItemSwitchBlue(dungeon.floors[floor].switch_blue_down);

            return false;
        }

        public override void draw(List<DrawData> layer)
        {
            this.draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, this.position, Point.Zero, 0);
            layer.Add(this.draw_pickup);
        }


    }
}
