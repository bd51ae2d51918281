/*
 * Runs a three-cell door on a dungeon floor that opens when the player stands beside its tablet
 * while holding the matching tablet piece. The piece sits one row below its start point, and the
 * door cells are the three cells in the row above the start point. Each update works out whether
 * the player has the piece and is nearby, and keeps the door cells walled while the door is
 * locked. On unlock it plays staggered dust explosions, clears the walls and marks the shared
 * TabletDoor unlocked. Drawing advances the explosion and door sprites, so the switch to the
 * open-door sprite in update depends on draw having run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DralaTra.Pickups;

namespace DralaTra.BoardPieces
{
    class MasterKeyDoor : BoardPiece
    {
        #region Constants
       
        /// <summary>
        /// Played on unlock, together with a fixed "Fanfare" cue.
        /// </summary>
        const String cue_placing_name = "ShardPlace";
        /// <summary>
        /// Played when the player first comes near without the piece; it plays again only after
        /// show_note has been cleared.
        /// </summary>
        const String cue_hum_name = "Tablet";
       
        #endregion Constants

        #region Fields

        /// <summary>
        /// Fixed to CENTER in the constructor; it selects the sprites, the TabletDoor looked up,
        /// the piece the player must hold and the note offset.
        /// </summary>
        TABLET_PIECE key_type;
        
        DUNGEON_TYPE dungeon_type;
        
        /// <summary>
        /// One dust explosion per door cell, sharing its index with death_positon.
        /// </summary>
        DrawData[] deaths;
        DrawData door;
        DrawData tablet;
        DrawData key_unlit;
        DrawData key_lit;
        DrawData key_placed;

        /// <summary>
        /// Stops the hint note and hum from repeating every frame while the player stays near;
        /// reActivateBP and onRoomEnter clear it.
        /// </summary>
        bool show_note;
        bool player_near;
        /// <summary>
        /// True while locked; it is seeded from the TabletDoor's unlocked flag, so a door that is
        /// already unlocked starts open.
        /// </summary>
        bool door_alive;
        bool player_has_key;
        int floor_on;
        /// <summary>
        /// Set on the unlocking frame and then follows player_near until the player leaves, after
        /// which it stays false; draw shows the key overlay only while this is true or the door is
        /// locked.
        /// </summary>
        bool been_near;

        /// <summary>
        /// The 3x3 block of offsets around the piece, center included, shared by all instances and
        /// filled in by the first constructor.
        /// </summary>
        static Point[] area;
        /// <summary>
        /// The three door cells, left to right, in the row above start_point.
        /// </summary>
        Point[] death_positon;

        /// <summary>
        /// Shared lock state; setting unlocked here is seen by other code holding the same object.
        /// </summary>
        public TabletDoor door_reference;

        #endregion Fields

        #region Methods

        public MasterKeyDoor(Dungeon dungeon, Point start_point, int id, DUNGEON_TYPE dungeon_type, int floor, ref int[,] id_location) :
            base(false, false, 1, false, start_point, dungeon, id, floor, 0)
        {
            floor_on = floor;
            key_type = TABLET_PIECE.CENTER;
            this.dungeon_type = dungeon_type;
            board_piece_type = type_door_mast;
            deaths = new DrawData[3];


            deaths[0] = new DrawData();
            deaths[1] = new DrawData();
            deaths[2] = new DrawData();
            death_positon = new Point[3];

            tablet = new DrawData();
            key_lit = new DrawData();
            key_placed = new DrawData();
            key_unlit = new DrawData();


            tablet.sprite = SpriteHolder.doorTabletStone(dungeon_type);
            key_lit.sprite = SpriteHolder.doorLit(key_type);
            key_unlit.sprite = SpriteHolder.doorUnlit(key_type);
            key_placed.sprite = SpriteHolder.doorPiece(dungeon_type, key_type);

            // Shifts the piece one row below start_point, so for start (5,5) the tablet is at
            // (5,6) and the door cells are (4,4), (5,4) and (6,4); the home position and the id
            // grid use the shifted cell.
            position_current.Y++;
            home_position = position_current;
            id_location[position_current.X, position_current.Y] = id;


            death_positon[0] = new Point(start_point.X - 1, start_point.Y - 1);
            death_positon[1] = new Point(start_point.X, start_point.Y - 1);
            death_positon[2] = new Point(start_point.X + 1, start_point.Y - 1);

            // Throws when no matching TabletDoor exists, so every constructed door has a non-null
            // reference.
            door_reference = dungeon.getTabletDoor(dungeon_type, key_type, start_point);
            if (door_reference == null)
            {
                throw new Exception("silver key door does not exist, start point = " + start_point.ToString());
            }
            door_alive = !door_reference.unlocked;

            been_near = false;
            player_near = false;
            player_has_key = false;

            if (area == null)
            {
                area = new Point[] { 
                    new Point(1,0), 
                    new Point(1,1), 
                    new Point(1,-1), 
                    new Point(-1,0),
                    new Point(-1,1),
                    new Point(-1,-1),
                    new Point(0,1),
                    new Point(0,-1),
                    new Point(0,0)
                };
            }


            door = new DrawData();
            // door_master[0] is the closed sprite and door_master[1] the open one, the same index
            // that update switches to after unlocking.
            if (door_alive)
            {
                door.sprite = SpriteHolder.door_master[0];
            }
            else
            {
                door.sprite = SpriteHolder.door_master[1];
            }
        }

        private DIRECTION findTabletPosition(Color[] adj_color,Color wall_color)
        {
            if (adj_color[0] == wall_color &&
                adj_color[2] == wall_color)
            {
                return DIRECTION.DOWN;
            }
            if (adj_color[8] == wall_color &&
                adj_color[2] == wall_color)
            {
                return DIRECTION.LEFT;
            }
            if (adj_color[0] == wall_color &&
                adj_color[6] == wall_color)
            {
                return DIRECTION.RIGHT;
            }
            return DIRECTION.UP;
        }
        public override void update(GameTime game_time)
        {
            // Marks the tablet's own cell as a wall again on every update.
            dungeon.floors[floor_on].walls[position_current.X, position_current.Y] = true;

            player_has_key = dungeon.player.hasTablet(dungeon_type, key_type);
            bool found = false;
            // The player counts as near when on any of the nine cells of the 3x3 block centered on
            // the tablet, the tablet cell included.
            for (int i = 0; i < area.Length; i++)
            {
                if ((dungeon.player.position_current.X == (area[i].X + position_current.X)) &&
                    (dungeon.player.position_current.Y == (area[i].Y + position_current.Y)))
                {
                    found = true;
                    break;
                }
            }
            player_near = found;
            if (door_alive)
            {
                // This branch runs only once, because door_alive becomes false inside it.
                if (player_has_key && player_near)
                {
                    door_alive = false;
                    for (int i = 0; i < deaths.Length; i++)
                    {
                        deaths[i].sprite = SpriteHolder.dust_explosion.copySprite();
                        deaths[i].sprite.setOrigin(60, 50);
                        deaths[i].sprite.Scale = 2.25f;
                        deaths[i].sprite.startSprite(0);
                        // Delays of 0, 5 and 10 frames give a left-to-right stagger across the
                        // three cells.
                        deaths[i].sprite.DelayFrame(5 * i);
                    }
                    Game1.music_player.playSound(cue_placing_name);
                    Game1.music_player.playSound("Fanfare");
                   

                    been_near = true;
                    // The door cells open in the same frame, without waiting for the explosions to
                    // finish.
                    setWall(false);
                    door_reference.unlocked = true;
                }
                else if (player_near)
                {
                    if (!show_note)
                    {
                        show_note = true;
                        
                        // The note id is -50 plus the numeric value of key_type.
                        BaseNote note = dungeon.findNote(Point.Zero, -50 + (int)key_type);
                        dungeon.setNote = note;
                        Game1.music_player.playSound(cue_hum_name);
                    }
                    // Walls are reapplied on every locked frame, whether or not the note was just
                    // shown.
                    setWall(true);
                }
                else
                {
                    setWall(true);
                }
            }
            else
            {
                // The door switches to its open sprite only after the middle explosion passes
                // frame 5; that frame advances in draw, not here.
                if (deaths[1].sprite != null)
                {
                    if (deaths[1].sprite.CurrentFrame > 5)
                    {
                        door.sprite = SpriteHolder.door_master[1];
                    }
                }
                if (been_near)
                {
                    // Once this becomes false, nothing in the unlocked branch sets it back to
                    // true.
                    been_near = player_near;
                }
                setWall(false);
            }
        }

        /// <summary>
        /// Clearing show_note lets the hint and hum play again on the next approach; the lock state
        /// is left as it is.
        /// </summary>
        public override void reActivateBP(bool gameover)
        {
            show_note = false;
           
        }
        public override void onRoomEnter(Room room)
        {
            show_note = false;
        }
        
        /// <summary>
        /// Writes the same value into all three door cells on this piece's floor.
        /// </summary>
        private void setWall(bool ans)
        {
            for (int i = 0; i < death_positon.Length; i++)
            {
                dungeon.floors[floor_on].walls[death_positon[i].X, death_positon[i].Y] = ans;
            }
        }
        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            tablet.draw_position =  Camera.DrawPosition(position_prev, position_current, position_next, position_lerp);
            Point p;
            p = new Point();
            p.X = (int)tablet.draw_position.X;
            p.Y = (int)tablet.draw_position.Y;

            // Only the tablet's point is checked; returning here also skips advancing and queuing
            // the explosions and the door, so their animations pause while the tablet is off
            // camera.
            if (!Camera.camera_box.Contains(p))
            {
                return;
            }
            Vector2 off = new Vector2(0, 1);

            key_lit.draw_position = tablet.draw_position + off;
            key_unlit.draw_position = tablet.draw_position + off;
            key_placed.draw_position = tablet.draw_position + off;

            layer.Add(tablet);
            // Overlay: unlit when the player is away, placed when the player is near with the
            // piece, lit when the player is near without it.
            if (door_alive || been_near)
            {
                if (!player_near)
                {
                    layer.Add(key_unlit);
                }
                else if (player_has_key)
                {
                    layer.Add(key_placed);
                }
                else
                {
                    layer.Add(key_lit);
                }
            }

            if (deaths[1].sprite != null)
            {
                // The middle explosion's running state decides whether all three are advanced and
                // queued at their door cells.
                if (deaths[1].sprite.running)
                {
                    int frame = deaths[1].sprite.CurrentFrame;
                    for (int i = 0; i < death_positon.Length; i++)
                    {
                        if (deaths[i] != null)
                        {
                            deaths[i].sprite.update(game_time);
                            deaths[i].draw_position = Camera.DrawPosition(Point.Zero, death_positon[i], Point.Zero, 0);
                            dungeon.layer_deaths.Add(deaths[i]);
                        }
                    }
                }
            }
            // The door sprite is drawn on the gas layer at the middle door cell, even after
            // unlocking.
            door.sprite.update(game_time);
            door.draw_position = Camera.DrawPosition(Point.Zero, death_positon[1],Point.Zero, 0);
            dungeon.layer_gas.Add(door);
        }

        #endregion Methods
    }
}
