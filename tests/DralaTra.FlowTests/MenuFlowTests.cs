/*
 * Drives the game through its opening menus with a virtual pad through GameRun, reading the game's
 * values back as strings and asserting on them. Each test makes its own GameRun in a using block
 * and passes it the paths it later reads with value or waitFor. Some runs also start from a save
 * file. toMainMenu is the shared route from the splash screen to the main menu, and PlayFlowTests
 * starts from it too. The tests cover skipping the splash video, the start screen choosing the pad
 * and save device, a new game with its difficulty prompt and coin mini-game, deleting a save, and
 * loading one.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace DralaTra.FlowTests
{
    /// <summary>
    /// The menus from the program's start: splash, start screen, main menu and the loading mini-game.
    /// </summary>
    public class MenuFlowTests
    {
        /// <summary>
        /// Splash to start screen to main menu, skipping the video with A.
        /// </summary>
        public static void toMainMenu(GameRun run)
        {
            run.enter("SplashScreen");
            // The half-second pause lets the splash screen settle before A skips its video.
            run.pad("wait 500");
            run.press("A");
            run.enter("StartScreen");
            // Start is only counted once STARTED reads "True", so the 1.2 s wait runs from that
            // moment and not from entering the scene.
            run.waitFor(STARTED, "True");
            run.pad("wait 1200");
            run.press("START");
            run.enter("MainMenu");
        }

        /// <summary>
        /// The start screen has begun its updates (and counts the second before "Press Start").
        /// </summary>
        public const string STARTED = GameRun.SCENE + ".wait_sec";

        [Fact]
        public void theSplashVideoEndsByItselfOrOnA()
        {
            using (GameRun run = new GameRun())
            {
                run.enter("SplashScreen");
                Stopwatch shown = Stopwatch.StartNew();
                // The 30 s limit leaves the unskipped video time to end by itself; it must take
                // over 3 s, so a video ending at 4.1 s passes and one cut at 1 s fails.
                run.reach("StartScreen", 30);
                Assert.True(shown.Elapsed.TotalSeconds > 3, "the four second video ended after " + shown.Elapsed.TotalSeconds + " s");
            }
            using (GameRun run = new GameRun())
            {
                run.enter("SplashScreen");
                Stopwatch shown = Stopwatch.StartNew();
                // A is pressed straight away, so the start screen must be reached in under 3 s.
                run.press("A");
                run.reach("StartScreen");
                Assert.True(shown.Elapsed.TotalSeconds < 3, "A skipped the video after " + shown.Elapsed.TotalSeconds + " s");
            }
        }

        [Fact]
        public void startPicksTheMainPadAndTheSaveDeviceThenTheMainMenu()
        {
            using (GameRun run = new GameRun(STARTED, "DralaTra.Game1.save_device.IsReady", "DorlaLin.ControlManager.ControlManagerXbox.main_controller"))
            {
                run.enter("SplashScreen");
                run.pad("wait 500");
                run.press("A");
                run.enter("StartScreen");
                // "Press Start" fades in after a second; Start counts from then on.
                run.waitFor(STARTED, "True");
                run.pad("wait 1200");
                // The save device is not ready until Start is pressed, and it becomes ready only
                // on the way to the main menu.
                Assert.Equal("False", run.value("DralaTra.Game1.save_device.IsReady"));
                run.press("START");
                run.enter("MainMenu");
                Assert.Equal("True", run.value("DralaTra.Game1.save_device.IsReady"));
                Assert.Equal("XboxController", run.value("DorlaLin.ControlManager.ControlManagerXbox.main_controller"));
                // B on the main menu leads back to the start screen.
                run.press("B");
                run.enter("StartScreen");
            }
        }

        [Fact]
        public void anEmptySlotAsksTheDifficultyThenStartsANewGameWhileTheCrabCollectsCoins()
        {
            string difficulty = GameRun.SCENE + ".select_difficulty";
            using (GameRun run = new GameRun(STARTED, difficulty, "DralaTra.LoadingScene.coin_count", "DralaTra.LoadingScene.gameReady", GameRun.DUNGEON + "player.Difficulty", GameRun.DUNGEON + "player.Gold"))
            {
                toMainMenu(run);
                run.press("A");
                run.waitFor(difficulty, "True");
                // B closes the difficulty prompt, and A reopens it, which checks that cancelling
                // leaves the slot still empty.
                run.press("B");
                run.waitFor(difficulty, "False");
                run.press("A");
                run.waitFor(difficulty, "True");
                // One step DOWN from the default choice selects HARD, which is asserted once the
                // game has started.
                run.press("DOWN");
                run.press("A");
                run.reach("MainGame");

                // The crab sweeps the coin field row by row with the left stick while the game loads.
                for (int row = 0; row < 6 && run.value("DralaTra.LoadingScene.gameReady") != "True"; row++)
                {
                    // Even rows push the stick right (1) and odd rows push it left (-1); the first
                    // row lasts 1.5 s and the later ones 3 s, and 0.3 s of down moves the crab one
                    // row lower. The loop stops after six rows or as soon as gameReady reads
                    // "True".
                    run.pad("stick left " + (row % 2 == 0 ? "1" : "-1") + " 0");
                    run.pad("wait " + (row == 0 ? 1500 : 3000));
                    run.pad("stick left 0 -1");
                    run.pad("wait 300");
                }
                // The stick is centred so that no input carries into the story scene.
                run.pad("stick left 0 0");
                run.waitFor("DralaTra.LoadingScene.gameReady", "True", 120);
                int coins = int.Parse(run.value("DralaTra.LoadingScene.coin_count"));
                Assert.True(coins > 0, "the crab collected no coin");
                run.press("START");
                // a new game opens with its story
                run.reach("StoryScene", 30);
                // The coins collected while loading become the new player's gold; 7 coins must
                // give Gold "7".
                run.waitFor(GameRun.DUNGEON + "player.Gold", coins.ToString());
                Assert.Equal("HARD", run.value(GameRun.DUNGEON + "player.Difficulty"));
            }
        }

        [Fact]
        public void xOnASavedSlotAsksBeforeDeletingAndBReturnsToTheStartScreen()
        {
            // The run starts with a saved slot, so savePath exists before X is pressed.
            using (GameRun run = new GameRun(GameRun.SAVE_FILE, new[] { STARTED }))
            {
                toMainMenu(run);
                run.press("X");
                run.waitFor("Guide: message box [Warning] Are You Sure?");
                // A with the box just opened answers No, so the file must still exist afterwards.
                run.press("A");
                run.waitFor("Guide: message box answered No");
                run.pad("wait 500");
                Assert.True(File.Exists(run.savePath));

                run.press("X");
                run.waitFor("Guide: message box [Warning] Are You Sure?");
                // UP moves the answer to Yes before A confirms, and the save file is then deleted.
                run.press("UP");
                run.press("A");
                run.waitFor("Guide: message box answered Yes");
                run.pad("wait 500");
                Assert.False(File.Exists(run.savePath));

                run.press("B");
                run.enter("StartScreen");
            }
        }

        [Fact]
        public void aOnASavedSlotLoadsIt()
        {
            using (GameRun run = new GameRun(GameRun.SAVE_FILE, new[] { STARTED, "DralaTra.LoadingScene.gameReady", "DralaTra.MainGame.cur_state", GameRun.DUNGEON + "player.lives_left" }))
            {
                toMainMenu(run);
                // A on a saved slot goes straight to loading, with no difficulty prompt.
                run.press("A");
                run.reach("MainGame");
                run.waitFor("DralaTra.LoadingScene.gameReady", "True", 120);
                run.press("START");
                run.enter("MainGame", 30);
                Assert.Equal("GAME", run.value("DralaTra.MainGame.cur_state"));
                // A loaded save still has its 10 lives.
                Assert.Equal("10", run.value(GameRun.DUNGEON + "player.lives_left"));
            }
        }
    }
}
