/*
 * Draws one oil tile as four quadrant pieces, each chosen from the colors of the neighbouring
 * cells so that oil edges and corners join up with the oil around it. The constructor picks each
 * quadrant's transition tile once, and draw places the four pieces at fixed ±15 offsets around the
 * tile's camera position and queues them. adj_color is read as a row-major 3x3 neighbourhood (0 1
 * 2 / 3 4 5 / 6 7 8) with the tile itself at its center, and a neighbour counts as oil when it
 * equals oil_color.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;


namespace DralaTra
{
    public class Oil
    {
        #region Fields

        DrawData top_left;
        DrawData top_right;
        DrawData bot_left;
        DrawData bot_right;

        /// <summary>
        /// Offsets shared by all instances, set by the first constructor while pos_tl is still
        /// zero.
        /// </summary>
        static Vector2 pos_tl;
        static Vector2 pos_tr;
        static Vector2 pos_bl;
        static Vector2 pos_br;
        Point position;
        #endregion Fields

        #region Methods

        public Oil(Color[] adj_color,Color oil_color, Point position)
        {
            this.position = position;
            if (pos_tl == Vector2.Zero)
            {
                pos_tl = new Vector2(-15, -15);
                pos_bl = new Vector2(-15, 15);
                pos_br = new Vector2(15, 15);
                pos_tr = new Vector2(15, -15);

            }
            top_left = new DrawData();
            top_right = new DrawData();
            bot_left = new DrawData();
            bot_right = new DrawData();

            // Each quadrant is decided on its own, from its two edge neighbours and the diagonal
            // between them.
            top_right.sprite = SpriteHolder.oilTile(topRight(ref adj_color, oil_color));
            top_left.sprite = SpriteHolder.oilTile(topLeft(ref adj_color, oil_color));
            bot_right.sprite = SpriteHolder.oilTile(botRight(ref adj_color, oil_color));
            bot_left.sprite = SpriteHolder.oilTile(botLeft(ref adj_color, oil_color));
        }

        /// <summary>
        /// Reads left (3), up (1) and up-left (0), in this order: all three oil gives SURROUNDED;
        /// neither edge oil gives the outer corner; both edges oil with a non-oil diagonal gives
        /// the inner corner; otherwise one edge differs, so with left oil and up not oil the result
        /// is HORIZONTAL_UP.
        /// </summary>
        private TRANSITION_TILE topLeft(ref Color[] adj, Color color)
        {

            if (adj[3] == color &&
                adj[1] == color &&
                adj[0] == color)
            {
                return TRANSITION_TILE.SURROUNDED;
            }
            else if (adj[3] != color &&
                adj[1] != color)
            {
                return TRANSITION_TILE.CORNER_TL_OUT;
            }
            else if (adj[3] == color &&
                adj[1] == color)
            {
                return TRANSITION_TILE.CORNER_TL_IN;
            }
            else if (adj[3] != color)
            {
                return TRANSITION_TILE.VERTICAL_LEFT;
            }
            else if (adj[1] != color)
            {
                return TRANSITION_TILE.HORIZONTAL_UP;
            }
            return TRANSITION_TILE.SURROUNDED;
        }
        /// <summary>
        /// Same order of tests with up (1), right (5) and up-right (2); a missing right edge gives
        /// VERTICAL_RIGHT and a missing top edge gives HORIZONTAL_UP.
        /// </summary>
        private TRANSITION_TILE topRight(ref Color[] adj, Color color)
        {

            if (adj[1] == color &&
                adj[5] == color &&
                adj[2] == color)
            {
                return TRANSITION_TILE.SURROUNDED;
            }
            else if (adj[1] != color &&
                adj[5] != color)
            {
                return TRANSITION_TILE.CORNER_TR_OUT;
            }
            else if (adj[1] == color &&
                adj[5] == color)
            {
                return TRANSITION_TILE.CORNER_TR_IN;
            }
            else if (adj[5] != color)
            {
                return TRANSITION_TILE.VERTICAL_RIGHT;
            }
            else if (adj[1] != color)
            {
                return TRANSITION_TILE.HORIZONTAL_UP;
            }
            return TRANSITION_TILE.SURROUNDED;
        }
        /// <summary>
        /// Same order of tests with left (3), down (7) and down-left (6).
        /// </summary>
        private TRANSITION_TILE botLeft(ref Color[] adj, Color color)
        {

            if (adj[3] == color &&
                adj[6] == color &&
                adj[7] == color)
            {
                return TRANSITION_TILE.SURROUNDED;
            }
            else if (adj[3] != color &&
                adj[7] != color)
            {
                return TRANSITION_TILE.CORNER_BL_OUT;
            }
            else if (adj[3] == color &&
               adj[7] == color)
            {
                return TRANSITION_TILE.CORNER_BL_IN;
            }
            else if (adj[3] != color)
            {
                return TRANSITION_TILE.VERTICAL_LEFT;
            }
            else if (adj[7] != color)
            {
                return TRANSITION_TILE.HORIZONTAL_DOWN;
            }
            return TRANSITION_TILE.SURROUNDED;
        }
        /// <summary>
        /// Same order of tests with right (5), down (7) and down-right (8).
        /// </summary>
        private TRANSITION_TILE botRight(ref Color[] adj, Color color)
        {

            if (adj[5] == color &&
                adj[7] == color &&
                adj[8] == color)
            {
                return TRANSITION_TILE.SURROUNDED;
            }
            else if (adj[5] != color &&
               adj[7] != color)
            {
                return TRANSITION_TILE.CORNER_BR_OUT;
            }
            else if (adj[5] == color &&
                adj[7] == color)
            {
                return TRANSITION_TILE.CORNER_BR_IN;
            }
            else if (adj[5] != color)
            {
                return TRANSITION_TILE.VERTICAL_RIGHT;
            }
            else if (adj[7] != color)
            {
                return TRANSITION_TILE.HORIZONTAL_DOWN;
            }
            return TRANSITION_TILE.SURROUNDED;
        }

        public void draw(List<DrawData> layer )
        {
            // The tile's position is converted once, then each quadrant adds its own fixed offset.
            Vector2 loc = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0f);
            
            top_left.draw_position = loc + pos_tl;
            top_right.draw_position= loc +pos_tr;
            bot_left.draw_position = loc+ pos_bl;
            bot_right.draw_position = loc+pos_br;

            layer.Add(top_left);
            layer.Add(bot_left);
            layer.Add(top_right);
            layer.Add(bot_right);
        }
        #endregion Methods
    }
}
