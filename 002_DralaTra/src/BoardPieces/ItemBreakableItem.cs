/*
 * A breakable pot placed on a dungeon tile that may hide a pickup. The constructor picks a random
 * pot sprite, marks the tile as a wall and rolls the hidden item from the green channel of
 * room_color. Each update copies the buried flag onto the wall grid. Once the pot is uncovered,
 * the inner pickup is updated and drawn in its place until it reports being collected. resetPickup
 * restores the wall and re-rolls a pot that has been emptied.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using DorlaLin.Graphics;
using DorlaLin;
using Microsoft.Xna.Framework.Audio;
using DralaTra.Pickups;

namespace DralaTra.BoardPieces
{
    public class ItemBreakableItem : Pickup
    {
        private const string cue_break_name = "Pot";

        /// <summary>
        /// Item codes: item_none marks an empty roll, and codes 0 to 7 serve both as the bit index
        /// in room_color.G that allows the item and as the index into weights.
        /// </summary>
        private const int item_none = -1;
        private const int item_dyn = 0;
        private const int item_mana = 1;
        private const int item_torch = 2;
        private const int item_fairy = 3;
        private const int item_bronze = 4;
        private const int item_silver = 5;
        private const int item_gold = 6;
        private const int item_life = 7;

        /// <summary>
        /// Only its G channel is read: bit i set allows item code i to appear in this pot.
        /// </summary>
        Color room_color;
        Pickup item;
        /// <summary>
        /// Shared by every instance and created by the first constructor call, so chooseItem relies
        /// on at least one pot having been built.
        /// </summary>
        static Random random;

        /// <summary>
        /// Roll weights indexed by item code; an allowed item's chance is its weight divided by the
        /// sum of the allowed items' weights.
        /// </summary>
        private int[] weights = new int[]
            {
                140, 140, 100, 50, 230, 160, 40, 140
            };

        private AudioEmitter emitter;
        public ItemBreakableItem(Dungeon dungeon, Point point, int id, Color room, int floor)
            : base(dungeon, point,id, floor)
        {
            emitter = new AudioEmitter();
            emitter.Forward = Vector3.Up;
            // The grid position scaled by 60 per tile, used to place the break sound in 3D.
            emitter.Position = new Vector3(this.position.X * 60, this.position.Y * 60, 0);
            this.room_color = room;
            if (random == null)
                random = new Random();
            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.item_breakable_item[random.Next(0,SpriteHolder.item_breakable_item.Length)];
            is_buried = true;
            was_buried = true;
            // A buried pot blocks its tile; update keeps this flag in step with is_buried.
            dungeon.floors[floor].walls[point.X, point.Y] = true;
            this.chooseItem();
        }

        /// <summary>
        /// Chooses the hidden item by a weighted roll. Example: G = 17 allows codes 0 and 4, so
        /// colors is [-1, 0, 4] and frames is [0, 140, 370]; a roll of 0 gives no item, 1 to 140
        /// gives dynamite and 141 to 369 gives bronze.
        /// </summary>
        private void chooseItem()
        {
            // Rolls from 66 to 99 return without touching item.
            if (random.Next(0, 100) > 65)
                return;

            List<int> colors = new List<int>();
            // The empty entry comes first with zero width in frames, so it is picked only on a
            // roll of 0 or when no bit of G is set.
            colors.Add(item_none);
            

            byte index, item;
            for (int i = 0; i < 8; i++)
            {
                index = (byte)Math.Pow(2, i);
                item = (byte)(room_color.G & index);
                if (item == index)
                    colors.Add(i);
            }

            int[] frames = new int[colors.Count];

            int total = 0;
            foreach(int ind  in colors)
            {
                if (ind != item_none)
                {
                    total += weights[ind];
                }
            }

            frames[0] = 0;
            // Running totals: frames[i] is the upper end of the range of rolls that selects
            // colors[i].
            for (int i = 1; i < frames.Length; i++)
            {
                frames[i] += frames[i - 1] + weights[colors[i]];
            }

            int current_index = random.Next(0, frames[frames.Length - 1]);
            int x_frame = 0;
            while (frames[x_frame] < current_index) x_frame++;

            switch (colors[x_frame])
            {
                case item_none:
                    this.item = null;
                    break;

                case item_bronze:
                    this.item = new ItemCoinBronze(dungeon, this.position,-1, this.floor);
                    break;

                case item_silver:
                    this.item = new ItemCoinSilver(dungeon, this.position, -1, this.floor);
                    break;

                case item_gold:
                    this.item = new ItemCoin(dungeon, this.position, -1, this.floor);
                    break;

                case item_dyn:
                    this.item = new ItemDynomite(dungeon, this.position, -1, this.floor);
                    break;

                case item_fairy:
                    this.item = new ItemFairy(dungeon, this.position, -1, this.floor);
                    break;

                case item_mana:
                    // Without mana powers, a mana roll leaves item unset.
                    if (dungeon.player.has_mana_powers)
                        this.item = new ItemMana(dungeon, this.position, -1, this.floor);
                    break;

                case item_life:
                    this.item = new ItemExtraLife(dungeon, this.position, -1, this.floor);
                    break;

                case item_torch:
                    this.item = new ItemTorch(dungeon, this.position, -1, this.floor);
                    break;
            }

        }

        public override void playSound()
        {
            Cue sound = Game1.music_player.getSound(cue_break_name);
            sound.Apply3D(this.dungeon.player.listener, this.emitter);
            sound.Play();
        }

        public override bool update(GameTime game_time)
        {
            // Re-applied every frame so the tile stops blocking as soon as the pot is no longer
            // buried.
            dungeon.floors[floor].walls[position.X, position.Y] = is_buried;

            if (item != null)
            {
                if (!this.is_buried)
                {
                    // A true return means the inner item was collected: its notification is shown
                    // at the pot's tile and the item is dropped, so it is neither updated nor
                    // drawn again.
                    if (this.item.update(game_time))
                    {
                        HUD.addNotification(item.notification, Camera.WorldPosition(Point.Zero, this.position, Point.Zero, 0));

                        item = null;
                    }
                }
            }
            // Always false, so the pot itself never reports being collected.
            return false;
        }

        public override void resetPickup(bool gameover)
        {
            // A pot that is still buried keeps its state unless the game is over.
            if (is_buried == false || gameover)
            {
                dungeon.floors[floor].walls[position.X, position.Y] = true;

                // Only an emptied pot re-rolls, so an item that was not collected survives the
                // reset.
                if (item == null)
                {
                    this.chooseItem();
                }


                base.resetPickup(gameover);
            }
        }

        public override void draw(List<DrawData> layer)
        {
            // A buried pot draws its own sprite; an uncovered one draws only the item it holds, if
            // any.
            if (is_buried == true)
            {
                draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, this.position, Point.Zero, 0);

                layer.Add(this.draw_pickup);
            }
            else
            {
                if(item != null)
                    item.draw(layer);
            }

        }


    }

}
