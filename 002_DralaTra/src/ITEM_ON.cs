/*
 * Each item kind is a distinct power of two, so kinds can be combined bitwise; for example CHALK |
 * COIN is 4 + 16 = 20.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra
{
    public enum ITEM_ON
    {
        DYNAMITE=1,
        MANA=2,
        CHALK=4,
        LIFE=8,
        COIN=16,
        TORCH=32,
    }
}
