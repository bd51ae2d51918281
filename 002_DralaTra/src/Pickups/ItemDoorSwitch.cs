/*
 * A floor switch that the player presses by standing on it. A buried switch shows a crack and
 * ignores the player in update. An unburied one either acts as a button, down only while touched,
 * or latches down once touched until isDown is set false or resetPickup runs; the boss fight
 * clears isDown on its switches. A sound plays on each change, and the sprite follows is_down.
 */
using System.Collections.Generic;
using DralaTra.BoardPieces;
using DorlaLin;
using Microsoft.Xna.Framework;

namespace DralaTra.Pickups
{
    public class ItemDoorSwitch : Pickup
    {
        //sound data
        private const string cue_name_down = "SwitchDown";
        private const string cue_name_up = "SwitchUp";

        //item data
        //switch info
        private bool is_down;
        private bool is_button;

        //graphics
        private Sprite button_down;
        private Sprite button_up;
        private Sprite crack;

        public bool isDown { get { return is_down; } set { is_down = value; } }

        public ItemDoorSwitch(Dungeon dungeon, Point position, int id, bool acts_as_button, bool is_buried, DUNGEON_TYPE type, int floor)
            : base(dungeon, position, id, floor)
        {

            is_down = false;
            is_button = acts_as_button;
            was_buried = is_buried;
            this.is_buried = is_buried;

            this.type = type_button_switch;

            draw_pickup = new DrawData();
            button_down = SpriteHolder.itemSwicthDown(type);
            button_up = SpriteHolder.itemSwicthUp(type);
            crack = SpriteHolder.itemSwicthCrack(type);

            if (is_buried)
            {
                draw_pickup.sprite = crack;
            }
            else
            {
                draw_pickup.sprite = button_up;
            }
        }

        public override bool update(GameTime game_time)
        {
            // update returns false on every path.
            if (is_buried)
            {
                return false;
            }

            // Comparing against the state before this frame plays each sound once per change
            // rather than on every frame.
            bool were_down = is_down;
            bool touching = playerOnTop();

            if (is_button)
            {
                is_down = touching;
            }
            else
            {
                if (touching)
                {
                    is_down = true;
                }
            }

            if (were_down != is_down)
            {
                if (is_down)
                {
                    Game1.music_player.playSound(cue_name_down);
                }
                else
                {
                    Game1.music_player.playSound(cue_name_up);
                }
            }

            // The sprite is set every frame, so a change to isDown made from outside shows on the
            // next update.
            if (is_down)
            {
                draw_pickup.sprite = button_down;
            }
            else
            {
                draw_pickup.sprite = button_up;
            }

            return false;
        }

        public override void resetPickup(bool gameover)
        {
            is_down = false;
            base.resetPickup(gameover);
        }

        public override void draw(List<DrawData> layer)
        {
            draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0);
            layer.Add(draw_pickup);
        }

    }
}
