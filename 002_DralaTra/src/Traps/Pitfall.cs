/*
 * A pitfall trap on a 60-pixel tile grid that cracks during a timed countdown and then becomes a
 * hole that pulls in and kills the player. The constructor picks a hole tile from the matching
 * neighbour colours, builds the shared static collision tables on first use, and shifts the chosen
 * table row to this trap's world position. When the player stands on the trap's grid point, update
 * signals every pitfall in the current room, and those in the same pitfall_group start counting
 * down together. While counting, a trap puffs dust and advances crack stages with sounds. At zero
 * it turns deadly, drags a player inside the tile toward the hole and calls onDeath when the
 * player's point enters a kill rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DralaTra;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra.Traps
{
    public class Pitfall : TrapSpot
    {
        /// <summary>
        /// Seconds left before the trap turns deadly. It counts down only while active and is
        /// clamped to 0 when it runs out.
        /// </summary>
        private double time_left;
        /// <summary>
        /// The countdown length starts at 2, but onActive replaces it based on the group size.
        /// </summary>
        private double time_max = 2;
        /// <summary>
        /// Seconds since the last dust puff; a puff fires each time this passes 0.7.
        /// </summary>
        private double dust_timer;
        /// <summary>
        /// active means onActive started the countdown; deadly means it finished, so the hole is
        /// drawn and collision runs. reset clears both flags.
        /// </summary>
        private bool active;
        private bool deadly;
        /// <summary>
        ///  This value is the color placement i.e. brown would have two insets to it and if a brown pitfall is nearby
        ///  it will be added to the other. When there are 3 or more of the same value then those pitfalls will work together
        ///  and when one is stepped on or activated the whole group is.
        /// </summary>
        public int pitfall_group;
        /// <summary>
        /// The sprite andhelper for drawing the post state of pitfall
        /// </summary>
        private DrawData crumble;
        /// <summary>
        /// The data used for the cracks of the pitfalls
        /// </summary>
        private DrawData crack;
        /// <summary>
        /// The data used for drawing the holes of the pitfalls
        /// </summary>
        private DrawData hole;
        /// <summary>
        /// The locations of the rectangles used in check of collisions for the player, relative to the trap's position
        /// </summary>
        public static Rectangle[][] kill_spots;
        /// <summary>
        /// The locations of the rectangles used in check of collisions for the player, relative to the trap's position
        /// </summary>
        public static Point[][] kill_spot_origin;
        /// <summary>
        /// The direction that the user will slip to when on the edge
        /// </summary>
        public static DIRECTION[][] kill_spot_direction;
        /// <summary>
        /// The direction that the player should be attracted to if they are close to the edge of the pitfall
        /// </summary>
        public static Vector2[] danger_spot_pulls;
        /// <summary>
        /// This trap's own copies of the static kill rectangles, moved into world pixels by
        /// setupRectangles.
        /// </summary>
        private Rectangle[] kill_spot;
        private DIRECTION[] slip_direction;
        /// <summary>
        /// The whole 60 by 60 tile around the trap's centre. While deadly, a player point inside it
        /// is pushed along danger_spot_pull.
        /// </summary>
        private Rectangle danger_spot;
        private Vector2 danger_spot_pull;
        /// <summary>
        /// The amount in seconds the player has stayed on the edge. This will be used to scale the removed pullback so they don't stay suspending in the air
        /// </summary>
        public static float duration_on_edge;
        /// <summary>
        /// If the player is on the pitfall
        /// </summary>
        public static bool on_pitfall;
        /// <summary>
        /// Per-trap Random used for the dust start time, the dust force and the dust flag.
        /// </summary>
        private Random random;
        /// <summary>
        /// Integer value of the hole tile, used as the row into every static table, so it must be
        /// one of the 13 rows setupKillSpots fills.
        /// </summary>
        private int index;
        /// <summary>
        /// Four time_left thresholds at which the crack sprite advances; onActive fills them.
        /// </summary>
        private double[] change_crack;
        /// <summary>
        /// Crack stage, from 0 to 3. It indexes pitfall_crack and forms the crack sound name.
        /// </summary>
        private int currrent_crack;
        
        /// <summary>
        /// If the player activated the pitfall then this only plays sound effects
        /// </summary>
        private bool activator;

        public Pitfall(Point position, bool been_hit, int trap_type, Dungeon dungeon, Color[] adj_color,Color pitfall_color)
            : base(position, been_hit, trap_type, dungeon)
        {
            this.time_left = time_max;
            this.active = false;
            this.deadly = false;
            this.random = new Random();
            this.crumble = new DrawData();
            // The breaking animation is started and stepped per trap, so each pitfall takes
            // copySprite of it.
            this.crumble.sprite = SpriteHolder.pitfall_breaking.copySprite();
            this.crack = new DrawData();
            this.crack.sprite = SpriteHolder.pitfall_crack[0];
            this.hole = new DrawData();
            TRANSITION_TILE tile = holeTile(adj_color, pitfall_color);
            this.hole.sprite = SpriteHolder.pitfallHole(tile);
            this.change_crack = new double[4];
            // The tables are static and built once by the first pitfall constructed; later
            // pitfalls reuse them.
            if (Pitfall.kill_spots == null)
                setupKillSpots();

            // This must be set before setupRectangles, which reads every table at this row.
            this.index = (int)tile;
            setupRectangles();
        }

        private void setupRectangles()
        {
            // Example: a trap at grid (2,3) with row 3 takes (0,0,38,60) at offset (-30,-30),
            // giving X = 0 - 30 + 120 = 90 and Y = 0 - 30 + 180 = 150, so the rectangle is
            // (90,150,38,60).
            this.kill_spot = new Rectangle[Pitfall.kill_spots[index].Length];
            // The tile is centred on position times 60; for (2,3) this gives (90,150,60,60).
            this.danger_spot = new Rectangle(position.X * 60 - 30, position.Y * 60 - 30, 60, 60);
            this.danger_spot_pull = danger_spot_pulls[index];
            this.slip_direction = Pitfall.kill_spot_direction[index];
            for (int i = 0; i < kill_spot.Length; i++)
            {
                this.kill_spot[i] = Pitfall.kill_spots[index][i];
                this.kill_spot[i].X += Pitfall.kill_spot_origin[index][i].X + position.X * 60;
                this.kill_spot[i].Y += Pitfall.kill_spot_origin[index][i].Y + position.Y * 60;
            }
        }
        private void setupKillSpots()
        {
            // There are 13 rows, one per hole tile value. Rows 0 to 8 hold one kill rectangle and
            // rows 9 to 12 hold two, each placed by an offset from the tile centre. Rows 5 to 12
            // list two slip directions.
            Pitfall.kill_spots = new Rectangle[13][];
            Pitfall.kill_spot_origin = new Point[13][];
            Pitfall.kill_spot_direction = new DIRECTION[13][];
            Pitfall.danger_spot_pulls = new Vector2[13];
            //Fill empty
            //centered
            //0
            Pitfall.kill_spots[0] = new Rectangle[1];
            Pitfall.kill_spot_origin[0] = new Point[1];
            Pitfall.kill_spot_direction[0] = new DIRECTION[1];
            // Row 0 covers the whole tile and has a zero pull, so the player is killed on contact
            // but never dragged.
            Pitfall.kill_spots[0][0] = new Rectangle(0, 0, 60, 60);
            Pitfall.kill_spot_origin[0][0] = new Point(-30, -30);
            Pitfall.kill_spot_direction[0][0] = DIRECTION.UP;
            Pitfall.danger_spot_pulls[0] = new Vector2(0.0f, 0.0f);
            //Edges
            //left side
            //3
            Pitfall.kill_spots[3] = new Rectangle[1];
            Pitfall.kill_spot_origin[3] = new Point[1];
            Pitfall.kill_spot_direction[3] = new DIRECTION[1];
            // Edge rows use a 38-pixel strip instead of the full 60 and pull one unit along a
            // single axis.
            Pitfall.kill_spots[3][0] = new Rectangle(0, 0, 38, 60);
            Pitfall.kill_spot_origin[3][0] = new Point(-30, -30);
            Pitfall.kill_spot_direction[3][0] = DIRECTION.LEFT;
            Pitfall.danger_spot_pulls[3] = new Vector2(-1.0f, 0.0f);
            //right side
            //4
            Pitfall.kill_spot_direction[4] = new DIRECTION[1];
            Pitfall.kill_spots[4] = new Rectangle[1];
            Pitfall.kill_spot_origin[4] = new Point[1];
            Pitfall.kill_spots[4][0] = new Rectangle(0, 0, 38, 60);
            Pitfall.kill_spot_origin[4][0] = new Point(0, -38);
            Pitfall.kill_spot_direction[4][0] = DIRECTION.RIGHT;
            Pitfall.danger_spot_pulls[4] = new Vector2(1.0f, 0.0f);
            //bottom side
            //1
            Pitfall.kill_spots[1] = new Rectangle[1];
            Pitfall.kill_spot_origin[1] = new Point[1];
            Pitfall.kill_spot_direction[1] = new DIRECTION[1];
            Pitfall.kill_spots[1][0] = new Rectangle(0, 0, 60, 38);
            Pitfall.kill_spot_origin[1][0] = new Point(-30, 0);
            Pitfall.kill_spot_direction[1][0] = DIRECTION.DOWN;
            Pitfall.danger_spot_pulls[1] = new Vector2(0.0f, 1.0f);
            //top side
            //2
            Pitfall.kill_spots[2] = new Rectangle[1];
            Pitfall.kill_spot_origin[2] = new Point[1];
            Pitfall.kill_spot_direction[2] = new DIRECTION[1];
            Pitfall.kill_spots[2][0] = new Rectangle(0, 0, 60, 38);
            Pitfall.kill_spot_origin[2][0] = new Point(-30, -38);
            Pitfall.kill_spot_direction[2][0] = DIRECTION.UP;
            Pitfall.danger_spot_pulls[2] = new Vector2(0.0f, -1.0f);
            //corners
            //outer
            //bottom right
            //6
            Pitfall.kill_spots[6] = new Rectangle[1];
            Pitfall.kill_spot_origin[6] = new Point[1];
            Pitfall.kill_spot_direction[6] = new DIRECTION[2];
            // Outer corners kill only in one 30 by 30 quadrant and pull diagonally at 0.5 per
            // axis.
            Pitfall.kill_spots[6][0] = new Rectangle(0, 0, 30, 30);
            Pitfall.kill_spot_origin[6][0] = new Point(-30, 0);
            Pitfall.kill_spot_direction[6][0] = DIRECTION.DOWN;
            Pitfall.kill_spot_direction[6][1] = DIRECTION.LEFT;
            Pitfall.danger_spot_pulls[6] = new Vector2(-0.5f, 0.5f);
            //bottom left
            //5
            Pitfall.kill_spots[5] = new Rectangle[1];
            Pitfall.kill_spot_origin[5] = new Point[1];
            Pitfall.kill_spot_direction[5] = new DIRECTION[2];
            Pitfall.kill_spots[5][0] = new Rectangle(0, 0, 30, 30);
            Pitfall.kill_spot_origin[5][0] = new Point(0, 0);
            Pitfall.kill_spot_direction[5][0] = DIRECTION.DOWN;
            Pitfall.kill_spot_direction[5][1] = DIRECTION.RIGHT;
            Pitfall.danger_spot_pulls[5] = new Vector2(0.5f, 0.5f);
            //top left
            //8
            Pitfall.kill_spots[8] = new Rectangle[1];
            Pitfall.kill_spot_origin[8] = new Point[1];
            Pitfall.kill_spot_direction[8] = new DIRECTION[2];
            Pitfall.kill_spots[8][0] = new Rectangle(0, 0, 30, 30);
            Pitfall.kill_spot_origin[8][0] = new Point(-30, -30);
            Pitfall.kill_spot_direction[8][0] = DIRECTION.UP;
            Pitfall.kill_spot_direction[8][1] = DIRECTION.LEFT;
            Pitfall.danger_spot_pulls[8] = new Vector2(-0.5f, -0.5f);
            //top right
            //7
            Pitfall.kill_spots[7] = new Rectangle[1];
            Pitfall.kill_spot_origin[7] = new Point[1];
            Pitfall.kill_spot_direction[7] = new DIRECTION[2];
            Pitfall.kill_spots[7][0] = new Rectangle(0, 0, 30, 30);
            Pitfall.kill_spot_origin[7][0] = new Point(0, -30);
            Pitfall.kill_spot_direction[7][0] = DIRECTION.UP;
            Pitfall.kill_spot_direction[7][1] = DIRECTION.RIGHT;
            Pitfall.danger_spot_pulls[7] = new Vector2(0.5f, -0.5f);
            //inner
            //top right
            //10
            Pitfall.kill_spots[10] = new Rectangle[2];
            Pitfall.kill_spot_origin[10] = new Point[2];
            Pitfall.kill_spot_direction[10] = new DIRECTION[2];
            // Inner corners join a 30 by 60 half with a 30 by 30 quadrant, covering three quarters
            // of the tile.
            Pitfall.kill_spots[10][0] = new Rectangle(0, 0, 30, 60);
            Pitfall.kill_spot_origin[10][0] = new Point(0, -30);
            Pitfall.kill_spots[10][1] = new Rectangle(0, 0, 30, 30);
            Pitfall.kill_spot_origin[10][1] = new Point(-30, -30);
            Pitfall.kill_spot_direction[10][0] = DIRECTION.RIGHT;
            Pitfall.kill_spot_direction[10][1] = DIRECTION.UP;
            Pitfall.danger_spot_pulls[10] = new Vector2(0.5f, -0.5f);
            //top left
            //9
            Pitfall.kill_spots[9] = new Rectangle[2];
            Pitfall.kill_spot_origin[9] = new Point[2];
            Pitfall.kill_spot_direction[9] = new DIRECTION[2];
            Pitfall.kill_spots[9][0] = new Rectangle(0, 0, 30, 60);
            Pitfall.kill_spot_origin[9][0] = new Point(-30, -30);
            Pitfall.kill_spots[9][1] = new Rectangle(0, 0, 30, 30);
            Pitfall.kill_spot_origin[9][1] = new Point(0, -30);
            Pitfall.kill_spot_direction[9][0] = DIRECTION.LEFT;
            Pitfall.kill_spot_direction[9][1] = DIRECTION.UP;
            Pitfall.danger_spot_pulls[9] = new Vector2(-0.5f, -0.5f);
            //bottom right
            //12
            Pitfall.kill_spots[12] = new Rectangle[2];
            Pitfall.kill_spot_origin[12] = new Point[2];
            Pitfall.kill_spot_direction[12] = new DIRECTION[2];
            Pitfall.kill_spots[12][0] = new Rectangle(0, 0, 30, 60);
            Pitfall.kill_spot_origin[12][0] = new Point(0, -30);
            Pitfall.kill_spots[12][1] = new Rectangle(0, 0, 30, 30);
            Pitfall.kill_spot_origin[12][1] = new Point(-30, 0);
            Pitfall.kill_spot_direction[12][0] = DIRECTION.RIGHT;
            Pitfall.kill_spot_direction[12][1] = DIRECTION.DOWN;
            Pitfall.danger_spot_pulls[12] = new Vector2(0.5f, 0.5f);
            //bottom left
            //11
            Pitfall.kill_spots[11] = new Rectangle[2];
            Pitfall.kill_spot_origin[11] = new Point[2];
            Pitfall.kill_spot_direction[11] = new DIRECTION[2];
            Pitfall.kill_spots[11][0] = new Rectangle(0, 0, 30, 60);
            Pitfall.kill_spot_origin[11][0] = new Point(-30, -30);
            Pitfall.kill_spots[11][1] = new Rectangle(0, 0, 30, 30);
            Pitfall.kill_spot_origin[11][1] = new Point(0, 0);
            Pitfall.kill_spot_direction[11][0] = DIRECTION.LEFT;
            Pitfall.kill_spot_direction[11][1] = DIRECTION.DOWN;
            Pitfall.danger_spot_pulls[11] = new Vector2(-0.5f, 0.5f);
        }
        /// <summary>
        /// Scans adjacent spots for position of the trap so we can
        /// figure out what tile we should load for the pitfall
        /// </summary>
        /// <param name="adj_color">Colors we need to check for</param>
        /// <param name="obj_color">Color we want to map in</param>
        /// <returns></returns>
        public TRANSITION_TILE holeTile(Color[] adj_color, Color obj_color)
        {
            // Bit i of this mask is set when adj_color[i] equals obj_color.
            int number = 0;

            for (int i = 0; i < adj_color.Length; i++)
            {
                if (adj_color[i] == obj_color)
                {
                    // Example: matches at indices 0, 1, 3 and 4 give 1 + 2 + 8 + 16 = 27, which
                    // returns CORNER_BR_OUT.
                    number += (int)Math.Pow(2, i);
                }
            }
            // Each tile accepts a few masks. Any mask not listed, such as 0 or 511 when all nine
            // match, returns SURROUNDED.
            switch (number)
            {
                case 504:
                case 508:
                case 505:
                case 509:
                    return TRANSITION_TILE.HORIZONTAL_UP;
                case 63:
                case 127:
                case 319:
                case 383:
                    return TRANSITION_TILE.HORIZONTAL_DOWN;
                case 219:
                case 223:
                case 475:
                case 479:
                    return TRANSITION_TILE.VERTICAL_RIGHT;
                case 438:
                case 439:
                case 502:
                case 503:
                    return TRANSITION_TILE.VERTICAL_LEFT;
                //corner tile
                case 216:
                case 217:
                case 472:
                case 473:
                    return TRANSITION_TILE.CORNER_TR_OUT;
                case 27:
                case 31:
                case 91:
                case 95:
                    return TRANSITION_TILE.CORNER_BR_OUT;
                case 54:
                case 310:
                case 55:
                case 311:
                    return TRANSITION_TILE.CORNER_BL_OUT;
                case 432:
                case 496:
                case 436:
                case 500:
                    return TRANSITION_TILE.CORNER_TL_OUT;
                //inner corner
                case 255:
                    return TRANSITION_TILE.CORNER_TL_IN;
                case 447:
                    return TRANSITION_TILE.CORNER_TR_IN;
                case 510:
                    return TRANSITION_TILE.CORNER_BR_IN;
                case 507:
                    return TRANSITION_TILE.CORNER_BL_IN;
                    
                default:
                    return TRANSITION_TILE.SURROUNDED;
            }
        }
        /// <summary>
        /// Resets the values for planning.
        /// </summary>
        /// <param name="gameover"></param>
        public override void reset(bool gameover)
        {
            // time_max keeps the value from the last onActive, so the countdown restarts from that
            // length.
            this.time_left = time_max;
            currrent_crack = 0;
            crack.sprite = SpriteHolder.pitfall_crack[0];
            active = false;
            deadly = false;
        }
        public override void onActive(GameTime game_time, int key_val)
        {
            // Every pitfall in the room receives the call, and only those whose pitfall_group
            // equals the key start.
            if (key_val != pitfall_group)
                return;

            Floor floor = dungeon.getCurrentFloor();
            // Larger groups get longer countdowns: with 3 traps, time_max = 0.75 + 3 × 0.20 = 1.35
            // s.
            time_max = 0.75 + floor.pitfall_group_totals[pitfall_group] * 0.20;
            time_left = time_max;
            for (int i = 0; i < this.change_crack.Length; i++)
            {
                // The thresholds are 75%, 50%, 25% and 0% of time_max; for 1.35 s that is 1.0125,
                // 0.675, 0.3375 and 0.
                this.change_crack[i] = (1.0 - (i+1) * 0.25)*time_max;
            }
            // Each pitfall reached clears this flag. Update sets it again after its loop, so only
            // the stepped-on trap plays the crack and collapse sounds.
            activator = false;
            crack.sprite = SpriteHolder.pitfall_crack[0];
            active = true;
            // A random start between 0 and 0.7 s staggers the first dust puff across the group.
            dust_timer = random.NextDouble() * 0.7;
            
        }
        public override void update(GameTime game_time)
        {
            // This triggers only while not active, when the player's grid point equals the trap's
            // position.
            if (!active && dungeon.player.position_current == position)
            {
                for (int i = 0; i < Camera.current_room.traps_in_room.Count; i++)
                {
                    // Only traps whose sprite_index is trap_pitfall are signalled.
                    if (Camera.current_room.traps_in_room[i].sprite_index == TrapSpot.trap_pitfall)
                        Camera.current_room.traps_in_room[i].onActive(game_time, this.pitfall_group);
                }
                // This must come after the loop, because onActive clears the flag on each pitfall
                // it reaches.
                this.activator = true;
               
                Game1.music_player.playSound("Pitfall1");
            }
            
            if (active)
            {
                time_left -= game_time.ElapsedGameTime.TotalSeconds;
                dust_timer += game_time.ElapsedGameTime.TotalSeconds;
                // Reaching zero collapses the trap. The !deadly guard plays the animation, sound
                // and dust once, and deadly then stays set until reset.
                if (time_left <= 0)
                {
                    if (!deadly)
                    {
                        this.crumble.sprite.startSprite(0);
                        if(activator)
                        Game1.music_player.playSound("Pitfall4");

                        dungeon.particle_engine.addDustParticle(Camera.WorldPosition(Point.Zero, position, Point.Zero, 0), Vector2.Zero, false);
                    }

                    // time_left is clamped to 0, and deadly is set before the crack check below,
                    // so the last threshold of 0 is never crossed while not deadly. The stage
                    // therefore stops at 3.
                    time_left = 0;
                    deadly = true;

                }
                if (!deadly && dust_timer > 0.70f)
                {
                    dust_timer -= 0.70f;

                    // Each axis is -1, 0 or 1 times random.Next(10, 10 × (stage + 1)). At stage 0
                    // that is Next(10,10), which is 10; at stage 3 it is 10 to 39. The last
                    // argument is true for 25 of the 101 possible draws.
                    dungeon.particle_engine.addDustParticle(Camera.WorldPosition(Point.Zero, position, Point.Zero, 0),
                        new Vector2(random.Next(-1, 2) * random.Next(10, 10 * (currrent_crack + 1)), random.Next(-1, 2) * random.Next(10, 10 * (currrent_crack + 1))), random.Next(0, 101) > 75);

                }
                // One stage advances per frame when time_left drops below the current threshold.
                if (!deadly && time_left < (change_crack[currrent_crack]))
                {
                    currrent_crack++;
                    if (activator)
                    {
                        // The stepping trap plays Pitfall1 to Pitfall3 as cracks advance and
                        // Pitfall4 at collapse.
                        Game1.music_player.playSound("Pitfall" + currrent_crack);
                    }
                    crack.sprite = SpriteHolder.pitfall_crack[currrent_crack];
                }


            }
            if (deadly)
            {
                // A player point anywhere in the tile sets the shared on_pitfall and is pushed
                // along the pull.
                if (playerInKillZone(ref danger_spot, ref dungeon.player.position_current_vect))
                {
                    on_pitfall = true;
                    if (dungeon.player.isDying)
                    {
                        // duration_on_edge grows 0.5 per second up to 1. draw resets it to 0.2
                        // while on_pitfall is false, so it reaches 1 after 1.6 s on the edge.
                        duration_on_edge = MathHelper.Clamp(duration_on_edge + (float)game_time.ElapsedGameTime.TotalSeconds * 0.5f, 0.0f, 1.0f);
                        // While dying, the push is further scaled by the fraction DurationLeft /
                        // TotalDuration of the player's sprite.
                        dungeon.player.position_current_vect += danger_spot_pull * duration_on_edge * 60.0f * dungeon.player.Speed * (float)game_time.ElapsedGameTime.TotalSeconds * (dungeon.player.draw_data.sprite.DurationLeft / dungeon.player.draw_data.sprite.TotalDuration);
                    }
                    else
                    {
                        duration_on_edge = MathHelper.Clamp(duration_on_edge + (float)game_time.ElapsedGameTime.TotalSeconds * 0.5f, 0.0f, 1.0f);
                        // Example: at 60 fps with duration_on_edge about 0.2, one frame moves the
                        // player about 0.2 × Speed along each pull axis.
                        dungeon.player.position_current_vect += danger_spot_pull * duration_on_edge * 60.0f * dungeon.player.Speed * (float)game_time.ElapsedGameTime.TotalSeconds;
                    }
                }
                // Each kill rectangle of this tile is tested against the player's truncated
                // integer position.
                for (int i = 0; i < kill_spots[index].Length; i++)
                {
                    if (playerInKillZone(ref kill_spot[i], ref dungeon.player.position_current_vect))
                    {
                        // The isAlive guard limits onDeath to one call. has_ben_hit is set on
                        // every frame the point is inside.
                        if (dungeon.player.isAlive)
                            dungeon.player.onDeath(BoardPieces.Player.death_by_trap_pitfall);
                       this.has_ben_hit = true;
                        
                    }
                }
            }
        }
        

        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            if (!on_pitfall)
                duration_on_edge = 0.2f;

            // Nothing is drawn until the group is triggered.
            if (active)
            {
                if (deadly)
                {
                    this.hole.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0);
                   
                    Point p;
                    // Culling tests only the draw position's point against camera_box.
                    p = new Point((int)this.hole.draw_position.X, (int)this.hole.draw_position.Y);

                    if (Camera.camera_box.Contains(p))
                    {
                        layer.Add(this.hole);
                    }
                    // The crumble animation advances here, whether or not the trap is on screen,
                    // and stops being added once its sprite stops running.
                    crumble.sprite.update(game_time);
                    if (crumble.sprite.running)
                    {
                        crumble.draw_position = this.hole.draw_position;
                        
                        if (Camera.camera_box.Contains(p))
                        {
                            layer.Add(this.crumble);
                        }
                    }
                }
                else
                {
                    // Before collapse only the current crack stage sprite is shown.
                    crack.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0);
                    Point p;
                    p = new Point((int)crack.draw_position.X, (int)crack.draw_position.Y);

                    if (Camera.camera_box.Contains(p))
                    {
                        layer.Add(crack);
                    }
                }
               

                
            }
            
        }

    }
}
