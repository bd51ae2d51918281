/*
 * Three dynamite forms, numbered 0 to 2 in declaration order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra
{
    public enum DYNAMITE_TYPES
    {
        STICK,
        BUNDLE,
        CRATE
    }
}
