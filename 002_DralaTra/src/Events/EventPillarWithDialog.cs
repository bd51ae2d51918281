/*
 * Breaks spinner monsters off their pillars one at a time after the player reaches a trigger. On
 * activation, each entry of depends decides whether the spinner type at the same index of
 * activate_types takes part. White skips the entry, Black always includes it, and any other color
 * includes it only once that event is completed. Matching spinners in the room are gathered into
 * per-type lists. update then breaks them off one every 0.15 seconds, dropping a type from
 * activate_colors when its list empties. Deactivation, room or floor changes and player death only
 * clear Active.
 */
#region using

using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using DralaTra.BoardPieces;

#endregion

namespace DralaTra.Events
{
    public class EventPillarWithDialog : BaseEvent
    {
        /// <summary>
        /// Seconds between releases; with only gold pending, three gold spinners break off at about
        /// 0.15, 0.30 and 0.45 seconds.
        /// </summary>
        const double timer_max = .15;
        private Room room_ref;
        List<MonsterSpinnerGold> bp_gld;
        List<MonsterSpinnerGreen> bp_grn;
        List<MonsterSpinnerPurple> bp_prp;

        double timer;
        Point position_activated;
        Vector2 world_position_activated;
        bool has_audio;

        CameraControls cenimatic;

        /// <summary>
        /// Read in step with activate_types: depends[i] gates activate_types[i], so depends must
        /// not be longer than activate_types. The constructors replace this default with depend_on.
        /// </summary>
        Color[] depends = new Color[]{new Color(11,0,0,0),
                                 new Color(12,0,0,0),
                                 new Color(13,0,0,0)};

        int[] activate_types = new int[]{0,6,7};
        List<int> activate_colors = new List<int>(); 

        public EventPillarWithDialog(Dungeon dungeon, Color[] depend_on)
            : base(dungeon)
        {
            this.depends = depend_on;
            has_audio = false;
        }

        public EventPillarWithDialog(Dungeon dungeon, Color[] depend_on, Color activate)
            : base(dungeon)
        {
            this.depends = depend_on;
            has_audio = false;
            has_audio = true;
            this.activate_events = activate;
        }

        public override void onCreation(ContentManager content)
        {
            cenimatic = new CameraControls(this);
            // Capacity 8 is only an initial size; the lists grow if a room holds more spinners.
            bp_gld = new List<MonsterSpinnerGold>(8);
            bp_grn = new List<MonsterSpinnerGreen>(8);
            bp_prp = new List<MonsterSpinnerPurple>(8);
        }

        public override bool onPositionActivate(GameTime game_time, Point position, Room room)
        {
            if (Active)
            {
                return false;
            }

            // The previous activation's selections are cleared so each trigger recomputes them for
            // the room it happens in.
            activate_colors.Clear();
            room_ref = room;
            position_activated = position;
            world_position_activated = Camera.WorldPosition(Point.Zero, position, Point.Zero, 0.0f);

            bp_gld.Clear();
            bp_grn.Clear();
            bp_prp.Clear();

            for (int i = 0; i < depends.Length; i++)
            {
                // White marks an unused slot.
                if (depends[i] == Color.White)
                   continue;

                if ((depends[i] == Color.Black) || dungeon.event_handler.checkEventCompleted(depends[i]))
                {
                    this.activate_colors.Add(activate_types[i]);
                }
            }

            // For each selected type, that type's spinners are added in room order, which is the
            // order they later break off.
            foreach (int i in this.activate_colors)
            {
                foreach (BoardPiece bp in room.pieces_in_room)
                {
                    switch (bp.board_piece_type)
                    {
                        case BoardPiece.type_spinner_gold:
                            if (i == BoardPiece.type_spinner_gold)
                            {
                                MonsterSpinnerGold msg = bp as MonsterSpinnerGold;
                                bp_gld.Add(msg);
                            }
                            break;
                        case BoardPiece.type_spinner_green:
                            if (i == BoardPiece.type_spinner_green)
                            {
                                MonsterSpinnerGreen msg = bp as MonsterSpinnerGreen;
                                bp_grn.Add(msg);
                            }
                            break;
                        case BoardPiece.type_spinner_purple:
                            if (i == BoardPiece.type_spinner_purple)
                            {
                                MonsterSpinnerPurple msg = bp as MonsterSpinnerPurple;
                                bp_prp.Add(msg);
                            }
                            break;
                    }
                }
            }


            Active = true;
            timer = EventPillarWithDialog.timer_max;

            // Returns has_audio, which only the constructor taking an activate color sets to true.
            return has_audio;
        }

        public override bool update(GameTime game_time)
        {

            // All types share one timer and each pending type subtracts the frame time from it, so
            // with two types pending the timer drops twice per frame.
            for (int i = 0; i < this.activate_colors.Count; i++)
            {
                switch (this.activate_colors[i])
                {
                    case BoardPiece.type_spinner_purple:
                        timer -= game_time.ElapsedGameTime.TotalSeconds;
                        if (timer < 0 && bp_prp.Count > 0)
                        {
                            timer += EventPillarWithDialog.timer_max;
                            bp_prp[0].breakFromPillar();
                            bp_prp.RemoveAt(0);
                            if (bp_prp.Count == 0)
                            {
                                // Removing the emptied type and stepping i back keeps the next
                                // entry from being skipped.
                                this.activate_colors.RemoveAt(i);
                                --i;
                            }
                        }
                        break;
                    case BoardPiece.type_spinner_green:
                        timer -= game_time.ElapsedGameTime.TotalSeconds;
                        if (timer < 0 && bp_grn.Count > 0)
                        {
                            timer += EventPillarWithDialog.timer_max;
                            bp_grn[0].breakFromPillar();
                            bp_grn.RemoveAt(0);
                            if (bp_grn.Count == 0)
                            {
                                this.activate_colors.RemoveAt(i);
                                --i;
                            }
                        }
                        break;
                    case BoardPiece.type_spinner_gold:
                        timer -= game_time.ElapsedGameTime.TotalSeconds;
                        if (timer < 0 && bp_gld.Count > 0)
                        {
                            timer += EventPillarWithDialog.timer_max;
                            bp_gld[0].breakFromPillar();
                            bp_gld.RemoveAt(0);
                            if (bp_gld.Count == 0)
                            {
                                this.activate_colors.RemoveAt(i);
                                --i;
                            }
                        }
                        break;
                }
            }

            // Always returns false; the event is stopped only through the hooks below clearing
            // Active.
            return false;
        }
        
        public override void onDeactivate(GameTime game_time)
        {
            this.Active = false;
        }

        public override void onRoomChange(Room leaving_room, Room entering_room)
        {
            this.Active = false;
        }

        public override void onPlayerDeath(bool gameover)
        {
            this.Active = false;
        }

        public override void onFloorChange(Room leaving_room, Room entering_room)
        {
            this.Active = false;
        }
    }
}
