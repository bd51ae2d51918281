/*
 * Fights two floor-2 bosses through the virtual pad. The spotlight test rebuilds room 3 by pasting
 * four 34 x 26 layer arrays at (45,39) into a blank 100 x 70 level, so its cells keep the floor's
 * coordinates, and loads that level as floor 2. The giant crab test loads the game's own floors by
 * passing null. Both tests give the player dynamite and the detonator, read private piece state by
 * reflection through field, and wait on those values while the player walks and presses. The
 * spotlight test zeroes the dynamite count before its last frames.
 */
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using DralaTra.BoardPieces;
using DralaTra.BoardPieces.Boss_Spot;
using VirtualGamepad;
using Xunit;

namespace DralaTra.Tests
{
    /// <summary>
    /// The spotlight boss and the giant crab, played on levels made in the tests at their floor-2 coordinates.
    /// </summary>
    public class GameplayTests4
    {
        // floor 2's room 3 (Content/dung/*2.lvl), its cells (45,39)..(78,64): the boss (67,47), four switches, three spinners
        private static readonly string[] spot_ground = {
            "1111117111111111111111111171101111",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "7000000000000000000000000000000007",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "7000000000000000000000000000000007",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1000000000000000000000000000000001",
            "1111111111111111111111011111111111",
        };
        /// <summary>
        /// Each 'j' sits at column 4 or 30 of row 3 or 22. After pasting at (45,39), these become
        /// the cells (49,42), (75,42), (49,61) and (75,61) that the fight walks onto.
        /// </summary>
        private static readonly string[] spot_item = {
            "..................................",
            "..................................",
            "..................................",
            "....j.........................j...",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "....j.........................j...",
            "..................................",
            "..................................",
            "..................................",
        };
        /// <summary>
        /// The 'p' at column 22 of row 8 pastes to (67,47), where the test picks up the boss. The
        /// other three marks land at (54,55), (76,55) and (67,59).
        /// </summary>
        private static readonly string[] spot_monster = {
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "......................p...........",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            ".........f.....................q..",
            "..................................",
            "..................................",
            "..................................",
            "......................7...........",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
        };
        /// <summary>
        /// Each 'g' lies on the one '0' gap in the top or bottom wall row of spot_ground, which
        /// pastes to (74,39) and (67,64).
        /// </summary>
        private static readonly string[] spot_condition = {
            ".............................g....",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "......................g...........",
        };

        /// <summary>
        /// A level of width x height white cells.
        /// </summary>
        private static Level blank(int width, int height)
        {
            // Makes a new array on each call, because paste writes into these arrays and five
            // layers sharing one array would change together. The strings in new string[height]
            // are null and are ignored.
            Func<string[]> rows = () => Array.ConvertAll(new string[height], r => new string('.', width));
            return new Level { ground = rows(), room = rows(), item = rows(), monster = rows(), condition = rows() };
        }

        /// <summary>
        /// Copies the rows into the layer with their first cell at (left, top); in the room layer its cells become the room.
        /// </summary>
        private static void paste(string[] layer, string[] rows, int left, int top, char room = ' ')
        {
            // Each target row keeps its first left characters and everything after left plus the
            // pasted width, with the pasted row in between. For spot_ground at (45,39), row 39
            // becomes 45 blanks, the 34 wall characters and 21 blanks. With room set, the row is
            // replaced by that character repeated, marking the whole 34 x 26 rectangle as one
            // room. Substring throws if a pasted row runs past the layer's width.
            for (int y = 0; y < rows.Length; y++)
                layer[top + y] = layer[top + y].Substring(0, left) + (room == ' ' ? rows[y] : new string(room, rows[y].Length))
                    + layer[top + y].Substring(left + rows[y].Length);
        }

        private static T field<T>(object piece, string name)
        {
            // Looks the field up on the runtime type, where private fields of a base class are not
            // found. For an unknown name, GetField returns null and the GetValue call throws.
            return (T)piece.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(piece);
        }

