/*
 * Draws the game at a fixed preferred resolution into an off-screen render target, then scales
 * that target onto the window in one of three modes: clip fills the window and crops, letterbox
 * fits it and leaves black borders, squish stretches it to the window. The constructor stores the
 * game, device manager and preferred size and subscribes to device reset events; initialize picks
 * the mode and sizes the back buffer to the window. loadContent builds the target, scales and
 * tile-safe rectangles, and here it runs only from the DeviceReset handler. Each frame the game
 * calls beginDraw, draws, then endDraw. Most state is static, so every instance shares it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorlaLin.Graphics {
    
    public class ScreenManager {
        #region Delegates
        /// <summary>
        /// The begin and end delegates are swapped per screen mode so beginDraw and endDraw need no
        /// switch each frame; setupScreen is declared but not assigned anywhere here.
        /// </summary>
        private delegate void beginScreen(GameTime game_time);
        private delegate void endScreen(GameTime game_time);
        private delegate void setupScreen();
        #endregion
        #region Members
        #region Static
        /// <summary>
        /// Static fields are shared by all instances and by the static draw helpers; creating a
        /// second manager overwrites the game, device manager and sizes for both.
        /// </summary>
        private static RenderTarget2D render_target;
        private static Rectangle screen_display;
        /// <summary>
        /// Centre of the window in window pixels; the end-of-frame draws place the target's centre
        /// on this point.
        /// </summary>
        private static Vector2 screen_center_display;
        private static float screen_scale_letterbox;
        private static float screen_scale_clip;
        private static SpriteBatch sprite_batch;
        private static Game game;
        private static GraphicsDeviceManager graphics;
        
        #region Type
        private static SCREEN_TYPE screen_type;

        /// <summary>
        /// Assigning a mode rebinds the begin and end delegates, so a mode change takes effect on
        /// the next beginDraw.
        /// </summary>
        public SCREEN_TYPE ScreenType {
            get { 
                return screen_type; 
            }
            set {
                // Returning early on an unchanged value leaves the delegates as they were;
                // loadContent repeats the same switch so they are bound after every device reset
                // either way.
                if (screen_type == value)
                    return;
                screen_type = value;
                switch (screen_type) {
                    case SCREEN_TYPE.CLIP:
                        graphics_begin = beginScreen_clip;
                        graphics_end = endScreen_clip;
                        break;
                    case SCREEN_TYPE.LETTERBOX:
                        graphics_begin = beginScreen_lb;
                        graphics_end = endScreen_lb;
                        break;
                    case SCREEN_TYPE.SQUISH:
                        graphics_begin = beginScreen_squish;
                        graphics_end = endScreen_squish;
                        break;
                    default:
                        graphics_begin = beginScreen_lb;
                        graphics_end = endScreen_lb;
                        break;
                }
            }
        }
        #endregion Type
        
        #region ScreenSize
        /// <summary>
        /// The preferred (virtual) resolution that game code draws in, not the window size.
        /// </summary>
        private static int screen_width, screen_height;
        public static int ScreenWidth {
            get { return screen_width; }
        }

        public static int ScreenHeight {
            get { return screen_height; }
        }
        #endregion ScreenSize

        #region TileSafeArea
        private static Rectangle tile_safe_clip;
        private static Rectangle tile_safe_squish;
        private static Rectangle tile_safe_letterbox;
        /// <summary>
        /// Returns the rectangle for the current mode in preferred-resolution coordinates, covering
        /// roughly the middle 80% of what is actually visible; unknown modes fall back to the
        /// letterbox rectangle.
        /// </summary>
        public static Rectangle TileSafeArea {
            get {
                switch (screen_type) {
                    case SCREEN_TYPE.CLIP:
                        return tile_safe_clip;
                    case SCREEN_TYPE.LETTERBOX:
                        return tile_safe_letterbox;
                    case SCREEN_TYPE.SQUISH:
                        return tile_safe_squish;
                    default:
                        return tile_safe_letterbox;

                }
            }
        }
        #endregion TileSafeArea
        /// <summary>
        /// Origin-based rectangle of the preferred resolution, the area filled with the border
        /// colour at the start of each frame.
        /// </summary>
        private static Rectangle screen_perfered;
        public static Rectangle Screen {
            get { return screen_perfered; }
        }
        private static Vector2 screen_center_prefered;
        public static Vector2 ScreenCenter {
            get { return screen_center_prefered; }
        }
        #endregion Static
        private beginScreen graphics_begin;
        private endScreen graphics_end;
        
        private Texture2D pixel;
        private Color back_color;

        /// <summary>
        /// True between the DeviceResetting and DeviceReset events, while loadContent rebuilds the
        /// device-bound resources.
        /// </summary>
        private bool reseting_g_card;
        public bool GraphicsCardReseting {
            get { return reseting_g_card; }
        }
        #endregion Members
        #region Methods
        /// <summary>
        /// Constructs a new Screen manager using the screen manager.
        /// </summary>
        /// <param name="game">main instance</param>
        /// <param name="graphics">a new instance of graphics device manager.</param>
        /// <param name="screen_width">the perfered width of the screen.</param>
        /// <param name="screen_height">the perfered height of the screen.</param>
        /// <param name="back_color">the border color of the screen</param>
        public ScreenManager(Game game,GraphicsDeviceManager graphics,int screen_width,int screen_height,
                              Color back_color) {
            // Any exception during setup is caught and discarded, leaving the fields after the
            // failing step unset.
            try {
                ScreenManager.game = game;
                ScreenManager.graphics = graphics;
                this.back_color = back_color;
                // Subscribing here means every device reset recreates the render target, sprite
                // batch and pixel, which belong to the device.
                graphics.DeviceReset += graphics_DeviceReset;
                graphics.DeviceResetting += graphics_DeviceResetting;
                ScreenManager.screen_width = screen_width;
                ScreenManager.screen_height = screen_height;
            } catch (Exception) { }
        }

        void graphics_DeviceResetting(object sender, EventArgs e) {
            reseting_g_card = true;
        }
        void graphics_DeviceReset(object sender, EventArgs e) {
            // Content is rebuilt before the flag is cleared, so GraphicsCardReseting stays true
            // until the new resources exist.
            loadContent();
            reseting_g_card = false;
        }
        /// <summary>
        /// Initializes the screen manager.
        /// Must be called before loadContent()
        /// </summary>
        /// <param name="screen_type">the type of screen used, MAKE SURE THAT YOU HAVE ENABLED X360 USING LORVOZA_Content.mgcb WHEN 
        /// SETTING THIS TO SCREEN_TYPE.CLIP</param>
        public void initialize(SCREEN_TYPE screen_type) {
            // Must run after the constructor, since it uses the stored game and device manager;
            // any exception is swallowed.
            try {
                this.ScreenType = screen_type;
                // The back buffer matches the window, while drawing happens at the preferred size
                // in the render target; the end draws bridge the two.
                graphics.PreferredBackBufferHeight = game.Window.ClientBounds.Height;
                graphics.PreferredBackBufferWidth = game.Window.ClientBounds.Width;
                graphics.ApplyChanges();
            } catch (Exception) { }
        }

        /// <summary>
        /// Loads the content for the screen manager.
        /// </summary>
        private void loadContent() {
            try {
                // A 1x1 texture in the border colour, stretched over the preferred area by
                // beginDraw.
                pixel = new Texture2D(graphics.GraphicsDevice,1,1);
                pixel.SetData(new Color[]{back_color});
                sprite_batch = new SpriteBatch(graphics.GraphicsDevice);
                // Window size with X and Y at 0, used as the display size for scaling and as the
                // squish destination.
                screen_display = new Rectangle();
                screen_display.Width = game.Window.ClientBounds.Width;
                screen_display.Height = game.Window.ClientBounds.Height;
                screen_perfered = new Rectangle(0, 0, screen_width, screen_height);
                screen_center_prefered = new Vector2(screen_width / 2f, screen_height / 2f);
                screen_center_display = new Vector2(screen_display.Width / 2f, screen_display.Height / 2f);
                // The target has the preferred size, so game drawing uses preferred coordinates
                // whatever the window size.
                render_target = new RenderTarget2D(graphics.GraphicsDevice, screen_width, screen_height);
                // These must follow the assignments above, because they read screen_display,
                // screen_perfered and screen_center_prefered.
                setupScreenClip();
                setupScreenLetterBox();
                setupScreenSquish();

                switch (ScreenType) {
                    case SCREEN_TYPE.CLIP:
                        graphics_begin = beginScreen_clip;
                        graphics_end = endScreen_clip;
                        break;
                    case SCREEN_TYPE.LETTERBOX:
                        graphics_begin = beginScreen_lb;
                        graphics_end = endScreen_lb;
                        break;
                    case SCREEN_TYPE.SQUISH:
                        graphics_begin = beginScreen_squish;
                        graphics_end = endScreen_squish;
                        break;
                    default:
                        graphics_begin = beginScreen_lb;
                        graphics_end = endScreen_lb;
                        break;
                }
            } catch (Exception) { }
        }

        #region ScreenSetup
        private void setupScreenClip() {
            // Takes the larger of the two ratios so the scaled image covers the whole window.
            // Example: window 1280x720, preferred 800x600 gives height ratio 1.2 and width ratio
            // 1.6, so the scale is 1.6 and the image becomes 1280x960 with the top and bottom
            // cropped.
            if ((float)screen_display.Height / (float)screen_perfered.Height >= (float)screen_display.Width / (float)screen_perfered.Width)
                screen_scale_clip = (float)screen_display.Height / (float)screen_perfered.Height;
            else
                screen_scale_clip = (float)screen_display.Width / (float)screen_perfered.Width;
            tile_safe_clip = new Rectangle();
            // Maps 80% of the window back into preferred coordinates around the preferred centre.
            // With the numbers above: width 1280/1.6*0.8 = 640, height 720/1.6*0.8 = 360, X
            // (640-512)/1.6 = 80, Y (480-288)/1.6 = 120, giving (80,120,640,360).
            tile_safe_clip.X = (int)Math.Round((screen_center_prefered.X * screen_scale_clip - screen_display.Width * .8f / 2) / screen_scale_clip);
            tile_safe_clip.Y = (int)Math.Round((screen_center_prefered.Y * screen_scale_clip - screen_display.Height * .8f / 2) / screen_scale_clip); 
            tile_safe_clip.Width = (int)Math.Round(screen_display.Width / screen_scale_clip * .8f);
            tile_safe_clip.Height = (int)Math.Round(screen_display.Height / screen_scale_clip * .8f);
        }

        private void setupScreenLetterBox() {
            // Takes the smaller ratio so the whole image fits inside the window; for 1280x720 and
            // 800x600 the scale is 1.2.
            if ((float)screen_display.Height / (float)screen_perfered.Height <= (float)screen_display.Width / (float)screen_perfered.Width)
                screen_scale_letterbox = (float)screen_display.Height / (float)screen_perfered.Height;
            else
                screen_scale_letterbox = (float)screen_display.Width / (float)screen_perfered.Width;

            tile_safe_letterbox = new Rectangle();
            tile_safe_letterbox.X = (int)Math.Round((screen_center_prefered.X * screen_scale_letterbox - screen_display.Width * .8f / 2) / screen_scale_letterbox);
            tile_safe_letterbox.Y = (int)Math.Round((screen_center_prefered.Y * screen_scale_letterbox - screen_display.Height * .8f / 2) / screen_scale_letterbox);
            tile_safe_letterbox.Width = (int)Math.Round(screen_display.Width / screen_scale_letterbox * .8f);
            tile_safe_letterbox.Height = (int)Math.Round(screen_display.Height / screen_scale_letterbox * .8f);

            // A negative origin means 80% of the window is wider than the image, so the rectangle
            // is reset to the full preferred extent. Example: X (480-512)/1.2 rounds to -27, so X
            // becomes 0 and Width 800; Y is (360-288)/1.2 = 60 and Height 480.
            if (tile_safe_letterbox.X < 0) {
                tile_safe_letterbox.X = 0;
                tile_safe_letterbox.Width = (int)screen_perfered.Width;
            }
            if (tile_safe_letterbox.Y < 0) {
                tile_safe_letterbox.Y = 0;
                tile_safe_letterbox.Height = (int)screen_perfered.Height;
            }
        }

        private void setupScreenSquish() {
            tile_safe_squish = new Rectangle();

            // Squish shows the whole target stretched, so the safe area is simply a 10% margin on
            // each side: 800x600 gives (80,60,640,480).
            tile_safe_squish.X = (int)Math.Round(.1f*screen_width); 
            tile_safe_squish.Y = (int)Math.Round(.1f*screen_height);
            tile_safe_squish.Width = (int)Math.Round(.8f * screen_width);
            tile_safe_squish.Height = (int)Math.Round(.8f * screen_height);
        }
        #endregion ScreenSetup

        #region beginscreen/endscreen
        /// <summary>
        /// Clears the back buffer and sets the render device to the Render target for screen manager.
        /// </summary>
        /// <param name="game_time">current instance of gametime</param>
        public void beginDraw(GameTime game_time) {
            // Redirects drawing to the render target, then fills the preferred area with the
            // border colour; the batch is ended before the caller starts its own sprite batches.
            graphics_begin(game_time);

            sprite_batch.Begin();
            // A White tint keeps the pixel's own colour, and the fill covers the whole target,
            // taking the place of a clear.
            sprite_batch.Draw(pixel, Screen, Color.White);
            sprite_batch.End();
            
        }
        /// <summary>
        /// preforms the clear and set for letterboxed screens
        /// </summary>
        /// <param name="game_time"></param>
        private static void beginScreen_lb(GameTime game_time) {
            // All three begin variants do the same thing; the modes differ only in how endDraw
            // presents the target.
            graphics.GraphicsDevice.SetRenderTarget(render_target);

        }
        /// <summary>
        /// preforms the clear and set for clips screens
        /// </summary>
        /// <param name="game_time"></param>
        private static void beginScreen_clip(GameTime game_time) {
            graphics.GraphicsDevice.SetRenderTarget(render_target);

        }
        /// <summary>
        /// preforms the clear and set for squished screens
        /// </summary>
        /// <param name="game_time"></param>
        private static void beginScreen_squish(GameTime game_time) {
            graphics.GraphicsDevice.SetRenderTarget(render_target);

        }

        /// <summary>
        /// sets the graphics device back to the back buffer and then draws the Render target to the screen. 
        /// Call after end of draw code
        /// </summary>
        public void endDraw(GameTime game_time) {
            // Must follow beginDraw in the same frame, since it draws whatever the render target
            // currently holds.
            graphics_end(game_time);
        }

        /// <summary>
        /// preforms the sets and draws of the end screen for letter box screens.
        /// </summary>
        /// <param name="game_time"></param>
        private static void endScreen_lb(GameTime game_time) {
            // Switches back to the back buffer and clears it to black, which becomes the letterbox
            // bars around the image.
            graphics.GraphicsDevice.SetRenderTarget(null);
            graphics.GraphicsDevice.Clear(Color.Black);
            sprite_batch.Begin();
            // The origin is the preferred centre and the position is the window centre, so a
            // uniform scale keeps the image centred.
            sprite_batch.Draw(render_target, screen_center_display, null, Color.White, 0,
                              screen_center_prefered, screen_scale_letterbox, SpriteEffects.None, 0.0f);
            sprite_batch.End();
        }
        /// <summary>
        /// preforms the sets and draws of the end screen for clip screens.
        /// </summary>
        /// <param name="game_time"></param>
        private static void endScreen_clip(GameTime game_time) {
            graphics.GraphicsDevice.SetRenderTarget(null);
            graphics.GraphicsDevice.Clear(Color.Black);

            sprite_batch.Begin();
            // Same centred draw with the larger clip scale, so the parts that extend past the
            // window edges are cut off.
            sprite_batch.Draw(render_target, screen_center_display, null, Color.White, 0,
                              screen_center_prefered, screen_scale_clip, SpriteEffects.None, 0.0f);
            sprite_batch.End();

        }
        /// <summary>
        /// preforms the sets and draws of the end screen for squish screens.
        /// </summary>
        /// <param name="game_time"></param>
        private static void endScreen_squish(GameTime game_time) {
            graphics.GraphicsDevice.SetRenderTarget(null);
            graphics.GraphicsDevice.Clear(Color.Black);

            sprite_batch.Begin();
            // Drawing into the window rectangle scales width and height independently, so the
            // aspect ratio follows the window.
            sprite_batch.Draw(render_target, screen_display, Color.White);
            sprite_batch.End();
        }
        #endregion beginscreen/endscreen

        public static void setRenderTarget(RenderTarget2D render_target) {
            // Passing null returns drawing to the manager's off-screen target rather than the back
            // buffer, so code between beginDraw and endDraw can render to its own target and then
            // come back.
            if (render_target == null)
                graphics.GraphicsDevice.SetRenderTarget(ScreenManager.render_target);
            else
                graphics.GraphicsDevice.SetRenderTarget(render_target);
        }
        #endregion Methods
    }
}
