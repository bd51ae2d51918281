/*
 * Moves a copy of a sprite in a straight line from a start to an end position over a fixed time.
 * Each update advances the interpolation and reports when it finishes, and draw animates the copy
 * at the last interpolated position.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace DralaTra
{
    class GameToHUD
    {
        private const float time_to_bar = 0.3f;
        private const float number_of_rotations = 1.0f;
        public Vector2 position_start;
        public Vector2 position_end;
        public Vector2 position_current;
        public float lerp_value;

        public Sprite sprite;
        public Pickup.callBackDel call_back;

        public GameToHUD(Vector2 position_start,Vector2 position_end,Sprite sprite, Pickup.callBackDel call_back)
        {
            this.position_end = position_end;
            this.position_start = position_start;
            this.sprite = sprite.copySprite();
            lerp_value = 0;
            this.call_back = call_back;
            sprite.startSprite();
        }

        public bool update(GameTime game_time)
        {
            // Dividing by time_to_bar makes the trip last 0.3 seconds at any frame rate; at 60
            // frames per second each step adds about 0.0167/0.3 ≈ 0.056, so about 18 updates.
            lerp_value += (float)game_time.ElapsedGameTime.TotalSeconds/time_to_bar;
            // On the finishing call, position_current keeps its previous value rather than
            // becoming the end point.
            if (lerp_value > 1)
            {
                lerp_value = 1;
                return true;
            }
            Vector2.Lerp(ref position_start, ref position_end,lerp_value,out position_current);
            return false;
        }
        public void draw(SpriteBatch sb, GameTime game_time)
        {
            sprite.update(game_time);
            // Until the first update, position_current is the zero vector.
            sprite.position = position_current;
            sprite.draw(sb);
        }
    }
}
