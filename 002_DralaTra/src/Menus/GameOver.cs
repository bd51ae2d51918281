/*
 * Game-over screen offering Continue on A or Main Menu on B. The choice is left in option_index
 * when the scene exits. Pressing A first sets loading, so one frame shows "Loading" before the
 * next update exits with option_reload. The screen type switches to SQUISH in intialize and back
 * to LETTERBOX on exit.
 */
using DorlaLin.SceneManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DorlaLin.Graphics;
using DorlaLin.ControlManager;

namespace DralaTra.Menus
{
    class GameOver : Scene
    {
        /// <summary>
        /// Values stored in option_index to report the player's choice.
        /// </summary>
        public const int option_reload = 0, option_main_menu = 1;

        Texture2D background;
        string str_reload = "A Continue", str_main="B Main Menu";
        float scale = 0;
        public int option_index = 0;
        SpriteBatch sb;
        SpriteFont font;
        Controller main_controller;
        /// <summary>
        /// Seconds of black overlay remaining, drawn as an alpha falling from 1 to 0.
        /// </summary>
        float fade_in = 1;
        bool loading;

        public GameOver(Game game, ContentManager main) 
            : base(game, main)
        {
        }

        protected override void loadContent(Microsoft.Xna.Framework.Content.ContentManager main, Microsoft.Xna.Framework.Content.ContentManager scene)
        {
            base.loadContent(main, scene);
        }

        public override void intialize()
        {
            main_controller = ControlManagerXbox.getMainController;
            option_index = option_reload;

            sb = new SpriteBatch(this.game.GraphicsDevice);
            background = scene_content.Load<Texture2D>("menu/Menu_gameover");
            font = main_content.Load<SpriteFont>("menu/Selnetor FONT");
            game_manager.ScreenType = DorlaLin.SCREEN_TYPE.SQUISH;
        }

        public override void onExit()
        {
            game_manager.ScreenType = DorlaLin.SCREEN_TYPE.LETTERBOX;
            base.onExit();
        }

        public override void update(GameTime game_time)
        {
            // The exit is deferred by one update after A, so draw can show the loading text first.
            if (loading)
            {
                option_index = option_reload;
                game_manager.exitScene();
            }
            fade_in -=(float)game_time.ElapsedGameTime.TotalSeconds;
            // With no main controller the scene falls back to the main menu.
            if (main_controller == null)
            {
                option_index = option_main_menu;
                game_manager.exitScene();
                return;
            }
            if (main_controller.A == BUTTONSTATE.PRESSED)
            {
                loading = true;
                
            }
            else if (main_controller.B == BUTTONSTATE.PRESSED)
            {
                option_index = option_main_menu;
                game_manager.exitScene();
            }
        }

        public override void draw(GameTime game_time)
        {
            game.GraphicsDevice.Clear(Color.Black);
            Vector2 pos = new Vector2();
            sb.Begin();

            if (!loading)
            {
                sb.Draw(background, Vector2.Zero, Color.White);
                // Both labels sit 150 pixels above the tile-safe bottom, raised by the text
                // height; Continue ends 50 pixels left of screen center and Main Menu starts 50
                // pixels right of it.
                pos.Y = ScreenManager.TileSafeArea.Bottom - 150;
                Vector2 size = font.MeasureString(str_reload);
                pos.Y -= size.Y;
                pos.X = ScreenManager.ScreenCenter.X - 50 - size.X;
                sb.DrawString(font, str_reload, pos, Color.White);

                pos.X = ScreenManager.ScreenCenter.X + 50;
                sb.DrawString(font, str_main, pos, Color.White);

                if (fade_in >=0)
                {
                    // The alpha equals fade_in, so the overlay fades from opaque to clear over one
                    // second.
                    Color c = new Color(0, 0, 0, fade_in);
                    sb.Draw(Game1.pixel, ScreenManager.Screen, c);
                }
            }
            else
            {
                pos = ScreenManager.ScreenCenter;
                sb.DrawString(font, "Loading", pos, Color.White);
            }
            sb.End();

        }
    }
}
