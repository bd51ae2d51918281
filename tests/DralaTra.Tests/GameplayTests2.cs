/*
 * Plays gameplay cases on a DungeonGame through the virtual pad: each test queues set-up actions
 * with step, waits with waitFor until a condition on the dungeon holds, and checks the result in a
 * later step, and run plays the queue. Most tests load floor 0 from a level built by room and
 * layer, with plain levels for the other two floors, and place the player with playerLine. The
 * wheel test and the gas chamber case pass null instead, to use the game's own floors. Some waits
 * are capped by a frame counter that only grows while the awaited event has not happened.
 */
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using DralaTra.BoardPieces;
using DralaTra.Pickups;
using VirtualGamepad;
using Xunit;

namespace DralaTra.Tests
{
    /// <summary>
    /// More gameplay jobs played on the pad on small levels made in the tests: monsters, bosses, pickups and hazards.
    /// </summary>
    public class GameplayTests2
    {
        /// <summary>
        /// A walled 13 x 9 room.
        /// </summary>
        private static Level room()
        {
            // Nine rows of 13 characters with an outer ring of '1'. Each call builds a new array,
            // so a test can overwrite a row without changing any other level.
            return new Level { ground = new string[] { "1111111111111", "1000000000001", "1000000000001", "1000000000001", "1000000000001",
                "1000000000001", "1000000000001", "1000000000001", "1111111111111" } };
        }

        /// <summary>
        /// A layer of the 13 x 9 room, empty but for one row (row 4 unless given).
        /// </summary>
        private static string[] layer(string row, int at = 4)
        {
            // Every cell becomes '.' and each row keeps its width of 13. The given row replaces
            // row at whole, so the caller passes a 13-character row to keep the layer lined up
            // with the ground.
            string[] rows = Array.ConvertAll(room().ground, r => new string('.', r.Length));
            rows[at] = row;
            return rows;
        }

