using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using DorlaLin.ControlManager;

namespace DorlaLin.SceneManager
{
    /// <summary>
    /// Makes the Initial scene for the game to be in. This scene accomplishes two things as the main scene, the first being the scene that is diplayed when the game is starting, and the second is
    /// dictating what scene the phone scene signal needs to be communicating with.
    /// </summary>
    public class MenuScene : Scene
    {
        private SpriteBatch sprite_batch;

        /// <summary>
        /// Parallel to menu_names: entry i opens scenes[i]. The constructor enforces equal lengths.
        /// </summary>
        private Scene[] scenes;

        private Texture2D background;

        private SpriteFont font;
        private Color font_color;
        private string[] menu_names;
        private Vector2[] menu_pos;
        private Vector2[] menu_org;

        private Texture2D cursor;
        private Vector2 cursor_org;
        private int current_index;

        private Rectangle screen;

        /// <summary>
        /// The initial constructor for the main game scene.
        /// </summary>
        /// <param name="game">The game object that hasn't been initialized yet.</param>
        /// <param name="main">A content manager that is designated for the load and unload functionality of scenes.</param>
        /// <param name="background">The background for the menu.</param>
        /// <param name="font">The font that will be used for this scene.</param>
        /// <param name="option_names">The menu names.</param>
        /// <param name="font_color">The color of the font.</param>
        /// <param name="scenes">The scenes that will correspond to the menu names. Both arrays must be of equal length.</param>
        /// <param name="cursor">The cursore that will be used.</param>
        /// <param name="start_index">The index that be displayed when first loading the scene.</param>
        public MenuScene(Game game, ContentManager main, Texture2D background, SpriteFont font, 
            string[] option_names, Color font_color, Scene[] scenes, Texture2D cursor, int start_index) : base(game, main)
        {
            if ( background == null )
                throw ( new System.Exception("background cannot equal null") );

            if ( font == null )
                throw ( new System.Exception("font cannot equal null") );

            if ( option_names == null )
                throw ( new System.Exception("option_names cannot equal null") );

            if ( scenes == null )
                throw ( new System.Exception("scenes cannot equal null") );

            if ( cursor == null )
                throw ( new System.Exception("cursor cannot equal null") );

            if ( scenes.Length != option_names.Length )
                throw ( new System.Exception("scenes must be equal length to option_names") );

            this.font_color = font_color;

            // start_index must be below the number of entries.
            if ( start_index >= scenes.Length )
                throw ( new System.Exception("start index cannot start out of bounds") );

            this.current_index = start_index;
            this.background = background;
            this.cursor = cursor;
            this.font = font;
            this.menu_names = option_names;
            this.scenes = scenes;
        }

        /// <summary>
        /// Called only once before the Update() or Draw() methods are run.
        /// </summary>
        public override void intialize()
        {
            this.sprite_batch = new SpriteBatch(game.GraphicsDevice);

            menu_org = new Vector2[scenes.Length];
            menu_pos = new Vector2[scenes.Length];

            this.screen = new Rectangle(game.GraphicsDevice.Viewport.X, game.GraphicsDevice.Viewport.Y, game.GraphicsDevice.Viewport.Width, game.GraphicsDevice.Viewport.Height);

            // Total height of all labels, used to centre the block vertically.
            float total = 0;

            for ( int i = 0; i < menu_names.Length; i++ ) {

                total += font.MeasureString(menu_names[i]).Y;
            }

            /// 1. Get the starting y value.
            float cursor_y = screen.Y + (screen.Height / 2.0f);
            // Example: viewport Y 0, height 720, three 40 px labels. total is 120, so the first
            // position is 300 and later ones are 340 and 380.
            cursor_y -= total / 2;

            for ( int i = 0; i < scenes.Length; i++ ) {

                // The origin is the label's centre, so menu_pos is the centre of each label. The
                // cursor uses its own centre as origin and sits centred on the selected label.
                this.menu_org[i] = font.MeasureString(menu_names[i]) / 2;
                
                this.menu_pos[i] = new Vector2(screen.X + screen.Width / 2f, cursor_y);

                cursor_y += font.MeasureString(menu_names[i]).Y;
            }

            this.cursor_org = new Vector2(cursor.Width / 2f, cursor.Height / 2f);

            base.intialize();
        }
        /// <summary>
        /// A method that is called in a while loop within the game engine, updating the logic of all elements with in the game.
        /// </summary>
        /// <param name="game_time">The Microsoft.Xna.Framework object that processes the time used in the logic of the XNA framework.</param>
        public override void update(GameTime game_time)
        {
            Controller controller = ControlManagerXbox.getMainController;

            /// 1. Move the cursor with up and down, wrapping around.
            if ( controller.DpadUp == BUTTONSTATE.PRESSED || controller.StickLeftUp == BUTTONSTATE.PRESSED ) {

                // Adding Length - 1 instead of subtracting 1 keeps the value non-negative, because
                // C# % keeps the sign. With 3 entries, 0 moves to 2.
                current_index = ( current_index + scenes.Length - 1 ) % scenes.Length;
            }
            else if ( controller.DpadDown == BUTTONSTATE.PRESSED || controller.StickLeftDown == BUTTONSTATE.PRESSED ) {

                // With 3 entries, 2 moves to 0.
                current_index = ( current_index + 1 ) % scenes.Length;
            }

            /// 2. Change to the scene under the cursor.
            if ( controller.A == BUTTONSTATE.PRESSED ) {

                // changeScene pushes this menu as dormant, so exiting the chosen scene returns
                // here with the cursor where it was.
                game_manager.changeScene(scenes[current_index]);
            }

            base.update(game_time);
        }
        /// <summary>
        /// A method that is called in a while loop within the game engine, drawing all of the appropriate elements and drawables. Called after update() has finished it's job
        /// of calculating new the new logic. This is done so that the logic doesn't change while drawing. This method should never effect logic.
        /// </summary>
        /// <param name="game_time">The Microsoft.Xna.Framework object that processes the time used in the logic of XNA framework.</param>
        public override void draw(GameTime game_time)
        {
            this.game.GraphicsDevice.Clear(Color.Black);

            // The default SpriteBatch sort draws in call order: background, then cursor, then
            // labels on top.
            this.sprite_batch.Begin();

            this.sprite_batch.Draw(background, screen, Color.White);

            this.sprite_batch.Draw(cursor, menu_pos[current_index], null, Color.White, 0, cursor_org, 1, SpriteEffects.None, 0);

            for ( int i = 0; i < menu_names.Length; i++ ) {

                this.sprite_batch.DrawString(font, menu_names[i], menu_pos[i], font_color, 0, menu_org[i], 1, SpriteEffects.None, 0);
            }
            
            this.sprite_batch.End();

            base.draw(game_time);
        }
    }
}
