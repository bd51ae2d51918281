/*
 * Runs a treasure chest that opens once when the player steps on it, may unlock a note, and
 * scatters 4 to 8 random pickups onto distinct neighbouring tiles. getItems weights each item kind
 * by how far the player is below that kind's maximum. From then on, update drives the dropped
 * pickups, announces each finished one on the HUD and removes it. When the last dropped pickup is
 * gone, update returns true so the room can drop the chest. Draw shows the closed chest until it
 * opens, and the remaining dropped pickups afterwards.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra.Pickups
{
    class ItemChest : Pickup

    {
        /// <summary>
        /// Set once when the chest opens; from then on, update and draw work on items_dropped
        /// instead of the chest.
        /// </summary>
        bool drop_items = false;
        List<Pickup> items_dropped;


        public ItemChest(Dungeon dungeon, Point position, int id, int floor)
            : base(dungeon, position, id, floor)
        {
            type = Pickup.type_chest;
            item_value = 0;

            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.item_chest;
            note_unlocked.X = 3;
        }

        /*
         * The chest drops 4 to 8 items at random.
         * The probabilty of each item changes with how much the player currently needs it.
         */
        public List<Pickup> getItems(GameTime game_time)
        {
            List<Pickup> temp = new List<Pickup>();
            
            // Missing dynamite is scaled to 0..150: an empty supply weighs 150 and a full one 0,
            // e.g. a maximum of 10 with 4 held gives 6 * 15 = 90.
            double t_dynomite = (dungeon.player.maxDynamite - dungeon.player.getDynamiteCount) * (150.0 / dungeon.player.maxDynamite);
            double t_mana = 0; 
            // Without mana powers the mana weight stays 0, so mana cannot drop.
            if (dungeon.player.has_mana_powers)
                t_mana = (dungeon.player.maxMana() - dungeon.player.mana_cur) * (150.0 / dungeon.player.maxMana());

            // Fewer lives weigh more: 3 lives gives 12 * 10 = 120, and 15 or more lives hit the
            // floor of 10.
            double t_lives = (MathHelper.Clamp((15 - dungeon.player.lives_left), 1, 15)) * 10;
            // Coins carry a fixed weight of 200.
            double t_coins = 200;


            double t_torch = (dungeon.player.maxTorchTime - dungeon.player.torch_time_left) / dungeon.player.maxTorchTime * (150);

            Random rand = new Random();
            // The upper bound is exclusive, so the count is 4 to 8, never more than the eight
            // neighbour slots.
            int number_of_items_to_give = rand.Next(4, 9);

            double count_max = t_dynomite + t_mana + t_lives + t_coins + t_torch;
            // Cumulative bounds in the order dynamite, mana, lives, coins, torch; a roll in [0,
            // count_max) picks the first bound it does not exceed. Example: full supplies and 5
            // lives give weights 0, 0, 100, 200, 0, so a life drops about a third of the time and
            // coins drop otherwise.
            double[] the_wedge = {
                                    t_dynomite,                     
                                    t_mana + t_dynomite,   
                                    t_mana + t_dynomite + t_lives,   
                                    t_mana + t_dynomite + t_coins + t_lives,
                                    t_mana + t_dynomite + t_coins + t_lives +t_torch
                                 };

            // The eight tiles around the chest; placements marks which of them are taken.
            Point[] directions = {  new Point(-1, -1),
                                    new Point(-1, 0),
                                    new Point(-1, 1),
                                    new Point(0, 1),
                                    new Point(0, -1),
                                    new Point(1, -1),
                                    new Point(1, 1),
                                    new Point(1, 0)
                                 };

            //The following is to make sure items dont stack ontop of each other
            bool[] placements = {   false,
                                    false,
                                    false,
                                    false,
                                    false,
                                    false,
                                    false,
                                    false,
                                };

            for (int i = 0; i < number_of_items_to_give; i++)
            {
                double number = rand.NextDouble() * count_max;
                // Each item claims a free neighbour slot before its kind is rolled, and every new
                // pickup takes the loop index i as its id.
                int random_available_spot = newPosition(ref rand, ref placements);

                if (number <= the_wedge[0])
                    temp.Add(new ItemDynomite(dungeon, new Point(position.X + directions[random_available_spot].X, position.Y + directions[random_available_spot].Y), i, floor));

                else if (number <= the_wedge[1])
                    temp.Add(new ItemMana(dungeon, new Point(position.X + directions[random_available_spot].X, position.Y + directions[random_available_spot].Y), i, floor));

                else if (number <= the_wedge[2])
                    temp.Add(new ItemExtraLife(dungeon, new Point(position.X + directions[random_available_spot].X, position.Y + directions[random_available_spot].Y), i, floor));

                else if (number <= the_wedge[3])
                {
                    // A second roll picks the coin tier: up to 0.1 gives bronze (10%), up to 0.7
                    // gives silver (60%), and the rest gives ItemCoin (30%).
                    number = rand.NextDouble();

                    if (number <= 0.1)
                        temp.Add(new ItemCoinBronze(dungeon, new Point(position.X + directions[random_available_spot].X, position.Y + directions[random_available_spot].Y), i, floor));

                    else if (number <= 0.7)
                        temp.Add(new ItemCoinSilver(dungeon, new Point(position.X + directions[random_available_spot].X, position.Y + directions[random_available_spot].Y), i, floor));

                    else
                        temp.Add(new ItemCoin(dungeon, new Point(position.X + directions[random_available_spot].X, position.Y + directions[random_available_spot].Y), i, floor));
                    
                 
                }
                else if (number <= the_wedge[4])
                {
                    temp.Add(new ItemTorch(dungeon, new Point(position.X + directions[random_available_spot].X, position.Y + directions[random_available_spot].Y), i, floor)); 
                    
                }
            }

            return temp;
        }

        /// <summary>
        /// Retries random slots until it finds an unused one, then marks it. With at most 8 items
        /// and 8 slots, a free slot exists on every call.
        /// </summary>
        private int newPosition(ref Random ran, ref bool[] used_spots)
        {
            bool attempting_find_spot = true;
            int the_spot = 0;
            while (attempting_find_spot)
            {
                the_spot = ran.Next(0, used_spots.Length);
                if (used_spots[the_spot] == false)
                {
                    used_spots[the_spot] = true;
                    attempting_find_spot = false;
                }
            }

            return the_spot;
        }

        public override bool update(GameTime game_time)
        {
            draw_pickup.sprite.update(game_time);


            // The chest opens only once: both collected and drop_items block a repeat.
            if (!collected && playerOnTop() && !drop_items)
            {
                hasBeenCollected(game_time);

                //unlock a note if your the chosen one

                BaseNote bes = dungeon.findNote(Point.Zero, this.type - 100);
                if (!dungeon.notes_unlocked[bes.note_index])
                {
                    dungeon.setNote = bes;
                }

                Game1.music_player.playSound("ChestPickup");
               
                dungeon.player.total_collected_chest++;


                
                items_dropped = getItems(game_time);
                drop_items = true;
            }

            if (drop_items)
            {
                for (int i = 0; i < items_dropped.Count; i++)
                {
                    
                    // A true result means the pickup is done; it is announced on the HUD at its
                    // world position and removed, and i-- keeps the loop from skipping the element
                    // that shifts into slot i.
                    bool finished_updated = items_dropped[i].update(game_time);

                    if (finished_updated == true)
                    {
                        HUD.addNotification(items_dropped[i].notification, Camera.WorldPosition(Point.Zero, items_dropped[i].position, Point.Zero, 0));
                        items_dropped.RemoveAt(i);
                        i--;
                    }
                }

                if (items_dropped.Count == 0)
                    return true; //Exit out of this pickup and go back the the room
            }
            return false;
        }
        
#region "draw"

        /// <summary>
        /// The base reset runs only on game over.
        /// </summary>
        public override void resetPickup(bool gameover)
        {
            if (gameover)
                base.resetPickup(gameover);
        }
        public override void draw(List<DrawData> layer)
        {
            // Before opening, the chest sprite is reassigned and drawn at the tile; after opening,
            // only the dropped pickups are drawn.
            if (!drop_items)
            {
                draw_pickup.sprite = SpriteHolder.item_chest;
                draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0);
                layer.Add(draw_pickup);
            }
            else
            {
                for (int i = 0; i < items_dropped.Count; i++)
                {
                    if(items_dropped[i] != null)
                        items_dropped[i].draw(layer);
                }
                
            }
        }
#endregion
    }
}
