/*
 * Tests single mechanics on small levels: coins, the torch, ice and dynamite, a cannon, a
 * checkpoint, the shop, a dialogue trigger, and the pause and map overlays. Each test queues
 * steps, waits and presses on DungeonGame, then calls run(), which plays them frame by frame.
 * Levels are row strings where the string index is x. VirtualPad buttons stay down until set
 * false, so a held RIGHT keeps walking across notes and scenes. Several checks read game statics,
 * and the checkpoint test restores the ones it sets.
 */
using System;
using Microsoft.Xna.Framework;
using DralaTra.BoardPieces;
using DralaTra.Pickups;
using VirtualGamepad;
using Xunit;

namespace DralaTra.Tests
{
    /// <summary>
    /// The gameplay jobs, played on the pad on small levels made in the tests.
    /// </summary>
    public class GameplayTests
    {
        [Fact]
        public void coinsAddGoldAndTheFirstOneShowsItsNote()
        {
            Level coins = Level.plain();
            // '7' in the item layer is a gold coin. Two sit at (4,3) and (6,3) on the player's
            // row.
            coins.item = new string[] { ".........", ".........", ".........", "....7.7..", ".........", ".........", "........." };
            DungeonGame game = new DungeonGame();
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(2, 3, 0), new Level[] { coins, Level.plain(), Level.plain() });
                VirtualPad.setButton("RIGHT", true);
            });
            // The first coin opens its note, which stops play with the player on the coin's cell
            // holding 100 gold.
            game.waitFor(() => game.dungeon.gameState == DUNGEON_STATE.NOTE);
            game.step(() =>
            {
                Assert.Equal(new Point(4, 3), game.dungeon.player.position_current);
                Assert.Equal(100, game.dungeon.player.Gold);
            });
            // RIGHT was never released, so once A closes the note the player walks on over the
            // second coin to x = 7.
            game.press("A");
            game.waitFor(() => game.dungeon.player.position_current.X == 7);
            game.step(() =>
            {
                VirtualPad.setButton("RIGHT", false);
                // The second coin adds another 100 but opens no note, so the state is NORMAL at
                // the end of the walk.
                Assert.Equal(200, game.dungeon.player.Gold);
                Assert.Equal(2, game.dungeon.player.total_collected_gold_coins);
                Assert.Equal(DUNGEON_STATE.NORMAL, game.dungeon.gameState);
            });
            game.run();
        }

        [Fact]
        public void aTorchBurnsUpToAThirdLongerWithTheGreenToken()
        {
            Level torch = Level.plain();
            // 'c' in the item layer is a torch at (4,3).
            torch.item = new string[] { ".........", ".........", ".........", "....c....", ".........", ".........", "........." };
            DungeonGame game = new DungeonGame();
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(2, 3, 0), new Level[] { torch, Level.plain(), Level.plain() });
                // The token and a full torch_time_left are set before pickup, so the check below
                // compares against a full torch.
                game.dungeon.player.collected_token_green = true;
                game.dungeon.player.torch_time_left = Player.torch_length;
                VirtualPad.setButton("RIGHT", true);
            });
            game.waitFor(() => game.dungeon.gameState == DUNGEON_STATE.NOTE);
            game.step(() => VirtualPad.setButton("RIGHT", false));
            game.press("A");
            game.waitFor(() => game.dungeon.gameState == DUNGEON_STATE.NORMAL);
            // Two frames after the note closes, torch_time_left must be above the normal
            // torch_length.
            game.wait(2);
            game.step(() => Assert.True(game.dungeon.player.torch_time_left > Player.torch_length));
            game.run();
        }

        [Fact]
        public void theIceBlastFreezesABreakableWallAndDynamiteShattersIt()
        {
            // a breakable wall at (5,3), right of the player
            Level wall = Level.plain();
            // 'p' in the ground row is the breakable wall at (5,3), right next to the start (4,3).
            wall.ground[3] = "10000p001";
            DungeonGame game = new DungeonGame();
            BoardPiece breakable = null;
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(4, 3, 0), new Level[] { wall, Level.plain(), Level.plain() });
                Player player = game.dungeon.player;
                player.has_mana_powers = true;
                player.addMana(4);
                player.collected_dynamite = true;
                player.addDynamite(4);
                Floor floor = game.dungeon.getCurrentFloor();
                // The wall is fetched through the id grid so the test can watch its isFrozen and
                // isAlive flags.
                breakable = floor.board_pieces[floor.id_board_piece[5, 3]];
            });
            // A casts the ice blast at the wall. mana_cur reading 3 after addMana(4) pins what the
            // blast used.
            game.press("A");
            game.waitFor(() => breakable.isFrozen);
            game.step(() => Assert.Equal(3, game.dungeon.player.mana_cur));
            // dynamite, then away from its blast
            game.press("X");
            // After 15 frames the dynamite count has dropped to 3 from the four added.
            game.wait(15);
            game.step(() =>
            {
                Assert.Equal(3, game.dungeon.player.getDynamiteCount);
                // The player walks left to x = 1, four cells from the wall, and the isAlive check
                // at the end shows he survived the blast there.
                VirtualPad.setButton("LEFT", true);
            });
            game.waitFor(() => game.dungeon.player.position_current.X == 1);
            game.step(() => VirtualPad.setButton("LEFT", false));
            game.waitFor(() => !breakable.isAlive);
            game.step(() =>
            {
                // With the wall destroyed, its cell (5,3) is free and movePlayer accepts it.
                Assert.True(game.dungeon.movePlayer(new Point(5, 3)));
                Assert.True(game.dungeon.player.isAlive);
            });
            game.run();
        }

        [Fact]
        public void aCannonShootsThePlayerInItsLine()
        {
            // a cannon at (7,3), its first timing mark (index 24) on its left: it fires left along row 3
            Level cannon = Level.plain();
            // Index 7 is the cannon and the 'o' at index 6 is its mark. The player at (2,3) stands
            // in that row without pressing anything.
            cannon.monster = new string[] { ".........", ".........", ".........", "......o4.", ".........", ".........", "........." };
            DungeonGame game = new DungeonGame();
            int lives = 0;
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(2, 3, 0), new Level[] { cannon, Level.plain(), Level.plain() });
                lives = game.dungeon.player.lives_left;
            });
            game.waitFor(() => game.dungeon.player.isDying);
            game.step(() =>
            {
                // The one shot sets death_by, raises deaths_by_cannon to 1 and takes a life.
                Assert.Equal(Player.death_by_cannon, game.dungeon.player.death_by);
                Assert.Equal(1, game.dungeon.player.deaths_by_cannon);
                Assert.Equal(lives - 1, game.dungeon.player.lives_left);
            });
            game.run();
        }

        [Fact]
        public void aCheckpointBecomesTheRespawnPointAndAOnItAsksTheTrialToBuy()
        {
            Level checkpoint = Level.plain();
            // 'k' in the item layer is a checkpoint at (4,3).
            checkpoint.item = new string[] { ".........", ".........", ".........", "....k....", ".........", ".........", "........." };
            // selected_storage and show_buy_screen are statics that outlive this test, so the old
            // value is kept and both are reset in the finally below.
            bool old_selected_storage = MainMenu.selected_storage;
            DungeonGame game = new DungeonGame();
            bool buy_screen = false;
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(2, 3, 0), new Level[] { checkpoint, Level.plain(), Level.plain() });
                VirtualPad.setButton("RIGHT", true);
            });
            game.waitFor(() => game.dungeon.player.position_current.X == 4);
            game.step(() =>
            {
                VirtualPad.setButton("RIGHT", false);
                // Stepping onto the checkpoint moves reload_position there and makes it the static
                // current_check_point.
                Assert.Equal(new Point(4, 3), game.dungeon.player.reload_position);
                Assert.Equal(new Point(4, 3), ItemCheckPoint.current_check_point.position);
                // The A press that follows runs with selected_storage true.
                MainMenu.selected_storage = true;
            });
            game.press("A");
            // show_buy_screen is copied out inside the step, because the finally resets it before
            // the assertion after run().
            game.step(() => buy_screen = MainGame.show_buy_screen);
            try
            {
                game.run();
            }
            finally
            {
                MainMenu.selected_storage = old_selected_storage;
                MainGame.show_buy_screen = false;
            }

            Assert.True(buy_screen);
        }

        [Fact]
        public void theShopSellsAnUpgradeForGoldAndBCancels()
        {
            // the shop at (5,5); the powder horn's buy square is below it, where the player starts
            Level shop = new Level
            {
                ground = new string[] { "11111111111", "10000000001", "10000000001", "10000000001", "10000000001", "10000400001", "10000000001", "11111111111" }
            };
            DungeonGame game = new DungeonGame();
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(5, 6, 0), new Level[] { shop, Level.plain(), Level.plain() });
                // With 2500 gold, the assertion below of 500 left after one purchase means the
                // powder horn cost 2000.
                game.dungeon.player.addGold(2500);
            });
            game.wait(2);
            game.press("A");
            // The first A opens the shop offer as a note, and the second A accepts it.
            game.step(() => Assert.Equal(DUNGEON_STATE.NOTE, game.dungeon.gameState));
            game.press("A");
            game.waitFor(() => game.dungeon.gameState == DUNGEON_STATE.NORMAL);
            game.step(() =>
            {
                // Accepting leaves 2500 - 2000 = 500 gold and raises dynamite_strength to 1.
                Assert.Equal(500, game.dungeon.player.Gold);
                Assert.Equal(1, game.dungeon.player.dynamite_strength);
            });
            // the next one costs more than is left: B leaves without buying
            game.press("A");
            game.step(() => Assert.Equal(DUNGEON_STATE.NOTE, game.dungeon.gameState));
            // B closes the offer with gold and strength unchanged.
            game.press("B");
            game.waitFor(() => game.dungeon.gameState == DUNGEON_STATE.NORMAL);
            game.step(() =>
            {
                Assert.Equal(500, game.dungeon.player.Gold);
                Assert.Equal(1, game.dungeon.player.dynamite_strength);
            });
            game.run();
        }

        [Fact]
        public void aDialogueTriggerHoldsThePlayerForItsDialogueOnceAndTheSaveKeepsIt()
        {
            // the condition layer's (0,5,0) at (4,3) starts dialogue event 5 (D5: two subtitles, the last held 2.5 s; it pauses play)
            Level trigger = Level.plain();
            trigger.condition = new string[] { ".........", ".........", ".........", "....E....", ".........", ".........", "........." };
            // 'E' is given its meaning here: legend maps it to the colour (0,5,0), which the
            // condition layer reads as dialogue event 5.
            trigger.legend['E'] = new Color(0, 5, 0);
            DungeonGame game = new DungeonGame();
            int frames = 0;
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(2, 3, 0), new Level[] { trigger, Level.plain(), Level.plain() });
                VirtualPad.setButton("RIGHT", true);
            });
            game.waitFor(() => game.dungeon.gameState == DUNGEON_STATE.CENIMATIC);
            // The predicate is evaluated once per frame while waiting, so frames counts the frames
            // of the scene. The comparison ++frames > 0 is always true and serves only to count.
            game.waitFor(() => ++frames > 0 && game.dungeon.gameState == DUNGEON_STATE.NORMAL);
            game.step(() =>
            {
                // At 30 frames a second, the scene must last between 4.9 and 5.5 seconds.
                Assert.InRange(frames / 30.0, 4.9, 5.5);
                // RIGHT was held throughout, yet the player is still on the trigger cell (4,3)
                // when the scene ends.
                Assert.Equal(new Point(4, 3), game.dungeon.player.position_current);
                VirtualPad.setButton("RIGHT", false);
                VirtualPad.setButton("LEFT", true);
            });
            // back over the trigger: it does not play again
            game.waitFor(() => game.dungeon.player.position_current.X == 2);
            game.step(() =>
            {
                VirtualPad.setButton("LEFT", false);
                Assert.Equal(DUNGEON_STATE.NORMAL, game.dungeon.gameState);
                // In the second line of the save, the second '~'-separated part holds
                // space-separated dialogue flags, and entry 5 must be True.
                string[] dialogs = game.dungeon.getBackupFullSave().Split('\n')[1].Split('~')[1].Split(' ');
                Assert.Equal("True", dialogs[5]);
            });
            game.run();
        }

        [Fact]
        public void pauseAndTheFullMapHoldThePlayerAndBLeavesFromPause()
        {
            DungeonGame game = new DungeonGame();
            Point held_at = Point.Zero;
            game.step(() => game.loadDungeon(DungeonGame.playerLine(2, 3, 0), new Level[] { Level.plain(), Level.plain(), Level.plain() }));
            // The same hold-and-resume check runs for the pause menu (START) and the full map (Y).
            foreach (string overlay in new string[] { "START", "Y" })
            {
                game.press(overlay);
                game.step(() =>
                {
                    // The position is taken once the overlay is open, and the 30 frames of holding
                    // RIGHT must leave it unchanged.
                    held_at = game.dungeon.player.position_current;
                    VirtualPad.setButton("RIGHT", true);
                });
                game.wait(30);
                game.step(() =>
                {
                    VirtualPad.setButton("RIGHT", false);
                    Assert.Equal(held_at, game.dungeon.player.position_current);
                });
                // A resumes from pause, Y closes the map
                game.press(overlay == "START" ? "A" : "Y");
                game.step(() => VirtualPad.setButton("RIGHT", true));
                // Once the overlay closes, a fresh RIGHT moves the player, which shows that play
                // has resumed.
                game.waitFor(() => game.dungeon.player.position_current != held_at);
                game.step(() => VirtualPad.setButton("RIGHT", false));
            }
            game.press("START");
            game.step(() => Assert.Equal(DUNGEON_STATE.PAUSED, game.dungeon.gameState));
            game.step(() => VirtualPad.setButton("B", true));
            // Holding B in the pause menu makes the update report 3.
            game.waitFor(() => game.update_result == 3);
            game.run();
        }
    }
}
