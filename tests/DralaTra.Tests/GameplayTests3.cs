using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using DralaTra.BoardPieces;
using VirtualGamepad;
using Xunit;

namespace DralaTra.Tests
{
    /// <summary>
    /// The blue flame boss, on the pad in its room of the game's own floor 1.
    /// </summary>
    public class GameplayTests3
    {
        private static BossBlueFlame.BOSS_STATE_BLUE state(BossBlueFlame boss)
        {
            // The state is private, so it is read by reflection each time it is checked.
            return (BossBlueFlame.BOSS_STATE_BLUE)typeof(BossBlueFlame).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(boss);
        }

        [Fact]
        public void theBlueFlameBossIsBeatenOnItsPlatformByItsSwitchesAndThreeBlastsWhileItRests()
        {
            // floor 1's room 22: in from the door (100,79) over the lock tiles (101,78..80) along row 79 onto a platform
            // (109..125, 71..83) over open pits; latching switches at (125,83), (125,71) and (109,71), the button at
            // (109,83); the boss rests at (117,77)
            DungeonGame game = new DungeonGame();
            BossBlueFlame boss = null;
            Room room = null;
            // each frame of the fight the boss flies over the floor
            Func<Func<bool>, Func<bool>> onTheFloor = done => () =>
            {
                Floor floor = game.dungeon.getCurrentFloor();
                // World positions are in pixels, 60 per cell: x = 7020 rounds to column 117.
                Point at = new Point((int)Math.Round(boss.world_position.X / 60), (int)Math.Round(boss.world_position.Y / 60));
                // This runs on every frame of each wait it wraps, so the boss leaving the floor
                // fails the test at once.
                Assert.True(at.X >= 0 && at.Y >= 0 && at.X < floor.floor_width && at.Y < floor.floor_height, "the boss left the floor at " + at);
                return done();
            };
            // LEFT and RIGHT walk to a column, UP and DOWN walk to a row, and the boss is checked
            // on every frame.
            Action<string, int> walk = (button, at) => game.hold(button, onTheFloor(() =>
                (button == "LEFT" || button == "RIGHT" ? game.dungeon.player.position_current.X : game.dungeon.player.position_current.Y) == at));
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(98, 79, 1), null);
                Floor floor = game.dungeon.getCurrentFloor();
                boss = (BossBlueFlame)floor.board_pieces[floor.id_board_piece[117, 77]];
                room = floor.rooms[22];
                game.dungeon.player.collected_dynamite = true;
                game.dungeon.player.collected_dynamite_detonator = true;
                game.dungeon.player.addDynamite(4);
                HUD.update(new GameTime());
            });
            walk("RIGHT", 101);
            // Crossing the lock tiles at x = 101 locks the room.
            game.step(() => Assert.True(room.Locked));
            walk("RIGHT", 111);
            game.waitFor(() => state(boss) == BossBlueFlame.BOSS_STATE_BLUE.ACTIVATE);
            // There are three blasts, each laid during one of the boss's rests.
            for (int hit = 1; hit <= 3; hit++)
            {
                // round the platform over its switches, the way the boss veers away from, onto the button: the boss goes
                // back to rest
                walk("DOWN", 83);
                walk("RIGHT", 125);
                walk("UP", 71);
                walk("LEFT", 109);
                walk("DOWN", 83);
                game.waitFor(onTheFloor(() => state(boss) == BossBlueFlame.BOSS_STATE_BLUE.VUANLERABLE));
                // a stick under its resting place, away from it and its angry fireballs, and Y sets it off (and opens the
                // full map, B closes it)
                walk("UP", 78);
                walk("RIGHT", 117);
                game.press("X");
                walk("RIGHT", 123);
                game.press("Y");
                game.press("B");
                // hit is a single variable for the whole loop, and the waits run after the loop
                // ends, so each lambda needs its own copy.
                int hits = hit;
                game.waitFor(() => boss.Hits == hits);
                game.step(() => Assert.True(game.dungeon.player.isAlive));
            }
            game.waitFor(() => boss.bossDead());
            // The room unlocks once the boss is dead.
            game.waitFor(() => !room.Locked);
            game.step(() => Assert.True(game.dungeon.player.isAlive));
            // the HUD keeps its dynamite pills between games, and a next test may draw before its HUD updates: none left
            game.step(() => game.dungeon.player.addDynamite(-game.dungeon.player.getDynamiteCount));
            game.wait(2);
            game.run();
        }
    }
}
