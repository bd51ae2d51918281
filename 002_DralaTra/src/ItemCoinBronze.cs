/*
 * Bronze coin pickup worth 10 gold. Each update advances its animation. On the first frame the
 * player stands on it, it marks itself collected, may assign a note, plays the "Coin" cue and adds
 * to the player's gold and bronze coin count.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DralaTra.BoardPieces;

namespace DralaTra
{
    class ItemCoinBronze : Pickup
    {
        public ItemCoinBronze(Dungeon dungeon, Point position, int id, int floor)
            : base(dungeon, position, id, floor)
        {
            type = 19;
            item_value = 10;
            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.item_coin_bronze.copySprite();
            draw_pickup.sprite.startSprite(0);
            notification.text = "+" + item_value;
            cue_name = "Coin";
        }

        public override bool update(GameTime game_time)
        {
            draw_pickup.sprite.update(game_time);
            if (!collected && playerOnTop())
            {
                hasBeenCollected(game_time);
                // The note is looked up with Point.Zero and -89. findNote must return a note here,
                // since its note_index is read, and it goes to dungeon.setNote only while its
                // notes_unlocked entry is false.
                BaseNote bro = dungeon.findNote(Point.Zero, -89);
                if (!dungeon.notes_unlocked[bro.note_index])
                    dungeon.setNote = bro;
                playSound();
                Player player = dungeon.player;
                player.total_collected_bronze_coins++;
                player.addGold(item_value);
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
