/*
 * Draws the dungeon's paper map, either a whole floor or a single room, by laying pieces of each
 * floor's map texture onto the screen and drawing markers for chests, stairs, holes, shops, tablet
 * doors and the player on top. The constructor builds a table of rooms per floor from fixed
 * texture positions and atlas rectangles, then scans each room's board pieces and items once to
 * sort those markers into lists. drawMap and drawMiniMap read that table every frame, turn world
 * positions into map pixels, and share a timer that makes doors for the player's current shard and
 * the player's hat marker blink.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using DralaTra.BoardPieces;
using DralaTra.Pickups;

namespace DralaTra
{
    /// <summary>
    /// Keeps per-room map data for every floor and draws it on the full map and the minimap. The
    /// door and hat blinking state is kept between draw calls.
    /// </summary>
    public class Map
    {
        /// <summary>
        /// Factor from world positions to map pixels. A piece at world (10, 20) is drawn 40 px
        /// right and 80 px down from the map's origin.
        /// </summary>
        private const float map_scale = 4;
        private const float mini_map_scale = 6;
        /// <summary>
        /// Indexed by floor, then room. setupRooms adds rooms in order, so room_data[f][i]
        /// describes dungeon.floors[f].rooms[i], and drawMiniMap depends on that when it looks up a
        /// room by index.
        /// </summary>
        List<RoomData>[] room_data;

        Dungeon dungeon;
        /// <summary>
        /// Captured once at construction. The door checks use this reference, while the hat marker
        /// reads dungeon.player again on every draw.
        /// </summary>
        Player player;

        double show_hat_timer;
        double show_door_timer;
        /// <summary>
        /// Blink phase for the hat marker on the full map. It is copied from show_door each time
        /// the door blink flips, so the two blink together.
        /// </summary>
        bool show_hat;
        /// <summary>
        /// Blink phase for doors that match the player's current shard. While it is false, such
        /// doors show only if they are unlocked.
        /// </summary>
        bool show_door;
        /// <summary>
        /// HUD decorations for the full map. They are built at the end of setupRooms and drawn
        /// first by drawMap.
        /// </summary>
        Sprite north_arrow;
        Sprite scale_image;
        /// <summary>
        /// Requires dungeon.player to be set, and needs at least three floors holding at least 35,
        /// 33 and 22 rooms, because setupRooms indexes those entries directly. Marker lists are
        /// filled here once, so pieces or items added to a room later do not appear on the map.
        /// </summary>
        public Map(Dungeon dungeon, ContentManager content)
        {
            this.dungeon = dungeon;
            this.player = dungeon.player;
            // There is one list per dungeon floor, but setupRooms fills only the first three.
            this.room_data = new List<RoomData>[dungeon.floors.Length];
            for (int i = 0; i < dungeon.floors.Length; i++)
            {
                this.room_data[i] = new List<RoomData>();
            }

            // This must run before the scan below, because the scan walks the RoomData entries
            // that setupRooms creates.
            setupRooms(content);
            for(int floors =0; floors < room_data.Length; floors++)
            {
                for (int rooms = 0; rooms < room_data[floors].Count; rooms++)
                {
                    // Each room is scanned inside its own try, so a failure stops only that room's
                    // scan and leaves later rooms untouched.
                    try
                    {
                        RoomData rd = room_data[floors][rooms];
                        for (int pieces = 0; pieces < rd.room_ref.pieces_in_room.Count; pieces++)
                        {
                            // Pieces are classified by their numeric board_piece_type and then
                            // cast with `as`. If a code and a class disagree, the cast gives null:
                            // a hole, stair or shop entry would then be stored as null, and a door
                            // would throw at door_reference.
                            if (rd.room_ref.pieces_in_room[pieces].board_piece_type == 19)
                            {
                                //hole
                                rd.holes.Add(rd.room_ref.pieces_in_room[pieces] as Hole);
                            }
                            else if (rd.room_ref.pieces_in_room[pieces].board_piece_type == 25)
                            {
                                //stairs
                                rd.stairs.Add(rd.room_ref.pieces_in_room[pieces] as Stairs);
                            }
                            else if (rd.room_ref.pieces_in_room[pieces].board_piece_type == 23)
                            {
                                //silver key door
                                SilverKeyDoor door = rd.room_ref.pieces_in_room[pieces] as SilverKeyDoor;
                                // The map stores the door the key door refers to, not the key door
                                // piece. drawMap and drawMiniMap later read it as a TabletDoor for
                                // its position, key and unlocked state.
                                rd.doors.Add(door.door_reference);
                            }
                            else if (rd.room_ref.pieces_in_room[pieces].board_piece_type == 24)
                            {
                                //master key door
                                MasterKeyDoor door = rd.room_ref.pieces_in_room[pieces] as MasterKeyDoor;
                                rd.doors.Add(door.door_reference);
                            }
                            else if (rd.room_ref.pieces_in_room[pieces].board_piece_type == 26)
                            {
                                //Shop
                                Shop sh = rd.room_ref.pieces_in_room[pieces] as Shop;
                                rd.shops.Add(sh);
                            }
                        }
                        // Only items with type 116 are tracked, as chests whose open or closed
                        // state picks the marker sprite.
                        for (int items = 0; items < rd.room_ref.items_in_room.Count; items++)
                        {
                            if (rd.room_ref.items_in_room[items].type == 116)
                            {
                                //chests
                                rd.chest.Add(rd.room_ref.items_in_room[items] as ItemMasterChest);
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // The exception is swallowed. Markers this room collected before the
                        // failure stay in its lists, and the remaining pieces are skipped.
                        Console.Write("e");
                    }
                }
            }
        }
        /// <summary>
        /// After this call, room_data is null. drawMap then only logs the resulting exception, and
        /// drawMiniMap throws to its caller, so neither should be called afterwards.
        /// </summary>
        public void dispose()
        {
            this.room_data = null;
        }
        /// <summary>
        /// Fills room_data by hand. Each entry gets the floor's map texture, the floor index, the
        /// room's pixel offset on the floor map, the dungeon room it mirrors and the atlas
        /// rectangle cut from that texture. The order of lines fixes the room index on the map.
        /// </summary>
        private void setupRooms(ContentManager content)
        {
            // ContentManager caches by asset name, so loading "floor 1 map" again for each room
            // returns the same texture instead of a new copy.
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(447, 221), dungeon.floors[0].rooms[0],new Rectangle(0, 405,61, 122)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(399, 224), dungeon.floors[0].rooms[1],new Rectangle(699, 247,62, 123)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(308, 263), dungeon.floors[0].rooms[2],new Rectangle(0, 0,104, 247)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(166, 440), dungeon.floors[0].rooms[3],new Rectangle(389, 0,185, 183)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(209, 290), dungeon.floors[0].rooms[4],new Rectangle(574, 0,112, 174)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(210, 190), dungeon.floors[0].rooms[5],new Rectangle(61, 405,132, 117)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(443, 350), dungeon.floors[0].rooms[6],new Rectangle(624, 527,108, 78)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(483, 306), dungeon.floors[0].rooms[7],new Rectangle(319, 627,110, 71)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(538, 369), dungeon.floors[0].rooms[8],new Rectangle(752, 627,41, 41)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(569, 349), dungeon.floors[0].rooms[9],new Rectangle(119, 627, 71,75)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(480, 395), dungeon.floors[0].rooms[10],new Rectangle(0, 247,137, 158)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(282, 1), dungeon.floors[0].rooms[11],new Rectangle(429, 627,60, 70)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(276, 54), dungeon.floors[0].rooms[12],new Rectangle(546, 527,78, 83)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(212, -8), dungeon.floors[0].rooms[13],new Rectangle(210, 247,79, 146)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(254, 124), dungeon.floors[0].rooms[14],new Rectangle(615, 405,113, 107)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(291, 218), dungeon.floors[0].rooms[15],new Rectangle(696, 627, 56,43)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(148, 104), dungeon.floors[0].rooms[16],new Rectangle(103, 527,119, 99)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(87, 184), dungeon.floors[0].rooms[17], new Rectangle(563, 247,136, 127)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(124, 298), dungeon.floors[0].rooms[18], new Rectangle(0, 527,103, 100)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(37, 137), dungeon.floors[0].rooms[19],new Rectangle(0, 627,119, 76)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(135, -10), dungeon.floors[0].rooms[20],new Rectangle(289, 247,98, 136)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(76, -11), dungeon.floors[0].rooms[21],new Rectangle(387, 247, 93,136)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(338, 0), dungeon.floors[0].rooms[22],new Rectangle(480, 247,83, 136)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(359, 122), dungeon.floors[0].rooms[23],new Rectangle(556, 627,50, 45)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(396, 10), dungeon.floors[0].rooms[24],new Rectangle(260, 0,129, 194)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(359, 161), dungeon.floors[0].rooms[25],new Rectangle(190, 627,75, 74)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(342, 212), dungeon.floors[0].rooms[26],new Rectangle(489, 627, 67,63)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(412, 184), dungeon.floors[0].rooms[27],new Rectangle(606, 627, 90,44)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(474, 126), dungeon.floors[0].rooms[28],new Rectangle(193, 405,113, 116)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(498, 227), dungeon.floors[0].rooms[29],new Rectangle(265, 627,54, 74)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(390, 373), dungeon.floors[0].rooms[30],new Rectangle(137, 247, 73, 147)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(348, 507), dungeon.floors[0].rooms[31],new Rectangle(104, 0,156, 209)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(219, 582), dungeon.floors[0].rooms[32],new Rectangle(306, 405, 146, 114)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(311, 704), dungeon.floors[0].rooms[33],new Rectangle(222, 527,324, 99)));
            room_data[0].Add(new RoomData(content.Load<Texture2D>("floor 1 map"), 0, new Vector2(492, 583), dungeon.floors[0].rooms[34],new Rectangle(452, 405,163, 113)));

            // Floor 2's rooms come from their own texture. As on floor 1, positions are relative
            // to the map origin that drawMap uses, 50 px right of the paper corner.
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(302, 452), dungeon.floors[1].rooms[0], new Rectangle(0, 389,114, 112)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(306, 388), dungeon.floors[1].rooms[1], new Rectangle(238, 501,92, 80)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(285, 309), dungeon.floors[1].rooms[2], new Rectangle(0, 501,149, 93)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(415, 343), dungeon.floors[1].rooms[3], new Rectangle(232, 594,76, 42)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(425, 288), dungeon.floors[1].rooms[4], new Rectangle(378, 501, 84,68)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(195, 315), dungeon.floors[1].rooms[5], new Rectangle(404, 389,103, 100)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(158, 398), dungeon.floors[1].rooms[6], new Rectangle(0, 219,162, 170)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(91, 427), dungeon.floors[1].rooms[7], new Rectangle(114, 389,83, 111)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(103, 392), dungeon.floors[1].rooms[8], new Rectangle(54, 594, 62,53)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(401, 462), dungeon.floors[1].rooms[9], new Rectangle(690, 219,100, 115)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(385, 561), dungeon.floors[1].rooms[10], new Rectangle(289, 389,115,101)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(439, 359), dungeon.floors[1].rooms[11], new Rectangle(149, 501,89, 82)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(486, 409), dungeon.floors[1].rooms[12], new Rectangle(162, 219,132, 140)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(489, 535), dungeon.floors[1].rooms[13], new Rectangle(197, 389,92,104)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(371, 202), dungeon.floors[1].rooms[14], new Rectangle(457, 219,98, 125)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(622, 356), dungeon.floors[1].rooms[15], new Rectangle(0, 594,54, 54)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(536, 253), dungeon.floors[1].rooms[16], new Rectangle(540, 0,114, 185)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(516, 362), dungeon.floors[1].rooms[17], new Rectangle(668, 501,46, 58)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(610, 462), dungeon.floors[1].rooms[18], new Rectangle(462, 501,44, 66)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(571, 514), dungeon.floors[1].rooms[19], new Rectangle(201, 0,171, 211)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(278, 279), dungeon.floors[1].rooms[20], new Rectangle(179, 594,53, 47)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(188, 78), dungeon.floors[1].rooms[21], new Rectangle(0, 0,201, 219)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(373, 120), dungeon.floors[1].rooms[22], new Rectangle(507, 389,112, 95)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(230, 7), dungeon.floors[1].rooms[23], new Rectangle(294, 219,163, 139)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(177, 233), dungeon.floors[1].rooms[24], new Rectangle(714, 501,53, 55)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(67, 138), dungeon.floors[1].rooms[25], new Rectangle(555, 219,135, 121)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(503, 228), dungeon.floors[1].rooms[26], new Rectangle(330, 501,48, 68)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(505, 179), dungeon.floors[1].rooms[27], new Rectangle(612, 501,56, 60)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(452, 0), dungeon.floors[1].rooms[28], new Rectangle(372,0,168, 187)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(452, 195), dungeon.floors[1].rooms[29], new Rectangle(116, 594,63, 51)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(455, 232), dungeon.floors[1].rooms[30], new Rectangle(561, 501,51, 60)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(394, 384), dungeon.floors[1].rooms[31],new Rectangle(619, 389,109, 95)));
            room_data[1].Add(new RoomData(content.Load<Texture2D>("floor 2 map"), 1, new Vector2(330, 260), dungeon.floors[1].rooms[32], new Rectangle(506, 501,55, 63)));

            // Floor 3 uses its own texture in the same layout. It is the last floor given rooms,
            // so any further floors keep empty lists.
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(268, 490), dungeon.floors[2].rooms[0], new Rectangle(168, 0,233,215)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(267, 492), dungeon.floors[2].rooms[1], new Rectangle(683, 415, 88,101)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(199, 492), dungeon.floors[2].rooms[2], new Rectangle(367, 552,88, 83)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(205, 361), dungeon.floors[2].rooms[3], new Rectangle(540, 239,210, 155)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(210, 332), dungeon.floors[2].rooms[4], new Rectangle(435, 415,73, 106)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(345, 368), dungeon.floors[2].rooms[5], new Rectangle(521, 552,56, 67)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(349, 198), dungeon.floors[2].rooms[6], new Rectangle(0, 239,188, 176)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(395, 356), dungeon.floors[2].rooms[7], new Rectangle(206, 415,104, 116)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(371, 153), dungeon.floors[2].rooms[8], new Rectangle(214, 552,70, 91)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(417, 81), dungeon.floors[2].rooms[9], new Rectangle(428, 239,112, 157)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(509, 85), dungeon.floors[2].rooms[10], new Rectangle(0, 0,168, 239)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(540, 194), dungeon.floors[2].rooms[11], new Rectangle(188, 239,240, 161)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(621, 307), dungeon.floors[2].rooms[12], new Rectangle(310, 415,125, 111)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(545, 399), dungeon.floors[2].rooms[13], new Rectangle(0, 552,144, 95)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(180, 246), dungeon.floors[2].rooms[14], new Rectangle(0, 415,206, 137)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(172, 71), dungeon.floors[2].rooms[15], new Rectangle(525, 0,199, 189)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(185, 0), dungeon.floors[2].rooms[16], new Rectangle(508, 415,175, 105)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(0, 0), dungeon.floors[2].rooms[17], new Rectangle(144, 552,70, 91)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(206, 293), dungeon.floors[2].rooms[18], new Rectangle(577, 552,61, 49)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(448, 442), dungeon.floors[2].rooms[19], new Rectangle(455, 552,66, 74)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(479, 486), dungeon.floors[2].rooms[20], new Rectangle(401, 0, 124,206)));
            room_data[2].Add(new RoomData(content.Load<Texture2D>("floor 3 map"), 2, new Vector2(473, 415), dungeon.floors[2].rooms[21],new Rectangle(284, 552,83, 85)));
            // Rectangle is a struct, so each array built from r holds its own copy, and r can be
            // reset for the next texture.
            Rectangle r = new Rectangle();

            Texture2D map = content.Load<Texture2D>("menu/HUD/NorthArrow");
            r.X = 0;
            r.Y = 0;
            r.Width = map.Bounds.Width;
            r.Height = map.Bounds.Height;
            this.north_arrow = new Sprite(map, 1, 1,new Rectangle[] { r }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            // The origin is at the bottom-left, so the arrow's bottom-left corner sits at (-125,
            // 795). drawMap gives this position to drawHud together with the paper corner.
            this.north_arrow.setOrigin(0, r.Height);
            this.north_arrow.position = new Vector2(-125, 795);
            map = content.Load<Texture2D>("menu/HUD/Scale");
            r.X = 0;
            r.Y = 0;
            r.Width = map.Bounds.Width;
            r.Height = map.Bounds.Height;
            this.scale_image = new Sprite(map, 1, 1, new Rectangle[] { r }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            // The origin is at the bottom-right, so the scale's bottom-right corner is placed at
            // (880, 810).
            this.scale_image.setOrigin(r.Width, r.Height);
            this.scale_image.position = new Vector2(880, 810);
               
        }
        /// <summary>
        /// Draws one floor's full map with top_left_paper as the paper corner, and advances the
        /// blink timers. Any exception is logged and ends the rest of the frame's map drawing,
        /// including the timer update.
        /// </summary>
        public void drawMap(SpriteBatch sb, Vector2 top_left_paper, int floor, GameTime game_time)
        {

           try
            {
            north_arrow.drawHud(sb, top_left_paper);
            scale_image.drawHud(sb, top_left_paper);
            // Room positions and markers are measured from 50 px right of the paper corner. The
            // shift is undone before the level tabs are drawn.
            top_left_paper.X += 50;

            Vector2 v = new Vector2();
            // All visible room images are drawn in this first pass, so no room image is drawn
            // after a marker from the second pass.
            for (int i = 0; i< room_data[floor].Count; i++ )
            {
                if (room_data[floor][i].Visible)
                {
                    sb.Draw(room_data[floor][i].image, top_left_paper + room_data[floor][i].position, room_data[floor][i].source, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                    
                }
            }
            for (int i = 0; i < room_data[floor].Count; i++)
            {
                if (room_data[floor][i].Visible)
                {
                    // The same world-to-map step is used for every marker: copy the world
                    // position, multiply by map_scale, and add the shifted corner. With the corner
                    // at (150, 100), a chest at (30, 40) is drawn at (270, 260).
                    foreach (ItemMasterChest c in room_data[floor][i].chest)
                    {
                        v.X = c.position.X;
                        v.Y = c.position.Y;
                        v *= map_scale;
                        if (c.getState == CHEST_STATE.CLOSED)
                        {
                            SpriteHolder.map_chest_close.draw(sb, top_left_paper + v);
                        }
                        else
                            SpriteHolder.map_chest_open.draw(sb, top_left_paper + v);
                    }
                    foreach (Stairs s in room_data[floor][i].stairs)
                    {
                        v.X = s.position_current.X;
                        v.Y = s.position_current.Y;
                        v *= map_scale;
                        if (s.going_up)
                        {
                            SpriteHolder.map_stairs_up.draw(sb, top_left_paper + v);
                        }
                        else
                            SpriteHolder.map_stairs_down.draw(sb, top_left_paper + v);
                    }
                    foreach (Hole h in room_data[floor][i].holes)
                    {
                        v.X = h.position_current.X;
                        v.Y = h.position_current.Y;
                        v *= map_scale;
                        SpriteHolder.map_hole.draw(sb, top_left_paper + v);
                    }
                    foreach (Shop sh in room_data[floor][i].shops)
                    {
                        v.X = sh.position_current.X;
                        v.Y = sh.position_current.Y;
                        v *= map_scale;
                        SpriteHolder.map_shop.draw(sb, top_left_paper + v);
                    }
                    // Each tablet door is drawn with the sprite for the shard it needs. Only the
                    // four listed pieces have sprites, so any other value draws nothing.
                    foreach(TabletDoor d in room_data[floor][i].doors)
                    {
                        v.X = d.position.X;
                        v.Y = d.position.Y;
                        v *= map_scale;

                        // Doors for the shard the player currently holds blink. In the off phase
                        // they are skipped unless already unlocked, so unlocked ones stay visible.
                        if (d.key_needed == (TABLET_PIECE)player.currentShard()){
                            if (!show_door)
                            {
                                if (!d.unlocked)
                                    continue;
                            }
                            switch (d.key_needed)
                            {
                                case TABLET_PIECE.CENTER:
                                    SpriteHolder.map_sh_center.draw(sb, v+top_left_paper);
                                    break;
                                case TABLET_PIECE.LEFT:
                                    SpriteHolder.map_sh_left.draw(sb, v+top_left_paper);
                                    break;
                                case TABLET_PIECE.RIGHT:
                                    SpriteHolder.map_sh_right.draw(sb, v+top_left_paper);
                                    break;
                                case TABLET_PIECE.TOP:
                                    SpriteHolder.map_sh_top.draw(sb, v+top_left_paper);
                                    break;
                            }

                        }
                        else
                        switch (d.key_needed)
                        {
                            case TABLET_PIECE.CENTER:
                                SpriteHolder.map_sh_center.draw(sb, v+top_left_paper);
                                break;
                            case TABLET_PIECE.LEFT:
                                SpriteHolder.map_sh_left.draw(sb, v+top_left_paper);
                                break;
                            case TABLET_PIECE.RIGHT:
                                SpriteHolder.map_sh_right.draw(sb, v+top_left_paper);
                                break;
                            case TABLET_PIECE.TOP:
                                SpriteHolder.map_sh_top.draw(sb, v+top_left_paper);
                                break;
                        }
                    }
                }
            }

            // The timers grow by real frame time. The door timer drives the blink, and the hat
            // follows it through show_hat.
            show_hat_timer += game_time.ElapsedGameTime.TotalSeconds;
            show_door_timer += game_time.ElapsedGameTime.TotalSeconds;
            // Subtracting 0.5 instead of resetting to zero keeps the leftover time, so the phase
            // flips every half second on average. At 0.52 s the phase flips and 0.02 s carries
            // over. drawMiniMap advances the same timer, so drawing both maps in one frame makes
            // the blink run twice as fast.
            if (show_door_timer > 0.5)
            {
                show_door_timer -= 0.5;
                this.show_door = !this.show_door;
                this.show_hat = this.show_door;
            }
            // The player's hat is shown only when the floor on screen is the one the player is on,
            // and only in the on phase of the blink.
            if (dungeon.current_floor == floor && this.show_hat)
            {
                v.X = dungeon.player.position_current.X;
                v.Y = dungeon.player.position_current.Y;
                v *= map_scale;
                SpriteHolder.map_hat.draw(sb, v + top_left_paper);
            }
            top_left_paper.X -= 50;
            // Draws one tab for each of three levels, down the left of the paper, and puts the
            // cursor on the tab of the floor on screen. v starts at the corner and is then added
            // to the corner again, so the corner counts twice. With the corner at (600, 100) and i
            // = 1, the sheet goes at (625, 330).
            for (int i = 0; i < 3; i++)
            {
                v = top_left_paper;

                v.X -= 575;
                v.Y += (i * 160 - 30);
                SpriteHolder.map_sheet.draw(sb, v + top_left_paper);
                if(floor == i)
                    SpriteHolder.map_cursor.draw(sb, v + top_left_paper);
                // The label is drawn 70 px below the sheet position and centred there, because the
                // origin is half the measured text size.
                v.Y += 70;
                sb.DrawString(SpriteHolder.notification_font, "Level"+(i+1), v +top_left_paper, Color.Black, 0, SpriteHolder.notification_font.MeasureString("Level" + (i + 1))/2, 1, SpriteEffects.None, 0);
            }

           }
            
            catch (Exception e)
            {
                // Only the message is printed, and the stack trace is dropped.
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Draws a single room, centred in a 300-pixel square whose top-right corner is top_left,
        /// with its markers and the hat. The SpriteBatch must already be begun when this is called.
        /// It is left begun with default settings, not the caller's.
        /// </summary>
        public void drawMiniMap(SpriteBatch sb, Vector2 top_left, int floor, int room, GameTime game_time)
        {
            RoomData rd = room_data[floor][room];
            Vector2 top_left_paper = top_left;
            // These lines centre the room's atlas cut in the square. For a 100×80 cut, X moves
            // left by 300 - 100 = 200 and Y moves down by (300 - 80)/2 = 110, which leaves 100 px
            // of margin on each side horizontally.
            top_left_paper.X -= (300 - (300 - rd.source.Width) / 2f);
            top_left_paper.Y += (300 - rd.source.Height) / 2f;
            // The batch is restarted in Immediate mode, so the shader pass applied next affects
            // the room image drawn straight after it. NonPremultiplied blending is used for that
            // one draw.
            sb.End();
            sb.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            // Only the first pass of the current technique is applied.
            SpriteHolder.hud_inverter_shader.CurrentTechnique.Passes[0].Apply();

            sb.Draw(rd.image, top_left_paper, rd.source, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            sb.End();
            // The batch is restarted with default settings, so the markers are drawn without the
            // shader.
            sb.Begin();
            Vector2 v = new Vector2();
            foreach (ItemMasterChest c in rd.chest)
            {
                v.X = c.position.X;
                v.Y = c.position.Y;
                v *= map_scale;
                // Subtracting the room's offset on the floor map turns floor-map pixels into
                // pixels inside this room. If the room sits at (447, 221), a piece at world (120,
                // 60) maps to (480, 240) and is drawn at (33, 19) from the room image's corner.
                // Markers are not clipped to the room's rectangle.
                v -= rd.position;
                if (c.getState == CHEST_STATE.CLOSED)
                {
                    SpriteHolder.map_chest_close.draw(sb, top_left_paper + v);
                }
                else
                    SpriteHolder.map_chest_open.draw(sb, top_left_paper + v);
            }
            foreach (Stairs s in rd.stairs)
            {
                v.X = s.position_current.X;
                v.Y = s.position_current.Y;
                v *= map_scale;
                v -= rd.position;
                if (s.going_up)
                {
                    SpriteHolder.map_stairs_up.draw(sb, top_left_paper + v);
                }
                else
                    SpriteHolder.map_stairs_down.draw(sb, top_left_paper + v);
            }
            foreach (Hole h in rd.holes)
            {
                v.X = h.position_current.X;
                v.Y = h.position_current.Y;
                v *= map_scale;
                v -= rd.position;
                SpriteHolder.map_hole.draw(sb, top_left_paper + v);
            }
            foreach (TabletDoor d in rd.doors)
            {
                v.X = d.position.X;
                v.Y = d.position.Y;
                v *= map_scale;
                v -= rd.position;
                // This uses the same blink rule as drawMap: doors for the current shard are hidden
                // in the off phase unless unlocked, and other doors always show.
                if (d.key_needed == (TABLET_PIECE) this.player.currentShard())
                {
                    if (!this.show_door)
                    {
                        if (!d.unlocked)
                            continue;
                    }
                    switch (d.key_needed)
                    {
                        case TABLET_PIECE.CENTER:
                            SpriteHolder.map_sh_center.draw(sb, v + top_left_paper);
                            break;
                        case TABLET_PIECE.LEFT:
                            SpriteHolder.map_sh_left.draw(sb, v + top_left_paper);
                            break;
                        case TABLET_PIECE.RIGHT:
                            SpriteHolder.map_sh_right.draw(sb, v + top_left_paper);
                            break;
                        case TABLET_PIECE.TOP:
                            SpriteHolder.map_sh_top.draw(sb, v + top_left_paper);
                            break;
                    }
                }
                else
                    switch (d.key_needed)
                    {
                        case TABLET_PIECE.CENTER:
                            SpriteHolder.map_sh_center.draw(sb, v + top_left_paper);
                            break;
                        case TABLET_PIECE.LEFT:
                            SpriteHolder.map_sh_left.draw(sb, v + top_left_paper);
                            break;
                        case TABLET_PIECE.RIGHT:
                            SpriteHolder.map_sh_right.draw(sb, v + top_left_paper);
                            break;
                        case TABLET_PIECE.TOP:
                            SpriteHolder.map_sh_top.draw(sb, v + top_left_paper);
                            break;
                    }
            }
            // This advances the timer shared with drawMap. It flips only show_door, leaving
            // show_hat unchanged, because the hat here does not blink.
            show_door_timer += game_time.ElapsedGameTime.TotalSeconds;
            if (show_door_timer > 0.5)
            {
                show_door_timer -= 0.5;
                this.show_door = !this.show_door;
            }
            // The hat is drawn on every call, relative to this room, whether or not the player is
            // actually on this floor or in this room.
            v.X = dungeon.player.position_current.X;
            v.Y = dungeon.player.position_current.Y;
            v *= map_scale;
            v -= rd.position;
            SpriteHolder.map_hat.draw(sb, v + top_left_paper);
        }
    }
    
}
