/*
 * Plays the end sequence as a scene driven by one timer of seconds since initialization. From 1 to
 * 5 seconds it shows a centered title line, from 5 to 50 it scrolls the credit lines upward, and
 * after 50 it fades in a closing image, adding a second line from 52 seconds on. update advances
 * the timer, plays a voice cue once past 52 seconds on HARD difficulty, and leaves the scene after
 * 60 seconds once no cue is playing. intialize must run before draw, since it creates the batch,
 * fonts and line layout.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorlaLin.SceneManager;
using DorlaLin.Graphics;
using DralaTra.BoardPieces;

namespace DralaTra.Menus
{
    public class EndCredits : Scene
    {
		/// <summary>
		/// Phase bounds in seconds of wait_timer; the title and credit windows do not overlap, and
		/// draw checks the title window first.
		/// </summary>
		private const double st_credits = 5.0;
		private const double ed_credits = 50;
		private const double st_tobecon = 1.0;
		private const double ed_tobecon = 5.0;
		private const double st_endimg = 50;
		private const double ed_endimg = 60;

        private SpriteFont header_font, body_font;

		private string tobecontinue, csoon = "Coming Soon"; 
		Vector2 cs_origin, tbc_origin;
		SpriteBatch sb;

		double wait_timer;
		System.Collections.Generic.List<creditLine> credits;
		/// <summary>
		/// Read by update to decide whether the extra cue plays; it is static, so it must be set
		/// from outside before the scene runs.
		/// </summary>
		public static GAME_DIFFICULTY diffculty;
		Sprite end_image;
		/// <summary>
		/// Stays null until the cue starts, which keeps it from starting twice and lets the exit
		/// check pass when it never plays.
		/// </summary>
		Microsoft.Xna.Framework.Audio.Cue blooper;
        public EndCredits(Microsoft.Xna.Framework.Game game, Microsoft.Xna.Framework.Content.ContentManager main) : base(game, main)
        {
		}

        public override void intialize()
        {
			sb = new SpriteBatch(game.GraphicsDevice);

			header_font = main_content.Load<SpriteFont>("menu/Selnetor FONT");
			body_font = main_content.Load<SpriteFont>("notification");
			// Built with no frames or origins, then given the whole texture as its single frame
			// and a centered origin; the transparent color makes it start invisible for the fade.
			end_image = new Sprite(main_content.Load<Texture2D>("menu/ClosingImage"), 1, 1.0f, new Rectangle[0], new Vector2[0], false, 0, 1, 0, Color.Transparent, "end");
			end_image.setFrames(new[] { end_image.texture_sheet.Bounds });
			end_image.setOriginCenter();
			tobecontinue = "To Be Continued";
			// This origin centers the title on both axes.
			tbc_origin = header_font.MeasureString(tobecontinue) / 2;
			cs_origin = header_font.MeasureString(csoon) / 2.0f;
			// Zeroing Y keeps the horizontal centering but hangs the line from its top edge.
			cs_origin.Y = 0;


			this.credits = new System.Collections.Generic.List<creditLine>();
			// pos is a running offset from the first line: a header advances it by 0.9 of its own
			// height and a body line by 1.1, and single-space body lines act as blank gaps between
			// sections.
			float pos = 0;
			credits.Add(new creditLine(pos, "Credits", header_font));
			pos += header_font.MeasureString("Credits").Y * .9f;
			credits.Add(new creditLine(pos, " ", body_font));
			pos += body_font.MeasureString(" ").Y * 1.1f;

			credits.Add(new creditLine(pos, "Game Design", header_font));
			pos += header_font.MeasureString("Game Design").Y * .9f;
			credits.Add(new creditLine(pos, "Daniel Hartwell", body_font));
			pos += body_font.MeasureString("Daniel Hartwell").Y * 1.1f;
			credits.Add(new creditLine(pos, "Owen Castell", body_font));
			pos += body_font.MeasureString("Owen Castell").Y * 1.1f;
			credits.Add(new creditLine(pos, " ", body_font));
			pos += body_font.MeasureString(" ").Y * 1.1f;

			credits.Add(new creditLine(pos, "Programming", header_font));
			pos += header_font.MeasureString("Programming").Y * .9f;
			credits.Add(new creditLine(pos, "Daniel Hartwell", body_font));
			pos += body_font.MeasureString("Daniel Hartwell").Y * 1.1f;
			credits.Add(new creditLine(pos, " ", body_font));
			pos += body_font.MeasureString(" ").Y * 1.1f;

			credits.Add(new creditLine(pos, "Art", header_font));
			pos += header_font.MeasureString("Art").Y * .9f;
			credits.Add(new creditLine(pos, "Owen Castell", body_font));
			pos += body_font.MeasureString("Owen Castell").Y * 1.1f;
			credits.Add(new creditLine(pos, " ", body_font));
			pos += body_font.MeasureString(" ").Y * 1.1f;

			credits.Add(new creditLine(pos, "Music and Sound", header_font));
			pos += header_font.MeasureString("Music and Sound").Y * .9f;
			credits.Add(new creditLine(pos, "Colin Perrow", body_font));
			pos += body_font.MeasureString("Colin Perrow").Y * 1.1f;
			credits.Add(new creditLine(pos, " ", body_font));
			pos += body_font.MeasureString(" ").Y * 1.1f;

			credits.Add(new creditLine(pos, "Voice Actors", header_font));
			pos += header_font.MeasureString("Voice Actors").Y * .9f;
			credits.Add(new creditLine(pos, "Selnetor: Evan Lindqvist", body_font));
			pos += body_font.MeasureString("Selnetor: Evan Lindqvist").Y * 1.1f;
			credits.Add(new creditLine(pos, "Allie: Laura Brennick", body_font));
			pos += body_font.MeasureString("Allie: Laura Brennick").Y * 1.1f;
			credits.Add(new creditLine(pos, "Victor Danforth", body_font));
			pos += body_font.MeasureString("Victor Danforth").Y * 1.1f;
			credits.Add(new creditLine(pos, "Peter Holloway", body_font));
			pos += body_font.MeasureString("Peter Holloway").Y * 1.1f;
			credits.Add(new creditLine(pos, "Simon Tarrant", body_font));
			pos += body_font.MeasureString("Simon Tarrant").Y * 1.1f;
			credits.Add(new creditLine(pos, "Ian Whitcombe", body_font));
			pos += body_font.MeasureString("Ian Whitcombe").Y * 1.1f;
			credits.Add(new creditLine(pos, " ", body_font));
			pos += body_font.MeasureString(" ").Y * 1.1f;

			credits.Add(new creditLine(pos, "Playtesters", header_font));
			pos += header_font.MeasureString("Playtesters").Y * .9f;
			credits.Add(new creditLine(pos, "Helen Hartwell", body_font));
			pos += body_font.MeasureString("Helen Hartwell").Y * 1.1f;
			credits.Add(new creditLine(pos, "Rami Sabet", body_font));
			pos += body_font.MeasureString("Rami Sabet").Y * 1.1f;
			credits.Add(new creditLine(pos, "Adam Hartwell", body_font));
			pos += body_font.MeasureString("Adam Hartwell").Y * 1.1f;
			credits.Add(new creditLine(pos, "Grace Ellery", body_font));
			pos += body_font.MeasureString("Grace Ellery").Y * 1.1f;
			credits.Add(new creditLine(pos, " ", body_font));
			pos += body_font.MeasureString(" ").Y * 1.1f;

			credits.Add(new creditLine(pos, "Special Thanks", header_font));
			pos += header_font.MeasureString("Special Thanks").Y * .9f;
			credits.Add(new creditLine(pos, "Helen Hartwell", body_font));
			pos += body_font.MeasureString("Helen Hartwell").Y * 1.1f;
			credits.Add(new creditLine(pos, "Clara Castell", body_font));
			pos += body_font.MeasureString("Clara Castell").Y * 1.1f;
			credits.Add(new creditLine(pos, "Neil Perrow", body_font));
			pos += body_font.MeasureString("Neil Perrow").Y * 1.1f;
			credits.Add(new creditLine(pos, "Martin Keane", body_font));
			pos += body_font.MeasureString("Martin Keane").Y * 1.1f;
			credits.Add(new creditLine(pos, "Luis Ferrado", body_font));
			pos += body_font.MeasureString("Luis Ferrado").Y * 1.1f;
			credits.Add(new creditLine(pos, "Frank Osgood", body_font));
			pos += body_font.MeasureString("Frank Osgood").Y * 1.1f;
			credits.Add(new creditLine(pos, "Tariq Selim", body_font));
			pos += body_font.MeasureString("Tariq Selim").Y * 1.1f;
			credits.Add(new creditLine(pos, "Everyone at Northgate Studio", body_font));
			pos += body_font.MeasureString("Everyone at Northgate Studio").Y * 1.1f;
			credits.Add(new creditLine(pos, "Indie Game Summer Uprising", body_font));
			pos += body_font.MeasureString("Indie Game Summer Uprising").Y * 1.1f;
			credits.Add(new creditLine(pos, "TMFH", body_font));
			pos += body_font.MeasureString("TMFH").Y * 1.1f;
			credits.Add(new creditLine(pos, " ", body_font));
			pos += body_font.MeasureString(" ").Y * 1.1f;
			credits.Add(new creditLine(pos, " ", body_font));
			pos += body_font.MeasureString(" ").Y * 1.1f;
			credits.Add(new creditLine(pos, " ", body_font));
			pos += body_font.MeasureString(" ").Y * 1.1f;
			
			credits.Add(new creditLine(pos, "Thanks for Playing", header_font));			
			pos += header_font.MeasureString("Thanks for Playing").Y * .9f;
			// Resetting the timer restarts the timeline whenever the scene is initialized.
			wait_timer = 0;
        }

        public override void update(GameTime game_time)
        {
			wait_timer += game_time.ElapsedGameTime.TotalSeconds;
			// Fires once, at 52 seconds and on HARD only; after that blooper is non-null and the
			// condition stays false.
			if (diffculty == GAME_DIFFICULTY.HARD && wait_timer > ed_credits + 2 && blooper == null)
			{
				blooper = Game1.music_player.getDialog("D60");
				blooper.Play();
			}
			if (wait_timer > ed_endimg)
			{
				// Without a cue the scene exits as soon as 60 seconds pass; with one it waits
				// until the cue stops.
				if (blooper == null || blooper.IsStopped)
				{
					game_manager.exitScene();
				}
			}
        }

        public override void draw(GameTime game_time)
        {

			// Each window excludes its start and includes its end, so at exactly 5 seconds the
			// title still shows.
			if(wait_timer > st_tobecon && wait_timer <= ed_tobecon)
			{
				sb.Begin();
				sb.DrawString(header_font, tobecontinue, ScreenManager.ScreenCenter, Color.White, 0.0f, tbc_origin, 1.25f, SpriteEffects.None, 0);
				sb.End();
			}
			else if (wait_timer > st_credits && wait_timer <= ed_credits)
			{
				sb.Begin();
				var pos = ScreenManager.ScreenCenter;
				// Lines begin 0.6 of the screen height below the center, so with the center at
				// mid-screen they start below the bottom edge and scroll up into view.
				pos.Y += ScreenManager.ScreenHeight * .6f;
				for (int i = 0; i < credits.Count; i++)
				{
					// Passing the time since st_credits makes every line start moving together at
					// 5 seconds.
					credits[i].draw(pos, wait_timer - st_credits, sb);
				}
				sb.End();
			}
			else if (wait_timer > 50.0)
			{
				// Alpha climbs by 255 per second from 0 and is clamped; the byte cast truncates,
				// so at 60 frames per second each frame adds 4 and full opacity arrives after 64
				// frames. The color channels follow alpha, so the image brightens in step.
				end_image.color.A = (byte)MathHelper.Clamp(end_image.color.A + (float)game_time.ElapsedGameTime.TotalSeconds * 255f, 0, 255f);
				end_image.color.R = end_image.color.A;
				end_image.color.G = end_image.color.A;
				end_image.color.B = end_image.color.A;

				var pos = ScreenManager.ScreenCenter;
				// Places the second line half the tile-safe height above center, with its top edge
				// there because cs_origin.Y is zero.
				pos.Y -= (ScreenManager.TileSafeArea.Height/2f);
				sb.Begin();
				if (wait_timer > 52)
				{
					sb.DrawString(header_font, csoon, pos, Color.White, 0.0f, cs_origin, 1.0f, SpriteEffects.None, 0);
				}
				end_image.draw(sb, ScreenManager.ScreenCenter);
				sb.End();
			}
        }
    }
	/// <summary>
	/// One credit line: its text, font, centering origin and vertical offset from the first line.
	/// </summary>
	internal struct creditLine
	{
		public float start_height;
		public string text;
		public Vector2 origin;
		SpriteFont font;

		public creditLine(float height, string txt, SpriteFont font)
		{
			this.start_height = height;
			this.text = txt;
			this.font = font;
			origin = font.MeasureString(txt) / 2;
		}
		public void draw(Vector2 start_pos,double time_passed, SpriteBatch sb)
		{
			// start_pos is a copy, so this shift affects only this draw; the line rises 65 pixels
			// per second, so a line at offset 300 reaches the start point after about 4.6 seconds.
			start_pos.Y += (start_height - 65f * (float)time_passed);
			sb.DrawString(font, text, start_pos, Color.White, 0.0f, origin, 1, SpriteEffects.None, 0);
		}
    }
}
