/*
 * Gold coin pickup worth 100 gold. While uncollected it animates and waits for the player to stand
 * on it, and on that frame it unlocks a note if needed, plays its cue and credits the player.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DralaTra {
    /// <summary>
    /// Coin type pickup
    /// </summary>
    class ItemCoin : Pickup {

        public ItemCoin(Dungeon dungeon, Point position, int id, int floor)
            : base(dungeon, position, id, floor) {
            type = type_coin;
            item_value = 100;
            draw_pickup = new DrawData();
            draw_pickup.sprite = DralaTra.SpriteHolder.item_coin_gold.copySprite();
            draw_pickup.sprite.startSprite(0);
            note_unlocked.X = (int)NOTE_OBJ.COIN_GOLD_0;
            // With the value above this shows "+100".
            notification.text = "+" + item_value;
            this.cue_name = "Coin";
        }

        /// <summary>
        /// The sprite animates every frame whether or not the coin is collected. The method returns
        /// true only on the frame of collection, and the !collected test keeps the coin from paying
        /// twice.
        /// </summary>
        public override bool update(GameTime game_time) {
            draw_pickup.sprite.update(game_time);
            if (!collected && playerOnTop()) {
                hasBeenCollected(game_time);
                BaseNote n = dungeon.findNote(Point.Zero, -89);
                // The note is assigned only while its index is not yet unlocked.
                if (!dungeon.notes_unlocked[n.note_index]) dungeon.setNote = n;
                playSound();
                BoardPieces.Player p = dungeon.player;
                p.total_collected_gold_coins++;
                p.addGold(item_value);
                return true;
            }
            return false;
        }

        public override void draw(List<DrawData> layer) {
            // The screen position is recomputed on every draw from the tile position, so the coin
            // follows camera movement.
            draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0f);
            layer.Add(draw_pickup);
        }
    }
}
