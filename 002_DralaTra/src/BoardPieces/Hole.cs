/*
 * Implements a floor hole that drags the player toward its centre and kills them once they reach
 * its danger area. Each update scans the 3×3 tiles around the hole. When the player stands on one
 * of them, their pixel vector is nudged toward the hole, their tile is worked out again from that
 * vector, and the kill test runs. The pull strength lives in duration_on_edge: it ramps up the
 * longer the player lingers and resets whenever they leave the neighbourhood.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace DralaTra.BoardPieces
{
    public class Hole : BoardPiece
    {
        /// <summary>
        /// Scratch tile reused by the neighbourhood scan in update.
        /// </summary>
        Point chk_position;
		Point temp_pnt = default(Point);
        private static Vector2[] pull_positions;
        private Rectangle danger_spot;
        /// <summary>
        /// Pull ramp factor kept in [0,1]. It grows by 0.5 per second while the player is next to
        /// the hole and drops back to 0.25 when they are not.
        /// </summary>
        private float duration_on_edge;
        private bool player_ontop;

        /// <summary>
        /// Player's movement direction as last seen near the hole; it is written back onto the
        /// player when they die here.
        /// </summary>
        DIRECTION_8 moving_dir;

		public Hole(Dungeon dungeon, Point position, int id, int floor)
			: base(false, false, 1f, false, position, dungeon, id, floor, 0)
		{
            chk_position = default(Point);
			draw_data = new DrawData();
			draw_data.sprite = SpriteHolder.ground_hole;
			base.board_piece_type = type_hole;
            // Kill area in pixels, two tiles wide, starting one tile above and left of the hole
            // tile's origin. With the hole at tile (5,5) it covers 4·W up to 6·W on each axis,
            // where W is Room.TILE_WIDTH.
            danger_spot = new Rectangle(position.X * Room.TILE_WIDTH - Room.TILE_WIDTH, position.Y * Room.TILE_WIDTH - Room.TILE_WIDTH, Room.TILE_WIDTH * 2, Room.TILE_WIDTH * 2);
            // Offsets in row-major order, indices 0 to 8. update reads them backwards, so each
            // neighbour gets the vector pointing toward the hole and the centre gets (0,0). The
            // array is static, so every new hole reassigns the same table.
            pull_positions = new Vector2[] { 
                    new Vector2(-1, -1), new Vector2( 0, -1), new Vector2( 1, -1),
                    new Vector2(-1,  0), new Vector2( 0,  0), new Vector2( 1,  0),
                    new Vector2(-1,  1), new Vector2( 0,  1), new Vector2( 1,  1)
                };
		}

		#region update
		public override void update(GameTime game_time)
        {
            player_ontop = false;

            // Counts down from 8 as the scan walks the cells row by row. The top-left neighbour
            // (-1,-1) therefore reads pull_positions[8] = (1,1), which points back at the hole.
            int temp = 8;

            for(int y = position_current.Y-1; y <= position_current.Y+1; y++)
            {
                for(int x = position_current.X - 1; x <= position_current.X + 1; x++)
                {
                    chk_position.X = x;
                    chk_position.Y = y;

                    if (chk_position == dungeon.player.position_current)
                    {
                        player_ontop = true;

                        if (dungeon.player.isDying)
                        {
                            // While the player's death animation runs, the pull is scaled by the
                            // share of that animation still left, so the drag fades out as it
                            // ends.
                            duration_on_edge = MathHelper.Clamp(duration_on_edge + (float)game_time.ElapsedGameTime.TotalSeconds * 0.5f, 0f, 1f);
                            dungeon.player.position_current_vect += pull_positions[temp] * duration_on_edge * Room.TILE_WIDTH * dungeon.player.Speed * (float)game_time.ElapsedGameTime.TotalSeconds * (dungeon.player.draw_data.sprite.DurationLeft / dungeon.player.draw_data.sprite.TotalDuration);
                            // The tile is derived again from the moved pixel vector by rounding;
                            // for example, 5.6 tile widths becomes tile 6.
                            dungeon.player.position_current.X = (int)Math.Round((dungeon.player.position_current_vect.X) / Room.TILE_WIDTH, 0);
                            dungeon.player.position_current.Y = (int)Math.Round((dungeon.player.position_current_vect.Y) / Room.TILE_WIDTH, 0);
                        }
                        else
                        {
                            duration_on_edge = MathHelper.Clamp(duration_on_edge + (float)game_time.ElapsedGameTime.TotalSeconds * 0.5f, 0f, 1f);
                            dungeon.player.position_current_vect += pull_positions[temp] * duration_on_edge * Room.TILE_WIDTH * dungeon.player.Speed * (float)game_time.ElapsedGameTime.TotalSeconds;
                            dungeon.player.position_current.X = (int)Math.Round((dungeon.player.position_current_vect.X)/Room.TILE_WIDTH,0);
                            dungeon.player.position_current.Y = (int)Math.Round((dungeon.player.position_current_vect.Y) / Room.TILE_WIDTH, 0);
                        }

                        // The kill test uses the pixel vector after this frame's pull, not the
                        // tile.
                        if (playerInKillZone(ref danger_spot, ref dungeon.player.position_current_vect))
                        {
                            dungeon.player.moving_direction = moving_dir;
                            dungeon.player.onDeath(Player.death_by_ground_hole);
                        }
                    }

                    temp--;

                    // Compared against the tile after the pull, so moving_dir is refreshed only
                    // while the player still stands in this cell. The kill test above uses the
                    // value saved earlier.
                    if (chk_position == dungeon.player.position_current)
                    {
                        moving_dir = dungeon.player.moving_direction;
                    }
                }
            }

            if(!player_ontop)
            {
                // The next approach restarts the ramp from 0.25 rather than from 0.
                duration_on_edge = 0.25f;
            }
        }

        protected bool playerInKillZone(ref Rectangle kill_spot, ref Vector2 player_position)
        {
			// The vector is truncated to whole pixels before the rectangle test.
			temp_pnt.X = (int)player_position.X;
			temp_pnt.Y = (int)player_position.Y;

            if (kill_spot.Contains(temp_pnt))
            {
                return true;
            }

            return false;
        }
		#endregion

		#region draw
		public override void draw(List<DrawData> layer, GameTime game_time)
        {
            draw_data.sprite.update(game_time);
            
            draw_data.draw_position = Camera.DrawPosition(Point.Zero, position_current, Point.Zero, 0f);
            Point p = default(Point);
            p.X = (int)draw_data.draw_position.X;
            p.Y = (int)draw_data.draw_position.Y;

            layer.Add(draw_data);
        }
		#endregion
	}
}
