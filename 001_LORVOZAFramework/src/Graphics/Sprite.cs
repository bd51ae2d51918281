using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
/// The Sprite super class is used as the dominant class for sprites.
/// Sprites are the visual representation of images onto the screen. 


namespace DorlaLin.Graphics
{
    /// <summary>
    /// A super class for all sprites. Default sprites will have only one frame. 
    /// </summary>
    abstract class Sprite
    {
        /// <summary>
        /// The camera position for all images in units.
        /// </summary>
        private static Vector2 camera;

        #region variables

        /// <summary>
        /// The Key for the sprite pertaining to it's texture.
        /// </summary>
        abstract public string Key
        {
            get;
        }
        /// <summary>
        /// The current textures on display.
        /// </summary>
        abstract public Texture2D CurrentTexture
        {
            get;
        }
        /// <summary>
        /// The rectangle that pertains to the current texture.
        /// </summary>
        abstract public Rectangle CurrentRectangle
        {
            get;
        }
        /// <summary>
        /// The current size of the sprite.
        /// </summary>
        abstract public Vector2 CurrentSize
        {
            get;
        }
        /// <summary>
        /// The origin of the sprite.
        /// </summary>
        abstract public Vector2 CurrentOrigin
        {
            get;
        }
        /// <summary>
        /// Is the sprite looping?
        /// </summary>
        abstract public bool Looping
        {
            get;
            set;
        }
        /// <summary>
        /// Is the sprite running?
        /// </summary>
        abstract public bool Running
        {
            get;
        }
        /// <summary>
        /// The current frame of the sprite.
        /// </summary>
        abstract public int CurrentFrame
        {
            get;
        }
        /// <summary>
        /// The total frames of the sprite.
        /// </summary>
        abstract public int TotalFrames
        {
            get;
        }
        /// <summary>
        /// The rotation of the entire sprite.
        /// </summary>
        abstract public float Rotation
        {
            get;
            set;
        }
        /// <summary>
        /// The color of the entire sprite.
        /// </summary>
        abstract public Color SpriteColor
        {
            get;
            set;
        }
        /// <summary>
        /// The sprite effect of the entire sprite.
        /// </summary>
        abstract public SpriteEffects SpriteEffect
        {
            get;
            set;
        }
        /// <summary>
        /// The position of the sprite.
        /// </summary>
        abstract public Vector2 Position
        {
            get;
            set;
        }
        /// <summary>
        /// The camera position.
        /// </summary>
        abstract public Vector2 CameraPosition
        {
            get;
            set;
        }
        /// <summary>
        /// The camera position.
        /// </summary>
        public static Vector2 Camera
        {
            // The camera is static, so setting it moves the view for every sprite at once.
            get
            {
                return camera;
            }
            set { camera = value; }
        }
        abstract public double TotalDuration
        {
            get;
        }
        abstract public double DurationLeft
        {
            get;
        }
        /// <summary>
        /// The scale of the sprite.
        /// </summary>
        abstract public float Scale
        {
            get;
            set;
        }

        #endregion variables

        #region methods

        abstract public Sprite copySprite();
        /// <summary>
        /// Sets the sprites origin for all frames.
        /// </summary>
        /// <param name="x">The origin in relation to pixels on the X axis.</param>
        /// <param name="y">The origin in relation to pixels on the Y axis.</param>
        abstract public void setOriginAll(float x, float y);
        /// <summary>
        /// Sets the sprites origin for one frame.
        /// </summary>
        /// <param name="frame">The frame that needs to be adjusted.</param>
        /// <param name="x">The origin in relation to pixels on the X axis.</param>
        /// <param name="y">The origin in relation to pixels on the Y axis.</param>
        abstract public void setOriginOne(int frame, float x, float y);

