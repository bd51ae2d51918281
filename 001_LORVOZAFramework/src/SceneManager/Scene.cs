/*
 * Provides the scene base class and a simple loading screen. A scene owns its own ContentManager
 * rooted where the main one is. It loads content either synchronously through loadThread or on its
 * own thread through startLoading, and reports loadingFinished when the load ends, failed or not.
 * Subclasses override the virtual hooks for loading, update and draw phases, state changes and
 * controller events, which GameManager calls. LoadingScene always reports finished and draws a
 * background with centered Loading text plus a cycling counter.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;

namespace DorlaLin.SceneManager
{
    public class Scene
    {
        /// <summary>
        /// Static, so a load failure in any scene sets these for all scenes, and nothing here
        /// clears them.
        /// </summary>
        private static bool error = false;
        private static string error_string = "";
        public static bool hasError { get { return error; } }
        public static string errorMessage { get { return error_string; } }

        /// <summary>
        /// Set before the thread starts so startLoading can launch the thread only once; a Thread
        /// object cannot be started twice.
        /// </summary>
        private bool has_loaded = false;

        /// <summary>
        /// Created in the constructor to run loadThread; it is only started through startLoading.
        /// </summary>
        private Thread loading_thread = null;
        private ThreadStart loading_thread_function = null;

        /// <summary>
        /// When true, loadingFinished is always true and no load needs to finish.
        /// </summary>
        protected bool handle_loading_screen = false;

        public void startLoading()
        {
            // Starts only when the thread exists, is not running and has never been started;
            // repeat calls do nothing.
            if (loading_thread != null && loading_thread.IsAlive == false && has_loaded == false)
            {
                has_loaded = true;
                loading_thread.Start();
            }
        }

        protected Game game;
        protected ContentManager main_content;
        protected ContentManager scene_content;

        public ContentManager getSceneContent { get { return scene_content; } }

        /*STATE*/
        private bool keySet = false;
        private int key = 0;
        /// <summary>
        /// Write-once: the first assignment is stored and any later one throws, even with the same
        /// value.
        /// </summary>
        public int Key { get { return key; } set { if(keySet == false){keySet = true; key = value;} else{ throw new Exception("Key cannot be reset");} } }

        protected GameManager game_manager = null;

        public Scene(Game game, ContentManager main)
        {
            this.main_content = main;
            this.game = game;
            this.thread_finished = false;

            // A separate manager lets onExit and unloadContent release this scene's assets without
            // touching the main content.
            scene_content = new ContentManager(game.Services);
            scene_content.RootDirectory = main.RootDirectory;

            loading_thread_function = new ThreadStart(loadThread);
            loading_thread = new Thread(loading_thread_function);
        }

        public void setGameManager(GameManager game_manager)
        {
            this.game_manager = game_manager;
        }

        private bool thread_finished = false;

        /// <summary>
        /// For ordinary scenes this turns true only when loadThread has run to its end.
        /// </summary>
        public bool loadingFinished { get { if(handle_loading_screen) {return true;} return thread_finished; } }

        /// <summary>
        /// Runs either on the caller's thread, as GameManager does, or on loading_thread. Errors
        /// are recorded in the static fields rather than thrown, and thread_finished is set
        /// afterwards either way, so a failed load still counts as finished.
        /// </summary>
        public void loadThread()
        {
            thread_finished = false;
            try
            {                
                loadContent(main_content, scene_content);
            }
            catch(ArgumentNullException e)
            {
                error_string = e.Message;
                error = true;
            }
            catch(ContentLoadException e)
            {
                error_string = e.Message;
                error = true;
            }
            catch(Exception e)
            {
                error_string = e.Message;
                error = true;
            }

            thread_finished = true;
        }

        /// <summary>
        /// Subclasses load assets here; the main and scene managers are passed so long-lived and
        /// per-scene assets can be split.
        /// </summary>
        protected virtual void loadContent(ContentManager main, ContentManager scene) { }
        public virtual void unloadContent() {
            // Unload errors are swallowed.
            try
            {
                if (scene_content != null)
                {
                    scene_content.Unload();
                }
            }
            catch
            {
                ;
            }
        }

        public virtual void intialize() { }

        /*MAIN UPDATE FUNCTIONS*/
        public virtual void beginUpdate(GameTime game_time) { }
        public virtual void update(GameTime game_time) { }
        public virtual void endUpdate(GameTime game_time) { }

        public virtual void beginDraw(GameTime game_time) { }
        public virtual void draw(GameTime game_time) { }
        public virtual void endDraw(GameTime game_time) { }

        /*STATE FUNCTIONS*/
        public virtual void onExit() 
        {
            // Unloads only this scene's content and ignores any error; subclasses overriding it
            // should call the base to keep this.
            try
            {
                scene_content.Unload();
            }
            catch(Exception e)
            {
                ;;
            }
        }

        /// <summary>
        /// Called by changeScene just before the scene is pushed as dormant.
        /// </summary>
        public virtual void onDormant() { }
        /// <summary>
        /// Called when exitScene pops this scene back, and on the loading scene at each
        /// changeScene.
        /// </summary>
        public virtual void onActivation() { }

        /*XBOX 360 CONTROL EVENTS*/
        public virtual void onPlayerSignOut(object sender, SignedOutEventArgs e) { }
        public virtual void onPlayerSignIn(object sender, SignedInEventArgs e) { }

        public virtual void onMainPlayerSignOut(object sender, SignedOutEventArgs e) { }
        public virtual void onMainPlayerSignIn(object sender, SignedInEventArgs e) { }

        public virtual void onControllerDisconnect(object sender, EventArgs e) { }
        public virtual void onControllerReconnect(object sender, EventArgs e) { }

        public virtual void onMainControllerDisconnect(object sender, EventArgs e) { }
        public virtual void onMainControllerReconnect(object sender, EventArgs e) { }
    }

    /// <summary>
    /// More of a place holder then an actual scene even
    /// if it implements the basic scene class
    /// </summary>
    public class LoadingScene : Scene
    {
        /// <summary>
        /// Holds the loading screen's drawing state and animation counters, set up in intialize and
        /// reset in onActivation.
        /// </summary>
        SpriteBatch sprite_batch = null;
        double loading_timer = 0.0;
        int loading_dot_counter = 0;

        bool first_draw = true;

        Texture2D background = null;
        SpriteFont font = null;

        Rectangle background_rect;

        Vector2 font_pos;
        Vector2 font_org;

        string text = "Loading";

        public LoadingScene(Game game, Texture2D background, SpriteFont sprite_font, ContentManager main)
            : base(game, main)
        {
            // Makes loadingFinished true from construction, so GameManager can show this scene at
            // once.
            handle_loading_screen = true;

            this.background = background;
            this.font = sprite_font;

            // The fields are assigned before these checks, but a null argument still makes the
            // constructor throw.
            if (background == null)
                throw new Exception("Background cannot equal null");

            if (sprite_font == null)
                throw new Exception("sprite_font cannot equal null");
        }

        public override void intialize()
        {
            // Needs the graphics device, so this must run after it exists; GameManager calls it
            // from loadContent or setLoadingScene.
            sprite_batch = new SpriteBatch(game.GraphicsDevice);

            background_rect = new Rectangle();
            background_rect.Height = game.GraphicsDevice.Viewport.Height;
            background_rect.X = game.GraphicsDevice.Viewport.X;
            background_rect.Width = game.GraphicsDevice.Viewport.Width;
            // The background rectangle covers the whole viewport.
            background_rect.Y = game.GraphicsDevice.Viewport.Y;

            font_pos = new Vector2();
            font_org = new Vector2();

            // The origin is half the text size and the position is the viewport center, so the
            // text is centered; for a 1280x720 viewport at 0,0 the position is (640, 360).
            font_org = font.MeasureString(text) / 2;
            font_pos.X = background_rect.X + background_rect.Width / 2;
            font_pos.Y = background_rect.Y + background_rect.Height / 2;

            base.intialize();
        }

        public override void onActivation()
        {
            // Makes the next draw paint at once and restarts the timer and counter.
            first_draw = true;

            loading_timer = 0;
            loading_dot_counter = 0;

            base.onActivation();
        }

        public override void draw(GameTime game_time)
        {
            try
            {
                // The first frame after activation paints immediately; later frames repaint only
                // after more than 1.0 seconds have accumulated in loading_timer.
                if (first_draw)
                {
                    loading_timer += game_time.ElapsedGameTime.TotalSeconds;
                    first_draw = false;

                    game.GraphicsDevice.Clear(Color.Black);

                    sprite_batch.Begin();
                    sprite_batch.Draw(background, background_rect, Color.White);

                    sprite_batch.DrawString(font, text, font_pos, Color.White, 0.0f, font_org, 1.0f, SpriteEffects.None, 0.0f);

                    sprite_batch.End();
                }
                else
                {
                    loading_timer += game_time.ElapsedGameTime.TotalSeconds;
                    // loading_timer is reset only in onActivation, so once it passes 1.0 every
                    // later draw increments the counter and repaints.
                    if (loading_timer > 1.0f)
                    {
                        loading_dot_counter++;
                        // The counter cycles 0 to 3 and is appended as a digit: after 3 it becomes
                        // 4, then 4 % 4 gives 0, showing Loading0.
                        loading_dot_counter %= 4;

                        game.GraphicsDevice.Clear(Color.Black);

                        sprite_batch.Begin();
                        sprite_batch.Draw(background, background_rect, Color.White);

                        sprite_batch.DrawString(font, text + loading_dot_counter, font_pos, Color.White, 0.0f, font_org, 1.0f, SpriteEffects.None, 0.0f);

                        sprite_batch.End();
                    }
                }
            }
            catch
            {
                // Drawing errors are swallowed so the loading screen never stops the frame.
                ;
            }

            base.draw(game_time);
        }
    }
}
