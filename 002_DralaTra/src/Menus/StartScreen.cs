/*
 * Title screen that waits for any of four controllers to press Start, makes that controller the
 * main one and then opens MainMenu, asking for a save device first if none is ready. intialize
 * loads the font, title, paper and background and places the title and the "Press Start" prompt.
 * onActivation resets the one-second input delay each time the screen is shown, and draw pulses
 * the prompt's opacity over time.
 */
using System;
using DorlaLin.SceneManager;
using Microsoft.Xna.Framework;
using DorlaLin;
using Microsoft.Xna.Framework.Content;
using DorlaLin.ControlManager;
using Microsoft.Xna.Framework.Graphics;
using DorlaLin.Graphics;
using Microsoft.Xna.Framework.Audio;
using EasyStorage;

namespace DralaTra.Menus
{
	/// <summary>
	/// The main menu for the game
	/// </summary>
	class StartScreen : Scene
	{
        private string PSTART = "Press Start";
        private Sprite title;
        private Texture2D background;
        private SpriteFont font;
        private Vector2 ps_position;
        private Vector2 ps_origin;
        private SpriteBatch sb;

        private MainMenu main_menu;
        private Sprite menu_paper;

        private Cue song;
        private bool wait_sec;
        private bool played;
        private double wait_for_press;
        private float angle;
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="game">the game</param>
        /// <param name="main">the content manager</param>
		public StartScreen(Game game, ContentManager main)
            : base(game, main)
        {

        }

        #region public methods

        protected override void loadContent(ContentManager main, ContentManager scene)
        {

        }
        /// <summary>
        /// Initializes the values
        /// </summary>
        public override void intialize()
        {
			try
			{
				this.font = this.main_content.Load<SpriteFont>("menu/Selnetor FONT");

				this.title = new Sprite(this.scene_content.Load<Texture2D>("menu/Menu_StartImage"), 1, 1.0f, new Rectangle[0], new Vector2[0], false, 0.0f, 1f, 0, Color.White, "");
				this.title.setFrames(new Rectangle[]
				{
					new Rectangle(0, 0, this.title.texture_sheet.Width, this.title.texture_sheet.Height)
				});
				this.title.setOriginCenter();
				this.title.position = ScreenManager.ScreenCenter;
				// The title and the prompt are both shifted 25 pixels left of screen centre, the
				// prompt also 60 pixels down; ps_origin is half the measured text, so the string
				// is centred on that point.
				title.position.X -= 25f;

				var menu_paper = this.main_content.Load<Texture2D>("menu/HUD_paper");
				this.menu_paper =new Sprite(menu_paper,1,1f,new Rectangle[1]{menu_paper.Bounds},new Vector2[1]{new Vector2(600f,432f)},false,0f,1f,0,Color.White,"");

				this.ps_position = new Vector2();
				this.ps_position = ScreenManager.ScreenCenter;
				this.ps_position.X -= 25f;
				this.ps_position.Y += 60;

				this.ps_origin = this.font.MeasureString(PSTART) / 2;

				this.background = this.main_content.Load<Texture2D>("menu/Menu_bg");

				this.sb = new SpriteBatch(this.game.GraphicsDevice);
				this.main_menu = new MainMenu(game, main_content);
			}
			catch (Exception e)
			{
				Console.Write(e.Message);
			}
        }
        public override void onActivation()
        {
            ControlManagerXbox.clearMainController();
            this.wait_for_press = 0d;
			this.main_menu = null;
        }
        public override void update(GameTime game_time)
        {
			// wait_sec only becomes true after the first update, so the menu song starts on the
			// second update and, since played is never cleared, only once per instance.
			if (wait_sec && !played)
			{
				played = true;
                Game1.music_player.changeSong("Menu",0);
			}
			this.wait_sec = true;


			this.wait_for_press += game_time.ElapsedGameTime.TotalSeconds;
			// Input is ignored for the first second after each activation, because onActivation
			// resets wait_for_press.
			if (this.wait_for_press < 1.0f) return;

			// Only the first controller found pressing Start is used; the break ends the loop
			// there.
			for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
			{
				if (ControlManagerXbox.controllers[(int)p] != null)
				{
					if (ControlManagerXbox.controllers[(int)p].Start == BUTTONSTATE.PRESSED)
					{
						ControlManagerXbox.setMainController = p;
                        MainGame.PLAYER_SIGNGED_OUT = false;
						// Without a ready save device the menu is opened later by
						// sharedDevice_DeviceSelected, after the player picks a device.
						if (!Game1.save_device.IsReady)
						{
							Game1.sharedDevice.DeviceSelected += new EventHandler<EventArgs>(sharedDevice_DeviceSelected);
							Game1.sharedDevice.PromptForDevice();
						}
                        else
                        {
							MainMenu.selected_storage = true;
                            LoadingScene.setMiniGame(false, 0);
							this.main_menu = new MainMenu(game, this.main_content);
							game_manager.changeScene(this.main_menu);
                        }
						break;
					}
				}
			}
        }

        void sharedDevice_DeviceDisconnected(object sender, SaveDeviceEventArgs e)
        {
            MainGame.PLAYER_SIGNGED_OUT = true;
        }

		void sharedDevice_DeviceSelectorCanceled(object sender, SaveDeviceEventArgs e)
		{
			if (!this.game_manager.isActiveScene(this))
				return;
			MainMenu.selected_storage = false;
			game_manager.changeScene(this.main_menu);
		}

		void sharedDevice_DeviceSelected(object sender, EventArgs e)
		{
			// Selection events that arrive while another scene is active are ignored.
			if (!this.game_manager.isActiveScene(this))
				return;
			// The handler detaches itself, so each subscription made in update leads to at most
			// one menu change here.
			Game1.sharedDevice.DeviceSelected -= new EventHandler<EventArgs>(sharedDevice_DeviceSelected);
			MainMenu.selected_storage = true;
			this.main_menu = new MainMenu(game, this.main_content);
			game_manager.changeScene(this.main_menu);
		}

        public override void draw(GameTime game_time)
        {
            this.sb.Begin();
            this.sb.Draw(background, ScreenManager.Screen, Color.White);
            this.menu_paper.drawHud(sb, ScreenManager.ScreenCenter);
            this.title.draw(sb);
            
            // angle grows by one radian per second and alpha is |sin(angle)|, so the prompt fades
            // between clear and opaque every π seconds: at 1.57 s alpha is 1 and at 3.14 s it is
            // 0. All four colour channels take alpha.
            angle += (float)game_time.ElapsedGameTime.TotalSeconds * 1f;
            float alpha = (float)(Math.Sin(angle));
            alpha = Math.Abs(alpha);
            Color color = new Color(alpha, alpha, alpha, alpha);
            sb.DrawString(this.font, this.PSTART, ps_position, color, 0f, ps_origin, 1f, SpriteEffects.None, 0f);

            this.sb.End();
        }
        #endregion
    }
}
