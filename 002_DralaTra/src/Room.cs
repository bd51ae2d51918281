/*
 * Models one room of a floor: its world and grid bounds, the board pieces, pickups, traps and
 * activation spots inside it, and a three-state lock. Each update recomputes the room's energy
 * level from a base light value, the player's tablets and tokens, and a pending modifier, then
 * passes any activation spot the player stands on to the event handler. onEnter prepares pieces
 * and records the player's reload point, resetRoom restores pieces, pickups and traps, and
 * onLeaving silences piece sounds. The condition checks lock or unlock the room, and a sound cue
 * plays only when the lock state changes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using DralaTra.BoardPieces;
using DralaTra.Pickups;
using DorlaLin;

namespace DralaTra
{
    /// <summary>
    /// A tile position paired with a colour, handed to the event handler when the player stands on
    /// that tile.
    /// </summary>
    public struct RoomActivation
    {
        public Point position;
        public Color event_col;
        
        public RoomActivation(Point pos, Color event_type)
        {
            this.position = pos;
            this.event_col = event_type;
        }
    }

    public class Room
    {
        private const string ur_cue_name = "RoomUnlock";
        private const string lr_cue_name = "RoomLock";

        //Pixels a side of a tile
        public const int TILE_WIDTH = 60;

        //Top
        public int x_min_world;
        public int y_min_world;
        //Bottom
        public int x_max_world;
        public int y_max_world;

        //Top
        public byte x_min_grid;
        public byte y_min_grid;
        //Bottom
        public byte x_max_grid;
        public byte y_max_grid;

        public bool seen_room;

        public int room_size;

        //Energy levels
        public float energy_levels;

        public Random random;

        private float current_e_levels;
        private float modify_e_levels;

        public float current_e_base;

        public double tremor_value;

        private enum LOCK_STATE { OPEN, LOCKED, UNLOCKED }
        
        public ROOM_CONDITION current_condition;

        public Floor floor_ref;

        public DralaTra.BoardPieces.Player player_ref;

        public DralaTra.Events.EventHandlerGame event_handler;

        public Color room_data;

        /// <summary>
        /// OPEN and UNLOCKED both read as not locked through Locked; only LOCKED blocks.
        /// </summary>
        private LOCK_STATE locked;

        public List<BoardPiece> pieces_in_room;
        public List<Pickup> items_in_room;
        public List<TrapSpot> traps_in_room;

        public List<RoomActivation> room_activation;

        /// <summary>
        /// The setter adds to the pending modifier instead of replacing it, so assigning 1 and then
        /// 2 leaves 3 until updateEnergyLevels consumes and clears it.
        /// </summary>
        public float ModifyELevels
        {
            get { return modify_e_levels; }
            set { modify_e_levels += value; }
        }

        public void updateEnergyLevels()
        {
            // Counts gas-dungeon tablet pieces the player holds in enum order from TOP to CENTER,
            // stopping at the first one not held, so pieces after a gap are not counted.
            int missing_tabs = 0;

            for (DralaTra.Pickups.TABLET_PIECE i = DralaTra.Pickups.TABLET_PIECE.TOP; i <= DralaTra.Pickups.TABLET_PIECE.CENTER; i++)
            {
                if (!player_ref.hasTablet(DUNGEON_TYPE.GAS, i))
                {
                    break;
                }

                missing_tabs++;
            }

            // Each collected token lowers the energy by one more, like a tablet.
            if (player_ref.collected_token_purple)
                missing_tabs++;

            if (player_ref.collected_token_green)
                missing_tabs++;

            if (player_ref.collected_token_gold)
                missing_tabs++;

            // Example: energy_levels 5, two tablets, purple token, modifier 0.5 gives base 5 - 3 +
            // 0.5 = 2.5.
            current_e_base = energy_levels - missing_tabs + modify_e_levels;
            current_e_levels = current_e_base;
            // Adds jitter in [-0.25, 0.25), so the example above yields a level between 2.25 and
            // 2.75, re-rolled on every call.
            current_e_levels += ((float)this.random.NextDouble() - 0.5f) * 0.5f;

            // The modifier applies to one recomputation only.
            modify_e_levels = 0.0f;
        }

        public virtual void dispose()
        {
            this.floor_ref = null;
            this.player_ref = null;
        }

        public float energyLevel
        {
            get 
            {
                return current_e_levels;
            }
        }

        public bool Locked
        {
            get
            {
                if (locked == LOCK_STATE.LOCKED)
                    return true;
                return false;
            }
        }

        public void addActiveSpot(Point active, Color event_col)
        {
            room_activation.Add(new RoomActivation(active, event_col));
        }

        /*
         * World size
         */
        public int Width
        {
            get
            {
                return (x_max_world - x_min_world);
            }
        }

        public int Height
        {
            get
            {
                return (y_max_world - y_min_world);
            }
        }

        /*
         * Grid width
         */
        public int WidthGrid
        {
            get
            {
                return (x_max_grid - x_min_grid);
            }
        }

        public int HeightGrid
        {
            get
            {
                return (y_max_grid - y_min_grid);
            }
        }

        /// <summary>
        /// Bounds are inclusive on all four sides, so a point exactly on x_max_world counts as
        /// inside.
        /// </summary>
        public bool inRoom(Point position)
        {
            if (position.X < x_min_world || position.X > x_max_world ||
                position.Y < y_min_world || position.Y > y_max_world)
                return false;

            return true;
        }

        public List<Vector2> camera_positions = new List<Vector2>(2);

        public Room(Floor floor, Color room_data, DralaTra.BoardPieces.Player player, DralaTra.Events.EventHandlerGame evnt_handler)
        {
            // Bounds start inverted, with min 255 and max 0, so Width and Height are -255 until
            // real bounds are assigned.
            x_min_world = 255;
            y_min_world = 255;
            x_max_world = 0;
            y_max_world = 0;

            this.room_data = room_data;

            this.player_ref = player;

            this.current_condition = ROOM_CONDITION.NOTHING;

            this.items_in_room = new List<Pickup>(4);
            this.pieces_in_room = new List<BoardPiece>(4);
            this.room_activation = new List<RoomActivation>(4);
            this.traps_in_room = new List<TrapSpot>();

            this.locked = LOCK_STATE.OPEN;
            this.floor_ref = floor;

            this.random = new Random();

            this.event_handler = evnt_handler;

            // White rooms skip the lookup and keep energy_levels at 0; others index the dungeon's
            // light table by floor level times 255 plus the red channel, e.g. floor 2 with R 10
            // reads entry 520.
            if (room_data != Color.White)
            {
                this.energy_levels = player.dungeon.light_values[floor.floor_level * 255 + room_data.R];
            }
        }

        /// <summary>
        /// Restores the room to its starting state: the passed flag goes to every piece, pickup and
        /// trap so each can tell a game over from an ordinary reset, and the player's placed items
        /// and dynamite count are cleared first.
        /// </summary>
        public void resetRoom(bool gameover)
        {
            tremor_value = 0.0;
            floor_ref.player_items.Clear();
            player_ref.dynamite_on_screen = 0;
            player_ref.current_stick = null;
            foreach (BoardPiece bp in pieces_in_room)
            {
                bp.stopSound(gameover);
                bp.reActivateBP(gameover);
            }

            foreach (Pickup item in items_in_room)
            {
                item.resetPickup(gameover);
            }

            foreach(TrapSpot ts in traps_in_room)
            {
                ts.reset(gameover);
            }
        }

        public void onLeaving()
        {
            foreach (BoardPiece bp in pieces_in_room)
            {
                bp.stopSound(false); 
            }
        }

        /// <summary>
        /// Energy is refreshed before pieces react to entry, so onRoomEnter sees this room's
        /// current level.
        /// </summary>
        public void onEnter()
        {
            updateEnergyLevels();
            HUD.clearNotification();
            floor_ref.player_items.Clear();
            player_ref.dynamite_on_screen = 0;
            player_ref.current_stick = null;
            foreach (BoardPiece bp in pieces_in_room)
            {
                bp.setupAmbientCues();
                bp.onRoomEnter(this);
            }

            // Stores the entry position and blue switch state as the point the player returns to
            // on reload.
            player_ref.reload_position = player_ref.position_current;
            player_ref.reload_switch_dir = floor_ref.switch_blue_down;
        }

        /// <summary>
        /// Plays the unlock cue only when leaving LOCKED, so unlocking an OPEN or already UNLOCKED
        /// room is silent.
        /// </summary>
        public void unlockRoom()
        {
            if(locked == LOCK_STATE.LOCKED)
            {
                Game1.music_player.playSound(ur_cue_name);
            }

            locked = LOCK_STATE.UNLOCKED;
        }

        /// <summary>
        /// Plays the lock cue only on the transition into LOCKED, so repeated calls every frame
        /// don't replay it.
        /// </summary>
        public void lockRoom()
        {
            if (locked != LOCK_STATE.LOCKED)
            {
                Game1.music_player.playSound(lr_cue_name); 
            }

            locked = LOCK_STATE.LOCKED;
        }

        public void update(GameTime game_time)
        {
            // Tremor is cleared each frame so it only holds what this frame adds.
            tremor_value = 0.0;

            updateEnergyLevels();

            // checkActivation runs on every update while the player stays on a spot, not once per
            // arrival.
            foreach (RoomActivation ra in room_activation)
            {
                if (player_ref.position_current == ra.position)
                {
                    event_handler.checkActivation(game_time, ra.position, ra.event_col, this, false);
                }
            }
        }

        /// <summary>
        /// Unlocks when no piece is alive, including when the room has no pieces, but never locks
        /// the room.
        /// </summary>
        private void conKillAll()
        {
            bool all_dead = true;
            foreach (BoardPiece bp in this.pieces_in_room)
            {
                if(bp.isAlive)
                {
                    all_dead = false;
                    break;
                }
            }

            if (all_dead)
                unlockRoom();
        }

        /// <summary>
        /// Only button switches are checked, and all of them must be down; a room with none
        /// unlocks, while any raised switch locks it again.
        /// </summary>
        private void conFindSwitch()
        {
            bool switch_activated = true;
            ItemDoorSwitch ids;
            foreach (Pickup item in this.items_in_room)
            {
                if (item.type == Pickup.type_button_switch)
                {
                    ids = item as ItemDoorSwitch;
                    if (!ids.isDown)
                    {
                        switch_activated = false;
                        break;
                    }
                }
            }

            if (switch_activated)
                unlockRoom();
            else
                lockRoom();
        }

        /// <summary>
        /// Unlocks when no torch is lit and locks while any torch burns; a room without torches
        /// unlocks.
        /// </summary>
        private void conTorchOff()
        {
            bool activated = true;
            foreach (BoardPiece bp in this.pieces_in_room)
            {
                if (bp.board_piece_type == BoardPiece.type_torch && ((Torch)bp).isLit)
                {
                    activated = false;
                    break;
                }
            }

            if (activated)
                unlockRoom();
            else
                lockRoom();
        }

        /// <summary>
        /// The inverse of conTorchOff: every torch must be lit to unlock, and a room without
        /// torches unlocks.
        /// </summary>
        private void conTorchOn()
        {
            bool activated = true;
            foreach (BoardPiece bp in this.pieces_in_room)
            {
                if (bp.board_piece_type == BoardPiece.type_torch && !((Torch)bp).isLit)
                {
                    activated = false;
                    break;
                }
            }

            if (activated)
                unlockRoom();
            else
                lockRoom();
        }
    }
}
