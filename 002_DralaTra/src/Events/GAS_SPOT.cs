/*
 * Four states for a gas spot, visible only inside this assembly: none, filling, full and clearing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra.Events
{
    internal enum GAS_SPOT
    {
        NONE,
        FILLING,
        FULL,
        CLEARING
    };
}