        [Fact]
        public void theSpotlightBossIsBeatenByItsFourSwitchesAndTowerBlasts()
        {
            Level level = blank(100, 70);
            paste(level.ground, spot_ground, 45, 39);
            paste(level.item, spot_item, 45, 39);
            paste(level.monster, spot_monster, 45, 39);
            paste(level.condition, spot_condition, 45, 39);
            paste(level.room, spot_ground, 45, 39, '0');
            DungeonGame game = new DungeonGame();
            BossSpotlight boss = null;
            GemTower[] towers = null;
            game.step(() =>
            {
                // Floor 2 is the pasted level at array index 2. The player starts at (60,53),
                // inside the room's rectangle (45..78, 39..64).
                game.loadDungeon(DungeonGame.playerLine(60, 53, 2), new Level[] { Level.plain(), Level.plain(), level });
                Floor floor = game.dungeon.getCurrentFloor();
                boss = (BossSpotlight)floor.board_pieces[floor.id_board_piece[67, 47]];
                // The boss's private towers array; the fight below addresses its entries by index
                // 0 to 3.
                towers = field<GemTower[]>(boss, "towers");
                game.dungeon.player.collected_dynamite = true;
                game.dungeon.player.collected_dynamite_detonator = true;
                // One stick only: tower 3 falls to a real blast, and towers 0 to 2 fall later
                // through direct onDeath calls.
                game.dungeon.player.addDynamite(1);
                HUD.update(new GameTime());
            });
            // while it sleeps, the switches in the room's order (49,42) (75,42) (49,61) (75,61) dim towers 3, 0, 1 and 2
            game.walkTo("LEFT", 49);
            game.walkTo("UP", 42);
            // along row 41, clear of the boss's light at (67,44) once it wakes
            game.walkTo("UP", 41);
            game.walkTo("RIGHT", 75);
            game.walkTo("DOWN", 42);
            // Going back along row 43 rather than 42 ends the walk at (49,43), not on the (49,42)
            // switch again; the next step down to 61 lands on the third switch.
            game.walkTo("DOWN", 43);
            game.walkTo("LEFT", 49);
            game.walkTo("DOWN", 61);
            // Row 63 carries the player across to column 75 below the last switch, which is then
            // reached from beneath. Afterwards the player drops back to row 63 and returns by
            // column 71 to row 53.
            game.walkTo("DOWN", 63);
            game.walkTo("RIGHT", 75);
            game.walkTo("UP", 61);
            game.walkTo("DOWN", 63);
            game.walkTo("LEFT", 71);
            game.walkTo("UP", 53);
            game.step(() => Assert.True(game.dungeon.player.isAlive));
            // onto the wake tile, and there until it opens and roars
            game.walkTo("LEFT", 67);
            game.waitFor(() => boss.current_state == BossSpotlight.BOSS_STATE2.OPENING);
            game.step(() => Assert.True(field<Room>(boss, "room").Locked));
            game.waitFor(() => boss.current_state == BossSpotlight.BOSS_STATE2.COVER_PATTERN);
            // a stick by tower 3, just above the wake tile, set off from a step away once its light is out
            game.waitFor(() => field<bool>(towers[3], "turn_spot_off"));
            game.press("X");
            game.wait(15);
            game.walkTo("RIGHT", 70);
            // The stick is set off from column 70, three cells right of the wake tile; B follows Y
            // here as in the other fights.
            game.press("Y");
            game.press("B");
            game.waitFor(() => boss.current_state == BossSpotlight.BOSS_STATE2.HIT);
            game.step(() => Assert.False(towers[3].isAlive));
            foreach (int t in new int[] { 0, 1, 2 })
            {
                int tower = t;
                game.waitFor(() => field<bool>(towers[tower], "turn_spot_off"));
                // the later sticks: a blast reaching the dimmed tower while the boss keeps to its cover pattern, as
                // Dynomite.explode reaches it
                game.waitFor(() => boss.current_state == BossSpotlight.BOSS_STATE2.COVER_PATTERN);
                // onDeath is called on the tower in place of a second stick, while the boss is in
                // its cover pattern; one step later the boss must already be in HIT.
                game.step(() => towers[tower].onDeath(0));
                game.step(() => Assert.Equal(BossSpotlight.BOSS_STATE2.HIT, boss.current_state));
            }
            game.waitFor(() => boss.current_state == BossSpotlight.BOSS_STATE2.DYING);
            game.waitFor(() => boss.current_state == BossSpotlight.BOSS_STATE2.DEAD);
            game.step(() => Assert.True(game.dungeon.player.isAlive));
            // the HUD keeps its dynamite pills between games: none left
            game.step(() => game.dungeon.player.addDynamite(-game.dungeon.player.getDynamiteCount));
            game.wait(2);
            game.run();
        }

        [Fact]
        public void theGiantCrabSitsAsThePlayerComesInByTheDoorAndMournsACrabBlownInItsBox()
        {
            // floor 2's room 9: the giant crab sits at (159,155), a crab hole at (156,152) inside its box (153,150)-(174,171);
            // the door (152,149) at the foot of a corridor down column 152 from row 145
            DungeonGame game = new DungeonGame();
            GiantCrab crab = null;
            BoardPiece hole = null;
            // Holds the button until the player's pixel position passes the test. Positions are 60
            // pixels a cell, so row 150 is 9000 pixels.
            Action<string, Func<Vector2, bool>> walk = (button, there) => game.hold(button, () => there(game.dungeon.player.position_current_vect));
            game.step(() =>
            {
                // Null loads the game's own floors, and the player starts on floor 2 at (152,145),
                // the top of the corridor.
                game.loadDungeon(DungeonGame.playerLine(152, 145, 2), null);
                Floor floor = game.dungeon.getCurrentFloor();
                // Both pieces are fetched by cell through id_board_piece into board_pieces: the
                // crab at (159,155) and the piece at the crab hole (156,152).
                crab = (GiantCrab)floor.board_pieces[floor.id_board_piece[159, 155]];
                hole = floor.board_pieces[floor.id_board_piece[156, 152]];
                game.dungeon.player.collected_dynamite = true;
                game.dungeon.player.collected_dynamite_detonator = true;
                game.dungeon.player.addDynamite(1);
                HUD.update(new GameTime());
            });
            // in by the door and along the wall, beyond its 400 px: it sits while the hole's crab comes out; a stick at
            // (154,150), and back up the corridor
            walk("DOWN", p => p.Y >= 150 * 60);
            walk("RIGHT", p => p.X >= 154 * 60);
            // The crab's private state is compared by name through ToString, so the enum type need
            // not be named.
            game.step(() => Assert.Equal("SITTING", field<object>(crab, "state").ToString()));
            game.press("X");
            walk("LEFT", p => p.X <= 152 * 60);
            walk("UP", p => p.Y <= 147 * 60);
            // the hole's crab walks on the stick, where Y sets it off (and opens the full map, B closes it)
            game.waitFor(() => hole.position_current.X <= 155);
            game.press("Y");
            game.press("B");
            game.waitFor(() => field<object>(crab, "state").ToString() == "BABY");
            // Next the crab moves to within 20 pixels of its private target, and only then are its
            // state and the player's life checked.
            game.waitFor(() => Vector2.Distance(crab.world_position, field<Vector2>(crab, "target")) < 20);
            game.step(() =>
            {
                Assert.Equal("BABY", field<object>(crab, "state").ToString());
                Assert.True(game.dungeon.player.isAlive);
            });
            game.wait(2);
            game.run();
        }
    }
}
