/*
 * Runs one play session: the player, the array of floors with the index of the current one, the
 * event handler, the particle engine and the HUD map. Each frame the caller runs update then
 * endUpdate, and beginDraw then endDraw; update dispatches on gameState and returns a code for the
 * game, and the floor's own update reports stairs, deaths and holes back to it. For a new game
 * setupNotes must have run before baseLoadDungeon, which builds the floors from textures and a
 * save text; dispose lets go of them so a load can happen again. The grid rule methods answer the
 * player's and board pieces' move and sight questions on the current floor, and getBackupFullSave
 * writes the same lines baseLoadDungeon reads.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DorlaLin.Graphics;
using DorlaLin.SceneManager;
using DorlaLin.ControlManager;
using DralaTra.BoardPieces;
using DralaTra.Pickups;
using DralaTra.Events;

namespace DralaTra
{
    /// <summary>
    /// The play session: the player, the floors, the per frame update, the drawing, the notes and the saving of the dungeon
    /// </summary>
    public class Dungeon
    {
        #region Constants
        //Seconds the fade of a stair change takes, half to black and half back
        private const double stairs_time = 1;
        //Room index of the white (outside) part of the room layer
        private const int outside_room = 255;
        //Where a note's text goes on the paper
        private static Rectangle note_text_box = new Rectangle(100, 500, 1000, 250);

        /// <summary>
        /// The pause overlay texts, drawn by endDraw centred 60 pixels above and below the middle
        /// of the screen.
        /// </summary>
        private const string pause_txt = "Paused";
        private const string pause_options_txt = "A Resume     B Main Menu";
        #endregion

        #region Variables
        /// <summary>
        /// Handed to EventHandlerGame, Map and ParticleEngine each time a dungeon is loaded.
        /// </summary>
        private ContentManager content;
        /// <summary>
        /// Gives endDraw its GraphicsDevice.
        /// </summary>
        private Game game;

        public Player player;
        public Floor[] floors;
        /// <summary>
        /// Index into floors of the floor being played; getCurrentFloor reads it.
        /// </summary>
        public int current_floor;
        /// <summary>
        /// Chooses what update does each frame.
        /// </summary>
        public DUNGEON_STATE gameState;
        /// <summary>
        /// The last state that was not PAUSED, kept by endUpdate; updatePause goes back to it.
        /// </summary>
        private DUNGEON_STATE resume_state;
        /// <summary>
        /// Set once a pause has paused music, sounds and dialog, so they are paused only once per
        /// pause.
        /// </summary>
        private bool sounds_paused;
        /// <summary>
        /// Set by gameFinished; from then on update returns 1 at once.
        /// </summary>
        private bool game_finished;
        /// <summary>
        /// The floor a stair change goes to, current_floor plus or minus one, set when the floor
        /// reports stairs.
        /// </summary>
        private int next_floor;

        /// <summary>
        /// Made anew by each baseLoadDungeon and dropped by dispose.
        /// </summary>
        public EventHandlerGame event_handler;
        public ParticleEngine particle_engine;
        public Map hud_map;
        //energy of each room, floor * 255 + room
        public float[] light_values;

        #region Notes
        /// <summary>
        /// Built by setupNotes and searched by the findNote overloads.
        /// </summary>
        private List<BaseNote> notes;
        /// <summary>
        /// The note on screen, or null; endDraw draws it over the map.
        /// </summary>
        private BaseNote current_note;
        /// <summary>
        /// The state to return to when the shown note is closed.
        /// </summary>
        private DUNGEON_STATE note_state;
        public bool[] notes_unlocked;
        /// <summary>
        /// Set when the player closes a Note; only baseLoadDungeon clears it here.
        /// </summary>
        public bool note_player_pressed_A;
        #endregion

        #region Full Map
        /// <summary>
        /// While true the world is frozen and endDraw shows the map of map_floor.
        /// </summary>
        private bool show_map;
        /// <summary>
        /// The floor the map shows, kept between 0 and the last floor by updateMap.
        /// </summary>
        private int map_floor;
        #endregion

        #region Tablet Doors
        /// <summary>
        /// The doors in the order getTabletDoor made them; that order indexes doors_unlocked and
        /// the saved door line.
        /// </summary>
        private List<TabletDoor> tablet_doors;
        /// <summary>
        /// Unlocked flags read from the save, matched to doors by the order they are made in.
        /// </summary>
        private bool[] doors_unlocked;
        /// <summary>
        /// The floor baseLoadDungeon is loading; getTabletDoor stamps it on new doors, since
        /// current_floor is not the floor being built.
        /// </summary>
        private int loading_floor;
        #endregion

        #region Drawing
        /// <summary>
        /// The draw layers, refilled by beginDraw each frame and drawn by endDraw in a fixed order,
        /// so a sprite's layer decides what it covers.
        /// </summary>
        public List<DrawData> layer_floor;
        public List<DrawData> layer_fe_debrie;
        public List<DrawData> layer_unit;
        public List<DrawData> layer_deaths;
        public List<DrawData> layer_gas;
        public List<DrawData> layer_explosion;
        public List<DrawData> layer_torch;
        public List<DrawData> layer_spot_top;
        public List<DrawFont> layer_floor_font;
        /// <summary>
        /// Active pickups of the current room, drawn just above the floor layer.
        /// </summary>
        private List<DrawData> layer_pickup;

        /// <summary>
        /// Made on the first endDraw at screen size; torch sprites and particle light are added
        /// into it, then it multiplies the scene.
        /// </summary>
        private RenderTarget2D light_target;
        //multiplies the scene by the light drawn into light_target
        private BlendState blend_light = new BlendState()
        {
            ColorSourceBlend = Blend.Zero,
            ColorDestinationBlend = Blend.SourceColor,
            AlphaSourceBlend = Blend.Zero,
            AlphaDestinationBlend = Blend.One
        };
        #endregion
        #endregion

        #region Initialize Methods
        /// <summary>
        /// Made for every save slot at the main menu, the floors are only loaded by baseLoadDungeon
        /// </summary>
        public Dungeon(ContentManager content, Game game)
        {
            this.content = content;
            this.game = game;
            // A placeholder player with no controller; baseLoadDungeon replaces it.
            player = new Player(Point.Zero, this);
            // Made once and cleared on each load or dispose, so the door list survives as the same
            // object.
            tablet_doors = new List<TabletDoor>();

            layer_floor = new List<DrawData>();
            layer_fe_debrie = new List<DrawData>();
            layer_unit = new List<DrawData>();
            layer_deaths = new List<DrawData>();
            layer_gas = new List<DrawData>();
            layer_explosion = new List<DrawData>();
            layer_torch = new List<DrawData>();
            layer_spot_top = new List<DrawData>();
            layer_floor_font = new List<DrawFont>();
            layer_pickup = new List<DrawData>();
        }

        /// <summary>
        /// Builds the notes the pickups, doors and chests find
        /// </summary>
        public void setupNotes()
        {
            // All notes share this font and note_text_box for their text.
            SpriteFont font = SpriteHolder.hud_paper_font;
            // Each call rebuilds the note list, but notes_unlocked is only resized, not read.
            notes = new List<BaseNote>();

            //item tutorials, found by (Point.Zero, item type - 100), the chests find them by header
            notes.Add(new Note(Point.Zero, Pickup.type_torch - 100, SpriteHolder.note_trc_tut, "Torch", "Torch note.", note_text_box, font, CATEGORY.ITEM, 1));
            // Item tutorials are keyed by (Point.Zero, item type - 100); the last argument is the
            // note index into notes_unlocked.
            notes.Add(new Note(Point.Zero, Pickup.type_mana - 100, SpriteHolder.note_man_tut, "Mana", "Mana note.", note_text_box, font, CATEGORY.ITEM, 2));
            notes.Add(new Note(Point.Zero, Pickup.type_chest - 100, null, "Chest", "Chest note.", note_text_box, font, CATEGORY.ITEM, 3));
            notes.Add(new Note(Point.Zero, Pickup.type_dynomite - 100, SpriteHolder.note_dyn_tut, "Dynamite", "Dynamite note.", note_text_box, font, CATEGORY.ITEM, 5));
            notes.Add(new Note(Point.Zero, Pickup.type_extra_life - 100, null, "Extra Life", "Extra life note.", note_text_box, font, CATEGORY.ITEM, 6));
            // The coin note takes its index, 9, from NOTE_OBJ.COIN_GOLD_0.
            notes.Add(new Note(Point.Zero, Pickup.type_coin - 100, null, "Coins", "Coin note.", note_text_box, font, CATEGORY.ITEM, (int)NOTE_OBJ.COIN_GOLD_0));
            notes.Add(new Note(Point.Zero, Pickup.type_hit_fairy - 100, null, "Fairy", "Fairy note.", note_text_box, font, CATEGORY.ITEM, 10));

            //notes found by (note id, 0) on floor -1
            notes.Add(new Note(new Point(7, 0), -1, SpriteHolder.note_gas_tut, "Torn Gasmask", "Gas mask note.", note_text_box, font, CATEGORY.ITEM, 7));
            notes.Add(new Note(new Point(8, 0), -1, null, "Rubber Boots", "Rubber boots note.", note_text_box, font, CATEGORY.ITEM, 8));
            // The rare coin note uses PICKUP_RARE_1, 16, the highest index, which sets the size of
            // notes_unlocked.
            notes.Add(new Note(new Point((int)BASE_NOTE_ID_VALUES.PICKUP_RARE_1, 0), -1, null, "Rare Coin", "Rare coin note.", note_text_box, font, CATEGORY.STORY, (int)BASE_NOTE_ID_VALUES.PICKUP_RARE_1));

            //story notes lying in the dungeon, found by their position and floor
            notes.Add(new Note(new Point(39, 5), 0, null, "Old Note", "Story note.", note_text_box, font, CATEGORY.STORY, 0));
            // Story notes in the dungeon are keyed by their cell and floor 0.
            notes.Add(new Note(new Point(38, 29), 0, null, "Torn Note", "Story note.", note_text_box, font, CATEGORY.STORY, 4));

            //door notes, found by (Point.Zero, -50 + key needed)
            string[] shard_names = new string[] { "Top Shard", "Left Shard", "Right Shard", "Center Shard" };
            // (int)key indexes the four shard_names and note_shard_tuts, so TOP through CENTER
            // must be 0 to 3; the door notes get indices 11 to 14.
            for (TABLET_PIECE key = TABLET_PIECE.TOP; key <= TABLET_PIECE.CENTER; key++)
            {
                notes.Add(new Note(Point.Zero, -50 + (int)key, SpriteHolder.note_shard_tuts[(int)key], shard_names[(int)key], "Door note.", note_text_box, font, CATEGORY.STORY, 11 + (int)key));
            }

            // Seventeen flags, indices 0 to 16, so every index above, SHOP_NOTE's 15 included,
            // fits.
            notes_unlocked = new bool[(int)BASE_NOTE_ID_VALUES.PICKUP_RARE_1 + 1];
        }

        /// <summary>
        /// Loads the floors and the saved state. Without a saved state (a new game: only the player line of Content/player.txt) the dungeon starts fresh
        /// </summary>
        public void baseLoadDungeon(Texture2D[] ground, Texture2D[] trap, Texture2D[] oil, Texture2D[] ge, Texture2D[] item, Texture2D[] monster, Texture2D[] gas, Texture2D[] room, Texture2D[] conditions, string save_data, bool intial)
        {
            string[] lines = save_data.Split('\n');
            // A full save has six lines plus one per floor, nine with three floors; a new game's
            // single player line is not a save.
            bool saved = lines.Length > 8;

            // Resets the session state, since the same Dungeon can be loaded again after dispose.
            gameState = DUNGEON_STATE.NORMAL;
            resume_state = DUNGEON_STATE.NORMAL;
            game_finished = false;
            show_map = false;
            current_note = null;
            note_player_pressed_A = false;

            player = new Player(Point.Zero, ControlManagerXbox.getMainController, this);
            player.loadPlayer(lines[0], intial);
            current_floor = player.current_floor;

            // 255 slots per floor, one per room index, all starting at full energy.
            light_values = new float[ground.Length * 255];
            for (int i = 0; i < light_values.Length; i++)
            {
                light_values[i] = 1f;
            }

            // Cleared before the floors load, so getTabletDoor makes the doors again in load order
            // and matches them to doors_unlocked.
            tablet_doors.Clear();
            // An empty array on a new game, so getTabletDoor leaves every new door as the
            // constructor made it.
            doors_unlocked = saved ? loadFlags(lines[3]) : new bool[0];
            if (saved)
            {
                notes_unlocked = loadFlags(lines[2]);
            }
            else
            {
                // A new game needs notes_unlocked already sized by setupNotes; this keeps its
                // length and clears every flag.
                notes_unlocked = new bool[notes_unlocked.Length];
            }

            event_handler = new EventHandlerGame(this, content);
            // A new game feeds the fresh handler its own saved text, so both cases load the same
            // way.
            event_handler.loadEvents(saved ? lines[1] : event_handler.saveEvents());

            // The gold pillar count starts again before any floor is loaded.
            GoldPillar.total_index = 0;
            floors = new Floor[ground.Length];
            for (int i = 0; i < floors.Length; i++)
            {
                floors[i] = new Floor(this);
                // On a new game every floor still has its rare coin and no blue switch is down.
                floors[i].has_rare_coin = !saved || loadFlags(lines[4])[i];
                floors[i].switch_blue_down = saved && loadFlags(lines[5])[i];
            }
            for (int i = 0; i < floors.Length; i++)
            {
                // Set before loadFloor so the doors the floor asks for are stamped with this
                // floor.
                loading_floor = i;
                floors[i].loadFloor(i, ground[i], trap[i], oil[i], ge[i], item[i], monster[i], gas[i], room[i], conditions[i]);
                if (saved)
                {
                    // The seen flags are stored only for rooms that exist, in room order 0 to 254,
                    // as getBackupFullSave writes them, so k steps only on non-null rooms.
                    bool[] seen = loadFlags(lines[6 + i]);
                    int k = 0;
                    for (int r = 0; r < outside_room; r++)
                    {
                        if (floors[i].rooms[r] != null)
                        {
                            floors[i].rooms[r].seen_room = seen[k++];
                        }
                    }
                }
            }

            // The HUD map and particles are made after the floors, which they need.
            hud_map = new Map(this, content);
            particle_engine = new ParticleEngine(content);

            // No camera controls are set, so the camera has none until a room or event sets them.
            Camera.CameraControls = null;
            Camera.changeFloor(player.position_current, getCurrentFloor());
            getCurrentFloor().current_room.seen_room = true;
            // Saved so respawnPlayer can restore the floor's blue switch to how it was at load.
            player.reload_switch_dir = getCurrentFloor().switch_blue_down;
            Game1.music_player.changeRoom(current_floor, getCurrentFloor().cur_room);
        }

        /// <summary>
        /// Lets go of the floors and what was made with them, baseLoadDungeon can be called again afterwards
        /// </summary>
        public void dispose()
        {
            // Each floor lets go of its own content; the fields are nulled so the next load starts
            // clean.
            if (floors != null)
                foreach (Floor f in floors)
                    f.dispose();
            floors = null;
            if (hud_map != null)
                hud_map.dispose();
            hud_map = null;
            if (particle_engine != null)
                particle_engine.dispose();
            particle_engine = null;
            event_handler = null;
            tablet_doors.Clear();
            current_note = null;
            // Static state would otherwise carry over into the next load.
            GoldPillar.total_index = 0;
            ItemCheckPoint.current_check_point = null;
        }
        #endregion

        #region Flow Control
        /// <summary>
        /// Updates the dungeon by its state
        /// </summary>
        /// <returns>0 go on, 1 the game was won, 2 game over, 3 leave the dungeon</returns>
        public int update(GameTime game_time)
        {
            // Once finished, nothing else updates and every call returns 1.
            if (game_finished)
                return 1;

            switch (gameState)
            {
                // The pause menu returns its own code: 0 to stay, 3 to leave the dungeon.
                case DUNGEON_STATE.PAUSED:
                    return updatePause();
                // A note freezes the world; only the note and the player's closing of it update.
                case DUNGEON_STATE.NOTE:
                    updateNote(game_time);
                    break;
                // In a cinematic the floor runs its cinematic update instead of the normal one.
                case DUNGEON_STATE.CENIMATIC:
                    getCurrentFloor().updateCen(game_time, player);
                    event_handler.update(game_time);
                    break;
                // A stair change only runs its fade; the floor is not updated.
                case DUNGEON_STATE.CHANGING_FLOOR:
                    updateChangingFloor(game_time);
                    break;
                // NORMAL and CHANGING_ROOM come here.
                default:
                    // An open map freezes the floor and the events.
                    if (show_map)
                    {
                        updateMap();
                        break;
                    }
                    // The floor reports 0 nothing, 1 or -1 stairs, 2 the end of a death and 3 a
                    // fall down a hole.
                    int result = getCurrentFloor().update(game_time, player);
                    switch (result)
                    {
                        case 1:
                        // next_floor is the current one plus the result: stairs found on floor 1
                        // with -1 lead to floor 0.
                        case -1: //stairs, the floor has set the reload position below them
                            next_floor = current_floor + result;
                            player.on_stairs = true;
                            player.on_stairs_timer = 0;
                            player.Moving = false;
                            // The floor itself is swapped halfway through the fade by
                            // updateChangingFloor.
                            gameState = DUNGEON_STATE.CHANGING_FLOOR;
                            break;
                        // With no lives left the game is over; otherwise the player respawns in
                        // the current room.
                        case 2: //the death is over
                            if (player.lives_left <= 0)
                                return 2;
                            respawnPlayer();
                            break;
                        // A hole changes the floor at once, without a fade, and lands the player
                        // below.
                        case 3: //fell down a hole to the floor below
                            changeFloor(current_floor + 1);
                            player.durringHole();
                            break;
                    }
                    // gameState is public and can be set to CHANGING_ROOM during the floor's
                    // update; changeRoom completes the room switch in the same frame.
                    if (gameState == DUNGEON_STATE.CHANGING_ROOM)
                        changeRoom();
                    event_handler.update(game_time);
                    break;
            }
            return 0;
        }

        /// <summary>
        /// The work done after every update: particles, sprites and HUD, camera and time
        /// </summary>
        public void endUpdate(GameTime game_time)
        {
            // While paused this keeps the state to resume to.
            if (gameState != DUNGEON_STATE.PAUSED)
                resume_state = gameState;
            // Pause, notes and the open map also stop particles, sprite animation, the camera and
            // the play time.
            if (gameState == DUNGEON_STATE.PAUSED || gameState == DUNGEON_STATE.NOTE || show_map)
                return;

            particle_engine.update(game_time);
            SpriteHolder.update(game_time);
            //the player's camera glides to a room he enters, then follows him in it
            if (Camera.CameraControls == Player.camera_controls)
                Camera.updateCameraPosition(player, game_time);
            Camera.updateCamera(this, game_time);
            // Play time counts only frames that get this far.
            player.time_played += game_time.ElapsedGameTime.TotalSeconds;
        }

        private int updatePause()
        {
            Controller controller = player.controller;
            // The first paused frame pauses music, sounds and dialog; later frames skip it.
            if (!sounds_paused)
            {
                MusicPlayer.pauseMusic();
                MusicPlayer.pauseSounds();
                MusicPlayer.pauseDialog();
                sounds_paused = true;
            }
            // Start or A resumes the state kept in resume_state; the sounds come back first.
            if (controller.Start == BUTTONSTATE.PRESSED || controller.A == BUTTONSTATE.PRESSED)
            {
                resumeSounds();
                gameState = resume_state;
            }
            else if (controller.B == BUTTONSTATE.PRESSED)
            {
                // B leaves the dungeon; the sounds are resumed before the menu takes over.
                resumeSounds();
                return 3;
            }
            return 0;
        }

        private void resumeSounds()
        {
            MusicPlayer.resumeMusic();
            MusicPlayer.resumeSounds();
            MusicPlayer.resumeDialog();
            sounds_paused = false;
        }

        /// <summary>
        /// Other kinds of BaseNote update but are only closed through setNote.
        /// </summary>
        private void updateNote(GameTime game_time)
        {
            current_note.update(game_time);
            // Only a Note is closed here, when the player's updateNote reports it done.
            if (current_note is Note && player.updateNote(game_time))
            {
                note_player_pressed_A = true;
                // Closing through setNote restores the state the note interrupted.
                setNote = null;
            }
        }

        private void updateMap()
        {
            Controller controller = player.controller;
            // Y or B close the map; up and down step through the floors, clamped to the first and
            // last.
            if (controller.Y == BUTTONSTATE.PRESSED || controller.B == BUTTONSTATE.PRESSED)
                show_map = false;
            else if (controller.DpadUp == BUTTONSTATE.PRESSED || controller.StickLeftUp == BUTTONSTATE.PRESSED)
                map_floor = Math.Max(map_floor - 1, 0);
            else if (controller.DpadDown == BUTTONSTATE.PRESSED || controller.StickLeftDown == BUTTONSTATE.PRESSED)
                map_floor = Math.Min(map_floor + 1, floors.Length - 1);
        }

        /// <summary>
        /// Over stairs_time the screen fades to black and back, and the player is moved at the
        /// midpoint.
        /// </summary>
        private void updateChangingFloor(GameTime game_time)
        {
            player.on_stairs_timer += game_time.ElapsedGameTime.TotalSeconds;
            // After changeFloor current_floor equals next_floor, so the move happens only once, at
            // 0.5 s.
            if (next_floor != current_floor && player.on_stairs_timer >= stairs_time / 2)
            {
                player.position_current = player.reload_position;
                // Cells are 60 pixels wide, so cell (3, 4) is at (180, 240).
                player.position_current_vect = new Vector2(player.position_current.X * 60, player.position_current.Y * 60);
                changeFloor(next_floor);
            }
            // A triangle over time: 0 s gives 0, 0.25 s 127, 0.5 s full black 255 and 1 s 0 again.
            Player.camera_controls.camrea_darkness = (byte)MathHelper.Clamp((float)(1 - Math.Abs(player.on_stairs_timer * 2 / stairs_time - 1)) * 255, 0, 255);
            // At the end the darkness is zeroed outright, since the last frame may overshoot
            // stairs_time.
            if (player.on_stairs_timer >= stairs_time)
            {
                Player.camera_controls.camrea_darkness = 0;
                player.on_stairs = false;
                gameState = DUNGEON_STATE.NORMAL;
            }
        }

        /// <summary>
        /// The player's position must already be on the new floor, since the camera is placed on
        /// it.
        /// </summary>
        private void changeFloor(int floor_index)
        {
            // The room is left on the old floor before current_floor changes.
            Room last_room = getCurrentFloor().current_room;
            last_room.onLeaving();
            current_floor = floor_index;
            Floor floor = getCurrentFloor();
            Camera.changeFloor(player.position_current, floor);
            floor.current_room.seen_room = true;
            event_handler.floorChange(last_room, floor.current_room);
            Game1.music_player.changeRoom(current_floor, floor.cur_room);
        }

        /// <summary>
        /// floor.last_room is the index of the room just left, current_room the one entered.
        /// </summary>
        private void changeRoom()
        {
            Floor floor = getCurrentFloor();
            Room last_room = floor.rooms[floor.last_room];
            last_room.onLeaving();
            floor.current_room.onEnter();
            floor.current_room.seen_room = true;
            event_handler.roomChange(last_room, floor.current_room);
            Game1.music_player.changeRoom(current_floor, floor.cur_room);
            // Ends the CHANGING_ROOM state that brought update here.
            gameState = DUNGEON_STATE.NORMAL;
        }

        private void respawnPlayer()
        {
            // Only the current room is reset, not the floor.
            Floor floor = getCurrentFloor();
            player.resetPlayer();
            // The blue switch returns to how it was when the player's reload point was set.
            floor.switch_blue_down = player.reload_switch_dir;
            floor.current_room.resetRoom(false);
            event_handler.onPlayerDeath(false);
            Camera.changeFloor(player.position_current, floor);
            Game1.music_player.changeRoom(current_floor, floor.cur_room);
        }

        /// <summary>
        /// Y opens the full map of the floors
        /// </summary>
        public void playerPressedY()
        {
            show_map = true;
            // The map opens on the floor being played.
            map_floor = current_floor;
        }

        /// <summary>
        /// The end of the game was reached, update returns 1
        /// </summary>
        public void gameFinished()
        {
            game_finished = true;
        }
        #endregion

        #region Floors
        /// <summary>
        /// floors is null before baseLoadDungeon and after dispose, so this is only for a loaded
        /// dungeon.
        /// </summary>
        public Floor getCurrentFloor()
        {
            return floors[current_floor];
        }

        /// <summary>
        /// The theme of a floor, every floor of this dungeon is the gas dungeon
        /// </summary>
        public DUNGEON_TYPE floorType(int floor)
        {
            // The floor argument is not read.
            return DUNGEON_TYPE.GAS;
        }

        /// <summary>
        /// Finds the door of the floor being loaded, or makes it with its saved state
        /// </summary>
        public TabletDoor getTabletDoor(DUNGEON_TYPE dungeon_type, TABLET_PIECE key_needed, Point position)
        {
            // A door already made for this type, key, cell and floor is handed back, so repeated
            // requests share one door.
            foreach (TabletDoor door in tablet_doors)
            {
                if (door.dungeon_type == dungeon_type && door.key_needed == key_needed && door.position == position && door.floor == loading_floor)
                    return door;
            }
            TabletDoor new_door = new TabletDoor(position, loading_floor, key_needed, dungeon_type);
            // Doors get their saved flag by creation order; any beyond the saved count start as
            // the constructor left them.
            if (tablet_doors.Count < doors_unlocked.Length)
                new_door.unlocked = doors_unlocked[tablet_doors.Count];
            tablet_doors.Add(new_door);
            return new_door;
        }

        /// <summary>
        /// Places a stick of dynamite (type 0) or an ice blast (type 1) on the current floor
        /// </summary>
        public PlayerItem addDynomite(Vector2 world_position, int type)
        {
            // World pixels to the nearest cell: (130, 95) is 2.17 and 1.58, so cell (2, 2).
            Point grid = new Point((int)Math.Round(world_position.X / 60), (int)Math.Round(world_position.Y / 60));
            PlayerItem player_item;
            // Any other type makes an ice blast.
            if (type == PlayerItem.type_dynamite)
                player_item = new Dynomite(this, grid, current_floor, world_position);
            else
                player_item = new Player_Objects.IceBlast(this, grid, world_position, current_floor);
            getCurrentFloor().player_items.Add(player_item);
            return player_item;
        }
        #endregion

        #region Grid Rules
        /// <summary>
        /// True for cells beyond any edge of the floor's grid.
        /// </summary>
        private bool outsideFloor(Floor floor, Point cell)
        {
            return cell.X < 0 || cell.Y < 0 || cell.X >= floor.floor_width || cell.Y >= floor.floor_height;
        }

        /// <summary>
        /// A cell outside the floor counts as blocked; so do walls and switches acting as walls,
        /// and a gray switch pillar only while the current room is locked.
        /// </summary>
        private bool blocked(Floor floor, Point cell)
        {
            if (outsideFloor(floor, cell))
                return true;
            if (floor.walls[cell.X, cell.Y] || floor.switchActingAsWall(cell))
                return true;
            return floor.switch_pillars[cell.X, cell.Y] == SWITCH_SPOT.GRAY && floor.current_room.Locked;
        }

        /// <summary>
        /// True if the player may stand on the cell
        /// </summary>
        public bool movePlayer(Point cell)
        {
            // Passable board pieces let the player onto their cell; impassable ones do not.
            Floor floor = getCurrentFloor();
            if (blocked(floor, cell))
                return false;
            int id = floor.id_board_piece[cell.X, cell.Y];
            return id == Floor.NULL_ID || !floor.board_pieces[id].Impassable;
        }

        /// <summary>
        /// True if a critter may run onto the cell, no board piece may hold it
        /// </summary>
        public bool moveCritter(Point cell)
        {
            // Any board piece, passable or not, keeps a critter out.
            Floor floor = getCurrentFloor();
            return !blocked(floor, cell) && floor.id_board_piece[cell.X, cell.Y] == Floor.NULL_ID;
        }

        /// <summary>
        /// True if a gas ball may fly over the cell; it leaves its tower, whose cell is marked a wall
        /// </summary>
        public bool moveGasBall(Point cell)
        {
            Floor floor = getCurrentFloor();
            // Checked first so floor_look is never indexed off the grid.
            if (outsideFloor(floor, cell))
                return false;
            // && binds before ||: a blocked cell is still flown over when it is not a wall tile
            // and holds a board piece, as the tower's own cell does.
            return !blocked(floor, cell) || floor.floor_look[cell.X, cell.Y] != null && floor.floor_look[cell.X, cell.Y].type != FLOOR_LOOK.WALL && floor.id_board_piece[cell.X, cell.Y] != Floor.NULL_ID;
        }

        /// <summary>
        /// True if nothing can be seen through the cell
        /// </summary>
        public bool sight_blocked(int x, int y)
        {
            // Walls and other blocking cells hide what is behind them, and so does a board piece
            // with block_vision.
            Floor floor = getCurrentFloor();
            if (blocked(floor, new Point(x, y)))
                return true;
            int id = floor.id_board_piece[x, y];
            return id != Floor.NULL_ID && floor.board_pieces[id].block_vision;
        }

        /// <summary>
        /// Starts a one cell move of a board piece if the cell is free; BoardPiece.update moves it there
        /// </summary>
        public bool moveBoardPiece(BoardPiece board_piece, Point offset, bool flag)
        {
            Floor floor = getCurrentFloor();
            Point current = board_piece.position_current;
            Point next = new Point(current.X + offset.X, current.Y + offset.Y);
            // The target must be unblocked and hold no other piece.
            if (blocked(floor, next) || floor.id_board_piece[next.X, next.Y] != Floor.NULL_ID)
                return false;

            // The old cell is freed only if it still holds this piece's id, so another piece's
            // claim is never erased.
            if (floor.id_board_piece[current.X, current.Y] == board_piece.id)
                floor.id_board_piece[current.X, current.Y] = Floor.NULL_ID;
            // The new cell is claimed at once, so nothing else can enter it while the piece slides
            // there.
            floor.id_board_piece[next.X, next.Y] = board_piece.id;

            // position_lerp starts at 0 for the slide from position_prev to position_next.
            board_piece.position_prev = current;
            board_piece.position_next = next;
            board_piece.position_lerp = 0;
            board_piece.setMovingDirection(offset);
            return true;
        }
        #endregion

        #region Notes
        /// <summary>
        /// Shows a note and unlocks it, null closes the note shown
        /// </summary>
        public BaseNote setNote
        {
            set
            {
                if (value != null)
                {
                    // The state is kept only when no note is open, so swapping notes still returns
                    // to the state before the first.
                    if (gameState != DUNGEON_STATE.NOTE)
                        note_state = gameState;
                    current_note = value;
                    // Showing a note always unlocks it, whatever opened it.
                    notes_unlocked[value.note_index] = true;
                    gameState = DUNGEON_STATE.NOTE;
                }
                else if (current_note != null)
                {
                    // Clearing when nothing is shown changes nothing.
                    current_note = null;
                    gameState = note_state;
                }
            }
        }

        public BaseNote findNote(Point position, int floor)
        {
            foreach (BaseNote note in notes)
            {
                // The first note whose key matches wins.
                if (note.isThisNote(position, floor))
                {
                    //floor -1 notes belong to picked up items: finding one shows it
                    if (floor == -1)
                        setNote = note;
                    // Floor -1 notes belong to picked up items, so finding one also shows it.
                    return note;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up the item notes, which live on floor -1.
        /// </summary>
        public BaseNote findNote(Point position)
        {
            return findNote(position, -1);
        }

        /// <summary>
        /// Matched by exact topic name; null when no note has it.
        /// </summary>
        public BaseNote findNote(string topic)
        {
            foreach (BaseNote note in notes)
            {
                if (note.topic_name == topic)
                    return note;
            }
            return null;
        }
        #endregion

        #region Saving
        /// <summary>
        /// The live state as save text: 0 player, 1 events, 2 notes unlocked, 3 tablet doors unlocked,
        /// 4 rare coin left per floor, 5 blue switch down per floor, 6-8 rooms seen per floor
        /// </summary>
        public string getBackupFullSave()
        {
            // Doors in creation order, which is how baseLoadDungeon hands their flags back.
            bool[] doors = new bool[tablet_doors.Count];
            for (int i = 0; i < doors.Length; i++)
            {
                doors[i] = tablet_doors[i].unlocked;
            }
            bool[] rare_coins = new bool[floors.Length];
            bool[] blue_switches = new bool[floors.Length];
            for (int i = 0; i < floors.Length; i++)
            {
                rare_coins[i] = floors[i].has_rare_coin;
                blue_switches[i] = floors[i].switch_blue_down;
            }

            string save = player.savePlayer(true) + "\n";
            save += event_handler.saveEvents() + "\n";
            save += saveFlags(notes_unlocked) + "\n";
            save += saveFlags(doors) + "\n";
            save += saveFlags(rare_coins) + "\n";
            // No newline here; each floor's seen line brings its own, so the text has six lines
            // plus one per floor.
            save += saveFlags(blue_switches);
            for (int i = 0; i < floors.Length; i++)
            {
                List<bool> seen = new List<bool>();
                // Only rooms that exist are written, in the order the load reads them back.
                for (int r = 0; r < outside_room; r++)
                {
                    if (floors[i].rooms[r] != null)
                        seen.Add(floors[i].rooms[r].seen_room);
                }
                save += "\n" + saveFlags(seen);
            }
            return save;
        }

        private static string saveFlags(IEnumerable<bool> flags)
        {
            // bool prints True or False, space separated; an empty set gives an empty line.
            return string.Join(" ", flags);
        }

        private static bool[] loadFlags(string line)
        {
            // Empty entries are dropped, so an empty line gives an empty array; bool.Parse takes
            // the True and False written by saveFlags.
            return Array.ConvertAll(line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), bool.Parse);
        }
        #endregion

        #region Draw
        /// <summary>
        /// Collects what is to be drawn into the layers
        /// </summary>
        public void beginDraw(SpriteBatch sprite_batch, GameManager game_manager, GameTime game_time)
        {
            // Every layer starts empty each frame; endDraw draws only what is added here.
            layer_floor.Clear();
            layer_pickup.Clear();
            layer_fe_debrie.Clear();
            layer_unit.Clear();
            layer_deaths.Clear();
            layer_gas.Clear();
            layer_explosion.Clear();
            layer_torch.Clear();
            layer_spot_top.Clear();
            layer_floor_font.Clear();

            Floor floor = getCurrentFloor();
            // The floor cells near the camera go in first.
            collectFloor(floor);

            Room room = floor.current_room;
            // Each piece draws by its state; a state not listed here draws nothing.
            for (int i = 0; i < room.pieces_in_room.Count; i++)
            {
                switch (room.pieces_in_room[i].curState)
                {
                    case BP_STATE.ALIVE:
                        room.pieces_in_room[i].draw(layer_unit, game_time);
                        break;
                    case BP_STATE.DYING:
                        room.pieces_in_room[i].drawDying(layer_unit, game_time);
                        break;
                    case BP_STATE.DEAD:
                        room.pieces_in_room[i].drawDead(layer_unit, game_time);
                        break;
                    case BP_STATE.FROZEN:
                        room.pieces_in_room[i].drawFrozen(layer_unit, game_time);
                        break;
                }
            }
            for (int i = 0; i < room.items_in_room.Count; i++)
            {
                // Picked up or inactive items are not drawn.
                if (room.items_in_room[i].active)
                    room.items_in_room[i].draw(layer_pickup);
            }
            for (int i = 0; i < room.traps_in_room.Count; i++)
            {
                room.traps_in_room[i].draw(layer_floor, game_time);
            }
            // A player item's base goes with the units and its top with the explosions above them.
            for (int i = 0; i < floor.player_items.Count; i++)
            {
                floor.player_items[i].drawBase(layer_unit);
                floor.player_items[i].drawTop(layer_explosion);
            }

            player.draw(layer_unit, game_time);
            event_handler.draw(game_time);
        }

        /// <summary>
        /// Gathers the floor cells in view: tiles first, then what lies on them
        /// </summary>
        private void collectFloor(Floor floor)
        {
            // The cells in view: the camera centre plus or minus half the screen, in 60 pixel
            // cells, with three extra cells a side, clamped to the grid. With camera X 1000 and
            // screen centre X 640, x_min is 360 / 60 - 3 = 3.
            int x_min = Math.Max((int)((Camera.camera.X - ScreenManager.ScreenCenter.X) / 60) - 3, 0);
            int y_min = Math.Max((int)((Camera.camera.Y - ScreenManager.ScreenCenter.Y) / 60) - 3, 0);
            int x_max = Math.Min((int)((Camera.camera.X + ScreenManager.ScreenCenter.X) / 60) + 3, floor.floor_width - 1);
            int y_max = Math.Min((int)((Camera.camera.Y + ScreenManager.ScreenCenter.Y) / 60) + 3, floor.floor_height - 1);
            Point cell = new Point();

            // The tiles all go in first, so in layer_floor they lie under the oil and ground
            // effects added next.
            for (cell.Y = y_min; cell.Y <= y_max; cell.Y++)
            {
                for (cell.X = x_min; cell.X <= x_max; cell.X++)
                {
                    FloorLook look = floor.floor_look[cell.X, cell.Y];
                    if (look == null)
                        continue;
                    if (look.image1 != null)
                    {
                        look.image1.draw_position = Camera.DrawPosition(Point.Zero, cell, Point.Zero, 0);
                        layer_floor.Add(look.image1);
                    }
                    if (look.image2 != null)
                    {
                        look.image2.draw_position = Camera.DrawPosition(Point.Zero, cell, Point.Zero, 0);
                        layer_floor.Add(look.image2);
                    }
                }
            }

            // A second pass adds what lies on the tiles.
            for (cell.Y = y_min; cell.Y <= y_max; cell.Y++)
            {
                for (cell.X = x_min; cell.X <= x_max; cell.X++)
                {
                    Vector2 draw_position = Camera.DrawPosition(Point.Zero, cell, Point.Zero, 0);
                    if (floor.floor_oil_image[cell.X, cell.Y] != null)
                        floor.floor_oil_image[cell.X, cell.Y].draw(layer_floor);
                    // Ground effect 0 means none; a new DrawData is made each frame for the
                    // others.
                    if (floor.floor_ground_effect[cell.X, cell.Y] != 0)
                    {
                        DrawData ground_effect = new DrawData();
                        ground_effect.sprite = SpriteHolder.ground_effects[floor.floor_ground_effect[cell.X, cell.Y]];
                        ground_effect.draw_position = draw_position;
                        layer_floor.Add(ground_effect);
                    }
                    // Switch pillars go on the unit layer, sorted with the units.
                    if (floor.switch_pillars_draw[cell.X, cell.Y] != null)
                    {
                        floor.switch_pillars_draw[cell.X, cell.Y].draw_position = draw_position;
                        layer_unit.Add(floor.switch_pillars_draw[cell.X, cell.Y]);
                    }
                    if (floor.floor_gas_draw_data[cell.X, cell.Y] != null)
                    {
                        floor.floor_gas_draw_data[cell.X, cell.Y].draw_position = draw_position;
                        layer_gas.Add(floor.floor_gas_draw_data[cell.X, cell.Y]);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the layers, the light, the HUD and the note, map or pause overlays
        /// </summary>
        public void endDraw(SpriteBatch sprite_batch, GameTime game_time)
        {
            GraphicsDevice graphics = game.GraphicsDevice;
            // Made on first use, at the screen size of that moment.
            if (light_target == null)
                light_target = new RenderTarget2D(graphics, ScreenManager.ScreenWidth, ScreenManager.ScreenHeight);

            //the light goes first: setting a render target clears the one set before
            ScreenManager.setRenderTarget(light_target);
            // Black is no light; additive blending sums the torches and particle light.
            graphics.Clear(Color.Black);
            sprite_batch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            drawLayer(sprite_batch, layer_torch);
            particle_engine.drawLight(sprite_batch, game_time);
            sprite_batch.End();
            // Back to the screen, cleared before the scene is drawn.
            ScreenManager.setRenderTarget(null);
            graphics.Clear(Color.Black);

            sprite_batch.Begin();
            drawLayer(sprite_batch, layer_floor);
            drawLayer(sprite_batch, layer_pickup);
            drawLayer(sprite_batch, layer_fe_debrie);
            particle_engine.drawBelowUnit(sprite_batch, game_time);
            // Units are sorted in DrawData's own order before drawing.
            layer_unit.Sort();
            drawLayer(sprite_batch, layer_unit);
            drawLayer(sprite_batch, layer_deaths);
            drawLayer(sprite_batch, layer_gas);
            drawLayer(sprite_batch, layer_explosion);
            particle_engine.drawAbove(sprite_batch, game_time);
            sprite_batch.End();

            // blend_light gives screen colour times light colour and keeps the screen's alpha:
            // white light leaves the scene as is, black hides it.
            sprite_batch.Begin(SpriteSortMode.Deferred, blend_light);
            sprite_batch.Draw(light_target, Vector2.Zero, Color.White);
            sprite_batch.End();

            // Drawn after the light, so these are never darkened by it.
            sprite_batch.Begin();
            drawLayer(sprite_batch, layer_spot_top);
            foreach (DrawFont font in layer_floor_font)
            {
                font.draw(sprite_batch);
            }

            CameraControls controls = Camera.CameraControls;
            // Full screen washes of white and black by the camera controls' brightness and
            // darkness, 255 meaning opaque.
            sprite_batch.Draw(Game1.pixel, ScreenManager.Screen, Color.White * (controls.camera_brightness / 255f));
            sprite_batch.Draw(Game1.pixel, ScreenManager.Screen, Color.Black * (controls.camrea_darkness / 255f));

            HUD.draw(sprite_batch, game_time);

            // A note is drawn in place of the map when both are open.
            if (current_note != null)
            {
                Vector2 top_left = drawPaper(sprite_batch);
                current_note.draw(sprite_batch, top_left, SpriteHolder.hud_paper.texture_sheet.Width);
            }
            else if (show_map)
            {
                hud_map.drawMap(sprite_batch, drawPaper(sprite_batch), map_floor, game_time);
            }

            // The pause overlay goes over everything else.
            if (gameState == DUNGEON_STATE.PAUSED)
            {
                SpriteFont font = SpriteHolder.hud_font;
                Vector2 position = ScreenManager.ScreenCenter;
                sprite_batch.Draw(Game1.pixel, ScreenManager.Screen, new Color(0, 0, 0, 150));
                position.Y -= 60;
                sprite_batch.DrawString(font, pause_txt, position, Color.White, 0, font.MeasureString(pause_txt) / 2, 1, SpriteEffects.None, 0);
                position.Y += 120;
                sprite_batch.DrawString(font, pause_options_txt, position, Color.White, 0, font.MeasureString(pause_options_txt) / 2, 1, SpriteEffects.None, 0);
            }
            sprite_batch.End();
        }

        /// <summary>
        /// Each entry's sprite draws at the position stored with it.
        /// </summary>
        private static void drawLayer(SpriteBatch sprite_batch, List<DrawData> layer)
        {
            for (int i = 0; i < layer.Count; i++)
            {
                layer[i].sprite.draw(sprite_batch, layer[i].draw_position);
            }
        }

        /// <summary>
        /// Draws the paper of notes and of the map in the middle of the screen
        /// </summary>
        /// <returns>the top left corner of the paper</returns>
        private Vector2 drawPaper(SpriteBatch sprite_batch)
        {
            Sprite paper = SpriteHolder.hud_paper;
            paper.position = ScreenManager.ScreenCenter;
            paper.draw(sprite_batch);
            // The corner is found as the centre minus half the paper texture's size.
            return paper.position - new Vector2(paper.texture_sheet.Width, paper.texture_sheet.Height) / 2;
        }
        #endregion
    }

    /// <summary>
    /// Note ids (BaseNote.note_index) of the notes that are not built by setupNotes' item table
    /// </summary>
    public enum BASE_NOTE_ID_VALUES
    {
        /// <summary>
        /// SHOP_NOTE and PICKUP_RARE_1 lie beyond the item table's indices; 16 also sizes
        /// notes_unlocked.
        /// </summary>
        SHOP_NOTE = 15,
        PICKUP_RARE_1 = 16
    }

    public enum NOTE_OBJ
    {
        /// <summary>
        /// The note index of the coin note.
        /// </summary>
        COIN_GOLD_0 = 9
    }
}
