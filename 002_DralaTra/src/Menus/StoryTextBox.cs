/*
 * A typewriter text line: the constructor word-wraps text to text_box pixels, and each update
 * appends one character at a time to cur_text until it equals text. That equality is what Finished
 * checks. drawText shows the partial string while typing and the full one afterwards, placed half
 * the box width left of screen center and 150 px below it.
 */
using System;
using System.Collections.Generic;
using DorlaLin.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra.Menus
{
    public class StoryTextBox : DrawFont
    {
        public bool Finished
        {
            get { return cur_text.CompareTo(text) == 0; }
        }
        private int word_index;
        private string cur_text;
        private int text_box;

        public StoryTextBox(SpriteFont font, string text, int text_box)
        {
            this.text_box = text_box;
            this.color = Color.Black;
            this.scale = 1;
            this.font = font;
            this.text = text;
            this.origin = Vector2.Zero;
            // A non-empty placeholder keeps Finished false until calc_text resets cur_text to
            // empty; if font is null, calc_text returns early and the placeholder stays.
            this.cur_text = "     ";
            calc_text();
        }

        private double time_passed;

        private void calc_text()
        {
            float x_max = 0;
            if (font == null) return;
            string[] new_lines = text.Split('\n');
            string temp = "";
            for (int i = 0; i < new_lines.Length; i++)
            {
                // Greedy wrap: a word starts a new line once its width plus the current line would
                // exceed text_box, and the new line begins counting at one space width.
                string[] words = new_lines[i].Split(' ');
                float x_length = 0;

                for (int j = 0; j < words.Length; j++)
                {
                    Vector2 word = font.MeasureString(words[j] + " ") * scale;
                    if (x_length + word.X > text_box)
                    {
                        if (x_length > x_max)
                            x_max = x_length;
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
            // Removes the trailing space and newline added after the last word and line.
            temp = temp.Remove(temp.Length - 2);
            text = temp;
            cur_text = "";
        }

        /// <summary>
        /// game_time is in seconds; at most one character is revealed per call, because only one
        /// 0.075 s step is subtracted.
        /// </summary>
        public void update(double game_time)
        {
            if (cur_text.CompareTo(text) == 0)
                return;
            
            char word = text[word_index];
            // Spaces build up time twice as fast, so the wait before revealing one is about half
            // as long.
            if (word.CompareTo(' ') == 0)
            {
                time_passed += game_time * 2;
            }
            else
                time_passed += game_time;
            if (time_passed > 0.075f)
            {
                time_passed -= 0.075f;
                if (text[word_index].CompareTo('.') == 0)
                {
                    // A period sets the accumulator to -0.3, so the next character comes about
                    // 0.375 s later instead of 0.075 s.
                    time_passed = -0.300f;//Pause after a period
                }
                cur_text = cur_text + text[word_index];
                word_index++;
            }
        }

        public void drawText(SpriteBatch sb)
        {
            Vector2 pos = ScreenManager.ScreenCenter;
            pos.Y += 150;
            // The left edge sits half the wrap width left of center, e.g. 500 px for the
            // 1000-pixel box BookPage uses.
            pos.X -= (text_box/2);
            if (Finished)
                sb.DrawString(font, text, pos, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            else
                sb.DrawString(font, cur_text, pos, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }
    }
}
