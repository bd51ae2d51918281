/*
 * Stores one grid cell's A* search state: g_value is the steps taken from the start, h_value the
 * straight-line distance to the goal, f_value their sum, and parent_node the link back toward the
 * start.
 */
using Microsoft.Xna.Framework;

namespace DralaTra.BoardPieces
{
    public class ANode
    {
        public Point position;

        public float g_value;
        public float h_value;
        public float f_value;

        public ANode parent_node;

        public ANode(Point position)
        {
            this.position = position;
        }
        public void calcH_Value(Point objective_pos)
        {
            Vector2 position = new Vector2(this.position.X, this.position.Y);
            Vector2 objective = new Vector2(objective_pos.X, objective_pos.Y);

            h_value = Vector2.Distance(position, objective);
        }
    }
}
