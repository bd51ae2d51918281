/*
 * Base class for objects placed on a dungeon floor tile that the player can collect or trigger. It
 * stores the tile, floor, id and a numeric type code, and gives subclasses overridable update,
 * draw, sound, reset and callback hooks that do little or nothing here. The constructor starts
 * every pickup active and uncollected, with a gold notification. resetPickup writes the id back
 * into the floor's id_pickups grid at the pickup's tile.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DorlaLin;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

namespace DralaTra
{
    public class Pickup
    {
        public int item_value;
        public Point position;
        public Dungeon dungeon;
        public int id_number;
        public int type;
        protected int floor;
        public bool active;
        protected bool collected;
        public Notification notification;
        public bool is_buried;
        /// <summary>
        /// Value that is_buried returns to in resetPickup; nothing in this class sets it, so it
        /// stays false unless a subclass assigns it.
        /// </summary>
        protected bool was_buried;
        public string cue_name;
        protected Point note_unlocked;
        protected DrawData draw_pickup;
        protected callBackDel call_back;

        /// <summary>
        /// Type codes: 0 to 22 are floor items, coins and switches, -1 means none, and 100 to 116
        /// are key items; ItemMasterChest subtracts 100 from the key-item codes to index its
        /// 16-slot header array.
        /// </summary>
        public const int type_torch = 0;
        public const int type_dynomite = 1;
        public const int type_chalk = 2;
        public const int type_extra_mana = 3;
        public const int type_dynomite_large = 4;
        public const int type_mana = 5;
        public const int type_extra_life = 6;
        public const int type_dynamite_crate = 7;
        public const int type_dynamite_detonator = 8;
        public const int type_gun_powder = 9;
        public const int type_none = -1;
        public const int type_coin = 11;
        public const int type_chest = 12;
        public const int type_rare_coin = 10;
        public const int type_note = 15;
        public const int type_switch_red = 16;
        public const int type_switch_blue = 17;
        public const int type_check_point = 18;
        public const int type_coin_bronze = 19;
        public const int type_coin_silver = 20;
        public const int type_button_switch = 21;
        public const int type_hit_fairy = 22;

        public const int type_rubber_boots = 100;
        public const int type_gas_mask = 101;
        public const int type_token_green = 102;
        public const int type_token_purple = 103;
        public const int type_token_gold = 104;
        public const int type_shard_top = 105;
        public const int type_shard_left = 106;
        public const int type_shard_right = 107;
        public const int type_shard_center = 108;
        public const int type_fireball = 109;
        public const int type_water_ring = 110;
        public const int type_staff = 111;
        public const int type_time_glove = 112;
        public const int type_pendant = 113;
        public const int type_dynamite_item = 114;
        public const int type_ice_ring = 115;
        public const int type_master_chest = 116;
        
        public bool Collected { get { return collected; } }
        public delegate void callBackDel();
        public Pickup(Dungeon dungeon, Point position,int id,int floor)
        {
            id_number = id;
            this.dungeon = dungeon;
            this.position = position;
            this.floor = floor;
            note_unlocked = new Point();
            is_buried = false;
            collected = false;
            // The delegate is bound to the virtual callBack, so invoking call_back runs the
            // subclass override; ItemMasterChest relies on this when it passes call_back to the
            // HUD.
            call_back = new callBackDel(callBack);
            notification = new Notification();
            notification.color = Color.Gold;
            notification.text = " ";
            active = true;
        }

        /// <summary>
        /// True only when the player's current tile equals this pickup's tile; subclasses poll it
        /// in update to detect the player stepping on the pickup.
        /// </summary>
        public bool playerOnTop()
        { if (dungeon.player.position_current == position) { return true; } return false; }

        /// <summary>
        /// After this the dungeon reference is null, so any method that reads dungeon, such as
        /// playerOnTop or resetPickup, would throw if it were called.
        /// </summary>
        public virtual void dispose()
        { dungeon = null; }

        /// <summary>
        /// Subclasses return true on the frame the pickup is collected, as ItemTokenPurple does;
        /// the base never does.
        /// </summary>
        public virtual bool update(GameTime game_time)
        { return false; }

        /// <summary>
        /// Playback is skipped when cue_name is null or empty.
        /// </summary>
        public virtual void playSound()
        { if (cue_name != "" && cue_name != null) { Game1.music_player.playSound(cue_name); } }

        public virtual void hasBeenCollected(GameTime game_time)
        { collected = true; }

        /// <summary>
        /// Re-registers the id in the floor grid at position, restores the buried flag from
        /// was_buried and reactivates the pickup; the gameover argument is not read here.
        /// </summary>
        public virtual void resetPickup(bool gameover)
        { collected = false; dungeon.floors[floor].id_pickups[position.X, position.Y] = id_number; is_buried = was_buried; active = true; }

        public virtual void draw(List<DrawData> layer)
        { }

        /// <summary>
        /// Empty hook reached through call_back; ItemMasterChest overrides it to grant its item.
        /// </summary>
        protected virtual void callBack()
        { }
    }
}
