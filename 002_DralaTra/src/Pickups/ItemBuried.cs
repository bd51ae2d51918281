/*
 * Models a patch of cracked ground that hides a randomly picked pickup. The constructor rolls the
 * contents from the green channel of the room colour. While the patch is buried only the crack
 * sprite is drawn; once it is dug up, the hidden pickup is updated and drawn in its place. When
 * that pickup reports collection, its notification goes to the HUD and the slot empties, and a
 * later reset of a dug-up patch rolls new contents.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using DralaTra;
using DralaTra.Pickups;

namespace DralaTra.Pickups
{
    public class ItemBuried : Pickup
    {

        /// <summary>
        /// Item codes: 0 to 7 also index weights and match the bit of the room colour's green
        /// channel that enables them, and -1 means the patch holds nothing.
        /// </summary>
        const int item_none = -1;
        const int item_dyn = 0;
        const int item_mana = 1;
        const int item_torch = 2;
        const int item_fairy = 3;
        const int item_bronze = 4;
        const int item_silver = 5;
        const int item_gold = 6;
        const int item_life = 7;
        const int item_gun_powder = 8;

        /// <summary>
        /// Relative weights by item code. For example, bronze (4) at 300 is six times as likely as
        /// torch (2) at 50 when both are enabled.
        /// </summary>
        int[] weights = { 70, 70, 50, 50, 300, 250, 150, 60 };

        Pickup item;

        Color room_color;

        /// <summary>
        /// Created on the first construction and shared by every buried item, so all of them draw
        /// from one sequence.
        /// </summary>
        static System.Random random;

        public ItemBuried(Dungeon dungeon, Point point, int id, Color room, DUNGEON_TYPE type, int floor)
            : base(dungeon, point, id, floor)
        {
            // Must be set before chooseItem, which reads its green channel.
            room_color = room;
            if (random == null)
            {
                random = new System.Random();
            }
            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.itemSwicthCrack(type);
            is_buried = true;
            was_buried = true;
            chooseItem();
        }

        private void chooseItem()
        {
            // Values 86 to 99 skip the roll, so about 14% of calls leave item unchanged, which is
            // null on a freshly built patch.
            if(random.Next(0,100) > 85)
            {
                return;
            }
            List<int> item_list = new List<int>();
            item_list.Add(item_none);
            // Bit i of G enables item code i. For example, G = 17 (bits 0 and 4) gives the list
            // {-1, 0, 4}.
            for (int i=0;i<8;i++)
            {
                byte byt = (byte)Math.Pow(2, i);
                byte result = (byte)(room_color.G & byt);
                if(result == byt)
                {
                    item_list.Add(i);
                }
            }
           
            int[] prob_list = new int[item_list.Count];

            int weight_total = 0;
            foreach(int num in item_list)
            {
                if(num != item_none)
                weight_total += weights[num];
            }

            prob_list[0] = 0;
            for (int i = 1; i < prob_list.Length; i++)
            {
                // Running totals of the weights, where the leading none entry adds nothing. For
                // {-1, 0, 4} this gives {0, 70, 370}.
                prob_list[i] += prob_list[i - 1] + weights[item_list[i]];
            }
            // When G is 0 the top total is 0, so Next(0, 0) returns 0 and the search below stops
            // at the none entry.
            int final_pick = random.Next(0, prob_list[prob_list.Length - 1]);
            int j = 0;
            // Finds the first total that is not below the pick. With {0, 70, 370}, a pick of 0
            // gives none, 1 to 70 gives dynamite and 71 to 369 gives bronze.
            while(prob_list[j] < final_pick)
            {
                j++;
            }
            

            switch(item_list[j])
            {
                case item_none:
                    item = null;
                    break;
                case item_bronze:
                    item = new ItemCoinBronze(dungeon, position, -1, floor);
                    break;
                case item_silver:
                    item = new ItemCoinSilver(dungeon, position, -1, floor);
                    break;
                case item_gold:
                    item = new ItemCoin(dungeon, position, -1, floor);
                    break;
                case item_dyn:
                    item = new ItemDynomite(dungeon, position, -1, floor);
                    break;
                case item_fairy:
                    item = new ItemFairy(dungeon, position, -1, floor);
                    break;
                case item_mana:
                    // Without mana powers the mana roll yields nothing, and item keeps its
                    // previous value.
                    if (dungeon.player.has_mana_powers)
                    {
                        item = new ItemMana(dungeon, position, -1, floor);
                    }
                    break;
                case item_life:
                    item = new ItemExtraLife(dungeon, position, -1, floor);
                    break;
                case item_torch:
                    item = new ItemTorch(dungeon, position, -1, floor);
                    break;
            }
        }

        public override void playSound()
        {
            Game1.music_player.playSound("CrackedGround");
        }

        public override bool update(GameTime game_time)
        {
            // The hidden pickup only runs after the patch has been dug up.
            if (item != null && !is_buried)
            {
                if(item.update(game_time))
                {
                    // The notification is placed at this patch's world position, then the slot is
                    // emptied so later calls skip it.
                    HUD.addNotification(item.notification, Camera.WorldPosition(Point.Zero, position, Point.Zero, 0)); 
                    item = null;
                }
            }
            
            // Returns false in every case, so the patch itself never reports being collected; only
            // the inner pickup's collection is acted on.
            return false;
        }

        public override void resetPickup(bool gameover)
        {
            // A still-buried patch keeps its contents. An opened patch that was emptied is rolled
            // again before the base reset.
            if (!(is_buried == true))
            {
                if (item == null)
                {
                    chooseItem();
                }
                base.resetPickup(gameover);
            }
        }

        public override void draw(List<DrawData> layer)
        {
            // When buried, only the crack sprite is drawn. When dug up, the inner pickup draws
            // itself, or nothing is drawn if the slot is empty.
            if (is_buried)
            {
                draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0);
                layer.Add(draw_pickup);
            }
            else
            {
                if (item != null)
                {
                    item.draw(layer);
                }
            }
            
        }
    }

}
