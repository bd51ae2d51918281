using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra
{
    /// <summary>
    /// Controls the vairables used for the camera in the dungeon ONLY.
    /// </summary>
    public class CameraControls
    {
        /// <summary>
        /// The object that owns these controls.
        /// </summary>
        public object owner;

        /// <summary>
        /// The position (in WORLD coordinates) that the camera is trying to reach
        /// </summary>
        public Vector2 desired_world_position;

        /// <summary>
        /// The position (in SCREEN coordinates) that the player is trying to reach
        /// </summary>
        public Vector2 desired_player_position;

        /// <summary>
        /// If true the camera stays within the set bounds of the room.
        /// </summary>
        public bool in_room_bounds = false;

        /// <summary>
        /// IF true, when the camera is put into cutscene mode or something of the such, it will display the black bars at the top and the bottom of the window
        /// </summary>
        public bool show_bars = false;

        /// <summary>
        /// How fast the camera moves to get to the desired position.
        /// </summary>
        public float camera_speed;

        /// <summary>
        /// How fast inbetween tile grids the player can move.
        /// </summary>
        public float player_speed;

        /// <summary>
        /// The number used to lighten or darken the camera's current color
        /// </summary>
        public float camera_weight;

        /// <summary>
        /// How fast the camera lens zooms in and out
        /// </summary>
        public float camera_lens_speed = 150;

        /// <summary>
        /// Not used
        /// </summary>
        public byte camera_brightness;

        /// <summary>
        /// A byte, so it holds 0 to 255.
        /// </summary>
        public byte camrea_darkness;

        /// <summary>
        /// A byte, so it holds 0 to 255.
        /// </summary>
        public byte camrea_contrast;

        /// <summary>
        /// Dev toggle for updating player
        /// </summary>
        public bool u_player;
        /// <summary>
        /// Dev toggle for trap
        /// </summary>
        public bool u_trap;
        /// <summary>
        /// Dev toggle for Item
        /// </summary>
        public bool u_item;
        /// <summary>
        /// Dev toggle for Board Piece
        /// </summary>
        public bool u_bp;

        /// <summary>
        /// Determines how the camera moves to the desired_world_position.
        /// </summary>
        public FOLLOW_TECHNIQUE follow_technique;

        /// <summary>
        /// When dev mode is enabled, this boolean determines if you can see the HUD on the screen.
        /// </summary>
        public bool show_hud = true;

        /// <summary>
        /// Only owner is set here; every other field keeps its initializer or default:
        /// camera_lens_speed 150, show_hud true, in_room_bounds and show_bars false, camera_speed,
        /// player_speed and camera_weight 0, and follow_technique the enum's zero value.
        /// </summary>
        public CameraControls(object owner)
        {
            // Stored as a plain object with no check, so null is accepted and callers must cast to
            // reach the owner's members.
            this.owner = owner;
        }
    }
}