        /// <summary>
        /// Each case puts one monster letter at (8,4), six tiles right of the player at (2,4), and
        /// every case holds RIGHT so the two meet. The death cause expected depends on the letter.
        /// </summary>
        [Theory]
        [InlineData("........b....", true, Player.death_by_large_crab)]
        [InlineData("........1....", true, Player.death_by_large_crab)]
        [InlineData("........l....", true, Player.death_by_spotlight)]
        [InlineData("........n....", true, Player.death_by_large_crab)]
        public void aMonsterKillsThePlayerItReaches(string row, bool walk, int death_by)
        {
            DungeonGame game = new DungeonGame();
            int frames = 0;
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(2, 4, 0), new Level[] { new Level { ground = room().ground, monster = layer(row) }, Level.plain(), Level.plain() });
                VirtualPad.setButton("RIGHT", walk);
            });
            // Because ++frames sits after ||, it only counts frames in which the player is not yet
            // dying. The cap of 900 bounds the wait.
            game.waitFor(() => game.dungeon.player.isDying || ++frames > 900);
            game.step(() => Assert.Equal(death_by, game.dungeon.player.death_by));
            game.run();
        }

        [Fact]
        public void aWheelRollsOverThePlayerInItsLaneAndIntoThePitAtItsEnd()
        {
            // floor 1's room 8: the wheel base at (23,27) rolls its wheels down column 23 to the pit at (23,37)
            DungeonGame game = new DungeonGame();
            Wheel wheel = null;
            game.step(() =>
            {
                // The player starts at (23,36), inside the wheel's lane and one tile above the
                // pit, so the wheel must pass over the player before it drops.
                game.loadDungeon(DungeonGame.playerLine(23, 36, 1), null);
                Floor floor = game.dungeon.getCurrentFloor();
                // The wheels array is private to WheelBase, so it is read through reflection from
                // the board piece whose id is stored at (23,27). If the field is renamed, GetField
                // returns null and this line throws. Only the first wheel is followed.
                wheel = ((Wheel[])typeof(WheelBase).GetField("wheels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(floor.board_pieces[floor.id_board_piece[23, 27]]))[0];
            });
            game.waitFor(() => game.dungeon.player.isDying);
            game.step(() => Assert.Equal(Player.death_by_stone_roller, game.dungeon.player.death_by));
            // A wheel that is active but no longer alive has ended its roll. The checks then
            // confirm that it stopped on the pit tile itself, and that the tile's room colour has
            // a red channel of 8.
            game.waitFor(() => wheel.active_wheel && !wheel.isAlive);
            game.step(() =>
            {
                Floor floor = game.dungeon.getCurrentFloor();
                Assert.Equal(new Point(23, 37), wheel.position_current);
                Assert.Equal(FLOOR_LOOK.PITFALL, floor.floor_look[23, 37].type);
                Assert.Equal(8, floor.getColor(floor.col_rooms, 23, 37).R);
            });
            game.run();
        }

        [Fact]
        public void theGasTowerBlastsGasAtThePlayer()
        {
            DungeonGame game = new DungeonGame();
            int frames = 0;
            // The gas tower '5' sits at (8,4), four tiles right of the player at (4,4).
            game.step(() => game.loadDungeon(DungeonGame.playerLine(4, 4, 0), new Level[] { new Level { ground = room().ground, monster = layer("........5....") }, Level.plain(), Level.plain() }));
            // The wait ends when timeGas has fallen more than 4 below maxGasLength. frames only
            // grows until then, so a count over 600 means no blast arrived.
            game.waitFor(() => game.dungeon.player.timeGas < game.dungeon.player.maxGasLength - 4 || ++frames > 600);
            game.step(() => Assert.True(frames <= 600, "no gas blast reached the player"));
            game.run();
        }

        [Fact]
        public void gasKillsSlowerUnderTheMaskAndAFairyTakesTheDeathOnce()
        {
            // gas over (4,4) to (8,4); a fairy at (3,4) on the way
            Level gas = new Level { ground = room().ground, item = layer("...d........."), gas = layer("....hhhhh....") };
            DungeonGame game = new DungeonGame();
            int frames = 0;
            game.step(() => game.loadDungeon(DungeonGame.playerLine(2, 4, 0), new Level[] { gas, Level.plain(), Level.plain() }));
            // Reaching column 3 opens a note, which A closes before the walk into the gas at
            // column 5.
            game.walkTo("RIGHT", 3);
            game.waitFor(() => game.dungeon.gameState == DUNGEON_STATE.NOTE);
            game.press("A");
            game.walkTo("RIGHT", 5);
            // the fairy takes the first death and leaves half the air
            game.waitFor(() => game.dungeon.player.fairy.Count == 0 || game.dungeon.player.isDying);
            // Whichever comes first ends the wait. A live player with no fairy left shows that the
            // fairy took the first death.
            game.step(() => Assert.True(game.dungeon.player.isAlive));
            game.waitFor(() => game.dungeon.player.isDying);
            game.step(() => Assert.Equal(Player.death_by_gas, game.dungeon.player.death_by));
            game.run();

            // under the mask the air lasts several times longer
            game = new DungeonGame();
            // frames is still 0 here, since the first game never touched it. The player starts at
            // (4,4), inside the gas, and must last 150 frames with the mask.
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(4, 4, 0), new Level[] { gas, Level.plain(), Level.plain() });
                game.dungeon.player.collected_gas_mask = true;
            });
            game.waitFor(() => game.dungeon.player.isDying || ++frames > 150);
            game.step(() => Assert.True(game.dungeon.player.isAlive));
            game.run();

            // the game's own gas chamber (floor 0, room 16, x 85..101, y 13..25) fills from its trigger (93,24);
            // a death in it takes all its gas away
            game = new DungeonGame();
            // Null levels load the game's own floors. The player walks up to the trigger row 24,
            // then right to x 99 inside the chamber, and the test waits through the death and the
            // respawn.
            game.step(() => game.loadDungeon(DungeonGame.playerLine(93, 28, 0), null));
            game.walkTo("UP", 24);
            game.walkTo("RIGHT", 99);
            game.waitFor(() => game.dungeon.player.isDying);
            game.waitFor(() => game.dungeon.player.isAlive);
            game.step(() =>
            {
                // All 17 by 13 cells of the chamber are checked once the player is alive again.
                for (int x = 85; x <= 101; x++)
                    for (int y = 13; y <= 25; y++)
                        Assert.False(game.dungeon.getCurrentFloor().floor_gas[x, y], "gas is left at (" + x + "," + y + ")");
            });
            game.run();
        }

        [Fact]
        public void theBlueSwitchRaisesTheRedPillarsAndTheRedSwitchTheBlue()
        {
            // blue switch (3,4), red switch (7,4); a blue pillar at (5,2), a red one at (6,2)
            Level switches = new Level { ground = room().ground, item = layer("...4...1.....") };
            // In this row, the '8' at column 5 and the 'f' at column 6 are the two pillars.
            switches.ground[2] = "100008f000001";
            DungeonGame game = new DungeonGame();
            Floor floor = null;
            // Only the first two entries are used. They hold each pillar's starting state, and
            // every later check compares against them, so the test holds whichever pillar begins
            // as a wall.
            bool[] walls = new bool[4];
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(2, 4, 0), new Level[] { switches, Level.plain(), Level.plain() });
                floor = game.dungeon.getCurrentFloor();
                walls[0] = floor.switchActingAsWall(new Point(5, 2));
                walls[1] = floor.switchActingAsWall(new Point(6, 2));
            });
            // Walking to column 4 crosses the blue switch at column 3, which must flip both
            // pillars from their start.
            game.walkTo("RIGHT", 4);
            game.step(() =>
            {
                Assert.True(floor.switch_blue_down);
                Assert.NotEqual(walls[0], floor.switchActingAsWall(new Point(5, 2)));
                Assert.NotEqual(walls[1], floor.switchActingAsWall(new Point(6, 2)));
            });
            // Crossing the red switch at column 7 lifts the blue switch and puts both pillars back
            // as they started.
            game.walkTo("RIGHT", 8);
            game.step(() =>
            {
                Assert.False(floor.switch_blue_down);
                Assert.Equal(walls[0], floor.switchActingAsWall(new Point(5, 2)));
                Assert.Equal(walls[1], floor.switchActingAsWall(new Point(6, 2)));
            });
            game.run();
        }

        [Theory]
        [InlineData('h')]
        [InlineData('d')]
        public void aMasterChestOpenedFromBelowGivesItsItem(char chest)
        {
            // the chest at (5,3), opened from (5,4); 'd' is the left tablet shard, in the monster layer
            Level level = room();
            if (chest == 'd')
                level.monster = layer(".....d.......", 3);
            else
                level.item = layer("....." + chest + ".......", 3);
            DungeonGame game = new DungeonGame();
            // Picks the check for the chosen chest: the gas mask flag for 'h', or the left tablet
            // piece of floor 0's type for 'd'.
            Func<Player, bool> has = player =>
                chest == 'h' ? player.collected_gas_mask : player.hasTablet(game.dungeon.floorType(0), TABLET_PIECE.LEFT);
            game.step(() => game.loadDungeon(DungeonGame.playerLine(5, 4, 0), new Level[] { level, Level.plain(), Level.plain() }));
            game.wait(2);
            game.press("A");
            // notes that open on the way are closed with A
            bool a_down = false;
            game.waitFor(() =>
            {
                // A goes down only while a note is up and A was released the frame before, so it
                // alternates down and up and each note gets a fresh press. The wait ends once the
                // item is owned and the state is back to NORMAL, and it has no frame cap.
                VirtualPad.setButton("A", a_down = game.dungeon.gameState == DUNGEON_STATE.NOTE && !a_down);
                return has(game.dungeon.player) && game.dungeon.gameState == DUNGEON_STATE.NORMAL;
            });
            game.run();
        }
    }
}
