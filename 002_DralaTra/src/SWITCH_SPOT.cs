using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra
{
    /// <summary>
    /// Colors a switch spot can have
    /// </summary>
    public enum SWITCH_SPOT
    {
        /// <summary>
        /// NONE is 0, so an unset switch spot has no color.
        /// </summary>
        NONE,
        RED,
        BLUE,
        PURPLE,
        GREEN,
        GOLD,
        GRAY
    }
}
