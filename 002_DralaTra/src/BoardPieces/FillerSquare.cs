/*
 * A board piece that only passes fixed settings to BoardPiece and adds no behaviour of its own.
 */
using Microsoft.Xna.Framework;

namespace DralaTra.BoardPieces
{
    public class FillerSquare : BoardPiece
    {
        public FillerSquare(Dungeon dungeon, Point position, int id, int floor) : base(false, false, 1.0f,
            false, position, dungeon, id, floor, 0) { }
    }
}
