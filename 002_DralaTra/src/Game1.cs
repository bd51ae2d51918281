using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using DralaTra.Menus;
using Microsoft.Xna.Framework.Graphics;
using EasyStorage;
namespace DralaTra
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        DorlaLin.SceneManager.GameManager game_engine;
        public static Texture2D pixel;
        public static Texture2D bar;
        public static Texture2D black_square;
        public static float BRIGHTNESS = 0.00f;
        public static float CONTRAST = 1.15f;
        LoadingScene loading_scene;
        public static bool DISCONNECTED;
        public static bool SIGNED_OUT;
        public static IAsyncSaveDevice save_device;
        public static SharedSaveDevice sharedDevice;
        public const int GAME_VERSION = 0;
        public static MusicPlayer music_player;
        public  static bool isTrialMode
        {
            get
            {
                return Guide.IsTrialMode;
            }
        }
        public static bool USING_KEYBOARD = false; 

        double trial_time = 0;
        public Game1() 
        {
            try
            {
                graphics = new GraphicsDeviceManager(this);
                // With vsync on and a variable time step, Update runs once per drawn frame, so
                // per-frame logic has to scale by ElapsedGameTime, as the trial timer and the HUD
                // fades do.
                graphics.SynchronizeWithVerticalRetrace = true;
                this.IsFixedTimeStep = false;
                Content.RootDirectory = "Content";
                // The engine works in a 1920x1080 virtual space; the HUD's 1920-wide black bars
                // and 1080-based layouts rely on this size.
                game_engine = new DorlaLin.SceneManager.GameManager(this, 1920, 1080, graphics, Color.Black);
                music_player = new MusicPlayer(3, this);
                // Registered as a component so it updates with the game loop; the HUD reaches it
                // through the static music_player.
                this.Components.Add(music_player);
                base.Window.AllowUserResizing = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        private const bool windows = false;
        public bool checkBeta()
        {
            string foo = "";
            if (foo != "BETA_KEY_PLACEHOLDER")
            {
                this.Exit();
            }
            return true;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            EasyStorageSettings.SetSupportedLanguages(Language.English);

            DorlaLin.LORVOZAMathHelper.initializeMathVariables();    

            SharedSaveDevice ssd = new SharedSaveDevice();

            Components.Add(ssd);

            save_device = ssd;
            sharedDevice = ssd;
            
            // A lost storage device marks the game disconnected and re-prompts at once;
            // DeviceSelected clears the flag again.
            sharedDevice.DeviceDisconnected += new EventHandler<SaveDeviceEventArgs>(sharedDevice_DeviceDisconnected);

            sharedDevice.DeviceSelected +=new EventHandler<EventArgs>(sharedDevice_DeviceSelected);

            // Both cancel handlers force the response, so the device selector cannot be dismissed
            // without a device being chosen.
            sharedDevice.DeviceSelectorCanceled +=(s, e) => e.Response = SaveDeviceEventResponse.Force;

            sharedDevice.DeviceSelectorCanceled += new EventHandler<SaveDeviceEventArgs>(sharedDevice_DeviceSelectorCanceled);


            // Guide.IsTrialMode, read by isTrialMode, is available through this gamer-services
            // component.
            Components.Add(new GamerServicesComponent(this));

            try
            {
                game_engine.intialize(DorlaLin.SCREEN_TYPE.LETTERBOX);
            }
            catch
            {
            }

            // Runs last so the components added above, the save device and gamer services, are
            // initialized by the base call.
            base.Initialize();
        }

        void sharedDevice_DeviceSelectorCanceled(object sender, SaveDeviceEventArgs e)
        {
            e.Response = SaveDeviceEventResponse.Force;
        }

        void sharedDevice_DeviceSelected(object sender, EventArgs e)
        {
            DISCONNECTED = false;
        }

        void sharedDevice_DeviceDisconnected(object sender, SaveDeviceEventArgs e)
        {
            DISCONNECTED = true;
            sharedDevice.PromptForDevice();
        }

        void saveDevice_SaveCompleted(object sender, FileActionCompletedEventArgs args)
        {
        }

     /// <summary>
     /// LoadContent will be called once per game and is the place to load
     /// all of your content.
     /// </summary>
        protected override void LoadContent()
        {
            try
            {
                spriteBatch = new SpriteBatch(GraphicsDevice);

                // 1x1 white texture that sprites stretch and tint to draw solid boxes and bars.
                pixel = new Texture2D(GraphicsDevice, 1, 1);
                bar = new Texture2D(GraphicsDevice, 1, 21);
                Color[] c = { Color.White };

                pixel.SetData<Color>(c);

                c = new Color[21];
                for (int i = 0; i < c.Length; i++)
                    c[i] = Color.White;

                // The end rows become 60% white in premultiplied form (153/255 = 0.6), so the bar
                // looks softer at top and bottom.
                c[0].A = c[0].R = c[0].G = c[0].B = 153;
                c[20].A = c[20].R = c[20].G = c[20].B = 153;

                bar.SetData<Color>(c);

                loading_scene = new LoadingScene(this, Content);
                splash = new DralaTra.Menus.SplashScreen(this, Content);
                game_engine.loadContent(loading_scene, splash, Content);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            LoadingScene.pressStart = true;
        }

        Menus.SplashScreen splash;

        bool test;

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            try
            {
                // Play time accumulates only in trial mode; every 7.5 * 60 = 450 s the buy screen
                // is shown.
                if (isTrialMode)
                {
                    trial_time += gameTime.ElapsedGameTime.TotalSeconds;
                    if (trial_time >  7.5 * 60.0)
                    {
                            // Subtracting rather than zeroing keeps the overshoot. If the buy
                            // screen is already up or no game scene is active, the next prompt
                            // comes another 450 s later.
                            trial_time -= 7.5 * 60.0;

                            if (!BuyScreen.act)
                            {
                                if (MainGame.active_scene)
                                {
                                    MainGame.cur_state = MainGame.GAME_STATE.BUY_SCREEN;
                                    game_engine.changeScene(new BuyScreen(this, Content), false);
                                }
                            }
                    }
                }

                game_engine.update(gameTime);
            }
            catch (Exception e)
            {
                string foo;
                foo = e.Message;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // The engine's begin, draw and end calls must stay in this order around the scene
            // draw.
            GraphicsDevice.Clear(Color.Black);
            game_engine.beginDraw(gameTime);

            game_engine.draw(gameTime);
            game_engine.endDraw(gameTime);
            base.Draw(gameTime);
        }
    }
}
