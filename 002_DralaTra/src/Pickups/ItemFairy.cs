/*
 * A fairy pickup that animates with a matching glow on the torch layer and emits fairy dust
 * particles on a timer. When the player stands on it with room under the fairy limit, it adds one
 * or two companion fairies to the player, grants brief immunity and may queue a note.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using DralaTra;
using DralaTra.Pickups;
using DralaTra.BoardPieces;

namespace DralaTra.Pickups
{
    public class ItemFairy : Pickup
    {
        private const float create_fairy_dust_max = 0.5f;
        /// <summary>
        /// Seconds since the last dust particle. The current value is also passed to each new
        /// fairy.
        /// </summary>
        private float create_fairy_dust;

        DrawData light;
        public ItemFairy(Dungeon dungeon, Point position, int id, int floor)
            : base(dungeon, position, id, floor)
        {
            
            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.item_fairy.copySprite();
            draw_pickup.sprite.startSprite();

            light = new DrawData();
            // A second copy of the fairy sprite serves as the glow drawn on the torch layer.
            light.sprite = SpriteHolder.item_fairy.copySprite();
            light.sprite.startSprite();

            notification.text = "";
            cue_name = "Fairy";
            type = 22;


        }

        public override bool update(GameTime game_time)
        {
            
            draw_pickup.sprite.update(game_time);
            light.sprite.update(game_time);

            //Check dust
            create_fairy_dust += (float)game_time.ElapsedGameTime.TotalSeconds;
            // Subtracts the interval rather than zeroing it, so leftover time carries over. For
            // example, 0.45 + 0.1 = 0.55 emits a particle and leaves 0.05.
            if (create_fairy_dust > create_fairy_dust_max)
            {
                create_fairy_dust -= create_fairy_dust_max;
                dungeon.particle_engine.addFairyParticle(Camera.WorldPosition(Point.Zero, position, Point.Zero, 0), 0);
            }

            // The extra fairy bag raises the cap from one companion fairy to two.
            int max_fairies = 1;
            if (dungeon.player.collected_extra_fairy_bag)
            {
                max_fairies = 2;
            }

            if (!collected && playerOnTop() && dungeon.player.fairy.Count < max_fairies)
            {
                hasBeenCollected(game_time);
                //show note
                BaseNote new_note = dungeon.findNote(Point.Zero, type - 100);
                if (!dungeon.notes_unlocked[new_note.note_index])
                {
                    dungeon.setNote = new_note;
                }



                // Each fairy gets an offset of 0.5 per fairy already held, so a second fairy runs
                // 0.5 out of step with the first.
                PlayerFariy fairy = new PlayerFariy(new Vector2(position.X, position.Y), dungeon.player.fairy.Count * 0.5f, create_fairy_dust);
                dungeon.player.HAS_FAIRY = FAIRYSTATE.HAVE;

                dungeon.player.flicker_time = 0.1f;
                dungeon.player.immune_time = 2;
                playSound();
                dungeon.player.fairy.Add(fairy);
                // With the bag and no fairies before pickup, the count is 1 here, so a second
                // fairy is added and one pickup fills both slots. With one fairy already held, the
                // count is 2 and nothing extra is added.
                if (dungeon.player.collected_extra_fairy_bag && dungeon.player.fairy.Count <= 1)
                {
                    fairy = new PlayerFariy(new Vector2(position.X, position.Y), dungeon.player.fairy.Count * 0.5f, create_fairy_dust);
                    dungeon.player.fairy.Add(fairy);

                }
                // True tells the caller the pickup was collected.
                return true;
            }
            return false;
        }

        public override void draw(List<DrawData> layer)
        {
            draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0);
            // The glow shares the sprite's position but goes into the dungeon's torch layer.
            light.draw_position = draw_pickup.draw_position;

            layer.Add(draw_pickup);
            dungeon.layer_torch.Add(light);
        }
    }
    
}
