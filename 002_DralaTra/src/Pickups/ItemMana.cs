/*
 * A mana pickup: when the player steps on it, it is collected once, grants 2 mana and mana powers,
 * plays its pickup sound and offers the linked note if that note is not unlocked yet.
 */
using System.Collections.Generic;
using DorlaLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DralaTra.BoardPieces;
namespace DralaTra.Pickups
{
    public class ItemMana : Pickup
    {
        public ItemMana(Dungeon dungeon, Point position, int id, int floor)
            : base(dungeon, position, id, floor)
        {
            type = type_mana;
            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.item_mana.copySprite();
            draw_pickup.sprite.startSprite(0);

            note_unlocked.X = 2;

            notification.color = Color.Blue;
            notification.text = "+2";

            cue_name = "ShardPickup";
        }

        public override bool update(GameTime game_time)
        {
            draw_pickup.sprite.update(game_time);
            if (!collected)
            {
                if (playerOnTop())
                {
                    hasBeenCollected(game_time);
                    // The note is looked up by this pickup's type minus 100 and is only handed to
                    // setNote when its index is not already set in notes_unlocked.
                    BaseNote note = dungeon.findNote(Point.Zero, type - 100);
                    if (!dungeon.notes_unlocked[note.note_index])
                    {
                        dungeon.setNote = note;
                    }
                    playSound();
                    Player player = dungeon.player;
                    player.addMana(2);
                    player.has_mana_powers = true;
                    // True only on the update that collects the pickup; later updates return
                    // false.
                    return true;
                }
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
