/*
 * Runs the open-pitfall trap for one floor: each update checks the 3×3 tiles around the player
 * and, for each pitfall tile, first pulls the player toward it from a 60×60 danger area and then
 * kills them if they stand in one of that tile's kill rectangles. Kill rectangles, their slip
 * directions and pull vectors are shared static tables built once, indexed by the shape number
 * stored in floor_look's random_number. holeTile is a separate static helper that classifies a
 * tile's shape from its neighbours' colours. on_pitfall and duration_on_edge are static, so every
 * instance reads and writes the same values.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorlaLin.Graphics;
using DralaTra.BoardPieces;

namespace DralaTra.Traps {
	public class PitfallOpen {
		private Dungeon dungeon;
		private Player player;
		private Floor floor;
        
#region Static Variables */
		/// <summary>
		/// Indexed first by shape number (0 to 12), then by rectangle. Each rectangle is placed by
		/// adding the matching origin from kill_spot_origin to the tile's pixel centre (x * 60, y *
		/// 60).
		/// </summary>
		public static Rectangle[][] kill_spots;
		public static Point[][] kill_spot_origin;
		/// <summary>
		/// Slip direction for each kill rectangle of a shape; the player's moving direction is set
		/// from it on death.
		/// </summary>
		public static DIRECTION[][] kill_spot_direction;
		
		/// <summary>
		/// One pull vector per shape, multiplied in update by time on the edge and speed to drag
		/// the player toward the hole.
		/// </summary>
		public static Vector2[] danger_spot_pulls;
#endregion

#region Kill Zone Rectangles */
		private Rectangle kill_spot;
		private DIRECTION[] slip_direction;
#endregion

#region Danger Zone Rectangles */
		private Rectangle danger_spot;
		private Vector2 danger_spot_pull;
#endregion
        /// <summary>
        /// Grows while the player stays in a danger area and is capped at 1.5, so the pull gets
        /// stronger the longer they linger.
        /// </summary>
        public static float duration_on_edge = 0.0f;
		/// <summary>
		/// Set during update when the player is in any danger or kill area; when it ends false,
		/// duration_on_edge is reset.
		/// </summary>
		public static bool on_pitfall;

		public TRANSITION_TILE trans;

		public Point temp_pnt;

		public DIRECTION_8 moving_dir;

		public PitfallOpen(Dungeon dungeon, Floor floor) {
			this.dungeon = dungeon;
			this.floor = floor;

			this.player = this.dungeon.player;

			// The static tables are built only by the first instance; later instances reuse them.
			if (PitfallOpen.kill_spots == null) {
				this.setupKillSpots();
			}

			this.setupRectangles();
		}

		/// <summary>
		/// Builds a bitmask from adj_color, setting bit i when entry i equals obj_color, and maps
		/// particular masks to an edge or corner shape. For example, if entries 0 to 5 match, x is
		/// 1+2+4+8+16+32 = 63, which returns HORIZONTAL_DOWN. Masks outside the listed sets,
		/// including 0 when nothing matches, return SURROUNDED.
		/// </summary>
		public static TRANSITION_TILE holeTile(Color[] adj_color, Color obj_color) {
			int x = 0;
			for (int i = 0; i < adj_color.Length; ++i) {
				if (adj_color[i] == obj_color) {
					x += (int)Math.Pow(2, i);
				}
			}
			// HORIZONTAL_UP
			switch (x) {
				case 504:
				case 508:
				case 505:
				case 509:
					return TRANSITION_TILE.HORIZONTAL_UP;
			}
			
			// HORIZONTAL_DOWN
			switch (x) {
				case 63:
				case 127:
				case 319: 
				case 383: 
					return TRANSITION_TILE.HORIZONTAL_DOWN;
			}
			// VERTICAL_RIGHT
			switch (x) {
				case 219: 
				case 223: 
				case 475: 
				case 479:
					return TRANSITION_TILE.VERTICAL_RIGHT;
			}
			// VERTICAL_LEFT
			if ((x == 438) ||
				(x == 439) ||
				(x == 502) ||
				(x == 503)) {
				return TRANSITION_TILE.VERTICAL_LEFT;
			}
			// CORNER_TR_OUT
			if ((x == 216) ||
				(x == 217) ||
				(x == 472) ||
				(x == 473)) {
				return TRANSITION_TILE.CORNER_TR_OUT;
			}
			// CORNER_BR_OUT
			switch (x) {
				case 27:
				case 31: 
				case 91:
				case 95:
					return TRANSITION_TILE.CORNER_BR_OUT;
			}
			// CORNER_BL_OUT
			if ((x == 54) ||
				(x == 310) ||
				(x == 55) ||
				(x == 311)) {
				return TRANSITION_TILE.CORNER_BL_OUT;
			}
			// CORNER_TL_OUT
			if ((x == 432) ||
				(x == 496) ||
				(x == 436) ||
				(x == 500)) {
				return TRANSITION_TILE.CORNER_TL_OUT;
			}
			// CORNER_TL_IN
			if (x == 255) {
				return TRANSITION_TILE.CORNER_TL_IN;
			}
			// CORNER_TR_IN
			if (x == 447) {
				return TRANSITION_TILE.CORNER_TR_IN;
			}
			// CORNER_BR_IN
			if (x == 510) {
				return TRANSITION_TILE.CORNER_BR_IN;
			}
			// CORNER_BL_IN;
			if (x == 507) {
				return TRANSITION_TILE.CORNER_BL_IN;
			}

			return TRANSITION_TILE.SURROUNDED;
		}

