/*
 * Builds one dungeon floor from a set of layer textures that share one size, then runs that floor
 * each frame. loadFloor sizes every grid from the ground texture and reads each layer's pixels. It
 * scans the cells in row-major order and matches each pixel against the shared palette in key,
 * which creates rooms, tiles, walls, traps, oil, gas, ground effects, pickups and board pieces.
 * Each created object is recorded in a per-cell id grid and in the room chosen by the red channel
 * of the room map. After the scan it groups touching pitfalls, converts room bounds to world units
 * and resets every trap. update and updateCen then drive only the current room's pieces, items and
 * traps, and switchActingAsWall decides at run time whether a switch pillar blocks a cell.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DralaTra.BoardPieces;
using DralaTra.Pickups;
using DralaTra.Traps;

namespace DralaTra
{
    //The dead floor class. Holds all of the rooms. Has a fixed width and height, and is made up
    //of smaller equally sized squares.

    public class Floor
    {
        /// <summary>
        /// Shared palette that every layer handler compares pixels against by index. The same index
        /// means different things on different layers: key[12] is a flame trap on the trap layer, a
        /// torch on the item layer and a dragon top chest on the monster layer. It is static and
        /// setColors rebuilds it at the start of every loadFloor.
        /// </summary>
        public static Color[] key;

        /// <summary>
        /// Marks an empty cell in id_traps, id_board_piece and id_pickups. setupBase writes it into
        /// all three grids before any layer is read, because the default 0 would be a valid index
        /// into the piece, trap and pickup arrays.
        /// </summary>
        public const int NULL_ID = -1;


        // Which key color corosponds to what
        private const int key_pos_floor = 0,
            key_pos_trap = 1,
            key_pos_monster = 2,
            key_pos_oil = 3,
            key_pos_gas = 4,
            key_pos_item = 5,
            key_pos_chalk = 6,
            key_pos_ground_effect = 7;

        /// <summary>
        /// Codes for kinds of floor cell, with key_null as the no-value marker.
        /// </summary>
        private const int key_null = -1,
            key_floor_normal = 0,
            key_floor_wall = 1,
            key_floor_torch = 2,
            key_floor_blue_pillar = 3,
            key_floor_red_pillar = 4,
            key_floor_stair_up = 5,
            key_floor_stair_down = 6,
            key_floor_purple_pillar = 7,
            key_floor_green_pillar = 8,
            key_floor_gold_pillar = 9;

        //for reading the trap level
        private const int key_trap_index_trap_type = 0;

        /// <summary>
        /// Trap type codes. A code passed to a trap constructor is what handlePitfall later
        /// compares with sprite_index when it looks for pitfalls.
        /// </summary>
        private const int key_trap_arrow = 0,
            key_trap_pitfall = 1,
            key_trap_spike = 2,
            key_trap_flame = 3,
            key_trap_rock = 4;

        /// <summary>
        /// Position and value used when reading whether a trap has been hit.
        /// </summary>
        private const int key_trap_index_been_hit = 1;

        /// <summary>
        /// Value at key_trap_index_been_hit that means the trap has been hit.
        /// </summary>
        private const int key_trap_hit = 1;

        //for reading the BoardPieces.Switch_Piece level
        private const int key_board_piece_spinner_purple = 0;

        /// <summary>
        /// Board piece codes: the three spinner colors, spotlight, cannon, freddy and debrie each
        /// have their own value.
        /// </summary>
        private const int key_board_piece_spinner_green = 4;

        private const int key_board_piece_spinner_gold = 5;

        private const int key_board_piece_spotlight = 1;

        private const int key_board_piece_cannon = 2;

        private const int key_board_piece_freddy = 3;

        private const int key_board_piece_debrie = 6;

        //how to tell which index has what values
        private const int key_board_piece_index_board_piece = 0;

        /// <summary>
        /// Positions inside a board piece record: the piece code sits at
        /// key_board_piece_index_board_piece, followed by two extra values.
        /// </summary>
        private const int key_board_piece_index_other = 1;

        private const int key_board_piece_index_other2 = 2;

        //for reading the item level
        private const int key_item_gold_coin = 0, 
            key_item_blood_ruby = 1,
            key_item_chest = 2,
            key_item_check_point = 3,
            key_item_chalk = 4,
            key_item_dynomite = 5,
            key_item_torch = 6,
            key_item_rare_coin = 7,
            key_item_red_switch = 8,
            key_item_blue_switch = 9,
            key_item_token_purple = 10,
            key_item_token_green = 11,
            key_item_token_gold = 12,
            key_item_gas_mask = 13,
            key_item_snow_shoes = 14,
            key_item_note = 15;

        //how to tell which index has what values
        private const int key_item_index_type = 0;

        /// <summary>
        /// Items store their type code at key_item_index_type and one extra value at
        /// key_item_index_other.
        /// </summary>
        private const int key_item_index_other = 1;

        /// <summary>
        /// Two-state codes for gas cells, and for oil cells below: off is 0 and on is 1.
        /// </summary>
        private const int key_gas_off = 0,
            key_gas_on = 1;

        private const int key_oil_off = 0,
            key_oil_on = 1;

        //Spacing characters for reading floor txt files
        public const string row_space = " ",
            cell_space = ":",
            layer_space = ";",
            data_space = "~";

        //number of each type of tile for the ground tilesheet
        public const int count_floor_tile = 12,
            count_wall_tile = 4,
            count_gas_tile = 4,
            count_oil_tile = 1,
            count_torch_tile = 1;

        /// <summary>
        /// Base seed for image_random. setupBase adds the floor number, so floor 3 is seeded with
        /// 29874. Each load of the same floor therefore picks the same tile and effect variants, as
        /// long as the cells are visited in the same order.
        /// </summary>
        private const int random_seed = 29871;

        /// <summary>
        /// Palette indexes for the ground layer: a ground pixel equal to key[n] selects the tile or
        /// piece given for code n. textureHandleGround tests several of these through literal
        /// indexes of the same value, such as key[19] for flr_stair_down.
        /// </summary>
        private const int flr_floor = 0,
            flr_wall = 1,
            flr_token_grn = 2,
            flr_token_prp = 11,
            flr_token_gld = 6,
            flr_shop = 4,
            flr_pilar_blue = 8,
            flr_pilar_red = 15,
            flr_hole = 16,
            flr_stair_down = 19,
            flr_stair_up = 20,
            flr_wall_torch = 7,
            flr_door_master = 9,
            flr_door_silver_top = 12,
            flr_door_silver_left = 13,
            flr_door_silver_right = 14,
            flr_buried_item = 23,
            flr_wall_surrounded = 25,
            flr_mana_tower = 10,
            flr_gold_pillar = 28,
            flr_dirt_floor = 21,
            flr_stone_floor = 18;

        /// <summary>
        /// Palette indexes for the item layer. Some names share a value: itm_bronze_coin and
        /// itm_ruby are both 15, and itm_chalk and itm_fairy are both 13. textureHandleItem tests
        /// colors in a fixed order, so the first branch that matches decides what is placed.
        /// </summary>
        private const int itm_switch_red = 1,
            itm_token_grn = 2,
            itm_switch_blue = 4,
            itm_token_gold = 6,
            itm_gold_coin = 7,
            itm_bronze_coin = 15,
            itm_silver_coin = 16,
            itm_token_prp = 11,
            itm_torch = 12,
            itm_chalk = 13,
            itm_dynomite = 14,
            itm_dynomite_item = 25,
            itm_ice_ring = 26,
            itm_breakable_item = 27,
            itm_mana = 28,
        // old or unused
            itm_ruby = 15,
            itm_chest = 21,
            itm_note = 9,
            itm_checkpoint = 20,
            itm_rare_coin = 5,
            itm_gasmask = 17,
            itm_rubber_boots = 8,
            itm_extra_life = 3,
            itm_fairy = 13,
            itm_button_switch = 19;


        /// <summary>
        /// Palette indexes for the monster layer. mon_cannon_one to mon_cannon_four (24, 20, 16,
        /// 19) are timing marker cells placed next to a cannon or wheel base, not pieces of their
        /// own. textureHandleMonster reads them from the base's cell and ignores them when it
        /// reaches the marker cell itself.
        /// </summary>
        private const int mon_mini_boss = 0,
            mon_cannon_base = 4,
            mon_gas_tower = 5,
            mon_wheel_base = 18,
            mon_boulder = 17,
            mon_pillar_spin_prp = 15,
            mon_pillar_spin_grn = 26,
            mon_pillar_spin_gld = 7,
            mon_cannon_one = 24,
            mon_cannon_two = 20,
            mon_cannon_three = 16,
            mon_cannon_four = 19,
            mon_spot_light = 21,
            mon_spinner_purple = 22,
            mon_spinner_green = 02,
            mon_spinner_gold = 6,
            mon_freddy = 203,
            mon_boss_spot = 25,
            mons_filler = 28,
            mon_sm_crab = 10,
            mon_lg_crab = 11,
            mon_scorpion = 8,
            mon_debrie = 3,
            mon_shard_top = 12,
            mon_shard_left = 13,
            mon_shard_right = 14,
            mon_shard_center = 9,
            mon_lava_bubble = 27,
            mon_crab_hole = 1,
            mon_giant_crab = 23;

        /// <summary>
        /// Palette indexes for the trap layer. trp_pitfall_open places no trap; it only turns the
        /// cell's floor_look into a hole.
        /// </summary>
        private const int trp_spike = 5,
            trp_falling = 10,
            trp_falling_spike_loose = 26,
            trp_falling_spike_timed = 27,
            trp_falling_spike_trigger = 28,
            trp_flame = 12,
            trp_arrow = 13,
            trp_pitfall = 14,
            trp_pitfall_open = 3;

        /// <summary>
        /// Palette indexes for the gas, oil, condition and ground-effect layers. ge_bones (25) and
        /// ge_rubble (15) have the same values as the literal indexes that
        /// textureHandleGroundEffect tests.
        /// </summary>
        private const int gas_color = 17,
            oil_color = 18,
            con_torch_on = 1,
            con_find_switch = 2,
            con_torch_off = 3,
            con_kill_all = 4,
            con_buried_button = 11,
            con_buried_on_off = 12,
            con_open_button = 13,
            con_on_off_button = 14,
            con_pillar = 16,
            con_camera_pos = 24,
            ge_bones = 25,
            ge_rubble = 15,
            ge_dirt = 21,
            ge_stone = 22;

        /// <summary>
        /// Fills key with 29 fixed colors at indexes 0 to 28. Every slot is first set to
        /// Color.Black so its alpha is 255, and only R, G and B are overwritten after that. XNA
        /// Color equality compares all four channels, so a texture pixel matches a palette entry
        /// only if it is fully opaque.
        /// </summary>
        private static void setColors()
        {
            key = new Color[29];
            for (int i = 0; i < key.Length; i++)
                key[i] = Color.Black;
            // iter walks the slots in order, so an entry's palette index is its position in this
            // sequence. Inserting a color here would shift every later index and every constant
            // that refers to one.
            int iter = 0;
            key[iter].R = 0;
            key[iter].G = 0;
            key[iter].B = 0;
            iter++;
            key[iter].R = 255;
            key[iter].G = 0;
            key[iter].B = 0;
            iter++;
            key[iter].R = 0;
            key[iter].G = 255;
            key[iter].B = 0;
            iter++;
            key[iter].R = 0;
            key[iter].G = 0;
            key[iter].B = 255;
            iter++;
            key[iter].R = 0;
            key[iter].G = 255;
            key[iter].B = 255;
            iter++;
            key[iter].R = 255;
            key[iter].G = 0;
            key[iter].B = 255;
            iter++;
            key[iter].R = 255;
            key[iter].G = 255;
            key[iter].B = 0;
            iter++;
            key[iter].R = 255;
            key[iter].G = 145;
            key[iter].B = 59;
            iter++;
            key[iter].R = 0;
            key[iter].G = 133;
            key[iter].B = 255;
            iter++;
            key[iter].R = 189;
            key[iter].G = 0;
            key[iter].B = 166;
            iter++;
            key[iter].R = 163;
            key[iter].G = 77;
            key[iter].B = 253;
            iter++;
            key[iter].R = 97;
            key[iter].G = 0;
            key[iter].B = 253;
            iter++;
            key[iter].R = 136;
            key[iter].G = 0;
            key[iter].B = 0;
            iter++;
            key[iter].R = 0;
            key[iter].G = 177;
            key[iter].B = 0;
            iter++;
            key[iter].R = 0;
            key[iter].G = 0;
            key[iter].B = 139;
            iter++;
            key[iter].R = 196;
            key[iter].G = 0;
            key[iter].B = 0;
            iter++;
            key[iter].R = 128;
            key[iter].G = 128;
            key[iter].B = 128;
            iter++;
            key[iter].R = 0;
            key[iter].G = 127;
            key[iter].B = 0;
            iter++;
            key[iter].R = 0;
            key[iter].G = 133;
            key[iter].B = 136;
            iter++;
            key[iter].R = 96;
            key[iter].G = 96;
            key[iter].B = 96;
            iter++;
            key[iter].R = 196;
            key[iter].G = 196;
            key[iter].B = 196;
            iter++;
            key[iter].R = 196;
            key[iter].G = 128;
            key[iter].B = 64;
            iter++;
            key[iter].R = 196;
            key[iter].G = 50;
            key[iter].B = 64;
            iter++;
            key[iter].R = 109;
            key[iter].G = 67;
            key[iter].B = 153;
            iter++;
            key[iter].R = 254;
            key[iter].G = 254;
            key[iter].B = 254;
            iter++;
            key[iter].R = 255;
            key[iter].G = 128;
            key[iter].B = 128;
            iter++;
            key[iter].R = 128;
            key[iter].G = 255;
            key[iter].B = 128;
            iter++;
            key[iter].R = 128;
            key[iter].G = 128;
            key[iter].B = 255;
            iter++;
            key[iter].R = 186;
            key[iter].G = 255;
            key[iter].B = 77;
            iter++;
        }

        /// <summary>
        /// Builds the whole floor from the layer textures. Every array is sized from the ground
        /// texture's width and height, so each of the other textures must have that same size for
        /// GetData to fill its array. The floor number sets floor_level, seeds image_random and
        /// prefixes every logged load error.
        /// </summary>
        public void loadFloor(int floor, Texture2D ground, Texture2D trap, Texture2D oil, Texture2D ge, Texture2D item, Texture2D monster, Texture2D gas, Texture2D rooms_tx, Texture2D conditions)
        {
            // The palette must be in place before any handler compares colors.
            setColors();

            

            // sets up the base
            setupBase(floor, ground.Width, ground.Height);

            //arrays to let us acess all pixels at once
            Color[] ground_data = new Color[floor_height * floor_width];
            // One flat row-major buffer per layer, each read with getColor(data, x, y).
            Color[] trap_data = new Color[floor_height * floor_width];
            Color[] oil_data = new Color[floor_height * floor_width];
            Color[] ge_data = new Color[floor_height * floor_width];
            Color[] item_data = new Color[floor_height * floor_width];
            Color[] monster_data = new Color[floor_height * floor_width];
            Color[] gas_data = new Color[floor_height * floor_width];
            // col_rooms is a field, not a local, so the room map stays available after loading.
            // update reads the player's room from it every frame, and textureHandleRooms writes
            // border marks into it during the scan.
            col_rooms = new Color[floor_height * floor_width];
            Color[] condtion_data = new Color[floor_height * floor_width];

            //get the data
            ground.GetData(ground_data);
            trap.GetData(trap_data);
            oil.GetData(oil_data);
            ge.GetData(ge_data);
            item.GetData(item_data);
            monster.GetData(monster_data);
            gas.GetData(gas_data);
            rooms_tx.GetData(col_rooms);
            conditions.GetData(condtion_data);

            // Objects are collected in lists during the scan and turned into arrays afterwards.
            // Each object's id is the list count at the moment it is added, so it equals its index
            // in the final array.
            List<BoardPiece> board_pieces = new List<BoardPiece>();
            List<TrapSpot> traps = new List<TrapSpot>();
            List<Pickup> pickups = new List<Pickup>();

            // Row-major scan. textureHandleGround depends on this order because it compares a new
            // tile with its left and upper neighbors, which are already assigned.
            for (int y = 0; y < floor_height; y++)
            {
                for (int x = 0; x < floor_width; x++)
                {
                    // Each layer has its own try block. A color a handler rejects is printed with
                    // the floor number, and the scan moves on to the next layer and cell instead
                    // of aborting the load.
                    Color c = getColor(ground_data, x, y);
                    // The red channel of this color picks one of the 256 room slots for everything
                    // placed on the cell. Rooms are handled first so that rooms[room_col.R] exists
                    // before any other handler adds to it.
                    Color room_col = getColor(col_rooms, x, y);

                    //world elemets
                    try { textureHandleRooms(room_col, x, y, col_rooms); }
                    catch (Exception e) { Console.WriteLine(floor + " " + e.Message); }
                    // Ground runs before the trap layer, whose open pitfall draws over the
                    // floor_look the ground handler just made. It also runs before the monster
                    // layer, whose debris branch replaces that floor_look again.
                    try { textureHandleGround(c, x, y, board_pieces, ground_data, pickups, room_col); }
                    catch (Exception e) { Console.WriteLine(floor + " " + e.Message); }
                    try
                    {
                        c = getColor(trap_data, x, y);
                        textureHandleTrap(c, x, y, traps, trap_data, room_col);
                    }
                    catch (Exception e) { Console.WriteLine(floor + " " + e.Message); }
                    try
                    {
                        c = getColor(oil_data, x, y);
                        textureHandleOil(c, x, y, oil_data);
                    }
                    catch (Exception e) { Console.WriteLine(floor + " " + e.Message); }
                    try
                    {
                        c = getColor(ge_data, x, y);
                        textureHandleGroundEffect(c, ge_data, x, y);
                    }
                    catch (Exception e) { Console.WriteLine(floor + " " + e.Message); }
                    //dynamic element
                    try
                    {
                        // Items, monsters and conditions all add to the same pickups list, so
                        // pickup ids stay unique across the three layers.
                        c = getColor(item_data, x, y);
                        textureHandleItem(c, x, y, pickups, room_col);
                    }
                    catch (Exception e) { Console.WriteLine(floor + " " + e.Message); }
                    try
                    {
                        c = getColor(monster_data, x, y);
                        // The monster handler also receives pickups because the dragon markers on
                        // the monster layer create chest pickups rather than board pieces.
                        textureHandleMonster(c, x, y, monster_data, board_pieces, pickups, room_col);
                    }
                    catch (Exception e) { Console.WriteLine(floor + " " + e.Message); }
                    try
                    {
                        c = getColor(gas_data, x, y);
                        textureHandleGas(c, x, y);
                    }
                    catch (Exception e) { Console.WriteLine(floor + " " + e.Message); }
                    //conditions
                    try
                    {
                        c = getColor(condtion_data, x, y);
                        textureHandleCondition(c, x, y, pickups, room_col);
                    }
                    catch (Exception e) { Console.WriteLine(floor + " " + e.Message); }
                }
            }
            // The arrays must be stored before handlePitfall runs, because it reads this.trapspots
            // through id_traps.
            this.board_pieces = board_pieces.ToArray();
            this.trapspots = traps.ToArray();
            this.pickups = pickups.ToArray();
            handlePitfall();

            // Hands each pending room activation to the first non-null room whose inRoom accepts
            // its position. RemoveAt followed by j-- makes the next pass look at the entry that
            // slid into slot j, so no entry is skipped.
            for (int i = 0; i < rooms.Length; i++)
            {
                if (rooms[i] != null)
                {
                    for (int j = 0; j < room_activations.Count; j++)
                    {
                        if (rooms[i].inRoom(room_activations[j].position))
                        {
                            rooms[i].room_activation.Add(room_activations[j]);
                            room_activations.RemoveAt(j);
                            j--;

                        }
                    }
                }
            }

            // Records each room's bounds as grid cells, then scales the originals by 60 into world
            // units. For a room spanning columns 2 to 7, x_min_grid becomes 2 and x_max_world
            // becomes 420. The grid copies are bytes, so they hold only coordinates 0 to 255, and
            // they must be taken before the multiplication.
            for (int i = 0; i < rooms.Length; i++)
            {
                if (rooms[i] != null)
                {
                    rooms[i].x_min_grid = (byte)rooms[i].x_min_world;
                    rooms[i].x_max_grid = (byte)rooms[i].x_max_world;
                    rooms[i].y_min_grid = (byte)rooms[i].y_min_world;
                    rooms[i].y_max_grid = (byte)rooms[i].y_max_world;
                    rooms[i].x_min_world *= 60;
                    rooms[i].x_max_world *= 60;
                    rooms[i].y_min_world *= 60;
                    rooms[i].y_max_world *= 60;

                }
            }

            // Traps are reset only after every room and piece exists and every pitfall has its
            // group.
            foreach (TrapSpot t in trapspots)
            {
                t.reset(false);
            }
        }

        /// <summary>
        /// Groups pitfall traps that touch horizontally or vertically. Scanning in row-major order,
        /// each pitfall not yet visited starts a new group: a zero total is appended and
        /// findPitfall floods the whole group. Group numbers therefore run 0, 1, 2 in the order
        /// each group's first cell is met. Two stacked rows of three pitfalls form one group whose
        /// total is 6.
        /// </summary>
        private void handlePitfall()
        {
            // One visited grid is shared by all groups, so each pitfall cell joins exactly one
            // group.
            bool[,] checked_square = new bool[floor_width, floor_height];
            List<int> group_totals = new List<int>();
            int num_groups = 0;

            for (int y = 0; y < floor_height; y++)
            {
                for (int x = 0; x < floor_width; x++)
                {
                    if (!checked_square[x, y] && id_traps[x, y] != NULL_ID && trapspots[id_traps[x, y]].sprite_index == key_trap_pitfall)
                    {
                        group_totals.Add(0);
                        findPitfall(ref checked_square, ref group_totals, num_groups, x, y);
                        num_groups++;
                    }
                }
            }

            this.pitfall_group_totals = group_totals.ToArray();
        }

        /// <summary>
        /// Scanline flood fill. A stack holds horizontal runs of pitfalls, and each popped run
        /// stamps group_number on every Pitfall in it. It also pushes the unvisited runs directly
        /// above and below each of its cells. makeLineSeg marks cells visited as it builds a run,
        /// so a neighboring run is pushed only once even when several cells of the popped run touch
        /// it.
        /// </summary>
        private void findPitfall(ref bool[,] checked_square, ref List<int> group_totals, int group_number, int x, int y)
        {
            int num_this_group = 0;
            Stack<List<Point>> to_check = new Stack<List<Point>>();
            to_check.Push(makeLineSeg(ref checked_square, x, y));
            while (to_check.Count > 0)
            {
                List<Point> checked_segment = to_check.Pop();
                foreach (Point P in checked_segment)
                {
                    // The as-cast finds a Pitfall because textureHandleTrap builds every trap
                    // carrying key_trap_pitfall as a Pitfall.
                    DralaTra.Traps.Pitfall pit = trapspots[id_traps[P.X, P.Y]] as DralaTra.Traps.Pitfall;
                    pit.pitfall_group = group_number;
                    num_this_group++;

                    if (!checked_square[P.X, P.Y - 1] && id_traps[P.X, P.Y - 1] != NULL_ID && trapspots[id_traps[P.X, P.Y - 1]].sprite_index == key_trap_pitfall)
                        to_check.Push(makeLineSeg(ref checked_square, P.X, P.Y - 1));
                    if (!checked_square[P.X, P.Y + 1] && id_traps[P.X, P.Y + 1] != NULL_ID && trapspots[id_traps[P.X, P.Y + 1]].sprite_index == key_trap_pitfall)
                        to_check.Push(makeLineSeg(ref checked_square, P.X, P.Y + 1));
                }
            }
            // The count goes to the last entry of group_totals, which handlePitfall appended just
            // before this call, so it is the entry for group_number.
            group_totals[group_totals.Count - 1] += num_this_group;
        }

        /// <summary>
        /// Returns the horizontal run of pitfall cells through (stx, y), marking each added cell
        /// visited. It starts at stx, extends left and then right, and stops on a visited cell, an
        /// empty cell or a trap that is not a pitfall. With pitfalls at columns 3 to 6 and a start
        /// at 5, the list is 5, 4, 3, 6.
        /// </summary>
        private List<Point> makeLineSeg(ref bool[,] checked_sqaures, int stx, int y)
        {
            List<Point> line_seg = new List<Point>();
            checked_sqaures[stx, y] = true;
            line_seg.Add(new Point(stx, y));
            for (int x = stx - 1; x > 0; x--)
            {
                if (checked_sqaures[x, y] || id_traps[x, y] == NULL_ID || trapspots[id_traps[x, y]].sprite_index != key_trap_pitfall)
                    break;
                line_seg.Add(new Point(x, y));
                checked_sqaures[x, y] = true;
            }
            for (int x = stx + 1; x < floor_width; x++)
            {
                if (checked_sqaures[x, y] || id_traps[x, y] == NULL_ID || trapspots[id_traps[x, y]].sprite_index != key_trap_pitfall)
                    break;
                line_seg.Add(new Point(x, y));
                checked_sqaures[x, y] = true;
            }
            return line_seg;
        }

        /// <summary>
        /// Creates the room for this color's red channel on first sight, counts its cells and
        /// widens its bounding box in grid coordinates. The no-room White color also gets a slot
        /// and bounds, because the White check comes after. For a real room cell, if any of its 9
        /// neighbors has a different red value, the cell is a border and its alpha in col_rooms is
        /// set to 0; off-map neighbors count as White.
        /// </summary>
        private void textureHandleRooms(Color col, int x, int y, Color[] room_col)
        {
            // Only R is used as the key, so two room colors with the same red channel share one
            // Room.
            if (rooms[col.R] == null)
                rooms[col.R] = new Room(this, col, dungeon.player, dungeon.event_handler);
            rooms[col.R].room_size++;

            if (rooms[col.R].x_min_world > x)
                rooms[col.R].x_min_world = x;
            if (rooms[col.R].y_min_world > y)
                rooms[col.R].y_min_world = y;
            if (rooms[col.R].x_max_world < x)
                rooms[col.R].x_max_world = x;
            if (rooms[col.R].y_max_world < y)
                rooms[col.R].y_max_world = y;

            if (col == Color.White)
                return;//Don't want to mess with no room

            // Only R is compared against the neighbors, so alpha marks already written to earlier
            // cells do not change this test or the room lookups in update.
            Color[] adjacent_tiles = adjColor(room_col, x, y);
            bool is_wall = false;
            for (int i = 0; i < adjacent_tiles.Length; i++)
            {
                if (adjacent_tiles[i].R != col.R)
                {
                    is_wall = true;
                    break;
                }
            }
            if (is_wall)
                room_col[x + y * floor_width].A = 0;
        }

        /// <summary>
        /// Turns one ground pixel into the cell's floor_look, wall flag and switch pillar state.
        /// Some colors also create a board piece or a buried item, registered in the id grid and in
        /// the cell's room. Colors are tested in order, and any color not listed throws, which
        /// loadFloor logs.
        /// </summary>
        private void textureHandleGround(Color col, int x, int y, List<BoardPiece> boardpieces, Color[] ground, List<Pickup> pickups_list, Color room_color)
        {
            if (col == key[key_floor_normal])
            {
                bool is_safe = false;
                walls[x, y] = false;
                int image = 0;
                // Rerolls the brick variant until it differs from every plain floor tile to the
                // left, upper-left, up and upper-right, which the row-major scan has already set.
                // If the left neighbor uses variant 3 and the roll is 3, the loop rolls again.
                // With 12 variants and at most 4 neighbors, a free variant always exists, so the
                // loop ends.
                while (!is_safe)
                {
                    is_safe = true;
                    image = image_random.Next(0, count_floor_tile);
                    Point adj_tile = new Point();
                    for (int i = 0; i < flr_sim_chk.Length; i++)
                    {
                        // Skips offsets that fall off the left, top or right edge. None of the
                        // offsets points downward, so no bottom check is needed.
                        if (x + flr_sim_chk[i].X < 0 || y + flr_sim_chk[i].Y < 0 || x + flr_sim_chk[i].X >= floor_width)
                            continue;
                        adj_tile.X = x + flr_sim_chk[i].X;
                        adj_tile.Y = y + flr_sim_chk[i].Y;
                        if (floor_look[adj_tile.X, adj_tile.Y].type == FLOOR_LOOK.FLOOR && floor_look[adj_tile.X, adj_tile.Y].random_number == image)
                        {
                            image = image_random.Next(0, count_floor_tile);
                            is_safe = false;
                            break;
                        }
                    }
                }
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.FLOOR, image);
                floor_look[x, y].image1.sprite = SpriteHolder.FloorGroundBrick(image);
                // Plain floor cells clear any switch pillar state on the cell.
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
            }
            else if (col == Color.White)
            {
                // White on the ground layer is empty black space and blocks movement like a wall.
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.BLACK, 0);
                walls[x, y] = true;
            }
            else if (col == key[key_floor_wall])
            {
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                Color[] adj_color = adjColor(ground, x, y);
                // transitionTile chooses the wall tile by comparing the 3x3 ground neighborhood
                // with the wall color. Its result is both the FloorLook number and the sprite
                // selector.
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.WALL, (int)Wall.transitionTile(adj_color, key[key_floor_wall]));
                floor_look[x, y].image1.sprite = SpriteHolder.FloorWall(Wall.transitionTile(adj_color, key[key_floor_wall]));
                walls[x, y] = true;
            }
            else if (col == key[flr_stone_floor])
            {
                walls[x, y] = false;
                int image = 0;
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                Color[] adj_color = adjColor(ground, x, y);
                // Stone floor and the dirt floor below both use PitfallOpen.holeTile. It picks an
                // edge shape from the 3x3 neighborhood compared with this cell's color, and a
                // random variant is then drawn from that shape's sprite list.
                TRANSITION_TILE tile = PitfallOpen.holeTile(adj_color, col);
                image = image_random.Next(0, SpriteHolder.floor_ground_stone[(int)tile].Length);
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.FLOOR, image);
                floor_look[x, y].image1.sprite = SpriteHolder.floorStone(tile, floor_look[x, y].random_number);
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
            }
            else if (col == key[21])
            {
                walls[x, y] = false;
                int image = 0;
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                Color[] adj_color = adjColor(ground, x, y);
                TRANSITION_TILE tile = PitfallOpen.holeTile(adj_color, col);
                image = image_random.Next(0, SpriteHolder.floor_ground_dirt[(int)tile].Length);
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.FLOOR, image);
                floor_look[x, y].image1.sprite = SpriteHolder.floorDirt(tile, image);
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
            }

            //sheet elemets
            else if (col == key[25])
            {
                // A Wall board piece blocks this cell, while a random brick floor is drawn beneath
                // it.
                id_board_piece[x, y] = boardpieces.Count;
                boardpieces.Add(new Wall(dungeon, new Point(x, y), boardpieces.Count, floor_level));
                rooms[room_color.R].pieces_in_room.Add(boardpieces[boardpieces.Count - 1]);
                walls[x, y] = true;
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.FLOOR, image_random.Next(0, count_floor_tile));
                floor_look[x, y].image1.sprite = SpriteHolder.FloorGroundBrick(floor_look[x, y].random_number);
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
            }
            else if (col == key[flr_pilar_blue])
            {

                // Switch pillars leave walls false; switchActingAsWall decides at run time whether
                // they block. Blue and red pillars always use brick variant 0.
                switch_pillars[x, y] = SWITCH_SPOT.BLUE;
                switch_pillars_draw[x, y] = new DrawData();
                switch_pillars_draw[x, y].sprite = SpriteHolder.floor_switch_blue[1];
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.FLOOR, 0);
                floor_look[x, y].image1.sprite = SpriteHolder.FloorGroundBrick(floor_look[x, y].random_number);
                walls[x, y] = false;
            }
            else if (col == key[flr_pilar_red])
            {
                switch_pillars[x, y] = SWITCH_SPOT.RED;
                switch_pillars_draw[x, y] = new DrawData();
                switch_pillars_draw[x, y].sprite = SpriteHolder.floor_switch_red[1];
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.FLOOR, 0);
                floor_look[x, y].image1.sprite = SpriteHolder.FloorGroundBrick(floor_look[x, y].random_number);
                walls[x, y] = false;

            }
            else if (col == key[flr_wall_torch])
            {
                // Torch and mana tower cells are black ground with a blocking board piece on top.
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.BLACK, 0);
                id_board_piece[x, y] = boardpieces.Count;
                boardpieces.Add(new Torch(dungeon, new Point(x, y), boardpieces.Count, floor_level));
                rooms[room_color.R].pieces_in_room.Add(boardpieces[boardpieces.Count - 1]);
                walls[x, y] = true;
            }
            else if (col == key[10])//mana tower
            {
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.BLACK, 0);
                id_board_piece[x, y] = boardpieces.Count;
                boardpieces.Add(new DralaTra.BoardPieces.ManaTower(dungeon, new Point(x, y), boardpieces.Count, floor_level));
                rooms[room_color.R].pieces_in_room.Add(boardpieces[boardpieces.Count - 1]);
                walls[x, y] = true;
            }
            else if (col == key[19])//stairs down
            {
                // Both stair kinds stay walkable, and their positions are stored so update can
                // detect the player standing on them.
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.BLACK, 0);
                walls[x, y] = false;
                id_board_piece[x, y] = boardpieces.Count;
                boardpieces.Add(new Stairs(dungeon, new Point(x, y), boardpieces.Count, floor_level, false));
                rooms[room_color.R].pieces_in_room.Add(boardpieces[boardpieces.Count - 1]);
                stairs_down.Add(new Point(x, y));
            }
            else if (col == key[20])//stairs up
            {
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.BLACK, 0);
                walls[x, y] = false;
                id_board_piece[x, y] = boardpieces.Count;
                boardpieces.Add(new Stairs(dungeon, new Point(x, y), boardpieces.Count, floor_level, true));
                rooms[room_color.R].pieces_in_room.Add(boardpieces[boardpieces.Count - 1]);
                stairs_up.Add(new Point(x, y));
            }
            else if (col == key[4])//CASH
            {
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.FLOOR, 0);
                floor_look[x, y].image1.sprite = SpriteHolder.FloorGroundBrick(floor_look[x, y].random_number);
                id_board_piece[x, y] = boardpieces.Count;
                boardpieces.Add(new DralaTra.BoardPieces.Shop(dungeon, new Point(x, y), boardpieces.Count, floor_level));
                rooms[room_color.R].pieces_in_room.Add(boardpieces[boardpieces.Count - 1]);
            }
            else if (col == key[28])
            {
                // The cell is registered and blocked only if the new GoldPillar reports isAlive.
                // Otherwise the piece is dropped and the cell stays plain floor, with walls left
                // at its default false.
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.FLOOR, 0);
                floor_look[x, y].image1.sprite = SpriteHolder.FloorGroundBrick(floor_look[x, y].random_number);
                GoldPillar pil = new GoldPillar(dungeon, new Point(x, y), boardpieces.Count, floor_level);
                if (pil.isAlive)
                {
                    walls[x, y] = true;
                    id_board_piece[x, y] = boardpieces.Count;
                    boardpieces.Add(pil);
                    rooms[room_color.R].pieces_in_room.Add(pil);
                }
            }
            //pickups
            else if (col == key[23])
            {
                // The buried item's FloorLook number is the dungeon's floor type for this level,
                // and the same type is passed to the item.
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.BURIED, (int)dungeon.floorType(floor_level));
                id_pickups[x, y] = pickups_list.Count;
                pickups_list.Add(new ItemBuried(dungeon, new Point(x, y), pickups_list.Count, room_color, dungeon.floorType(floor_level), floor_level));
                rooms[room_color.R].items_in_room.Add(pickups_list[pickups_list.Count - 1]);
                walls[x, y] = false;

            }
            //others
            else if (col == key[16])
            {
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.BLACK, 0);
                walls[x, y] = false;
                id_board_piece[x, y] = boardpieces.Count;
                boardpieces.Add(new DralaTra.BoardPieces.Hole(dungeon, new Point(x, y), boardpieces.Count, floor_level));
                rooms[room_color.R].pieces_in_room.Add(boardpieces[boardpieces.Count - 1]);
            }
            else if (col == key[6])
            {
                switch_pillars[x, y] = SWITCH_SPOT.GOLD;
                switch_pillars_draw[x, y] = new DrawData();
                switch_pillars_draw[x, y].sprite = SpriteHolder.floor_switch_gold[1];
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.FLOOR, image_random.Next(0, count_floor_tile));
                floor_look[x, y].image1.sprite = SpriteHolder.FloorGroundBrick(floor_look[x, y].random_number);
                walls[x, y] = false;
            }
            else if (col == key[2])
            {
                switch_pillars[x, y] = SWITCH_SPOT.GREEN;
                switch_pillars_draw[x, y] = new DrawData();
                switch_pillars_draw[x, y].sprite = SpriteHolder.floor_switch_green[1];
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.FLOOR, image_random.Next(0, count_floor_tile));
                floor_look[x, y].image1.sprite = SpriteHolder.FloorGroundBrick(floor_look[x, y].random_number);
                walls[x, y] = false;
            }
            else if (col == key[11])
            {
                switch_pillars[x, y] = SWITCH_SPOT.PURPLE;
                switch_pillars_draw[x, y] = new DrawData();
                switch_pillars_draw[x, y].sprite = SpriteHolder.floor_switch_purple[1];
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.FLOOR, image_random.Next(0, count_floor_tile));
                floor_look[x, y].image1.sprite = SpriteHolder.FloorGroundBrick(floor_look[x, y].random_number);
                walls[x, y] = false;
            }
            else if (col == key[13])
            {

                // Silver and master key doors receive id_board_piece by reference and are given
                // the adjacent colors, instead of this branch writing the id grid itself.
                Color[] adj = adjColor(ground, x, y);
                boardpieces.Add(new SilverKeyDoor(dungeon, new Point(x, y), boardpieces.Count,
                    DralaTra.Pickups.TABLET_PIECE.LEFT,
                    dungeon.floorType(floor_level), adj, key[key_floor_wall],
                    floor_level,
                    ref id_board_piece));

                rooms[room_color.R].pieces_in_room.Add(boardpieces[boardpieces.Count - 1]);
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.FLOOR, image_random.Next(0, count_floor_tile));
                floor_look[x, y].image1.sprite = SpriteHolder.FloorGroundBrick(floor_look[x, y].random_number);
                walls[x, y] = false;
            }
            else if (col == key[14])
            {
                Color[] adj = adjColor(ground, x, y);
                boardpieces.Add(new SilverKeyDoor(dungeon, new Point(x, y), boardpieces.Count,
                    DralaTra.Pickups.TABLET_PIECE.RIGHT,
                    dungeon.floorType(floor_level), adj, key[key_floor_wall],
                    floor_level,
                    ref id_board_piece));

                rooms[room_color.R].pieces_in_room.Add(boardpieces[boardpieces.Count - 1]);
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.FLOOR, image_random.Next(0, count_floor_tile));
                floor_look[x, y].image1.sprite = SpriteHolder.FloorGroundBrick(floor_look[x, y].random_number);
                walls[x, y] = false;
            }
            else if (col == key[12])
            {
                Color[] adj = adjColor(ground, x, y);
                boardpieces.Add(new SilverKeyDoor(dungeon, new Point(x, y), boardpieces.Count,
                    DralaTra.Pickups.TABLET_PIECE.TOP,
                    dungeon.floorType(floor_level), adj, key[key_floor_wall],
                    floor_level,
                     ref id_board_piece));

                rooms[room_color.R].pieces_in_room.Add(boardpieces[boardpieces.Count - 1]);
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.FLOOR, image_random.Next(0, count_floor_tile));
                floor_look[x, y].image1.sprite = SpriteHolder.FloorGroundBrick(floor_look[x, y].random_number);
                walls[x, y] = false;
            }
            else if (col == key[9])
            {

                // The master key door gets the floor type and the id grid in the same way as the
                // silver doors.
                boardpieces.Add(new MasterKeyDoor(dungeon, new Point(x, y), boardpieces.Count, dungeon.floorType(floor_level), floor_level, ref id_board_piece));

                rooms[room_color.R].pieces_in_room.Add(boardpieces[boardpieces.Count - 1]);
                switch_pillars[x, y] = SWITCH_SPOT.NONE;
                floor_look[x, y] = new FloorLook(FLOOR_LOOK.FLOOR, image_random.Next(0, count_floor_tile));
                floor_look[x, y].image1.sprite = SpriteHolder.FloorGroundBrick(floor_look[x, y].random_number);
                walls[x, y] = false;
            }
            else
            {
                // Unknown ground colors throw with the cell position and color, and loadFloor
                // prints the message.
                throw new Exception("in textureHandleGround at " + x + "," + y + " with color" + col.ToString());
            }
        }

        /// <summary>
        /// Reads the condition layer. Camera anchors are stored in world units (cell times 60),
        /// gray pillars are set, and three colors create door switch pickups with different flag
        /// pairs: key[11] gives true,true, key[12] false,true and key[13] true,false. key[14] only
        /// prints a console message and places nothing. Any other non-White color becomes a
        /// RoomActivation in the cell's room.
        /// </summary>
        private void textureHandleCondition(Color col, int x, int y, List<Pickup> items, Color room_col)
        {
            if (col == Color.White)
                return;
            else if (col == key[con_camera_pos])
                rooms[room_col.R].camera_positions.Add(new Vector2(x * 60, y * 60));
            else if (col == key[con_pillar])
            {
                // A gray pillar is only drawn; switchActingAsWall never returns true for GRAY.
                switch_pillars[x, y] = SWITCH_SPOT.GRAY;
                switch_pillars_draw[x, y] = new DrawData();
                switch_pillars_draw[x, y].sprite = SpriteHolder.floor_switch_gray;
            }
            else if (col == key[11])
            {
                id_pickups[x, y] = items.Count;
                items.Add(new ItemDoorSwitch(dungeon, new Point(x, y), items.Count, true, true, dungeon.floorType(floor_level), floor_level));
                rooms[room_col.R].items_in_room.Add(items[items.Count - 1]);
            }
            else if (col == key[12])
            {
                id_pickups[x, y] = items.Count;
                items.Add(new ItemDoorSwitch(dungeon, new Point(x, y), items.Count, false, true, dungeon.floorType(floor_level), floor_level));
                rooms[room_col.R].items_in_room.Add(items[items.Count - 1]);
            }
            else if (col == key[13])
            {
                id_pickups[x, y] = items.Count;
                items.Add(new ItemDoorSwitch(dungeon, new Point(x, y), items.Count, true, false, dungeon.floorType(floor_level), floor_level));
                rooms[room_col.R].items_in_room.Add(items[items.Count - 1]);
            }
            else if (col == key[14])
            {
                Console.WriteLine("ALEX THIS IS A BUTTON YOU HAVE NOT CHANGED.... FIX NOW floor" + floor_level + "x" + x + "y" + y);
            }
            else
                rooms[room_col.R].room_activation.Add(new RoomActivation(new Point(x, y), col));
        }

        /// <summary>
        /// Returns the 3x3 block around (x, y) in row-major order, with the center at index 4 and
        /// off-map cells filled with White. At (0, 0), indexes 0, 1, 2, 3 and 6 are White.
        /// </summary>
        public Color[] adjColor(Color[] col_array, int x, int y)
        {
            Color[] adj_color = new Color[9];
            int adj_iter = 0;
            for (int y_curser = y - 1; y_curser <= y + 1; y_curser++)
            {
                // A row outside the map still fills its three slots, so every neighbor keeps the
                // same index position.
                if (y_curser < 0 || y_curser >= floor_height)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        adj_color[adj_iter] = Color.White;
                        adj_iter++;
                    }
                    continue;
                }
                for (int x_curser = x - 1; x_curser <= x + 1; x_curser++)
                {
                    if (x_curser < 0 || x_curser >= floor_width)
                    {
                        adj_color[adj_iter] = Color.White;
                    }
                    else
                        adj_color[adj_iter] = getColor(col_array, x_curser, y_curser);
                    adj_iter++;
                }
            }
            return adj_color;
        }

        /// <summary>
        /// Each trap gets the next index in trps as its id_traps entry and joins the room's trap
        /// list. The key_trap_ code passed to each constructor is the one handlePitfall compares
        /// with sprite_index. An open pitfall creates no trap and only changes floor_look. White
        /// means no trap, and any other color throws.
        /// </summary>
        private void textureHandleTrap(Color col, int x, int y, List<TrapSpot> trps, Color[] trap_layer, Color room_col)
        {
            if (col == key[trp_arrow])//arrow edit
            {
                {
                    trps.Add(new DralaTra.Traps.Arrow(new Point(x, y), false, key_trap_arrow, dungeon));
                    id_traps[x, y] = trps.Count - 1;
                    rooms[room_col.R].traps_in_room.Add(trps[trps.Count - 1]);
                }
            }
            else if (col == key[10])
            {
                trps.Add(new DralaTra.Traps.Rock(new Point(x, y), false, key_trap_rock, dungeon));
                id_traps[x, y] = trps.Count - 1;
                rooms[room_col.R].traps_in_room.Add(trps[trps.Count - 1]);
            }
            else if (col == key[12])
            {
                trps.Add(new TrapSpot(new Point(x, y), false, key_trap_flame, dungeon));
                id_traps[x, y] = trps.Count - 1;
                rooms[room_col.R].traps_in_room.Add(trps[trps.Count - 1]);
            }
            else if (col == key[26])//falling spike, loose
            {
                // Falling spikes are given their room as well as being listed in it.
                trps.Add(new FallingSpike(dungeon, new Point(x, y), FALLING_SPIKE_TYPE.LOOSE, rooms[room_col.R]));
                id_traps[x, y] = trps.Count - 1;
                rooms[room_col.R].traps_in_room.Add(trps[trps.Count - 1]);
            }
            else if (col == key[27])//falling spike, timed
            {
                trps.Add(new FallingSpike(dungeon, new Point(x, y), FALLING_SPIKE_TYPE.TIMED, rooms[room_col.R]));
                id_traps[x, y] = trps.Count - 1;
                rooms[room_col.R].traps_in_room.Add(trps[trps.Count - 1]);
            }
            else if (col == key[28])//falling spike, trigger
            {
                trps.Add(new FallingSpike(dungeon, new Point(x, y), FALLING_SPIKE_TYPE.TRIGGER, rooms[room_col.R]));
                id_traps[x, y] = trps.Count - 1;
                rooms[room_col.R].traps_in_room.Add(trps[trps.Count - 1]);
            }
            else if (col == key[trp_pitfall])//pitfall edit
            {
                // Builds the same 3x3 block that adjColor would, but from the trap layer, so the
                // pitfall can shape its edges by which neighbors are pitfalls too.
                Color[] adj_color = new Color[9];
                int adj_iter = 0;
                for (int y_curser = y - 1; y_curser <= y + 1; y_curser++)
                {
                    if (y_curser < 0 || y_curser >= floor_height)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            adj_color[adj_iter] = Color.White;
                            adj_iter++;
                        }
                        continue;
                    }
                    for (int x_curser = x - 1; x_curser <= x + 1; x_curser++)
                    {
                        if (x_curser < 0 || x_curser >= floor_width)
                        {
                            adj_color[adj_iter] = Color.White;
                        }
                        else
                            adj_color[adj_iter] = getColor(trap_layer, x_curser, y_curser);
                        adj_iter++;
                    }
                }
                trps.Add(new DralaTra.Traps.Pitfall(new Point(x, y), false, key_trap_pitfall, dungeon, adj_color, key[14]));
                id_traps[x, y] = trps.Count - 1;
                rooms[room_col.R].traps_in_room.Add(trps[trps.Count - 1]);
            }
            else if (col == key[trp_pitfall_open])
            {
                Color[] adj_color = new Color[9];
                int adj_iter = 0;
                for (int y_curser = y - 1; y_curser <= y + 1; y_curser++)
                {
                    if (y_curser < 0 || y_curser >= floor_height)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            adj_color[adj_iter] = Color.White;
                            adj_iter++;
                        }
                        continue;
                    }
                    for (int x_curser = x - 1; x_curser <= x + 1; x_curser++)
                    {
                        if (x_curser < 0 || x_curser >= floor_width)
                        {
                            adj_color[adj_iter] = Color.White;
                        }
                        else
                            adj_color[adj_iter] = getColor(trap_layer, x_curser, y_curser);
                        adj_iter++;
                    }
                }

                // Relies on the ground handler having already set floor_look for this cell.
                // random_number is reused to store the hole's edge shape as a byte.
                floor_look[x, y].image2 = new DrawData();
                TRANSITION_TILE tile = PitfallOpen.holeTile(adj_color, key[trp_pitfall_open]);
                floor_look[x, y].image2.sprite = SpriteHolder.pitfallHole(tile);
                floor_look[x, y].type = FLOOR_LOOK.PITFALL;
                floor_look[x, y].random_number = (byte)tile;
            }
            else if (col == key[trp_spike])//spike edit
            {
                trps.Add(new TrapSpot(new Point(x, y), false, key_trap_spike, dungeon));
                id_traps[x, y] = trps.Count - 1;
                rooms[room_col.R].traps_in_room.Add(trps[trps.Count - 1]);
            }
            else if (col == Microsoft.Xna.Framework.Color.White)
            {

            }
            else
            {
                throw new Exception("in textureHandleTrap at " + x + "," + y + " with color" + col.ToString());
            }
        }



        /// <summary>
        /// Marks oil on the cell and builds an Oil from its 3x3 oil-layer neighborhood, so its look
        /// depends on which neighbors also hold oil. White means no oil, and any other color
        /// throws.
        /// </summary>
        private void textureHandleOil(Color col, int x, int y, Color[] oil)
        {
            if (col == key[oil_color])
            {
                floor_oil[x, y] = true;
                Color[] adj_color = new Color[9];
                int adj_iter = 0;
                for (int y_curser = y - 1; y_curser <= y + 1; y_curser++)
                {
                    if (y_curser < 0 || y_curser >= floor_height)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            adj_color[adj_iter] = Color.White;
                            adj_iter++;
                        }
                        continue;
                    }
                    for (int x_curser = x - 1; x_curser <= x + 1; x_curser++)
                    {
                        if (x_curser < 0 || x_curser >= floor_width)
                        {
                            adj_color[adj_iter] = Color.White;
                        }
                        else
                            adj_color[adj_iter] = getColor(oil, x_curser, y_curser);
                        adj_iter++;
                    }
                }
                floor_oil_image[x, y] = new Oil(adj_color, key[oil_color], new Point(x, y));
            }
            else if (col == Color.White)
            {

            }
            else
            {
                throw new Exception("in textureHandleOil at " + x + "," + y + " with color" + col.ToString());
            }
        }

        /// <summary>
        /// Sets the byte effect index for a cell, where 0 means no effect. key[25] draws a random
        /// effect from 10 to 18 and key[15] one from 1 to 9, since the upper bound of Next is
        /// exclusive.
        /// </summary>
        private void textureHandleGroundEffect(Color col, Color[] ge, int x, int y)
        {
            // A nonzero effect already stored for the cell is kept.
            if (floor_ground_effect[x, y] != 0)
                return;
            if (col == Color.White)
                floor_ground_effect[x, y] = 0;
            else if (col == key[25])
                floor_ground_effect[x, y] = (byte)image_random.Next(10, 19);
            else if (col == key[15])
                floor_ground_effect[x, y] = (byte)image_random.Next(1, 10);
            else if (col.B > 100 && col.B < SpriteHolder.ground_effects.Length + 100)
                floor_ground_effect[x, y] = (byte)(col.B - 100);
            else
            {
                // The cell is cleared before throwing, so a bad color leaves no effect.
                floor_ground_effect[x, y] = 0;
                throw new Exception("in textureHandleGE at " + x + "," + y + " with color" + col.ToString());
            }
        }

        /// <summary>
        /// Places at most one pickup per item-layer pixel and lists it in the cell's room. Each id
        /// is itm.Count before the Add, so it equals the pickup's index in pickups, which update
        /// reads through id_number. White is empty, and any color not listed throws.
        /// </summary>
        private void textureHandleItem(Color col, int x, int y, List<Pickup> itm, Color room_col)
        {
            if (col == Color.White)
            {

            }
            else if (col == key[itm_chest])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.Pickups.ItemChest(dungeon, new Point(x, y), itm.Count, floor_level));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[27])//breakable items
            {

                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.BoardPieces.ItemBreakableItem(dungeon, new Point(x, y), itm.Count, room_col, floor_level));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[itm_dynomite])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new ItemDynomite(dungeon, new Point(x, y), itm.Count, floor_level));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[19])//switch
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.Pickups.ItemDoorSwitch(dungeon, new Point(x, y), itm.Count, false, false, dungeon.floorType(floor_level), floor_level));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[itm_bronze_coin])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new ItemCoinBronze(dungeon, new Point(x, y), itm.Count, floor_level));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[16])//corrupt
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new ItemCoinSilver(dungeon, new Point(x, y), itm.Count, floor_level));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[itm_gold_coin])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new ItemCoin(dungeon, new Point(x, y), itm.Count, floor_level));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[itm_extra_life])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.Pickups.ItemExtraLife(dungeon, new Point(x, y), itm.Count, floor_level));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[itm_note])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.Pickups.ItemNote(dungeon, new Point(x, y), itm.Count, floor_level));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[28])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.Pickups.ItemMana(dungeon, new Point(x, y), itm.Count, floor_level));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[26])
            {
                id_pickups[x, y] = itm.Count;
                // ItemMasterChest receives a numeric code and the player's matching collected
                // flag, read once at load time.
                itm.Add(new DralaTra.Pickups.ItemMasterChest(dungeon, new Point(x, y), itm.Count, 115, floor_level, dungeon.player.collected_ice_ring));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[4])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.Pickups.ItemSwitchBlue(dungeon, new Point(x, y), itm.Count, floor_level));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[13])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.Pickups.ItemFairy(dungeon,new Point( x, y), itm.Count, floor_level));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[itm_switch_red])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.Pickups.ItemSwitchRed(dungeon, new Point(x, y), itm.Count, floor_level));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[itm_token_gold])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.Pickups.ItemMasterChest(dungeon, new Point(x, y), itm.Count, 104, floor_level, dungeon.player.collected_token_gold));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[25])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.Pickups.ItemMasterChest(dungeon,new Point(x, y), itm.Count, 114, floor_level, dungeon.player.collected_dynamite));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[itm_token_grn])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.Pickups.ItemMasterChest(dungeon, new Point(x, y), itm.Count, 102, floor_level, dungeon.player.collected_token_green));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[itm_token_prp])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.Pickups.ItemMasterChest(dungeon, new Point(x, y), itm.Count, 103, floor_level, dungeon.player.collected_token_purple));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[12])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.Pickups.ItemTorch(dungeon, new Point(x, y), itm.Count, floor_level));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[itm_checkpoint])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.Pickups.ItemCheckPoint(dungeon, new Point(x, y), itm.Count, floor_level));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[17])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.Pickups.ItemMasterChest(dungeon, new Point(x, y), itm.Count, 101, floor_level, dungeon.player.collected_gas_mask));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[itm_rubber_boots])
            {
                id_pickups[x, y] = itm.Count;
                itm.Add(new DralaTra.Pickups.ItemMasterChest(dungeon, new Point(x, y), itm.Count, 100, floor_level, dungeon.player.collected_rubber_boots));
                rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
            }
            else if (col == key[itm_rare_coin])
            {
                // A rare coin is placed only if has_rare_coin was set before loadFloor. Otherwise
                // the cell stays empty without an error.
                if (has_rare_coin)
                {
                    id_pickups[x, y] = itm.Count;
                    itm.Add(new DralaTra.Pickups.ItemRareCoin(dungeon, new Point(x, y), itm.Count, floor_level));
                    rooms[room_col.R].items_in_room.Add(itm[itm.Count - 1]);
                }
            }
            else
                throw new Exception("in textureHandleItem at " + x + "," + y + " with color" + col.ToString());
        }

        /// <summary>
        /// Creates board pieces from the monster layer and adds them to the cell's room, except
        /// FillerSquare. The dragon marker colors create chest pickups instead. Timing marker
        /// colors are accepted without placing anything, because cannon and wheel bases read them
        /// from their neighbors. Any other non-White color throws.
        /// </summary>
        private void textureHandleMonster(Color col, int x, int y, Color[] sheet, List<BoardPiece> pieces, List<Pickup> list_pickups, Color room_col)
        {
            if (col == Color.White)
            {

            }
            else
                //monster/boss edit
                if (col == key[mon_cannon_base])//cannon base
                {
                    int time = 0;
                    DIRECTION direct = DIRECTION.UP;

                    // Looks for a timing marker among the BoardPiece.directions neighbors. The
                    // first marker found in that order sets the timing from 1 to 4, and its index
                    // m becomes the DIRECTION. If the marker in slot 2 is key[16], the result is
                    // time 3 and (DIRECTION)2.
                    for (int m = 0; m < BoardPiece.directions.Length; m++)
                    {
                        Color test = getColor(sheet,
                            x + BoardPiece.directions[m].X,
                            y + BoardPiece.directions[m].Y);

                        if (test == key[mon_cannon_one])
                        {
                            time = 1;
                            direct = (DIRECTION)m;
                            break;
                        }
                        else if (test == key[20])
                        {
                            time = 2;
                            direct = (DIRECTION)m;
                            break;
                        }
                        else if (test == key[16])
                        {
                            time = 3;
                            direct = (DIRECTION)m;
                            break;
                        }
                        else if (test == key[19])
                        {
                            time = 4;
                            direct = (DIRECTION)m;
                            break;
                        }
                    }
                    // A cannon with no adjacent marker throws, and no piece is created for it.
                    if (time == 0)
                        throw new Exception("Cannon at:" + new Point(x, y).ToString() + " has 0 timming");
                    id_board_piece[x, y] = pieces.Count;
                    Cannon cannon = new Cannon(dungeon, new Point(x, y), pieces.Count, time, direct, floor_level);
                    pieces.Add(cannon);
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[18])//wheel base
                {
                    int time = 0;
                    DIRECTION direct = DIRECTION.UP;

                    for (int m = 0; m < BoardPiece.directions.Length; m++)
                    {
                        Color test = getColor(sheet,
                            x + BoardPiece.directions[m].X,
                            y + BoardPiece.directions[m].Y);

                        if (test == key[mon_cannon_one])
                        {
                            time = 1;
                            direct = (DIRECTION)m;
                            break;
                        }
                        else if (test == key[20])
                        {
                            time = 2;
                            direct = (DIRECTION)m;
                            break;
                        }
                        else if (test == key[16])
                        {
                            time = 3;
                            direct = (DIRECTION)m;
                            break;
                        }
                        else if (test == key[19])
                        {
                            time = 4;
                            direct = (DIRECTION)m;
                            break;
                        }
                    }
                    // Unlike the cannon, a wheel base with no marker is still created, with time 0
                    // and direction UP.
                    id_board_piece[x, y] = pieces.Count;
                    WheelBase cannon = new WheelBase(dungeon, new Point(x, y), pieces.Count, time, direct, floor_level);
                    pieces.Add(cannon);
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[10])//small crab
                {
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new SmallCrab(dungeon, new Point(x, y), pieces.Count, floor_level));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[3])//debre
                {
                    // Debris replaces the floor_look set by the ground layer with a random brick,
                    // sets ground effect 51 and clears the wall flag. The monster layer is read
                    // after the ground and ground-effect layers, so these values stay.
                    switch_pillars[x, y] = SWITCH_SPOT.NONE;
                    floor_look[x, y] = new FloorLook(FLOOR_LOOK.FLOOR, image_random.Next(0, count_floor_tile));
                    floor_look[x, y].image1.sprite = SpriteHolder.FloorGroundBrick(floor_look[x, y].random_number);
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new Debrie(dungeon, new Point(x, y), pieces.Count, floor_level));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                    floor_ground_effect[x, y] = 51;
                    walls[x, y] = false;
                }
                else if (col == key[5])//gas tower
                {
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new GasTower(dungeon, new Point(x, y), pieces.Count, floor_level));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[8])//scorpion
                {
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new Scorpion(dungeon, new Point(x, y), pieces.Count, floor_level));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[0])//blue flame boss
                {
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new BossBlueFlame(dungeon, new Point(x, y), pieces.Count, floor_level));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[11])//large crab
                {
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new LargeCrab(dungeon, new Point(x, y), pieces.Count, floor_level));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[22])//spiner purple
                {
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new MonsterSpinnerPurple(new Point(x, y), dungeon, pieces.Count, floor_level, false));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[15])//spiner purple cw
                {
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new MonsterSpinnerPurple(new Point(x, y), dungeon, pieces.Count, floor_level, true));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[17])//boulder
                {
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new Boulder(dungeon, new Point(x, y), pieces.Count, floor_level));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[2])//spiner green
                {
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new DralaTra.BoardPieces.MonsterSpinnerGreen(new Point(x, y), dungeon, pieces.Count, floor_level, false));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[26])//spiner green cw
                {
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new DralaTra.BoardPieces.MonsterSpinnerGreen(new Point(x, y), dungeon, pieces.Count, floor_level, true));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[mon_spot_light])//spotlight
                {
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new DralaTra.BoardPieces.Spot(new Point(x, y), dungeon, pieces.Count, floor_level));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[6])//spiner gold
                {
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new MonsterSpinnerGold(new Point(x, y), dungeon, pieces.Count, floor_level, false));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[7])//spiner gold
                {
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new MonsterSpinnerGold(new Point(x, y), dungeon, pieces.Count, floor_level, true));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[mon_boss_spot])//boss spot
                {
                    // The boss spotlight receives the live pieces list, the id grid, the content
                    // manager and its room. Its id is set to pieces.Count before the Add, so it
                    // matches its index.
                    DralaTra.BoardPieces.Boss_Spot.BossSpotlight bs = new DralaTra.BoardPieces.Boss_Spot.BossSpotlight(
                        dungeon, new Point(x, y), pieces.Count, floor_level, dungeon.event_handler, pieces, id_board_piece,
                        SpriteHolder.content, rooms[room_col.R]);
                    bs.id = pieces.Count;
                    id_board_piece[x, y] = bs.id;
                    pieces.Add(bs);
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[1])//crab hole
                {
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new CrabHole(dungeon, new Point(x, y), pieces.Count, floor_level));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                    floor_ground_effect[x, y] = (byte)51;
                }
                else if (col == key[23])//crab
                {
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new GiantCrab(dungeon, new Point(x, y), pieces.Count, floor_level));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[27])//lava bubble
                {
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new LavaBubble(new Point(x, y), dungeon, pieces.Count, floor_level));
                    rooms[room_col.R].pieces_in_room.Add(pieces[pieces.Count - 1]);
                }
                else if (col == key[13])//dragon left
                {
                    // The dragon markers create chest pickups whose collected flag is whether the
                    // player already holds that tablet piece for this floor type.
                    id_pickups[x, y] = list_pickups.Count;
                    list_pickups.Add(new DralaTra.Pickups.ItemMasterChest(dungeon, new Point(x, y), list_pickups.Count, 106, floor_level, dungeon.player.hasTablet(dungeon.floorType(floor_level), DralaTra.Pickups.TABLET_PIECE.LEFT)));
                    rooms[room_col.R].items_in_room.Add(list_pickups[list_pickups.Count - 1]);
                }
                else if (col == key[14])//dragon right
                {
                    id_pickups[x, y] = list_pickups.Count;
                    list_pickups.Add(new DralaTra.Pickups.ItemMasterChest(dungeon, new Point(x, y), list_pickups.Count, 107, floor_level, dungeon.player.hasTablet(dungeon.floorType(floor_level), DralaTra.Pickups.TABLET_PIECE.RIGHT)));
                    rooms[room_col.R].items_in_room.Add(list_pickups[list_pickups.Count - 1]);
                }
                else if (col == key[12])//dragon top
                {
                    id_pickups[x, y] = list_pickups.Count;
                    list_pickups.Add(new DralaTra.Pickups.ItemMasterChest(dungeon, new Point(x, y), list_pickups.Count, 105, floor_level, dungeon.player.hasTablet(dungeon.floorType(floor_level), DralaTra.Pickups.TABLET_PIECE.TOP)));
                    rooms[room_col.R].items_in_room.Add(list_pickups[list_pickups.Count - 1]);
                }
                else if (col == key[9])//dragon center
                {
                    id_pickups[x, y] = list_pickups.Count;
                    list_pickups.Add(new DralaTra.Pickups.ItemMasterChest(dungeon, new Point(x, y), list_pickups.Count, 108, floor_level, dungeon.player.hasTablet(dungeon.floorType(floor_level), DralaTra.Pickups.TABLET_PIECE.CENTER)));
                    rooms[room_col.R].items_in_room.Add(list_pickups[list_pickups.Count - 1]);
                }
                else if (col == key[28])
                {
                    // FillerSquare gets an id and a board piece slot but is not added to the room,
                    // so the room loops in update never run it.
                    id_board_piece[x, y] = pieces.Count;
                    pieces.Add(new DralaTra.BoardPieces.FillerSquare(dungeon, new Point(x, y), pieces.Count, floor_level));
                }
                else if (col == key[24] || col == key[20] || col == key[16] || col == key[19])
                {
                    //already done but not an error
                }
                else
                {
                    // Unknown monster colors throw with the cell position, and loadFloor prints
                    // the message.
                    throw new Exception("in textureHandleMonster at" + x + "," + y + " with color" + col.ToString());
                }
        }


        /// <summary>
        /// Marks gas on the cell and picks one of four gas sprites at random. White means no gas,
        /// and any other color throws.
        /// </summary>
        private void textureHandleGas(Color col, int x, int y)
        {
            if (col == key[gas_color])
            {
                floor_gas[x, y] = true;
                floor_gas_draw_data[x, y] = new DrawData();
                floor_gas_draw_data[x, y].sprite = SpriteHolder.EffectGas(image_random.Next(0, 4));
            }
            else if (col == Color.White)
            {

            }
            else
            {
                throw new Exception("in textureHandleGas at" + x + "," + y + " with color" + col.ToString());
            }
        }

        /// <summary>
        /// Reads a flat row-major texture buffer. With a floor width of 40, cell (3, 2) is index
        /// 83.
        /// </summary>
        public Color getColor(Color[] data, int x, int y)
        {
            return data[x + y * floor_width];
        }

        /// <summary>
        /// Resets all per-floor state from the given size and floor number, and must run before any
        /// layer handler. The width and height parameters hide the fields of the same name until
        /// they are assigned.
        /// </summary>
        private void setupBase(int floor, int floor_width, int floor_height)
        {

            this.floor_level = floor;
            // The seed depends on the floor number, so the random tile choices repeat for each
            // floor.
            image_random = new Random(random_seed + floor);
            this.floor_height = floor_height;
            // 256 slots, one for every possible red channel value of a room color.
            rooms = new Room[256];
            this.floor_width = floor_width;
            player_items = new List<PlayerItem>();
            walls = new bool[floor_width, floor_height];
            floor_oil = new bool[floor_width, floor_height];
            floor_gas = new bool[floor_width, floor_height];
            floor_oil_image = new Oil[floor_width, floor_height];
            switch_pillars_draw = new DrawData[floor_width, floor_height];
            switch_pillars = new SWITCH_SPOT[floor_width, floor_height];
            id_board_piece = new int[floor_width, floor_height];
            id_pickups = new int[floor_width, floor_height];
            id_traps = new int[floor_width, floor_height];
            floor_look = new FloorLook[floor_width, floor_height];
            floor_ground_effect = new byte[floor_width, floor_height];
            room_activations = new List<RoomActivation>();
            floor_gas_draw_data = new DrawData[floor_width, floor_height];
            // One PitfallOpen per floor, updated each frame by update and updateCen.
            master_pitfall = new DralaTra.Traps.PitfallOpen(dungeon, this);

            // Offsets to the left, upper-left, upper and upper-right neighbors, which a row-major
            // scan has already filled when a cell is reached.
            flr_sim_chk = new Point[4];
            flr_sim_chk[0] = new Point(-1, 0);
            flr_sim_chk[1] = new Point(-1, -1);
            flr_sim_chk[2] = new Point(0, -1);
            flr_sim_chk[3] = new Point(1, -1);

            // The id grids start empty everywhere, because 0 would point at the first piece, trap
            // or pickup.
            for (int y = 0; y < floor_height; y++)
            {
                for (int x = 0; x < floor_width; x++)
                {
                    id_traps[x, y] = NULL_ID;
                    id_board_piece[x, y] = NULL_ID;
                    id_pickups[x, y] = NULL_ID;
                }
            }
        }

        //dispose
        public void dispose()
        {
            // Each collection is checked for null before its members are disposed, so dispose can
            // also run on a floor whose load did not finish. Everything is then set to null.
            dungeon = null;
            if (rooms != null)
                foreach (Room R in rooms)
                    if (R != null)
                        R.dispose();
            rooms = null;
            current_room = null;
            if (board_pieces != null)
                foreach (BoardPiece B in board_pieces)
                    B.dispose();
            board_pieces = null;
            if (pickups != null)
                foreach (Pickup i in pickups)
                    i.dispose();
            pickups = null;
            if (trapspots != null)
                foreach (TrapSpot T in trapspots)
                    T.dispose();
            trapspots = null;
            floor_look = null;
            floor_ground_effect = null;
            switch_pillars_draw = null;
            switch_pillars = null;
            floor_gas_draw_data = null;
            floor_oil_image = null;
            if (master_pitfall != null)
                master_pitfall.dispose();
            master_pitfall = null;
        }

        /// <summary>
        /// Grid size in cells, and the floor number passed to loadFloor.
        /// </summary>
        public int floor_width, floor_height, floor_level;
        /// <summary>
        /// Indexed by the red channel of a room color; entries stay null for unused values.
        /// </summary>
        public Room[] rooms;

        /// <summary>
        /// current_room is the Room at slot cur_room. cur_room, prev_room and last_room are room
        /// slot numbers used by update to detect a room change.
        /// </summary>
        public Room current_room;
        public byte cur_room, prev_room, last_room;
        public bool update_which;


        public double frame1_time, frame2_time;


        /// <summary>
        /// id_board_piece holds an index into board_pieces or NULL_ID per cell, and id_traps does
        /// the same for trapspots.
        /// </summary>
        public int[,] id_board_piece;
        public BoardPiece[] board_pieces;
        public int[,] id_traps;
        public TrapSpot[] trapspots;

        /// <summary>
        /// pitfall_group_totals holds the number of cells in each pitfall group, indexed by the
        /// group number stored on each Pitfall.
        /// </summary>
        public int[] pitfall_group_totals;
        public DralaTra.Traps.PitfallOpen master_pitfall;
        /// <summary>
        /// id_pickups holds an index into pickups or NULL_ID per cell.
        /// </summary>
        public int[,] id_pickups;
        public Pickup[] pickups;
        /// <summary>
        /// Temporary objects that update runs each frame, removing any whose update returns false.
        /// </summary>
        public List<PlayerItem> player_items;

        /// <summary>
        /// true where a cell blocks movement. Switch pillars stay false here and are checked
        /// through switchActingAsWall.
        /// </summary>
        public bool[,] walls;

        /// <summary>
        /// Must be set before loadFloor for rare coins to be placed.
        /// </summary>
        public bool has_rare_coin;

        /// <summary>
        /// Oil presence per cell and, where present, the Oil that chose its look from its
        /// neighbors.
        /// </summary>
        public bool[,] floor_oil;
        public Oil[,] floor_oil_image;

        /// <summary>
        /// Gas presence per cell and its chosen gas sprite.
        /// </summary>
        public bool[,] floor_gas;
        public DrawData[,] floor_gas_draw_data;

        /// <summary>
        /// Stair cells that update compares with the player's position.
        /// </summary>
        public List<Point> stairs_up = new List<Point>(), stairs_down = new List<Point>();

        /// <summary>
        /// Pillar color per cell, NONE for ordinary cells, with the draw data for each pillar.
        /// </summary>
        public SWITCH_SPOT[,] switch_pillars;
        public DrawData[,] switch_pillars_draw;
        /// <summary>
        /// Chooses whether red (true) or blue (false) pillars act as walls.
        /// </summary>
        public bool switch_blue_down;

        public FloorLook[,] floor_look;
        /// <summary>
        /// Effect index per cell, where 0 means none.
        /// </summary>
        public byte[,] floor_ground_effect;
        /// <summary>
        /// Seeded in setupBase, so tile variants depend only on the floor number and the scan
        /// order.
        /// </summary>
        private Random image_random;

        private Dungeon dungeon;

        //to read
        private Point[] flr_sim_chk;
        /// <summary>
        /// Activations waiting to be handed to rooms at the end of loadFloor.
        /// </summary>
        List<RoomActivation> room_activations;
        /// <summary>
        /// Room map kept from loading. The red channel names the room, and alpha 0 marks a room
        /// border cell.
        /// </summary>
        public Color[] col_rooms;

        /// <summary>
        /// Only stores the dungeon; loadFloor must run before update, updateCen or
        /// switchActingAsWall.
        /// </summary>
        public Floor(Dungeon dungeon)
        {
            this.dungeon = dungeon;
        }

        /// <summary>
        /// Runs one frame and returns a code for the caller. 0 means continue or a room change. 1
        /// means the player stepped on stairs down and -1 stairs up. 2 means the death sequence has
        /// ended, and 3 means it ended with death_by equal to 40.
        /// </summary>
        public int update(GameTime game_time, Player player)
        {
            try
            {
                // During a cinematic, the player, room change, stairs and board pieces are
                // skipped, but items, pitfalls, traps and the room itself still update.
                if (dungeon.gameState != DUNGEON_STATE.CENIMATIC)
                {
                    if (player.isAlive)
                        player.update(game_time);
                    else
                    {
                        bool player_dead = true;
                        player_dead = player.updateDeath(game_time);
                        if (!player_dead)
                        {
                            // updateDeath returning false ends the death sequence; while it
                            // returns true, the frame continues.
                            if (player.death_by == 40)
                                return 3;
                            return 2;
                        }
                    }

                    //check room then update,
                    cur_room = getColor(col_rooms, player.position_current.X, player.position_current.Y).R;
                    // cur_room was just read from the red channel of the player's cell in
                    // col_rooms; the alpha border marks do not affect it.
                    current_room = rooms[cur_room];

                    // On entering a new room, the room left is saved in last_room, the state
                    // switches to CHANGING_ROOM and the frame ends at once. prev_room is updated
                    // first, so the next frame runs normally in the new room.
                    if (cur_room != prev_room)
                    {
                        last_room = prev_room;
                        dungeon.gameState = DUNGEON_STATE.CHANGING_ROOM;
                        prev_room = cur_room;
                        return 0;
                    }
                    prev_room = cur_room;

                    // An item whose update returns false is removed, and i-- makes the next pass
                    // read the item that moved into slot i.
                    for (int i = 0; i < player_items.Count; i++)
                    {
                        bool removed = player_items[i].update(game_time);
                        if (!removed)
                        {
                            player_items.RemoveAt(i);
                            i--;
                        }
                    }

                    // Stepping onto a stair cell while not already on_stairs sets reload_position
                    // one row below it. The frame then ends with 1 for down, or -1 for the up
                    // stairs below.
                    foreach (Point p in stairs_down)
                    {
                        if (player.position_current == p && !player.on_stairs)
                        {
                            player.reload_position = player.position_current;
                            player.reload_position.Y++;
                            return 1;
                        }

                    }
                    foreach (Point p in stairs_up)
                    {
                        if (player.position_current == p && !player.on_stairs)
                        {
                            player.reload_position = player.position_current;
                            player.reload_position.Y++;
                            return -1;
                        }
                    }

                    // Each board piece in the current room runs the update for its state. Pieces
                    // in any other state are not updated.
                    for (int i = 0; i < current_room.pieces_in_room.Count; i++)
                    {
                        switch (current_room.pieces_in_room[i].curState)
                        {
                            case BP_STATE.ALIVE:
                                current_room.pieces_in_room[i].update(game_time);
                                break;
                            case BP_STATE.DEAD:
                                current_room.pieces_in_room[i].updateDead(game_time);
                                break;
                            case BP_STATE.DYING:
                                current_room.pieces_in_room[i].updateDying(game_time);
                                break;
                            case BP_STATE.FROZEN:
                                current_room.pieces_in_room[i].updateFrozen(game_time);
                                break;
                        }
                    }
                } //If Cinematic return
                //update current room sprites/pickups
                for (int i = 0; i < current_room.items_in_room.Count; i++)
                {
                    // When an active item's update returns true, a notification is shown at the
                    // pickup's world position and the item is marked inactive. It therefore
                    // notifies once and is not updated again while inactive.
                    if (current_room.items_in_room[i].active)
                        if (current_room.items_in_room[i].update(game_time))
                        {
                            HUD.addNotification(pickups[current_room.items_in_room[i].id_number].notification,
                                Camera.WorldPosition(Point.Zero, pickups[current_room.items_in_room[i].id_number].position, Point.Zero, 0
                                ));
                            current_room.items_in_room[i].active = false;
                        }

                }
                //update master pitfall
                master_pitfall.update(game_time);
                // The static on_pitfall flag is cleared after the master pitfall updates and
                // before the room's traps update.
                DralaTra.Traps.Pitfall.on_pitfall = false;

                for (int i = 0; i < current_room.traps_in_room.Count; i++)
                {
                    current_room.traps_in_room[i].update(game_time);
                }
                // The room itself updates last, after its pieces, items and traps.
                current_room.update(game_time);
            }

            catch (Exception e)
            {
                // Any exception in the frame is caught, only its message is read, and the frame
                // returns 0.
                string s = e.Message;
            }

            return 0;
        }

        /// <summary>
        /// Cinematic update. The camera controls choose which groups run this frame: the player,
        /// board pieces, items or traps. The order within each group is the same as in update, and
        /// it always returns 0.
        /// </summary>
        public int updateCen(GameTime game_time, Player player)
        {
            CameraControls cont = Camera.CameraControls;
            //update current room sprites/pickups
            if (cont.u_player)
                player.updateCenimatic(game_time, cont);
            if (cont.u_bp)
            {
                for (int i = 0; i < current_room.pieces_in_room.Count; i++)
                {
                    switch (current_room.pieces_in_room[i].curState)
                    {
                        case BP_STATE.ALIVE:
                            current_room.pieces_in_room[i].update(game_time);
                            break;
                        case BP_STATE.DEAD:
                            current_room.pieces_in_room[i].updateDead(game_time);
                            break;
                        case BP_STATE.DYING:
                            current_room.pieces_in_room[i].updateDying(game_time);
                            break;
                        case BP_STATE.FROZEN:
                            current_room.pieces_in_room[i].updateFrozen(game_time);
                            break;
                    }
                }
            }
            if (cont.u_item)
            {

                for (int i = 0; i < current_room.items_in_room.Count; i++)
                {
                    if (current_room.items_in_room[i].active)
                        if (current_room.items_in_room[i].update(game_time))
                        {
                            HUD.addNotification(pickups[current_room.items_in_room[i].id_number].notification,
                                Camera.WorldPosition(Point.Zero, pickups[current_room.items_in_room[i].id_number].position, Point.Zero, 0
                                ));
                            current_room.items_in_room[i].active = false;
                        }

                }
            }
            if (cont.u_trap)
            {
                master_pitfall.update(game_time);
                DralaTra.Traps.Pitfall.on_pitfall = false;

                for (int i = 0; i < current_room.traps_in_room.Count; i++)
                {
                    current_room.traps_in_room[i].update(game_time);
                }
            }
            return 0;
        }

        /// <summary>
        /// Whether a switch pillar blocks the cell right now. Plain cells never block. With
        /// switch_blue_down set, red pillars block; otherwise blue pillars block. Purple, green and
        /// gold pillars block until the player has collected the token of that color, and gray
        /// never blocks. For example, a blue pillar blocks while switch_blue_down is false and
        /// opens once it is true.
        /// </summary>
        public bool switchActingAsWall(Point position)
        {
            if (switch_pillars[position.X, position.Y] == SWITCH_SPOT.NONE)
                return false;

            if (switch_blue_down)
            {
                if (switch_pillars[position.X, position.Y] == SWITCH_SPOT.RED)
                    return true;
            }
            else
            {
                if (switch_pillars[position.X, position.Y] == SWITCH_SPOT.BLUE)
                    return true;
            }

            if (switch_pillars[position.X, position.Y] == SWITCH_SPOT.PURPLE)
            {
                if (!dungeon.player.collected_token_purple)
                    return true;
            }
            if (switch_pillars[position.X, position.Y] == SWITCH_SPOT.GREEN)
            {
                if (!dungeon.player.collected_token_green)
                    return true;
            }
            if (switch_pillars[position.X, position.Y] == SWITCH_SPOT.GOLD)
            {
                if (!dungeon.player.collected_token_gold)
                    return true;
            }

            return false;
        }


    }
}
