/*
 * Checks one hazard or pickup at a time on the plain 9 x 7 level. Each test changes one layer or
 * ground row of Level.plain(), loads it as floor 0 through floors, drives the player with walkTo,
 * press or a held RIGHT, and asserts on player counters, board pieces or drawn sprites. Shared
 * helpers build an empty layer with one row set and read private fields by reflection. Timed tests
 * count frames in their wait and divide by 30 to get seconds. Tests that hand out mana or dynamite
 * set those counts to zero before the last frames.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using DralaTra.BoardPieces;
using DralaTra.Pickups;
using DralaTra.Traps;
using VirtualGamepad;
using Xunit;

namespace DralaTra.Tests
{
    /// <summary>
    /// The hazards, the mana tower, freezing, speed boots, pots, door switches and chests, played on small levels.
    /// </summary>
    public class GameplayTests5
    {
        /// <summary>
        /// A layer of the plain 9 x 7 room, empty but for one row.
        /// </summary>
        private static string[] layer(string row, int at = 3)
        {
            // Sized from Level.plain()'s ground at 9 cells a row, so a row given here must be 9
            // characters. Row 3, the default, is the start row in most tests.
            string[] rows = Array.ConvertAll(Level.plain().ground, r => new string('.', r.Length));
            rows[at] = row;
            return rows;
        }

        private static Level[] floors(Level first)
        {
            return new Level[] { first, Level.plain(), Level.plain() };
        }

        private static T field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        [Fact]
        public void aPitfallCracksUnderThePlayerThenOpensAndTheyFall()
        {
            // a pitfall at (4,3)
            Level level = Level.plain();
            level.trap = layer("....e....");
            DungeonGame game = new DungeonGame();
            TrapSpot pitfall = null;
            // Keeps the sprites drawn for the pitfall in order, with one entry for each run of
            // frames showing the same sprite.
            List<object> seen = new List<object>();
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(2, 3, 0), floors(level));
                Floor floor = game.dungeon.getCurrentFloor();
                // id_traps maps the cell (4,3) to an index into trapspots.
                pitfall = floor.trapspots[floor.id_traps[4, 3]];
            });
            game.walkTo("RIGHT", 4);
            // what is drawn of it, frame by frame, until the player falls
            game.waitFor(() =>
            {
                List<DrawData> drawn = new List<DrawData>();
                pitfall.draw(drawn, new GameTime());
                // != on object compares references, so a sprite is added only when it differs from
                // the last one kept. A sprite shown over many frames counts once, but one that
                // comes back after another is added again.
                foreach (DrawData data in drawn)
                    if (seen.Count == 0 || seen[seen.Count - 1] != data.sprite)
                        seen.Add(data.sprite);
                return game.dungeon.player.isDying;
            });
            game.step(() =>
            {
                Assert.Equal(Player.death_by_trap_pitfall, game.dungeon.player.death_by);
                Assert.Equal(1, game.dungeon.player.deaths_by_trap_pitfall);
                // The first four distinct sprites must be crack frames 0 to 3 in order, and the
                // surrounded hole must appear at some point before the fall.
                Assert.Equal(new object[] { SpriteHolder.pitfall_crack[0], SpriteHolder.pitfall_crack[1], SpriteHolder.pitfall_crack[2],
                    SpriteHolder.pitfall_crack[3] }, seen.GetRange(0, 4));
                Assert.Contains(SpriteHolder.pitfallHole(TRANSITION_TILE.SURROUNDED), seen);
            });
            game.run();
        }

        [Fact]
        public void anOpenPitfallTakesThePlayerWhoWalksIn()
        {
            // an open pit at (5,3), walked into from the left
            Level level = Level.plain();
            // '3' at index 5 puts the open pit on (5,3), three cells right of the start.
            level.trap = layer(".....3...");
            DungeonGame game = new DungeonGame();
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(2, 3, 0), floors(level));
                VirtualPad.setButton("RIGHT", true);
            });
            game.waitFor(() => game.dungeon.player.isDying);
            game.step(() =>
            {
                VirtualPad.setButton("RIGHT", false);
                Assert.Equal(Player.death_by_trap_open_pitfall, game.dungeon.player.death_by);
                // The player may be counted on column 4 or column 5 when the fall starts; both are
                // accepted.
                Assert.InRange(game.dungeon.player.position_current.X, 4, 5);
            });
            game.run();
        }

        [Fact]
        public void aTriggeredStalactiteFallsOnThePlayerStandingUnderIt()
        {
            // a stalactite set off by standing under it, at (4,3): a second to loosen, a second cracking, 1.5 s falling
            Level level = Level.plain();
            level.trap = layer("....s....");
            DungeonGame game = new DungeonGame();
            int frames = 0;
            game.step(() => game.loadDungeon(DungeonGame.playerLine(2, 3, 0), floors(level)));
            game.walkTo("RIGHT", 4);
            // ++frames is always positive, so the left side only counts the frame before isDying
            // is checked. Counting starts once the player stands at column 4.
            game.waitFor(() => ++frames > 0 && game.dungeon.player.isDying);
            game.step(() =>
            {
                // 3.2 to 3.8 s is 96 to 114 frames, around the 3.5 s that the comment's three
                // stages add up to.
                Assert.InRange(frames / 30.0, 3.2, 3.8);
                Assert.Equal(Player.death_by_trap_falling_timed, game.dungeon.player.death_by);
            });
            game.run();
        }

        [Fact]
        public void aManaTowerRefillsManaFaster()
        {
            // the tower at (6,3), the player still beside it: with it the first mana comes after 7.9 s, without after 9.2 s
            Level level = Level.plain();
            // 'a' at index 6 of ground row 3 is the tower cell (6,3), right of the player's start
            // at (5,3).
            level.ground[3] = "100000a01";
            DungeonGame game = new DungeonGame();
            int frames = 0;
            game.step(() => game.loadDungeon(DungeonGame.playerLine(5, 3, 0), floors(level)));
            // a frame without the powers first, which sets the recharge to its start
            game.step(() =>
            {
                game.dungeon.player.has_mana_powers = true;
                HUD.update(new GameTime());
            });
            // Frames are counted from the step that grants the powers until the first mana point.
            game.waitFor(() => ++frames > 0 && game.dungeon.player.mana_cur == 1);
            game.step(() =>
            {
                // 7.6 to 8.2 s is 228 to 246 frames, which brackets 7.9 s (237 frames) and rules
                // out 9.2 s (276 frames).
                Assert.InRange(frames / 30.0, 7.6, 8.2);
                // the HUD keeps its mana pills between games, and a next test may draw before its HUD updates: none left
                game.dungeon.player.addMana(-game.dungeon.player.mana_cur);
            });
            game.wait(2);
            game.run();
        }

        [Fact]
        public void aFrozenCannonShattersUnderDynamite()
        {
            // a cannon at (7,3) firing left along row 3; the player below it, out of its line
            Level level = Level.plain();
            level.monster = layer("......o4.");
            DungeonGame game = new DungeonGame();
            BoardPiece cannon = null;
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(7, 4, 0), floors(level));
                Player player = game.dungeon.player;
                player.has_mana_powers = true;
                player.addMana(4);
                player.collected_dynamite = true;
                player.addDynamite(4);
                HUD.update(new GameTime());
                Floor floor = game.dungeon.getCurrentFloor();
                cannon = floor.board_pieces[floor.id_board_piece[7, 3]];
            });
            // A is pressed once, and the test waits until the cannon reports isFrozen.
            game.press("A");
            game.waitFor(() => cannon.isFrozen);
            game.press("X");
            game.wait(15);
            game.walkTo("LEFT", 3);
            game.waitFor(() => !cannon.isAlive);
            game.step(() =>
            {
                Assert.Equal(1, game.dungeon.player.total_killed_cannon);
                // Cell (7,3) no longer counts as a wall once the cannon is gone.
                Assert.False(game.dungeon.getCurrentFloor().walls[7, 3]);
                Assert.True(game.dungeon.player.isAlive);
                // the HUD keeps its pills between games: none left
                game.dungeon.player.addDynamite(-game.dungeon.player.getDynamiteCount);
                game.dungeon.player.addMana(-game.dungeon.player.mana_cur);
            });
            game.wait(2);
            game.run();
        }

        [Fact]
        public void speedBootsMakeThePlayerFaster()
        {
            // frames[0] counts the walk without boots, and frames[1] the walk with speed_boots set
            // to 3.
            int[] frames = new int[2];
            for (int boots = 0; boots < 2; boots++)
            {
                int pair = boots;
                DungeonGame game = new DungeonGame();
                game.step(() =>
                {
                    game.loadDungeon(DungeonGame.playerLine(1, 3, 0), floors(Level.plain()));
                    game.dungeon.player.speed_boots = pair * 3;
                    VirtualPad.setButton("RIGHT", true);
                });
                game.waitFor(() => ++frames[pair] > 0 && game.dungeon.player.position_current.X == 7);
                game.step(() => VirtualPad.setButton("RIGHT", false));
                game.run();
            }
            // three pairs, the shop's most: 2.75 + 0.25 + 0.225 + 0.2 against 2.75 cells a second; the player's draw rounds
            // its position to whole pixels, so at 1/30 s a frame they go 7 pixels against 6
            Assert.InRange(frames[0] / (double)frames[1], 1.10, 1.25);
        }

        [Fact]
        public void dynamiteBreaksAPotOpen()
        {
            // a pot at (5,3), a wall until broken
            Level level = Level.plain();
            // 'r' at index 5 puts the pot on (5,3), one cell right of the start at (4,3).
            level.item = layer(".....r...");
            DungeonGame game = new DungeonGame();
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(4, 3, 0), floors(level));
                Player player = game.dungeon.player;
                player.collected_dynamite = true;
                player.addDynamite(4);
                HUD.update(new GameTime());
                Assert.False(game.dungeon.movePlayer(new Point(5, 3)));
            });
            game.press("X");
            game.wait(15);
            // After 15 frames, the player walks left to column 1 while waiting.
            game.walkTo("LEFT", 1);
            // The wait ends once the pickup at (5,3) is no longer buried.
            game.waitFor(() => !game.dungeon.getCurrentFloor().pickups[game.dungeon.getCurrentFloor().id_pickups[5, 3]].is_buried);
            // Walking on to column 6 passes through (5,3), which the opened pot no longer blocks.
            game.walkTo("RIGHT", 6);
            game.step(() => game.dungeon.player.addDynamite(-game.dungeon.player.getDynamiteCount));
            game.wait(2);
            game.run();
        }

        [Fact]
        public void aRoomLocksUntilItsDoorSwitchIsDown()
        {
            // the condition (2,0,0) at (3,3) starts a find-the-switch event; its switch at (6,5)
            Level level = Level.plain();
            level.condition = layer("...E.....");
            // The legend maps 'E' to the colour (2,0,0), which gives the condition its value.
            level.legend['E'] = new Color(2, 0, 0);
            level.item = layer("......j..", 5);
            DungeonGame game = new DungeonGame();
            Room room = null;
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(2, 3, 0), floors(level));
                room = game.dungeon.getCurrentFloor().rooms[0];
            });
            game.walkTo("RIGHT", 3);
            game.wait(2);
            game.step(() => Assert.True(room.Locked));
            // Column 6 of row 3 is only above the switch; the room stays locked until the player
            // steps onto (6,5), two rows down.
            game.walkTo("RIGHT", 6);
            game.step(() => Assert.True(room.Locked));
            game.walkTo("DOWN", 5);
            game.wait(2);
            game.step(() => Assert.False(room.Locked));
            game.run();
        }

        [Fact]
        public void aChestDropsItsItemsAroundIt()
        {
            // a chest at (5,3); with dynamite, so that its odds are numbers
            Level level = Level.plain();
            level.item = layer(".....l...");
            DungeonGame game = new DungeonGame();
            Pickup chest = null;
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(3, 3, 0), floors(level));
                game.dungeon.player.collected_dynamite = true;
                HUD.update(new GameTime());
                Floor floor = game.dungeon.getCurrentFloor();
                chest = floor.pickups[floor.id_pickups[5, 3]];
                VirtualPad.setButton("RIGHT", true);
            });
            // Holding RIGHT, the player walks onto the chest's cell, and the next step reads what
            // it dropped.
            game.waitFor(() => game.dungeon.player.position_current.X == 5);
            game.step(() =>
            {
                VirtualPad.setButton("RIGHT", false);
                List<Pickup> dropped = field<List<Pickup>>(chest, "items_dropped");
                Assert.InRange(dropped.Count, 4, 8);
                // Every item must land within one cell of (5,3) on both axes but not on (5,3)
                // itself, so it must be among the chest's eight neighbours.
                foreach (Pickup item in dropped)
                    Assert.True(Math.Abs(item.position.X - 5) <= 1 && Math.Abs(item.position.Y - 3) <= 1 && item.position != new Point(5, 3));
                Assert.Equal(1, game.dungeon.player.total_collected_chest);
                game.dungeon.player.addDynamite(-game.dungeon.player.getDynamiteCount);
            });
            game.wait(2);
            game.run();
        }
    }
}
