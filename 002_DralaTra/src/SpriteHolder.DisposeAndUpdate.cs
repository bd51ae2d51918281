/*
 * Tears down and animates SpriteHolder's shared static graphics. dispose drops each listed static
 * sprite, texture, font and shader reference, plus dungeon and content, by setting them to null.
 * update is called each frame and, while dungeon is set, updates the HUD. It then fades the floor
 * switch overlays toward opaque white or transparent black, driven by the player's token flags,
 * END_GAME, the current floor's blue switch and whether the camera's room is locked. getImage
 * loads a texture from the dung folder and falls back to a plain white one when loading throws.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using EasyStorage;
using DralaTra.Pickups;
using DralaTra.BoardPieces;

using DorlaLin;

namespace DralaTra
{
    public partial class SpriteHolder
    {
        /// <summary>
        /// Each line only drops a static reference. The statics stay null until reassigned, so they
        /// must be loaded again before any code that reads them runs.
        /// </summary>
        public static void dispose()
        {
            // Assignment order does not matter: each line is independent and nothing here reads
            // another field.
            selnetor_walk = null;
            selnetor_stand = null;
            selnetor_slide = null;

            death_fire = null;
            death_normal = null;
            death_trap_arrow = null;
            death_trap_spike = null;
            death_trap_pitfall = null;
            ground_hole_pitfall = null;
            death_trap_block = null;
            death_trap_flame = null;

            monster_cannon = null;
            monster_cannon_ball = null;
            monster_cannon_ball_death = null;
            monster_spinner_purple = null;
            monster_spinner_green = null;
            monster_spinner_gold = null;
            monster_spot_light = null;
            monster_boss = null;
            monster_death = null;

            dynomite_explosion = null;
            dynomite_stacks_explosion = null;
            dynomite_crate_explosion = null;
            dust_explosion = null;

            // The ItemCoinBronze constructor calls copySprite on item_coin_bronze, and the
            // ItemTokenGold constructor calls startSprite on item_token_gold. Building either
            // pickup after this, before reloading, calls a method on null and throws.
            item_coin_gold = null;
            item_coin_bronze = null;
            item_coin_silver = null;
            item_rare_treasure = null;
            item_token_purple = null;
            item_token_green = null;
            item_token_gold = null;
            shop_pedistal = null;
            shop_font = null;
            shop_buy_square = null;

            item_tablet = null;

            door_symbol_unlit = null;
            door_symbol_lit = null;
            door_symbol_piece = null;
            door_silver = null;
            door_master = null;
            door_tablet_stone = null;
            door_pedistal = null;

            item_switch_blue = null;
            item_switch_red = null;
            floor_switch_light = null;
            // update reads index 1 of these switch arrays and reads the gray switch directly. It
            // stays away from them after dispose only because dungeon is cleared too.
            floor_switch_red = null;
            floor_switch_blue = null;
            floor_switch_purple = null;
            floor_switch_green = null;
            floor_switch_gold = null;
            floor_switch_gray = null;

            floor_ground_brick = null;
            floor_ground_stone = null;
            floor_ground_dirt = null;
            floor_ground_gold = null;
            floor_wall = null;
            floor_wall_breakable = null;
            floor_ground_effects = null;
            trap_effect = null;
            pitfall_crack = null;
            pitfall_breaking = null;
            pitfall_hole = null;
            ground_hole = null;
            lava_bubbles = null;

            ge_bones = null;
            ge_rubble = null;
            ge_floor_small_spcific = null;
            ge_floor_large_spcific = null;
            ge_rubble_large = null;

            ge_shop_icon = null;

            item_chest = null;
            item_chest_master_back = null;
            item_chest_master_front = null;

            item_chalk = null;
            
            item_torch = null;

            item_dynomite = null;
            dynamite = null;
            dynamite_stacks = null;
            dynamite_crate = null;

            // ItemExtraLife and ItemRubberBoots assign item_extra_life and item_boots without
            // calling into them. After dispose those pickups would store a null sprite rather than
            // throw at construction.
            item_note = null;
            item_gasmask = null;
            item_boots = null;
            item_gun_powder = null;           

            item_extra_life = null;

            item_fairy = null;
            item_fairy_dust = null;

            item_breakable_item = null;

            floor_debrie_brick = null;
            floor_stairs_up = null;
            floor_stairs_down = null;
            floor_stairs_top = null;
            floor_wall_torch = null;

            floor_check_point = null;
            floor_check_point_gems = null;

            floor_chalk = null;

            oil = null;
            torch = null;
            wall_torch = null;

            black_mask = null;
            cone_mask = null;            

            monster_spot_light_bottom = null;
            monster_spot_light_top = null;
            monster_spot_light_red = null;

            item_switch_crack = null;
            item_switch_up = null;
            item_switch_down = null;
            item_switch_crack_empty = null;

            effect_gas = null;

            // With dungeon null, update returns at its first check. The per-frame call may keep
            // running after dispose without indexing the cleared switch arrays.
            dungeon = null;

            sheet_hud = null;
            sheet_overlay = null;
            hud_y_button = null;
            hud_b_button = null;
            hud_x_button = null;
            hud_a_button = null;
            hud_gas_meter = null;
            hud_gas_bar = null;
            hud_torch_meter = null;
            hud_torch_bar = null;
            hud_boot = null;
            hud_gas_mask = null;
            hud_token_green = null;
            hud_token_purple = null;
            hud_token_gold = null;

            hud_font = null;
            notification_font = null;

            hud_hat = null;
            hud_coin = null;

            hud_top_bar = null;

            hud_but_bg = null;

            hud_paper = null;
            hud_paper_font = null;

            hud_dynamite_bar_shader = null;
            hud_dynamite_pill_shader = null;
            hud_inverter_shader = null;
            hud_allie = null;
            hud_selnetor = null;

            item_mana = null;

            wheel = null;
            boulder_rolling = null;
            boulder = null;
            
            mon_small_crab = null;
            mon_small_crab_rock = null;
            mon_large_crab = null;
            mon_giant_crab = null;            

            mon_scropion_opening = null;
            mon_scropion_closing = null;
            mon_scropion_charging = null;
            mon_scropion_moving = null;
            mon_scropion_close = null;

            item_ice_ring = null;
            freeze_ring = null;
            freeze_ring_bot = null;

            frozen_bp_bottom = null;
            frozen_bp_tops = null;
            mana_tower = null;

            note_shard_tuts = null;
            note_dyn_tut = null;
            note_man_tut = null;
            note_trc_tut = null;
            note_gas_tut = null;

            frozen_death = null;
            void_square = null;

            trp_stag_falling = null;
            trp_stag_shadow = null;


            mon_gas_tower = null;
            mon_gas_tower_light = null;
            mon_gas_tower_star = null;
            mon_gas_tower_ball = null;
            mon_boss_tower_ball = null;
            mon_flame_ball = null;

            shop_icon_box = null;
            shop_icon_bag = null;

            mon_spinner_pillar_purple = null;
            mon_spinner_pillar_green = null;
            mon_spinner_pillar_gold = null;    


            map_stairs_down = null;
            map_stairs_up = null;
            map_hole = null;
            map_chest_open = null;
            map_chest_close = null;
            map_hat = null;
            map_sh_top = null;
            map_sh_left = null;
            map_sh_right = null;
            map_sh_center = null;
            map_shop = null;
            map_cursor = null;
            map_sheet = null;

            shop_spd_boots = null;
            shop_ext_fairy = null;
            shop_bad_food = null;
            boss_blue_flame_moving = null;
            boss_blue_flame_still = null;
            bos_spt_open = null;
            bos_spt_closed = null;
            bos_spt_opening = null;
            bos_spt_closing = null;
            bos_spt_stand = null;
            bos_spt_dead = null;
            bos_spt_gem_1 = null;
            bos_spt_gem_2 = null;
            bos_spt_gem_3 = null;
            bos_spt_gem_4 = null;
            bos_spt_gem_light_1 = null;
            bos_spt_gem_light_2 = null;
            bos_spt_gem_light_3 = null;
            bos_spt_gem_light_4 = null;
            bos_spt_floor_base = null;

            lvl_ground = null;
            lvl_item = null;
            lvl_trap = null;
            lvl_room = null;
            lvl_gas = null;
            lvl_oil = null;
            lvl_monster = null;
            lvl_ge = null;
            lvl_conditions = null;

            ground_effects = null;

            // getImage does not read this field; it receives its ContentManager as an argument.
            content = null;
        }

        /// <summary>
        /// These name parts are public, non-readonly statics, so any code can reassign them at run
        /// time.
        /// </summary>
        public static string fn_floor = "floor";
        public static string fn_oil = "oil";
        public static string fn_gas = "gas";
        public static string fn_monster = "monster";
        public static string fn_trap = "trap";
        public static string fn_room = "room";
        public static string fn_condition = "condition";
        public static string fn_item = "item";
        public static string fn_ground_effect = "GroundEffect";

        private static Vector2 txt_offset = new Vector2(2, 2);

        /// <summary>
        /// Loads "dung/" plus file_name through the given ContentManager. width, height and
        /// graphics are used only when that load throws.
        /// </summary>
        public static Texture2D getImage(string file_name, int width, int height, ContentManager Content, GraphicsDevice graphics)
        {
            try
            {
                return Content.Load<Texture2D>("dung/" + file_name);
            }
            catch{
                Console.WriteLine(file_name);
                Texture2D T = new Texture2D(graphics, width, height);
                Color[] color = new Color[width * height];
                for (int x = 0; x < color.Length; x++)
                    color[x] = Color.White;
                T.SetData<Color>(color);
                return T;
            }
        }

        /// <summary>
        /// Static and writable. update lets the purple switch fade out only when both this flag and
        /// the player's purple token flag are true.
        /// </summary>
        public static bool END_GAME = false;
        public static void update(GameTime game_time)
        {
            // Nothing runs until a dungeon is set, and nothing runs after dispose clears it.
            if (dungeon == null)
                return;
            Player player = dungeon.player;
            Floor cur_floor = dungeon.getCurrentFloor();


            // The HUD is updated before the colour fades, on every frame that a dungeon exists.
            HUD.update(game_time);
            
            // Each branch moves all four channels by 15 per call in int arithmetic, so a value can
            // pass below 0 or above 255 before Clamp pulls it back. The byte cast therefore never
            // wraps. From 255 a channel reaches 0 in 17 calls (255 / 15), and climbs back in 17.
            if (player.collected_token_gold)
            {                
                // All four channels head to the same end, so after enough calls every channel sits
                // at 0 or at 255: opaque white when shown, transparent black when hidden.
                floor_switch_gold[1].color.A = (byte)MathHelper.Clamp(floor_switch_gold[1].color.A - 15, 0, 255);
                floor_switch_gold[1].color.R = (byte)MathHelper.Clamp(floor_switch_gold[1].color.R - 15, 0, 255);
                floor_switch_gold[1].color.G = (byte)MathHelper.Clamp(floor_switch_gold[1].color.G - 15, 0, 255);
                floor_switch_gold[1].color.B = (byte)MathHelper.Clamp(floor_switch_gold[1].color.B - 15, 0, 255);
            }
            else
            {
                // Without the gold token the overlay climbs back toward opaque white. A at 240
                // becomes 255 on the next call and then stays there, since 270 is clamped to 255.
                floor_switch_gold[1].color.A = (byte)MathHelper.Clamp(floor_switch_gold[1].color.A + 15, 0, 255);
                floor_switch_gold[1].color.R = (byte)MathHelper.Clamp(floor_switch_gold[1].color.R + 15, 0, 255);
                floor_switch_gold[1].color.G = (byte)MathHelper.Clamp(floor_switch_gold[1].color.G + 15, 0, 255);
                floor_switch_gold[1].color.B = (byte)MathHelper.Clamp(floor_switch_gold[1].color.B + 15, 0, 255);
            }

            // The green switch fades the same way, driven by collected_token_green alone.
            if (player.collected_token_green)
            {
                floor_switch_green[1].color.A = (byte)MathHelper.Clamp(floor_switch_green[1].color.A - 15, 0, 255);
                floor_switch_green[1].color.R = (byte)MathHelper.Clamp(floor_switch_green[1].color.R - 15, 0, 255);
                floor_switch_green[1].color.G = (byte)MathHelper.Clamp(floor_switch_green[1].color.G - 15, 0, 255);
                floor_switch_green[1].color.B = (byte)MathHelper.Clamp(floor_switch_green[1].color.B - 15, 0, 255);
            }
            else
            {
                floor_switch_green[1].color.A = (byte)MathHelper.Clamp(floor_switch_green[1].color.A + 15, 0, 255);
                floor_switch_green[1].color.R = (byte)MathHelper.Clamp(floor_switch_green[1].color.R + 15, 0, 255);
                floor_switch_green[1].color.G = (byte)MathHelper.Clamp(floor_switch_green[1].color.G + 15, 0, 255);
                floor_switch_green[1].color.B = (byte)MathHelper.Clamp(floor_switch_green[1].color.B + 15, 0, 255);
            }

            // Purple fades out only when END_GAME is also true; with the token but without
            // END_GAME it fades back in.
            if (player.collected_token_purple && END_GAME)
            {
                floor_switch_purple[1].color.A = (byte)MathHelper.Clamp(floor_switch_purple[1].color.A - 15, 0, 255);
                floor_switch_purple[1].color.R = (byte)MathHelper.Clamp(floor_switch_purple[1].color.R - 15, 0, 255);
                floor_switch_purple[1].color.G = (byte)MathHelper.Clamp(floor_switch_purple[1].color.G - 15, 0, 255);
                floor_switch_purple[1].color.B = (byte)MathHelper.Clamp(floor_switch_purple[1].color.B - 15, 0, 255);                
            }
            else
            {
                floor_switch_purple[1].color.A = (byte)MathHelper.Clamp(floor_switch_purple[1].color.A + 15, 0, 255);
                floor_switch_purple[1].color.R = (byte)MathHelper.Clamp(floor_switch_purple[1].color.R + 15, 0, 255);
                floor_switch_purple[1].color.G = (byte)MathHelper.Clamp(floor_switch_purple[1].color.G + 15, 0, 255);
                floor_switch_purple[1].color.B = (byte)MathHelper.Clamp(floor_switch_purple[1].color.B + 15, 0, 255);
            }

            // Blue and red move in opposite directions. With switch_blue_down, blue fades out and
            // red fades in; otherwise blue fades in and red fades out. Once the fades settle,
            // exactly one of them is fully shown.
            if (dungeon.getCurrentFloor().switch_blue_down)
            {
                floor_switch_blue[1].color.A = (byte)MathHelper.Clamp(floor_switch_blue[1].color.A - 15, 0, 255);
                floor_switch_blue[1].color.R = (byte)MathHelper.Clamp(floor_switch_blue[1].color.R - 15, 0, 255);
                floor_switch_blue[1].color.G = (byte)MathHelper.Clamp(floor_switch_blue[1].color.G - 15, 0, 255);
                floor_switch_blue[1].color.B = (byte)MathHelper.Clamp(floor_switch_blue[1].color.B - 15, 0, 255);

                // Red's channels are changed in A, G, B, R order; each is independent, so the
                // order has no effect.
                floor_switch_red[1].color.A = (byte)MathHelper.Clamp(floor_switch_red[1].color.A + 15, 0, 255);
                floor_switch_red[1].color.G = (byte)MathHelper.Clamp(floor_switch_red[1].color.G + 15, 0, 255);
                floor_switch_red[1].color.B = (byte)MathHelper.Clamp(floor_switch_red[1].color.B + 15, 0, 255);
                floor_switch_red[1].color.R = (byte)MathHelper.Clamp(floor_switch_red[1].color.R + 15, 0, 255);
            }
            else
            {
                floor_switch_blue[1].color.A = (byte)MathHelper.Clamp(floor_switch_blue[1].color.A + 15, 0, 255);
                floor_switch_blue[1].color.R = (byte)MathHelper.Clamp(floor_switch_blue[1].color.R + 15, 0, 255);
                floor_switch_blue[1].color.G = (byte)MathHelper.Clamp(floor_switch_blue[1].color.G + 15, 0, 255);
                floor_switch_blue[1].color.B = (byte)MathHelper.Clamp(floor_switch_blue[1].color.B + 15, 0, 255);

                // When the blue switch is up, red fades out. Red at 30 goes to 15, then 0, then
                // stays at 0 because -15 is clamped.
                floor_switch_red[1].color.A = (byte)MathHelper.Clamp(floor_switch_red[1].color.A - 15, 0, 255);
                floor_switch_red[1].color.G = (byte)MathHelper.Clamp(floor_switch_red[1].color.G - 15, 0, 255);
                floor_switch_red[1].color.B = (byte)MathHelper.Clamp(floor_switch_red[1].color.B - 15, 0, 255);
                floor_switch_red[1].color.R = (byte)MathHelper.Clamp(floor_switch_red[1].color.R - 15, 0, 255);
            }

            // Gray is a single object, not an array, and fades the other way: it is shown while
            // the camera's current room is locked. Camera.current_room must be non-null whenever a
            // dungeon is set, since Locked is read on it.
            if (Camera.current_room.Locked)
            {
                floor_switch_gray.color.A = (byte)MathHelper.Clamp(floor_switch_gray.color.A + 15, 0, 255);
                floor_switch_gray.color.R = (byte)MathHelper.Clamp(floor_switch_gray.color.R + 15, 0, 255);
                floor_switch_gray.color.G = (byte)MathHelper.Clamp(floor_switch_gray.color.G + 15, 0, 255);
                floor_switch_gray.color.B = (byte)MathHelper.Clamp(floor_switch_gray.color.B + 15, 0, 255);
            }
            else
            {
                // An unlocked room fades gray out the same way, by 15 per call down to 0.
                floor_switch_gray.color.A = (byte)MathHelper.Clamp(floor_switch_gray.color.A - 15, 0, 255);
                floor_switch_gray.color.R = (byte)MathHelper.Clamp(floor_switch_gray.color.R - 15, 0, 255);
                floor_switch_gray.color.G = (byte)MathHelper.Clamp(floor_switch_gray.color.G - 15, 0, 255);
                floor_switch_gray.color.B = (byte)MathHelper.Clamp(floor_switch_gray.color.B - 15, 0, 255);
            }

        }
    }
}
