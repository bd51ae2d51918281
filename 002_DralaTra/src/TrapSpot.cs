using System;
using System.Collections.Generic;
using System.Linq;
using DralaTra;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace DralaTra
{
    /// <summary>
    /// This class will act as a base for creating our traps
    /// </summary>
    public class TrapSpot
    {
        /// <summary>
        /// The constructor stores the trap type as sprite_index, so these ids also select sprites.
        /// </summary>
        public const int trap_arrow = 0;
        public const int trap_pitfall = 1;
        public const int trap_spike = 2;
        public const int trap_flame = 3;
        public const int trap_rock = 4;
        public const int trap_pitfall_open = 5;
        public const int trap_fal_spike_loose = 6;
        public const int trap_fal_spike_timed = 7;
        public const int trap_fal_spike_trigger = 8;

        /// <summary>
        /// Rectangle that will kill the player if they go into it
        /// </summary>
        public Rectangle kill_zone;
        /// <summary>
        /// Rectangle that will slow the player while inside
        /// </summary>
        public Rectangle danger_zone;
        /// <summary>
        /// the points for the kill rectangle relative to the trap position
        /// </summary>
        public Point kill_zone_origin;
        /// <summary>
        /// the points for the danger rectangle relative to the trap position
        /// </summary>
        public Point danger_zone_origin;
        /// <summary>
        /// the position of the trap
        /// </summary>
        public Point position;
        /// <summary>
        /// the dungeon this should contain
        /// </summary>
        public Dungeon dungeon;

        public bool has_ben_hit;

        /// <summary>
        /// Scratch point reused by playerInKillZone for the truncated player position.
        /// </summary>
        protected Point temp_pnt;
        /// <summary>
        /// The index for which sprite should be drawn, usually correlated to the trap type
        /// </summary>
        public int sprite_index;
        /// <summary>
        /// Both zones start as zero-sized rectangles, and Contains is false for those until a
        /// subclass sizes them.
        /// </summary>
        public TrapSpot(Point position, bool been_hit, int trap_type, Dungeon dungeon)
        {
            this.dungeon = dungeon;
            this.position = position;
            has_ben_hit = been_hit;
            sprite_index = trap_type;
            kill_zone = new Rectangle();
            kill_zone_origin = new Point();
            danger_zone = new Rectangle();
            danger_zone_origin = new Point();
            temp_pnt = Point.Zero;
        }

        /// <summary>
        /// Only the dungeon reference is dropped; anything that later reads dungeon will get null.
        /// </summary>
        public virtual void dispose()
        {
            dungeon = null;
        }
        /// <summary>
        /// Kill zone is the check done for if the player should die
        /// </summary>
        /// <param name="kill_spot"></param>
        /// <param name="player_position"></param>
        /// <returns></returns>
        protected bool playerInKillZone(ref Rectangle kill_spot, ref Vector2 player_position)
        {
            // The casts truncate toward zero: (10.9, -0.5) tests the point (10, 0). Only this
            // single point is tested, not the player's bounds.
            temp_pnt.X = (int)player_position.X;
            temp_pnt.Y = (int)player_position.Y;
            // Contains includes the left and top edges and excludes the right and bottom ones.
            if (kill_spot.Contains(temp_pnt))
                return true;
            return false;
        }
        /// <summary>
        /// The base trap does nothing per frame; subclasses supply behaviour.
        /// </summary>
        public virtual void update(GameTime game_time)
        {
            
        }
        public virtual void draw(List<DrawData> layer, GameTime game_time)
        {
            
        }

        /// <summary>
        /// A secondary trap will activate this on its own
        /// </summary>
        /// <param name="game_time"></param>
        /// <param name="key_val">The key value so if a trap has not been passed over it won't activate</param>
        public virtual void onActive(GameTime game_time,int key_val)
        {
        }
        /// <summary>
        /// Reset the positions of the traps
        /// </summary>
        public virtual void reset(bool gameover)
        {

        }
    }
}
