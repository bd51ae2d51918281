/*
 * Runs the game's main menu scene, which lists three save slots and, for an empty slot, a
 * follow-up list of difficulties. loadContent cuts every icon out of one sprite sheet, then
 * loadSaveFiles builds the three SaveFile objects and setupSaveSlots turns each saved player into
 * display strings. Each frame, update first checks the disconnect and sign-out flags, then sends
 * input either to selectDifficulty or to the slot handler, depending on select_difficulty. draw
 * reads the same flag, so input and rendering always agree on which list is showing.
 * current_file_index, current_diffculty_index, menu_saves and the pending delete-dialog state are
 * shared between the input handlers and draw.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using DorlaLin.SceneManager;
using DorlaLin.ControlManager;
using DorlaLin.Graphics;

using DralaTra.Pickups;
using DralaTra.BoardPieces;

namespace DralaTra
{
    /// <summary>
    /// Scene that owns the save-slot list and the difficulty picker, and hands control to MainGame
    /// once a slot is chosen.
    /// </summary>
    class MainMenu:Scene 
    {
        #region Variables



        SpriteBatch sprite_batch;

        static public bool selected_storage;

        public delegate void Del<T>(T item);

        Texture2D background;

        Sprite menu_paper;

        SpriteFont font;
        SpriteFont white_font;
        Color font_color;
        Vector2[] menu_pos;
        Vector2[] menu_org;

        Vector2 difficulty_positons;
        /// <summary>
        /// Indexed by casting GAME_DIFFICULTY to int, so the three enum values must map to 0, 1 and
        /// 2 for the three-element array.
        /// </summary>
        string[] diffuclty_names;

        private Color active;
        private Color in_active;

        /// <summary>
        /// Highlighted save slot, kept in 0..menu_saves.Length-1 by wrap-around in handleXbox, and
        /// used as the index into menu_saves when a slot is loaded or deleted.
        /// </summary>
        private int current_file_index;
        /// <summary>
        /// Highlighted difficulty row, kept in 0..2 and cast to GAME_DIFFICULTY when a new game
        /// starts.
        /// </summary>
        private int current_diffculty_index;

        private Rectangle screen;

        Controller main_controller;

        private Texture2D pixel;

        // letter buttons
        private Sprite but_a_sprite;
        private Sprite but_b_sprite;
        private Sprite but_x_sprite;
        private Sprite but_y_sprite;
        /// <summary>
        /// Button icon and label offsets are added to the screen center in draw, and each label
        /// sits 30 pixels to the right of its icon.
        /// </summary>
        Vector2 but_a_pos = new Vector2(-390,321);
        Vector2 but_b_pos = new Vector2(262,321);
        Vector2 but_x_pos = new Vector2(-90,321);
        Vector2 but_a_pos_txt = new Vector2(-360, 321);
        Vector2 but_b_pos_txt = new Vector2(292, 321);
        Vector2 but_x_pos_txt = new Vector2(-60, 321);
        string but_a_txt = "Select";
        string but_b_txt = "Back";
        string but_x_txt = "Delete";
        /// <summary>
        /// Offset from the screen center where either the trial notice or the signed-in gamertag is
        /// drawn.
        /// </summary>
        Vector2 gamertag_position = new Vector2(0, -330);

        /// <summary>
        /// One SaveFile per slot, rebuilt by loadSaveFiles; a slot whose new_game is true has no
        /// player data to show.
        /// </summary>
        SaveFile[] menu_saves;

        // saved games
        #region Save Slots

        Vector2[] slot_centers = new Vector2[3] { new Vector2(0, -190), new Vector2(0, 0), new Vector2(0, 190) };
        /// <summary>
        /// Subtracted from a slot center to get the anchor that all per-slot icon and text offsets
        /// are measured from.
        /// </summary>
        Vector2 slot_size = new Vector2(345, 60);

        /// <summary>
        /// Parallel per-slot display strings filled by setupSaveSlots; only slots that hold a save
        /// are written, and draw reads them only for those slots.
        /// </summary>
        string[] slot_lives = new string[3];
        string[] slot_coins = new string[3];
        string[] slot_level = new string[3];
        string[] slot_time = new string[3];
        string[] slot_pack = new string[3];
        string[] slot_horn = new string[3];
        string[] slot_case = new string[3];

        Sprite slot_holder;
        Sprite slot_hat_sprite;
        /// <summary>
        /// Offsets from the slot anchor: the first row is at y 30 and the second row at y 90, with
        /// each text placed 30 to 40 pixels right of its icon.
        /// </summary>
        Vector2 slot_hat_pos = new Vector2(30, 30);
        Vector2 slot_hat_txt_pos = new Vector2(60, 30);
        Sprite slot_coin_sprite;
        Vector2 slot_coin_pos = new Vector2(180, 30);
        Vector2 slot_coin_txt_pos = new Vector2(210, 30);
        Vector2 slot_level_txt_pos = new Vector2(680, 30);
        Vector2 slot_time_txt_pos = new Vector2(0, 90);
        Sprite slot_pack_sprite;
        Vector2 slot_pack_pos = new Vector2(300, 90);
        Vector2 slot_pack_txt_pos = new Vector2(340, 90);
        Sprite slot_horn_sprite;
        Vector2 slot_horn_pos = new Vector2(420, 90);
        Vector2 slot_horn_txt_pos = new Vector2(460, 90);
        Sprite slot_case_sprite;
        Vector2 slot_case_pos = new Vector2(540, 90);
        Vector2 slot_case_txt_pos = new Vector2(580, 90);
        
        // token
        Sprite slot_token_black_sprite;
        Sprite slot_token_sprite;
        Sprite slot_token_top_sprite;
        Sprite slot_token_left_sprite;
        Sprite slot_token_right_sprite;
        Sprite slot_token_center_sprite;

        /// <summary>
        /// All token layers share this position so they stack into one composite icon.
        /// </summary>
        Vector2 slot_token = new Vector2(660, 90);

        Color text_color = new Color(.5f, .5f, .5f, 1);
        /// <summary>
        /// Black at 60 percent alpha, used for the "New Game" text and the difficulty names.
        /// </summary>
        Color newgame_color = new Color(0,0,0,0.6f);

        #endregion 



        #endregion


        /// <summary>
        /// Dialog state for deleting a save: game_delete_requested is set when the Guide message
        /// box opens, and result is polled in handleXbox until the box completes.
        /// </summary>
        AsyncCallback delete_mes_box;
        IAsyncResult result;
        object stateobj;
        bool game_delete_requested = false;
        /// <summary>
        /// Set when loading the save files throws; update then leaves the scene on its next call.
        /// </summary>
        bool disconnected;

        public void delete_waste(int i)
        {

        }


        /// <summary>
        /// When true, update routes input to selectDifficulty and draw shows the difficulty list
        /// instead of the save slots.
        /// </summary>
        public bool select_difficulty;

        public MainMenu(Game game, ContentManager main) : base(game, main)
        {
            handle_loading_screen = false;
        }

        /// <summary>
        /// The main controller is fetched here because loadSaveFiles reads main_controller.Gamer on
        /// the controller path, and draw shows its gamertag.
        /// </summary>
        public override void intialize()
        {
            main_controller = ControlManagerXbox.getMainController;
            select_difficulty = false;
            base.intialize();
        }

        /// <summary>
        /// All setup runs inside one try, so a failure is only logged to the console and
        /// base.loadContent still runs.
        /// </summary>
        protected override void loadContent(ContentManager main, ContentManager scene)
        {
            try
            {
                this.sprite_batch = new SpriteBatch(game.GraphicsDevice);
                this.active = Color.White;
                this.in_active = Color.Gray;
                this.font = main.Load<SpriteFont>("menu/Selnetor FONT");
                this.white_font = this.font;
                this.background = main.Load<Texture2D>("menu/Menu_bg");

                // One sheet supplies every icon: a row of 60x60 cells starting at y 201 with x
                // stepping by 60, plus the slot frame in its top-left corner.
                Texture2D menu_icons = main.Load<Texture2D>("menu/menu icons");

                pixel = new Texture2D(game.GraphicsDevice, 1, 1);
                Color[] colors = new Color[1] { Color.White };
                pixel.SetData(colors);
                font_color = Color.White;

                Texture2D paper = main.Load<Texture2D>("menu/menu paper");
                menu_paper = new Sprite(paper, 1, 1f, new Rectangle[1] { paper.Bounds }, new Vector2[1] { new Vector2(600, 432) }, false, 0, 1.0f, 0, Color.White, "");
            
                // slot sprites
                Rectangle icon = new Rectangle();
                icon.Width = 60;
                icon.Height = 60;

                icon.X = 0;
                icon.Y = 201;
                slot_hat_sprite = new Sprite(menu_icons, 1, 1f, new Rectangle[1] { icon }, new Vector2[1] { new Vector2(30, 30) }, false, 0, 1.0f, 0, Color.White, "");
                slot_hat_sprite.position = slot_hat_pos;

                icon.X = 60;
                icon.Y = 201;
                slot_coin_sprite = new Sprite(menu_icons, 1, 1f, new Rectangle[1] { icon }, new Vector2[1] { new Vector2(30, 30) }, false, 0, 1.0f, 0, Color.White, "");
                slot_coin_sprite.position = slot_coin_pos;

                icon.X = 120;
                icon.Y = 201;
                slot_pack_sprite = new Sprite(menu_icons, 1, 1f, new Rectangle[1] { icon }, new Vector2[1] { new Vector2(30, 30) }, false, 0, 1.0f, 0, Color.White, "");
                slot_pack_sprite.position = slot_pack_pos;

                icon.X = 180;
                icon.Y = 201;
                slot_horn_sprite = new Sprite(menu_icons, 1, 1f, new Rectangle[1] { icon }, new Vector2[1] { new Vector2(30, 30) }, false, 0, 1.0f, 0, Color.White, "");
                slot_horn_sprite.position = slot_horn_pos;

                icon.X = 240;
                icon.Y = 201;
                slot_case_sprite = new Sprite(menu_icons, 1, 1f, new Rectangle[1] { icon }, new Vector2[1] { new Vector2(30, 30) }, false, 0, 1.0f, 0, Color.White, "");
                slot_case_sprite.position = slot_case_pos;

                //token
                icon.X = 300;
                icon.Y = 201;
                slot_token_black_sprite = new Sprite(menu_icons, 1, 1f, new Rectangle[1] { icon }, new Vector2[1] { new Vector2(30, 30) }, false, 0, 1.0f, 0, Color.White, "");
                slot_token_black_sprite.position = slot_token;
                icon.X = 360;
                icon.Y = 201;
                slot_token_top_sprite = new Sprite(menu_icons, 1, 1f, new Rectangle[1] { icon }, new Vector2[1] { new Vector2(30, 30) }, false, 0, 1.0f, 0, Color.White, "");
                slot_token_top_sprite.position = slot_token;
                icon.X = 420;
                icon.Y = 201;
                slot_token_left_sprite = new Sprite(menu_icons, 1, 1f, new Rectangle[1] { icon }, new Vector2[1] { new Vector2(30, 30) }, false, 0, 1.0f, 0, Color.White, "");
                slot_token_left_sprite.position = slot_token;
                icon.X = 480;
                icon.Y = 201;
                slot_token_right_sprite = new Sprite(menu_icons, 1, 1f, new Rectangle[1] { icon }, new Vector2[1] { new Vector2(30, 30) }, false, 0, 1.0f, 0, Color.White, "");
                slot_token_right_sprite.position = slot_token;
                icon.X = 540;
                icon.Y = 201;
                slot_token_center_sprite = new Sprite(menu_icons, 1, 1f, new Rectangle[1] { icon }, new Vector2[1] { new Vector2(30, 30) }, false, 0, 1.0f, 0, Color.White, "");
                slot_token_center_sprite.position = slot_token;
                icon.X = 600;
                icon.Y = 201;
                slot_token_sprite = new Sprite(menu_icons, 1, 1f, new Rectangle[1] { icon }, new Vector2[1] { new Vector2(30, 30) }, false, 0, 1.0f, 0, Color.White, "");
                slot_token_sprite.position = slot_token;

                // buttons
                icon.X = 660;
                icon.Y = 201;
                but_a_sprite = new Sprite(menu_icons, 1, 1f, new Rectangle[1] { icon }, new Vector2[1] { new Vector2(30, 30) }, false, 0, 1.0f, 0, Color.White, "");
                but_a_sprite.position = but_a_pos;
                icon.X = 720;
                icon.Y = 201;
                but_b_sprite = new Sprite(menu_icons, 1, 1f, new Rectangle[1] { icon }, new Vector2[1] { new Vector2(30, 30) }, false, 0, 1.0f, 0, Color.White, "");
                but_b_sprite.position = but_b_pos;
                icon.X = 780;
                icon.Y = 201;
                but_x_sprite = new Sprite(menu_icons, 1, 1f, new Rectangle[1] { icon }, new Vector2[1] { new Vector2(30, 30) }, false, 0, 1.0f, 0, Color.White, "");
                but_x_sprite.position = but_x_pos;
                icon.X = 840;
                icon.Y = 201;
                but_y_sprite = new Sprite(menu_icons, 1, 1f, new Rectangle[1] { icon }, new Vector2[1] { new Vector2(30, 30) }, false, 0, 1.0f, 0, Color.White, "");

                // slot holder
                icon.Width = 948;
                icon.Height = 5 * 40;
                icon.X = 0;
                icon.Y = 0;
                slot_holder = new Sprite(menu_icons, 1, 1f, new Rectangle[1] { icon }, new Vector2[0], false, 0, 1.0f, 0, Color.White, "");
                slot_holder.setOriginCenter();
                // Must run before the layout loops below, because they read menu_saves.Length and
                // each save's button_words.
                loadSaveFiles();

                this.menu_org = new Vector2[this.menu_saves.Length];
                this.menu_pos = new Vector2[this.menu_saves.Length];
                this.screen = ScreenManager.Screen;
                // Stacks the save labels vertically: the total height is each label's height plus
                // a 10 pixel gap, and the first label starts half that total above the screen's
                // vertical center; for example, three 40 pixel labels give 150, so the stack
                // starts 75 above center.
                float height = 0;
                for (int i = 0; i < menu_saves.Length; i++)
                {
                    height += font.MeasureString(this.menu_saves[i].button_words).Y + 10;
                }
                float height_start = screen.Y + screen.Height/2f;
                height_start -= height / 2;
                // Each label gets a half-size origin, is placed at one third of the screen width,
                // and the next label starts one label height plus 10 below it.
                for (int i = 0; i < menu_saves.Length; i++)
                {
                    this.menu_org[i] = this.font.MeasureString(this.menu_saves[i].button_words) / 2;
                    this.menu_pos[i] = new Vector2(screen.X + screen.Width / 3f, height_start);
                    height_start += font.MeasureString(this.menu_saves[i].button_words).Y + 10;
                }
                this.diffuclty_names = new string[3];
                this.diffuclty_names[(int)GAME_DIFFICULTY.EASY] = "Normal";
                this.diffuclty_names[(int)GAME_DIFFICULTY.MED] = "Hard";
                this.diffuclty_names[(int)GAME_DIFFICULTY.HARD] = "Insane";
                // Horizontally screen.X + 336 (1920 - 1440 - 144), and vertically 50 pixels below
                // where the label loop above stopped.
                this.difficulty_positons = new Vector2(screen.X + 1920 - 1440 - 144, height_start + 50);
                this.current_file_index = 0;
                this.current_diffculty_index = 0;
                 
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            base.loadContent(main, scene);
        }

        /// <summary>
        /// Rebuilds all three SaveFile objects from scratch each time it is called. On the keyboard
        /// path no gamer is passed; otherwise the main controller's gamer is used. Any exception,
        /// including one from setupSaveSlots, sets disconnected so update exits the menu.
        /// </summary>
        void loadSaveFiles()
        {
            try
            {
                this.menu_saves = new SaveFile[3];
                for (int i = 0; i < this.menu_saves.Length; i++)
                {
                    if (Game1.USING_KEYBOARD)
                    {
                        this.menu_saves[i] = new SaveFile(i, null, this.scene_content, this.game);
                    }
                    else
                    {
                        this.menu_saves[i] = new SaveFile(i, main_controller.Gamer, this.scene_content, this.game);
                    }
                }
                setupSaveSlots();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                this.disconnected = true;
            }
        }


        /// <summary>
        /// Converts each slot's saved player into the strings draw shows. Slots still marked
        /// new_game are skipped and keep whatever their strings held before.
        /// </summary>
        private void setupSaveSlots()
        {
            for (int i = 0; i < menu_saves.Length; i++)
            {
                if (!this.menu_saves[i].new_game)
                {
                    Player player = this.menu_saves[i].dungeon.player;
                    this.slot_coins[i] = player.Gold.ToString();
                    this.slot_lives[i] = player.lives_left.ToString();

                    this.slot_horn[i] = player.dynamite_strength.ToString();
                    this.slot_case[i] = player.dynamite_fast.ToString();
                    this.slot_pack[i] = player.dynamite_bag.ToString();

                    // time_played is split as seconds; for example, 7530 gives hours (int)2.09 = 2
                    // and minutes (int)125.5 - 120 = 5, formatted as "Time 02:05".
                    int hours = (int)((player.time_played / 60.0) / 60.0);
                    int minutes = (int)(player.time_played / 60.0) - hours * 60; 
                    this.slot_time[i] = string.Format("Time {0:00}:{1:00}", hours, minutes);
                    string[] save_data = this.menu_saves[i].GetSaveData.Split('\n');
                    float checks = 0;
                    for (int k = 6; k < 9; k++)
                    {
                        foreach (string val in save_data[k].Split(' '))
                        {
                            if (bool.Parse(val))
                            {
                                checks++;
                            }
                        }
                    }
                    // The count is capped at 90 so the percentage never exceeds 100; for example,
                    // 45 checks gives 45 / 90 * 100 = 50%. checks is a float, so the division is
                    // not truncated.
                    if (checks > 90)
                    {
                        checks = 90;
                    }

                    // The label prefix follows the player's difficulty; a value outside the three
                    // cases leaves slot_level unchanged.
                    switch (player.Difficulty)
                    {
                        case GAME_DIFFICULTY.EASY:
                            this.slot_level[i] = string.Format("Normal: {0:f0}%", checks / 90 * 100);
                            break;
                        case GAME_DIFFICULTY.MED:
                            this.slot_level[i] = string.Format("Hard: {0:f0}%", checks / 90 * 100);
                            break;
                        case GAME_DIFFICULTY.HARD:
                            this.slot_level[i] = string.Format("Insane: {0:f0}%", checks / 90 * 100);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Each time the menu becomes active it restarts the menu song, returns to the slot list
        /// and reloads the saves, so progress or deletions made elsewhere show up.
        /// </summary>
        public override void onActivation()
        {
            Game1.music_player.changeSong("Menu", 0);
            this.select_difficulty = false;
            loadSaveFiles();
        }

        /// <summary>
        /// Drops the save objects, unloads this scene's content and forces a collection; failures
        /// are only logged.
        /// </summary>
        public override void onExit()
        {
            try
            {
                this.menu_saves = null;
                if (this.scene_content != null)
                {
                    scene_content.Unload(); 
                }
                GC.Collect();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// The exit check comes first and returns before base.update, so no input is handled on a
        /// frame when the scene is leaving.
        /// </summary>
        public override void update(GameTime game_time)
        {
            if (disconnected || Game1.DISCONNECTED || MainGame.PLAYER_SIGNGED_OUT)
            {
                this.game_manager.exitScene();
                return;
            }
            if (select_difficulty)
            {
                selectDifficulty(game_time);
            }
            else
            {
                if (Game1.USING_KEYBOARD)
                {
                    handleWindows(game_time);
                }
                else
                {
                    handleXbox(game_time);
                }
            }
            base.update(game_time);
        }

        /// <summary>
        /// Input while choosing a difficulty. B goes back to the slot list. A starts a MainGame on
        /// the highlighted save and writes the chosen difficulty onto its player before the scene
        /// change. Up and down move the highlight with wrap-around.
        /// </summary>
        private void selectDifficulty(GameTime game_time)
        {
            if (this.main_controller.B == BUTTONSTATE.PRESSED)
            {
                this.select_difficulty = false;
                return;
            }
            if (this.main_controller.A == BUTTONSTATE.PRESSED)
            {
                MainGame new_game = new MainGame(game, main_content, this.menu_saves[this.current_file_index]);
               
                // Hands the player's gold to the loading scene, cast to int.
                LoadingScene.setMiniGame(true, (int)this.menu_saves[this.current_file_index].dungeon.player.Gold);
                this.menu_saves[this.current_file_index].dungeon.player.Difficulty = (GAME_DIFFICULTY)this.current_diffculty_index;
                this.game_manager.changeScene(new_game, false);
            }
            if (this.main_controller.DpadDown == BUTTONSTATE.PRESSED ||
                   this.main_controller.StickLeftDown == BUTTONSTATE.PRESSED)
            {
                // Wraps downward with modulo 3, so 2 goes back to 0.
                this.current_diffculty_index = (this.current_diffculty_index + 1) % 3;
                Game1.music_player.playSound("MenuDown");               
            }
            else if (this.main_controller.DpadUp == BUTTONSTATE.PRESSED ||
               this.main_controller.StickLeftUp == BUTTONSTATE.PRESSED)
            {
                // Upward moves wrap from 0 to the last name, index 2.
                this.current_diffculty_index--;
                if (this.current_diffculty_index < 0)
                {
                    this.current_diffculty_index = this.diffuclty_names.Length - 1;
                }
                Game1.music_player.playSound("MenuUp");
            }

        }
        /// <summary>
        /// Slot-list input for the controller path. While the Guide overlay is visible, or a delete
        /// dialog is pending, nothing else is handled, so the selection can't change under an open
        /// delete prompt.
        /// </summary>
        private void handleXbox(GameTime game_time)
        {
            if (Guide.IsVisible)
            {
                return;
            }
            if (this.game_delete_requested)
            {
                // The delete dialog is polled once per frame rather than waited on.
                // EndShowMessageBox returns the index of the pressed button, where 0 is "Yes" as
                // the first entry, or null if the box was dismissed.
                if (this.result.IsCompleted)
                {
                    this.game_delete_requested = false;
                    int? yes_or_no = Guide.EndShowMessageBox(result);
                    if (yes_or_no.HasValue)
                    {

                        if (yes_or_no == 0 && yes_or_no != null)
                        {
                            // After the player is deleted, the saves are reloaded so the slot
                            // shows as a new game and its strings are rebuilt.
                            this.menu_saves[this.current_file_index].deletePlayer();
                            this.loadSaveFiles();
                        }
                    }
                }
                
                return;
            }
            if (this.main_controller.B == BUTTONSTATE.PRESSED)
            {
                this.game_manager.exitScene();
            }
            if (this.main_controller.DpadDown == BUTTONSTATE.PRESSED ||
                this.main_controller.StickLeftDown == BUTTONSTATE.PRESSED)
            {
                // Slot selection wraps both ways; for example, with three slots, down from 2 goes
                // to 0 and up from 0 goes to 2.
                this.current_file_index = (this.current_file_index + 1) % this.menu_saves.Length;
                Game1.music_player.playSound("MenuDown");

            }
            else if (this.main_controller.DpadUp == BUTTONSTATE.PRESSED ||
                this.main_controller.StickLeftUp == BUTTONSTATE.PRESSED)
            {
                this.current_file_index--;
                if (this.current_file_index < 0)
                {
                    this.current_file_index = this.menu_saves.Length - 1;
                }
                Game1.music_player.playSound("MenuUp");
            }
            // A on a filled slot loads it straight away. A on an empty slot opens the difficulty
            // list with index 1 preselected, which is the name stored under GAME_DIFFICULTY.MED.
            if (this.main_controller.A == BUTTONSTATE.PRESSED)
            {
                if (!this.menu_saves[this.current_file_index].new_game)
                {
                    MainGame new_game = new MainGame(game, main_content, this.menu_saves[this.current_file_index]);
                    LoadingScene.setMiniGame(true, (int)this.menu_saves[this.current_file_index].dungeon.player.Gold);
                    this.game_manager.changeScene(new_game, false);
                }
                else
                {
                    current_diffculty_index = 1;
                    select_difficulty = true;
                }
            }
            else if (this.main_controller.X == BUTTONSTATE.PRESSED)
            {
                // Delete is only offered for filled slots. Button index 1 ("No") gets the initial
                // focus, and the message box result is kept in result for polling on later frames.
                if (!this.menu_saves[this.current_file_index].new_game)
                {
                    LoadingScene.setMiniGame(false, 0);
                    List<string> buttons = new List<string>();
                    buttons.Add("Yes");
                    buttons.Add("No");
                    this.game_delete_requested = true;
                    this.result = Guide.BeginShowMessageBox("Are You Sure?",
                                                        "The save file will be permanently deleted.",
                                                        buttons,
                                                        1,
                                                        MessageBoxIcon.Warning,
                                                        this.delete_mes_box,
                                                        this);
                    
                }
            }
        }

        /// <summary>
        /// Both sign-out and sign-in set PLAYER_SIGNGED_OUT, so either event makes update leave the
        /// menu on its next call, and both re-point the main controller at the event's gamer index.
        /// </summary>
        public override void onMainPlayerSignOut(object sender, SignedOutEventArgs e)
        {
            MainGame.PLAYER_SIGNGED_OUT = true;
            ControlManagerXbox.setMainController = e.Gamer.PlayerIndex;
        }
        public override void onMainPlayerSignIn(object sender, SignedInEventArgs e)
        {
            MainGame.PLAYER_SIGNGED_OUT = true;
            ControlManagerXbox.setMainController = e.Gamer.PlayerIndex;
            base.onMainPlayerSignIn(sender, e);
        }

        private void handleWindows(GameTime game_time)
        {

        }

        /// <summary>
        /// Nothing is drawn until loading has finished; that early return also skips base.draw.
        /// back_end records that Begin succeeded, so the catch calls End only on an open batch and
        /// the next frame's Begin does not fail.
        /// </summary>
        public override void draw(GameTime game_time)
        {
            bool back_end = false;
            if (!this.loadingFinished)
            {
                return;
            }
            try
            {
                this.game.GraphicsDevice.Clear(Color.Black);
                Color faded = new Color(1, 1, 1, .6f);
                this.sprite_batch.Begin();
                back_end = true;
                // The background is stretched over the whole screen rectangle captured in
                // loadContent.
                this.sprite_batch.Draw(this.background, screen, Color.White);
                this.menu_paper.draw(this.sprite_batch, ScreenManager.ScreenCenter);
                Vector2 center = ScreenManager.ScreenCenter;
                Vector2 pos;
                Vector2 origin;
                if (!select_difficulty)
                {
                    // Button labels have their origin X set to 0, so each one is left-aligned at
                    // its offset and centered vertically on it.
                    but_a_sprite.drawHud(this.sprite_batch, center);
                    origin = white_font.MeasureString(but_a_txt) / 2;
                    origin.X = 0;
                    pos = center + but_a_pos_txt;
                    sprite_batch.DrawString(white_font, but_a_txt, pos, text_color, 0, origin, 1, SpriteEffects.None, 0);
                    but_b_sprite.drawHud(this.sprite_batch, center);
                    origin = white_font.MeasureString(but_b_txt) / 2;
                    origin.X = 0;
                    pos = center + but_b_pos_txt;
                    sprite_batch.DrawString(white_font, but_b_txt, pos, text_color, 0, origin, 1, SpriteEffects.None, 0);
                    but_x_sprite.drawHud(this.sprite_batch, center);
                    origin = white_font.MeasureString(but_x_txt) / 2;
                    origin.X = 0;
                    pos = center + but_x_pos_txt;
                    sprite_batch.DrawString(white_font, but_x_txt, pos, text_color, 0, origin, 1, SpriteEffects.None, 0);
                    
                    // Trial mode shows a fixed notice instead of the gamertag; the gamertag is
                    // drawn only when the controller has a signed-in gamer.
                    if (Game1.isTrialMode)
                    {
                        pos = center + gamertag_position;
                        origin = this.white_font.MeasureString("Trial Game") / 2;
                        this.sprite_batch.DrawString(white_font, "Trial Game", pos, this.text_color, 0, origin, 1.25f, SpriteEffects.None, 0);
                    }
                    else if (this.main_controller != null && this.main_controller.Gamer != null)
                    {
                        pos = center + gamertag_position;
                        origin = this.white_font.MeasureString(main_controller.Gamer.Gamertag) / 2;
                        this.sprite_batch.DrawString(white_font, main_controller.Gamer.Gamertag, pos, this.text_color, 0, origin, 1.25f, SpriteEffects.None, 0);
                    }
                    
                    for(int i = 0; i < menu_saves.Length; i++)
                    {
                        pos = center + slot_centers[i];
                        // An empty slot shows only "New Game", centered on the slot at 1.5 scale.
                        if (this.menu_saves[i].new_game)
                        {
                            origin = white_font.MeasureString("New Game") / 2;
                            sprite_batch.DrawString(white_font, "New Game", pos, newgame_color, 0, origin, 1.5f, SpriteEffects.None, 0);
                        }
                        else
                        {
                            // The slot anchor is the slot center minus slot_size; for example, the
                            // top slot's anchor is center + (-345, -250), so its hat icon lands at
                            // center + (-315, -220).
                            pos -= slot_size;
                            slot_hat_sprite.drawHud(this.sprite_batch, pos);
                            slot_horn_sprite.drawHud(this.sprite_batch, pos);
                            slot_coin_sprite.drawHud(this.sprite_batch, pos);
                            slot_case_sprite.drawHud(this.sprite_batch, pos);
                            slot_pack_sprite.drawHud(this.sprite_batch, pos);

                            // token;
                            slot_token_black_sprite.drawHud(this.sprite_batch, pos);
                            if (this.menu_saves[i].dungeon.player.collected_token_purple)
                            {
                                slot_token_sprite.drawHud(this.sprite_batch, pos);
                            }
                            else if (this.menu_saves[i].dungeon.player.hasTablet(DUNGEON_TYPE.GAS, DralaTra.Pickups.TABLET_PIECE.CENTER))
                            {
                                slot_token_center_sprite.drawHud(this.sprite_batch, pos);
                            }
                            else if (this.menu_saves[i].dungeon.player.hasTablet(DUNGEON_TYPE.GAS, DralaTra.Pickups.TABLET_PIECE.RIGHT))
                            {
                                slot_token_right_sprite.drawHud(this.sprite_batch, pos);
                            }
                            else if (this.menu_saves[i].dungeon.player.hasTablet(DUNGEON_TYPE.GAS, DralaTra.Pickups.TABLET_PIECE.LEFT))
                            {
                                slot_token_left_sprite.drawHud(this.sprite_batch, pos);
                            }
                            else if (this.menu_saves[i].dungeon.player.hasTablet(DUNGEON_TYPE.GAS, DralaTra.Pickups.TABLET_PIECE.TOP))
                            {
                                slot_token_top_sprite.drawHud(this.sprite_batch, pos);
                            }
                            // The level text uses its full width as origin X, so it is
                            // right-aligned at its offset, and it is vertically centered.
                            origin = white_font.MeasureString(slot_level[i]);
                            origin.Y = origin.Y/2;
                            pos += slot_level_txt_pos;
                            sprite_batch.DrawString(white_font, slot_level[i], pos, text_color, 0, origin, .75f, SpriteEffects.None, 0);


                            origin = white_font.MeasureString(slot_time[i])/2;
                            origin.X = 0;
                            // pos is rebuilt from the slot center for each text, because the level
                            // text above shifted it.
                            pos = center + slot_centers[i] - slot_size;
                            pos += slot_time_txt_pos;
                            sprite_batch.DrawString(white_font, slot_time[i], pos, text_color, 0, origin,.75f, SpriteEffects.None, 0);

                            origin = white_font.MeasureString(slot_coins[i])/2;
                            origin.X = 0;
                            pos = center + slot_centers[i] - slot_size;
                            pos += slot_coin_txt_pos;
                            sprite_batch.DrawString(white_font, slot_coins[i], pos, text_color, 0, origin, .75f, SpriteEffects.None, 0);

                            origin = white_font.MeasureString(slot_lives[i]) / 2;
                            origin.X = 0;
                            pos = center + slot_centers[i] - slot_size;
                            pos += slot_hat_txt_pos;
                            sprite_batch.DrawString(white_font, slot_lives[i], pos, text_color, 0, origin, .75f, SpriteEffects.None, 0);

                            origin = white_font.MeasureString(slot_pack[i]) / 2;
                            origin.X = 0;
                            pos = center + slot_centers[i] - slot_size;
                            pos += slot_pack_txt_pos;
                            sprite_batch.DrawString(white_font, slot_pack[i], pos, text_color, 0, origin, .75f, SpriteEffects.None, 0);

                            origin = white_font.MeasureString(slot_case[i]) / 2;
                            origin.X = 0;
                            pos = center + slot_centers[i] - slot_size;
                            pos += slot_case_txt_pos;
                            sprite_batch.DrawString(white_font, slot_case[i], pos, text_color, 0, origin, .75f, SpriteEffects.None, 0);

                            origin = white_font.MeasureString(slot_horn[i]) / 2;
                            origin.X = 0;
                            pos = center + slot_centers[i] - slot_size;
                            pos += slot_horn_txt_pos;
                            sprite_batch.DrawString(white_font, slot_horn[i], pos, text_color, 0, origin, .75f, SpriteEffects.None, 0);
                        }

                        // The highlight frame is drawn after the slot's contents, so it sits on
                        // top of them.
                        if (this.current_file_index == i)
                        {
                            pos = center + slot_centers[i];
                            this.slot_holder.draw(this.sprite_batch, pos);
                        }
                    }
                }
                else
                {
                    but_a_sprite.drawHud(this.sprite_batch, center);
                    origin = white_font.MeasureString(but_a_txt) / 2;
                    origin.X = 0;
                    pos = center + but_a_pos_txt;
                    sprite_batch.DrawString(white_font, but_a_txt, pos, text_color, 0, origin, 1, SpriteEffects.None, 0);
                    but_b_sprite.drawHud(this.sprite_batch, center);
                    origin = white_font.MeasureString(but_b_txt) / 2;
                    origin.X = 0;
                    pos = center + but_b_pos_txt;
                    sprite_batch.DrawString(white_font, but_b_txt, pos, text_color, 0, origin, 1, SpriteEffects.None, 0);


                    if (Game1.isTrialMode)
                    {
                        pos = center + gamertag_position;
                        origin = this.white_font.MeasureString("Trial Game") / 2;
                        this.sprite_batch.DrawString(white_font, "Trial Game", pos, this.text_color, 0, origin, 1.25f, SpriteEffects.None, 0);
                    }
                    else if (this.main_controller != null && this.main_controller.Gamer != null)
                    {
                        pos = center + gamertag_position;
                        origin = this.white_font.MeasureString(main_controller.Gamer.Gamertag) / 2;
                        this.sprite_batch.DrawString(white_font, main_controller.Gamer.Gamertag, pos, this.text_color, 0, origin, 1.25f, SpriteEffects.None, 0);
                    }


                    // Always three rows, matching diffuclty_names and slot_centers; the highlight
                    // follows current_diffculty_index.
                    for (int i = 0; i < 3; i++)
                    {
                        pos = center + slot_centers[i];
                        origin = white_font.MeasureString(this.diffuclty_names[i]) / 2;

                        sprite_batch.DrawString(white_font, this.diffuclty_names[i], pos, newgame_color, 0, origin, 1.5f, SpriteEffects.None, 0);
                        
                        if (current_diffculty_index == i)
                        {
                            pos = center + slot_centers[i];
                            this.slot_holder.draw(this.sprite_batch, pos);
                        }
                    }
                }
                // Closes the batch opened at the top; if anything between them throws, the catch
                // below closes it instead.
                this.sprite_batch.End();          
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                try
                {
                    if (back_end && this.sprite_batch != null)
                    {
                        this.sprite_batch.End();
                    }
                }
                catch (Exception f)
                {
                    Console.Write(f.Message);
                }
            }
            base.draw(game_time);
        }

        /// <summary>
        /// Maps a boolean to the single letter "T" or "F".
        /// </summary>
        private string boolString(bool val)
        {
            if (val)
            {
                return "T";
            }
            return "F";
        }
    }
}
