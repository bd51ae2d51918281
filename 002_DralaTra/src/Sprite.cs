/*
 * Holds the animation state for one sprite on a texture sheet: a source rectangle and origin per
 * frame, the current frame and timer, and the scale, rotation and tint passed to SpriteBatch.Draw.
 * copySprite makes a sprite with its own frame counter, colour and scale that still shares the
 * frame and origin arrays. Callers start, stop or pause playback, call one of the update overloads
 * each tick to advance frames, and then draw at a given position or at the stored one.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace DralaTra {
    public class Sprite {
        public string sprite_key; //key used to get sprites from the hashmap

        public Texture2D texture_sheet; // sprite sheet

        private Rectangle[] frames; // one source rectangle per frame

        /// <summary>
        /// One origin per frame, indexed by current_frame together with frames in currentOrigin and
        /// the draw methods.
        /// </summary>
        private Vector2[] origins;

        private bool looping;

        public bool running; // simple flag to keep track of sprite

        private int current_frame; // keeps track of what frame of the animation we're on

        private int total_frames; // total number of frames

        /// <summary>
        /// update advances one frame each time the accumulated seconds exceed this value, so it
        /// acts as seconds per frame; TotalDuration and DurationLeft use it the same way.
        /// </summary>
        public float fps; // number of frames per second

        /// <summary>
        /// Separate X and Y factors; Scale sets both and reads back only X.
        /// </summary>
        private Vector2 scale;

        public float rotation;

        public Color color;

        public SpriteEffects sprite_effect;

        public Vector2 position;

        /// <summary>
        /// Primary sort key in DrawData.CompareTo.
        /// </summary>
        public float layer;

        //======================================== Getters & Setters

        public Rectangle currentRectangle {
            get { return frames[current_frame]; }
        }

        public Vector2 currentOrigin {
            get { return origins[current_frame]; }
        }

        public Rectangle[] getFrames {
            get { return frames; }
        }

        public int CurrentFrame {
            get { return current_frame; }
        }

        public int TotalFrames {
            get { return total_frames; }
        }

        public float Scale {
            get { return scale.X; }
            set {
                scale.X = value;
                scale.Y = value;
            }
        }

        public float ScaleX {
            get { return scale.X; }
            set { scale.X = value; }
        }

        public float ScaleY {
            get { return scale.Y; }
            set { scale.Y = value; }
        }

        //======================================== Initializers/Finalizers

        public void DelayFrame(int frames) {
            // Pushes the timer back by the given number of frame durations; 2 frames at 0.1 gives
            // −0.2 seconds, so playback holds that long before the next frame.
            time_elapsed -= frames*fps;
        }

        //Constructors
        public Sprite(Texture2D texture_sheet, int total_frames, float fps, Rectangle[] frames, Vector2[] origins,
            bool looping, float rotation, float scale, int current_frame, Color color, string key) {
            this.texture_sheet = texture_sheet;
            sprite_key = key;
            this.total_frames = total_frames;
            this.fps = fps;
            this.frames = frames;
            this.origins = origins;
            this.looping = looping;
            this.current_frame = current_frame;
            this.scale = new Vector2();
            // Uses the Scale setter so X and Y both get the single value.
            Scale = scale;
            this.rotation = rotation;
            running = false;
            this.color = color;
            this.sprite_effect = SpriteEffects.None;
            setFrames(frames);
        }

        public Sprite(Texture2D texture_sheet, int total_frames, float fps, Rectangle[] frames, Vector2[] origins,
            bool looping, float rotation, float scale, int current_frame, Color color, string key, float layer) {
            this.texture_sheet = texture_sheet;
            sprite_key = key;
            this.total_frames = total_frames;
            this.fps = fps;
            this.frames = frames;
            this.origins = origins;
            this.looping = looping;
            this.current_frame = current_frame;
            this.scale = new Vector2();
            Scale = scale;
            this.rotation = rotation;
            running = false;
            this.color = color;
            this.layer = layer;
            this.sprite_effect = SpriteEffects.None;
            setFrames(frames);
        }

        public Sprite(Texture2D texture_sheet, int total_frames, float fps, Rectangle[] frames, Vector2[] origins,
            bool looping, float rotation, Vector2 scale, int current_frame, Color color, string key) {
            this.texture_sheet = texture_sheet;
            sprite_key = key;
            this.total_frames = total_frames;
            this.fps = fps;
            this.frames = frames;
            this.origins = origins;
            this.looping = looping;
            this.current_frame = current_frame;
            this.scale = scale;
            this.rotation = rotation;
            running = false;
            this.color = color;
            this.sprite_effect = SpriteEffects.None;
            setFrames(frames);
        }

        public Sprite copySprite() {
            // The copy gets references to the same frames and origins arrays and keeps
            // current_frame, but it starts not running, with its timer at zero and no sprite
            // effect. layer is copied afterward because this constructor does not take it.
            Sprite temp = new Sprite(texture_sheet, total_frames, fps, frames, origins, looping, rotation, Scale,
                current_frame, color, sprite_key);
            temp.layer = this.layer;
            return temp;
        }

        public void setOriginCenter() {
            // Builds a new origins array instead of editing the old one, so copies that share the
            // old array keep their origins. frames needs at least total_frames entries; a 64×32
            // frame gets origin (32, 16).
            origins = new Vector2[total_frames];
            for (int i = 0; i < origins.Length; i++) {
                origins[i] = new Vector2(frames[i].Width/2f, frames[i].Height/2f);
            }
        }

        public void setOriginBottomCenter() {
            origins = new Vector2[total_frames];
            for (int i = 0; i < origins.Length; i++) {
                // A 64×32 frame gets (32, 32), which anchors it at the bottom middle.
                origins[i] = new Vector2(frames[i].Width/2f, frames[i].Height);
            }
        }

        public void setOrigin(int x, int y) {
            origins = new Vector2[total_frames];
            for (int i = 0; i < total_frames; i++) {
                origins[i] = new Vector2(x, y);
            }
        }

        public void setFrames(Rectangle[] rect) {
            frames = rect;
        }

        public static Rectangle[] createRectangles(int start_x, int start_y, int width, int height, int total_frames,
            Texture2D texture_sheet) {
            Rectangle[] rect = new Rectangle[total_frames];

            int sheet_width = texture_sheet.Width;
            // Rounds the sheet width down to whole frames. With a 250-wide sheet and 60-wide
            // frames the limit is 240, so frames sit at x 0, 60, 120 and 180 before the next row.
            int sheet_width_restricted = (sheet_width/width)*width;
            int sheet_height = texture_sheet.Height;
            int sheet_height_restricted = sheet_height/height;

            for (int i = 0; i < total_frames; i++) {
                Rectangle new_rect = new Rectangle(start_x, start_y, width, height);
                rect[i] = new_rect;
                start_x += width;
                // After a wrap the next row starts at x 0, not at the original start_x.
                if (start_x >= sheet_width_restricted) {
                    start_y += height;
                    start_x = 0;
                }
            }

            return rect;
        }

        public float TotalDuration {
            // Total seconds for one pass; 8 frames at 0.1 give 0.8.
            get { return fps*frames.Length; }
        }

        public float DurationLeft {
            // Seconds until the last frame, counting whole frames only; frame 5 of 8 at 0.1 leaves
            // 0.2.
            get { return (frames.Length - current_frame - 1)*fps; }
        }

        //======================================== Animation Functions

        // starts the animation from 0
        public void startSprite() {
            running = true;
            current_frame = 0;
            time_elapsed = 0f;
        }

        /// <summary>
        /// The given index must be valid in frames, because draw reads frames at current_frame.
        /// </summary>
        public void startSprite(int index) {
            running = true;
            time_elapsed = 0;
            current_frame = index;
        }

        //stops the animation and returns animation to the beginning
        public void stopSprite() {
            running = false;
            current_frame = 0;
            time_elapsed = 0f;
        }

        //freezes the animation where it was, so you can restart it from that point
        public void pauseSprite() {
            running = false;
        }

        //restarts the animation from frame 0
        public void restartSprite() {
            stopSprite();
            startSprite();
        }

        //=====================================================
        #region updates the animation and the position

        private float time_elapsed;

        public void update(GameTime game_time) {

            try {
                if (!running) {
                    return;
                }
                // Adds the tick's real seconds to the timer, which the loop below converts into
                // frames.
                time_elapsed += (float) (game_time.ElapsedGameTime.TotalSeconds);

                // Loops so a long tick can advance several frames; with fps 0.1 and 0.25 seconds
                // accumulated, two frames advance and 0.05 remains.
                while (running && time_elapsed > fps) {
                    time_elapsed -= fps;
                    if (current_frame < total_frames - 1) {
                        current_frame++;
                    } else {
                        // A looping sprite wraps to frame 0 and keeps using up time; a non-looping
                        // one pauses on its last frame, which ends the loop and leaves running
                        // false for callers to test.
                        if (looping) {
                            current_frame = 0;
                            continue;
                        }
                        pauseSprite();
                    }
                }
            }
            catch (System.Exception) {
                // Any exception during the advance drops the accumulated time and is not passed
                // on.
                time_elapsed = 0;
            }
        }

        /// <summary>
        /// Works like the GameTime overload but takes the elapsed seconds directly.
        /// </summary>
        public void update(float game_time) {
            try {
                if (!running) {
                    return;
                }
                time_elapsed += (game_time);

                while (running && time_elapsed > fps) {
                    time_elapsed -= fps;
                    if (current_frame < total_frames - 1) {
                        current_frame++;
                    } else {
                        if (looping) {
                            current_frame = 0;
                            continue;
                        }
                        pauseSprite();
                    }
                }
            }
            catch (System.Exception) {
                time_elapsed = 0;
            }
        }

        #endregion

        public void draw(SpriteBatch sprite_batch, Vector2 position) {
            // Draws the current frame's rectangle, rotated and scaled around that frame's origin,
            // at layer depth 0.
            sprite_batch.Draw(texture_sheet, position, frames[current_frame], color, rotation,
                origins[current_frame], scale, sprite_effect, 0);
        }

        public void draw(SpriteBatch sprite_batch) {
            // Uses the stored position field instead of a passed-in position.
            sprite_batch.Draw(texture_sheet, position, frames[current_frame], color, rotation,
                origins[current_frame], scale, sprite_effect, 0);
        }

        public void drawHud(SpriteBatch sprite_batch, Vector2 base_position) {
            // Offsets the stored position by base_position.
            sprite_batch.Draw(texture_sheet, position + base_position, frames[current_frame], color, rotation,
                origins[current_frame], scale, sprite_effect, 0);
        }
    }
}
