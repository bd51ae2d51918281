/*
 * Fades a sprite through a fixed timeline: wait time_to_start seconds, fade in over one second,
 * hold for on_screen_time, fade out, then report Finished. update steps through txt_state with
 * state++, so the enum order is the sequence. All colour channels follow alpha, so the sprite
 * fades up from black and back down to black.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DralaTra.Menus
{
    public class TimedSprite
    {
        private enum txt_state { OFFSCREEN, FADE_IN, SHOW, FADE_OUT, DONE }
        public double time_to_start;
        public double on_screen_time;
        public double fade_in_time = 1;
        public Sprite sprite;
        private double fade_out_time = 2;
        private txt_state state;

        public bool Finished
        {
            get { return state == txt_state.DONE; }
        }

        public TimedSprite(Sprite sprite, double screen_time, double start_time)
        {
            this.sprite = sprite;
            // Starts invisible so that nothing shows before the wait ends; the constructor's
            // start_time is that wait.
            sprite.color = Color.Transparent;
            on_screen_time = screen_time;
            time_to_start = start_time;
        }

        public void update(GameTime game_time)
        {
            switch (state)
            {
                case txt_state.OFFSCREEN:
                    time_to_start -= game_time.ElapsedGameTime.TotalSeconds;
                    if (time_to_start <= 0)
                    {
                        state++;
                    }
                    break;

                case txt_state.FADE_IN:
                    fade_in_time -= game_time.ElapsedGameTime.TotalSeconds;
                    // With fade_in_time counting down from 1, alpha is the elapsed fraction times
                    // 255, e.g. 127 after half a second.
                    sprite.color.A = (byte)(MathHelper.Clamp((float)(1 - fade_in_time) * 255, 0, 255));
                    sprite.color.R = sprite.color.A;
                    sprite.color.G = sprite.color.A;
                    sprite.color.B = sprite.color.A;

                    if (fade_in_time <= 0)
                    {
                        sprite.color.A = 255;
                        // Snaps to opaque white because the last frame's countdown can fall below
                        // zero.
                        sprite.color = Color.White;
                        state++;
                    }
                    break;

                case txt_state.SHOW:
                    on_screen_time -= game_time.ElapsedGameTime.TotalSeconds;
                    if (on_screen_time <= 0)
                        state++;
                    break;
                case txt_state.FADE_OUT:
                    fade_out_time -= game_time.ElapsedGameTime.TotalSeconds;
                    // fade_out_time starts at 2 but alpha is clamped at 255, so the sprite stays
                    // fully visible for the first second and fades only during the last one: 1.5 s
                    // left gives 382, clamped to 255, and 0.5 s left gives 127.
                    sprite.color.A = (byte)(MathHelper.Clamp((float)(fade_out_time) * 255, 0, 255));
                    sprite.color.R = sprite.color.A;
                    sprite.color.G = sprite.color.A;
                    sprite.color.B = sprite.color.A;
                    if (fade_out_time <= 0)
                    {
                        sprite.color = Color.Transparent;
                        state++;
                    }
                    break;
            }
        }
    }
}
