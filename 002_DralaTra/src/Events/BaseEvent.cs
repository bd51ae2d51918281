/*
 * Base class for scripted dungeon events. Each event keeps an active flag, a completed flag and
 * two color keys: activate_events and dependant_events. The virtual hooks cover creation,
 * activation by position, color or chain, per-frame update and draw, deactivation, room and floor
 * changes, and player death. They do nothing by default, and the bool hooks return false, so
 * subclasses override only what they need.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace DralaTra.Events
{
    public class BaseEvent
    {
        public const string cue_fanfare = "Fanfare";
        public static BaseEvent camera_controller;
        private bool active;
        protected bool event_completed;
        public Color dependant_events;
        public Color activate_events;
        protected bool pillars_on;
        protected Dungeon dungeon;
        public bool Active
        {
            get
            {
                return this.active;
            }
            set
            {
                this.active = value;
            }
        }
        public bool EventCompleted
        {
            get
            {
                return this.event_completed;
            }
            set
            {
                this.event_completed = value;
            }
        }
        public bool PillarsOn
        {
            get
            {
                return this.pillars_on;
            }
        }
        public BaseEvent(Dungeon dungeon)
        {
            this.dungeon = dungeon;
            this.activate_events = Color.White;
            this.dependant_events = Color.White;
        }

        /// <summary>
        /// The given color fills exactly one key, chosen by activate; the other stays White.
        /// </summary>
        public BaseEvent(Dungeon dungeon, Color color, bool activate)
        {
            this.dungeon = dungeon;
            this.activate_events = Color.White;
            this.dependant_events = Color.White;
            if (activate)
            {
                this.activate_events = color;
                return;
            }
            this.dependant_events = color;
        }

        /// <summary>
        /// Sets both keys explicitly.
        /// </summary>
        public BaseEvent(Dungeon dungeon, Color dependant_color, Color activate_color)
        {
            this.dungeon = dungeon;
            this.dependant_events = dependant_color;
            this.activate_events = activate_color;
        }
        public virtual void onCreation(Microsoft.Xna.Framework.Content.ContentManager content)
        {
        }
        public virtual void onActivate(GameTime game_time, Point position, Room room, Color activating_color)
        {
        }
        public virtual bool onPositionActivate(GameTime game_time, Point position, Room room)
        {
            return false;
        }
        public virtual bool onChainActivate(GameTime game_time, Room room, Color activate_key)
        {
            return false;
        }
        /// <summary>
        /// The base reports false; EventOpening returns true once its timer runs out.
        /// </summary>
        public virtual bool update(GameTime game_time)
        {
            return false;
        }
        public virtual void draw(GameTime game_time)
        {
        }
        /// <summary>
        /// Only clears Active; EventCompleted is untouched, so a one-shot event must set it itself,
        /// as EventOpening does.
        /// </summary>
        public virtual void onDeactivate(GameTime game_time)
        {
            this.Active = false;
        }
        public virtual void onRoomChange(Room leaving_room, Room entering_room)
        {
        }
        /// <summary>
        /// Clears both flags, which lets a completed event be triggered again. Subclass fields such
        /// as timers are not reset here.
        /// </summary>
        public virtual void forceReset()
        {
            this.active = false;
            this.event_completed = false;
        }
        public virtual void onFloorChange(Room leaving_room, Room entering_room)
        {
        }
        public virtual void onPlayerDeath(bool gameover)
        {
        }
    }

}
