using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra.Pickups
{
    /// <summary>
    /// States for the fairy
    /// </summary>
    public enum FAIRYSTATE
    {
        /// <summary>
        /// NONE is 0 and the default.
        /// </summary>
        NONE,
        HAVE,
        HIT
    }

    /// <summary>
    /// States for the chest
    /// </summary>
    public enum CHEST_STATE
    {
        /// <summary>
        /// CLOSED is 0, so an unset chest state reads as CLOSED.
        /// </summary>
        CLOSED,
        OPEN,
        NOTE,
        TO_BAR,
        DONE
    }
}
