/*
 * Watches the master chests in the current room and, when one finishes opening, fires an effect
 * chosen by that chest's item type. onRoomChange refills two parallel lists, the chests and their
 * last seen states, and keeps them in matching order. Each update compares each chest's live state
 * with the stored one and acts only when a chest moves from TO_BAR to DONE, so an effect runs once
 * per opening. Most effects apply only on GAS floors and start other events by colour key.
 */
using System.Collections.Generic;

namespace DralaTra.Events
{
    public class EventOnOpenChest : BaseEvent
    {

        Room room_ref;
        bool room_has_chest;

        List<DralaTra.Pickups.ItemMasterChest> current_chest;
        List<DralaTra.Pickups.CHEST_STATE> current_chest_state;

        EventHandlerGame event_handler;

        public EventOnOpenChest(Dungeon dungeon, EventHandlerGame event_handler) : base(dungeon)
        {
            this.event_handler = event_handler;
            Active = true;
            current_chest = new List<DralaTra.Pickups.ItemMasterChest>(2);
            current_chest_state = new List<DralaTra.Pickups.CHEST_STATE>(2);
        }

        public override bool update(Microsoft.Xna.Framework.GameTime game_time)
        {
            // Nothing happens until a room with at least one chest has been entered.
            if (!room_has_chest || room_ref == null)
            {
                return false;
            }

            for (int i = 0; i < current_chest.Count; i++)
            {
                // The effect fires only on the change itself, not while the chest stays DONE; the
                // stored state is refreshed afterwards for the next comparison.
                if (current_chest_state[i] == Pickups.CHEST_STATE.TO_BAR && current_chest[i].getState == Pickups.CHEST_STATE.DONE)
                {
                    //open
                    activateChest(current_chest[i], game_time);
                }

                current_chest_state[i] = current_chest[i].getState;
            }

            return false;
        }

        private void activateChest(DralaTra.Pickups.ItemMasterChest chest, Microsoft.Xna.Framework.GameTime game_time)
        {
            // Each GAS check reads the floor type from the level of the room's own floor.
            switch (chest.item_type)
            {
                case 105:
                    if (dungeon.floorType(room_ref.floor_ref.floor_level) == DUNGEON_TYPE.GAS)                    
                        event_handler.chainActivate(game_time, new Microsoft.Xna.Framework.Point(), new Microsoft.Xna.Framework.Color(0, 28, 0), room_ref);
                    break;
                case 106://blue
                    // A blue chest on a GAS floor sets switch_blue_down on the floor returned by
                    // getCurrentFloor, not on room_ref's floor, and tells the player to reload the
                    // switch direction.
                    if (dungeon.floorType(room_ref.floor_ref.floor_level) == DUNGEON_TYPE.GAS) {
                        Floor reset = dungeon.getCurrentFloor();
                        reset.switch_blue_down = true;
                        dungeon.player.reload_switch_dir = true;
                    }
                    break;

                case 107:
                    if (dungeon.floorType(room_ref.floor_ref.floor_level) == DUNGEON_TYPE.GAS)                    
                        event_handler.chainActivate(game_time, new Microsoft.Xna.Framework.Point(), new Microsoft.Xna.Framework.Color(0, 17, 0), room_ref);
                    break;

                case 108:
                    if (dungeon.floorType(room_ref.floor_ref.floor_level) == DUNGEON_TYPE.GAS)
                    {
                        event_handler.chainActivate(game_time, new Microsoft.Xna.Framework.Point(), new Microsoft.Xna.Framework.Color(0, 36, 0), room_ref);

                    }
                    // This completion is forced on every floor type, unlike the GAS-only chain
                    // just above.
                    event_handler.ForceEventComplete(new Microsoft.Xna.Framework.Color(9, 0, 0));
                    break;

                case 115:
                    // Type 115 sends key (0, 20, 0) whatever the floor type.
                    event_handler.chainActivate(game_time, new Microsoft.Xna.Framework.Point(), new Microsoft.Xna.Framework.Color(0, 20, 0), room_ref);
                    break;

                default:
                    break;                        
            }
        }

        public override void onRoomChange(Room leaving_room, Room entering_room)
        {
            room_ref = entering_room;

            // Both lists are cleared together so their indices stay matched for the new room.
            current_chest_state.Clear();
            current_chest.Clear();

            foreach(Pickup item in entering_room.items_in_room)
            {
                // Only items of type 116 are cast to master chests; their state at entry becomes
                // the starting value, so a chest that is already DONE does not fire.
                if (item.type == 116)
                {
                    current_chest.Add((Pickups.ItemMasterChest)item);
                    current_chest_state.Add(current_chest[current_chest.Count-1].getState);
                }
            }

            // room_has_chest is true only if at least one chest was found.
            if (current_chest.Count > 0)
            {
                room_has_chest = true;
            }
            else
            {
                room_has_chest = false;
            }

        }
    }
}
