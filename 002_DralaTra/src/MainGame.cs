/*
 * Hosts the dungeon as a scene and routes between play and the scenes around it through the static
 * cur_state. The constructor picks OPENING for a new save and GAME otherwise; loadContent builds
 * the dungeon, HUD and sprites from save_data and then blocks until the loading screen reports
 * Start. onActivation runs each time another scene hands control back and moves cur_state on,
 * update acts on it every frame, and draw renders the dungeon only in GAME. PLAYER_SIGNGED_OUT and
 * show_buy_screen are static flags that update and endUpdate respond to.
 */
using System;
using System.IO;
using System.Threading;
using DorlaLin.SceneManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorlaLin.ControlManager;
using Microsoft.Xna.Framework.Content;
using EasyStorage;
using Microsoft.Xna.Framework.GamerServices;
using DralaTra.Menus;
namespace DralaTra
{
	/// <summary>
	/// The scene of the game
	/// </summary>
	class MainGame : Scene
	{
        private Notification finished_saving;
        public enum GAME_STATE
        {
            OPENING,
            GAME,
            ENDING,
            MAINMENU,
            GAME_OVER,
            BUY_SCREEN
        }
        /// <summary>
        /// Static and shared by every instance; onActivation and draw advance it with += 1, which
        /// relies on the enum order above (OPENING then GAME, ENDING then MAINMENU).
        /// </summary>
        public static GAME_STATE cur_state;
        private GameOver game_over;
		private SpriteBatch sprite_batch;
		
		private OpenScene game_opening;
        public static bool PLAYER_SIGNGED_OUT;

        public static SaveFile save_data;
        public static bool active_scene;
		public static bool show_buy_screen;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="game">the game</param>
		/// <param name="main">the content manager for the scene</param>
		public MainGame(Game game, ContentManager main, SaveFile save_data)
			: base(game, main)
		{
            PLAYER_SIGNGED_OUT = false;
            MainGame.save_data = save_data;
			this.handle_loading_screen = false;
            if (save_data.new_game)
                cur_state = GAME_STATE.OPENING;
            else
                cur_state = GAME_STATE.GAME;
		}

        protected override void loadContent(ContentManager main, ContentManager scene)
        {
            try
            {
                Game1.sharedDevice.DeviceDisconnected += new EventHandler<SaveDeviceEventArgs>(sharedDevice_DeviceDisconnected);
                // Difficulty is read before loading and written back after baseLoadDungeon, so the
                // player ends up with the value read here whatever the load assigns.
                BoardPieces.GAME_DIFFICULTY diff = save_data.dungeon.player.Difficulty;
                this.sprite_batch = new SpriteBatch(game.GraphicsDevice);
                save_data.dungeon.current_floor = save_data.dungeon.player.current_floor;
                save_data.dungeon.player.dungeon = save_data.dungeon;
                // The dungeon is only set up when loadSprites returns false; a true result sets
                // PLAYER_SIGNGED_OUT instead, and the next update then stops audio and exits the
                // scene.
                if (!SpriteHolder.loadSprites(scene, this.game.GraphicsDevice, diff))
                {
                    SpriteHolder.dungeon = save_data.dungeon;
                    HUD.setupHUD(save_data.dungeon, SpriteHolder.sheet_hud, SpriteHolder.sheet_overlay, SpriteHolder.hud_font, SpriteHolder.notification_font);
                    save_data.dungeon.setupNotes();
                    MusicPlayer.stopDialog();

                    save_data.dungeon.baseLoadDungeon(SpriteHolder.lvl_ground, SpriteHolder.lvl_trap, SpriteHolder.lvl_oil, SpriteHolder.lvl_ge, SpriteHolder.lvl_item, SpriteHolder.lvl_monster, SpriteHolder.lvl_gas, SpriteHolder.lvl_room, SpriteHolder.lvl_conditions,
                           save_data.GetSaveData, true);
                    HUD.update(new GameTime());
                    // A new game gets the opening scene plus a camera with black bars shown and
                    // the HUD hidden, with the HUD and bar offsets preset to match.
                    if (save_data.new_game)
                    {
                        game_opening = new OpenScene(game, main_content);
                        HUD.move_hud = 300f;
                        HUD.move_black_bars = 208f;
                        Camera.CameraControls = new CameraControls(this);
                        Camera.CameraControls.show_bars = true;
                        Camera.CameraControls.show_hud = false;
                    }

                    save_data.dungeon.player.Difficulty = diff;
                    // Passes the difference between LoadingScene.coin_count and the current Gold,
                    // e.g. coin_count 55 with Gold 40 gives addGold(15); coin_count is cleared at
                    // the end of this block.
                    save_data.dungeon.player.addGold((int)LoadingScene.coin_count - (int)save_data.dungeon.player.Gold);
                    Game1.sharedDevice.SaveCompleted += new SaveCompletedEventHandler(sharedDevice_SaveCompleted);
                    Game1.sharedDevice.Enabled = true;
                    HUD.resetText();

                    // Setting gameReady and then polling every 10 ms blocks this call until
                    // LoadingScene.pressStart becomes true; nothing in this method sets it.
                    LoadingScene.gameReady = true; // load comepleted
                    while (!LoadingScene.pressStart) // waits until the player has press start before starting
                    {
                        Thread.Sleep(10);
                    }
                    active_scene = true;
                    LoadingScene.coin_count = 0;
                }
                else
                {
                    PLAYER_SIGNGED_OUT = true;
                }
            }
            catch (FileNotFoundException e) // loading failed
            {
                Console.WriteLine(e.Message);
            }
        }

