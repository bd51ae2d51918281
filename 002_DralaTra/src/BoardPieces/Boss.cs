/*
 * Chases the player across the floor grid with A* run on a background thread. Each updateAfterMove
 * steps one cell toward the first point of the most recent path, and starts a fresh search on a
 * new thread if none is running. The worker copies walls and Debrie-occupied cells into a blocking
 * grid, picks the goal and then overwrites the shared path field. The game thread therefore always
 * follows whatever the last finished search left. A boss that is not the final boss ends itself
 * once the dungeon's current floor differs from its own.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

using DralaTra;
using DorlaLin;
using System.Linq;
using System.Threading;

namespace DralaTra.BoardPieces
{
    class Boss : BoardPiece
    {
        /// <summary>
        /// If true then the event belongs to the final boss battle and he is not destroyed and doesnt 
        /// go anywhere
        /// </summary>
        public bool final_boss;

        /// <summary>
        /// Floor index this boss was placed on; pathfindingThread compares it with
        /// dungeon.current_floor to decide whether to chase or to die.
        /// </summary>
        private int current_floor;

        /// <summary>
        /// Created but not started in the constructor; an unstarted thread reports IsAlive false,
        /// so the first updateAfterMove starts it.
        /// </summary>
        private Thread astar_thread;
        ThreadStart astar_thread_start;

        /// <summary>
        /// Written by the worker thread and read on the game thread. It is null until a search
        /// finishes, or after a search found no route. path[0] is the first step after the boss's
        /// own cell, never the cell it stands on.
        /// </summary>
        private Point[] path;

        public Boss(Dungeon dungeon, Point position, int id, bool final_boss, int current_floor, int floor)
            : base(false, false, 1.0f, true, position, dungeon, id, floor, 0)
        {
            this.board_piece_type = type_freddy;
            this.board_piece_value = 1000000;
            this.current_floor = current_floor;

            astar_thread_start = new ThreadStart(pathfindingThread);
            astar_thread = new Thread(astar_thread_start);

            speed = 1.0f;   // Movement is 1.0 / speed

            this.final_boss = final_boss;
        }

        public override void update(GameTime game_time)
        {
        }

        protected override void updateAfterMove(GameTime game_time)
        {
            if (path != null)
            {
                if (path.Length >= 1)
                {
                    Point point_move_to = new Point();

                    // Turns the next waypoint into a one-cell offset: standing at (5,5) with
                    // path[0] at (6,5) gives (1,0).
                    point_move_to.X = (path[0].X - position_current.X);
                    point_move_to.Y = (path[0].Y - position_current.Y);

                    dungeon.moveBoardPiece(this, point_move_to, false);
                }
            }

            // A new search starts only after the previous thread has finished, so searches never
            // overlap; a finished Thread cannot be restarted, hence the new instance.
            if (!astar_thread.IsAlive)
            {
                astar_thread = new Thread(astar_thread_start);
                astar_thread.Start();
            }
        }

        public override void onDeath(int death_type)
        {
            if (astar_thread.IsAlive)
            {
                astar_thread.Abort();
            }
            base.onDeath(death_type);
        }

        /// <summary>
        /// Updates this if it is in the dying state
        /// </summary>
        /// <returns>
        /// True if the Unit is dead
        /// False if the Unit is still dying
        /// </returns>
        public override bool updateDying(GameTime game_time)
        {
            Floor floor = dungeon.getCurrentFloor();
            // A regular boss clears its entry in the piece table and its cell in the id grid, then
            // returns false.
            if (!final_boss)
            {
                floor.board_pieces[floor.id_board_piece[position_current.X, position_current.Y]] = null;
                floor.id_board_piece[position_current.X, position_current.Y] = -1;
            }
            else
            {
                return true;// The player should be in gameover so it doesnt matter
            }
            return false;
        }

        private void pathfindingThread()
        {
            #region Deciding which architecture to pass through
            // Blocked cells are floor walls plus any cell holding a Debrie piece; every other
            // board piece is treated as walkable.
            Floor floor = dungeon.getCurrentFloor();
            bool[,] walls = new bool[floor.floor_width, floor.floor_height];

            for (int y = 0; y < floor.floor_height; y++)
            {
                for (int x = 0; x < floor.floor_width; x++)
                {
                    walls[x, y] = floor.walls[x, y] || ((floor.id_board_piece[x, y] != -1) && (floor.board_pieces[floor.id_board_piece[x, y]] is Debrie));
                }
            }
            Point objective;
            #endregion

            // A final boss whose floor is not the current one searches toward Point.Zero instead
            // of the player.
            objective = Point.Zero;
            if (final_boss)
            {
                if (current_floor == dungeon.current_floor)
                {
                    objective = dungeon.player.position_current;
                }
            }
            else
            {
                // A regular boss left behind on another floor ends itself with death type -1 and
                // skips the search.
                if (current_floor != dungeon.current_floor)
                {
                    onDeath(-1);
                    return;
                }
                else
                {
                    objective = dungeon.player.position_current;
                }
            }

            floor = null;
            path = AStar(walls, objective);
        }

        /// <summary>
        /// Grid A* with four-way moves costing 1 each and Euclidean distance as the heuristic.
        /// Returns the steps from the start (exclusive) to objective (inclusive). If the boss
        /// already stands on objective it returns an empty array, and null if the open list runs
        /// out first.
        /// </summary>
        private Point[] AStar(bool[,] walls, Point objective)
        {
            List<ANode> closed_list = new List<ANode>(16);
            List<ANode> open_list = new List<ANode>();

            ANode start_node = new ANode(this.position_current);
            List<ANode> neighbours = new List<ANode>(4);

            start_node.g_value = 0;
            start_node.calcH_Value(objective);
            start_node.f_value = start_node.g_value + start_node.h_value;
            start_node.parent_node = null;

            open_list.Add(start_node);

            while (open_list.Count > 0)
            {
                // Picks the open node with the lowest f_value by a full scan; on ties the
                // earliest-added node wins, because only a strictly smaller value replaces q.
                ANode q = open_list[0];

                for (int i = 0; i < open_list.Count; i++)
                {
                    if (open_list[i].f_value < q.f_value)
                    {
                        q = open_list[i];
                    }
                }

                open_list.Remove(q);
                closed_list.Add(q);
                if (q.position == objective)
                {
                    // We found it, return this sucker
                    // Create path
                    List<Point> new_path = new List<Point>(open_list.Count);
                    // Walks parents back to the start node, whose parent is null and is therefore
                    // left out; reversing puts the first step at index 0. For start (2,2) and goal
                    // (4,2) the walk collects (4,2),(3,2) and returns [(3,2),(4,2)].
                    ANode temp_node = q;

                    while (temp_node.parent_node != null)
                    {
                        new_path.Add(temp_node.position);
                        temp_node = temp_node.parent_node;
                    }
                    new_path.Reverse();

                    return new_path.ToArray();
                }

                // Generate any leafs
                neighbours.Clear();
                for (int i = 0; i < 4; i++)// 4 directions
                {
                    // Offsets q's cell by one of the four entries of the inherited directions
                    // table.
                    Point direction = directions[i];
                    direction.X += (q.position.X);
                    direction.Y += (q.position.Y);

                    if (!walls[direction.X, direction.Y])
                    {
                        ANode successor = new ANode(direction);
                        successor.g_value = (q.g_value + 1);
                        successor.calcH_Value(objective);
                        successor.f_value = successor.g_value + successor.h_value;
                        successor.parent_node = q;

                        neighbours.Add(successor);
                    }
                }

                for (int i = 0; i < neighbours.Count; i++)
                {
                    ANode successor = neighbours[i];

                    ANode open_successor = null;
                    foreach (ANode node in open_list)
                    {
                        if (successor.position == node.position)
                        {
                            open_successor = node;
                            break;
                        }
                    }

                    // A successor is dropped when an open or closed node for the same cell already
                    // has an f_value no larger. Otherwise the older entries give way to it: an
                    // open node at (3,4) with f 7.2 is removed when a new one arrives with f 6.2.
                    if (open_successor != null)
                    {
                        if (open_successor.f_value <= successor.f_value)
                        {
                            continue;
                        }
                    }

                    ANode closed_successor = null;
                    foreach (ANode node in closed_list)
                    {
                        if (successor.position == node.position)
                        {
                            closed_successor = node;
                            break;
                        }
                    }

                    if (closed_successor != null)
                    {
                        if (closed_successor.f_value <= successor.f_value)
                        {
                            continue;
                        }
                    }

                    // List.Remove with null finds nothing to remove, so these calls only take
                    // effect when a matching node was found above.
                    open_list.Remove(open_successor);
                    closed_list.Remove(closed_successor);

                    open_list.Add(successor);
                }
            }

            // Reached when the open list empties without touching objective; path becomes null and
            // updateAfterMove skips moving until a later search succeeds.
            return null;
        }
    }
}
