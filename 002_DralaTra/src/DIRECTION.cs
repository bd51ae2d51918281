using System;
using System.ComponentModel.Design;

namespace DralaTra
{
    /// <summary>
    /// Enum valuse for the direction of anything moving around
    /// </summary>
    public enum DIRECTION
    {
        UP,
        RIGHT,
        DOWN,
        LEFT
    }
}

namespace DralaTra.BoardPieces
{
    /// <summary>
    /// Enum for different direction combinations
    /// </summary>
    public enum DIRECTION_8
    {
        /// <summary>
        /// Clockwise from UP, so a DIRECTION value times two is the matching DIRECTION_8, e.g. LEFT
        /// 3 becomes 6.
        /// </summary>
        UP,
        U_R,
        RIGHT,
        D_R,
        DOWN,
        D_L,
        LEFT,
        U_L
    }
}
