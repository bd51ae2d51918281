using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using DralaTra.BoardPieces;
using VirtualGamepad;
using Xunit;

namespace DralaTra.Tests
{
    /// <summary>
    /// The bosses, hazards and pickups not played yet, on the pad on levels made in the tests.
    /// </summary>
    public class GameplayTests3
    {
        /// <summary>
        /// A level of width x height white cells, on which rooms are drawn.
        /// </summary>
        private static Level blank(int width, int height)
        {
            Func<string[]> rows = () => Array.ConvertAll(new string[height], r => new string('.', width));
            return new Level { ground = rows(), room = rows(), item = rows(), monster = rows(), condition = rows() };
        }

        /// <summary>
        /// Draws a walled room on the ground layer, its cells (walls too) in the room layer as the room character.
        /// </summary>
        private static void drawRoom(Level level, int left, int top, int right, int bottom, char room)
        {
            for (int y = top; y <= bottom; y++)
                for (int x = left; x <= right; x++)
                {
                    put(level.ground, x, y, x == left || x == right || y == top || y == bottom ? '1' : '0');
                    put(level.room, x, y, room);
                }
        }

        private static void put(string[] rows, int x, int y, char c)
        {
            char[] row = rows[y].ToCharArray();
            row[x] = c;
            rows[y] = new string(row);
        }

        private static BossBlueFlame.BOSS_STATE_BLUE state(BossBlueFlame boss)
        {
            return (BossBlueFlame.BOSS_STATE_BLUE)typeof(BossBlueFlame).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(boss);
        }

        [Fact]
        public void theBlueFlameBossIsBeatenByItsSwitchesAndThreeBlastsWhileItRests()
        {
            // its room is entered at the event's lock tiles (101,78..80); three latching switches (103..105,79) and a
            // button (106,79) on the way in; the boss rests at (112,79)
            Level level = blank(120, 90);
            drawRoom(level, 94, 76, 100, 82, '0');
            drawRoom(level, 100, 72, 118, 86, '1');
            put(level.ground, 100, 79, '0');
            level.legend['F'] = new Color(23, 0, 0);
            foreach (int y in new int[] { 78, 79, 80 })
                put(level.condition, 101, y, 'F');
            foreach (int x in new int[] { 103, 104, 105 })
                put(level.item, x, 79, 'j');
            put(level.condition, 106, 79, 'd');
            put(level.monster, 112, 79, '0');
            DungeonGame game = new DungeonGame();
            BossBlueFlame boss = null;
            Room room = null;
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(98, 79, 0), new Level[] { level, Level.plain(), Level.plain() });
                Floor floor = game.dungeon.getCurrentFloor();
                boss = (BossBlueFlame)floor.board_pieces[floor.id_board_piece[112, 79]];
                room = floor.rooms[1];
                game.dungeon.player.collected_dynamite = true;
                game.dungeon.player.collected_dynamite_detonator = true;
                game.dungeon.player.addDynamite(4);
                HUD.update(new GameTime());
            });
            game.walkTo("RIGHT", 101);
            game.step(() => Assert.True(room.Locked));
            // while it sleeps through its dialogue, a stick by its resting place
            game.walkTo("RIGHT", 111);
            game.press("X");
            game.wait(15);
            game.walkTo("LEFT", 107);
            game.waitFor(() => state(boss) == BossBlueFlame.BOSS_STATE_BLUE.ACTIVATE);
            for (int hit = 1; hit <= 3; hit++)
            {
                // over the switches and onto the button: the boss goes back to rest and can be hurt there
                game.walkTo("LEFT", 102);
                game.walkTo("RIGHT", 106);
                game.waitFor(() => state(boss) == BossBlueFlame.BOSS_STATE_BLUE.VUANLERABLE);
                if (hit == 1)
                {
                    // Y sets the sticks off and opens the full map; B closes it
                    game.press("Y");
                    game.press("B");
                }
                else
                    // the later sticks: a blast reaching it, as Dynomite.explode reaches it
                    game.step(() => boss.onDeath(0));
                int hits = hit;
                game.waitFor(() => boss.Hits == hits);
                game.step(() => Assert.True(game.dungeon.player.isAlive));
            }
            game.waitFor(() => boss.bossDead());
            game.waitFor(() => !room.Locked);
            game.step(() => Assert.True(game.dungeon.player.isAlive));
            // the HUD keeps its dynamite pills between games, and a next test may draw before its HUD updates: none left
            game.step(() => game.dungeon.player.addDynamite(-game.dungeon.player.getDynamiteCount));
            game.wait(2);
            game.run();
        }
    }
}
