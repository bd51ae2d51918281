/*
 * Animates one lava tile as a board piece that alternates between a random wait and a short bubble
 * pop. update counts the wait down, then picks one of the three bubble sprites and a random offset
 * and plays it, scaling the torch glow with the animation's progress. draw submits the bubble,
 * torch and light only while a bubble is playing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace DralaTra.BoardPieces
{
	public class LavaBubble : BoardPiece
	{
		const float min_wait_time = .15f, max_wait_time = .5f;
		System.Random random;

		DrawData[] bubbles;
		Vector2 bubble_pos;
		float cur_timer;
		DrawData light;
		int cur_bub;
		bool waiting;
		public LavaBubble(Point position, Dungeon dungeon, int id, int floor)
			: base(false, false, 1.0f, false, position, dungeon, id, floor, 0)
		{
			// Seeding with id gives each piece its own repeatable sequence of waits, bubble
			// choices and offsets.
			random = new System.Random(id);
			bubbles = new DrawData[3];
			light = new DrawData();
			this.torch = new DrawData();
			light.sprite = DralaTra.SpriteHolder.wall_torch.copySprite();
			light.sprite.color.B = 100;
			this.board_piece_type = -100;
			torch.sprite = DralaTra.SpriteHolder.wall_torch.copySprite();
			torch.sprite.color.B = 200;
			// The wait lies between 0.15 and 0.65 seconds.
			this.cur_timer += (float)random.NextDouble()*0.5f+min_wait_time;
			waiting = true;

			world_position = new Vector2( position.X *60,  position.Y *60);
			for (int i = 0; i < bubbles.Length; i++)
			{
				bubbles[i] = new DrawData();
				bubbles[i].sprite = SpriteHolder.lava_bubbles[i].copySprite();

			}
		}
		public override void onRoomEnter(Room room)
		{
			// Adds to whatever wait remains rather than replacing it.
			cur_timer += (float)random.NextDouble() * 0.5f + min_wait_time;
			waiting = true;
		}
		public override void update(GameTime game_time)
		{
			if(waiting)
			{
				cur_timer -= (float)game_time.ElapsedGameTime.TotalSeconds;
				if(cur_timer<0)
				{
					cur_bub = random.Next(0, 3);
					
					// Offsets run from -25 to 24 pixels, since the upper bound of Next is
					// exclusive.
					bubble_pos.X = random.Next(-25, 25);
					bubble_pos.Y = random.Next(-25, 25);

					bubbles[cur_bub].sprite.startSprite(0);
					
					torch.sprite.Scale = 0;
					// The next wait is scheduled now but only counts down after this bubble
					// finishes playing.
					cur_timer += (float)random.NextDouble() * 0.5f + min_wait_time;	
					waiting = false;
					return;
				}
			}
			else
			{
				bubbles[cur_bub].sprite.update(game_time);
				// Glow scale is 0.7 × (1 − |frame − total/2| / (2 × total)); with 10 frames it is
				// 0.525 at frame 0 and 0.7 at frame 5.
				torch.sprite.Scale = ((1f - (float)System.Math.Abs((bubbles[cur_bub].sprite.CurrentFrame - ((float)bubbles[cur_bub].sprite.TotalFrames / 2f)) / (float)bubbles[cur_bub].sprite.TotalFrames / 2f)) * (0.7f));
				
				if (!bubbles[cur_bub].sprite.running) waiting = true;
			}
		}

		public override void draw(List<DrawData> layer, GameTime game_time)
		{
			if(!waiting)
			{
				bubbles[cur_bub].draw_position = Camera.worldToScreenPosition(world_position + bubble_pos);
				layer.Add(bubbles[cur_bub]);

				torch.draw_position = bubbles[cur_bub].draw_position;
				light.draw_position = bubbles[cur_bub].draw_position;
				dungeon.layer_torch.Add(light);
				dungeon.layer_torch.Add(torch);

			}
		}
	}
}
