/*
 * Six categories with explicit values 0 to 5, with NONE last.
 */
namespace DralaTra
{
    public enum CATEGORY
    {
        ITEM = 0,
        MONSTER = 1,
        STORY = 2,
        TRAP = 3,
        TUTORIAL = 4,
        NONE = 5
    }
}
