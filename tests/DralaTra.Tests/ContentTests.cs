/*
 * Checks the game's content through its own loaders, running inside DungeonGame, where each queued
 * step or wait runs in a frame of its own once run() starts. The first test points the save folder
 * at a fresh temp directory and swaps the static save device and storage flag, then restores all
 * three in finally. It loads a new game from player.txt and checks the room counts of the three
 * floors and the starting player. The other tests play a song, a sound and a voice, and time a
 * dialogue's subtitles with a fixed 0.1 s step.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using EasyStorage;
using DralaTra.Events;
using Xunit;

namespace DralaTra.Tests
{
    /// <summary>
    /// The game's content read through the game's own loaders.
    /// </summary>
    public class ContentTests
    {
        [Fact]
        public void aNewGameStartsFromPlayerTxtOnTheGamesThreeFloors()
        {
            // The folder is new and unique, so slot 0 holds no save and SaveFile must report
            // new_game.
            string save_folder = Path.Combine(Path.GetTempPath(), "dralatra-tests-" + Guid.NewGuid().ToString("N"));
            // The environment variable and both statics are kept here to be restored in finally,
            // so later tests see them as before.
            string old_save_folder = Environment.GetEnvironmentVariable("DRALATRA_SAVE_DIR");
            IAsyncSaveDevice old_device = Game1.save_device;
            bool old_selected_storage = MainMenu.selected_storage;
            DungeonGame game = new DungeonGame();
            SaveFile save = null;
            Environment.SetEnvironmentVariable("DRALATRA_SAVE_DIR", save_folder);
            try
            {
                // the main menu's slot 0 after the start screen picked the (empty) save folder
                SharedSaveDevice device = new SharedSaveDevice();
                device.PromptForDevice();
                Game1.save_device = device;
                MainMenu.selected_storage = true;
                // This body runs inside a game frame after run() starts, so any assert failing in
                // it escapes through run().
                game.step(() =>
                {
                    save = new SaveFile(0, null, game.Content, game);
                    Assert.True(save.new_game);
                    game.loadDungeon(save.GetSaveData, null, save.dungeon);
                    int[] rooms = new int[3];
                    for (int f = 0; f < 3; f++)
                        rooms[f] = Array.FindAll(save.dungeon.floors[f].rooms, r => r != null && r.room_data != Color.White).Length;
                    Assert.Equal(new int[] { 35, 33, 22 }, rooms);
                });
                // Ten dungeon frames pass before the player is checked, so the checks see the
                // dungeon after it has updated.
                game.wait(10);
                game.step(() =>
                {
                    // player.txt: 10 lives, no gold, floor 0 at (42, 32), in room 0
                    Assert.Equal(10, save.dungeon.player.lives_left);
                    Assert.Equal(0, save.dungeon.player.Gold);
                    Assert.Equal(0, save.dungeon.current_floor);
                    Assert.Equal(new Point(42, 32), save.dungeon.player.position_current);
                    Assert.Equal(0, save.dungeon.getCurrentFloor().cur_room);
                    // An update result of 0 shows that the dungeon is still running and has not
                    // asked to leave the game.
                    Assert.Equal(0, game.update_result);
                });
                // run() plays the queued steps in order and exits once the queue is empty.
                game.run();
            }
            finally
            {
                Environment.SetEnvironmentVariable("DRALATRA_SAVE_DIR", old_save_folder);
                Game1.save_device = old_device;
                MainMenu.selected_storage = old_selected_storage;
            }

            // no cell of the floors failed to load (Floor.loadFloor prints those it cannot read)
            Assert.Equal("", game.load_log.ToString());
        }

        [Fact]
        public void theMusicPlayerPlaysASongASoundAndAVoice()
        {
            DungeonGame game = new DungeonGame();
            Cue sound = null, voice = null;
            bool sound_playing = false, voice_playing = false;
            MusicPlayer.MUSIC_STATE song_state = MusicPlayer.MUSIC_STATE.STOPPED;
            game.step(() =>
            {
                Game1.music_player.changeSong("L1", 0);
                // The state is taken right after changeSong, while it is still CHANGING_SONG,
                // before the fade-in ends.
                song_state = Game1.music_player.cur_state;
                sound = Game1.music_player.getSound("Save");
                sound.Play();
                sound_playing = sound.IsPlaying;
                voice = Game1.music_player.getDialog("D10");
                voice.Play();
                voice_playing = voice.IsPlaying;
            });
            // the song fades its track in over a second, then plays on
            game.waitFor(() => Game1.music_player.cur_state == MusicPlayer.MUSIC_STATE.PLAYING);
            // killMusic runs only once PLAYING has been reached, and the asserts run after the
            // game exits.
            game.step(() => Game1.music_player.killMusic());
            game.run();

            Assert.Equal(MusicPlayer.MUSIC_STATE.CHANGING_SONG, song_state);
            Assert.True(sound_playing);
            Assert.True(voice_playing);
        }

        [Fact]
        public void aDialogueFileGivesItsSubtitlesTheirTimes()
        {
            // D10: "0~R~..." and "2.5~S~...&..." shown for 2.5 s after the last one starts
            Dialogue dialogue = new Dialogue("D10", null, false);
            // Each update advances the dialogue by 0.1 s of elapsed time.
            GameTime tenth = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.1));
            double stopped_at = 0;
            try
            {
                dialogue.startDialogue();
                Assert.True(dialogue.isRunning);
                // At most 60 updates give 6 s. Stopping on the 50th update gives stopped_at 5.0,
                // that is 2.5 s plus 2.5 s.
                for (int i = 1; i <= 60 && stopped_at == 0; i++)
                {
                    dialogue.update(tenth);
                    if (dialogue.isStoped)
                        stopped_at = i / 10.0;
                }
            }
            finally
            {
                // stopSubTitle is in finally so that it runs even when an update or assert throws.
                HUD.stopSubTitle();
            }

            Assert.Equal(new bool[] { true, false }, dialogue.show_selnetor);
            Assert.InRange(stopped_at, 4.95, 5.15);
            // An update after the dialogue has stopped still returns true.
            Assert.True(dialogue.update(tenth));
        }
    }
}
