/*
 * Plays the opening scene: a voiced dialogue cue, two timed logo sprites and a series of credit
 * lines that fade in and out at fixed times, with a skip prompt in the bottom-right corner of the
 * safe area. intialize loads the content and starts the dialogue. update advances the timers,
 * fades the credits and leaves the scene after 50 seconds or when A, B or Start is pressed. draw
 * renders the scene and onExit unloads the scene content. Credit times are absolute seconds since
 * the scene began, because show_credit_cur is never reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaLin.SceneManager;
using DorlaLin.Graphics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using DorlaLin.ControlManager;

using Microsoft.Xna.Framework.Audio;
using DralaTra.Events;


namespace DralaTra.Menus.Opening
{
    /// <summary>
    /// The logo menu
    /// </summary>
    public class IntroDialog : Scene
    {
        #region Constants
        /// <summary>
        /// Seconds left before the scene exits on its own.
        /// </summary>
        double timer_to_end = (50);
        #endregion Constants

        #region Fields
        #region SpriteBatch
        /// <summary>
        /// The sprite batch
        /// </summary>
        public SpriteBatch sb;
        #endregion SpriteBatch
        public Dialogue dialog;
        /// <summary>
        /// Shown one at a time in list order; credit_index moves on each time a fade-out completes.
        /// </summary>
        List<startCredits> credits = new List<startCredits>();
        List<Vector2> centers = new List<Vector2>();
        double show_credit_max = 2;
        double show_credit_cur =  0;
        int credit_index  = 0;
        /// <summary>
        /// Fade color; R, G and B are kept equal to A, so it runs between opaque white and fully
        /// transparent.
        /// </summary>
        Color credit_col = Color.White;
        /// <summary>
        /// Set once every credit has faded out; it guards every lookup into credits after
        /// credit_index has passed the end.
        /// </summary>
        bool stopshowing = false;
        Texture2D lorvoza_presents;
        Texture2D selnetor_the_game;
        TimedSprite lorvoza;
        TimedSprite selnetor;
        Sprite lorvoza_spr;
        Sprite red_spr;
        SpriteFont selnetor_font;
        Cue dialog_holder;
        

        String skip = "Skip";
        Vector2 skip_pos;

        Sprite a_button;
        Controller control;

        #endregion Fields
        #region Constructor
        /// <summary>
        /// Create a new <c>IntroDialog</c>
        /// </summary>
        public IntroDialog(Game game, ContentManager main)
            : base(game, main)
        {
            handle_loading_screen = true;
        }
        #endregion Constructor
        #region Methods


        
        public override void intialize()
        {
             sb = new SpriteBatch(game.GraphicsDevice);

            #region Loading the fabulous logo System
             Game1.music_player.stopMusic();
             // The font comes from main_content, so onExit's unload of scene_content does not
             // release it.
             selnetor_font = main_content.Load<SpriteFont>("menu/Selnetor FONT");
             credits.Add(new startCredits(selnetor_font, "", 1, 2, 4));
             // Each entry takes its fade-in, full and fade-out start times in seconds; here the
             // text starts fading in at 11 s and starts fading out at 14 s.
             credits.Add(new startCredits(selnetor_font, "GameDesign: Jordan Placeholder / Casey Sample", 11, 12, 14));
             credits.Add(new startCredits(selnetor_font, "Programming: Jordan Placeholder", 15, 16, 18)); 
             credits.Add(new startCredits(selnetor_font, "Art: Casey Sample", 19, 20, 22));
             credits.Add(new startCredits(selnetor_font, "Sound and Music: Morgan Example", 23, 24, 26));
             credits.Add(new startCredits(selnetor_font, "Selnetor: Riley Demo", 27, 28, 30));
             credits.Add(new startCredits(selnetor_font, "Allie: Taylor Mock", 31, 32, 34));


           
            // If a step in this block throws, everything after it stays null and the exception is
            // only written to the console.
            try
            {
                lorvoza_presents = scene_content.Load<Texture2D>("LORVOZAPresents");
                selnetor_the_game = scene_content.Load<Texture2D>("menu/Menu_selnetor");

              
                // The dialogue starts as soon as loading reaches this point; only a skip press
                // stops it early.
                dialog_holder = Game1.music_player.getDialog("D1");
                dialog_holder.Play();
                lorvoza_spr = new Sprite(lorvoza_presents, 1, 0, new Rectangle[] { lorvoza_presents.Bounds }, new Vector2[] { new Vector2(lorvoza_presents.Bounds.Center.X  , lorvoza_presents.Bounds.Center.Y) }, false, 0, 1, 0, Color.White, "fdkj");
               
               
                
                red_spr = new Sprite(selnetor_the_game, 1, 0, new Rectangle[] { selnetor_the_game.Bounds }, new Vector2[] { new Vector2(selnetor_the_game.Bounds.Center.X, selnetor_the_game.Bounds.Center.Y) }, false, 0, 1, 0, Color.White, "fdkj");
              
                selnetor = new TimedSprite(red_spr, 9, 35.5);
                lorvoza = new TimedSprite(lorvoza_spr, 6, 1);

                Texture2D ass = scene_content.Load<Texture2D>("A_Button");
                a_button = new Sprite(ass, 1, 1, new Rectangle[] { new Rectangle(0, 0, ass.Width, ass.Height) }, new Vector2[] { }, false, 0, 1, 0, Color.White, "");
                a_button.setOriginCenter();

                // skip_pos ends up as (-width, -height/2) of the "Skip" text; combined with draw's
                // origin of (0, height/2), this puts the text's bottom-right corner on the anchor.
                skip_pos = selnetor_font.MeasureString(skip);
                skip_pos *= -1;
                skip_pos.Y /= 2;
                // The button starts from the same offset and moves further left by its origin X
                // plus 7 pixels, so it sits to the left of the text.
                a_button.position = skip_pos;
                    a_button.position.X -= a_button.currentOrigin.X + 7;

                    // Without a main controller, control stays null and only the timer can end the
                    // scene.
                    if (ControlManagerXbox.hasMainController)
                    {
                       control = ControlManagerXbox.getMainController;
                    }
    
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
            #endregion Loading the fabulous logo System
        }


        public override void onMainPlayerSignIn(object sender, Microsoft.Xna.Framework.GamerServices.SignedInEventArgs e)
        {
            MainGame.PLAYER_SIGNGED_OUT = true;
            ControlManagerXbox.setMainController = e.Gamer.PlayerIndex;
        }

        public override void onMainPlayerSignOut(object sender, Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs e)
        {
            MainGame.PLAYER_SIGNGED_OUT = true;
            ControlManagerXbox.setMainController = e.Gamer.PlayerIndex;
        }

        public override void onActivation()
        {
            base.onActivation();

        }
        /// <summary>
        /// Update the logo
        /// </summary>
        public override void update(GameTime game_time)
        {
           
            #region Logo handling
            // The logos are updated on every frame, whatever the credit or skip state.
            timer_to_end-= game_time.ElapsedGameTime.TotalSeconds;
            selnetor.update(game_time);
            lorvoza.update(game_time);
            if (timer_to_end < 0)
            {

                game_manager.exitScene();
            }

            show_credit_cur += game_time.ElapsedGameTime.TotalSeconds;
            // The fade-out test comes first, so once a credit's fade-out time has passed it keeps
            // fading out even though its fade-in time has also passed.
            if ((!stopshowing) && show_credit_cur >= credits[credit_index].start_fade_out)
            {
                // At 60 fps the elapsed time is about 0.0167 s, so alpha drops by about 4 per
                // frame and a full fade takes roughly one second; the byte cast truncates the
                // clamped value.
                credit_col.A =(byte) MathHelper.Clamp((credit_col.A - (255 * (float)game_time.ElapsedGameTime.TotalSeconds)),0, 255);
                credit_col.R = (byte)credit_col.A;
                credit_col.G = (byte)credit_col.A;
                credit_col.B = (byte)credit_col.A;
                // Because R, G and B mirror A, the color equals Color.Transparent exactly when
                // alpha reaches 0, and only then does the next credit become current.
                if (credit_col == Color.Transparent)
                {
                    credit_index++;
                    if (credit_index >= credits.Count)
                    {
                        stopshowing = true;
                    }
                }
            }
            else
                if ((!stopshowing) && show_credit_cur >= credits[credit_index].start_fade_in)
                {
                      // Fade-in runs from the current credit's fade-in time until its fade-out
                      // time, and alpha is clamped at 255.
                      credit_col.A =(byte) MathHelper.Clamp( (credit_col.A + (255 *(float) game_time.ElapsedGameTime.TotalSeconds)),0,255);
                      credit_col.R = (byte)credit_col.A;
                        credit_col.G = (byte)credit_col.A;
                        credit_col.B = (byte)credit_col.A;
                }

            if (control != null)
            {
                // Any of the three buttons ends the scene at once, cutting off the dialogue if it
                // is still playing.
                if (control.A == BUTTONSTATE.PRESSED || control.B == BUTTONSTATE.PRESSED || control.Start == BUTTONSTATE.PRESSED)
                {
                    if (dialog_holder.IsPlaying)
                    {
                        dialog_holder.Stop(AudioStopOptions.Immediate);
                    }
                    game_manager.exitScene();
                }
            }
            #endregion Logo handling
        }

        /// <summary>
        /// Clean up the logo
        /// </summary>
        public override void onExit()
        {
            #region Logo content System clean up
            try
            {

            

                if (scene_content != null)
                {
                    // This releases the textures loaded through scene_content in intialize; a
                    // garbage collection is then forced.
                    scene_content.Unload();

                }
                GC.Collect();

            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
            #endregion Logo content System clean up
        }

        /// <summary>
        /// Draw the logo
        /// </summary>
        public override void draw(GameTime game_time)
        {
            #region Logo Drawing System
            game.GraphicsDevice.Clear(Color.Black);
            sb.Begin();
            Vector2 middle = ScreenManager.ScreenCenter;
            lorvoza.sprite.drawHud(sb, middle);
            selnetor.sprite.drawHud(sb, middle);
            // The credit text is centered on the screen middle through its precomputed half-size
            // origin.
            if ((!stopshowing) && credit_index >= 0)
            {
                sb.DrawString(selnetor_font, credits[credit_index].words, middle, credit_col, 0f, credits[credit_index].center, 1f, SpriteEffects.None, 0);
            }

            // The anchor moves to the bottom-right corner of TileSafeArea for the skip prompt.
            middle.X = ScreenManager.TileSafeArea.X;
            middle.Y = ScreenManager.TileSafeArea.Y;
            middle.X += ScreenManager.TileSafeArea.Width;
            middle.Y += ScreenManager.TileSafeArea.Height;
            a_button.drawHud(sb, middle);
            // The origin keeps the text's left edge but centers it vertically, which together with
            // skip_pos lines its bottom-right corner up with the anchor.
            Vector2 start = selnetor_font.MeasureString(skip) / 2;
            start.X = 0;
            sb.DrawString(selnetor_font, skip, middle + skip_pos, Color.White, 0f, start, 1, SpriteEffects.None, 0f);
            sb.End();
            #endregion Logo Drawing System
        }
        #endregion Methods
    }

    /// <summary>
    /// One credit line with its times; center is half the measured text size and is used as the
    /// draw origin.
    /// </summary>
    struct startCredits
    {
        public startCredits(SpriteFont font, string words, double start_fi, double st_full, double st_fo)
        {
            center = font.MeasureString(words) / 2;
            this.words = words;
            start_fade_in = start_fi;
            start_fade_out = st_fo;
            start_full_duration = st_full;
        }
        public String words;
        public double start_fade_in;
        public double start_full_duration;
        public double start_fade_out;
        public Vector2 center;

    }
}
