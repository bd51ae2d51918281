/*
 * A breakable wall piece that sits on one tile and can only be destroyed while frozen. It marks
 * its tile as a wall in the floor grid whenever it is reactivated or its room is entered. Its
 * world position is set once from the tile, at 60 units per tile, and drawing never recomputes it.
 * The static transitionTile helper picks a TRANSITION_TILE variant from neighbouring colours; this
 * class itself only sets tile to SURROUNDED.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using DorlaLin;

namespace DralaTra.BoardPieces
{
    class Wall : BoardPiece
    {
        int level;

        public TRANSITION_TILE tile;

        public Wall(Dungeon dungeon, Point position, int id, int level)
            :base(true, true, 1, true, position, dungeon, id, level, 0)
        {
            this.level = level;
            draw_normal = new DrawData();
            tile = TRANSITION_TILE.SURROUNDED;
            // 30 is half of the 60-unit tile used for world_position below.
            bp_radius = 30;

            draw_normal.sprite = SpriteHolder.floor_wall_breakable.copySprite();
            draw_data = draw_normal;
            board_piece_type = 8;

            // Tile (3, 5) sits at world (180, 300); draw uses this value unchanged because the
            // wall never moves.
            world_position.X = position.X * 60;
            world_position.Y = position.Y * 60;
        }

        public override void reActivateBP(bool gameover)
        {
            // Restores the blocking cell before the base reset.
            dungeon.floors[floor].walls[position_current.X, position_current.Y] = true;
            base.reActivateBP(gameover);
        }

        public override void onDeath(int death_type)
        {
            if (!isAlive)
                return;

            //effects from getting killed
            if (isFrozen)
            {
                // Only a frozen wall breaks, with shaking and the frozen death animation that
                // updateDying waits on.
                Camera.current_room.tremor_value += 10;

                draw_frozen_death.sprite.startSprite(0);
                draw_data = draw_frozen_death;

                base.onDeath(death_type);
            }
            else
            {
                // An unfrozen wall survives any hit; a death_type of -1 also skips the
                // "Invincible" sound.
                if (death_type != -1)
                    Game1.music_player.playSound("Invincible", ref world_position, 480, dungeon.player.position_current_vect);
                return;
            }
        }

        public override void onRoomEnter(Room room)
        {
            if (!isAlive)
                return;

            // A surviving wall puts its blocking cell back on every room entry.
            dungeon.floors[floor].walls[position_current.X, position_current.Y] = true;
            draw_data = draw_normal;
            base.onRoomEnter(room);
        }

        public override bool updateDying(GameTime game_time)
        {
            // Dying ends when the frozen death sprite stops running.
            if (!draw_data.sprite.running)
            {
                bp_state = BP_STATE.DEAD;
                return true;
            }
            else
                return false;
        }

        public static TRANSITION_TILE transitionTile(Color[] adj_color, Color obj_color)
        {
            // Neighbours 3, 5 and 1 are checked against obj_color in that order, and the first
            // match picks the branch. A second index then picks the variant, often OUT when it is
            // not white and IN when it is. Index 4 is never read, and 7 matching alone gives
            // SURROUNDED. Branches that read index 8 need nine entries. For example, 3 and 5
            // matching with 1 white gives HORIZONTAL_DOWN.
            if (adj_color[3] == obj_color)
            {
                if (adj_color[5] == obj_color)
                {
                    if (adj_color[1] != Color.White)
                        return TRANSITION_TILE.HORIZONTAL_UP;
                    else
                        return TRANSITION_TILE.HORIZONTAL_DOWN;
                }
                else if (adj_color[7] == obj_color)
                {
                    if (adj_color[6] != Color.White)
                        return TRANSITION_TILE.CORNER_TR_OUT;
                    else
                        return TRANSITION_TILE.CORNER_TR_IN;
                }
                else
                {
                    if (adj_color[0] != Color.White)
                        return TRANSITION_TILE.CORNER_BR_OUT;
                    else
                        return TRANSITION_TILE.CORNER_BR_IN;
                }
            }
            else if (adj_color[5] == obj_color)
            {
                if (adj_color[7] == obj_color)
                {
                    if (adj_color[8] != Color.White)
                        return TRANSITION_TILE.CORNER_TL_OUT;
                    else
                        return TRANSITION_TILE.CORNER_TL_IN;
                }
                else
                {
                    if (adj_color[2] != Color.White)
                        return TRANSITION_TILE.CORNER_BL_OUT;
                    else
                        return TRANSITION_TILE.CORNER_BL_IN;
                }
            }
            else if (adj_color[1] == obj_color)
            {
                // Reached only when 1 matches and 3 and 5 do not; index 5 then decides, giving
                // VERTICAL_RIGHT when it is not white.
                if (adj_color[5] != Color.White)
                {
                    return TRANSITION_TILE.VERTICAL_RIGHT;
                }
                else
                {
                    return TRANSITION_TILE.VERTICAL_LEFT;
                }
            }
            else
            {
                return TRANSITION_TILE.SURROUNDED;
            }
        }

        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            draw_data.sprite.update(game_time);
            draw_data.draw_position = Camera.worldToScreenPosition(world_position);
            // The sprite is only queued when Camera.onScreen accepts the position with the
            // argument 30.
            if (Camera.onScreen(30, draw_data.draw_position))
                layer.Add(draw_data);
        }

        public override void drawDying(List<DrawData> layer, GameTime game_time)
        {
            draw(layer, game_time);
        }

        public override void drawFrozen(List<DrawData> layer, GameTime game_time)
        {
            // When frozen, the wall sprite goes in first, then the ice bottom and top at the tile
            // position.
            draw_data.sprite.update(game_time);
            draw_data.draw_position = Camera.worldToScreenPosition(world_position);
            draw_data.draw_position.Y -= 1; //offset it
            layer.Add(draw_data);

            draw_frozen_bot.sprite.update(game_time);
            draw_frozen_bot.draw_position = Camera.worldToScreenPosition(world_position);
            layer.Add(draw_frozen_bot);

            draw_frozen_top.sprite.update(game_time);
            draw_frozen_top.draw_position = draw_frozen_bot.draw_position;
            layer.Add(draw_frozen_top);
        }
    }
}
