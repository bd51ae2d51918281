/*
 * Holds a shop's item types and values as parallel arrays; the arrays kept are the caller's own
 * references, not copies.
 */
using DorlaLin;
using Microsoft.Xna.Framework.Graphics;
namespace DralaTra
{
    public class ShopData
    {
        private int[] item_types;
        private int[] item_values;
        Dungeon dungeon;

        public int[] getTypes 
        {
            get
            {
                // Reading getTypes changes the value array: the first value is set to -1 when the
                // first item is extra mana and bonus mana is collected, or large dynamite that is
                // already collected. Only index 0 is checked, and both arrays need at least one
                // element.
                if (item_types[0] == Pickup.type_extra_mana && dungeon.player.collected_bonus_mana)
                {
                    item_values[0] = -1;
                }
                else if (item_types[0] == Pickup.type_dynomite_large && dungeon.player.collected_dynomite_large)
                {
                    item_values[0] = -1;
                }
                return item_types;
            }
        }

        public int[] getValues { get { return item_values; } }

        public int getValue(int item) { return item_values[item]; }

        public ShopData(Dungeon dungeon, int[] types, int[] values)
        {
            this.dungeon = dungeon;
            item_values = values;
            item_types = types;
        }
    }
}
