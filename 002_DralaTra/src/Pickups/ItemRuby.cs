/*
 * Runs a ruby pickup that keeps wandering one cell at a time within five cells of where it
 * spawned, and pays the player 5000 gold when they share its cell. Each update starts a step if
 * none is in progress, and updateAfterMove chains the next step after each one finishes. move
 * gathers the free neighbouring cells and hands a random one to the dungeon, which performs the
 * move.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;


using Microsoft.Xna.Framework.Graphics;
using DralaTra.BoardPieces;

namespace DralaTra.Pickups
{
    class ItemRuby : BoardPiece
    {
        #region Constants

        const double sparkle_timer_max = 0.5;
        /// <summary>
        /// The largest straight-line distance, in cells, from start_position.
        /// </summary>
        const float ruby_radius = 5;
        
        #endregion Constants

        #region Fields
        public int item_value;
        double sparkle_timer;
        Vector2 start_position;

        System.Random ran;
     
        /// <summary>
        /// Requires an exact match with the player's current cell; being adjacent does not count.
        /// </summary>
        public bool playerOnTop()
        {
            if (dungeon.player.position_current == position_current)
            {
                return true;
            }
            return false;
        }

        #endregion Fields

        #region Methods

        public ItemRuby(Point position, Dungeon dungeon, int id, int floor) : 
            base(true, false, 1, false, position, dungeon, id, floor,0)
        {
            item_value = 5000;
            start_position =  new Vector2(position.X, position.Y);
            speed = 1f;

            ran = new Random();
            sparkle_timer = sparkle_timer_max;
        }
        public override void update(GameTime game_time)
        {
            // Runs again every frame while idle, which also retries after move found no free cell.
            if (!Moving)
            {
                move();
            }

            // The sparkle timer counts down from 0.5 and is topped up once it reaches zero.
            if (sparkle_timer <= 0)
            {
                sparkle_timer += sparkle_timer_max;
            }
            sparkle_timer -= game_time.ElapsedGameTime.TotalSeconds;

            // Player can pickup item checking
            if (playerOnTop())
            {
                // Give player value
                var player = dungeon.player;
                player.addGold(item_value);

                // Remove from floor
                var floor = dungeon.getCurrentFloor();
                // Clears both the id grid cell and the board_pieces slot; base.update still runs
                // for this frame.
                floor.id_board_piece[position_current.X, position_current.Y] = -1;
                floor.board_pieces[id] = null;
            }
            
            base.update(game_time);
        }

        protected override void updateAfterMove(GameTime game_time)
        {
            move();
        }

        void move()
        {
            // Find appropriate path
            List<int> rand_move_dir = new List<int>(4);
            Floor floor = dungeon.getCurrentFloor();
            // Find empty spot
            for (int i = 0; i < directions.Length; i++)
            {
                Point next_pos;
                next_pos = new Point();
                next_pos.X = position_current.X + directions[i].X;
                next_pos.Y = position_current.Y + directions[i].Y;

                // A cell qualifies only with no wall, no switch acting as a wall and no board
                // piece, trap or pickup, and within range; for example, with spawn (10,10) and the
                // ruby at (14,13), the cell (15,13) lies about 5.83 away and is rejected.
                if (!floor.walls[next_pos.X, next_pos.Y]
                    &&
                    !floor.switchActingAsWall(next_pos)
                    &&
                    floor.id_board_piece[next_pos.X, next_pos.Y]  == -1
                    &&
                    floor.id_traps[next_pos.X, next_pos.Y] == -1
                    &&
                    floor.id_pickups[next_pos.X, next_pos.Y] == -1
                    &&
                    /* Only go as far from the original spawn point */
                    Vector2.Distance(new Vector2(next_pos.X, next_pos.Y), start_position) <= ruby_radius
                    )
                {
                    rand_move_dir.Add(i);
                }
            }

            // Pick a random dir if there's an available path
            if (rand_move_dir.Count > 0)
            {
                // The upper bound of ran.Next is exclusive, so every collected direction is
                // equally likely to be picked.
                dungeon.moveBoardPiece(this,
                    directions[rand_move_dir[ran.Next(0, rand_move_dir.Count)]],
                    /* Only can touch jewel when it stops next to a player */
                    false);
            }
        }


        #endregion Methods
    }
}
