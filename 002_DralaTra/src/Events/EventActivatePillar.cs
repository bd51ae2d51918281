/*
 * Releases spinner monsters from their pillars in a room, one after another, once the event is
 * triggered, either by a position in the room or by a chain key from another event. Both triggers
 * fill activate_colors from the depends table and then gather the room's matching spinner pieces
 * into one list per color. update counts down a single shared timer and breaks one pillar free
 * each time the timer falls below zero, dropping a color once its list is empty. The piece lists
 * are created in onCreation, so onCreation must run before either trigger. The deactivate, room,
 * floor and death hooks only clear Active, and the next trigger clears the lists.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DralaTra.BoardPieces;

namespace DralaTra.Events {
    /// <summary>
    /// Breaks the spinner monsters in the room free from their pillars, one at a time.
    /// Can depend on other events being completed.
    /// </summary>
    public class EventActivatePillar : BaseEvent {

        /// <summary>
        /// Parallel to activate_types by index: entry e decides whether type activate_types[e] is
        /// released. White skips the entry, Black releases it unconditionally, and any other color
        /// releases it only if the event with that key has completed. Both constructors replace
        /// this array with depend_on, which must have no more entries than activate_types or the
        /// trigger loops index past its end.
        /// </summary>
        private Color[] depends = {
                                      new Color(11, 0,0,0),
                                      new Color(12, 0,0,0),
                                      new Color(13, 0,0,0)
                                  };

        /// <summary>
        /// Seconds between releases: each trigger resets timer to this value, and update adds it
        /// back after each release.
        /// </summary>
        private const double timer_max = 0.15;
        /// <summary>
        /// update acts only on entries that equal one of the three spinner type constants in its
        /// switch.
        /// </summary>
        private int[] activate_types = { 0, 6, 7 }; //matches with board_piece type
        private Room room_ref;
        private List<MonsterSpinnerGold> bp_gld;
        private List<MonsterSpinnerGreen> bp_grn;
        private List<MonsterSpinnerPurple> bp_prp;
        private List<int> activate_colors = new List<int>(); // board piece types to activate
        /// <summary>
        /// One timer is shared by all colors, and each pending color subtracts the frame time in
        /// update, so with two colors pending it drains about twice as fast per frame.
        /// </summary>
        private double timer; // pretty much the speed that the pillars activate.
        
        /// <summary>
        /// Position of room activation.
        /// </summary>
        private Point position_activated;

        /// <summary>
        /// Computed from position_activated by Camera.WorldPosition; only the position trigger sets
        /// it.
        /// </summary>
        private Vector2 world_position_activated;

        /// <summary>
        /// Checks if this event include sound
        /// </summary>
        private bool has_audio;

        CameraControls cenimatic;

        /// <summary>
        /// Leaves activate_events and dependant_events unassigned here, and has_audio false, so
        /// both triggers return false.
        /// </summary>
        public EventActivatePillar(Dungeon dungeon, Color[] depend_on) : base(dungeon) {
            this.depends = depend_on;
            has_audio = false;
        }

        /// <summary>
        /// Passing Black for activate or dependant means none, and that field is left unassigned;
        /// this form makes both triggers return true.
        /// </summary>
        public EventActivatePillar(Dungeon dungeon, Color[] depend_on, Color activate, Color dependant) : base(dungeon) {
            depends = depend_on;
            if (activate != Color.Black) activate_events = activate;
            if (dependant != Color.Black) dependant_events = dependant;
            has_audio = true;
        }

        /// <summary>
        /// Creates the per-color lists that both triggers clear, so this must run before either
        /// trigger. A capacity of 8 is only a starting size, and a room with more pillars of one
        /// color grows its list.
        /// </summary>
        public override void onCreation(ContentManager content) {
            cenimatic = new CameraControls(this);
            bp_gld = new List<MonsterSpinnerGold>(8);
            bp_grn = new List<MonsterSpinnerGreen>(8);
            bp_prp = new List<MonsterSpinnerPurple>(8);
        }

        /// <summary>
        /// Ignored while running, so a second trigger cannot reset a release in progress; it
        /// returns false then and has_audio otherwise.
        /// </summary>
        public override bool onPositionActivate(GameTime game_time, Point position, Room room) {
            if (Active) return false;
            activate_colors.Clear();
            room_ref = room;
            position_activated = position;
            world_position_activated = Camera.WorldPosition(Point.Zero, position, Point.Zero, 0f);
            bp_gld.Clear();
            bp_grn.Clear();
            bp_prp.Clear();

            // figures out which color of pillar to spawn monsters from based on
            // what events have been completed.
            for (int e = 0; e < depends.Length; e++) {
                // For a table {Black, key A, White} with A not yet completed, only
                // activate_types[0] is added.
                if (depends[e] != Color.White) {
                    if (depends[e] == Color.Black || dungeon.event_handler.checkEventCompleted(depends[e])) {
                        activate_colors.Add((int)activate_types[e]);
                    }
                }
            }

            // finding all the pillars that should spawn the monsters
            foreach (int en in activate_colors) {
                // Pieces are listed in room.pieces_in_room order, which is the order update breaks
                // them free. Each piece matches at most one color, so no piece is listed twice.
                foreach (BoardPiece bp in room.pieces_in_room) {
                    switch (bp.board_piece_type) {
                        case (BoardPiece.type_spinner_gold):
                            if (en == BoardPiece.type_spinner_gold) {
                                MonsterSpinnerGold temp_bp = bp as MonsterSpinnerGold;
                                bp_gld.Add(temp_bp);
                            }
                            break;
                        case (BoardPiece.type_spinner_green):
                            if (en == BoardPiece.type_spinner_green) {
                                MonsterSpinnerGreen temp_bp = bp as MonsterSpinnerGreen;
                                bp_grn.Add(temp_bp);
                            }
                            break;
                        case (BoardPiece.type_spinner_purple):
                            if (en == BoardPiece.type_spinner_purple) {
                                MonsterSpinnerPurple temp_bp = bp as MonsterSpinnerPurple;
                                bp_prp.Add(temp_bp);
                            }
                            break;
                    }
                }
            }
            Active = true;
            // Starting at the full interval delays the first release by timer_max, about 0.15 s.
            timer = timer_max;
            return has_audio;
        }

        /// <summary>
        /// Works like onPositionActivate but answers only the key held in dependant_events, and it
        /// leaves the position fields unchanged.
        /// </summary>
        public override bool onChainActivate(GameTime game_time, Room room, Color activate_key) {
            if (Active) return false;
            if (activate_key != dependant_events)
                return false;
            activate_colors.Clear();
            room_ref = room;
            bp_gld.Clear();
            bp_grn.Clear();
            bp_prp.Clear();

            // figures out which color of pillar to spawn monsters from based on
            // what events have been completed.
            for (int e = 0; e < depends.Length; e++) {
                if (depends[e] != Color.White) {
                    if (depends[e] == Color.Black || dungeon.event_handler.checkEventCompleted(depends[e])) {
                        activate_colors.Add((int)activate_types[e]);
                    }
                }
            }

            // finding all the pillars that should spawn the monsters
            foreach (int en in activate_colors) {
                foreach (BoardPiece bp in room.pieces_in_room) {
                    switch (bp.board_piece_type) {
                        case (BoardPiece.type_spinner_gold):
                            if (en == BoardPiece.type_spinner_gold) {
                                MonsterSpinnerGold temp_bp = bp as MonsterSpinnerGold;
                                bp_gld.Add(temp_bp);
                            }
                            break;
                        case (BoardPiece.type_spinner_green):
                            if (en == BoardPiece.type_spinner_green) {
                                MonsterSpinnerGreen temp_bp = bp as MonsterSpinnerGreen;
                                bp_grn.Add(temp_bp);
                            }
                            break;
                        case (BoardPiece.type_spinner_purple):
                            if (en == BoardPiece.type_spinner_purple) {
                                MonsterSpinnerPurple temp_bp = bp as MonsterSpinnerPurple;
                                bp_prp.Add(temp_bp);
                            }
                            break;
                    }
                }
            }
            Active = true;
            timer = timer_max;
            return has_audio;
        }

        /// <summary>
        /// Each frame walks the pending colors: for each one it subtracts the frame time from the
        /// shared timer, and once the timer is below zero it breaks the first listed pillar of that
        /// color free.
        /// </summary>
        public override bool update(GameTime game_time) {
            for (int e = 0; e < activate_colors.Count; e++) {
                switch (activate_colors[e]) {
                    case (BoardPiece.type_spinner_purple):
                        timer -= game_time.ElapsedGameTime.TotalSeconds;
                        // At 60 fps a frame is about 0.0167 s, so from 0.15 a single pending color
                        // releases after about ten frames. Adding timer_max instead of assigning
                        // it keeps any overshoot: a long frame that leaves -0.2 gives -0.05, so
                        // the next color checked in the same frame can release too.
                        if (timer < 0d) {
                            // A color whose list is already empty is neither released nor removed
                            // here.
                            if (bp_prp.Count > 0) {
                                // reset timer
                                timer += timer_max;
                                // activate pillar
                                bp_prp[0].breakFromPillar();
                                // remove pillar
                                bp_prp.RemoveAt(0);
                                // Once its last pillar is gone the color leaves activate_colors,
                                // and e-- makes the loop revisit index e, which now holds the next
                                // color, instead of skipping it.
                                if (bp_prp.Count == 0) {
                                    activate_colors.RemoveAt(e);
                                    e--;
                                }
                            }
                        }
                        break;
                    case (BoardPiece.type_spinner_green):
                        timer -= game_time.ElapsedGameTime.TotalSeconds;
                        if (timer < 0d) {
                            if (bp_grn.Count > 0) {
                                // reset timer
                                timer += timer_max;
                                // activate pillar
                                bp_grn[0].breakFromPillar();
                                // remove pillar
                                bp_grn.RemoveAt(0);
                                if (bp_grn.Count == 0) {
                                    activate_colors.RemoveAt(e);
                                    e--;
                                }
                            }
                        }
                        break;
                    case (BoardPiece.type_spinner_gold):
                        timer -= game_time.ElapsedGameTime.TotalSeconds;
                        if (timer < 0d) {
                            if (bp_gld.Count > 0) {
                                // reset timer
                                timer += timer_max;
                                // activate pillar
                                bp_gld[0].breakFromPillar();
                                // remove pillar
                                bp_gld.RemoveAt(0);
                                if (bp_gld.Count == 0) {
                                    activate_colors.RemoveAt(e);
                                    e--;
                                }
                            }
                        }
                        break;
                }
            }
            return false; // has no blocking conditions
        }

        /// <summary>
        /// This only clears Active; the lists and activate_colors remain until the next trigger
        /// clears them.
        /// </summary>
        public override void onDeactivate(GameTime game_time) {
            this.Active = false;
        }

        /// <summary>
        /// Leaving the room stops the event, and a later trigger rescans whichever room it is
        /// given.
        /// </summary>
        public override void onRoomChange(Room leaving_room, Room entering_room) {
            Active = false;
        }

        public override void onPlayerDeath(bool gameover) {
            Active = false;
        }

        public override void onFloorChange(Room leaving_room, Room entering_room) {
            Active = false;
        }
    }
}
