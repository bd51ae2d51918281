/*
 * Draws the loading screen: a "Loading" text with 0 to 3 cycling dots, or, in minigame mode, a
 * crab steered by the main controller's left stick that collects coins inside a 600x600 box. The
 * state it shares with the rest of the game is static. setMiniGame configures the minigame and
 * gameReady is a public flag for the end of loading. update sets pressStart when Start is pressed
 * after that. loadContent must run before setMiniGame, because it creates the coin list and crab
 * sprite that setMiniGame resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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

namespace DralaTra
{
    class LoadingScene : Scene
    {
        /// <summary>
        /// Seconds between new coins while fewer than 30 are on screen.
        /// </summary>
        private const double coin_timer_max = 1;
        #region Fields
        SpriteBatch sprite_batch;
        private bool first_draw = true;

        /// <summary>
        /// Set only by update, once gameReady is true and Start is pressed; setMiniGame clears it.
        /// </summary>
        public static bool pressStart = false;

        public static bool gameReady = false;

        /// <summary>
        /// When false, draw only clears the screen to black.
        /// </summary>
        public static bool SHOW_LOAD = true;

        public static bool mini_game;
        /// <summary>
        /// Gold shown on screen: seeded from current_gold in setMiniGame and raised by one per coin
        /// collected.
        /// </summary>
        public static int coin_count;
        private static Random random;

        private static List<Vector2> coins;
        Vector2 coin_center = new Vector2(30,30);
        private static double coin_timer;

        #region Loading Fields
        double loading_timer;
        int loading_dot_counter;
        string text = "Loading";
        SpriteFont font;
        #endregion

        #region Sprite Fields
        private static Sprite mon_small_crab;
        #endregion

        #region Control Fields
        static Controller main_controller;
        #endregion

        Texture2D coin_image;

        Rectangle background_rect;

        static Vector2 font_pos;

        Vector2 gold_pos;

        Vector2 font_org;

        #endregion

        #region Constructor
        public LoadingScene(Game game, ContentManager main)
            : base(game, main)
        {
            // The generator is static, so each new scene replaces the one used by the static
            // helpers.
            random = new Random();
        }
        #endregion

        /// <summary>
        /// Sign-in and sign-out both set the same flag to true and point the main controller at the
        /// gamer's player index.
        /// </summary>
        public override void onMainPlayerSignIn(object sender, SignedInEventArgs e)
        {
            MainGame.PLAYER_SIGNGED_OUT = true;
            ControlManagerXbox.setMainController = e.Gamer.PlayerIndex;
        }
        public override void onMainPlayerSignOut(object sender, SignedOutEventArgs e)
        {
            MainGame.PLAYER_SIGNGED_OUT = true;
            ControlManagerXbox.setMainController = e.Gamer.PlayerIndex;
        }

        #region Public Methods

        /// <summary>
        /// Must follow loadContent, since it clears coins and moves the crab sprite created there.
        /// </summary>
        public static void setMiniGame(bool minigame, int current_gold)
        {
            mini_game = minigame;
            if (minigame)
            {
                Game1.music_player.changeSong("Shop", 0);
                coins.Clear();
                coin_count = current_gold;

                mon_small_crab.position = ScreenManager.ScreenCenter;

                pressStart = false;
                gameReady = false;

                // Without a main controller the minigame is switched back off, but the song, gold
                // count and lowered text position set here still apply.
                if (!ControlManagerXbox.hasMainController)
                {
                    mini_game = false;
                }
                else
                {
                    // Random.Next excludes its upper bound, so 15 to 24 starting coins.
                    int num_coins = random.Next(15,25);
                    main_controller = ControlManagerXbox.getMainController;

                    for (int i = 0; i < num_coins; i++)
                    {
                        createCoin();
                    }
                }

                // Places the status text 40 pixels above the bottom of the title-safe area.
                font_pos.X = ScreenManager.ScreenCenter.X;
                font_pos.Y = ScreenManager.TileSafeArea.Y;
                font_pos.Y += (ScreenManager.TileSafeArea.Height - 40);
            }
            else
            {
                font_pos = ScreenManager.ScreenCenter;
            }
        }

        #endregion

        #region Content Loading
        protected override void loadContent(ContentManager main, ContentManager scene)
        {
            coins = new List<Vector2>(32);

            font = main.Load<SpriteFont>("menu/Selnetor FONT");
            Texture2D crab_texture = main.Load<Texture2D>("sheet/units/small crab");
            mon_small_crab = new Sprite(crab_texture, 15, 1f / 30, new Rectangle[0], new Vector2[0], true, 0, 1, 0, Color.White, "crab sm", 2.0f);
            mon_small_crab.setFrames(Sprite.createRectangles(50, 0, 50, 41, 15, crab_texture));
            mon_small_crab.setOrigin(26, 18);
            mon_small_crab.startSprite();

            coin_image = main.Load<Texture2D>("Coin1");

            font_pos = new Vector2();
            font_org = new Vector2();
            // Half the text size serves as the drawing origin, so the text is centred on font_pos.
            font_org = font.MeasureString(text) / 2;

            gold_pos = ScreenManager.ScreenCenter;
            gold_pos.Y -= 400;
            
            font_pstart = new Vector2();
            // Centring uses the width of a fixed sample, so the gold line stays in place as the
            // count changes instead of centring on its actual text.
            font_colamt = font.MeasureString("Total Gold: 1000") / 2;
            font_pstart = font.MeasureString("Press Start") / 2;
            // Reset to the screen centre; setMiniGame moves it when the minigame starts.
            font_pos = ScreenManager.ScreenCenter;

            mini_game_box = new Rectangle();
            // Centred on the screen: with a 1280x720 screen (centre 640,360) the box spans X 340
            // to 940 and Y 60 to 660.
            mini_game_box.X = (int)ScreenManager.ScreenCenter.X - 300;
            mini_game_box.Y = (int)ScreenManager.ScreenCenter.Y - 300;
            mini_game_box.Width = 600;
            mini_game_box.Height = 600;

            base.loadContent(main, scene);
        }

        #endregion

        #region Initialization
        public override void intialize()
        {
            sprite_batch = new SpriteBatch(game.GraphicsDevice);

            background_rect = new Rectangle();
            background_rect.Height = ScreenManager.ScreenHeight;
            background_rect.X = 0;
            background_rect.Width = ScreenManager.ScreenWidth;
            background_rect.Y = 0;
            
            base.intialize();
        }
        #endregion

        public override void onActivation()
        {
            // Restarts the dot animation each time the scene becomes active.
            first_draw = true;
            loading_timer = 0;
            loading_dot_counter = 0;
            base.onActivation();
        }

        #region Update and Draw
        public override void update(GameTime game_time)
        {
            // Minigame updates
            if (mini_game && !gameReady)
            {
                // This branch runs only while loading is still going; once gameReady is set the
                // crab freezes and only Start is read.
                coin_timer += game_time.ElapsedGameTime.TotalSeconds;
                if (coin_timer > coin_timer_max)
                {
                    // At 30 coins the timer is not reduced, so it keeps growing and a coin appears
                    // on the first frame after one is collected.
                    if (coins.Count < 30)
                    {
                        createCoin();
                        coin_timer -= coin_timer_max;
                    }
                }

                if (main_controller.StickLeftValue != Vector2.Zero)
                {
                    // The crab animates only while the stick is off-centre.
                    mon_small_crab.update(game_time);
                }
                
                Vector2 direction_mon = main_controller.StickLeftValue;
                // Stick up is positive Y but screen Y grows downward, hence the flip. At full tilt
                // the crab moves 200 pixels per second, about 3.3 per frame at 1/60 s.
                direction_mon.Y *= -1;
                mon_small_crab.position += direction_mon * 200 * (float)game_time.ElapsedGameTime.TotalSeconds;
                
                // Keeps the crab's position within the box edges.
                if (mon_small_crab.position.X < mini_game_box.X)
                {
                    mon_small_crab.position.X = mini_game_box.X;
                }
                else if (mon_small_crab.position.X > (mini_game_box.X + mini_game_box.Width))
                {
                    mon_small_crab.position.X = (mini_game_box.X + mini_game_box.Width);
                }

                if (mon_small_crab.position.Y < mini_game_box.Y)
                {
                    mon_small_crab.position.Y = mini_game_box.Y;
                }
                else if (mon_small_crab.position.Y > (mini_game_box.Y + mini_game_box.Height))
                {
                    mon_small_crab.position.Y = (mini_game_box.Y + mini_game_box.Height);
                }

                for (int i = 0; i < coins.Count; i++)
                {
                    if (InKillZoneCircle(ref mon_small_crab.position, 30f, coins[i]))
                    {
                        Game1.music_player.playSound("Coin");
                        coins.RemoveAt(i);
                        // Steps back so the coin shifted into slot i by RemoveAt is still checked.
                        i--;
                        coin_count++;
                    }
                }
            }
            else if (mini_game && gameReady && main_controller != null)
            {
                if (main_controller.Start == BUTTONSTATE.PRESSED)
                {
                    pressStart = true;
                }
            }   
        }

        /// <summary>
        /// Compares the squared distance with the squared radius to avoid a square root: a coin 20
        /// away gives 400, within 30 squared = 900.
        /// </summary>
        protected bool InKillZoneCircle(ref Vector2 unit_position, float kill_spot_radius, Vector2 player_position)
        {
            float distance;
            Vector2.DistanceSquared(ref unit_position, ref player_position, out distance);
            return (distance <= (kill_spot_radius * kill_spot_radius));
        }

        private static void createCoin()
        {
            // Coins land on a 10x10 grid of 60-pixel steps from the box's top-left corner, offsets
            // 0 to 540; two coins can share a cell.
            coins.Add(new Vector2(random.Next(0,10) * 60 + mini_game_box.X, random.Next(0, 10) * 60 + mini_game_box.Y));
        }

        static Vector2 font_pstart;
        static Vector2 font_colamt;
        static Rectangle mini_game_box;
        public override void draw(GameTime game_time)
        {
            // Exceptions while drawing are discarded, so base.draw below still runs every frame.
            try
            {
                if (!SHOW_LOAD)
                {
                    game.GraphicsDevice.Clear(Color.Black);
                }
                else
                {
                    if (mini_game)
                    {
                        #region Loading Output
                        // Each time more than 0.33 s have passed the dot count advances, wrapping
                        // from 3 back to 0.
                        loading_timer += game_time.ElapsedGameTime.TotalSeconds;
                        if (loading_timer > .33)
                        {
                            loading_dot_counter++;
                            loading_dot_counter %= 4;
                            loading_timer = 0;
                        }
                        #endregion

                        #region Minigame
                        game.GraphicsDevice.Clear(Color.Black);
                        sprite_batch.Begin();

                        for (int i = 0; i < coins.Count; i++)
                        {
                            sprite_batch.Draw(coin_image, coins[i], coin_image.Bounds, Color.White, 0, coin_center, 1, SpriteEffects.None, 0);
                        }

                        mon_small_crab.draw(sprite_batch);
                        string load_dots = "";
                        for (int i = 0; i < loading_dot_counter; i++)
                        {
                            load_dots += ".";
                        }
                        sprite_batch.DrawString(font, "Total Gold: " + coin_count, gold_pos, Color.White, 0, font_colamt, .75f, SpriteEffects.None, 0);

                        // After loading, the prompt replaces the loading text; its origin is
                        // measured from "Press Start" so it stays centred.
                        if (gameReady)
                        {
                            sprite_batch.DrawString(font, "Press Start", font_pos, Color.White, 0, font_pstart, 1, SpriteEffects.None, 0);
                        }
                        else
                        {
                            sprite_batch.DrawString(font, text + load_dots, font_pos, Color.White, 0, font_org, 1, SpriteEffects.None, 0);

                        }
                        sprite_batch.End();
                        #endregion
                    }
                    else
                    {
                        #region Loading Output
                        loading_timer += game_time.ElapsedGameTime.TotalSeconds;
                        if (loading_timer > .33)
                        {
                            loading_dot_counter++;
                            loading_dot_counter %= 4;
                            loading_timer = 0;
                        }
                        #endregion

                        #region Game Loading
                        game.GraphicsDevice.Clear(Color.Black);
                        sprite_batch.Begin();
                        string load_dots = "";
                        for (int i = 0; i < loading_dot_counter; i++)
                        {
                            load_dots += ".";
                        }
                        sprite_batch.DrawString(font, text + load_dots, font_pos, Color.White, 0, font_org, 1, SpriteEffects.None, 0);
                        sprite_batch.End();
                        #endregion
                    }
                }
            }
            catch
            {
            }

            base.draw(game_time);
        }

        #endregion
    }
}
