/*
 * An always-active event that waits for the player to stand still. After 30 seconds without
 * movement in normal dungeon play, it fires a chain activation with one of five color keys, picked
 * at random, at the player's tile in the current room.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DralaTra.Events
{
    public class EventBanter : BaseEvent
    {
        /// <summary>
        /// Built in onCreation; update indexes it, so onCreation must run first.
        /// </summary>
        private List<Color> banter;
        private double timer;
        private Random ran;

        public EventBanter(Dungeon dungeon)
            : base(dungeon)
        {
            this.Active = true;
        }

        public override void onCreation(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            this.banter = new List<Color>(5);
            this.banter.Add(new Color(0, 22, 0));
            this.banter.Add(new Color(0, 23, 0));
            this.banter.Add(new Color(0, 24, 0));
            this.banter.Add(new Color(0, 25, 0));
            this.banter.Add(new Color(0, 26, 0));
            this.ran = new Random();
        }

        public override bool update(GameTime game_time)
        {
            // The idle timer grows each frame but goes back to 0 while the player moves or the
            // dungeon isn't in its NORMAL state.
            this.timer += game_time.ElapsedGameTime.TotalSeconds;
            if (this.dungeon.player.Moving || this.dungeon.gameState != DUNGEON_STATE.NORMAL)
            {
                this.timer = 0.0;
            }
            if (this.timer > 30.0)
            {
                this.timer = 0.0;
                // Random.Next excludes its upper bound, so each of the five keys can be picked.
                this.dungeon.event_handler.chainActivate(game_time, this.dungeon.player.position_current, this.banter[this.ran.Next(0, this.banter.Count)], this.dungeon.floors[this.dungeon.current_floor].current_room);
            }
            return false;
        }
    }
}
