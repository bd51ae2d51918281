/*
 * Extra-life pickup. On the first update with the player on top, it marks itself collected, may
 * assign a note, adds one to lives_left and plays the "OneUp" cue.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DorlaLin;
using Microsoft.Xna.Framework.Graphics;
using DorlaLin.Graphics;
using DorlaLin.ControlManager;
using DralaTra.BoardPieces;

namespace DralaTra.Pickups
{
    public class ItemExtraLife : Pickup
    {

        public ItemExtraLife(Dungeon dungeon, Point position, int id, int floor)
            : base(dungeon, position, id, floor)
        {
            draw_pickup = new DrawData();
            // The holder's sprite is assigned directly, without copySprite or startSprite, unlike
            // the bronze coin.
            draw_pickup.sprite = SpriteHolder.item_extra_life;
            notification.text = "+1";
            notification.color = Color.White;
            cue_name = "OneUp";

            type = 6;
        }

        public override bool update(GameTime game_time)
        {
            if (!collected && playerOnTop())
            {
                hasBeenCollected(game_time);
                Player player = dungeon.player;
                // The floor argument is type - 100, here 6 - 100 = -94. The found note must exist,
                // and it is assigned only while still locked.
                BaseNote bro = dungeon.findNote(Point.Zero, type - 100);
                if (!dungeon.notes_unlocked[bro.note_index])
                    dungeon.setNote = bro;
                player.lives_left++;
                playSound();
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
