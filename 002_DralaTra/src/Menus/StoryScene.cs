/*
 * Intro story shown as a sequence of illustrated book pages on a paper background. update steps
 * through three stages: a fade from black, the page sequence, then a fade to black, after which
 * the minigame setting is cleared and the scene exits. Only the first page in pages is updated and
 * drawn, and a page is removed once it reports FINISHED, so the list drains from the front. Start
 * or Back ends the story early. Errors in setup, update and draw are printed to the console rather
 * than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using String = System.String;
using DorlaLin.SceneManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DorlaLin.Graphics;
using System.Xml.Serialization;
using DorlaLin.ControlManager;

namespace DralaTra.Menus
{
    public class StoryScene : Scene
    {
        /// <summary>
        /// Advanced with state++, so the enum order FADE_IN, STORY, FADE_OUT is also the order of
        /// the stages.
        /// </summary>
        private StS state;
        private List<BookPage> pages;
        Vector2 bot_corner;
        Color blackness;
        /// <summary>
        /// Both timers count down in seconds from 2 and drive the alpha of blackness.
        /// </summary>
        double fade_in_timer = 2;
        double fade_out_timer = 2;
        SpriteFont selnetor_font;
        SpriteBatch sb;
        Sprite menu_paper;
        Controller main_controller;
        string skip = "Continue";
        /// <summary>
        /// Offset from the bottom-right tile-safe corner to the Continue text: minus the text
        /// width, and minus half the text height.
        /// </summary>
        Vector2 skip_pos;
        Sprite a_button;

        enum StS
        {
            FADE_IN,
            STORY,
            FADE_OUT,
        }
        public StoryScene(Game game, ContentManager main)
            : base(game, main)
        {
            this.handle_loading_screen = true;
        }

        public override void intialize()
        {
            try
            {
                main_controller = ControlManagerXbox.getMainController;
                blackness = Color.Black;
                sb = new SpriteBatch(game.GraphicsDevice);
                List<String> strings = new List<string>();
                Texture2D background = main_content.Load<Texture2D>("menu/HUD_paper");

                // Paper sprite with a centered origin; pages are drawn at its top-left corner,
                // which is the screen center minus that origin.
                menu_paper = new Sprite(background, 1, 1, new Rectangle[] { background.Bounds }, new Vector2[] { new Vector2(600, 432) }, false, 0, 1, 0, Color.White, "");
                menu_paper.setOriginCenter();

                List<String> captions = new List<string>();
                Microsoft.Xna.Framework.Graphics.SpriteFont font = scene_content.Load<SpriteFont>("introfont");
                Rectangle text_bounds = new Rectangle(90, 500, 1000, 385);

                pages = new List<BookPage>();
                captions.Add("        All life in this world is facing an imminent threat of extinction.  Toxic gases pollute the atmosphere at an alarming rate. World leaders have suppressed all knowledge of the crisis to prevent widespread panic.");
                captions.Add("        Meanwhile, scientists have been secretly  working to contain the toxic fumes. Although  the cause is still a mystery, researchers have  concluded that the gases come from an  unearthly origin.");
                captions.Add("        However, archaeologist Allie Wright and her research team have discovered a possible clue to solving the crisis: an ancient civilization built at the base of a poisonous volcano.");
                captions.Add("        According to local legends, deep  underground in the city's temple lies the  Royal Amulet of Konira: a powerful jewel  that holds the ability to purify air but also  give life to the many stone creatures  protecting the city from intruders.\n           Over the centuries many have tried to  steal the Royal Amulet, so the temple was  sealed off.  Eventually the city was overrun,  but to this day the temple and the Royal  Amulet have been lost...");

                List<Sprite> images = new List<Sprite>();

                // Pairs caption i-1 with image menu/Intro_Img i, giving four pages in caption
                // order.
                for (int i = 1; i <= 4; i++)
                {
                    Texture2D image = scene_content.Load<Texture2D>("menu/Intro_Img" + i);
                    Sprite img = new Sprite(image, 1, 1, new Rectangle[] { image.Bounds}, new Vector2[0]{}, false, 0, 1, 0, Color.Transparent, "");
                    img.setOriginBottomCenter();
                    pages.Add(new BookPage(font, captions[i -1], img));
                }

                selnetor_font = main_content.Load<SpriteFont>("menu/Selnetor FONT");

                Texture2D a = scene_content.Load<Texture2D>("A_Button");

                a_button = new Sprite(a, 1, 1, new Rectangle[] { new Rectangle(0,0,a.Width,a.Height) }, new Vector2[0]{}, false, 0, 1, 0, Color.White, "");
                a_button.setOriginCenter();

                // Example: a 120 by 40 text gives skip_pos (-120, -20); draw then adds an origin
                // of (0, 20), so the text spans from 120 pixels left of the corner up to the
                // corner and its bottom edge sits at the corner's height.
                skip_pos = selnetor_font.MeasureString(skip);
                skip_pos *= -1;
                skip_pos.Y /= 2;
                a_button.position = skip_pos;

                // Moves the A button further left by its origin X plus 7 pixels; because the
                // origin is centered, that is half the sprite's width.
                a_button.position.X -= a_button.currentOrigin.X + 7;

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        public override void onExit()
        {
            try
            {
                // Unloads only this scene's content manager; assets loaded through main_content,
                // such as the paper and the Selnetor font, stay loaded.
                if (scene_content != null)
                {
                    scene_content.Unload();
                }

                GC.Collect();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Sign-in and sign-out both set PLAYER_SIGNGED_OUT to true and make the event's gamer the
        /// main controller.
        /// </summary>
        public override void onMainPlayerSignIn(object sender, Microsoft.Xna.Framework.GamerServices.SignedInEventArgs e)
        {
            MainGame.PLAYER_SIGNGED_OUT = true;
            ControlManagerXbox.setMainController = e.Gamer.PlayerIndex;
        }

        public override void onMainPlayerSignOut(object sender, Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs e)
        {
            MainGame.PLAYER_SIGNGED_OUT = true;
            ControlManagerXbox.setMainController = e.Gamer.PlayerIndex;
        }
        public override void update(GameTime game_time)
        {
            try
            {

                switch (state)
                {
                    case StS.FADE_IN:
                        fade_in_timer -= game_time.ElapsedGameTime.TotalSeconds;
                        // The alpha is the timer times 255, clamped, so the screen stays fully
                        // black for the first second and fades during the last one. Example: 0.5
                        // seconds left gives alpha 127.
                        blackness.A = (byte)MathHelper.Clamp((float)fade_in_timer * 255, 0, 255);
                        if (fade_in_timer <= 0)
                        {
                            blackness.A = 0;
                            state++;
                        }
                        break;

                    case StS.STORY:

                        // Releasing Start or Back skips the rest of the story; an empty page list
                        // also ends it.
                        if ((main_controller.Start == BUTTONSTATE.RELEASED || main_controller.Back == BUTTONSTATE.RELEASED) || pages.Count == 0)
                        {
                            state++;
                        }
                        else
                        {
                            double delta_time = game_time.ElapsedGameTime.TotalSeconds;
                            switch (pages[0].state)
                            {
                                case BookPage.pageState.READ:
                                    // Any A state other than OPEN doubles the time passed to the
                                    // page, so holding A speeds up reading.
                                    if (main_controller.A != BUTTONSTATE.OPEN)
                                    {
                                        pages[0].update(game_time.ElapsedGameTime.TotalSeconds * 2);
                                    }
                                    else
                                    {
                                        pages[0].update((game_time.ElapsedGameTime.TotalSeconds));
                                    }
                                    break;

                                case BookPage.pageState.FINISHED:
                                    // Removing the front page lets the next page start on the
                                    // following update.
                                    pages.RemoveAt(0);
                                    break;
                                case BookPage.pageState.WAITING:
                                    // A waiting page needs an A press before it fades out.
                                    if (main_controller.A == BUTTONSTATE.PRESSED)
                                        pages[0].state = BookPage.pageState.FADE_OUT;
                                    break;

                                case BookPage.pageState.OPEN:
                                case BookPage.pageState.FADE_OUT:
                                    pages[0].update(delta_time);
                                    break;
                            }

                        }
                        break;

                    case StS.FADE_OUT:
                        fade_out_timer -= game_time.ElapsedGameTime.TotalSeconds;
                        // Mirrors the fade-in: the alpha stays 0 while more than one second
                        // remains, then rises to 255 as the timer reaches 0. Example: 0.25 seconds
                        // left gives 191.
                        blackness.A = (byte)MathHelper.Clamp((float)(1-fade_out_timer) * 255, 0, 255);
                        if (fade_out_timer <= 0)
                        {
                            LoadingScene.setMiniGame(false, 0);
                            this.game_manager.exitScene();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            
        }
        public override void draw(GameTime game_time)
        {
            try
            {
                game.GraphicsDevice.Clear(Color.Black);
                sb.Begin();

                menu_paper.draw(sb, ScreenManager.ScreenCenter);

                // FADE_IN draws only the paper under the overlay, while FADE_OUT keeps the current
                // page visible beneath the darkening overlay.
                switch (state)
                {
                    case StS.STORY:
                        if (pages.Count > 0)
                        {
                            pages[0].draw(sb, ScreenManager.ScreenCenter - menu_paper.currentOrigin);
                        }
                        break;

                    case StS.FADE_IN:
                        sb.Draw(Game1.pixel, ScreenManager.Screen, blackness);
                        break;

                    case StS.FADE_OUT:
                        if (pages.Count > 0)
                        {
                            pages[0].draw(sb, ScreenManager.ScreenCenter - menu_paper.currentOrigin);
                        }
                        sb.Draw(Game1.pixel, ScreenManager.Screen, blackness);
                        break;
                }

                // The Continue prompt with its A button appears only while the front page waits
                // for a press, anchored at the bottom-right corner of the tile-safe area.
                if (pages.Count != 0 && pages[0].state == BookPage.pageState.WAITING)
                {
                    Vector2 s = new Vector2();
                    s.X = ScreenManager.TileSafeArea.X;
                    s.Y = ScreenManager.TileSafeArea.Y;
                    s.X += ScreenManager.TileSafeArea.Width;
                    s.Y += ScreenManager.TileSafeArea.Height;
                    a_button.drawHud(sb, s);
                    // The origin is half the text size with X zeroed, so the text is shifted up by
                    // half its height but not sideways.
                    Vector2 origin = selnetor_font.MeasureString(skip) / 2;

                    origin.X = 0;
                    sb.DrawString(selnetor_font, skip, s + skip_pos, Color.White, 0, origin, 1, SpriteEffects.None, 0);
                }

                sb.End();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }

}