        void sharedDevice_DeviceDisconnected(object sender, SaveDeviceEventArgs e)
        {

        }
        public override void onExit()
        {
            if (save_data.dungeon != null)
            {
                save_data.dungeon.dispose();
                save_data.dungeon = null;
            }
            SpriteHolder.dispose();
            HUD.dispose();
            

            // Removing a new delegate built from the same method and instance detaches the handler
            // added in loadContent, since delegates compare by target and method.
            Game1.sharedDevice.DeviceDisconnected -= new EventHandler<SaveDeviceEventArgs>(sharedDevice_DeviceDisconnected);
            try
            {
                if(this.scene_content != null)
                    this.scene_content.Unload();
                GC.Collect();
            }
            catch(Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        private void sharedDevice_SaveCompleted(object sender, FileActionCompletedEventArgs args)
        {
            // Turns the save device off again once a save finishes and unpauses the camera.
            Game1.sharedDevice.Enabled = false;
            Camera.PAUSE = false;
        }

		/// <summary>
		/// Sets up the save notification and the game over scene
		/// </summary>
		public override void intialize()
		{
            finished_saving = new Notification();
            finished_saving.text = "Saved Completed";
            finished_saving.color = Color.White;
            game_over = new GameOver(game, main_content);
		}

		public override void beginUpdate(GameTime game_time)
		{

		}

		public override void onActivation()
		{
			active_scene = true;
			switch (cur_state)
			{
				case GAME_STATE.BUY_SCREEN:
					cur_state = GAME_STATE.GAME;
					break;
				case GAME_STATE.OPENING:
					// OPENING + 1 is GAME, so coming back from the opening scene starts play with
					// the first song.
					cur_state += 1;
					Game1.music_player.changeSong("L1", 0);
					break;
				case GAME_STATE.GAME:
					// Coming back in GAME follows the game-over scene: option 1 leaves for the
					// main menu, any other choice rebuilds the dungeon from the save data, keeps
					// time_played across the reload and raises lives_left to at least 10, e.g. 3
					// becomes 10 while 12 stays 12.
					if (game_over.option_index == 1) // change to main menu
					{
						cur_state = GAME_STATE.MAINMENU;
					}
					else
					{
                        game_over = new GameOver(game, main_content);
						double time_played = save_data.dungeon.player.time_played;
						save_data.dungeon.dispose();
						save_data.dungeon.baseLoadDungeon(SpriteHolder.lvl_ground, SpriteHolder.lvl_trap, SpriteHolder.lvl_oil, SpriteHolder.lvl_ge, SpriteHolder.lvl_item, SpriteHolder.lvl_monster, SpriteHolder.lvl_gas, SpriteHolder.lvl_room, SpriteHolder.lvl_conditions, save_data.GetSaveData, true);
						save_data.dungeon.player.time_played = time_played;
						if (save_data.dungeon.player.lives_left < 10)
							save_data.dungeon.player.lives_left = 10;
					}
					break;
				case GAME_STATE.ENDING:
					// ENDING + 1 is MAINMENU, so the next update or draw exits the scene.
					cur_state += 1;
					LoadingScene.SHOW_LOAD = true;
					break;
				case GAME_STATE.MAINMENU:
				case GAME_STATE.GAME_OVER:
					break;
			}
		}
		public override void onDormant()
		{
			active_scene = false;
			base.onDormant();
		}
		public override void update(GameTime game_time)
		{
            // Checked before anything else, so no dungeon update runs after a sign-out.
            if (PLAYER_SIGNGED_OUT)
            {
                MusicPlayer.stopDialog();
                MusicPlayer.stopSounds();
                Game1.music_player.killMusic();
                game_manager.exitScene();
                return;
            }
			try 
			{
				switch(cur_state)
				{
					case GAME_STATE.OPENING: // play opening
						game_manager.changeScene(this.game_opening);
						break;
					case GAME_STATE.GAME:

                        int return_value = save_data.dungeon.update(game_time);
					    // endUpdate runs right after update on the same frame, before the return
					    // code is acted on.
					    save_data.dungeon.endUpdate(game_time);
                        switch (return_value)
                        {
                            case 1: // win game
                                cur_state = GAME_STATE.ENDING;
                                break;
                            case 2: // player died
                                game_manager.changeScene(game_over);
                                break;
                            case 3: // exit the dungeon
                                Game1.music_player.killMusic();
                                MusicPlayer.stopDialog();
                                MusicPlayer.stopSounds();
                                save_data.dungeon.dispose();
                                SpriteHolder.dispose();
                                HUD.dispose();
                                Camera.dispose();

                                save_data.dungeon = null;
                                game_manager.exitScene(); 
                                break;
                        }
						break;
					case GAME_STATE.ENDING:
						// run the end game sequence
						// load end game and play
                        EndCredits.diffculty = save_data.dungeon.player.Difficulty;
                        MusicPlayer.stopSounds();
						save_data.dungeon.current_floor = 1;
						save_data.dungeon.player.position_current.X = 89;
						save_data.dungeon.player.position_current.Y = 85;
						
						save_data.saveDungeon();
						save_data.dungeon.dispose();
						SpriteHolder.dispose();
						HUD.dispose();
                        Camera.dispose();

                        EndCredits end_credits = new EndCredits(game, main_content);
						LoadingScene.setMiniGame(false, 0);
						LoadingScene.SHOW_LOAD = false;
						game_manager.changeScene(end_credits);
						break;
					case GAME_STATE.MAINMENU:
						game_manager.exitScene();
						break;
				}
			}
			catch (Exception e)
			{
				Console.Write(e.Message);
			}
		}
		public override void endUpdate(GameTime game_time)
		{
			// show_buy_screen is consumed once: it is cleared and cur_state becomes BUY_SCREEN, so
			// onActivation resumes play in GAME when the buy screen exits.
			if (show_buy_screen)
			{
				show_buy_screen = false;
				cur_state = GAME_STATE.BUY_SCREEN;
				game_manager.changeScene(new BuyScreen(game, this.main_content));
			}
		}
		public override void beginDraw(GameTime game_time)
		{

		}
		public override void draw(GameTime game_time)
		{
			if (PLAYER_SIGNGED_OUT) return;
			switch (cur_state)
			{
				// draw also advances OPENING to GAME.
				case GAME_STATE.OPENING:
					cur_state += 1;
					break;
				case GAME_STATE.GAME:
					save_data.dungeon.beginDraw(this.sprite_batch, game_manager, game_time);
					save_data.dungeon.endDraw(this.sprite_batch, game_time);
					break;
				case GAME_STATE.ENDING:
					break;
				case GAME_STATE.MAINMENU:
					// MAINMENU exits from draw as well as from update.
					game_manager.exitScene();
					break;
			}
		}
		public override void endDraw(GameTime game_time)
		{

		}


		#region event handlers
		public override void onMainControllerDisconnect(object sender, EventArgs e)
		{
            // Losing the main controller pauses the dungeon.
            save_data.dungeon.gameState = DUNGEON_STATE.PAUSED;
		}
		public override void onMainControllerReconnect(object sender, EventArgs e)
		{
			base.onMainControllerReconnect(sender, e);
		}
		public override void onMainPlayerSignOut(object sender, SignedOutEventArgs e)
		{
            PLAYER_SIGNGED_OUT = true;
			ControlManagerXbox.setMainController = e.Gamer.PlayerIndex;
		}
		public override void onMainPlayerSignIn(object sender, SignedInEventArgs e)
		{
            PLAYER_SIGNGED_OUT = true;
			ControlManagerXbox.setMainController = e.Gamer.PlayerIndex;
			base.onMainPlayerSignIn(sender, e);
		}
		#endregion
	}
}
