/*
 * A storybook page that fades its picture in, types out each text line in turn and waits for the A
 * button after each line. It then fades that line out, and the last line takes the picture with
 * it. update takes elapsed seconds and advances pageState one step at a time with state++, so the
 * enum order is the sequence. pressedA is the only way out of WAITING.
 */
using System;
using System.Collections.Generic;
using DorlaLin.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra.Menus
{
    public class BookPage
    {
        /// <summary>
        /// The declaration order is the page's sequence, because transitions use state++.
        /// </summary>
        public enum pageState { OPEN, READ, WAITING, FADE_OUT, FINISHED }
        public pageState state;
        private List<StoryTextBox> text;
        private Sprite image;

        public void pressedA()
        {
            if (state == pageState.WAITING)
                state++;
        }

        public BookPage(SpriteFont font, string text, Sprite sprites)
        {
            string[] lines = text.Split('\n');
            this.text = new List<StoryTextBox>();
            for (int i = 0; i < lines.Length; i++)
            {
                // One StoryTextBox per line, each wrapped to 1000 pixels; only text[0] is ever
                // updated or drawn.
                this.text.Add(new StoryTextBox(font, lines[i], 1000));
            }
            image = sprites;
            // Scales the image so its height becomes 530 pixels, e.g. a 265-pixel-tall frame gets
            // a scale of 2.
            image.Scale = 530.0f / image.currentRectangle.Height;
            image.color = Color.Transparent;
        }

        public void update(double time)
        {
            switch (state)
            {
                case pageState.OPEN:
                    // Alpha rises by 255 per second, so the fade takes about one second; copying
                    // alpha into R, G and B makes it fade up from black instead of tinting.
                    image.color.A = (byte)MathHelper.Clamp((float)time * 255 + (float)image.color.A, 0, 255);
                    image.color.R = image.color.A;
                    image.color.G = image.color.A;
                    image.color.B = image.color.A;
                    if (image.color.A == 255)
                        state++;
                    break;
                case pageState.READ:
                    text[0].update(time);
                    if (text[0].Finished)
                        state++;
                    break;
                case pageState.WAITING:
                    break;
                case pageState.FADE_OUT:
                    // Only the last remaining line takes the picture down with it; earlier lines
                    // fade alone.
                    if (text.Count == 1)
                    {
                        image.color.A = (byte)MathHelper.Clamp(image.color.A - (float)time * 255, 0, 255);
                        image.color.R = image.color.A;
                        image.color.G = image.color.A;
                        image.color.B = image.color.A;
                    }
                    text[0].color.A = (byte)MathHelper.Clamp(text[0].color.A - (float)time * 255, 0, 255);
                    if (text[0].color.A == 0)
                    {
                        // Removing the faded line makes the next one text[0], and READ starts
                        // typing it.
                        text.RemoveAt(0);
                        if (text.Count == 0)
                        {
                            state++;
                        }
                        else
                            state = pageState.READ;
                    }
                    break;
            }
        }

        public void draw(SpriteBatch sb, Vector2 topleft)
        {
            // Placement depends only on the screen center: topleft is reset and then moved 150 px
            // down, the same offset StoryTextBox uses for its text.
            topleft = Vector2.Zero;
                topleft.Y += 150;
            image.drawHud(sb, ScreenManager.ScreenCenter + topleft);
            if (text.Count > 0)
            {
                text[0].drawText(sb);
            }
        }
    }
}
