/*
 * Declares an empty class with no members in the root namespace.
 */
namespace DorlaLin
{
    class Class1
    {
    }
}
