/*
 * A silver coin pickup worth 50 gold. Each update advances its animation. The first time the
 * player stands on it, it is marked collected and plays its sound, a still-locked note is queued,
 * and the player's silver coin count and gold go up.
 */
using System.Collections.Generic;
using DralaTra.BoardPieces;
using DorlaLin;
using Microsoft.Xna.Framework;

namespace DralaTra
{
    class ItemCoinSilver : Pickup
    {
        public ItemCoinSilver(Dungeon dungeon, Point position, int id, int floor)
            : base(dungeon, position, id, floor)
        {

            type = type_coin_silver;
            item_value = 50;

            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.item_coin_silver.copySprite();
            draw_pickup.sprite.startSprite(0);

            note_unlocked.X = 2;

            notification.text = "+" + item_value;
            cue_name = "Coin";

        }


        public override bool update(GameTime game_time)
        {
            draw_pickup.sprite.update(game_time);
            if (!collected)
            {
                if (playerOnTop())
                {
                    hasBeenCollected(game_time);
                    playSound();

                    // The note found with these fixed arguments becomes dungeon.setNote only while
                    // it is still locked.
                    BaseNote noteys = dungeon.findNote(Point.Zero, -89);

                    if (!dungeon.notes_unlocked[noteys.note_index])
                    {
                        dungeon.setNote = noteys;
                    }

                    Player player = dungeon.player;
                    player.total_collected_silver_coins++;
                    player.addGold(item_value);
                    // Returns true only on the frame of collection; afterwards collected keeps
                    // update returning false.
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
