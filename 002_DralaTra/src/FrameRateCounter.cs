/*
 * Measures frames per second and shows them as an on-screen overlay. Draw counts each rendered
 * frame. Update turns that count into a rate once per second of game time and folds it into a
 * static running minimum and maximum. Draw then writes the latest rate, the minimum and the
 * maximum, using a font loaded through this component's own content manager.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using DralaTra;
namespace DralaTra
{
    /// <summary>
    /// This is a game component that implements IUpdateable.
    /// </summary>
    public class FrameRateCounter : DrawableGameComponent
    {
        ContentManager content;
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;

        /// <summary>
        /// frameRate is the count from the last completed second, and frameCounter counts Draw
        /// calls in the second in progress. frameRate stays 0 until more than one second has
        /// passed.
        /// </summary>
        int frameRate = 0;
        int frameCounter = 0;
        TimeSpan elapsedTime = TimeSpan.Zero;
        /// <summary>
        /// These are static, so every counter instance shares the extremes. The minimum starts at
        /// 1000 so that the first measured rate replaces it.
        /// </summary>
        public static int max_frame_rate = 0;
        public static int min_framerate = 1000;
      
        Vector2 position_b;
        Vector2 position_w;
        
        Vector2 position_min;
        Vector2 position_max;

        /// <summary>
        /// Main Constructor
        /// </summary>
        /// <param name="game"></param>
        public FrameRateCounter(Game game)
            : base(game)
        {
            // A separate ContentManager lets UnloadContent release only what this component
            // loaded.
            content = new ContentManager(game.Services);
            content.RootDirectory = "Content";
            position_w = new Vector2(33, 100);
            // This sits one pixel below the white text; the black string is drawn first, so it
            // shows as a shadow.
            position_b = new Vector2(33, 101);
            position_max = new Vector2(33, 125);
            position_min = new Vector2(33, 150);
        }

      
        /// <summary>
        /// loads the sprite font
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            spriteFont = content.Load<SpriteFont>("notification");       
        }  
     
        /// <summary>
        /// Unloads the content.
        /// </summary>
        protected override void UnloadContent()
        {
            content.Unload();
        }

        /// <summary>
        /// updates the fps
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;

            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                // Subtracting one second keeps the overrun: 1.02 s accumulated leaves 0.02 s
                // counting toward the next sample.
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;

                if (frameRate > max_frame_rate)
                    max_frame_rate = frameRate;

                if (frameRate < min_framerate)
                    min_framerate = frameRate;

                frameCounter = 0;
            }
        }
     
        /// <summary>
        /// Allows the game component to draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            // The count is taken in Draw, not Update, so the rate reflects frames actually
            // rendered.
            frameCounter++;
            string fps = string.Format("fps: {0}", frameRate);
            string min_fps = string.Format("min: {0}", min_framerate);
            string max_fps = string.Format("max: {0}", max_frame_rate);
            spriteBatch.Begin();
            spriteBatch.DrawString(spriteFont, fps, position_b, Color.Black);
            spriteBatch.DrawString(spriteFont, fps, position_w, Color.White);
            spriteBatch.DrawString(spriteFont, min_fps, position_min, Color.White);
            spriteBatch.DrawString(spriteFont, max_fps, position_max, Color.White);
            spriteBatch.End();
        }
    }
}
