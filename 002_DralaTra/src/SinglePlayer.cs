/*
 * Empty class with only a no-argument constructor that does nothing; it holds no state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using EasyStorage;
using DralaTra.Pickups;
using DralaTra.BoardPieces;

using DorlaLin;

namespace DralaTra
{
    class SinglePlayer
    {

        public SinglePlayer()
        {
           
        }
    }
}
