/*
 * Ways to follow a target; the default value is INSTANT, because NONE is 4.
 */
namespace DralaTra
{
    public enum FOLLOW_TECHNIQUE
    {
        INSTANT,
        SMOOTH_LERP,
        LINEAR_LERP,
        ACCELERATION,
        NONE,
        QUADRANT
    }
}
