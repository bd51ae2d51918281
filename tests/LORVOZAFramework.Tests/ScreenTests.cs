using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorlaLin;
using DorlaLin.Graphics;
using Xunit;

namespace LORVOZAFramework.Tests
{
    public class ScreenTests
    {
        /// <summary>
        /// A 1280x720 target in a 640x480 window: the scene paints it white with a red stripe along its left tenth.
        /// </summary>
        [Fact]
        public void theTargetIsScaledToTheWindowAsLetterboxClipOrSquish()
        {
            FrameworkGame game = new FrameworkGame(640, 480);
            ScreenManager manager = new ScreenManager(game, game.graphics, 1280, 720, Color.Black);
            SpriteBatch sprite_batch = null;
            Texture2D white = null;
            Dictionary<SCREEN_TYPE, Color[]> seen = new Dictionary<SCREEN_TYPE, Color[]>();
            Dictionary<SCREEN_TYPE, Rectangle> tile_safe = new Dictionary<SCREEN_TYPE, Rectangle>();
            SCREEN_TYPE[] order = { SCREEN_TYPE.LETTERBOX, SCREEN_TYPE.CLIP, SCREEN_TYPE.SQUISH };
            int frame = 0;

            game.on_draw = gt =>
            {
                // Created on the first draw, once the game runs and the graphics device exists.
                if (sprite_batch == null)
                {
                    sprite_batch = new SpriteBatch(game.GraphicsDevice);
                    white = new Texture2D(game.GraphicsDevice, 1, 1);
                    white.SetData(new[] { Color.White });
                }
                // The first frames warm the window up; then each type is drawn twice and read back the second time.
                int shown = System.Math.Max(frame - 10, 0);
                // Shown 0-1 draw letterbox, 2-3 clip and 4-5 squish.
                SCREEN_TYPE type = order[shown / 2 % 3];
                manager.ScreenType = type;
                manager.beginDraw(gt);
                sprite_batch.Begin();
                sprite_batch.Draw(white, ScreenManager.Screen, Color.White);
                sprite_batch.Draw(white, new Rectangle(0, 0, 128, 720), Color.Red);
                sprite_batch.End();
                manager.endDraw(gt);
                // Shown 1, 3 and 5 are each type's second frame. The pixels sampled are the top
                // bar, the centre and the left edge, where the 128-wide stripe spans 64 window
                // pixels when halved.
                if (shown % 2 == 1 && shown < 6)
                {
                    seen[type] = new[] { game.pixel(320, 30), game.pixel(320, 240), game.pixel(5, 240) };
                    tile_safe[type] = ScreenManager.TileSafeArea;
                }
                frame++;
            };
            game.step(() => manager.initialize(SCREEN_TYPE.LETTERBOX));
            // Ten warm-up frames plus two per type make 16.
            game.waitFor(() => frame >= 16);
            game.run();

            // Letterbox keeps the aspect: 640x360 in the middle, black bars above and below.
            Assert.Equal(new[] { Color.Black, Color.White, Color.Red }, seen[SCREEN_TYPE.LETTERBOX]);
            // Clip fills the height and cuts the sides, the stripe with them.
            Assert.Equal(new[] { Color.White, Color.White, Color.White }, seen[SCREEN_TYPE.CLIP]);
            // Squish fills the window.
            Assert.Equal(new[] { Color.White, Color.White, Color.Red }, seen[SCREEN_TYPE.SQUISH]);

            // Letterbox takes 128 off each side of 1280 and keeps the full height.
            Assert.Equal(new Rectangle(128, 0, 1024, 720), tile_safe[SCREEN_TYPE.LETTERBOX]);
            // Clip shows 640 / (480/720) = 960 target pixels from x 160, and a further tenth of
            // 960 (96) gives 256. Vertically, 72 is a tenth of 720.
            Assert.Equal(new Rectangle(256, 72, 768, 576), tile_safe[SCREEN_TYPE.CLIP]);
            // Squish takes a tenth off every edge.
            Assert.Equal(new Rectangle(128, 72, 1024, 576), tile_safe[SCREEN_TYPE.SQUISH]);
        }
    }
}
