/*
 * Locks a room when the player triggers the event, and reports completion once every scorpion and
 * crab that was in the room at that moment has died. Deactivating unlocks the room and marks the
 * event done. A player death while it is active only unlocks the room, so the event can trigger
 * again later.
 */
using System.Collections.Generic;
using DorlaLin.Graphics;
using DorlaLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace DralaTra.Events
{
    public class EventKillAll : BaseEvent
    {
        private Room room_ref;
        private List<BoardPiece> bp;


        /// <summary>
        /// Constructor
        /// </summary>
        public EventKillAll(Dungeon dungeon)
            : base(dungeon)
        {
        }
        public override bool onPositionActivate(GameTime game_time, Point position, Room room)
        {
            if (Active || event_completed)
            {
                return false;
            }
            room_ref = room;
            bp = new List<BoardPiece>(8);

            // Only the three hostile types are tracked; other pieces do not hold the lock. If none
            // are found the list is empty and update returns true at once.
            foreach (BoardPiece bp_new in room.pieces_in_room)
            {
                switch (bp_new.board_piece_type)
                {
                    case BoardPiece.type_scorpion:
                    case BoardPiece.type_small_crab:
                    case BoardPiece.type_large_crab:
                        bp.Add(bp_new);
                        break;
                    default:
                        break;
                }
            }
            Active = true;
            room_ref.lockRoom();
            // Returns false in every case.
            return false; ;
        }

        public override bool update(GameTime game_time)
        {
            bool killed_all = true;
            foreach (BoardPiece bp_new in bp)
            {
                if (bp_new.isAlive)
                {
                    killed_all = false;
                    break;
                }
            }
            return killed_all;
        }

        public override void onDeactivate(GameTime game_time)
        {
            event_completed = true;
            Active = false;
            room_ref.unlockRoom();
        }

        public override void onPlayerDeath(bool gameover)
        {
            if (event_completed)
            {
                return;
            }
            // An event that was never triggered or is already finished leaves the room untouched.
            if (!Active)
            {
                return;
            }
            Active = false;
            room_ref.unlockRoom();
        }
    }
}
