/*
 * Runs a pedestal that guards a silver door, together with the shared record of that door's lock
 * state. Each frame the pedestal marks its own cell as wall, checks whether the player stands in
 * the 3×3 block around it and holds the matching tablet, and then opens the door or keeps it
 * blocked. The open state is written to the TabletDoor record that the dungeon hands out, so a
 * pedestal built later for the same door starts open. Outside the unlock frame, draw reads the
 * flags set in update to choose the key graphic.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using DralaTra.Pickups;

namespace DralaTra.BoardPieces {
    class SilverKeyDoor : BoardPiece {
        const string cue_placing_name = "ShardPlace";
        const string cue_hum_name = "Tablet";

        TABLET_PIECE key_type;
        DUNGEON_TYPE dungeon_type;

        DrawData door;
        DrawData pedistal;
        DrawData key_unlit;
        DrawData key_lit;
        DrawData key_placed;

        bool player_near;

        bool door_alive;
        bool show_note;
        bool player_has_key;

        /// <summary>
        /// The 3×3 block of offsets, centre included, that counts as the player being near; it is
        /// shared by all instances and built by the first constructor.
        /// </summary>
        static Point[] area;

        DIRECTION facing;
        Point door_position;
        int floor_on;

        public TabletDoor door_reference;

        bool played_humm;
        AudioEmitter emitter;
        /// <summary>
        /// Set on the unlock frame, stays true while the player remains nearby, and becomes false
        /// for good once they step away.
        /// </summary>
        bool been_near;
        public SilverKeyDoor(Dungeon dungeon, Point start_point, int id, TABLET_PIECE key_type, DUNGEON_TYPE dungeon_type, Color[] adj_ground_color, Color wall_color, int floor, ref int[,] id_location)
            : base(false, false, 0, false, start_point, dungeon, id, floor, 0) {
            floor_on = floor;
            this.key_type = key_type;
            this.dungeon_type = dungeon_type;

            board_piece_type = type_door_silv;

            door = new DrawData();
            emitter = new AudioEmitter();
            pedistal = new DrawData();
            key_lit = new DrawData();
            key_placed = new DrawData();
            key_unlit = new DrawData();

            // Chooses the side the pedestal sits on by checking which adjacent colours match the
            // wall colour.
            facing = findTabletPosition(adj_ground_color, wall_color);

            pedistal.sprite = SpriteHolder.doorPedistal(dungeon_type);
            key_lit.sprite = SpriteHolder.doorLit(key_type);
            key_unlit.sprite = SpriteHolder.doorUnlit(key_type);
            key_placed.sprite = SpriteHolder.doorPiece(dungeon_type, key_type);

            // The pedestal stands one tile from start_point toward facing, and the door one tile
            // the other way.
            position_current.X += directions[(int)facing].X;
            position_current.Y += directions[(int)facing].Y;
            home_position = position_current;

            // Registers the pedestal's cell, not start_point, under this piece's id.
            id_location[position_current.X, position_current.Y] = id;

            door_position = new Point(start_point.X - directions[(int)facing].X, start_point.Y - directions[(int)facing].Y);

            door_reference = dungeon.getTabletDoor(dungeon_type, key_type, start_point);

            emitter.Position = new Vector3(start_point.X * 60, start_point.Y * 60, 1);

            if (door_reference == null) {
                throw new Exception("silver key door does not exist, start point = " + start_point.ToString());
            }

            // A door already unlocked in the shared record starts open, with the open sprite.
            door_alive = !door_reference.unlocked;
            been_near = false;
            player_near = false;

            player_has_key = false;

            if (area == null) {
                area = new Point[] { new Point(1, 0), new Point(1, 1), new Point(1, -1), new Point(-1, 0), new Point(-1, 1), new Point(-1, -1), new Point(0, 1), new Point(0, -1), new Point(0, 0) };
            }

            if (door_alive) {
                door.sprite = SpriteHolder.door_silver[0];
            } else {
                door.sprite = SpriteHolder.door_silver[1];
            }
            // This has no sprite until the door opens, which is why draw checks for null.
            draw_death = new DrawData();
        }


        DIRECTION findTabletPosition(Color[] adj_color, Color wall_color) {
            // The pairs are tried in order and the first match wins; if none match, the pedestal
            // faces UP.
            if (adj_color[0] == wall_color && adj_color[2] == wall_color) {
                return DIRECTION.DOWN;
            }
            if (adj_color[8] == wall_color && adj_color[2] == wall_color) {
                return DIRECTION.LEFT;
            }

            if (adj_color[0] == wall_color && adj_color[6] == wall_color) {
                return DIRECTION.RIGHT;
            }

            return DIRECTION.UP;
        }

        public override void update(GameTime game_time) {
            // Re-marked every frame so the pedestal cell always blocks movement.
            dungeon.floors[floor_on].walls[position_current.X, position_current.Y] = true;

            player_has_key = dungeon.player.hasTablet(dungeon_type, key_type);

            bool seesPlayer = false;
            for (int i = 0; i < area.Length; i++) {
                if (dungeon.player.position_current.X == area[i].X + position_current.X && dungeon.player.position_current.Y == area[i].Y + position_current.Y) {
                    seesPlayer = true;
                    break;
                }
            }
            player_near = seesPlayer;

            if (door_alive) {
                // Unlocking needs both the matching tablet and the player inside the area in the
                // same frame.
                if (player_has_key) {
                    if (player_near) {
                        Game1.music_player.playSound(cue_placing_name);
                        door_alive = false;
                        draw_death.sprite = SpriteHolder.dust_explosion.copySprite();

                        draw_death.sprite.startSprite(0);
                        Game1.music_player.playSound("Fanfare");

                        // The door cell stops blocking and the shared record is marked unlocked,
                        // so the door stays open for other users of the record.
                        dungeon.floors[floor_on].walls[door_position.X, door_position.Y] = false;
                        door_reference.unlocked = true;
                        been_near = true;

                        // Only a door needing the TOP piece also fires the dungeon's chain
                        // activation from the pedestal.
                        if (door_reference.key_needed == TABLET_PIECE.TOP) {
                            dungeon.event_handler.chainActivate(game_time, position_current, new Color(0, 29, 0), dungeon.floors[floor].current_room);
                        }

                        door.sprite = SpriteHolder.door_silver[1];
                        return;
                    }

                }

                if (player_near) {
                    // The note and hum each play once, until onRoomEnter clears both flags;
                    // reActivateBP clears only the note flag and stopSound only the hum flag.
                    if (!show_note) {
                        show_note = true;

                        BaseNote n = dungeon.findNote(Point.Zero, -50 + (int)key_type);

                        dungeon.setNote = n;
                    }
                    if (!played_humm) {
                        Game1.music_player.playSound(cue_hum_name);
                        played_humm = true;
                    }
                    dungeon.floors[floor_on].walls[door_position.X, door_position.Y] = true;
                    return;
                }

                // A locked door keeps its cell blocked whether or not the player is near.
                dungeon.floors[floor_on].walls[door_position.X, door_position.Y] = true;
                return;
            }

            // Once been_near drops to false it cannot become true again, since only the unlock
            // step sets it.
            if (been_near) {
                been_near = player_near;
            }
            dungeon.floors[floor_on].walls[door_position.X, door_position.Y] = false;
        }

        public override void reActivateBP(bool gameover) {
            show_note = false;
        }

        public override void onRoomEnter(Room room) {
            show_note = false;
            played_humm = false;
        }

        public override void stopSound(bool gameover) {
            played_humm = false;
        }

        public override void draw(List<DrawData> layer, GameTime game_time) {
            // The off-screen test below returns before the door and dust are drawn too, so those
            // vanish with the pedestal.
            pedistal.draw_position = Camera.DrawPosition(position_prev, position_current, position_next, position_lerp);

            Point camera_position = new Point();
            camera_position.X = (int)pedistal.draw_position.X;
            camera_position.Y = (int)pedistal.draw_position.Y;

            if (!Camera.camera_box.Contains(camera_position)) {
                return;
            }


            Vector2 key_pos = pedistal.draw_position;
            key_pos.Y += 1.0f;

            key_lit.draw_position = key_pos;
            key_unlit.draw_position = key_pos;
            key_placed.draw_position = key_pos;

            layer.Add(pedistal);

            // Away from the player the key shows unlit; nearby it shows lit without the tablet,
            // placed while locked or right after unlocking, and unlit again once the player has
            // left and come back.
            if (!player_near) {
                layer.Add(key_unlit);
            } else {
                if (player_has_key) {
                    if (door_alive || been_near) {
                        layer.Add(key_placed);
                    } else {
                        layer.Add(key_unlit);
                    }
                } else {
                    layer.Add(key_lit);
                }
            }

            // The dust cloud plays over the door cell only while its one-shot animation runs after
            // unlocking.
            if (draw_death.sprite != null && draw_death.sprite.running) {
                draw_death.sprite.update(game_time);
                draw_death.draw_position = Camera.DrawPosition(Point.Zero, door_position, Point.Zero, 0);
                dungeon.layer_gas.Add(draw_death);
            }

            door.sprite.update(game_time);
            door.draw_position = Camera.DrawPosition(Point.Zero, door_position, Point.Zero, 0);
            dungeon.layer_gas.Add(door);
        }
    }

    /// <summary>
    /// Lock state for one tablet door, identified by position, floor, dungeon type and required
    /// piece; unlocked starts false and is set true by the pedestal that opens it.
    /// </summary>
    public class TabletDoor {
        public Point position;
        public int floor;
        public TABLET_PIECE key_needed;
        public DUNGEON_TYPE dungeon_type;
        public bool unlocked;

        public TabletDoor(Point position, int floor, TABLET_PIECE type, DUNGEON_TYPE dunge_type) {
            this.position = position;
            this.floor = floor;
            this.key_needed = type;
            this.dungeon_type = dunge_type;
            unlocked = false;
        }
    }
}
