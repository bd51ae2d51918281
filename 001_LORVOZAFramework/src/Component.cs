/*
 * Contract for parts set up once by intialize, then advanced by update with game time.
 */
using Microsoft.Xna.Framework.Graphics;

namespace DorlaLin
{
    interface Component
    {
        void intialize();

        void update(Microsoft.Xna.Framework.GameTime game_time);
    }
}