        /// <summary>
        /// Starts the sprite.
        /// </summary>
        abstract public void startSprite();
        /// <summary>
        /// Starts the sprite one one frame.
        /// </summary>
        /// <param name="frame">The frame the sprite will start on.</param>
        abstract public void startSprite(int frame);
        /// <summary>
        /// Pauses a running sprite.
        /// </summary>
        abstract public void pauseSprite();
        /// <summary>
        /// Stops a running sprite, and resets it's frame.
        /// </summary>
        abstract public void stopSprite();
        /// <summary>
        /// Restarts a sprite.
        /// </summary>
        abstract public void restartSprite();

        /// <summary>
        /// Updates the sprite. Typically should be last in Updates() method. 
        /// </summary>
        /// <param name="game_time">The XNA variable that handles how time works in the game engine. Instantiated in the Game class.</param>
        abstract public void update(GameTime game_time);
        /// <summary>
        /// Updates the sprite. Typically should be last in Updates() method. 
        /// </summary>
        /// <param name="time">The time in milliseconds, which the delta time will be.</param>
        abstract public void update(double time);

        /// <summary>
        /// Draws the sprite with the nessasary components. This method should be relative to the gamespace.
        /// </summary>
        /// <param name="sb">Microsoft.Xna.Framework.Graphics.SpriteBatch</param>
        abstract public void drawGameCord(SpriteBatch sb);
        /// <summary>
        /// Draws the sprite with the nessasary components. This method should be relative to the camera space.
        /// </summary>
        /// <param name="sb">Microsoft.Xna.Framework.Graphics.SpriteBatch</param>
        abstract public void drawCamerCord(SpriteBatch sb);
        /// <summary>
        /// Draws the sprite with the nessasary components. This method is an over ride that sets the new position.
        /// </summary>
        /// <param name="sb">Microsoft.Xna.Framework.Graphics.SpriteBatch</param>
        abstract public void draw(SpriteBatch sb, Vector2 position);

        
        /// <summary>
        /// Creates a array of rectangles. The rectangles allign with the scartial placements of a texture sheet.
        /// </summary>
        /// <param name="start_x">The x of the first rectangle.</param>
        /// <param name="start_y">The y of the first rectangle.</param>
        /// <param name="width">The width of each rectangle.</param>
        /// <param name="height">The height of each rectangle.</param>
        /// <param name="total_frames">The total rectangles.</param>
        /// <param name="texture_sheet">The texture sheet you are using.</param>
        /// <returns>Returns rectangles.</returns>
        public static Rectangle[] createRectangles(int start_x, int start_y, int width, int height, int total_frames, Texture2D texture_sheet )
        {
            // A zero total_frames yields an empty array; a negative count throws here before any
            // other work.
            Rectangle[] rectangles = new Rectangle[total_frames];

            // A null sheet throws on Width, and a zero width or height throws
            // DivideByZeroException at the remainders below.
            int Width = texture_sheet.Width;
            int WidthRemainder = Width % width;
            // Only whole columns count. For a 100 pixel sheet and 32 pixel frames the remainder is
            // 4 and TextureWidth is 96, so frames start at x 0, 32 and 64.
            int TextureWidth = Width - WidthRemainder;

            int Height = texture_sheet.Height;
            int HeightRemainder = Height % height;
            int TextureHeight = Height - HeightRemainder;

            // Frames fill left to right, then top to bottom. From (0, 0) with 32 by 32 frames on a
            // 100 by 100 sheet, the fourth rectangle lands at (0, 32).
            for ( int i = 0; i < total_frames; i++ ) {

                Rectangle temp = new Rectangle(start_x, start_y, width, height);
                rectangles[i] = temp;
                start_x += width;
                // The check runs after advancing, so a frame whose right edge meets TextureWidth
                // is kept and the next one wraps.
                if ( start_x >= TextureWidth ) {

                    // Rows are not limited by the sheet height; the caller must keep total_frames
                    // within the sheet.
                    start_y += height;
                    // Later rows start at x 0, not at the original start_x, so start_x only
                    // offsets the first row.
                    start_x = 0;
                }
            }

            return rectangles;
        }

        #endregion methods
    }
}
