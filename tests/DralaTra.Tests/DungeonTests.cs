/*
 * Plays the dungeon through DungeonGame, whose step, wait, waitFor, hold and press calls build a
 * script that run() then plays frame by frame. Values captured inside steps are therefore set only
 * once run() has played them. Each test loads hand-drawn Level grids, or the game's own levels
 * when null is passed, and uses playerLine for the start cell and floor. It drives the player with
 * VirtualPad buttons, which stay down until set false, and asserts on Dungeon, Floor and Player
 * state between frames. Each row string is a y and each character index an x, so a string index is
 * the X of a Point.
 */
using System;
using Microsoft.Xna.Framework;
using DorlaLin.Graphics;
using DralaTra.BoardPieces;
using VirtualGamepad;
using Xunit;

namespace DralaTra.Tests
{
    /// <summary>
    /// The Dungeon's rules through its own classes, on small levels made in the tests.
    /// </summary>
    public class DungeonTests
    {
        [Fact]
        public void gridMovesStopAtWallsPiecesAndLockedRoomsAndGoOtherwise()
        {
            // Each ground string is a row where '1' is a wall, so column 8 and row 6 are solid.
            // Row 5 also has a wall at x = 1, which boxes in the left piece of the pair.
            Level level = new Level
            {
                ground = new string[] { "111111111", "100000001", "100000001", "100000001", "100000001", "110000001", "111111111" },
                // two pieces side by side at (2,5) and (3,5), right of a wall
                monster = new string[] { ".........", ".........", ".........", ".........", ".........", "..ss.....", "........." },
                // a gray pillar at (5,1)
                condition = new string[] { ".........", ".....g...", ".........", ".........", ".........", ".........", "........." }
            };
            DungeonGame game = new DungeonGame();
            // The three levels become floors 0 to 2, and the last argument of playerLine is the
            // start floor.
            game.step(() => game.loadDungeon(DungeonGame.playerLine(2, 3, 0), new Level[] { level, Level.plain(), Level.plain() }));
            // the player walks right on the d-pad until the wall at x = 8 stops him
            game.step(() => VirtualPad.setButton("RIGHT", true));
            // The assertion below expects the player to stand against the wall at (7,3) after 90
            // frames of holding RIGHT from x = 2.
            game.wait(90);
            game.step(() =>
            {
                VirtualPad.setButton("RIGHT", false);
                Dungeon dungeon = game.dungeon;
                Floor floor = dungeon.getCurrentFloor();
                Assert.Equal(new Point(7, 3), dungeon.player.position_current);
                // movePlayer takes absolute cells, not offsets. With the player at (7,3), (8,3) is
                // the wall column, (-1,3) lies off the grid, and the free neighbour (6,3) is
                // accepted.
                Assert.False(dungeon.movePlayer(new Point(8, 3)));
                Assert.False(dungeon.movePlayer(new Point(-1, 3)));
                Assert.True(dungeon.movePlayer(new Point(6, 3)));

                // a gray pillar holds only while the room is locked
                Assert.True(dungeon.movePlayer(new Point(5, 1)));
                // lockRoom and unlockRoom act on current_room, so the same target goes from
                // accepted to refused and back.
                floor.current_room.lockRoom();
                Assert.False(dungeon.movePlayer(new Point(5, 1)));
                floor.current_room.unlockRoom();
                Assert.True(dungeon.movePlayer(new Point(5, 1)));

                // a piece steps neither into a wall nor onto another piece, and takes a free cell
                BoardPiece piece = floor.board_pieces[floor.id_board_piece[2, 5]];
                // moveBoardPiece takes an offset. (-1,0) hits the wall at (1,5), (1,0) hits the
                // other piece at (3,5), and (0,-1) leads to the free cell (2,4).
                Assert.False(dungeon.moveBoardPiece(piece, new Point(-1, 0), false));
                Assert.False(dungeon.moveBoardPiece(piece, new Point(1, 0), false));
                Assert.True(dungeon.moveBoardPiece(piece, new Point(0, -1), false));
                // The move is recorded within the same step: position_next holds the target, the
                // id grid names the piece at (2,4), and (2,5) is NULL_ID.
                Assert.Equal(new Point(2, 4), piece.position_next);
                Assert.Equal(piece.id, floor.id_board_piece[2, 4]);
                Assert.Equal(Floor.NULL_ID, floor.id_board_piece[2, 5]);
            });
            game.run();
        }

