/*
 * Plain data holders for a level: trap, reward and other counts, plus a wall grid.
 */
namespace DralaTra
{
    public class levelData
    {
        public int total_spikes, total_arrows, total_fallings, total_buzzsaws,
            total_pitfalls, total_traps, total_coins,total_rubies,
            total_chest, total_purple, total_green, total_gold,map_size,
            quick, normal, longg;

        /// <summary>
        /// Parameters come in a different order from the fields, with pitfall first and spike last,
        /// so callers must follow this signature. map_size is left at 0.
        /// </summary>
        public levelData(int pitfall, int buzzsaw, int falling, int arrow, int spike,
            int quick, int norm, int lng, int coin_count,
            int total_ruby, int total_chest, int purple, int green, int gold)
        {
            total_arrows = arrow;
            total_buzzsaws = buzzsaw;
            total_fallings = falling;
            total_pitfalls = pitfall;
            total_spikes = spike;

            // A derived total: 2 pitfalls, 1 buzzsaw, 0 fallings, 3 arrows and 4 spikes give 10
            // traps.
            total_traps = spike + arrow + buzzsaw + falling + pitfall;

            this.quick = quick;
            this.normal = norm;
            this.longg = lng;
            this.total_purple = purple;
            this.total_green = green;
            this.total_gold = gold;
            this.total_rubies = total_ruby;

            this.total_chest = total_chest;
            this.total_coins = coin_count;
        }
    }

    public class MapData
    {
        public bool[,] walls;

        public MapData(bool[,] walls)
        {
            // The array is stored by reference, so later edits by the caller show through.
            this.walls = walls;
        }
    }
}
