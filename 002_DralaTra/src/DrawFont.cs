/*
 * Holds the settings for one text draw call and renders it with SpriteBatch.DrawString, either at
 * its own position or offset for the HUD.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra
{
    public class DrawFont
    {
        public SpriteFont font = null;
        public string text;
        public Vector2 origin;
        public Vector2 position;
        public Color color;
        public float scale;

        public void draw(SpriteBatch sb)
        {
            sb.DrawString(font, text, position, color, 0.0f, origin, scale, SpriteEffects.None, 0.0f);
        }

        public void drawHud(SpriteBatch sb, Vector2 top_left)
        {
            // Here position is relative: it is added to top_left before drawing.
            sb.DrawString(font, text, position + top_left, color, 0.0f, origin, scale, SpriteEffects.None, 0.0f);
        }
    }
}
