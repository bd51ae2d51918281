using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using DorlaLin;
using DorlaLin.Graphics;

using DralaTra.Traps;
using DralaTra.BoardPieces;

namespace DralaTra{
    /// <summary>
    /// Represents a movable view into the world map.  The camera remains centered and focused relative to the player
    /// </summary>
    public static class Camera{
        #region Public Properties and Variables

        //the size of the camera. Not the size of the screen!
        public const float width = 60;
        public const float height = 60;

        /// <summary>
        /// The CameraControls that the camera is currently using. This overwrites the values that the camera currently is using.
        /// When overwriting this propery with null, you will be using the same CameraControls values given to the Player at run time.
        /// </summary>
        public static CameraControls CameraControls{
            get { return camera_controller;  }
            // Both branches restart the follow from the camera's present spot. The null branch
            // also resets previous_desired_position, so QUADRANT does not see the jump to the
            // player's target as one frame of target movement.
            set
            {
                if (value == null)
                {
                    camera_controller = DralaTra.BoardPieces.Player.camera_controls;
                    previous_desired_position = camera_controller.desired_world_position;
                    start_camera = camera;
                    lerp_value = 0;
                    acceleration = Vector2.Zero;
                }
                else
                {
                    lerp_value = 0;
                    camera_controller = value;
                    start_camera = camera;
                }
            }
        }

        /// <summary>
        /// Returns true if you camera is not moving and is at the given player_camera_position
        /// </summary>
        public static bool RestingCamera { get { return camera == camera_controller.desired_world_position; } }
        public static bool RestingPlayer{ get { return room.player_ref.position_current_vect == camera_controller.desired_player_position; } }

        /// <summary>
        /// Builds a square of side 2 * radius centred on the screen point and tests it against the
        /// widened camera_box. Radius 30 at (100, 100) gives the rectangle (70, 70, 60, 60).
        /// </summary>
        public static bool onScreen(float radius, Vector2 screen_position)
        {
            if (checkOnScreen.IsEmpty)
            { checkOnScreen = new Rectangle(); }

            checkOnScreen.X = (int)(screen_position.X - radius);
            checkOnScreen.Y = (int)(screen_position.Y - radius);
            checkOnScreen.Width = (int)(radius * 2);
            checkOnScreen.Height = (int)(radius * 2);

            return camera_box.Intersects(checkOnScreen);
        }

        /// <summary>
        /// World point shown at the screen centre (see worldToScreenPosition).
        /// </summary>
        public static Vector2 camera; //camera position
        private static Vector2 start_camera;

        public static Rectangle camera_box; //the screen area
        public static Rectangle camera_box_world; //the screen area
        public static Rectangle camera_bounding_box;

        public static Room current_room { get { return room; } set { room = value; } } //for sanity

        #endregion

        #region Private Vars

        private static CameraControls camera_controller;
        private static Floor cur_floor; //the current floor
        private static Room room;

        // How fast the camera moves to the player
        private static float lerp_value = 0;
        private static Vector2 acceleration = Vector2.Zero;

        public static bool PAUSE;
        private static Vector2 previous_desired_position;

        // Used in determining if the screen contains a given position value
        private static Rectangle checkOnScreen;
        /// <summary>
        /// Room ids are the red channel of the col_rooms colour under a tile, hence bytes.
        /// </summary>
        private static byte prev_room;
        public static byte last_room;
        public static byte cur_room;
        private static Vector2 player_previous = new Vector2(), player_current = new Vector2();
        private static Vector2 camera_current;
        #endregion

