/*
 * Pairs a sprite with a screen position for one queued draw and orders such entries by sprite
 * layer, then by Y, then by X, so a list of them can be sorted into drawing order.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using DralaTra;
using System;
#endregion

namespace DralaTra
{
    public class DrawData : IComparable<DrawData>
    {
        public Vector2 draw_position;
        public Sprite sprite;
        float y_val;

        public int CompareTo(DrawData p2)
        {
            if (this.sprite.layer != p2.sprite.layer)
            {
                return sprite.layer.CompareTo(p2.sprite.layer);
            }
            
            // Within a layer, lower Y sorts first; on equal Y, lower X does, so (10,50) comes
            // before (20,50).
            y_val = this.draw_position.Y.CompareTo(p2.draw_position.Y);
            if (y_val == 0)
            {
                return (int)Math.Ceiling((double)this.draw_position.X.CompareTo(p2.draw_position.X));
            }
            else
            {
                return (int)Math.Ceiling((double)y_val);
            }

            
        }
    }
}
