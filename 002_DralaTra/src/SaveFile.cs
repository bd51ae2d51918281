/*
 * Binds one numbered save slot to a storage file and a Dungeon. On construction it tries to load
 * the player line from the slot, falls back to bundled new-game data, and labels the slot as new
 * or loadable. The new-game dungeon text is cached in a static shared by all slots. saveDungeon
 * writes the dungeon's full backup text back to the slot, and last_save_data holds the most recent
 * text read or handed off for saving.
 */
using System;
using System.IO;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using EasyStorage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using DralaTra.BoardPieces;

namespace DralaTra
{
    public class SaveFile
    {
        private const string container_name = "Selnetor_Save_Data";
        private const string base_file_name = "save_file_";
        private const string no_profile_name = "no_gamertag_save";
        
        private const string new_game_player = "Content/player.txt";
        private const string new_game_dungeon = "Content/dungeon.txt";

        public string button_words = "";
        public Dungeon dungeon;
        private Gamer player;
        private int save_index;
        public bool new_game;

        private ContentManager content;

        /// <summary>
        /// Static cache of the new-game dungeon text, filled once by loadDungeon and shared by
        /// every slot.
        /// </summary>
        public static string dungeon_data = "";

        private string last_save_data = "";

        public Vector2 but_org;
        public string save_name;

        public string GetSaveData
        {
            get
            {
                // Returns a new string instance rather than the field itself.
                return string.Copy(last_save_data);
            }
        }

        public SaveFile(int index, Gamer profile, ContentManager content, Game game)
        {
            this.content = content;
            dungeon = new Dungeon(content, game);

            save_index = index;
            player = profile;
            if (player == null)
            {
                // For example, slot 1 with no profile becomes save_file_no_gamertag_save1, while a
                // signed-in profile uses its gamertag instead.
                save_name = base_file_name + no_profile_name + save_index;
            }
            else
            {
                save_name = base_file_name + player.Gamertag + save_index;
            }
            
            // Defaults to a new game, so without selected storage no load is attempted and the
            // slot shows as new.
            bool dload = true;
            
            if (MainMenu.selected_storage)
            {
                dload = loadPlayer();
            }

            if (dload)
            {
                new_game = true;
                button_words = "new game " + save_index;
            }
            else
            {
                new_game = false;
                button_words = "load game " + save_index;
                
            }
        }

        public void dispose()
        {
        }

        public void deletePlayer()
        {
            // Only an existing file is deleted, and only then does the slot flip back to new game.
            if (Game1.save_device.FileExists(container_name, save_name))
            {
                new_game = true;
                Game1.save_device.Delete(container_name, save_name);
            }
        }

        public bool loadPlayer()
        {
            // Stays true unless a stored file was found. Any exception is caught and ignored, so
            // the result reflects only whether FileExists had reported a file before the failure.
            bool new_save = true;
            try
            {
                
                if (Game1.save_device.FileExists(container_name, save_name))
                {

                    new_save = false;
                    Game1.save_device.Load(container_name, save_name,
                        stream =>
                        {
                            string load_data = "";
                            using (StreamReader sr = new StreamReader(stream))
                            {
                                while (!sr.EndOfStream)
                                {
                                    // Each line gets its newline back so the split below recovers
                                    // the separate lines.
                                    load_data += sr.ReadLine() + "\n";
                                }
                                sr.Close();
                            }
                            last_save_data = load_data;

                            // A fresh Player replaces any existing one, and only the first line is
                            // passed to its loader.
                            dungeon.player = new BoardPieces.Player(Point.Zero, dungeon);

                            string[] str = load_data.Split('\n');
                            dungeon.player.loadPlayer(str[0], true);

                        });
                }
                else
                {
                    // When no stored file exists, the same reading runs on the bundled new-game
                    // player text, and the method still returns true.
                    string path = string.Format(new_game_player);
                    using (Stream stream = TitleContainer.OpenStream(path))
                    {
                        string load_data = "";
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            while (!sr.EndOfStream)
                            {
                                load_data += sr.ReadLine() + "\n";
                            }
                            sr.Close();
                        }
                        last_save_data = load_data;

                        dungeon.player = new BoardPieces.Player(Point.Zero, dungeon);

                        string[] str = load_data.Split('\n');

                        dungeon.player.loadPlayer(str[0], true);
                        stream.Close();
                    }
                }

            }
           
            catch
            {
                
            }
            return new_save;
        }

        public void loadDungeon()
        {
            // Already cached by this or any other slot, so there is nothing to read.
            if (dungeon_data != "")
            {
                return;
            }
            try
            {
                string path = string.Format(new_game_dungeon);
                using (Stream stream = TitleContainer.OpenStream(path))
                {
                    string load_data = "";
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        while (!sr.EndOfStream)
                        {
                            load_data += sr.ReadLine() + "\n";
                        }
                    }
                    // Set only after a full read, so a failed read leaves it empty and the next
                    // call tries again.
                    dungeon_data = load_data;
                }
            }
            catch (Exception)
            {
                
            }
        }

        public bool saveDungeon()
        {
            string save_text = "";

            // Re-enables the shared device and blocks the calling thread for one second before
            // checking readiness.
            if (!Game1.sharedDevice.Enabled)
            {
                Game1.sharedDevice.Enabled = true;
                System.Threading.Thread.Sleep(1000);
            }

            try
            {
                if (Game1.save_device.IsReady)
                {
                    save_text = dungeon.getBackupFullSave();
                    // An empty backup text is not saved, and the method reports false.
                    if (save_text != "")
                    {
                        // Recorded before SaveAsync is called, so GetSaveData already returns this
                        // text.
                        last_save_data = string.Copy(save_text);
                        Game1.save_device.SaveAsync(container_name, save_name,
                        stream =>
                        {
                            // UTF-8 writer with a buffer size of 1,600,000. The whole text goes
                            // out as one WriteLine, so a line terminator is added after it.
                            TextWriter tw = new StreamWriter(stream, System.Text.Encoding.UTF8, 1600000);
                            tw.WriteLine(save_text);
                            tw.Close();
                        });
                        // True means non-empty text was handed to SaveAsync; the method does not
                        // check that the write finished.
                        return true;
                    }
                    return false;
                }
            }
            catch
            {
            }
            // Reached when the device is not ready or an exception was caught.
            return false;
        }
    }
}
