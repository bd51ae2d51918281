/*
 * Three enums that name the dungeon's modes, its themes, and the available expeditions.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;


namespace DralaTra
{
    public enum DUNGEON_STATE
    {
        NORMAL,
        PAUSED,
        CENIMATIC,
        CHANGING_FLOOR,
        CHANGING_ROOM,
        NOTE,
        PLAYER_DIED,
        SCREENSHOT
    }

    public enum DUNGEON_TYPE {
        GAS,
        FIRE,
        REGAL
    }

    /// <summary>
    /// The values skip odd numbers, so 1 and 3 cast to EXPEDITION match no named member.
    /// </summary>
    public enum EXPEDITION {
        PATH_OF_GOLD = 0,
        DARK_EMERALD_PASS = 2,
        BLOOD_TRAP = 4
    }
}
