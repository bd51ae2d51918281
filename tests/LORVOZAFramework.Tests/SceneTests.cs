/*
 * Drives the framework's GameManager inside a FrameworkGame through queued steps, and records what
 * happens to each scene. RecordingScene writes its loads, exits, dormancy and activation to a
 * shared list. It can hold its load on a gate or fail it, and it counts its updates and can fail
 * them. The first test pushes a scene whose load is blocked, checks that the loading scene runs in
 * the meantime, then exits back and ends the game. The second replaces the start scene with one
 * whose load fails and checks the error and update reports.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using DorlaLin;
using DorlaLin.SceneManager;
using Xunit;

namespace LORVOZAFramework.Tests
{
    /// <summary>
    /// A scene that writes what the game manager does with it into a shared log.
    /// </summary>
    class RecordingScene : Scene
    {
        public List<string> log;
        public string name;
        /// <summary>
        /// When set, loadContent blocks on it, holding the scene's load until the test calls Set.
        /// </summary>
        public ManualResetEventSlim gate;
        public int updates;
        /// <summary>
        /// Thrown from loadContent after the gate opens, so the scene's load fails with this
        /// exception.
        /// </summary>
        public Exception load_error;
        /// <summary>
        /// Thrown after updates goes up, so a failing update is still counted.
        /// </summary>
        public Exception update_error;

        public RecordingScene(Game game, List<string> log, string name, bool is_loading_screen = false)
            : base(game, game.Content)
        {
            this.log = log;
            this.name = name;
            handle_loading_screen = is_loading_screen;
        }

        protected override void loadContent(ContentManager main, ContentManager scene)
        {
            if (gate != null)
                gate.Wait();
            if (load_error != null)
                throw load_error;
            // The add is locked because the load may run beside the update loop: the first test
            // waits for the loading scene to update three times while this method is blocked on
            // the gate.
            lock (log) log.Add(name + " loaded");
        }

        public override void update(GameTime game_time)
        {
            updates++;
            if (update_error != null)
                throw update_error;
        }
        public override void onExit() { log.Add(name + " exit"); base.onExit(); }
        public override void onDormant() { log.Add(name + " dormant"); }
        public override void onActivation() { log.Add(name + " active"); }
    }

    public class SceneTests
    {
        [Fact]
        public void pushHandsOverToTheLoadingSceneThenExitsBackAndEndsTheGame()
        {
            List<string> log = new List<string>();
            FrameworkGame game = new FrameworkGame(640, 480);
            GameManager manager = new GameManager(game, 1280, 720, game.graphics, Color.Black);
            RecordingScene loading = new RecordingScene(game, log, "loading", true);
            RecordingScene start = new RecordingScene(game, log, "start");
            RecordingScene next = new RecordingScene(game, log, "next");
            next.gate = new ManualResetEventSlim(false);
            bool ended = false;
            game.Exiting += (s, e) => ended = true;
            game.on_update = gt => manager.update(gt);

            // start is loaded and shown at once, so after one frame it has had exactly one update.
            game.step(() => { manager.intialize(SCREEN_TYPE.LETTERBOX); manager.loadContent(loading, start, game.Content); });
            game.step(() => Assert.Equal(1, start.updates));
            game.step(() => manager.changeScene(next));
            // While next is blocked on its gate, the loading scene is updated in its place and
            // start stops being the active scene.
            game.waitFor(() => loading.updates >= 3);
            game.step(() => { Assert.Equal(0, next.updates); Assert.False(manager.isActiveScene(start)); next.gate.Set(); });
            game.waitFor(() => next.updates > 0);
            // The first exit leaves next and reactivates start. The second exits start, the last
            // scene, which ends the game.
            game.step(() => manager.exitScene());
            game.step(() => Assert.True(manager.isActiveScene(start)));
            game.step(() => manager.exitScene());
            // This condition is never true, so the queue stays open and run returns only once the
            // game exits.
            game.waitFor(() => false);
            game.run();

            Assert.True(ended);
            // Lines starting "loading loaded" are dropped, so the check covers only the order of
            // the other events.
            Assert.Equal(new[] { "start loaded", "start dormant", "loading active", "next loaded", "next exit", "start active", "start exit" },
                log.FindAll(l => !l.StartsWith("loading loaded")));
        }

        [Fact]
        public void replaceExitsTheCurrentSceneAndAFailedLoadIsReported()
        {
            List<string> log = new List<string>();
            FrameworkGame game = new FrameworkGame(640, 480);
            GameManager manager = new GameManager(game, 1280, 720, game.graphics, Color.Black);
            RecordingScene loading = new RecordingScene(game, log, "loading", true);
            RecordingScene start = new RecordingScene(game, log, "start");
            RecordingScene broken = new RecordingScene(game, log, "broken");
            broken.load_error = new ContentLoadException("no such asset");
            bool ended = false;
            game.Exiting += (s, e) => ended = true;
            game.on_update = gt => manager.update(gt);

            game.step(() => { manager.intialize(SCREEN_TYPE.LETTERBOX); manager.loadContent(loading, start, game.Content); });
            // true replaces start instead of stacking on it, so start exits rather than going
            // dormant.
            game.step(() => manager.changeScene(broken, true));
            // The failed load still leads to updates of the broken scene.
            game.waitFor(() => broken.updates > 0);
            game.step(() =>
            {
                Assert.True(Scene.hasError);
                Assert.Equal("no such asset", Scene.errorMessage);
                // a scene that fails in its update is reported
                System.IO.TextWriter console = Console.Out;
                System.IO.StringWriter report = new System.IO.StringWriter();
                Console.SetOut(report);
                broken.update_error = new InvalidOperationException("broken update");
                manager.update(new GameTime());
                broken.update_error = null;
                Console.SetOut(console);
                Assert.Contains("broken update", report.ToString());
                // With start already replaced, exiting broken leaves no scene, and the game ends.
                manager.exitScene();
            });
            game.waitFor(() => false);
            game.run();

            Assert.True(ended);
            Assert.Contains("start exit", log);
            Assert.DoesNotContain("start dormant", log);
            // A null loading scene is refused with an ArgumentException.
            Assert.Throws<ArgumentException>(() => manager.setLoadingScene(null));
        }
    }
}
