/*
 * A value type, visible only inside this assembly, that pairs a float distance with an
 * inward-travel flag.
 */
using Microsoft.Xna.Framework;

namespace DralaTra.BoardPieces
{
    internal struct fireballData
    {
        public float distance;
        public bool going_in;
    };
}
