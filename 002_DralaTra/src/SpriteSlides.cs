/*
 * Animates a sequence in which each frame is its own texture with its own origin. loadSprite
 * builds the texture array from numbered files, the constructor wraps it, and update steps
 * current_frame forward while running. The draw overloads render the current frame's texture at a
 * given point or at the position field. Start, stop, pause and restart change only running, the
 * frame index and the elapsed time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace DralaTra
{
	public class SpriteSlides
	{
		/// <summary>
		/// Texture and currentOrigin index by current_frame; currentRectangle also needs setFrames
		/// to have been called, since frames starts null.
		/// </summary>
		public Texture2D Texture {get{ return slides[current_frame];}}
		public Rectangle currentRectangle{get{return frames[current_frame];}}
		public Vector2 currentOrigin{get{return origins[current_frame];} }
		public int CurrentFrame{get{return current_frame;}}
		
		Texture2D[] slides;
		Rectangle[] frames;
		Vector2[] origins;
		Vector2[] bounding_box;


		public string texture_sheet_file_name, sprite_key;

		
		bool looping;
        public bool running;

		int current_frame, total_frames;
		public float fps, scale, rotation;
		public Color color;
		public SpriteEffects sprite_effect;

		public Vector2 position;


		float time_elapsed;

		public float layer;
		
		public SpriteSlides(Texture2D[] slides, float fps, Vector2[] origins, bool looping, float rotation, float scale, int current_frame, Color color, string key)
		{
			this.slides = slides;
			this.sprite_key = key;
			this.origins = origins;
			this.looping = looping;
			this.fps = fps;
			this.current_frame = current_frame;
			this.scale = scale;
			this.rotation = rotation;
			this.running = false;
			this.color = color;
			this.sprite_effect = SpriteEffects.None;
			this.total_frames = slides.Length;
		}

		public static Texture2D[] loadSprite(ContentManager content, string folder, string file_name, int total_frames)
		{
			try
			{
				Texture2D[] something = new Texture2D[total_frames];
				for(int i = 0; i < total_frames;i++)
				{
					// Builds a five-digit zero-padded suffix: 7 becomes 00007 and 12 becomes
					// 00012.
					string file_num = "00000" + i;
					file_num = file_num.Substring(file_num.Length - 5);
					something[i] = content.Load<Texture2D>(folder + file_name + file_num);
				}

				return something;
			}
			catch (System.IO.FileNotFoundException)
			{
				// On a missing file the method returns null instead of a partial array.
				System.Console.Write("WHA");
			}
			return null;
		}
		
		public SpriteSlides copySprite()
		{	
			// The copy shares the slides and origins arrays and keeps layer, but starts stopped
			// with no frames set.
			return new SpriteSlides(slides, fps, origins, looping, rotation, scale, current_frame, color, sprite_key) {layer = layer };
		}

		public void setOriginCenter()
		{
			// Allocates a new origins array, so copies made earlier keep their own origins.
			origins = new Vector2[total_frames];
			for(int i =0; i < origins.Length; i++)
			{
				origins[i] = new Vector2(slides[i].Width /2f, slides[i].Height /2f);
			}
		}
		public void setOrigin(int x, int y)
		{
			origins = new Vector2[total_frames];
			for(int i = 0; i < total_frames; i++)
			{
				origins[i] = new Vector2(x, y);
			}
		}
		public void setFrames(Rectangle[] rect)
		{
			frames = rect;
		}


		public static Rectangle[] createRectangles(int start_x, int start_y, int width, int height, int total_frames, Texture2D texture_sheet)
		{
			Rectangle[] rects = new Rectangle[total_frames];

			int texture_width = texture_sheet.Width;

			// Row width is trimmed to whole frames: with a 250-pixel sheet and 64-pixel frames it
			// is 192, so frames sit at x 0, 64 and 128, then wrap to x 0 on the next row rather
			// than back to start_x.
			int texture_row = (texture_width / width) * width;

			int texture_height = texture_sheet.Height;
			int texture_col = (texture_height / height);

			for (int i = 0; i < total_frames; i++)
			{
				Rectangle rect = new Rectangle(start_x, start_y, width, height);
				rects[i] = rect;
				start_x += width;

				if (start_x >= texture_row)
				{
					start_y += height;
					start_x = 0;
				}
			}
			return rects;
		}


		public float TotalDuration
		{
			get
			{
				// Multiplies the per-frame delay by the frame count: 8 frames at fps 0.1 give 0.8
				// seconds.
				return fps * frames.Length;
			}
		}
		public float DurationLeft
		{
			get
			{
				return (frames.Length - current_frame) * fps;
			}

		}

		public void startSprite()
		{
			this.running = true;
			current_frame = 0;

		}
		public void startSprite(int index)
		{
			running = true;
			// Elapsed time is kept when restarting on the same frame, so that frame may advance
			// sooner.
			if(current_frame != index)
			{
				time_elapsed = 0;
			}
			current_frame = index;
		}
		public void stopSprite()
		{
			running = false;
			current_frame = 0;
			time_elapsed = 0;
		}
		public void pauseSprite()
		{
			running = false;
		}
		public void restartSprite()
		{
			stopSprite();
			startSprite();
		}

		public void update(GameTime game_time)
		{
			if (!running) return;
			time_elapsed += (float)game_time.ElapsedGameTime.TotalSeconds;

			// At most one frame advances per call and the surplus carries over: with fps 0.1 and a
			// 0.25-second step, one frame advances and 0.15 remains.
			if (time_elapsed > fps)
			{
				time_elapsed -= fps;

				// A non-looping animation pauses on its last frame, which clears running and
				// leaves current_frame there.
				if (current_frame < total_frames-1)
					current_frame++;
				else if (looping)
					current_frame = 0;
				else
					pauseSprite();
			}
		}

		public void draw(SpriteBatch sprite_batch, Vector2 position)
		{
			sprite_batch.Draw(Texture, position, null,color, rotation, origins[current_frame], scale, sprite_effect, layer);
		}
		public void draw(SpriteBatch sprite_batch)
		{
			sprite_batch.Draw(Texture, position, null, color, rotation, origins[current_frame], scale, sprite_effect, layer);
		}
	}
}
