/*
 * Sets up a 1280 by 720 game that hands its update and draw loop to a GameManager, which starts
 * with a loading scene and then a two-entry menu whose entries open ColorScenes. Its textures and
 * font are built in memory from solid-colour pixel arrays, so nothing is loaded from Content.
 * Initialize sets up the manager before LoadContent hands it its scenes, and Update makes pad one
 * the main controller before the manager's update runs, since the menu and ColorScene read that
 * controller.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DorlaLin;
using DorlaLin.ControlManager;
using DorlaLin.SceneManager;

namespace LORVOZAExample
{
    /// <summary>
    /// A short example of the LORVOZA framework: a GameManager with DorlaLin's LoadingScene and a MenuScene
    /// leading to two scenes. Its textures and font are made in code (the font draws each letter as a block).
    /// </summary>
    public class ExampleGame : Game
    {
        GraphicsDeviceManager graphics;
        GameManager game_manager;

        public ExampleGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
            // The manager gets the same 1280 by 720 as the preferred back buffer; keep the two in
            // step when changing the resolution.
            game_manager = new GameManager(this, 1280, 720, graphics, Color.Black);
        }

        protected override void Initialize()
        {
            Components.Add(new GamerServicesComponent(this));
            LORVOZAMathHelper.initializeMathVariables();
            game_manager.intialize(SCREEN_TYPE.LETTERBOX);
            base.Initialize();
        }

        protected override void LoadContent()
        {
            Texture2D background = blankTexture(new Color(20, 20, 60));
            Texture2D cursor = blankTexture(Color.Gold);
            SpriteFont font = blockFont();

            // The scenes are listed in the same order as the menu labels "Green" and "Red" below.
            Scene[] scenes = { new ColorScene(this, Content, Color.DarkGreen, "Green"), new ColorScene(this, Content, Color.DarkRed, "Red") };
            MenuScene menu = new MenuScene(this, Content, background, font, new string[] { "Green", "Red" }, Color.White, scenes, cursor, 0);

            // The loading scene and the menu share one background texture and the block font.
            game_manager.loadContent(new LoadingScene(this, background, font, Content), menu, Content);
        }

        protected override void Update(GameTime game_time)
        {
            // The menu reads the main controller: the first connected pad becomes it.
            if (!ControlManagerXbox.hasMainController && GamePad.GetState(PlayerIndex.One).IsConnected)
                ControlManagerXbox.setMainController = PlayerIndex.One;

            game_manager.update(game_time);
            base.Update(game_time);
        }

        protected override void Draw(GameTime game_time)
        {
            // The draw is bracketed by beginDraw and endDraw in this order on every frame.
            game_manager.beginDraw(game_time);
            game_manager.draw(game_time);
            game_manager.endDraw(game_time);
            base.Draw(game_time);
        }

        private Texture2D blankTexture(Color color)
        {
            Texture2D texture = new Texture2D(GraphicsDevice, 32, 32);
            // One colour per pixel, 1024 in all, so SetData fills the whole 32 by 32 texture.
            Color[] data = new Color[32 * 32];
            for (int i = 0; i < data.Length; i++)
                data[i] = color;
            texture.SetData(data);
            return texture;
        }

        /// <summary>
        /// A sprite font whose printable ASCII letters are all one block.
        /// </summary>
        private SpriteFont blockFont()
        {
            List<Rectangle> glyphs = new List<Rectangle>();
            List<Rectangle> cropping = new List<Rectangle>();
            List<char> characters = new List<char>();
            List<Vector3> kerning = new List<Vector3>();
            // Covers ' ' to '~', 95 characters, so the four lists each get 95 entries in the same
            // order.
            for (char c = ' '; c <= '~'; c++)
            {
                // Space gets an empty glyph, so it draws nothing but still advances like every
                // other character.
                glyphs.Add(c == ' ' ? new Rectangle(0, 0, 0, 0) : new Rectangle(0, 0, 20, 32));
                cropping.Add(new Rectangle(0, 0, 20, 32));
                characters.Add(c);
                // Left bearing 2, width 20, right bearing 2: each character advances 24 pixels, so
                // "Red" is 72 pixels wide.
                kerning.Add(new Vector3(2, 20, 2));
            }
            // Every glyph samples the top-left 20 by 32 of one white 32 by 32 texture; line
            // spacing is 40, and '?' stands in for characters outside the range.
            return new SpriteFont(blankTexture(Color.White), glyphs, cropping, characters, 40, 0, kerning, '?');
        }
    }

    /// <summary>
    /// A scene filled with one colour and its name; B returns to the menu.
    /// </summary>
    public class ColorScene : Scene
    {
        private Color color;
        private string name;

        public ColorScene(Game game, ContentManager main, Color color, string name) : base(game, main)
        {
            this.color = color;
            this.name = name;
        }

        public override void intialize()
        {
            // Logs the scene's name each time it is initialized, before the base setup runs.
            System.Console.WriteLine("example: scene " + name);
            base.intialize();
        }

        public override void update(GameTime game_time)
        {
            // Checked on every update, so a B press leaves through game_manager.exitScene.
            if (ControlManagerXbox.getMainController.B == BUTTONSTATE.PRESSED)
                game_manager.exitScene();
        }

        public override void draw(GameTime game_time)
        {
            game.GraphicsDevice.Clear(color);
        }
    }

    public static class Program
    {
        public static void Main()
        {
            // The using block disposes the game once Run returns.
            using (ExampleGame game = new ExampleGame())
                game.Run();
        }
    }
}
