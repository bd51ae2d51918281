using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;


namespace DralaTra
{
    /// <summary>
    /// Room Conditions when visiting rooms
    /// </summary>
    public enum ROOM_CONDITION
    {
        NOTHING,        // nothing to find, or previously found
        FIND_SWITCH,    // need to push a switch
        KILL_ALL,       // need to kill all enemies
        TORCH_ON,       // need to light torches
        TORCH_OFF       // need to blow out torches
    };


    /// <summary>
    /// Members are numbered 0 to 12 in declared order; SURROUNDED is the default.
    /// </summary>
    public enum TRANSITION_TILE
    {
        SURROUNDED,
        HORIZONTAL_UP,
        HORIZONTAL_DOWN,
        VERTICAL_RIGHT,
        VERTICAL_LEFT,
        CORNER_TL_OUT,
        CORNER_TR_OUT,
        CORNER_BL_OUT,
        CORNER_BR_OUT,
        CORNER_TL_IN,
        CORNER_TR_IN,
        CORNER_BL_IN,
        CORNER_BR_IN,
    }

    /// <summary>
    /// FLOOR is 0 and the default; BLACK is 7.
    /// </summary>
    public enum FLOOR_LOOK
    {
        FLOOR,
        WALL,
        TORCH,
        STAIRS_UP,
        STAIRS_DOWN,
        BURIED,
        PITFALL,
        BLACK
    }
}
