using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra.Traps
{
    /// <summary>
    /// Variable for the type of spike for the falling spike
    /// </summary>
    public enum FALLING_SPIKE_TYPE
    {
        /// <summary>
        /// Declared order differs from value order, and the default 0 names no member.
        /// </summary>
        LOOSE = 6,
        TRIGGER = 8,
        TIMED = 7,
    }
}