        [Fact]
        public void stairsDownAndAHoleTakeThePlayerToTheFloorsBelow()
        {
            // floor 0: stairs down at (4,3); floor 1: a hole at (6,4), right of where the stairs lead (4,4)
            Level top = Level.plain();
            // 'j' in the ground row is the stairs down, on the same row as the start (2,3), so
            // holding RIGHT reaches it.
            top.ground[3] = "1000j0001";
            Level middle = Level.plain();
            // In the ground layer 'g' is the hole, not the condition layer's pillar. It sits two
            // cells right of (4,4), where the stairs put the player on floor 1.
            middle.ground[4] = "100000g01";
            DungeonGame game = new DungeonGame();
            int lives = 0;
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(2, 3, 0), new Level[] { top, middle, Level.plain() });
                // The lives are read inside the step because the player exists only after
                // loadDungeon has run.
                lives = game.dungeon.player.lives_left;
                VirtualPad.setButton("RIGHT", true);
            });
            // RIGHT stays held across the floor change and is released in the next step.
            game.waitFor(() => game.dungeon.current_floor == 1);
            game.step(() =>
            {
                VirtualPad.setButton("RIGHT", false);
                Assert.Equal(new Point(4, 4), game.dungeon.player.position_current);
            });
            // RIGHT is held again only after gameState has returned to NORMAL following the
            // arrival on floor 1.
            game.waitFor(() => game.dungeon.gameState == DUNGEON_STATE.NORMAL);
            game.step(() => VirtualPad.setButton("RIGHT", true));
            game.waitFor(() => game.dungeon.current_floor == 2);
            game.step(() =>
            {
                VirtualPad.setButton("RIGHT", false);
                // Falling through the hole changes floor without a death: the player stays alive,
                // keeps every life and lands on a cell that is not a wall on floor 2.
                Assert.True(game.dungeon.player.isAlive);
                Assert.Equal(lives, game.dungeon.player.lives_left);
                Assert.False(game.dungeon.getCurrentFloor().walls[game.dungeon.player.position_current.X, game.dungeon.player.position_current.Y]);
            });
            game.run();
        }

        [Fact]
        public void aDeathRespawnsWhileLivesAreLeftAndEndsTheGameWithout()
        {
            // poison gas at (5,3), the player starts at (2,3)
            Level gas = Level.plain();
            // 'h' in the gas layer is poison gas at (5,3), three cells right of the start.
            gas.gas = new string[] { ".........", ".........", ".........", ".....h...", ".........", ".........", "........." };
            DungeonGame game = new DungeonGame();
            int lives = 0;
            // Each call of this Action queues its four entries again, so the two calls below
            // script two separate walks into the same gas. RIGHT is released at x = 5, leaving the
            // player standing in the gas until isDying is set.
            Action walkIntoTheGas = () =>
            {
                game.step(() => VirtualPad.setButton("RIGHT", true));
                game.waitFor(() => game.dungeon.player.position_current.X == 5);
                game.step(() => VirtualPad.setButton("RIGHT", false));
                game.waitFor(() => game.dungeon.player.isDying);
            };
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(2, 3, 0), new Level[] { gas, Level.plain(), Level.plain() });
                lives = game.dungeon.player.lives_left;
            });
            walkIntoTheGas();
            // Waiting for isAlive after isDying lets the whole death and respawn play out.
            game.waitFor(() => game.dungeon.player.isAlive);
            game.step(() =>
            {
                // One life is gone, the player is back at the start cell (2,3), and update_result
                // stays 0 while lives remain.
                Assert.Equal(lives - 1, game.dungeon.player.lives_left);
                Assert.Equal(new Point(2, 3), game.dungeon.player.position_current);
                Assert.Equal(0, game.update_result);
                // Setting lives to 1 makes the next death the last.
                game.dungeon.player.lives_left = 1;
            });
            walkIntoTheGas();
            // After the last life, update_result turns 2 and lives_left reads 0.
            game.waitFor(() => game.update_result == 2);
            game.step(() => Assert.Equal(0, game.dungeon.player.lives_left));
            game.run();
        }

        [Fact]
        public void theFullSaveLoadsBackThePlayerFloorSeenRoomsAndDoors()
        {
            // floor 1: room 0 (x < 6) with a silver door for the left shard at (4,4) that opens the wall at (4,5); room 1 (x >= 6) through (6,2)
            Level doors = new Level
            {
                ground = new string[] { "111111111111", "100000100001", "100000000001", "100000100001", "1000d0100001", "111111111111" },
                room = new string[] { "000000111111", "000000111111", "000000111111", "000000111111", "000000111111", "000000111111" }
            };
            // Row 2 is the only row with no wall at x = 6, so walking along it from (2,2) to (8,2)
            // crosses from room 0 into room 1.
            DungeonGame game = new DungeonGame();
            string save = null, player = null;
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(2, 2, 1), new Level[] { Level.plain(), doors, Level.plain() });
                // The door is for the left shard, so the player gets that piece before walking.
                // The 25 gold gives the reload a known value to check.
                game.dungeon.player.setTablet(DUNGEON_TYPE.GAS, DralaTra.Pickups.TABLET_PIECE.LEFT);
                game.dungeon.player.addGold(25);
                VirtualPad.setButton("RIGHT", true);
            });
            game.waitFor(() => game.dungeon.player.position_current.X == 8);
            game.step(() =>
            {
                VirtualPad.setButton("RIGHT", false);
                // By the time the player reaches x = 8, the door has opened the wall at (4,5).
                Assert.False(game.dungeon.getCurrentFloor().walls[4, 5]);
            });
            game.wait(2);
            game.step(() =>
            {
                // Both texts are taken before reloadDungeon replaces game.dungeon, so they
                // describe the state before the reload.
                save = game.dungeon.getBackupFullSave();
                player = game.dungeon.player.savePlayer(true);
                game.reloadDungeon(save);
                Dungeon dungeon = game.dungeon;
                Assert.Equal(player, dungeon.player.savePlayer(true));
                Assert.Equal(1, dungeon.current_floor);
                Assert.Equal(new Point(8, 2), dungeon.player.position_current);
                Assert.Equal(25, dungeon.player.Gold);
                Assert.True(dungeon.floors[1].rooms[0].seen_room);
                Assert.True(dungeon.floors[1].rooms[1].seen_room);
                // Floor 0 was never visited in this run, so its room stays unseen after the
                // reload.
                Assert.False(dungeon.floors[0].rooms[0].seen_room);
                // The unlocked state of the door's reference survives the save and reload.
                Assert.True(((SilverKeyDoor)Array.Find(dungeon.floors[1].board_pieces, p => p is SilverKeyDoor)).door_reference.unlocked);
                // Saving the reloaded dungeon gives back the same text, so save and load
                // round-trip.
                Assert.Equal(save, dungeon.getBackupFullSave());
            });
            game.run();

            // This runs after run(), once the step above has filled save. The full save has nine
            // newline-separated lines, and the two checked lines must read exactly "True" and
            // "True True".
            string[] lines = save.Split('\n');
            Assert.Equal(9, lines.Length);
            Assert.Equal("True", lines[3]);
            Assert.Equal("True True", lines[7]);
        }

        [Fact]
        public void aNoteHoldsTheGameUntilAClosesIt()
        {
            DungeonGame game = new DungeonGame();
            BaseNote note = null;
            game.step(() =>
            {
                game.loadDungeon(DungeonGame.playerLine(2, 3, 0), new Level[] { Level.plain(), Level.plain(), Level.plain() });
                // With Point.Zero and the torch type minus 100, findNote returns the torch note,
                // as the topic_name check confirms. Assigning it to setNote puts the dungeon into
                // NOTE.
                note = game.dungeon.findNote(Point.Zero, Pickup.type_torch - 100);
                game.dungeon.setNote = note;
                VirtualPad.setButton("RIGHT", true);
            });
            game.wait(30);
            game.step(() =>
            {
                // only the note runs: the player stays put
                Assert.Equal(DUNGEON_STATE.NOTE, game.dungeon.gameState);
                Assert.Equal(new Point(2, 3), game.dungeon.player.position_current);
                // Showing the note sets its entry in notes_unlocked, indexed by note_index.
                Assert.True(game.dungeon.notes_unlocked[note.note_index]);
                VirtualPad.setButton("RIGHT", false);
                VirtualPad.setButton("A", true);
            });
            game.waitFor(() => game.dungeon.gameState == DUNGEON_STATE.NORMAL);
            game.step(() =>
            {
                VirtualPad.setButton("A", false);
                // note_player_pressed_A is set once A has closed the note.
                Assert.True(game.dungeon.note_player_pressed_A);
                Assert.Equal("Torch", note.topic_name);
            });
            game.run();
        }

        [Fact]
        public void theCameraKeepsThePlayerInViewFromRoomToRoomAndAfterARespawn()
        {
            // the game's own floor 0: from the start (42,32) east to (59,32), south to the loose rock at (59,46), back
            // from the room's door (59,39) where the player comes again, then east along row 32 through rooms 4 to 31
            DungeonGame game = new DungeonGame();
            // walk holds a button until there returns true for the player's pixel position. Each
            // time hold evaluates the predicate, it first asserts the player is within
            // ScreenCenter of Camera.camera on both axes, so the camera is checked along the whole
            // walk.
            Action<string, Func<Vector2, bool>> walk = (button, there) => game.hold(button, () =>
            {
                Vector2 player = game.dungeon.player.position_current_vect, off = player - Camera.camera;
                Assert.True(Math.Abs(off.X) <= ScreenManager.ScreenCenter.X && Math.Abs(off.Y) <= ScreenManager.ScreenCenter.Y,
                    "the player at " + player + " is out of the camera's view at " + Camera.camera);
                return there(player);
            });
            // Passing null levels loads the game's own dungeon, with the start at cell (42,32) on
            // floor 0.
            game.step(() => game.loadDungeon(DungeonGame.playerLine(42, 32, 0), null));
            // Targets are cells times 60, the pixel size of a cell in position_current_vect. For
            // example, 59 * 60 = 3540 is column 59.
            walk("RIGHT", p => p.X >= 59 * 60);
            walk("DOWN", p => p.Y >= 46 * 60);
            // No button is held while the loose rock kills the player and the respawn plays out.
            game.waitFor(() => game.dungeon.player.isDying);
            game.waitFor(() => game.dungeon.player.isAlive);
            game.step(() =>
            {
                // the camera comes back with the player
                Assert.Equal(new Point(59, 39), game.dungeon.player.position_current);
                // After the respawn the camera sits exactly on the player, not merely within view.
                Assert.Equal(game.dungeon.player.position_current_vect, Camera.camera);
            });
            walk("UP", p => p.Y <= 32 * 60);
            // Column 130 lies far east of the start, so this last walk crosses the rooms along row
            // 32.
            walk("RIGHT", p => p.X >= 130 * 60);
            game.run();
        }
    }
}
