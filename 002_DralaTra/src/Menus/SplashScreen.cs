/*
 * Plays an intro video as the opening scene, then moves to the start screen once the video stops.
 * loadContent loads the video and contrast shader and starts playback, and intialize builds the
 * next scene in advance. update lets any connected pad's button press end the video early, and a
 * stopped video triggers the scene change. draw grabs frames at a fixed rate and shows black until
 * the first frame exists.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DorlaLin.SceneManager;
using DorlaLin.Graphics;
using DorlaLin.ControlManager;

namespace DralaTra.Menus
{
    class SplashScreen : Scene
    {
        VideoPlayer video_player;
        Video video;
        StartScreen start_screen;

        SpriteBatch sb;
        Effect contrast;
        Texture2D image;

        /// <summary>
        /// Seconds gathered since the last frame grab. Each grab subtracts one thirtieth, so
        /// leftover time carries into the next draw.
        /// </summary>
        double stream;

        public SplashScreen(Game game, ContentManager main)
            : base(game, main)
        {
        }
        protected override void loadContent(ContentManager main, ContentManager scene)
        {
            try
            {
                video_player = new VideoPlayer();
                video = scene.Load<Video>("menu/videoIntro720");
                contrast = scene.Load<Effect>("menu/ContrastShader");
                video_player.Play(video);

                sb = new SpriteBatch(game.GraphicsDevice);
            }
            catch (Exception e)
            {
                // A load failure is only written to the console.
                Console.Write(e.Message);
            }
        }
        public override void intialize()
        {
            start_screen = new StartScreen(game, main_content);
        }
        public override void update(GameTime game_time)
        {
            try
            {
                // Pads One to Four, cast to int, index controllers, and empty slots are skipped.
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
                {
                    if (ControlManagerXbox.controllers[(int)i] != null)
                    {
                        if (ControlManagerXbox.controllers[(int)i].A == BUTTONSTATE.PRESSED ||
                            ControlManagerXbox.controllers[(int)i].B == BUTTONSTATE.PRESSED ||
                            ControlManagerXbox.controllers[(int)i].Back == BUTTONSTATE.PRESSED ||
                            ControlManagerXbox.controllers[(int)i].Start == BUTTONSTATE.PRESSED)
                        {
                            // If several pads press in the same update, the last one in index
                            // order becomes the main controller.
                            ControlManagerXbox.setMainController = i;
                            video_player.Stop();
                        }
                    }
                }
                // Reached both after a button press and when the video ends by itself.
                if (video_player.State == MediaState.Stopped)
                {
                    game_manager.changeScene(start_screen, true);
                }
            }
            catch (Exception e)
            {
                String n = e.Message;
            }
        }
        public override void draw(GameTime game_time)
        {
            try
            {
                if (video_player != null)
                {
                    if (video_player.State == MediaState.Playing)
                    {
                        stream += game_time.ElapsedGameTime.TotalSeconds;
                        // For example, at 60 draws per second each adds about 0.0167s, so a new
                        // frame is taken every second draw.
                        if (stream >= 1.0 / 30.0)
                        {
                            image = video_player.GetTexture();
                            stream -= 1.0 / 30.0;
                        }
                    }
                }
                if (image != null)
                {
                    // The last grabbed frame keeps being drawn, through the contrast effect, even
                    // after playback stops.
                    sb.Begin(SpriteSortMode.BackToFront, null, null, null, null, contrast);
                    sb.Draw(image, ScreenManager.Screen, Color.White);
                    sb.End();
                }
                else
                {
                    sb.Begin();
                    sb.Draw(Game1.pixel, ScreenManager.Screen, Color.Black);
                    sb.End();
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
        }
    }
}
