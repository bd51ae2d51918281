/*
 * Plays layered background music, sound effects and dialogue through the XACT audio engine as a
 * game component. Each song is a streamed cue that exposes variables named in track_names.
 * variable_values keeps one 0–1 level per track per song and pushes it to the cue. A room table
 * maps floor and room to a song and track. changeRoom and changeSong only pick the next cue and
 * switch cur_state, and the per-frame Update ramps the levels through updateMusic until the state
 * settles on PLAYING or STOPPED. Initialize must run before any playback, since it fills the
 * static banks and categories.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using DorlaLin;

namespace DralaTra
{
    // this is a song holder
    internal struct songData
    {
        /// <summary>
        /// song indexes both song_cue_names and the rows of variable_values, and track indexes a
        /// row of variable_values and track_names.
        /// </summary>
        public byte track;
        public byte song;
        public byte bump_up_track; // track you get to when bumping up intensity
        
        /// <summary>
        /// Arguments come as (song, track), the reverse of the field order, so songData(1, 2) means
        /// cue "L2", track 2.
        /// </summary>
        public songData(byte song, byte track)
        {
            this.track = track;
            this.song = song;
            this.bump_up_track = 0;
        }

        /// <summary>
        /// Equality covers song and track only; bump_up_track takes no part.
        /// </summary>
        public bool compare(songData to)
        {
            return this.track == to.track && this.song == to.song;
        }
    }

    /// <summary>
    /// This is a game component that implements IUpdateable.
    /// </summary>
    public class MusicPlayer : Microsoft.Xna.Framework.GameComponent
    {
        /// <summary>
        /// Packet size given to the music and dialogue wave banks, and the length of
        /// sounds_in_play.
        /// </summary>
        const int max_sounds = 32;

        /// <summary>
        /// Completion flag shared by the fade states. Each of those states resets it to true before
        /// scanning, so its value does not matter between frames.
        /// </summary>
        bool done = true;

        //SFX for the game
        private WaveBank music;
        private WaveBank sounds;
        private WaveBank dialog;

        /// <summary>
        /// Static so the static pause, resume and stop helpers can reach the audio. These fields
        /// stay null until Initialize runs, and dispose nulls sound_bank again.
        /// </summary>
        private static SoundBank sound_bank;
        private static SoundBank stream_bank;

        private AudioEngine engine;

        static AudioCategory cat_music;
        static AudioCategory cat_sound;
        static AudioCategory cat_dialog;

        private Cue[] sounds_in_play;

        /// <summary>
        /// PLAYING and CHANGING_TRACK ramp levels within one cue. CHANGING_SONG crossfades from
        /// previous_song to current_song. STOPPING fades both cues to silence and then moves to
        /// STOPPED.
        /// </summary>
        public enum MUSIC_STATE 
        {
            STOPPED,
            STOPPING,
            PLAYING,
            CHANGING_SONG,
            CHANGING_TRACK,
            PAUSED
        }

        #region Intensity Editing

        /// <summary>
        /// The position in this array is songData.song and also the row of variable_values, so both
        /// must keep the same order and the same length of ten.
        /// </summary>
        private string[] song_cue_names = 
        {
            "L1", 
            "L2",
            "L3",
            "Boss",
            "PreBoss",
            "Shop",
            "L7",
            "SelnetorThemeEnd",
            "Mood",
            "Menu",
        };

        /// <summary>
        /// Cue variable names are chosen by track index, so no song row in variable_values may have
        /// more than these four entries. The longest row, song 6 ("L7"), uses all four.
        /// </summary>
        private string[] track_names = {
            "Track 1", 
            "Track 2",
            "Track 3",
            "Track 4",
        };

        #endregion

        // the state this manager is in
        public MUSIC_STATE cur_state;
        
        //2d array for the songs
        private songData[][] song_data;

        /// <summary>
        /// Indexed [floor][room] and filled by setupRooms.
        /// </summary>
        private int cur_room, cur_floor;
        private int prv_room, prv_floor;

        private int floor_count;

        // variables for song transistions
        private songData current;
        /// <summary>
        /// The pair that updateMusic fades between: previous is the song being left and current is
        /// the target.
        /// </summary>
        private songData previous;

        // related cue for that song
        private Cue current_song; 
        /// <summary>
        /// The cue being faded out after a song change. current_song is the cue being faded in.
        /// </summary>
        private Cue previous_song;
        
        //the value of the variable for that track
        private float[][] variable_values = 
        {
            new float[] {0.0f},
            new float[] {0.0f, 0.0f, 0.0f},
            new float[] {0.0f, 0.0f},
            new float[] {0.0f},
            new float[] {0.0f},
            new float[] {0.0f},
            new float[] {0.0f, 0.0f, 0.0f, 0.0f},
            new float[] {0.0f},
            new float[] {0.0f, 0.0f, 0.0f},
            new float[] {0.0f},
            
        };

        /// <summary>
        /// setupRooms runs here, before Initialize, so the room table and the starting PLAYING
        /// state exist as soon as the component is built. floor_count must be at least 3, because
        /// three floors are filled.
        /// </summary>
        public MusicPlayer(int floor_count, Game game)
            : base(game)
        {
            this.floor_count = floor_count;
            this.setupRooms();
        }

        public override void Initialize()
        {
            // The paths are relative to the working directory.
            this.engine = new AudioEngine("Content\\audio\\SELNETOR FINAL_x.xgs");

            MusicPlayer.stream_bank = new SoundBank(engine, "Content\\audio\\Stream Bank_x.xsb");
            MusicPlayer.sound_bank = new SoundBank(this.engine, "Content\\audio\\Sound Bank_x.xsb");

            // Giving an offset and a packet size opens the music and dialogue banks as streaming
            // wave banks. The effects bank below is loaded in memory.
            this.music = new WaveBank(engine, "Content\\audio\\Music Bank_x.xwb", 0, MusicPlayer.max_sounds);
            this.dialog = new WaveBank(engine, "Content\\audio\\Dialogue Bank_x.xwb", 0, MusicPlayer.max_sounds);
            this.sounds = new WaveBank(engine, "Content\\audio\\Wave Bank_x.xwb");

            // Categories let the static helpers pause, resume or stop every cue of one kind at
            // once.
            MusicPlayer.cat_music = this.engine.GetCategory("Music");
            MusicPlayer.cat_dialog = this.engine.GetCategory("Dialogue");
            MusicPlayer.cat_sound = this.engine.GetCategory("Default");

            this.sounds_in_play = new Cue[max_sounds];

            base.Initialize();
        }

        /// <summary>
        /// Looks up the room's songData and starts a transition. From STOPPED or PLAYING, a
        /// different song fetches and plays a fresh cue and enters CHANGING_SONG. A different track
        /// of the same song enters CHANGING_TRACK, and the same song and track change nothing.
        /// Example: going from floor 0 room 3 (1,0) to room 4 (1,2) keeps the "L2" cue, and
        /// updateMusic fades track 0 down and track 2 up.
        /// </summary>
        public void changeRoom(int floor, int room)
        {
            switch (this.cur_state)
            {
                case MUSIC_STATE.STOPPED:
                case MUSIC_STATE.PLAYING:
                    this.previous = this.current;
                    this.current = this.song_data[floor][room];

                    // A null current_song covers the first call and the state after killMusic or a
                    // finished STOPPING, so a cue is fetched in those cases even when the song
                    // index matches.
                    if (this.current_song == null || this.previous.song != this.current.song)
                    {
                        this.previous_song = this.current_song;
                        this.current_song = MusicPlayer.stream_bank.GetCue(this.song_cue_names[this.current.song]);
                        this.current_song.Play();
                        this.cur_state = MUSIC_STATE.CHANGING_SONG;
                    }
                    else if (this.previous.track != this.current.track)
                    {
                        this.cur_state = MUSIC_STATE.CHANGING_TRACK;
                    }

                    break;

                // A transition still in progress is cut short here. The previous song's levels are
                // zeroed and its cue is stopped immediately and disposed. The current song's
                // levels are zeroed, and the new cue starts with the state set straight to
                // PLAYING.
                case MUSIC_STATE.STOPPING:
                case MUSIC_STATE.CHANGING_SONG:
                case MUSIC_STATE.CHANGING_TRACK:

                    // The loop bound comes from the song's own row, so track_names is indexed no
                    // further than that song's track count.
                    for (int i = 0; i < this.variable_values[this.previous.song].Length; i++)
                    {
                        this.variable_values[this.previous.song][i] = 0.0f;
                        if (this.previous_song != null && this.previous_song.IsPlaying)
                        {
                            this.previous_song.SetVariable(track_names[i], this.variable_values[this.previous.song][i]);
                        }
                    }

                    if (this.previous_song != null)
                    {
                        if (!this.previous_song.IsDisposed)
                        {
                            if (this.previous_song.IsPlaying)
                            {
                                // An immediate stop skips any authored release, unlike the
                                // AsAuthored stops elsewhere, so the interrupted cue goes silent
                                // at once.
                                this.previous_song.Stop(AudioStopOptions.Immediate);
                            }

                            this.previous_song.Dispose();
                            this.previous_song = null;
                        }
                    }

                    for (int i = 0; i < this.variable_values[this.current.song].Length; i++)
                    {
                        this.variable_values[this.current.song][i] = 0.0f;
                        if (this.current_song != null && this.current_song.IsPlaying)
                        {
                            this.current_song.SetVariable(track_names[i], this.variable_values[this.current.song][i]);
                        }
                    }

                    // The old current cue becomes previous_song with its levels already at zero.
                    // In PLAYING, updateMusic only keeps lowering those levels and does not stop
                    // that cue.
                    this.previous_song = this.current_song;
                    this.previous = this.current;
                    this.current = this.song_data[floor][room];

                    // A new cue is fetched even when the target song equals the old one, since
                    // this branch does no song comparison.
                    this.current_song = MusicPlayer.stream_bank.GetCue(this.song_cue_names[this.current.song]);
                    this.current_song.Play();
                    this.cur_state = MUSIC_STATE.PLAYING;

                    break;
            }
        }

        /// <summary>
        /// Works like changeRoom, but the target is a cue name and track instead of a room.
        /// Example: changeSong("Menu", 0) selects song 9, track 0, while changeSong("L2", 3) throws
        /// because "L2" has tracks 0 to 2 only. An unknown name also throws.
        /// </summary>
        public void changeSong(string song_name, int track_number)
        {
            bool found = false;
            songData new_song = default(songData);

            // Linear search; found ends the loop at the first match.
            for (int i = 0; i < this.song_cue_names.Length && !found; i++)
            {
                if (this.song_cue_names[i] == song_name)
                {
                    found = true;
                    // The byte cast runs before the range check. A negative track_number wraps
                    // here, but the check below tests the original int and still throws.
                    new_song = new songData( (byte)i ,(byte)track_number);
                }
            }

            if (!found)
            {
                throw new Exception("There is no Song by the name of:" + song_name);
            }

            if (this.variable_values[new_song.song].Length <= track_number || track_number < 0)
            {
                throw new Exception("This song does not contain the track number:" + track_number);
            }

            switch (this.cur_state)
            {
                case MUSIC_STATE.STOPPED:
                case MUSIC_STATE.PLAYING:
                    this.previous = this.current;
                    this.current = new_song;

                    if (this.current_song == null || this.previous.song != this.current.song)
                    {
                        this.previous_song = this.current_song;
                        this.current_song = MusicPlayer.stream_bank.GetCue(this.song_cue_names[this.current.song]);
                        this.current_song.Play();
                        this.cur_state = MUSIC_STATE.CHANGING_SONG;
                    }
                    else if (this.previous.track != this.current.track)
                    {
                        this.cur_state = MUSIC_STATE.CHANGING_TRACK;
                    }

                    break;

                // Unlike in changeRoom, the interrupted path ends in CHANGING_SONG. updateMusic
                // then still fades previous_song and stops it once the new track reaches full
                // level.
                case MUSIC_STATE.STOPPING:
                case MUSIC_STATE.CHANGING_SONG:
                case MUSIC_STATE.CHANGING_TRACK:

                    for (int i = 0; i < this.variable_values[this.previous.song].Length; i++)
                    {
                        this.variable_values[this.previous.song][i] = 0.0f;
                        if (this.previous_song != null && this.previous_song.IsPlaying)
                        {
                            this.previous_song.SetVariable(track_names[i], this.variable_values[this.previous.song][i]);
                        }
                    }

                    if (this.previous_song != null)
                    {
                        if (!this.previous_song.IsDisposed)
                        {
                            if (this.previous_song.IsPlaying)
                            {
                                this.previous_song.Stop(AudioStopOptions.Immediate);
                            }

                            this.previous_song.Dispose();
                            this.previous_song = null;
                        }
                    }

                    for (int i = 0; i < this.variable_values[this.current.song].Length; i++)
                    {
                        this.variable_values[this.current.song][i] = 0.0f;
                        if (this.current_song != null && this.current_song.IsPlaying)
                        {
                            this.current_song.SetVariable(track_names[i], this.variable_values[this.current.song][i]);
                        }
                    }

                    this.previous_song = this.current_song;
                    this.previous = this.current;
                    this.current = new_song;

                    this.current_song = MusicPlayer.stream_bank.GetCue(this.song_cue_names[this.current.song]);
                    this.current_song.Play();
                    this.cur_state = MUSIC_STATE.CHANGING_SONG;

                    break;
            }
        }

        /// <summary>
        /// Only asks for a fade; the cues stop when updateMusic finishes STOPPING. A call while
        /// already STOPPED leaves the state alone, so no fade restarts.
        /// </summary>
        public void stopMusic()
        {
            if (this.cur_state != MUSIC_STATE.STOPPED)
            {
                this.cur_state = MUSIC_STATE.STOPPING;
            }
        }

        /// <summary>
        /// Static and acting on the "Music" category, so Initialize must have run. cur_state is
        /// unchanged, so updateMusic keeps ramping the stored levels while the music is paused.
        /// </summary>
        public static void pauseMusic()
        {
            MusicPlayer.cat_music.Pause();
        }

        public static void resumeMusic()
        {
            MusicPlayer.cat_music.Resume();
        }
      
        /// <summary>
        /// Stops the music without a fade. The state goes straight to STOPPED, both cues stop as
        /// authored and are dropped, and every song's levels go back to zero. The next changeRoom
        /// or changeSong therefore fetches a new cue.
        /// </summary>
        public void killMusic()
        {
            this.cur_state = MUSIC_STATE.STOPPED;

            if (this.current_song != null && this.current_song.IsPlaying)
            {
                this.current_song.Stop(AudioStopOptions.AsAuthored);
            }

            if (this.previous_song != null && this.previous_song.IsPlaying)
            {
                this.previous_song.Stop(AudioStopOptions.AsAuthored);
            }

            this.current_song = null;
            this.previous_song = null;

            for (int i = 0; i < this.variable_values.Length; i++)
            {
                for (int j = 0; j < this.variable_values[i].Length; j++)
                {
                    this.variable_values[i][j] = 0.0f;
                }
            }
        }

        public static void pauseSounds()
        {
            MusicPlayer.cat_sound.Pause();
        }

        public static void resumeSounds()
        {
            MusicPlayer.cat_sound.Resume();
        }

        public static void stopSounds()
        {
            MusicPlayer.cat_sound.Stop(AudioStopOptions.AsAuthored);
        }

        /// <summary>
        /// Returns an unplayed cue from the effects bank. If the bank throws, for example on an
        /// unknown name, it logs to the console and returns null, so callers must check for null.
        /// </summary>
        public Cue getSound(string sound_name)
        {
            Cue sound = null;

            try
            {
                sound = MusicPlayer.sound_bank.GetCue(sound_name);
                return sound;
            }

            catch(Exception e)
            {
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// Plays only when the source lies within distance of the listener position, with the
        /// boundary counted as inside. Example: source (3,4), player (0,0) and distance 5 give 25
        /// &lt;= 25, so it plays. Distance 4.9 gives 24.01 and stays silent. Both positions must
        /// use the same units.
        /// </summary>
        public void playSound(string sound_name, ref Vector2 position, float distance, Vector2 player_pos)
        {
            try
            {
                if (this.InKillZoneCircle(ref position, distance, ref player_pos))
                {
                    MusicPlayer.sound_bank.PlayCue(sound_name);
                }
            }

            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// PlayCue hands back no cue, so the sound can be stopped only through its category. Errors
        /// are logged, not thrown.
        /// </summary>
        public void playSound(string sound_name)
        {
            try
            {
                MusicPlayer.sound_bank.PlayCue(sound_name);
            }

            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Dialogue plays from the stream bank, the same bank that holds the song cues.
        /// </summary>
        public void playDialog(string sound_name)
        {
            try
            {
                MusicPlayer.stream_bank.PlayCue(sound_name);
            }

            catch(Exception e)
            {
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Comparing squared distances avoids a square root.
        /// </summary>
        protected bool InKillZoneCircle(ref Vector2 unit_position, float kill_spot_radius, ref Vector2 player_position)
        {
            float dist;
            Vector2.DistanceSquared(ref unit_position, ref player_position, out dist);

            return dist <= kill_spot_radius * kill_spot_radius;
        }

        /// <summary>
        /// The dialogue counterpart of getSound, reading from the stream bank. It also returns null
        /// after logging a failure.
        /// </summary>
        public Cue getDialog(string dialog_name)
        {
            Cue sound = null;

            try
            {
                sound = MusicPlayer.stream_bank.GetCue(dialog_name);
                return sound;
            }

            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
            }

            return null;
        }

        public static void stopDialog()
        {
            MusicPlayer.cat_dialog.Stop(AudioStopOptions.AsAuthored);
        }

        public static void pauseDialog()
        {
            MusicPlayer.cat_dialog.Pause();
        }

        public static void resumeDialog()
        {
            MusicPlayer.cat_dialog.Resume();
        }

        /// <summary>
        /// Stops both music cues and drops them, together with the room table and the static
        /// effects bank. Afterwards changeRoom from STOPPED or PLAYING throws on the null table,
        /// while playSound and getSound only log the resulting exception. stream_bank is kept.
        /// </summary>
        public void dispose()
        {
            this.song_data = null;
            MusicPlayer.sound_bank = null;

            if (this.current_song != null)
            {
                if (this.current_song.IsPlaying)
                {
                    this.current_song.Stop(AudioStopOptions.AsAuthored);
                }

                this.current_song = null;
            }

            if (this.previous_song != null)
            {
                if (this.previous_song.IsPlaying)
                {
                    this.previous_song.Stop(AudioStopOptions.AsAuthored);
                }

                this.previous_song = null;
            }
        }

        public void changeIntensitiy(int amount)
        {
            return;
        }

        #region Intensity Editing

        /// <summary>
        /// Builds three floors of 256 rooms each. A room not listed keeps default(songData), which
        /// is song 0 ("L1"), track 0, and a room index of 256 or more throws. cur_state starts as
        /// PLAYING with no cue, so the first change takes the new-song path.
        /// </summary>
        private void setupRooms()
        {
            this.song_data = new songData[floor_count][];
            this.song_data[0] = new songData[256];
            this.song_data[1] = new songData[256];
            this.song_data[2] = new songData[256];

            this.cur_state = MUSIC_STATE.PLAYING;

            #region Floor 1

            // 0 - 5
            this.song_data[0][0] = new songData(0, 0);
            this.song_data[0][1] = new songData(0, 0);
            this.song_data[0][2] = new songData(0, 0);
            this.song_data[0][3] = new songData(1, 0);
            this.song_data[0][4] = new songData(1, 2);
            this.song_data[0][5] = new songData(1, 1);

            // 6 - 11
            this.song_data[0][6] = new songData(1, 1);
            this.song_data[0][7] = new songData(1, 0);
            this.song_data[0][8] = new songData(1, 0);

            this.song_data[0][9] = new songData(1, 0);
            this.song_data[0][10] = new songData(1, 1);
            this.song_data[0][11] = new songData(1, 0);

            // 12 - 17
            this.song_data[0][12] = new songData(2, 0);
            this.song_data[0][13] = new songData(2, 0);
            this.song_data[0][14] = new songData(2, 1);
            this.song_data[0][15] = new songData(2, 0);
            this.song_data[0][16] = new songData(2, 0);
            this.song_data[0][17] = new songData(1, 1);

            // 18 - 23
            this.song_data[0][18] = new songData(1, 2);
            this.song_data[0][19] = new songData(1, 0);
            this.song_data[0][20] = new songData(2, 1);
            this.song_data[0][21] = new songData(2, 1);
            this.song_data[0][22] = new songData(2, 0);
            this.song_data[0][23] = new songData(1, 2);

            // 24 - 30
            this.song_data[0][24] = new songData(2, 1);
            this.song_data[0][25] = new songData(1, 1);
            this.song_data[0][26] = new songData(1, 1);
            this.song_data[0][27] = new songData(1, 1);
            this.song_data[0][28] = new songData(2, 0);
            this.song_data[0][29] = new songData(1, 1);
            this.song_data[0][30] = new songData(2, 0);

            // 31 - 34
            this.song_data[0][31] = new songData(2, 1);
            this.song_data[0][32] = new songData(2, 1);
            this.song_data[0][33] = new songData(2, 1);
            this.song_data[0][34] = new songData(2, 1);

            #endregion

            #region Floor 2

            this.song_data[1][0] = new songData(1, 0);
            this.song_data[1][1] = new songData(1, 0);
            this.song_data[1][2] = new songData(1, 0);
            this.song_data[1][3] = new songData(1, 0);
            // Floor 2 room 4 switches to song 5, the "Shop" cue.
            this.song_data[1][4] = new songData(5, 0);
            this.song_data[1][5] = new songData(1, 2);
            this.song_data[1][6] = new songData(1, 2);
            this.song_data[1][7] = new songData(1, 2);
            this.song_data[1][8] = new songData(1, 0);
            this.song_data[1][9] = new songData(1, 2);
            this.song_data[1][10] = new songData(1, 0);
            this.song_data[1][11] = new songData(1, 1);
            this.song_data[1][12] = new songData(1, 2);
            this.song_data[1][13] = new songData(1, 2);
            this.song_data[1][14] = new songData(1, 0);
            this.song_data[1][15] = new songData(1, 0);
            this.song_data[1][16] = new songData(1, 1);
            this.song_data[1][17] = new songData(1, 0);
            this.song_data[1][18] = new songData(1, 0);
            this.song_data[1][19] = new songData(1, 1);
            this.song_data[1][20] = new songData(1, 0);
            this.song_data[1][21] = new songData(1, 2);
            this.song_data[1][22] = new songData(1, 0);
            this.song_data[1][23] = new songData(1, 2);
            this.song_data[1][24] = new songData(1, 0);
            this.song_data[1][25] = new songData(2, 0);
            this.song_data[1][26] = new songData(1, 0);
            this.song_data[1][27] = new songData(2, 0);
            this.song_data[1][28] = new songData(2, 1);
            this.song_data[1][29] = new songData(1, 0);
            this.song_data[1][30] = new songData(1, 0);
            this.song_data[1][31] = new songData(1, 2);
            this.song_data[1][32] = new songData(1, 1);

            #endregion

            #region Floor 3

            this.song_data[2][0] = new songData(1, 2);
            this.song_data[2][1] = new songData(1, 2);
            this.song_data[2][2] = new songData(2, 0);
            this.song_data[2][3] = new songData(2, 1);
            this.song_data[2][4] = new songData(2, 0);
            this.song_data[2][5] = new songData(1, 0);
            // Song 4 is the "PreBoss" cue, used on this floor at rooms 6 and 14 to 16.
            this.song_data[2][6] = new songData(4, 0);
            this.song_data[2][7] = new songData(2, 1);
            this.song_data[2][8] = new songData(2, 0);
            this.song_data[2][9] = new songData(2, 1);
            this.song_data[2][10] = new songData(1, 1);
            this.song_data[2][11] = new songData(1, 1);
            this.song_data[2][12] = new songData(1, 1);
            this.song_data[2][13] = new songData(1, 2);
            this.song_data[2][14] = new songData(4, 0);
            this.song_data[2][15] = new songData(4, 0);
            this.song_data[2][16] = new songData(4, 0);
            this.song_data[2][17] = new songData(1, 2);
            this.song_data[2][18] = new songData(1, 2);
            this.song_data[2][19] = new songData(1, 2);
            this.song_data[2][20] = new songData(1, 2);
            this.song_data[2][21] = new songData(1, 2);

            #endregion
        }
        #endregion

        #region update stuff
        /// <summary>
        /// Ramps move by the frame's elapsed seconds. engine.Update has to be called every frame
        /// for XACT to apply the new variables and cue states.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            this.updateMusic((float)gameTime.ElapsedGameTime.TotalSeconds);
            this.updateSound((float)gameTime.ElapsedGameTime.TotalSeconds);

            this.engine.Update();

            base.Update(gameTime);
        }


        /// <summary>
        /// Every ramp moves a level by game_time and clamps it to [0,1], so a full fade takes one
        /// second. At 60 frames per second each step is about 0.0167, and a level reaches 1 after
        /// 60 frames. Stored levels keep ramping even when a cue is not playing, but SetVariable
        /// only reaches a playing cue.
        /// </summary>
        public void updateMusic(float game_time)
        {
            switch (this.cur_state)
            {
                case MUSIC_STATE.PLAYING:

                    // The selected track rises toward 1 and every other track of the song falls
                    // toward 0, so a change of current.track eases in even without CHANGING_TRACK.
                    for (byte i = 0; i < this.variable_values[current.song].Length; i++)
                    {
                        if (this.current.track == i)
                        {
                            this.variable_values[current.song][i] = MathHelper.Clamp(this.variable_values[current.song][i] + game_time, 0.0f, 1.0f);

                            if (this.current_song != null)
                            {
                                if (this.current_song.IsPlaying)
                                {
                                    this.current_song.SetVariable(track_names[i], this.variable_values[current.song][i]);
                                }
                            }
                        }

                        else
                        {
                            this.variable_values[current.song][i] = MathHelper.Clamp(this.variable_values[current.song][i] - game_time, 0.0f, 1.0f);

                            if (this.current_song != null)
                            {
                                if (this.current_song.IsPlaying)
                                {
                                    this.current_song.SetVariable(track_names[i], this.variable_values[current.song][i]);
                                }
                            }
                        }
                    }

                    // A previous cue that is still playing is faded down here but never stopped in
                    // this state.
                    if (this.previous_song != null && this.previous_song.IsPlaying)
                    {
                        for (int i = 0; i < this.variable_values[previous.song].Length; i++)
                        {
                            this.variable_values[previous.song][i] = MathHelper.Clamp(this.variable_values[previous.song][i] - game_time, 0.0f, 1.0f);
                            this.previous_song.SetVariable(track_names[i], this.variable_values[previous.song][i]);
                        }
                    }
                    
                    break;
                    
                // Fades every track of the previous song down but raises only the selected track
                // of the new song, leaving its other tracks as they are. The state ends once the
                // previous song is all zero and the selected track is at 1.
                case MUSIC_STATE.CHANGING_SONG:
                    done = true;

                    if (this.previous_song != null)
                    {
                        for (byte i = 0; i < this.variable_values[previous.song].Length; i++)
                        {
                            this.variable_values[previous.song][i] = MathHelper.Clamp(this.variable_values[previous.song][i] - game_time, 0.0f, 1.0f);
                            if (this.variable_values[previous.song][i] != 0.0f)
                            {
                                done = false;
                            }

                            if (this.previous_song != null && this.previous_song.IsPlaying)
                            {
                                this.previous_song.SetVariable(track_names[i], this.variable_values[previous.song][i]);
                            }
                        }
                    }

                    this.variable_values[current.song][current.track] = MathHelper.Clamp(this.variable_values[current.song][current.track] + game_time, 0.0f, 1.0f);

                    // Exact float comparison works because Clamp returns exactly 1.0f or 0.0f once
                    // a ramp overshoots.
                    if (this.variable_values[current.song][current.track] != 1.0f)
                    {
                        done = false;
                    }

                    if (this.current_song != null)
                    {
                        if (this.current_song.IsPlaying)
                        {
                            this.current_song.SetVariable(track_names[current.track], this.variable_values[current.song][current.track]);
                        }
                    }
                    
                    if (done)
                    {
                        if (this.previous_song != null && this.previous_song.IsPlaying)
                        {
                            // The old cue is stopped as authored only after it has faded to
                            // silence, so any release it has is not heard over the music.
                            this.previous_song.Stop(AudioStopOptions.AsAuthored);
                        }
                       
                        this.cur_state = MUSIC_STATE.PLAYING;
                    }

                    break;
                    
                // Uses the same ramp as PLAYING, plus a completion test: the state returns to
                // PLAYING once the selected track is at 1 and all others are at 0.
                case MUSIC_STATE.CHANGING_TRACK:
                    done = true;

                    for (int i = 0; i < this.variable_values[current.song].Length; i++)
                    {
                        if (this.current.track == i)
                        {
                            this.variable_values[current.song][i] = MathHelper.Clamp(this.variable_values[current.song][i] + game_time, 0.0f, 1.0f);

                            if (this.variable_values[current.song][i] != 1.0f)
                            {
                                done = false;
                            }

                            if (this.current_song != null && this.current_song.IsPlaying)
                            {
                                this.current_song.SetVariable(track_names[i], this.variable_values[current.song][i]);
                            }
                        }

                        else
                        {
                            this.variable_values[current.song][i] = MathHelper.Clamp(this.variable_values[current.song][i] - game_time, 0.0f, 1.0f);

                            if (this.variable_values[current.song][i] != 0.0f)
                            {
                                done = false;
                            }

                            if (this.current_song != null && this.current_song.IsPlaying)
                            {
                                this.current_song.SetVariable(track_names[i], this.variable_values[current.song][i]);
                            }
                        }
                    }

                    if (done)
                    {
                        this.cur_state = MUSIC_STATE.PLAYING;
                    }
                    break;

                // Fades all tracks of both cues. A cue that is null or not playing is skipped and
                // does not hold done false, so with nothing playing the state reaches STOPPED on
                // the first update.
                case (MUSIC_STATE.STOPPING):

                    done = true;

                    if (this.current_song != null)
                    {
                        if (this.current_song.IsPlaying)
                        {
                            for (int i = 0; i < this.variable_values[current.song].Length; i++)
                            {
                                this.variable_values[current.song][i] = MathHelper.Clamp(this.variable_values[current.song][i] - game_time, 0.0f, 1.0f);

                                if (this.variable_values[current.song][i] != 0.0f)
                                {
                                    done = false;
                                }

                                this.current_song.SetVariable(track_names[i], this.variable_values[current.song][i]);
                            }
                        }
                    }

                    if (this.previous_song != null)
                    {
                        if (this.previous_song.IsPlaying)
                        {
                            for (int i = 0; i < this.variable_values[previous.song].Length; i++)
                            {
                                this.variable_values[previous.song][i] = MathHelper.Clamp(this.variable_values[previous.song][i] - game_time, 0.0f, 1.0f);

                                if (this.variable_values[previous.song][i] != 0.0f)
                                {
                                    done = false;
                                }

                                this.previous_song.SetVariable(track_names[i], this.variable_values[previous.song][i]);
                            }
                        }
                    }

                    if (done)
                    {
                        if (this.previous_song != null && this.previous_song.IsPlaying)
                        {
                            // Both cues are already at zero, so an immediate stop is silent.
                            // Dropping them makes the next change fetch a fresh cue.
                            this.previous_song.Stop(AudioStopOptions.Immediate);
                        }

                        if (this.current_song != null && this.current_song.IsPlaying)
                        {
                            this.current_song.Stop(AudioStopOptions.Immediate);
                        }

                        this.current_song = null;
                        this.previous_song = null;

                        this.cur_state = MUSIC_STATE.STOPPED;
                    }
                    break;
            }
        }

        public void updateSound(float game_time)
        {
            return;
        }

        #endregion
    }
}
