/*
 * A text element that waits, fades in over a second, stays for on_screen_time, fades out over a
 * second and then reports Finished. Two constructors set the wait: one from an explicit start and
 * end time, the other from a line number so that lines appear one after another at a given speed.
 * update, driven by game time, moves through txt_state with state++, so the enum order is the
 * sequence. calc_text wraps the text to the width of text_box and centres it horizontally.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace DralaTra.Menus
{
    public class DrawStoryFont : DrawFont
    {
        private enum txt_state { OFFSCREEN, FADE_IN, SHOW, FADE_OUT, DONE }
        public double time_to_start;
        public double on_screen_time = 12;
        public double fade_in_time = 1;
        private double fade_out_time = 1;
        private Rectangle text_box;
        private txt_state state;
       
        
        public bool Finished {
            get { return state == txt_state.DONE; }
        }

        

        public DrawStoryFont(SpriteFont font, string text, Vector2 position, double fade_in_time, double fade_out_time)
        {
            // The parameters act as absolute times: fade_in_time is the wait before appearing, and
            // fade_out_time minus it is the hold. For example 3 and 10 give a 3 s wait, a 1 s
            // fade-in, a 7 s hold and a 1 s fade-out; the fade fields keep their defaults because
            // the parameters shadow them.
            this.time_to_start = fade_in_time;
            this.on_screen_time = fade_out_time - fade_in_time;
            this.color = Color.Transparent;
            this.scale = 1;
            this.font = font;
            this.text = text;
            this.origin = Vector2.Zero;
            this.position = position;
            
        }

        public DrawStoryFont(int start_line, SpriteFont font, string text, Vector2 bottom_corner, float speed)
        {
            // The wait is (start_line + 1) line heights divided by speed; with 30-pixel lines,
            // start_line 2 and speed 60 that is 90 / 60 = 1.5 s.
            time_to_start = ((start_line * font.MeasureString(text).Y) + font.MeasureString(text).Y) / speed;
            this.color = Color.Transparent;
            this.scale = 1;
            this.font = font;
            this.text = text;
            this.origin = Vector2.Zero;
            this.position = bottom_corner;
            position.Y = font.MeasureString(text).Y * start_line;

        }

        private void calc_text()
        {
            float x_max = 0;
            if (font == null) return;
            string[] new_lines = text.Split('\n');
            string temp = "";
            // Greedy word wrap: each word is measured with a trailing space and starts a new line
            // when it would exceed the box width, while x_max keeps the widest line for centring.
            for (int i = 0; i < new_lines.Length; i++)
            {
                string[] words = new_lines[i].Split(' ');
                float x_length = 0;

                for (int j = 0; j < words.Length; j++)
                {
                    Vector2 word = font.MeasureString(words[j] + " ") * scale;
                    if (x_length + word.X > text_box.Width)
                    {
                        if (x_length > x_max)
                            x_max = x_length;
                        // A wrapped line starts its width count at one space.
                        x_length = font.MeasureString(" ").X;
                        temp = temp + "\n" + words[j] + " ";
                        x_length = x_length + word.X;
                    }
                    else
                    {
                        temp = temp + words[j] + " ";
                        x_length = x_length + word.X;
                        if (x_length > x_max)
                            x_max = x_length;
                    }
                }
                temp += "\n";
            }
            // Drops the final space and newline that the loops append; an empty text becomes " \n"
            // at this point and ends up empty.
            temp = temp.Remove(temp.Length - 2);
            // Centres the widest line in the box: a 400-wide box at X 100 with a widest line of
            // 300 gives X = 150.
            position.X = ((text_box.Width - x_max) / 2 + text_box.X);
            text = temp;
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
                    // Alpha is (1 - remaining) * 255, which spans the full range only with the
                    // default one-second fade; with 0.5 s left, alpha is 127.
                    color.A = (byte)(MathHelper.Clamp((float)(1-fade_in_time) * 255, 0, 255));

                    if (fade_in_time <= 0)
                    {
                        // Forced to full opacity because the last frame can push the countdown
                        // below zero.
                        color.A = 255;
                        state++;
                    }
                    break;

                case txt_state.SHOW:
                    on_screen_time -= game_time.ElapsedGameTime.TotalSeconds;
                    if(on_screen_time <= 0)
                        state++;
                    break;
                case txt_state.FADE_OUT:
                    fade_out_time -= game_time.ElapsedGameTime.TotalSeconds;
                    // Alpha follows the remaining seconds times 255, so with the one-second
                    // default it falls linearly to zero.
                    color.A = (byte)(MathHelper.Clamp((float)(fade_out_time) * 255, 0, 255));
                    if (fade_out_time <= 0)
                    {
                        color.A = 0;
                        state++;
                    }
                    break;
            }
        }


    }
}
