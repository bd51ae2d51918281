/*
 * A pillar board piece that is removed once its kill-all event is done. Each pillar takes a
 * sequential index, and the event color (11 + index, 0, 0) decides whether it starts dead and
 * whether it may be revived. It also decides whether entering a room with the pillar alive fires a
 * chained event and plays its death animation. Death swaps in a death sprite and shakes the room,
 * and updateDying reports completion when that sprite stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DralaTra;
using DralaTra.Events;

namespace DralaTra.BoardPieces
{
    public class GoldPillar : BoardPiece
    {
        private const int BASE_KILL_ALL_EVENT = 11;
        /// <summary>
        /// Shared by all instances; each constructor takes the current value and then increments
        /// it, so the first pillar checks event color (11, 0, 0), the second (12, 0, 0), and so on.
        /// </summary>
        public static int total_index = 0;

        public int gold_pillar;
        private EventHandlerGame evnts;

        public GoldPillar(Dungeon dungeon, Point position, int id, int floor)
            : base(false, false, 1.0f, true, position, dungeon, id, floor, 10)
        {
            gold_pillar = total_index;
            total_index++;
            evnts = dungeon.event_handler;
            if (evnts.checkEventCompleted(new Color(BASE_KILL_ALL_EVENT + gold_pillar, 0, 0)))
            {
                // A pillar whose event is already done is marked DEAD directly and returns before
                // any draw data is created.
                onDeath(-1);
                return;
            }

            draw_data = new DrawData();
            draw_data.sprite = SpriteHolder.FloorWall(TRANSITION_TILE.SURROUNDED).copySprite();
            draw_data.sprite.color.B = 0;
            draw_data.sprite.color.G = 225;
            draw_death = new DrawData();
            draw_death.sprite = SpriteHolder.monster_death.copySprite();

        }

        public override void onDeath(int death_type)
        {
            // -1 is the silent path, going straight to DEAD with no tremor or animation.
            if (death_type == -1)
            {
                bp_state = BP_STATE.DEAD;
                return;
            }

            // Keeps the death effects from playing twice.
            if (!isAlive)
                return;

            Camera.current_room.tremor_value += 10;
            draw_data = draw_death;
            draw_death.sprite.startSprite();

            base.onDeath(death_type);
        }

        public override void reActivateBP(bool gameover)
        {
            if (isAlive)
                return;

            // Revives only while the event is still open, so a pillar removed by a finished event
            // stays gone after a game over.
            if (!evnts.checkEventCompleted(new Color(BASE_KILL_ALL_EVENT + gold_pillar, 0, 0)))
            {
                base.reActivateBP(gameover);
            }
        }

        public override void onRoomEnter(Room room)
        {
            if (!isAlive)
                return;


            if (evnts.checkEventCompleted(new Color(BASE_KILL_ALL_EVENT + gold_pillar, 0, 0)))
            {
                // Fires the chained event with color (0, 11 + index, 0) at the player's tile in
                // this floor's current room, then runs the animated death with type 0.
                evnts.chainActivate(BoardPiece.frozen_time, dungeon.player.position_current, new Color(0, BASE_KILL_ALL_EVENT + gold_pillar, 0), dungeon.floors[floor].current_room);
                onDeath(0);
            }
        }

        /// <summary>
        /// Called during the Dying Phase, checks if dead.
        /// </summary>
        public override bool updateDying(GameTime game_time)
        {
            // Returns true once the death sprite has stopped running, which also sets the final
            // DEAD state.
            if (!draw_death.sprite.running)
            {
                bp_state = BP_STATE.DEAD;
                return true;

            }
            return false;
        }

        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            draw_data.sprite.update(game_time);
            // The position is interpolated between the previous, current and next tiles; its
            // integer point is tested against camera_box so that off-screen pillars are skipped.
            draw_data.draw_position = Camera.DrawPosition(this.position_prev, this.position_current, this.position_next, this.position_lerp);
            Point position = new Point((int)draw_data.draw_position.X, (int)draw_data.draw_position.Y);
            if (Camera.camera_box.Contains(position))
            {
                layer.Add(draw_data);
            }
        }

        public override void drawDying(List<DrawData> layer, GameTime game_time)
        {
            // Dying reuses draw, which now shows draw_death because onDeath replaced draw_data.
            draw(layer, game_time);
        }
    }
}
