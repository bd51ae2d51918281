using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace DralaTra.FlowTests
{
    /// <summary>
    /// A new game played from the program's start: the opening, pause, game over and the trial's buy screen.
    /// </summary>
    public class PlayFlowTests
    {
        public const string STATE = GameRun.DUNGEON + "gameState";
        public const string LIVES = GameRun.DUNGEON + "player.lives_left";
        public const string ALIVE = GameRun.DUNGEON + "player.isAlive";
        public const string TILE_X = GameRun.DUNGEON + "player.position_current.X";
        public const string TILE_Y = GameRun.DUNGEON + "player.position_current.Y";
        public const string PIXEL_X = GameRun.DUNGEON + "player.position_current_vect.X";
        public const string PIXEL_Y = GameRun.DUNGEON + "player.position_current_vect.Y";
        public const string GAME_STATE = "DralaTra.MainGame.cur_state";
        public const string READY = "DralaTra.LoadingScene.gameReady";
        public const string DIFFICULTY = GameRun.SCENE + ".select_difficulty";
        public const string STORY = GameRun.SCENE + ".state";

        /// <summary>
        /// The paths every game here watches, and the test's own.
        /// </summary>
        public static GameRun play(params string[] watch)
        {
            // Every test here watches these paths; the test's own paths follow them.
            return new GameRun(new[] { MenuFlowTests.STARTED, DIFFICULTY, READY, STORY, GAME_STATE, STATE, LIVES, ALIVE, TILE_X, TILE_Y, PIXEL_X, PIXEL_Y }.Concat(watch).ToArray());
        }

        /// <summary>
        /// A new game on the first slot at Normal, started once it has loaded: the story begins.
        /// </summary>
        public static void toNewGame(GameRun run)
        {
            MenuFlowTests.toMainMenu(run);
            run.press("A");
            run.waitFor(DIFFICULTY, "True");
            run.press("A");
            run.reach("MainGame");
            run.waitFor(READY, "True", 120);
            run.press("START");
            run.enter("StoryScene", 30);
        }

        /// <summary>
        /// A new game with its story and dialogue skipped: the player stands at the start (42,32) of floor 0.
        /// </summary>
        public static void toDungeon(GameRun run)
        {
            toNewGame(run);
            // Start skips the story only once it is in its STORY state.
            run.waitFor(STORY, "STORY", 10);
            run.press("START");
            run.enter("IntroDialog", 30);
            run.press("A");
            run.enter("MainGame", 30);
            // The opening event holds the player a moment.
            run.waitFor(STATE, "CENIMATIC", 30);
            run.waitFor(STATE, "NORMAL", 30);
        }

        /// <summary>
        /// Walks along the axis to the middle of the tile: the d-pad while far (at ~3 fps a frame moves ~50 px),
        /// then the stick a little way over for the last pixels.
        /// </summary>
        public static void walkTo(GameRun run, string axis, int tile)
        {
            string path = axis == "X" ? PIXEL_X : PIXEL_Y;
            // A tile is 60 px. For example, tile 46 is at 2760 px.
            float target = tile * 60;
            for (int tries = 0; tries < 20; tries++)
            {
                float off = target - pixel(run, path);
                // Within 12 px of the target counts as the middle.
                if (Math.Abs(off) <= 12)
                    return;
                // Pixel Y grows downwards, so a positive offset means DOWN or RIGHT. The stick's y
                // is negated because the pad takes y up.
                int sign = Math.Sign(off);
                bool far = Math.Abs(off) > 100;
                string dpad = axis == "X" ? (sign > 0 ? "RIGHT" : "LEFT") : (sign > 0 ? "DOWN" : "UP");
                run.pad(far ? "hold " + dpad : "stick left " + (axis == "X" ? sign * 0.4 + " 0" : "0 " + -sign * 0.4));
                // The walk stops short of the target: 90 px when far, since one frame moves about
                // 50 px, and 10 px when near. For example, target 2760 from 2000 stops at 2670.
                // The next try then corrects what remains.
                float stop = target - sign * (far ? 90 : 10);
                Stopwatch walked = Stopwatch.StartNew();
                // Each try is capped at 30 s, and there are 20 tries in all before the test fails.
                while ((stop - pixel(run, path)) * sign > 0 && walked.Elapsed.TotalSeconds < 30)
                    Thread.Sleep(20);
                run.pad(far ? "release " + dpad : "stick left 0 0");
                run.pad("wait 800");
            }
            Assert.Fail("the player did not reach " + axis + " " + tile + "; at " + run.value(path));
        }

        private static float pixel(GameRun run, string path)
        {
            return float.Parse(run.value(path), CultureInfo.InvariantCulture);
        }

        [Fact]
        public void aNewGameOpensWithTheStoryTheDialogueAndTheOpeningEvent()
        {
            string page = GameRun.SCENE + ".pages[0].state";
            string pages = GameRun.SCENE + ".pages.Count";
            string credit = GameRun.SCENE + ".credit_index";
            // The opening event is watched through this entry of the event list.
            string opening = GameRun.DUNGEON + "event_handler.events_action[27].Active";
            using (GameRun run = play(page, pages, credit, opening, "DralaTra.HUD.move_hud"))
            {
                toNewGame(run);
                // The story has 4 pages. The count drops to 3 once the first page is done.
                run.waitFor(pages, "4", 10);

                // Held A types the first page at twice the speed; the text box types one letter a frame at most, so
                // under software rendering (~10 fps) the speed-up cannot be timed here: the page is read to its end.
                run.waitFor(page, "READ", 30);
                run.pad("hold A");
                run.waitFor(page, "WAITING", 40);
                run.pad("release A");
                run.pad("wait 500");
                run.press("A");
                run.waitFor(pages, "3", 10);
                run.waitFor(page, "READ", 10);

                // Start skips the rest; the dialogue rolls its credits until A skips it.
                run.press("START");
                run.enter("IntroDialog", 30);
                run.waitFor(credit, "1", 20);
                run.press("A");
                run.enter("MainGame", 30);
                run.waitFor(GAME_STATE, "GAME");
                run.waitFor(opening, "True", 20);
                run.waitFor(STATE, "CENIMATIC", 30);
                run.waitFor(STATE, "NORMAL", 30);
                run.waitFor("DralaTra.HUD.move_hud", "0", 30);
                Assert.Equal("True", run.value(ALIVE));
                Assert.Equal("42", run.value(TILE_X));
                Assert.Equal("32", run.value(TILE_Y));
                Assert.Equal("10", run.value(LIVES));
                run.waitFor(opening, "False", 40);
            }
        }

        [Fact]
        public void startPausesAndResumesAndAPadDisconnectPauses()
        {
            using (GameRun run = play())
            {
                toDungeon(run);
                run.press("START");
                run.waitFor(STATE, "PAUSED", 10);
                // The pause must hold the player: RIGHT is held for 1.5 s and X must stay 42.
                run.pad("hold RIGHT");
                run.pad("wait 1500");
                run.pad("release RIGHT");
                Assert.Equal("42", run.value(TILE_X));
                run.press("START");
                run.waitFor(STATE, "NORMAL", 10);

                // Pulling the pad pauses the game. Plugging it back in leaves it paused until A is
                // pressed.
                run.pad("disconnect");
                run.waitFor(STATE, "PAUSED", 10);
                run.pad("connect");
                run.pad("wait 2500");
                Assert.Equal("PAUSED", run.value(STATE));
                run.press("A");
                run.waitFor(STATE, "NORMAL", 10);
                Assert.Equal("MainGame", run.value(GameRun.SCENE));
            }
        }

        [Fact]
        public void withNoLivesLeftGameOverContinuesWithTenLivesOrGoesToTheMainMenu()
        {
            using (GameRun run = play())
            {
                // East along the corridor to (59,32), then south into the room below, where a loose rock at (59,46)
                // falls on whoever stands on it two seconds; the player comes back at the room's door (59,39).
                Action loseEveryLife = () =>
                {
                    walkTo(run, "X", 59);
                    // Each fall on the rock takes one life, counting from 9 down to 0. At 0 there
                    // is no respawn, and the game over screen follows.
                    for (int lives = 9; lives >= 0; lives--)
                    {
                        walkTo(run, "Y", 46);
                        run.waitFor(LIVES, lives.ToString(), 30);
                        if (lives > 0)
                        {
                            // This waits for the next report of True after the fall, not for the
                            // current value, which may still read True from before the death.
                            run.waitFor("probe: " + ALIVE + " = True", 30, true);
                            // The player respawns at 2340 px, that is 39 × 60, the room's door.
                            run.waitFor(PIXEL_Y, "2340", 30);
                        }
                    }
                    run.enter("GameOver", 30);
                };
                toDungeon(run);
                loseEveryLife();
                run.press("A");
                run.enter("MainGame", 30);
                // Continuing restores 10 lives and puts the player back at the floor's start.
                run.waitFor(LIVES, "10", 30);
                run.waitFor(ALIVE, "True", 30);
                Assert.Equal("GAME", run.value(GAME_STATE));
                Assert.Equal("42", run.value(TILE_X));
                Assert.Equal("32", run.value(TILE_Y));

                loseEveryLife();
                run.press("B");
                run.enter("MainMenu", 30);
            }
        }

        [Fact]
        public void aOnACheckpointInTrialShowsTheBuyScreenWhichBuysNothing()
        {
            string trial = "Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode";
            using (GameRun run = play(trial, "DralaTra.Pickups.ItemCheckPoint.current_check_point"))
            {
                toDungeon(run);
                walkTo(run, "X", 59);
                // The checkpoint at (59,32) becomes the current one as the player walks onto it.
                run.waitFor("DralaTra.Pickups.ItemCheckPoint.current_check_point", "ItemCheckPoint", 10);
                Assert.Equal("59", run.value(TILE_X));
                Assert.Equal("32", run.value(TILE_Y));

                run.press("A");
                run.enter("BuyScreen", 30);
                run.waitFor(GAME_STATE, "BUY_SCREEN", 10);
                run.press("B");
                run.enter("MainGame", 30);
                run.waitFor(GAME_STATE, "GAME");

                run.press("A");
                run.enter("BuyScreen", 30);
                run.press("A");
                run.waitFor("Guide: marketplace opened", 10);
                // The marketplace opens and closes, and the game goes back without buying, so the
                // trial flag stays True.
                run.enter("MainGame", 30);
                run.waitFor(GAME_STATE, "GAME");
                Assert.Equal("True", run.value(trial));
            }
        }

        [Fact]
        public void theFourShardsOpenTheMasterDoorToTheEndingWhichSavesAndGoesToTheMainMenu()
        {
            // the HUD, drawn last in a dungeon frame, slides away in a cinematic; it stays put when the frames fail
            string hud = "DralaTra.HUD.move_hud";
            // The master door counts as alive while it is closed.
            string door = GameRun.DUNGEON + "floors[2].rooms[5].pieces_in_room[0].door_alive";
            // floor 2, (70,18), below the closed master door (70,14), with the four shards of the gas tablet
            using (GameRun run = new GameRun("save_below_master_door", new[] { MenuFlowTests.STARTED, READY, GAME_STATE, STATE, PIXEL_X, PIXEL_Y, hud, door }))
            {
                MenuFlowTests.toMainMenu(run);
                run.press("A");
                run.reach("MainGame");
                run.waitFor(READY, "True", 120);
                run.press("START");
                run.enter("MainGame", 30);
                run.waitFor(STATE, "NORMAL", 30);

                walkTo(run, "Y", 16);
                run.waitFor(door, "False", 30);
                // round the tablet stone at (70,15), up to the end event at (70,6)
                walkTo(run, "X", 69);
                walkTo(run, "Y", 6);
                walkTo(run, "X", 70);
                // The HUD sliding to 400 shows the ending cinematic has begun.
                run.waitFor(hud, "400", 60);
                run.waitFor(GAME_STATE, "ENDING", 120);
                run.enter("EndCredits", 60);
                string[] save = File.ReadAllLines(run.savePath);
                Assert.Equal(new[] { "89", "85", "1" }, save[0].Split('~').Skip(112).Take(3));
                Assert.EndsWith("True", save[3].Trim());
                run.enter("MainMenu", 120);
            }
        }
    }
}
