/*
 * A torch pickup that acts on the first frame the player stands on it. It calls hasBeenCollected,
 * queues its matching note if that note is not yet unlocked, adds torch time to the player and
 * plays its sound. Otherwise it only draws at its grid cell.
 */
using System.Collections.Generic;
using DralaTra.BoardPieces;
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
    class ItemTorch : Pickup
    {
        public ItemTorch(Dungeon dungeon, Point position, int id, int floor)
            : base(dungeon, position, id, floor)
        {
            this.type = type_torch;
            this.item_value = 250;
            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.item_torch;

            note_unlocked.X = 1;
            notification.color = Color.Orange;
            // Default text; it is replaced by the string addTorchTime returns at collection.
            notification.text = "+20";

            cue_name = "Torch";
        }

        public override bool update(GameTime game_time)
        {
            if (!collected)
            {
                if (playerOnTop())
                {
                    hasBeenCollected(game_time);

                    Player player = dungeon.player;

                    // The note is looked up by this pickup's type minus 100, and only becomes the
                    // current note when it is not already unlocked.
                    BaseNote found_note = dungeon.findNote(Point.Zero, type - 100);
                    if (!dungeon.notes_unlocked[found_note.note_index])
                    {
                        dungeon.setNote = found_note;
                    }
                    
                    notification.text = player.addTorchTime();

                    playSound();

                    // Returns true only on the frame of collection.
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