        /// <summary>
        /// Destroys the contents of the camera.  Do not use this again unless you want to delete all the camera data.
        /// </summary>
        public static void dispose()
        {
            cur_floor = null;
            room = null;
            prev_room = cur_room = last_room = 0;
            camera = Vector2.Zero;
            start_camera = camera;
            camera_controller = null;
        }
        public static void changeFloor(Point position, Floor floor)
        {
            cur_floor = floor;
            // prev_room is set equal to cur_room so that updateCameraPosition does not treat the
            // first frame on a floor as a room change and start a glide.
            cur_room = floor.getColor(floor.col_rooms,position.X, position.Y).R;
            prev_room = cur_room;
            room = floor.rooms[cur_room];
            floor.prev_room = prev_room;
            floor.cur_room = cur_room;
            floor.current_room = room;
            room.onEnter();

            // Tile to world is always 60 units per tile. The camera jumps straight to the start
            // tile with no glide.
            camera_current.X = position.X * 60f;
            camera_current.Y = position.Y * 60f;

            camera = camera_current;
            player_current = camera_current;
            // The HUD shows floors counted from 1.
            HUD.setFloor(floor.floor_level + 1);
        }
        #region Camera Movement Code
        /// <summary>
        /// Moves the camera towards the desired position of the current CameraControls, using its follow technique
        /// </summary>
        /// <param name="dungeon"></param>
        /// <param name="game_time"></param>
        public static void updateCamera(Dungeon dungeon, GameTime game_time)
        {
            // Rebuilt every call from the screen size. At 1280x720, camera_box is (-180, -180,
            // 1640, 1080). The bounding box keeps the tile safe area's origin but only 60% of its
            // size.
            camera_box.X = -180;
            camera_box.Y = -180;
            camera_box.Width = ScreenManager.ScreenWidth + 360;
            camera_box.Height = ScreenManager.ScreenHeight + 360;
            camera_bounding_box = ScreenManager.TileSafeArea;
            camera_bounding_box.Width = (int)(ScreenManager.TileSafeArea.Width * 0.6f);
            camera_bounding_box.Height = (int)(ScreenManager.TileSafeArea.Height * 0.6f);

            // lerp_value is shared with updateCameraPosition, since both are static.
            cur_room = cur_floor.cur_room;
            room = cur_floor.current_room;

            switch (CameraControls.follow_technique)
            {
                #region INSTANT
                case FOLLOW_TECHNIQUE.INSTANT:
                    camera = camera_controller.desired_world_position;
                    break;
                #endregion

                #region ACCELERATION
                case FOLLOW_TECHNIQUE.ACCELERATION:
                    if (!RestingCamera)
                    {
                        // Lerps from the current camera, not start_camera, so each frame covers a
                        // growing share of the remaining gap. With camera_speed 1, the cap of 0.5
                        // is reached after one second and the camera snaps to the target.
                        lerp_value += (float)(game_time.ElapsedGameTime.TotalSeconds / (camera_controller.camera_speed * 2));

                        if (lerp_value > 0.5f)
                        {
                            lerp_value = 0.5f;
                        }

                        camera = Vector2.Lerp(camera, camera_controller.desired_world_position, lerp_value);

                        if (lerp_value >= 0.5f || camera == camera_controller.desired_world_position)
                        {
                            camera = camera_controller.desired_world_position;
                            lerp_value = 0;
                            start_camera = camera;
                        }
                    }
                    break;
                #endregion

                #region LINEAR_LERP
                case FOLLOW_TECHNIQUE.LINEAR_LERP:
                    if (!RestingCamera)
                    {
                        // The move takes camera_speed seconds from start_camera. start_camera is
                        // reset only here on arrival and in the CameraControls setter.
                        lerp_value += (float)(game_time.ElapsedGameTime.TotalSeconds / camera_controller.camera_speed);

                        if (lerp_value > 1f)
                        {
                            lerp_value = 1f;
                        }

                        camera = Vector2.Lerp(start_camera, camera_controller.desired_world_position, lerp_value);

                        if (lerp_value >= 1f || camera == camera_controller.desired_world_position)
                        {
                            camera = camera_controller.desired_world_position;
                            lerp_value = 0;
                            start_camera = camera;
                        }
                    }
                    break;
                #endregion

                #region SMOOTH_LERP
                case FOLLOW_TECHNIQUE.SMOOTH_LERP:
                    if (!RestingCamera)
                    {
                        lerp_value += (float)(game_time.ElapsedGameTime.TotalSeconds / camera_controller.camera_speed);

                        if (lerp_value > 1f)
                        {
                            lerp_value = 1f;
                        }

                        // Same timing as LINEAR_LERP, with ease in and ease out.
                        camera = Vector2.SmoothStep(start_camera, camera_controller.desired_world_position, lerp_value);

                        if (lerp_value >= 1f || camera == camera_controller.desired_world_position)
                        {
                            camera = camera_controller.desired_world_position;
                            lerp_value = 0;
                            start_camera = camera;
                        }
                    }
                    break;
                #endregion

                #region QUADRANT
                case FOLLOW_TECHNIQUE.QUADRANT:
                    if (!RestingCamera)
                    {
                        // Moves the camera by exactly what the target moved since last frame, on
                        // each axis, so an existing gap is kept, not closed. A target step of +4
                        // in X with the camera 10 behind moves the camera +4. The step is skipped
                        // when the camera is already past the target on that axis. With
                        // in_room_bounds, it is also skipped when half the bounding box around the
                        // target would leave the room.
                        Vector2 distance = camera_controller.desired_world_position - camera;
                        Vector2 distance_change = camera_controller.desired_world_position - previous_desired_position;
                        int f_distance_sign = Math.Sign(distance.X);
                        int s_distance_sign = Math.Sign(distance.Y);
                        int f_distance_change_sign = Math.Sign(distance_change.X);
                        int s_distance_change_sign = Math.Sign(distance_change.Y);

                        if (f_distance_change_sign > 0)
                        {
                            if (f_distance_sign >= 0 && (!camera_controller.in_room_bounds || (camera_controller.desired_world_position.X + (camera_bounding_box.Width / 2) <= room.x_max_world)))
                            {
                                camera.X += distance_change.X;
                            }
                        }
                        else if(f_distance_change_sign < 0)
                        {
                            if (f_distance_sign <= 0 && (!camera_controller.in_room_bounds || (camera_controller.desired_world_position.X - (camera_bounding_box.Width / 2) >= room.x_min_world)))
                            {
                                camera.X += distance_change.X;
                            }
                        }

                        if(s_distance_change_sign > 0)
                        {
                            if(s_distance_sign >= 0 && (!camera_controller.in_room_bounds || (camera_controller.desired_world_position.Y + (camera_bounding_box.Height / 2) <= room.y_max_world)))
                            {
                                camera.Y += distance_change.Y;
                            }
                        }
                        else if(s_distance_change_sign < 0)
                        {
                            if(s_distance_sign <= 0 && (!camera_controller.in_room_bounds || (camera_controller.desired_world_position.Y - (camera_bounding_box.Height / 2) >= room.y_min_world)))
                            {
                                camera.Y += distance_change.Y;
                            }
                        }
                    }
                    break;
                #endregion
            }

            // Recorded every call, even while resting, so QUADRANT deltas always cover one frame.
            previous_desired_position = camera_controller.desired_world_position;

            // Keeps the camera on whole pixels.
            camera.X = (float)Math.Round(camera.X, 0);
            camera.Y = (float)Math.Round(camera.Y, 0);

            prev_room = cur_room;
        }