#region Setup Code */
		/// <summary>
		/// Initialize all of the Rectangles that were created in the constructor.
		/// </summary>
		private void setupRectangles() {
			this.kill_spot = new Rectangle();
			
			this.danger_spot = new Rectangle();
			
			// Constructing any instance resets the shared edge timer.
			PitfallOpen.duration_on_edge = 0.00f;
		}

		/// <summary>
		/// Sets up the kill zones, slip directions and pulls for each pitfall tile shape.
		/// </summary>
		private void setupKillSpots() {
			// Thirteen shapes: 0 covers the full tile, 1 to 4 cover part of the tile with a single
			// slip direction, 5 to 8 use one 30×30 square with two directions, and 9 to 12 use two
			// rectangles.
			PitfallOpen.kill_spots = new Rectangle[13][];
			PitfallOpen.kill_spot_origin = new Point[13][];
			PitfallOpen.kill_spot_direction = new DIRECTION[13][];
			PitfallOpen.danger_spot_pulls = new Vector2[13];

			PitfallOpen.kill_spots[0] = new Rectangle[1];
			PitfallOpen.kill_spot_origin[0] = new Point[1];
			PitfallOpen.kill_spot_direction[0] = new DIRECTION[1];
			// Origin (-30, -30) with a 60×60 size makes shape 0 cover the whole tile around its
			// centre, and its pull is zero.
			PitfallOpen.kill_spots[0][0] = new Rectangle(0, 0, 60, 60);
			PitfallOpen.kill_spot_origin[0][0] = new Point(-30, -30);
			PitfallOpen.kill_spot_direction[0][0] = DIRECTION.UP;
			PitfallOpen.danger_spot_pulls[0] = new Vector2(0, 0);
			
			PitfallOpen.kill_spots[3] = new Rectangle[1];
			PitfallOpen.kill_spot_origin[3] = new Point[1];
			PitfallOpen.kill_spot_direction[3] = new DIRECTION[1];
			PitfallOpen.kill_spots[3][0] = new Rectangle(0, 0, 38, 60);
			PitfallOpen.kill_spot_origin[3][0] = new Point(-30, -30);
			PitfallOpen.kill_spot_direction[3][0] = DIRECTION.LEFT;
			PitfallOpen.danger_spot_pulls[3] = new Vector2(-1, 0);


			PitfallOpen.kill_spots[4] = new Rectangle[1];
			PitfallOpen.kill_spot_direction[4] = new DIRECTION[1];
			PitfallOpen.kill_spot_origin[4] = new Point[1];
			PitfallOpen.kill_spots[4][0] = new Rectangle(0, 0, 38, 60);
			PitfallOpen.kill_spot_origin[4][0] = new Point(0, -38);
			PitfallOpen.kill_spot_direction[4][0] = DIRECTION.RIGHT;
			PitfallOpen.danger_spot_pulls[4] = new Vector2(1, 0);


			PitfallOpen.kill_spots[1] = new Rectangle[1];
			PitfallOpen.kill_spot_origin[1] = new Point[1];
			PitfallOpen.kill_spot_direction[1] = new DIRECTION[1];
			PitfallOpen.kill_spots[1][0] = new Rectangle(0, 0, 60, 38);
			PitfallOpen.kill_spot_origin[1][0] = new Point(-30, 0);
			PitfallOpen.kill_spot_direction[1][0] = DIRECTION.DOWN;
			PitfallOpen.danger_spot_pulls[1] = new Vector2(0, 1);


			PitfallOpen.kill_spots[2] = new Rectangle[1];
			PitfallOpen.kill_spot_origin[2] = new Point[1];
			PitfallOpen.kill_spot_direction[2] = new DIRECTION[1];
			PitfallOpen.kill_spots[2][0] = new Rectangle(0, 0, 60, 38);
			PitfallOpen.kill_spot_origin[2][0] = new Point(-30, -38);
			PitfallOpen.kill_spot_direction[2][0] = DIRECTION.UP;
			PitfallOpen.danger_spot_pulls[2] = new Vector2(0, -1);
			
			// The direction array holds two entries but only one rectangle, and update reads slip
			// directions by rectangle index, so only the first direction is used on death.
			PitfallOpen.kill_spots[6] = new Rectangle[1];
			PitfallOpen.kill_spot_origin[6] = new Point[1];
			PitfallOpen.kill_spot_direction[6] = new DIRECTION[2];
			PitfallOpen.kill_spots[6][0] = new Rectangle(0, 0, 30, 30);
			PitfallOpen.kill_spot_origin[6][0] = new Point(-30, 0);
			PitfallOpen.kill_spot_direction[6][0] = DIRECTION.DOWN;
			PitfallOpen.kill_spot_direction[6][1] = DIRECTION.LEFT;
			PitfallOpen.danger_spot_pulls[6] = new Vector2(-0.5f, 0.5f);

			PitfallOpen.kill_spots[5] = new Rectangle[1];
			PitfallOpen.kill_spot_origin[5] = new Point[1];
			PitfallOpen.kill_spot_direction[5] = new DIRECTION[2];
			PitfallOpen.kill_spots[5][0] = new Rectangle(0, 0, 30, 30);
			PitfallOpen.kill_spot_origin[5][0] = new Point(0, 0);
			PitfallOpen.kill_spot_direction[5][0] = DIRECTION.DOWN;
			PitfallOpen.kill_spot_direction[5][1] = DIRECTION.RIGHT;
			PitfallOpen.danger_spot_pulls[5] = new Vector2(0.5f, 0.5f);
			
			PitfallOpen.kill_spots[8] = new Rectangle[1];
			PitfallOpen.kill_spot_origin[8] = new Point[1];
			PitfallOpen.kill_spot_direction[8] = new DIRECTION[2];
			PitfallOpen.kill_spots[8][0] = new Rectangle(0, 0, 30, 30);
			PitfallOpen.kill_spot_origin[8][0] = new Point(-30, -30);
			PitfallOpen.kill_spot_direction[8][0] = DIRECTION.UP;
			PitfallOpen.kill_spot_direction[8][1] = DIRECTION.LEFT;
			PitfallOpen.danger_spot_pulls[8] = new Vector2(-0.5f, -0.5f);

			PitfallOpen.kill_spots[7] = new Rectangle[1];
			PitfallOpen.kill_spot_origin[7] = new Point[1];
			PitfallOpen.kill_spot_direction[7] = new DIRECTION[2];
			PitfallOpen.kill_spots[7][0] = new Rectangle(0, 0, 30, 30);
			PitfallOpen.kill_spot_origin[7][0] = new Point(0, -30);
			PitfallOpen.kill_spot_direction[7][0] = DIRECTION.UP;
			PitfallOpen.kill_spot_direction[7][1] = DIRECTION.RIGHT;
			PitfallOpen.danger_spot_pulls[7] = new Vector2(0.5f, -0.5f);

			// Shapes 9 to 12 combine a 30×60 strip with a 30×30 square, each rectangle with its
			// own slip direction.
			PitfallOpen.kill_spots[10] = new Rectangle[2];
			PitfallOpen.kill_spot_origin[10] = new Point[2];
			PitfallOpen.kill_spot_direction[10] = new DIRECTION[2];
			PitfallOpen.kill_spots[10][0] = new Rectangle(0, 0, 30, 60);
			PitfallOpen.kill_spot_origin[10][0] = new Point(0, -30);
			PitfallOpen.kill_spots[10][1] = new Rectangle(0, 0, 30, 30);
			PitfallOpen.kill_spot_origin[10][1] = new Point(-30, -30);
			PitfallOpen.kill_spot_direction[10][0] = DIRECTION.RIGHT;
			PitfallOpen.kill_spot_direction[10][1] = DIRECTION.UP;
			PitfallOpen.danger_spot_pulls[10] = new Vector2(0.5f, -0.5f);

			PitfallOpen.kill_spots[9] = new Rectangle[2];
			PitfallOpen.kill_spot_origin[9] = new Point[2];
			PitfallOpen.kill_spot_direction[9] = new DIRECTION[2];
			PitfallOpen.kill_spots[9][0] = new Rectangle(0, 0, 30, 60);
			PitfallOpen.kill_spot_origin[9][0] = new Point(-30, -30);
			PitfallOpen.kill_spots[9][1] = new Rectangle(0, 0, 30, 30);
			PitfallOpen.kill_spot_origin[9][1] = new Point(0, -30);
			PitfallOpen.kill_spot_direction[9][0] = DIRECTION.LEFT;
			PitfallOpen.kill_spot_direction[9][1] = DIRECTION.UP;
			PitfallOpen.danger_spot_pulls[9] = new Vector2(-0.5f, -0.5f);

			
			PitfallOpen.kill_spots[12] = new Rectangle[2];
			PitfallOpen.kill_spot_origin[12] = new Point[2];
			PitfallOpen.kill_spot_direction[12] = new DIRECTION[2];
			PitfallOpen.kill_spots[12][0] = new Rectangle(0, 0, 30, 60);
			PitfallOpen.kill_spot_origin[12][0] = new Point(0, -30);
			PitfallOpen.kill_spots[12][1] = new Rectangle(0, 0, 30, 30);
			PitfallOpen.kill_spot_origin[12][1] = new Point(-30, 0);
			PitfallOpen.kill_spot_direction[12][0] = DIRECTION.RIGHT;
			PitfallOpen.kill_spot_direction[12][1] = DIRECTION.DOWN;
			PitfallOpen.danger_spot_pulls[12] = new Vector2(0.5f, 0.5f);

			
			PitfallOpen.kill_spots[11] = new Rectangle[2];
			PitfallOpen.kill_spot_origin[11] = new Point[2];
			PitfallOpen.kill_spot_direction[11] = new DIRECTION[2];
			PitfallOpen.kill_spots[11][0] = new Rectangle(0, 0, 30, 60);
			PitfallOpen.kill_spot_origin[11][0] = new Point(-30, -30);
			PitfallOpen.kill_spots[11][1] = new Rectangle(0, 0, 30, 30);
			PitfallOpen.kill_spot_origin[11][1] = new Point(0, 0);
			PitfallOpen.kill_spot_direction[11][0] = DIRECTION.LEFT;
			PitfallOpen.kill_spot_direction[11][1] = DIRECTION.DOWN;
			PitfallOpen.danger_spot_pulls[11] = new Vector2(-0.5f, 0.5f);

		}
