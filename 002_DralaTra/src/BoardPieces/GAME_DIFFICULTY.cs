/*
 * Three difficulty levels, numbered 0 to 2 in declaration order.
 */
namespace DralaTra.BoardPieces
{
    public enum GAME_DIFFICULTY {
        EASY,
        MED,
        HARD
    }
}
