/*
 * Describes how one floor cell looks: its kind, a random byte, and up to two DrawData layers
 * chosen by that kind in the constructor.
 */
using Microsoft.Xna.Framework;

namespace DralaTra
{
    public class FloorLook
    {
        public FLOOR_LOOK type;
        public byte random_number;

        public DrawData image1;
        public DrawData image2;

        public FloorLook(FLOOR_LOOK type, int ran_number)
        {
            this.type = type;
            // The cast keeps only the low 8 bits, so 300 becomes 44.
            random_number = (byte)ran_number;
            // FLOOR and WALL get a DrawData without a sprite; BURIED, PITFALL and BLACK leave both
            // images null; TORCH alone fills image2.
            switch (type)
            {
                case FLOOR_LOOK.FLOOR:
                    image1 = new DrawData();
                    break;
                case FLOOR_LOOK.WALL:
                    image1 = new DrawData();
                    break;
                case FLOOR_LOOK.BURIED:
                    break;
                case FLOOR_LOOK.PITFALL:
                    break;
                case FLOOR_LOOK.BLACK:
                    break;
                case FLOOR_LOOK.STAIRS_DOWN:
                    image1 = new DrawData();
                    image1.sprite = SpriteHolder.floor_stairs_down;
                    break;
                case FLOOR_LOOK.STAIRS_UP:
                    image1 = new DrawData();
                    image1.sprite = SpriteHolder.floor_stairs_up;
                    break;
                case FLOOR_LOOK.TORCH:
                    image1 = new DrawData();
                    image1.sprite = SpriteHolder.floor_wall_torch;
                    image2 = new DrawData();
                    image2.sprite = SpriteHolder.wall_torch;
                    break;
            }
        }


    }
}