#endregion

		/// <summary>
		/// The player's float position is truncated to whole pixels before the containment test, so
		/// the result depends on the integer point only.
		/// </summary>
		protected bool playerInKillZone(ref Rectangle kill_spot, ref Vector2 player_position) {
			this.temp_pnt.X = (int)player_position.X;
			this.temp_pnt.Y = (int)player_position.Y;

			if (kill_spot.Contains(this.temp_pnt)) {
				return true;
			}

			return false;
		}

		public void dispose() {
			this.dungeon = null;
			this.player = null;
			this.floor = null;
		}

		public void update(GameTime game_time) {
			PitfallOpen.on_pitfall = false;
			// Only the 3×3 tiles around the player's tile are checked, so distant pitfalls cost
			// nothing.
			for (int y = this.player.position_current.Y - 1; y <= this.player.position_current.Y + 1; ++y) {
				for (int x = this.player.position_current.X - 1; x <= this.player.position_current.X + 1; ++x) {
					if (this.floor.floor_look[x, y].type == FLOOR_LOOK.PITFALL) {
						
						// Create a Danger Zone to pull the player into
						// if they are too close to a pitfall.
						this.danger_spot.X = x * 60 - 30;
						this.danger_spot.Y = y * 60 - 30;
						this.danger_spot.Width = 60;
						this.danger_spot.Height = 60;

						if (this.playerInKillZone(ref this.danger_spot, ref this.dungeon.player.position_current_vect)) {
							PitfallOpen.on_pitfall = true;
							// While the death animation plays, the timer grows at 0.4 times the
							// normal rate and the pull fades as the sprite's remaining duration
							// runs out.
							if (this.dungeon.player.isDying) {
								PitfallOpen.duration_on_edge = MathHelper.Clamp(PitfallOpen.duration_on_edge + (float)game_time.ElapsedGameTime.TotalSeconds * 0.4f, 
										0, 1.5f);
								// For example, with shape 3's pull (-1, 0), duration_on_edge 0.5,
								// Speed 2 and a 1/60 second frame, the player moves 0.5 * 60 * 2 /
								// 60 = 1 pixel left; the dying case then scales that by
								// DurationLeft / TotalDuration.
								this.dungeon.player.position_current_vect += PitfallOpen.danger_spot_pulls[(int)this.floor.floor_look[x, y].random_number] * 
										PitfallOpen.duration_on_edge * 60 * this.dungeon.player.Speed * (float)game_time.ElapsedGameTime.TotalSeconds * (this.dungeon.player.draw_data.sprite.DurationLeft / this.dungeon.player.draw_data.sprite.TotalDuration);
							} else {
								PitfallOpen.duration_on_edge = MathHelper.Clamp(PitfallOpen.duration_on_edge + (float)game_time.ElapsedGameTime.TotalSeconds, 
										0, 1.5f);
								// On oil the multiplier is 100 instead of 60, so the player slides
								// toward the hole about 1.67 times as fast.
								if (this.dungeon.player.on_oil) {
									this.dungeon.player.position_current_vect += PitfallOpen.danger_spot_pulls[(int)this.floor.floor_look[x, y].random_number] * 
											PitfallOpen.duration_on_edge * 100 * this.dungeon.player.Speed * (float)game_time.ElapsedGameTime.TotalSeconds;
								} else {
									this.dungeon.player.position_current_vect += PitfallOpen.danger_spot_pulls[(int)this.floor.floor_look[x, y].random_number] * 
											PitfallOpen.duration_on_edge * 60 * this.dungeon.player.Speed * (float)game_time.ElapsedGameTime.TotalSeconds;
								}
							}
						}
						
						// Check through all of the potential Kill Zones
						// to see which applied to this Pitfall.
						this.slip_direction = PitfallOpen.kill_spot_direction[(int)this.floor.floor_look[x, y].random_number];
						for (int i = 0; i < PitfallOpen.kill_spots[(int)this.floor.floor_look[x, y].random_number].Length; ++i) {
							this.kill_spot.Height = PitfallOpen.kill_spots[(int)this.floor.floor_look[x, y].random_number][i].Height;
							this.kill_spot.Width = PitfallOpen.kill_spots[(int)this.floor.floor_look[x, y].random_number][i].Width;
							// The kill rectangle's top-left is the shape's origin offset from the
							// tile centre, using the same 60-pixel grid as the danger area.
							this.kill_spot.X = PitfallOpen.kill_spot_origin[(int)this.floor.floor_look[x, y].random_number][i].X + x * 60;
							this.kill_spot.Y = PitfallOpen.kill_spot_origin[(int)this.floor.floor_look[x, y].random_number][i].Y + y * 60;

							// Kill the player if they are in a Kill Spot.
							if (this.playerInKillZone(ref this.kill_spot, ref this.dungeon.player.position_current_vect)) {
								PitfallOpen.on_pitfall = true;
								// The DIRECTION value is doubled to get the DIRECTION_8 value
								// handed to the player before onDeath.
								this.moving_dir = (DIRECTION_8)((int)this.slip_direction[i] * 2);
								this.dungeon.player.moving_direction = this.moving_dir;
								this.dungeon.player.onDeath(Player.death_by_trap_open_pitfall);
							}

						}
					}
				}
			}
			// When the player touched no pitfall this frame, the timer restarts at 0.1 rather than
			// 0, so the next pull begins at a small nonzero strength.
			if (!PitfallOpen.on_pitfall) {
				PitfallOpen.duration_on_edge = 0.1f;
			}
		}
	}
}
