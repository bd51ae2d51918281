/*
 * Declares an empty class with no members in the music namespace.
 */
namespace DorlaLin.MusicManager
{
    class MusicManagerXbox
    {
    }
}