        /// <summary>
        /// Updates the position values of the camera.  It actually uses a anchor point of the player position given.
        /// When the player enters a new room the camera pauses player tracking and glides to the new room.
        /// Also note that the player and floor uses tile coords, not grid or world
        /// </summary>
        /// <param name="player">The camera acts like an anchor object relative to the Player's current position</param>
        /// <param name="game_time"></param>
        public static void updateCameraPosition(Player player, GameTime game_time)
        {
            camera_box.X = -180;
            camera_box.Y = -180;
            camera_box.Width = ScreenManager.ScreenWidth + 360;
            camera_box.Height = ScreenManager.ScreenHeight + 360;
            camera_bounding_box = ScreenManager.TileSafeArea;
            camera_bounding_box.Width = (int)(ScreenManager.TileSafeArea.Width * 0.6f);
            camera_bounding_box.Height = (int)(ScreenManager.TileSafeArea.Height * 0.6f);

            // Bounds are still refreshed, but the camera is frozen while the player is dead or a
            // floor change is under way.
            if (!player.isAlive || player.dungeon.gameState == DUNGEON_STATE.CHANGING_FLOOR)
            { return; }

            if (! PAUSE)
            {
                player_current = player.position_current_vect;


                Color col = cur_floor.getColor(cur_floor.col_rooms, player.position_current.X, player.position_current.Y);
                cur_room = col.R;
                room = cur_floor.rooms[cur_floor.getColor(cur_floor.col_rooms, player.position_current.X, player.position_current.Y).R];
                // Entering a new room pauses tracking and sets a glide target. On the moving axis
                // the target is the point half a bounding box ahead of the player, held back to
                // the room's middle. Moving up with player Y 600 and box height 400 gives 400; in
                // a room spanning 0 to 900 the middle is 450, so the target is 450. Diagonal moves
                // leave the target unchanged.
                if (cur_room != prev_room)
                {
                    last_room = prev_room;
                    PAUSE = true;

                    switch (player.moving_direction)
                    {
                        case DIRECTION_8.UP:
                            {
                                float val = player_current.Y - camera_bounding_box.Height / 2;
                                float mid_room = (room.y_max_world - room.y_min_world) / 2 + room.y_min_world;

                                if (val > mid_room)
                                { camera_current.Y = val; }
                                else
                                { camera_current.Y = mid_room; }
                            }
                            break;
                        case DIRECTION_8.DOWN:
                            {
                                float val = player_current.Y + camera_bounding_box.Height / 2;
                                float mid_room = (room.y_max_world - room.y_min_world) / 2 + room.y_min_world;

                                if (val < mid_room)
                                { camera_current.Y = val; }
                                else
                                { camera_current.Y = mid_room; }
                            }
                            break;
                        case DIRECTION_8.LEFT:
                            {
                                float val = player_current.X - camera_bounding_box.Width / 2;
                                float mid_room = (room.x_max_world - room.x_min_world) / 2 + room.x_min_world;

                                if (val > mid_room)
                                { camera_current.X = val; }
                                else
                                { camera_current.X = mid_room; }
                            }
                            break;
                        case DIRECTION_8.RIGHT:
                            {
                                float val = player_current.X + camera_bounding_box.Width / 2;
                                float mid_room = (room.x_max_world - room.x_min_world) / 2 + room.x_min_world;

                                if (val < mid_room)
                                { camera_current.X = val; }
                                else
                                { camera_current.X = mid_room; }
                            }
                            break;
                         default:
                            break;
                    }

                    camera_current.X = (float)Math.Round(camera_current.X, 0);
                    camera_current.Y = (float)Math.Round(camera_current.Y, 0);
                }

                // Tracking follows the player at Speed * 60 px per second. Speed 3 at 60 fps moves
                // 3 px per frame. It runs only while half the bounding box ahead of the player
                // stays inside the room and the camera is not ahead of the player on that axis.
                if (player.Moving)
                {
                    Vector2 dist = player_current - camera_current;
                    int x_sign = Math.Sign(dist.X);
                    int y_sign = Math.Sign(dist.Y);
                    switch (player.moving_direction)
                    {
                        case DIRECTION_8.UP:
                            if ((player_current.Y - camera_bounding_box.Height / 2 >= room.y_min_world) && y_sign <= 0)
                            {
                                camera_current.Y -= (float)game_time.ElapsedGameTime.TotalSeconds * (player.Speed) * 60f;
                                camera.Y = camera_current.Y;
                            }
                            break;
                        case DIRECTION_8.DOWN:
                            if ((player_current.Y + camera_bounding_box.Height / 2 <= room.y_max_world) && y_sign >= 0)
                            {
                                camera_current.Y += (float)game_time.ElapsedGameTime.TotalSeconds * (player.Speed) * 60f;
                                camera.Y = camera_current.Y;
                            }
                            break;
                        case DIRECTION_8.LEFT:
                            if ((player_current.X - camera_bounding_box.Width / 2 >= room.x_min_world) && x_sign <= 0)
                            {
                                camera_current.X -= (float)game_time.ElapsedGameTime.TotalSeconds * (player.Speed) * 60f;
                                camera.X = camera_current.X;
                            }
                            break;
                        case DIRECTION_8.RIGHT:
                            if ((player_current.X + camera_bounding_box.Width / 2 <= room.x_max_world) && x_sign >= 0)
                            {
                                camera_current.X += (float)game_time.ElapsedGameTime.TotalSeconds * (player.Speed) * 60f;
                                camera.X = camera_current.X;
                            }
                            break;
                         default:
                            break;
                    }  
                }

                // Reset every tracking frame so a room glide always starts from 0.
                lerp_value = 0;
            }
            else
            {
                // The glide lasts at most 3 s. It eases from the current camera each frame, so it
                // usually lands sooner. PAUSE clears on arrival or when the cap is hit.
                lerp_value += (float)(game_time.ElapsedGameTime.TotalSeconds / 3);
                
                if (lerp_value > 1f)
                {
                    lerp_value = 1f;
                }

                camera = Vector2.SmoothStep(camera, camera_current, lerp_value);

                if(lerp_value >= 1f || camera == camera_current)
                {
                    PAUSE = false;
                }
            }

            camera_current.X = (float)Math.Round(camera_current.X, 0);
            camera_current.Y = (float)Math.Round(camera_current.Y, 0);
            camera.X = (float)Math.Round(camera.X, 0);
            camera.Y = (float)Math.Round(camera.Y, 0);

            player_previous = player_current;
            prev_room = cur_room;
        }

