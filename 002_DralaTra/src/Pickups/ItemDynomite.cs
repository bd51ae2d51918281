/*
 * Handles a dynamite pickup. On the first update where the player stands on it, it marks itself
 * collected and offers the linked note if that note is still locked. It then shows how many sticks
 * fit, plays a sound and grants four dynamite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using DralaTra.BoardPieces;
using System.Collections.Generic;

namespace DralaTra.Pickups
{
    class ItemDynomite : Pickup
    {
        public ItemDynomite(Dungeon dungeon, Point position, int id, int floor) :
            base(dungeon, position, id, floor)
        {
            type = 1;
            item_value = 200;
            draw_pickup = new DrawData();
			draw_pickup.sprite = SpriteHolder.item_dynomite;
            note_unlocked.X = 5;
			notification.color = Color.Red;
		}

        public override bool update(GameTime game_time)
        {
            if (!collected && playerOnTop())
            {
                hasBeenCollected(game_time);

                // The note is looked up by the pickup type minus 100, here -99.
                BaseNote note = dungeon.findNote(Point.Zero, type - 100);
                if (!dungeon.notes_unlocked[note.note_index])
                    dungeon.setNote = note;

                Player p = dungeon.player;
				p.collected_dynamite = true;
				// Computed before addDynamite, so it shows the free room below maxDynamite capped
				// at 4: with a maximum of 10 and 8 held it reads +2.
				notification.text = "+" + MathHelper.Clamp(p.maxDynamite - p.getDynamiteCount, 0, 4f);
				Game1.music_player.playSound("DynaGrab");
				p.addDynamite(4);
                return true;
            }
            return false;
        }
        public override void draw(List<DrawData> layer)
        {
            draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0);
            layer.Add(draw_pickup);        
        }


        
    }
}
