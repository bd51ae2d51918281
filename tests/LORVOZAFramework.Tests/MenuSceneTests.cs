/*
 * Runs a menu of three recording scenes through the game manager and drives it with the virtual
 * pad: one UP press followed by A must enter the third scene, and after exiting back to the menu
 * one DOWN press followed by A must enter the first. The middle scene is never entered, which the
 * final assertion checks.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorlaLin;
using DorlaLin.ControlManager;
using DorlaLin.SceneManager;
using VirtualGamepad;
using Xunit;

namespace LORVOZAFramework.Tests
{
    public class MenuSceneTests
    {
        [Fact]
        public void upAndDownWrapTheCursorAndAEntersTheSceneUnderIt()
        {
            FrameworkGame game = new FrameworkGame(640, 480);
            GameManager manager = new GameManager(game, 1280, 720, game.graphics, Color.Black);
            List<string> log = new List<string>();
            RecordingScene[] scenes = null;
            game.on_update = gt => manager.update(gt);

            game.step(() =>
            {
                VirtualPad.attach();
                Texture2D blank = new Texture2D(game.GraphicsDevice, 1, 1);
                // A one-glyph font for 'x' is enough, since every menu label is made only of that
                // character.
                SpriteFont font = new SpriteFont(blank, new List<Rectangle> { new Rectangle(0, 0, 1, 1) }, new List<Rectangle> { new Rectangle(0, 0, 1, 1) },
                    new List<char> { 'x' }, 10, 0, new List<Vector3> { new Vector3(0, 1, 0) }, 'x');
                scenes = new[] { new RecordingScene(game, log, "first"), new RecordingScene(game, log, "second"), new RecordingScene(game, log, "third") };
                MenuScene menu = new MenuScene(game, game.Content, blank, font, new[] { "x", "xx", "xxx" }, Color.White, scenes, blank, 0);
                manager.intialize(SCREEN_TYPE.LETTERBOX);
                manager.loadContent(new RecordingScene(game, log, "loading", true), menu, game.Content);
            });
            game.waitFor(() => ControlManagerXbox.getController(0) != null && ControlManagerXbox.getController(0).IsConnected);
            game.step(() => { ControlManagerXbox.setMainController = PlayerIndex.One; VirtualPad.setButton("UP", true); });
            // Each button is pressed and released in separate steps so the manager sees a fresh
            // press each time.
            game.step(() => VirtualPad.setButton("UP", false));
            game.step(() => VirtualPad.setButton("A", true));
            game.step(() => VirtualPad.setButton("A", false));
            game.waitFor(() => scenes[2].updates > 0);
            game.step(() => manager.exitScene());
            // The cursor is still on the third entry after returning, so DOWN wraps it round to
            // the first.
            game.step(() => VirtualPad.setButton("DOWN", true));
            game.step(() => VirtualPad.setButton("DOWN", false));
            game.step(() => VirtualPad.setButton("A", true));
            game.step(() => VirtualPad.setButton("A", false));
            game.waitFor(() => scenes[0].updates > 0);
            try
            {
                game.run();
            }
            finally
            {
                // Clears the static main controller even when the run throws, so it cannot leak
                // into other tests.
                ControlManagerXbox.clearMainController();
            }

            Assert.Equal(0, scenes[1].updates);
        }
    }
}
