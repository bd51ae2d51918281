/*
 * Note page that word-wraps its text once, at construction, and draws it on a paper area with a
 * centred header, a Continue button and an optional image. calc_text wraps the text to the text
 * box width at the draw scale and centres the block horizontally. Draw then offsets that layout by
 * the paper corner. isThisNote matches a note by exact tile position and floor.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using DorlaLin;
using DorlaLin.Graphics;
using DorlaLin.ControlManager;

namespace DralaTra
{
    public class Note : BaseNote
    {
        private Point position;
        private int floor;
        private string text;
        private Sprite image;
        private Rectangle text_box;
        private SpriteFont font;
        public CATEGORY category;


        private Vector2 text_position=new Vector2();
        private float scale=.75f;
        private Color active_txt = new Color(.5f, .5f, .5f, 1);
        private DrawFont header_pos;

        /// <summary>
        /// These statics are shared by every Note: each construction replaces but_b, and each draw
        /// rewrites the button positions.
        /// </summary>
        private static Vector2 but_exit_position;
        private static Vector2 but_exit_txt_position;
        private static Sprite but_b;
        private Vector2 exit_origin;
        private static string but_b_txt = "Continue";

        public Note(Point pos, int floor, Sprite image, string header, string text, Rectangle textbox, SpriteFont font, CATEGORY category,int index)
            : base(index)
        {
            this.topic_name = header;
            this.category = category;
            this.position = pos;
            this.floor = floor;
            this.image = image;
            this.text = text;
            text_box = textbox;
            this.font = font;
            // Y keeps the text box top; X is replaced by the centring in calc_text.
            text_position.X += text_box.X;
            text_position.Y += text_box.Y;
            header_pos = new DrawFont();
            header_pos.color = active_txt;
            header_pos.text = header;
            header_pos.scale = 1.25f;
            calc_text();
        }

        private void calc_text()
        {
            float longest_line = 0;

            // Without a font nothing is measured, so the text stays unwrapped and the button
            // sprite is not created.
            if (font == null)
                return;
            but_b = HUD.action_button_a.copySprite();
            exit_origin = font.MeasureString(but_b_txt) / 2;
            // Zeroing X left-aligns the button label at its position while keeping it vertically
            // centred.
            exit_origin.X = 0;
            header_pos.font = font;
            header_pos.origin = (font.MeasureString(header_pos.text) / 2);
            header_pos.position = new Vector2(0, 120);

            string[] line_break = text.Split('\n');
            string final_string = "";

            for (int y = 0; y < line_break.Length; y++)
            {
                string[] split_text = line_break[y].Split(' ');
                float line_width_until_now = 0;
                for (int x = 0; x < split_text.Length; x++)
                {
                    // Each word is measured with its trailing space at the 0.75 scale that draw
                    // also uses.
                    Vector2 bro_size = font.MeasureString(split_text[x] + " ");
                    bro_size *= scale;

                    // On overflow the word starts a new line, even if that word alone is wider
                    // than the box.
                    if (line_width_until_now + bro_size.X > text_box.Width)
                    {
                        if (line_width_until_now > longest_line)
                            longest_line = line_width_until_now;
                        line_width_until_now = font.MeasureString(" ").X;
                        final_string += "\n" + split_text[x] + " ";
                        line_width_until_now += bro_size.X;

                    }
                    else
                    {
                        final_string += split_text[x] + " ";
                        line_width_until_now += bro_size.X;
                        if (line_width_until_now > longest_line)
                            longest_line = line_width_until_now;
                    }
                }
                final_string += "\n";
            }
            // Every line ends in a space and a newline, so removing two characters strips the last
            // line's trailing pair. For empty text the result is empty.
            final_string = final_string.Remove(final_string.Length - 2);
            // Centres the widest line: a width of 400 and a longest line of 300 give X = 50 +
            // text_box.X.
            text_position.X = (text_box.Width - longest_line) / 2 + text_box.X;
            text = final_string;


        }

        public override bool isThisNote(Point location, int floor)
        {
            if (position == location && this.floor == floor)
                return true;
            return false;
        }

        public override void update(GameTime game_time)
        {
           
        }
        public override void draw(SpriteBatch sprite_batch, Vector2 paper_top_corner,float paper_width)
        {
            sprite_batch.DrawString(font, text, text_position + paper_top_corner, active_txt, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            // The header is drawn at the horizontal middle of the paper; calc_text set its origin
            // to half its measured size.
            paper_top_corner.X += paper_width / 2;
            header_pos.drawHud(sprite_batch, paper_top_corner);
            // The button sits 250 right of screen centre and 100 above the safe area's bottom,
            // with its label 35 further right.
            but_exit_position.X = ScreenManager.ScreenCenter.X + 250;
            but_exit_position.Y = ScreenManager.TileSafeArea.Bottom - 100;
            but_exit_txt_position = but_exit_position;
            but_exit_txt_position.X += 35;
            but_b.position = but_exit_position;
            but_b.draw(sprite_batch);
            sprite_batch.DrawString(font, but_b_txt,
                                  but_exit_txt_position, Color.White,
                                  0, exit_origin, 1, SpriteEffects.None, 0);
            if (image != null)
            {
                // The image is placed at the horizontal screen centre, 40% of the way down the
                // screen.
                image.position.X = ScreenManager.ScreenCenter.X;
                image.position.Y = ScreenManager.ScreenHeight * .4f;
                image.draw(sprite_batch);
            }
        }
    }
}
