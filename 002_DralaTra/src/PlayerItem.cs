/*
 * A base class for items the player places, holding their dungeon, floor, grid cell, world
 * position and one of three item types; its virtual update returns false and its draw methods draw
 * nothing unless overridden.
 */
using System.Collections.Generic;
using DorlaLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace DralaTra
{
    public class PlayerItem
    {
        public const int type_dynamite = 0;
        public const int type_ice_ring = 1;
        public const int type_water_bubble = 2;

        public Dungeon dungeon;
        public Vector2 world_position;
        public Point grid_position;
        public int floor;
        public int item_type;
        

        public PlayerItem(Dungeon dungeon, int floor, Point position, Vector2 world_position, int item_type)
        {
            this.dungeon = dungeon;
            this.world_position = world_position;
            this.grid_position = position;
            this.floor = floor;
            this.item_type = item_type;
        }

        public virtual bool update(GameTime game_time)
        {
            return false;
        }

        public virtual void drawBase(List<DrawData> layer)
        {

        }

        public virtual void drawTop(List<DrawData> layer)
        {

        }

        /// <summary>
        /// Compares squared distance with the squared sum of both radii, so no square root is
        /// taken, and touching counts as a hit. A unit at (0, 0) and an item at (30, 40) are 50
        /// apart, so radii 20 and 30 give 2500 &lt;= 2500 and return true.
        /// </summary>
        protected bool InKillZoneCircle(ref Vector2 unit_position, float bp_radius, float death_radius, Vector2 dynamite_position)
        {
            float result = (unit_position.X - dynamite_position.X) * (unit_position.X - dynamite_position.X);
            result += (unit_position.Y - dynamite_position.Y) * (unit_position.Y - dynamite_position.Y);
            float death_radius_combined = bp_radius + death_radius;
            death_radius_combined *= death_radius_combined;
            return result <= death_radius_combined;
        }
    }
}
