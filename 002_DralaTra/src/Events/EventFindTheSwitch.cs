/*
 * Locks a room until every button switch pickup in it is pressed down. Activation by position or
 * by a matching chain color records the room. While the camera shows that room, update re-checks
 * the switches every frame and either unlocks the room, with a fanfare when it opens, or locks it
 * again. The event completes when the player leaves the room after it has been unlocked. A player
 * death inside the room unlocks it and resets the event so it can trigger again.
 */
#region using

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DralaTra.Pickups;

#endregion

namespace DralaTra.Events
{
    public class EventFindTheSwitch : BaseEvent
    {
        int on_room;
        int on_floor;

        // Set on activate
        protected Room room_ref;

        // Set on update
        bool unlock_room;

        #region Constructor
        public EventFindTheSwitch(Dungeon dungeon)
            : base(dungeon)
        {
        }
        public EventFindTheSwitch(Dungeon dungeon, Color activate_events, bool active)
            : base(dungeon, activate_events, active)
        {
        }
        #endregion

        #region Event Activation
        public override bool onPositionActivate(GameTime game_time, Point position, Room room)
        {
            if (this.Active || event_completed)
            {
                return false;
            }

            this.room_ref = room;

            Active = true;

            return true;
        }

        public override bool onChainActivate(GameTime game_time, Room room, Color activate_key)
        {
            if (this.Active || dependant_events == Color.White)
            {
                return false;
            }

            if (activate_key != dependant_events)
            {
                return false;
            }
            room_ref = room;

            this.Active = true;

            return true;
        }

        #endregion

        #region Room/Floor Transitioning
        public override void onRoomChange(Room leaving_room, Room entering_room)
        {
            if (!Active || event_completed)
            {
                return;
            }
            // Completion needs both leaving the recorded room and the switches having been down on
            // the last check.
            if (leaving_room == room_ref && unlock_room)
            {
                    event_completed = true;
                    Active = false;
            }

            // Re-entering the room locks it again; update reopens it if the switches are still
            // down.
            if (entering_room == room_ref)
            {
                room_ref.lockRoom();
            }
        }
        public override void onFloorChange(Room leaving_room, Room entering_room)
        {
            if (!Active || event_completed)
            {
                return;
            }
            if (leaving_room == room_ref && unlock_room)
            {
                event_completed = true;
                Active = false;
            }
            if (entering_room == room_ref)
            {
                room_ref.lockRoom();
            }
        }

        public override void onPlayerDeath(bool gameover)
        {
            if (event_completed)
            {
                return;
            }

            // Only a death while the recorded room is current on its floor resets the event.
            if (room_ref == room_ref.floor_ref.current_room)
            {
                    this.Active = false;
                    this.event_completed = false;
                    room_ref.unlockRoom();
                    room_ref = null;
            }
        }

        #endregion

        #region update

        public override bool update(GameTime game_time)
        {

            // Switch checks pause whenever the recorded room is not the camera's current room.
            if (room_ref != Camera.current_room)
            {
                return false;
            }

            // Starts true so a room with no switch pickups unlocks at once; the first switch found
            // up ends the scan.
            unlock_room = true;

            foreach (Pickup p in room_ref.items_in_room)
            {
                if (p.type == Pickup.type_button_switch)
                {
                    ItemDoorSwitch ids = p as ItemDoorSwitch;
                    if (!ids.isDown)
                    {
                        unlock_room = false;
                        break;
                    }
                }
            }

            if (unlock_room)
            {
                // The fanfare plays only on the frame a locked room opens, not on every frame it
                // stays open.
                if (room_ref.Locked)
                {
                    Game1.music_player.playSound(cue_fanfare);
                }
                room_ref.unlockRoom();
            }
            else
            {
                room_ref.lockRoom();
            }

            return false;
        }
        #endregion
    }
}
