/*
 * Holds one chalk mark's direction, whether chalk is present and whether it has been saved.
 */
using Microsoft.Xna.Framework;

namespace DralaTra
{
    public class ChalkData
    {
        public DIRECTION direciton;
        public bool has_chalk; //Is there chalk
        public bool has_saved;
        
        public ChalkData(DIRECTION dir, bool on, bool has_saved)
        {
            direciton = dir;
            has_chalk = on;
            this.has_saved = has_saved;
        }
    }
}