        #endregion

        #region Utility Methods
        public static void resetCameraFromDeath(Player player)
        {
            // Resyncs floor and room indices to the player's tile without moving the camera.
            // prev_room equal to cur_room prevents a room-change glide.
            cur_floor = player.dungeon.floors[player.dungeon.current_floor];
            cur_room = cur_floor.getColor(cur_floor.col_rooms, player.position_current.X, player.position_current.Y).R;
            prev_room = cur_room;
            cur_floor.prev_room = prev_room;
            cur_floor.cur_room = cur_room;
            room = cur_floor.rooms[cur_room];
            cur_floor.current_room = room;
        }

        /// <summary>
        /// Obsolete.  Calculates the world position lerped between the previous and the next grid position
        /// </summary>
        /// <param name="prev_pos"></param>
        /// <param name="cur_pos"></param>
        /// <param name="next_pos"></param>
        /// <param name="lerp_value"></param>
        /// <returns></returns>
        private static Vector2 lerpedPosition(ref Point prev_pos, ref Point cur_pos, ref Point next_pos, float lerp_value)
        {
            Vector2 return_world_p = new Vector2();

            return_world_p.X = MathHelper.Lerp(prev_pos.X, next_pos.X, lerp_value) * 60f;
            return_world_p.Y = MathHelper.Lerp(prev_pos.Y, next_pos.Y, lerp_value) * 60f;

            return return_world_p;
        }
        /// <summary>
        /// A next of (0,0) means resting, and cur_pos is used. When moving, cur_pos is ignored.
        /// prev (2, 3), next (3, 3), lerp 0.25 gives world (135, 180).
        /// </summary>
        public static Vector2 WorldPosition(Point prev_pos, Point cur_pos, Point next_pos, float lerp_value)
        {
            Vector2 return_world_p = new Vector2();

            if (next_pos != Point.Zero)
            {
                return_world_p.X = MathHelper.Lerp(prev_pos.X, next_pos.X, lerp_value) * 60f;
                return_world_p.Y = MathHelper.Lerp(prev_pos.Y, next_pos.Y, lerp_value) * 60f;
            }
            else
            {
                return_world_p.X = cur_pos.X * 60f;
                return_world_p.Y = cur_pos.Y * 60f;
            }

            return return_world_p;
        }
        /// <summary>
        /// Abstracts the idea of 
        /// Screen_Position = World_Position - camera + screen_centeros of a world point relative to the camera position. 
        /// This looks better furtherback in the code when the abstraction is needed
        /// </summary>
        /// <param name="world_position"></param>
        /// <returns>Screen_Position</returns>
        public static Vector2 worldToScreenPosition(Vector2 world_position)
        {
            world_position -= (camera - ScreenManager.ScreenCenter);
            return world_position;
        }

