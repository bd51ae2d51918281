/*
 * Four tablet pieces, numbered 0 to 3: top, left, right and center.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra.Pickups
{
    public enum TABLET_PIECE
    {
        TOP,
        LEFT,
        RIGHT,
        CENTER
    }
};
