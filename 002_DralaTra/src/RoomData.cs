/*
 * Holds one room's map data: the image and source rectangle used to draw it, its position and
 * floor, the Room it describes, and lists of the chests, stairs, holes, tablet doors and shops
 * found in it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DralaTra.Pickups;
using DralaTra.BoardPieces;
using Microsoft.Xna.Framework.Audio;
using DorlaLin.Graphics;

namespace DralaTra
{
    public class RoomData
    {
        public Room room_ref;

        public int floor;

        public Vector2 position;

        public Rectangle source;

        public Texture2D image;

        /// <summary>
        /// Reads through room_ref, so room_ref must be set before this is used.
        /// </summary>
        public bool Visible { get { return room_ref.seen_room; } }

        public List<ItemMasterChest> chest = new List<ItemMasterChest>();

        public List<Stairs> stairs = new List<Stairs>();

        public List<Hole> holes = new List<Hole>();

        public List<TabletDoor> doors = new List<TabletDoor>();

        public List<Shop> shops = new List<Shop>(1);

        public RoomData(Texture2D image, int floor, Vector2 position, Room ref_room, Rectangle source)
        {
            this.room_ref = ref_room;
            this.image = image;
            this.floor = floor;
            this.position = position;
            this.source = source;
        }

    }
}