        /// <summary>
        /// Calculates the drawable screen position of an object requiring two point values, one for the previous point, and one for the next, and one lerp value
        /// </summary>
        /// <param name="prev_pos">The previous grided position that has position.X * Tile.Tile_Width</param>
        /// <param name="cur_pos">the current grided position the object resides in that has position.Y * Tile.Tile_Height</param>
        /// <param name="next_pos">The position the object is moving to (if this is 0,0 (i.e Point.Zero) then the method is basically resting on the spot)</param>
        /// <param name="lerp_value">The amount of time into the position has passed to calculate a drawable position that is non-grided</param>
        /// <returns></returns>
        public static Vector2 DrawPosition(Point prev_pos, Point cur_pos, Point next_pos, float lerp_value)
        {
            Vector2 return_draw_p = new Vector2();

            if (next_pos != Point.Zero)
            {
                return_draw_p.X = MathHelper.Lerp(prev_pos.X, next_pos.X, lerp_value) * 60f;
                return_draw_p.Y = MathHelper.Lerp(prev_pos.Y, next_pos.Y, lerp_value) * 60f;
            }
            else
            {
                return_draw_p.X = cur_pos.X * 60f;
                return_draw_p.Y = cur_pos.Y * 60f;
            }
            return_draw_p -= (camera - ScreenManager.ScreenCenter);

            return return_draw_p;
        }
        #endregion
    }
}
