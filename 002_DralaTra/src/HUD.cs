/*
 * Builds, updates and draws the game's heads-up display from one static class whose fields hold
 * all of its state. setupHUD must run first: it stores the dungeon, measures the font, fixes
 * screen offsets and then cuts every sprite from the HUD and overlay sheets. On each frame, update
 * reads the dungeon's player to refresh cached text, bar lengths, dial fill values and overlay
 * fades, and advances notifications and pickups flying into the HUD. draw then renders those
 * values relative to corners of the tile-safe area and slides the panels off screen while the HUD
 * is hidden. dispose drops the references, so setupHUD is needed again before further use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace DralaTra {
    /// <summary>
    /// All members are static, so there is one HUD per process; setupHUD rebuilds every reference
    /// that dispose clears, which lets the class be set up again for a new dungeon.
    /// </summary>
    public static class HUD {
        /// <summary>
        /// Slot indices into tl_have_item, tl_item_positions and tl_items_in_hud. Shard pieces and
        /// tokens each take a block of three consecutive slots starting at these offsets, with the
        /// dungeon type added to the offset, as in tl_have_item[3 + (int)type] for a left piece.
        /// </summary>
        public const int tr_index_shard_top = 0;
        public const int tr_index_shard_left = 3;
        public const int tr_index_shard_right = 6;
        public const int tr_index_shard_center = 9;
        public const int tr_index_token = 12;
        public const int tr_index_dynamite_detonator = 16;
        public const int tr_index_dynamite_crate = 17;
        public const int tr_index_dynamite_stack = 18;
        public const int tr_index_dynamite = 19;
        public const int tr_index_item_gas_mask = 20;
        public const int tr_index_item_rubber_boot = 21;
        public const int tr_index_magic_fireball = 22;
        public const int tr_index_magic_time_glove = 23;
        public const int tr_index_magic_staff = 24;
        public const int tr_index_magic_pendant = 25;
        public const int tr_index_magic_water_ring = 26;
        public const int tr_index_ice_ring = 27;

        /// <summary>
        /// Multiplied by the player's current pill count to form the pill shader's lerp value; for
        /// example 3 pills give 3 × 0.019607844, about 0.059.
        /// </summary>
        private const float bl_pill_scale = 0.019607844f;
        /// <summary>
        /// Prompt strings written into action_font.text beside the A button; action_open_chest is
        /// also measured in setupHUD to fix the origin of every prompt.
        /// </summary>
        private const String action_open_chest = "Open Chest";
        private const String action_saving = "Save Game";
        private const String action_buy = "View Item";
        private const String action_trial = "Trial Game";
        /// <summary>
        /// Sound name passed to the music player each time the low-gas bar flips to red.
        /// </summary>
        private const String beep = "BeepLow";
        private static String not_lvl = "Level ";

        #region MINI_MAP

        /// <summary>
        /// Where the mini map is drawn; changeMapState steps through the values in declaration
        /// order, and draw shows nothing for NONE.
        /// </summary>
        private enum MINI_MAP_STATE : int {
            TOP_RIGHT, BOT_RIGHT, NONE
        }

        /// <summary>
        /// Starts at the default value TOP_RIGHT, so the map shows in the top-right corner until
        /// changeMapState is first called.
        /// </summary>
        private static MINI_MAP_STATE map_state;
        #endregion
        #region COLORS
        //progress bar transitions
        private static long prev_score = -1;
        /// <summary>
        /// Last gold and lives values turned into text; updateTopLeft rebuilds tl_gold and tl_lives
        /// only when the player's value differs, and setupHUD resets both to -1 so the first update
        /// after setup builds the strings for any non-negative value.
        /// </summary>
        private static int prev_lives = -1;
        /// <summary>
        /// Colors sent to the dial shaders as color_choice: the recharge color tints the recharge
        /// ring and the pill color tints the pill meter.
        /// </summary>
        private static Color bl_bar_dynamite_recharge_color = new Color(255, 125, 0);
        private static Color bl_bar_dynamite_pill_color = new Color(255, 50, 0);
        private static Color bl_bar_dynamite_pill_color_cur = new Color(255, 50, 0);
        /// <summary>
        /// Tint given to the dynamite dial background when setupSprites creates it.
        /// </summary>
        private static Color bl_bar_dynamite_back_color = new Color(0, 0, 0);
        public static double addDynamite = 0;
        private static Color bl_bar_mana_recharge_color = new Color(0, 150, 255);
        private static Color bl_bar_mana_pill_color = new Color(0, 0, 255);
        private static Color bl_bar_mana_back_color = new Color(0, 0, 50);
        /// <summary>
        /// Normal color of the gas bar, set in setupSprites; updateTopLeft returns the bar to it
        /// whenever blinking stops or the blink flips back from red.
        /// </summary>
        private static Color gas_bar_color;

        //invisible color
        private static Color col_invisible = new Color(0, 0, 0, 0);
        private static Color col_transparent_50 = new Color(.5f, .5f, .5f, .5f);
        private static Color col_transparent_75 = new Color(.75f, .75f, .75f, .75f);
        #endregion
        #region POSITIONS
        #region mini_map
        static Vector2[] tr_map_start_pos;
        /// <summary>
        /// Translucent 300 by 300 square drawn under the mini map; setupSprites shifts its X by
        /// -300 so it extends leftward from the right-edge anchor it is drawn at.
        /// </summary>
        static Sprite tr_mini_map_back;
        #endregion

        #region FLOORS
        static String tr_floor;
        static Vector2 tr_floor_position;
        #endregion
        #region BUTTON_POSITIONS
        static Vector2 tr_button_y_pos;
        /// <summary>
        /// Y button icon and its Map label drawn beside the mini map; their negative X offsets
        /// place them left of the anchor at the safe area's right edge.
        /// </summary>
        public static Sprite tr_button_y;
        static DrawFont tr_button_y_txt;
        /// <summary>
        /// Floor label drawn with the mini map; setFloor writes its text.
        /// </summary>
        static DrawFont tr_level_txt;

        #endregion
        #region BOT_LEFT
        /// <summary>
        /// Dial anchors relative to the bottom-left of the safe area; their negative Y places the
        /// dials above the bottom edge.
        /// </summary>
        static Vector2 bl_dynamite_pos;//positions for dynamite meter
        static Sprite bl_dynamite;
        static Sprite bl_bar_dynamite;
        static Sprite bl_bar_dynamite_back;
        /// <summary>
        /// Points at the entry of bl_bar_meters_dynamite picked by the player's maximum dynamite in
        /// updateBotLeft; this is the sprite the pill shader draws.
        /// </summary>
        static Sprite bl_cur_bar_dynamite_meter;
        static Sprite bl_bar_dynamite_recharge;
        /// <summary>
        /// Shader inputs worked out in updateBotLeft: recharge is 1 minus the refresh-to-rate
        /// ratio, pills is the current count times bl_pill_scale.
        /// </summary>
        static float bl_bar_dynamite_lerp_value_recharge;
        static float bl_bar_dynamite_lerp_value_pills;

        static Vector2 bl_mana_pos;
        static Sprite bl_mana;
        static Sprite bl_bar_mana;
        static Sprite bl_bar_mana_back;
        static Sprite bl_cur_bar_mana_meter;
        static Sprite bl_bar_mana_recharge;
        static float bl_bar_mana_lerp_value_pills;
        static float bl_bar_mana_lerp_value_recharge;
        static Sprite bl_ice_ring;

        /// <summary>
        /// Meter sprites indexed by the player's maximum count; setupSprites fills only indices 4,
        /// 5, 6 and 8, so any other maximum leaves the current meter null.
        /// </summary>
        static Sprite[] bl_bar_meters_mana;
        static Sprite[] bl_bar_meters_dynamite;

        #endregion
        #region BUTTON_A
        /// <summary>
        /// A-button icon drawn at the bottom centre; setupSprites moves its Y up 75 so it sits
        /// above the bottom edge.
        /// </summary>
        public static Sprite action_button_a;
        static DrawFont action_font;
        #endregion
        #region HUD
        /// <summary>
        /// Offsets from the safe area's top-left, filled in setupHUD before the sprites that copy
        /// them are built.
        /// </summary>
        static Vector2 tl_lives_position;
        static Vector2 tl_gold_position;
        static Vector2 tl_gas_bar_position;
        static Vector2 tl_torch_bar_position;
        static Vector2 tl_torch_pos;
        static Vector2 tl_gas_mask_pos;
        static Vector2 action_text_pos;
        #endregion
        #endregion
        #region TEXT
        //hud text
        static String tl_lives;
        static String tl_gold;
        #endregion
        #region LISTS
        /// <summary>
        /// Pickups flying from the board to their HUD slot; update removes each one when its
        /// GameToHUD.update reports arrival, after running its callback.
        /// </summary>
        static List<GameToHUD> items_to_hud;
        #endregion
        #region PLAYER
        /// <summary>
        /// Source of the player and floor data read on every update and draw; null after dispose.
        /// </summary>
        static Dungeon dungeon;
        #endregion
        #region SPRITES
        #region TOP_LEFT_HUD
        static Sprite tl_hat, tl_gold_icon, tl_backpack;
        static Sprite tl_bar_cap_left, tl_bar_strip, tl_bar_cap_right;
        static Sprite tl_torch, tl_gas_mask, tl_gas_mask_b, tl_bar_gas, tl_bar_torch;
        /// <summary>
        /// Gas bar blink state: the timer counts seconds since the last flip and tl_gas_flip
        /// records whether the bar is currently red.
        /// </summary>
        static float tl_gas_flicker_timer;
        static bool tl_gas_flip;
        static bool tl_draw_gas_mask;

        /// <summary>
        /// Ownership flags per HUD slot, refreshed on every update from the player; updateTopLeft
        /// writes only slots 0 to 14, the shards and tokens.
        /// </summary>
        public static bool[] tl_have_item;
        /// <summary>
        /// Screen offsets and icons for each slot; each icon takes its position from
        /// tl_item_positions when created, and addItem uses the same offsets as fly-in targets.
        /// </summary>
        static Vector2[] tl_item_positions;
        static Sprite[] tl_items_in_hud;	
        /// <summary>
        /// A 794 by 77 strip from the top-left of the sheet, drawn first with a zero origin as the
        /// backdrop of the top-left panel.
        /// </summary>
        static Sprite hud_bar;

        /// <summary>
        /// Vertical slide-out offset of the HUD, 0 when fully shown and 400 when hidden; draw
        /// changes it by 100 per second. The top panel is lifted by this amount and the bottom
        /// panels are pushed down by three times it.
        /// </summary>
        public static float move_hud = 0;
        #endregion
        #region SUB_TITLE
        static Sprite sub_allie;
        static Sprite sub_selnetor;
        static Sprite sub_box;

        /// <summary>
        /// Subtitle layout relative to the safe area's bottom-left corner; the box, 140 high at Y
        /// -140, ends exactly at the bottom edge, with the portrait, name and body text inset from
        /// its corner.
        /// </summary>
        static Vector2 sub_box_pos = new Vector2(300, -140);
        static Vector2 sub_mug_pos = new Vector2(310, -130);
        static Vector2 sub_name_pos = new Vector2(410, -140);
        static Vector2 sub_body_pos = new Vector2(410, -95);
        #endregion
        #region BUTTONS
        public static Sprite button_x, button_y, button_b;
        static Vector2 button_x_pos, button_a_pos, button_b_pos;
        #endregion
        #endregion
        #region NOTIFICATIONS
        /// <summary>
        /// Scratch anchor reused through draw: it starts at the safe area's top-left, then moves to
        /// the top-right, the bottom centre and the bottom-left in turn, so each panel's offsets
        /// are measured from a different corner.
        /// </summary>
        static Vector2 top_left;

        /// <summary>
        /// Notifications being shown; addNotification appends and updateNotifications removes
        /// entries whose life drops below zero.
        /// </summary>
        static List<Notification> game_notifications;
        static Queue<Notification> game_notifications_waiting;
        /// <summary>
        /// Seconds a notification lives; addNotification also sets life to 4, and draw divides by
        /// this to fade finished notes.
        /// </summary>
        const float max_notification_life = 4;
        static float[] notification_positions;
        static Vector2 notification_start_position;
        #endregion
        #region INT
        /// <summary>
        /// Scratch values overwritten before each use within a call; they carry nothing between
        /// calls.
        /// </summary>
        static int reuseable_int;
        static Color reuseable_color;
        static Vector2 reuseable_vector;
        static double reuseable_double;
        #endregion
        #region FONTS
        static SpriteFont hud_font;
        static SpriteFont notification_font;
        static Color color_choice;

        #endregion
        #region OVERLAY
        static Sprite over_black_bar_top, over_black_bar_bot, over_in_gas, over_on_hit_attack, over_on_hit_gas;
        /// <summary>
        /// Fade levels from 0 to 1 for the gas haze and the hit flash, advanced in updateOverlays;
        /// hit_type picks which hit overlay fades, 0 for the attack overlay and 1 for the gas
        /// overlay.
        /// </summary>
        static double over_in_gas_timer;
        static double over_on_hit_timer;
        static bool player_hit;
        static int hit_type;
        #endregion
        #region SUBTITLES
        //sub titles
        static DrawFont[] sub_subtitles;
        static double sub_subtitle_duration;
        /// <summary>
        /// Dialogue whose lines are shown; draw shows the subtitle box only while it is running.
        /// </summary>
        static DralaTra.Events.Dialogue sub_dialog;
        /// <summary>
        /// Seconds since the subtitles were set, counted in updateSubTitles and reset by
        /// stopSubTitle.
        /// </summary>
        static double sub_timer;
        static Vector2 sub_position;
        /// <summary>
        /// Chooses which portrait and speaker name draw shows.
        /// </summary>
        static bool sub_is_selnetor;
        #endregion
        #region BLACK_BARS
        /// <summary>
        /// How far the letterbox bars have slid in, from 0 to 208 pixels; draw changes it by 104
        /// per second, so a full slide takes two seconds.
        /// </summary>
        public static float move_black_bars = 0;
        #endregion

        /// <summary>
        /// Cycles TOP_RIGHT, BOT_RIGHT, NONE, then back; the modulo 3 wraps NONE (2) to 0.
        /// </summary>
        public static void changeMapState() {
            map_state = (MINI_MAP_STATE)(((int)map_state + 1) % 3);
        }
        /// <summary>
        /// A floor of 3 shows as L3; tr_level_txt is created in setupHUD, which therefore has to
        /// run first.
        /// </summary>
        public static void setFloor(int floor) {
            tr_level_txt.text = "L" + floor;
        }
        /// <summary>
        /// Starts the hit flash unless one is already rising or the player is dead; updateOverlays
        /// clears player_hit once the flash reaches full strength, so hits during that second are
        /// ignored. The parameter shadows the field, hence the HUD prefix.
        /// </summary>
        public static void hitPlayer(int hit_type) {
            if (player_hit) return;
            if (!dungeon.player.isAlive) return;
            player_hit = true;
            HUD.hit_type = hit_type;
        }
        
        #region SETUP
        /// <summary>
        /// Must run before update or draw. Positions are set before setupSprites because sprites
        /// copy tl_item_positions, the bar positions and the dial anchors when they are created;
        /// building the sprites first would place them at whatever those fields held before.
        /// </summary>
        public static void setupHUD(Dungeon dungeon, Texture2D hud_sheet, Texture2D overlay_sheet, SpriteFont font, SpriteFont note_font) {
            HUD.hud_font = font;
            HUD.notification_font = note_font;
            HUD.dungeon = dungeon;
            top_left = new Vector2();
            reuseable_vector = new Vector2();
            reuseable_color = new Color();
            // Length 27, taken from the ice ring constant; the update loop writes indices 0 to 14.
            tl_have_item = new bool[tr_index_ice_ring];
            // 28 slots, so every index up to 27 has a fly-in target for addItem.
            tl_item_positions = new Vector2[28];
            game_notifications = new List<Notification>(4);
            game_notifications_waiting = new Queue<Notification>();

            // Height of a line of digits, used to centre the lives and gold text and to space
            // notification rows.
            Vector2 size = hud_font.MeasureString("0123456789");

            // 38 minus half the text height at scale 0.75 centres the text on the icon row at Y
            // 39; for a 40-high line this gives 38 − 15 = 23.
            tl_lives_position = new Vector2(70, 38 - (size.Y / 2) * .75f);
            tl_gold_position = new Vector2(210, 38 - (size.Y / 2) * .75f);
            tr_floor_position = new Vector2(0, 84);
            notification_start_position = new Vector2(0, 77 - size.Y);

            // Four rows starting at Y 77, the bottom of hud_bar; with a 40-high line they sit at
            // 77, 117, 157 and 197.
            notification_positions = new float[4];
            for (int x = 0; x < notification_positions.Length; x++) {
                notification_positions[x] = 77 + x * size.Y;
            }

            // All shard and token slots share (485, 39), so their icons overlap in one cell; slots
            // from 15 up share (420, 39) next to the backpack.
            for (DUNGEON_TYPE temp = DUNGEON_TYPE.GAS; temp <= DUNGEON_TYPE.REGAL; temp++) {
                tl_item_positions[(int)temp] = new Vector2(485, 39);
                tl_item_positions[6 + (int)temp] = new Vector2(485, 39);
                tl_item_positions[3 + (int)temp] = new Vector2(485, 39);
                tl_item_positions[9 + (int)temp] = new Vector2(485, 39);
                tl_item_positions[tr_index_token + (int)temp] = new Vector2(485, 39);
            }
            for (int x = 15; x < tl_item_positions.Length; x++) {
                tl_item_positions[x] = new Vector2(420, 39);
            }

            tl_lives = "";
            tr_floor = "";
            tl_gold = "";

            tl_gas_bar_position = new Vector2(75, 180);
            tl_gas_mask_pos = new Vector2(30, 180);
            tl_torch_pos = new Vector2(30, 120);
            tl_torch_bar_position = new Vector2(75, 120);
            tl_draw_gas_mask = false;

            size = hud_font.MeasureString("0123456789");
            // Dial anchors relative to the bottom-left corner; setupSprites copies them into the
            // dial sprites.
            bl_dynamite_pos = new Vector2(75, -190);
            bl_mana_pos = new Vector2(225, -75);

            prev_score = -1;
            prev_lives = -1;

            items_to_hud = new List<GameToHUD>(2);

            // Built after the positions above, which setupSprites reads.
            setupOverlays(overlay_sheet);
            setupSprites(hud_sheet);

            action_font = new DrawFont();
            action_font.color = Color.White;
            action_font.font = hud_font;
            action_font.scale = .65f;

            // The chest prompt is measured once and its centre is used as the origin for every
            // prompt, so other prompts are centred on the chest prompt's size rather than their
            // own.
            size = hud_font.MeasureString(HUD.action_open_chest);

            action_font.origin = size / 2;
            // Lifts the text by its half-height less 5 pixels relative to its anchor.
            action_font.position.Y -= (action_font.origin.Y - 5);

            sub_position = new Vector2();
            sub_position.Y -= 100;
            sub_position.X = 190;

            // Floor label 300 pixels left of the right-edge anchor, holding a blank until setFloor
            // runs.
            tr_level_txt = new DrawFont();
            tr_level_txt.scale = .5f;
            tr_level_txt.font = hud_font;
            tr_level_txt.position = new Vector2(-300, 0);
            tr_level_txt.text = " ";
            tr_level_txt.color = Color.White;
        }
        /// <summary>
        /// Cuts three 240 by 135 overlays stacked at Y 0, 135 and 270 in the overlay sheet. Each
        /// starts Transparent and centred, so nothing shows until updateOverlays gives it a color
        /// and draw places it at the screen centre. Timers and player_hit are reset so a new
        /// dungeon starts without a leftover flash.
        /// </summary>
        private static void setupOverlays(Texture2D overlay) {
            over_in_gas_timer = 0;
            over_on_hit_timer = 0;
            player_hit = false;
            Rectangle rect = new Rectangle(0, 0, 240, 135);
            over_in_gas = new Sprite(overlay, 1, 1, new Rectangle[] { rect }, new Vector2[0], false, 0, 8, 0, Color.Transparent, "overlay gas");
            over_in_gas.setOriginCenter();
            rect = new Rectangle(0, 135, 240, 135);
            over_on_hit_attack = new Sprite(overlay, 1, 1, new Rectangle[] { rect }, new Vector2[0], false, 0, 8, 0, Color.Transparent, "overlay hit");
            over_on_hit_attack.setOriginCenter();
            rect = new Rectangle(0, 270, 240, 135);
            over_on_hit_gas = new Sprite(overlay, 1, 1, new Rectangle[] { rect }, new Vector2[0], false, 0, 8, 0, Color.Transparent, "overlay hit gas");
            over_on_hit_gas.setOriginCenter();
        }
        /// <summary>
        /// Builds every HUD sprite from fixed cells of the HUD sheet, plus solid boxes from
        /// Game1.pixel, reading the positions set earlier in setupHUD. The slide offsets are zeroed
        /// so the HUD starts fully on screen with no bars.
        /// </summary>
        private static void setupSprites(Texture2D hud_sheet) {
            move_black_bars = 0;
            move_hud = 0;

            sub_allie = SpriteHolder.hud_allie;
            sub_allie.position = sub_mug_pos;
            sub_selnetor = SpriteHolder.hud_selnetor;
            sub_selnetor.position = sub_mug_pos;
            sub_allie.startSprite(0);
            sub_selnetor.startSprite(0);

            // Semi-transparent black box behind subtitles.
            sub_box = new Sprite(Game1.pixel, 1, 1f, new Rectangle[] { new Rectangle(0, 0, 850, 140) }, new Vector2[] { Vector2.Zero }, false, 0, 1, 0, new Color(0, 0, 0, .75f), "black box");
            sub_box.position = sub_box_pos;

            tl_items_in_hud = new Sprite[tr_index_ice_ring];
            // Letterbox bars 1920 by 208. The top bar's origin sits at its bottom edge, so drawing
            // it at Y = move_black_bars shows exactly that many pixels from the top; the bottom
            // bar's zero origin pairs with drawing it at screen height minus the same amount.
            over_black_bar_top = new Sprite(Game1.pixel, 1, 1f, new Rectangle[] { new Rectangle(0, 0, 1920, 208) }, new Vector2[] { new Vector2(0, 208) }, false, 0, 1, 0, Color.Black, "top bar");
            over_black_bar_bot = new Sprite(Game1.pixel, 1, 1f, new Rectangle[] { new Rectangle(0, 0, 1920, 208) }, new Vector2[] { new Vector2(0, 0) }, false, 0, 1, 0, Color.Black, "bot bar");
            Rectangle rect_source = new Rectangle();
            rect_source.X = 0;
            rect_source.Y = 0;
            rect_source.Width = 60;
            rect_source.Height = 60;
            // Slots 0 to 14 take consecutive 60-pixel cells from the row at Y 137, so slot n uses
            // X = n × 60; slot 7 uses X 420.
            for (int x = 0; x < 15; x++) {
                rect_source.X = x * 60;
                rect_source.Y = 137;
                tl_items_in_hud[x] = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
                tl_items_in_hud[x].setOriginCenter();
                tl_items_in_hud[x].position = tl_item_positions[x];
            }
            // From slot 15 on, cells are counted from the detonator index, so slot 16 uses X 0,
            // slot 17 uses X 60 and so on along the same row.
            for (int x = 15; x < tl_items_in_hud.Length; x++) {
                rect_source.X = (x - HUD.tr_index_dynamite_detonator) * 60;
                rect_source.Y = 137;
                tl_items_in_hud[x] = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
                tl_items_in_hud[x].setOriginCenter();
                tl_items_in_hud[x].position = tl_item_positions[x];
            }

            hud_bar = new Sprite(hud_sheet, 1, 1, new Rectangle[] { new Rectangle(0, 0, 794, 77) }, new Vector2[] { }, false, 0, 1, 0, Color.White, "");
            hud_bar.setOrigin(0, 0);

            rect_source.Width = 60;
            rect_source.Height = 60;
            rect_source.X = 0;
            rect_source.Y = 77;
            tl_hat = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            tl_hat.setOriginCenter();
            tl_hat.position = new Vector2(30, 39);

            rect_source.X = 60;
            tl_gold_icon = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            tl_gold_icon.setOriginCenter();
            tl_gold_icon.position = new Vector2(170, 39);

            // The face-button icons are 90-pixel cells side by side on the row at Y 197.
            rect_source.Width = 90;
            rect_source.Height = 90;
            rect_source.X = 0;
            rect_source.Y = 197;
            action_button_a = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            action_button_a.setOriginCenter();
            action_button_a.position.Y -= 75;

            rect_source.X = 90;
            rect_source.Y = 197;
            button_b = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            button_b.setOriginCenter();

            rect_source.X = 180;
            rect_source.Y = 197;
            button_x = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            button_x.setOriginCenter();

            rect_source.X = 270;
            rect_source.Y = 197;
            tr_button_y = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            tr_button_y.setOriginCenter();
            rect_source.X = 1020;
            rect_source.Y = 137;
            rect_source.X = 1080;
            rect_source.Y = 137;
            rect_source.X = 240;
            rect_source.Y = 77;
            rect_source.X = 0;
            rect_source.Y = 137;

            rect_source.X = 1380;
            rect_source.Y = 77;
            rect_source.X = 540;
            rect_source.Y = 77;

            rect_source.Width = 60;
            rect_source.Height = 60;
            rect_source.X = 360;
            rect_source.Y = 77;
            tl_backpack = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            tl_backpack.setOriginCenter();
            tl_backpack.position = new Vector2(420, 42);

            button_b.position = HUD.button_b_pos;
            button_x.position = HUD.button_x_pos;
            tr_button_y.position = HUD.tr_button_y_pos;

            rect_source.Width = 60;
            rect_source.Height = 60;
            rect_source.X = 240;
            rect_source.Y = 77;
            rect_source.X = 1020;
            rect_source.Y = 77;
            // The torch icon uses the cell at (180, 77).
            rect_source.X = 180;
            rect_source.Y = 77;
            tl_torch = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            tl_torch.setOriginCenter();
            tl_torch.position = HUD.tl_torch_pos;

            rect_source.X = 120;
            rect_source.Y = 77;
            tl_gas_mask = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            tl_gas_mask.setOriginCenter();
            tl_gas_mask.position = tl_gas_mask_pos;

            // Alternate gas mask icon, drawn instead of tl_gas_mask while the player has not
            // collected the mask.
            rect_source.X = 600;
            rect_source.Y = 77;
            tl_gas_mask_b = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            tl_gas_mask_b.setOriginCenter();
            tl_gas_mask_b.position = tl_gas_mask_pos;

            // Frame pieces are 60 high with origin Y 30, so they centre on the bar rows. The left
            // cap's origin X is 17, the value of tr_index_dynamite_crate, which pulls it left of
            // the bar start.
            rect_source.Width = 20;
            rect_source.Height = 60;
            rect_source.X = 420;
            rect_source.Y = 77;
            tl_bar_cap_left = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            tl_bar_cap_left.setOrigin(HUD.tr_index_dynamite_crate, 30);

            // The strip is 15 wide, matching the 15-pixel step draw uses when repeating it.
            rect_source.Width = 15;
            rect_source.Height = 60;
            rect_source.X = 440;
            rect_source.Y = 77;
            tl_bar_strip = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            tl_bar_strip.setOrigin(0, 30);
            rect_source.X = 460;
            rect_source.Y = 77;
            tl_bar_cap_right = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            tl_bar_cap_right.setOrigin(0, 30);


            // Dial pieces are 150-pixel cells on the sheet's top row: background at X 1350,
            // dynamite frame at 900, mana frame at 1050, recharge ring at 1200.
            rect_source.Width = 150;
            rect_source.Height = 150;
            rect_source.X = 1350;
            rect_source.Y = 0;
            bl_bar_dynamite_back = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, bl_bar_dynamite_back_color, "");
            bl_bar_dynamite_back.setOriginCenter();
            bl_bar_dynamite_back.position = bl_dynamite_pos;

            bl_bar_mana_back = bl_bar_dynamite_back.copySprite();
            bl_bar_mana_back.position = bl_mana_pos;

            rect_source.Width = 45;
            rect_source.Height = 45;
            rect_source.X = 1140;
            rect_source.Y = 137;
            HUD.gas_bar_color = new Color(.2f, .2f, 1);
            // Fill bars are a 1-pixel-wide slice of Game1.bar, 21 high (the value of
            // tr_index_item_rubber_boot), with origin Y 10.5, half that height, so they centre on
            // the row; ScaleX then gives their length in pixels.
            tl_bar_gas = new Sprite(Game1.bar, 1, 1, new Rectangle[] { new Rectangle(0, 0, 1, HUD.tr_index_item_rubber_boot) }, new Vector2[] { new Vector2(0, 10.5f) }, false, 0, 1, 0, gas_bar_color, "");
            tl_bar_torch = new Sprite(Game1.bar, 1, 1, new Rectangle[] { new Rectangle(0, 0, 1, HUD.tr_index_item_rubber_boot) }, new Vector2[] { new Vector2(0, 10.5f) }, false, 0, 1, 0, Color.Orange, "");



            // Moved 15 left so the fill starts under the left cap rather than at the first strip.
            tl_bar_gas.position = HUD.tl_gas_bar_position;
            tl_bar_gas.position.X -= 15;
            tl_bar_torch.position = HUD.tl_torch_bar_position;
            tl_bar_torch.position.X -= 15;

            rect_source.Width = 150;
            rect_source.Height = 150;
            rect_source.X = 900;
            rect_source.Y = 0;
            bl_bar_dynamite = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            bl_bar_dynamite.setOriginCenter();
            bl_bar_dynamite.position = HUD.bl_dynamite_pos;

            rect_source.X = 1050;
            rect_source.Y = 0;
            bl_bar_mana = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            bl_bar_mana.setOriginCenter();
            bl_bar_mana.position = HUD.bl_mana_pos;


            rect_source.Width = 150;
            rect_source.Height = 150;
            rect_source.X = 1200;
            rect_source.Y = 0;
            bl_bar_dynamite_recharge = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            bl_bar_dynamite_recharge.setOriginCenter();
            bl_bar_dynamite_recharge.position = HUD.bl_dynamite_pos;

            bl_bar_mana_recharge = bl_bar_dynamite_recharge.copySprite();
            bl_bar_mana_recharge.position = HUD.bl_mana_pos;

            // Meters come from the row at Y 151 in the same four X columns as the dials; entries
            // 4, 5, 6 and 8 get sprites, and each dynamite entry is a copySprite of the mana one
            // moved to the dynamite anchor.
            bl_bar_meters_mana = new Sprite[9]; //how many segments it is
            bl_bar_meters_dynamite = new Sprite[9];
            rect_source.Y = 151;
            rect_source.X = 900;
            bl_bar_meters_mana[4] = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            bl_bar_meters_mana[4].setOriginCenter();
            bl_bar_meters_mana[4].position = HUD.bl_mana_pos;
            bl_bar_meters_dynamite[4] = bl_bar_meters_mana[4].copySprite();
            bl_bar_meters_dynamite[4].position = HUD.bl_dynamite_pos;

            rect_source.X = 1050;
            bl_bar_meters_mana[5] = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            bl_bar_meters_mana[5].setOriginCenter();
            bl_bar_meters_mana[5].position = HUD.bl_mana_pos;
            bl_bar_meters_dynamite[5] = bl_bar_meters_mana[5].copySprite();
            bl_bar_meters_dynamite[5].position = HUD.bl_dynamite_pos;

            rect_source.X = 1200;
            bl_bar_meters_mana[6] = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            bl_bar_meters_mana[6].setOriginCenter();
            bl_bar_meters_mana[6].position = HUD.bl_mana_pos;
            bl_bar_meters_dynamite[6] = bl_bar_meters_mana[6].copySprite();
            bl_bar_meters_dynamite[6].position = HUD.bl_dynamite_pos;

            rect_source.X = 1350;
            bl_bar_meters_mana[8] = new Sprite(hud_sheet, 1, 1, new Rectangle[] { rect_source }, new Vector2[0], false, 0, 1, 0, Color.White, "");
            bl_bar_meters_mana[8].setOriginCenter();
            bl_bar_meters_mana[8].position = HUD.bl_mana_pos;
            bl_bar_meters_dynamite[8] = bl_bar_meters_mana[8].copySprite();
            bl_bar_meters_dynamite[8].position = HUD.bl_dynamite_pos;


            tr_mini_map_back = new Sprite(Game1.pixel, 1, 1, new Rectangle[] { new Rectangle(0, 0, 300, 300) }, new Vector2[] { new Vector2(0, 0) }, false, 0.0f, 1, 0, new Color(0, 0, 0, .4f), "black box");
            tr_mini_map_back.position.X -= 300;
            // The Y button and its label sit below the 300-high map, left of the right edge.
            tr_button_y.position = new Vector2(-110, 340);
            tr_button_y_txt = new DrawFont();
            tr_button_y_txt.color = Color.White;
            tr_button_y_txt.position = new Vector2(-80, 320);
            tr_button_y_txt.text = "Map";
            tr_button_y_txt.font = hud_font;
            tr_button_y_txt.scale = .7f;
        }
        /// <summary>
        /// Drops references to sprites, fonts, lists and the dungeon, so update and draw need
        /// setupHUD to run again first. Timers and slide offsets are not cleared here.
        /// </summary>
        public static void dispose() {
            tl_hat = null;
            tl_gold_icon = null;
            tl_items_in_hud = null;
            tl_backpack = null;
            tl_bar_cap_left = null;
            tl_bar_strip = null;
            tl_bar_cap_right = null;
            tl_torch = null;
            tl_gas_mask = null;
            tl_bar_gas = null;
            tl_bar_torch = null;
            dungeon = null;

            tr_mini_map_back = null;
            tr_button_y = null;
            bl_dynamite = null;
            bl_bar_dynamite = null;
            bl_cur_bar_dynamite_meter = null;
            bl_bar_dynamite_recharge = null;
            bl_mana = null;
            bl_bar_mana = null;
            bl_cur_bar_mana_meter = null;
            bl_bar_mana_recharge = null;
            bl_ice_ring = null;

            bl_bar_meters_mana = null;
            bl_bar_meters_dynamite = null;

            action_button_a = null;
            action_font = null;
            hud_bar = null;

            items_to_hud = null;

            hud_font = null;
            button_x = null;
            button_y = null;
            button_b = null;

            game_notifications = null;
            game_notifications_waiting = null;
            notification_font = null;
            over_black_bar_top = null;
            over_black_bar_bot = null;
            over_in_gas = null;
            over_on_hit_attack = null;
            over_on_hit_gas = null;

            sub_subtitles = null;
            sub_dialog = null;
            sub_allie = null;
            sub_selnetor = null;
            sub_box = null;
        }
        #endregion
        #region UPDATES
        /// <summary>
        /// Runs once per frame before draw; each section refreshes the cached values that draw
        /// reads.
        /// </summary>
        public static void update(GameTime game_time) {
            updateTopLeft(game_time);
            updateTopRight(game_time);
            updateBotRight(game_time);
            updateBotLeft(game_time);
            updateNotifications(game_time);
            updateOverlays(game_time);
            updateSubTitles(game_time);
            // The callback runs only after the item reaches its slot, together with the Backpack
            // sound; stepping x back after RemoveAt keeps the next item from being skipped.
            for (int x = 0; x < items_to_hud.Count; x++) { //updates the items moving from board pieces to HUD
                if (items_to_hud[x].update(game_time)) {
                    DralaTra.Game1.music_player.playSound("Backpack");
                    items_to_hud[x].call_back.Invoke();
                    items_to_hud.RemoveAt(x);
                    x--;
                }
            }
        }
        /// <summary>
        /// Refreshes text, bar lengths, gas blinking and ownership flags from the player.
        /// </summary>
        private static void updateTopLeft(GameTime game_time) {
            if (prev_score != dungeon.player.Gold) {
                prev_score = dungeon.player.Gold;
                tl_gold = prev_score + "";
            }
            if (prev_lives != dungeon.player.lives_left) {
                prev_lives = dungeon.player.lives_left;
                tl_lives = prev_lives + "";
            }

            DralaTra.BoardPieces.Player player = dungeon.player;
            // Gas bar length is 15 pixels per unit of timeGas, the width of one frame strip; the
            // torch bar is a tenth of a pixel per unit of torch time.
            tl_bar_gas.ScaleX = dungeon.player.timeGas * 15;
            tl_bar_torch.ScaleX = (float)dungeon.player.torch_time_left * .1f;
            float gas_percentage = dungeon.player.timeGas / dungeon.player.maxGasLength;
            // Steady when the bar is full, or at least half full with the mask. Otherwise the bar
            // blinks, toggling whenever the timer passes the fill ratio plus 0.05 seconds, so less
            // gas means faster blinking: at 0.2 it flips every 0.25 seconds, at 0.8 every 0.85.
            if (gas_percentage >= 0.5f && player.collected_gas_mask || gas_percentage >= 1) {
                tl_gas_flicker_timer = 0;
                tl_gas_flip = false;
                tl_bar_gas.color = gas_bar_color;
            }
            else {
                tl_gas_flicker_timer += (float)game_time.ElapsedGameTime.TotalSeconds;
                if (tl_gas_flicker_timer > gas_percentage + .05f) {
                    if (tl_gas_flip) {
                        tl_bar_gas.color = gas_bar_color;
                    }
                    else {
                        // Beeps only when turning red, and only while the player is alive and the
                        // dungeon is in its normal state.
                        if (player.isAlive && dungeon.gameState == DUNGEON_STATE.NORMAL) {
                            Game1.music_player.playSound(HUD.beep);
                        }
                        tl_bar_gas.color = Color.Red;
                    }
                    tl_gas_flip = !tl_gas_flip;
                    tl_gas_flicker_timer = 0;
                }
            }



            // Piece flags use the same block layout as the slot constants: top at 0, left at 3,
            // right at 6, centre at 9, each plus the dungeon type.
            for (DUNGEON_TYPE type = DUNGEON_TYPE.GAS; type <= DUNGEON_TYPE.REGAL; type++) {
                tl_have_item[(int)type] = player.hasTablet(type, Pickups.TABLET_PIECE.TOP);
                tl_have_item[6 + (int)type] = player.hasTablet(type, Pickups.TABLET_PIECE.RIGHT);
                tl_have_item[3 + (int)type] = player.hasTablet(type, Pickups.TABLET_PIECE.LEFT);
                tl_have_item[9 + (int)type] = player.hasTablet(type, Pickups.TABLET_PIECE.CENTER);
            }
            // Token slots are fixed colours, 12 purple, 13 green and 14 gold; draw still reads
            // them as tr_index_token plus the dungeon type when counting pieces.
            tl_have_item[HUD.tr_index_token] = player.collected_token_purple;
            tl_have_item[HUD.tr_index_token + 1] = player.collected_token_green;
            tl_have_item[HUD.tr_index_token + 2] = player.collected_token_gold;
        }
        private static void updateTopRight(GameTime game_time) {
            DralaTra.BoardPieces.Player player = dungeon.player;
        }
        private static void updateBotRight(GameTime game_time) {
            DralaTra.BoardPieces.Player player = dungeon.player;
        }
        private static void updateBotLeft(GameTime game_time) {
            DralaTra.BoardPieces.Player player = dungeon.player;
            if (player.collected_dynamite) {
                // Recharge fill is 1 minus refresh over rate; with refresh 1.5 of a 2-second rate
                // this gives 0.25. draw uses it only strictly between 0 and 1.
                bl_bar_dynamite_lerp_value_recharge = 1 - (float)(player.dynamite_refresh /
                    player.dynamiteRechargeRate);
                // Picks the meter sprite for the player's maximum; see bl_bar_meters_dynamite for
                // which maxima have one.
                bl_cur_bar_dynamite_meter = bl_bar_meters_dynamite[player.maxDynamite];
                bl_bar_dynamite_lerp_value_pills = player.getDynamiteCount * HUD.bl_pill_scale;
            }
            if (player.has_mana_powers) {
                bl_bar_mana_lerp_value_recharge = 1 - (float)(player.mana_refresh / player.manaRechargeRate);
                bl_cur_bar_mana_meter = bl_bar_meters_mana[player.maxMana()];
                bl_bar_mana_lerp_value_pills = player.mana_cur * HUD.bl_pill_scale;
            }
        }
        /// <summary>
        /// Ages every notification by the frame time and drifts it upward 14 units per second in
        /// world space.
        /// </summary>
        private static void updateNotifications(GameTime game_time) {
            if (game_notifications.Count == 0) return;
            for (int x = 0; x < game_notifications.Count; x++) {
                Notification cur_note = game_notifications[x];
                cur_note.life -= (float)game_time.ElapsedGameTime.TotalSeconds;
                cur_note.position.Y -= (float)game_time.ElapsedGameTime.TotalSeconds * 14;
                // The changed entry is written back into the list before the life check.
                game_notifications[x] = cur_note;
                if (cur_note.life < 0) {
                    // Stepping x back after RemoveAt keeps the following note from being skipped.
                    game_notifications.RemoveAt(x);
                    x--;
                }
            }
        }
        /// <summary>
        /// Drives the hit flash and the gas haze. While player_hit is set both hit overlays are
        /// fully white and the timer climbs to 1 over one second; then player_hit clears and the
        /// timer falls at a third per second, so the flash fades over three seconds.
        /// </summary>
        private static void updateOverlays(GameTime game_time) {
            DralaTra.BoardPieces.Player player = dungeon.player;
            // ON HIT
            if (player_hit) {
                over_on_hit_gas.color = Color.White;
                over_on_hit_attack.color = Color.White;
                over_on_hit_timer += game_time.ElapsedGameTime.TotalSeconds;
                if (over_on_hit_timer >= 1) {
                    over_on_hit_timer = 1;
                    player_hit = false;
                }
            }
            else {
                over_on_hit_timer -= game_time.ElapsedGameTime.TotalSeconds / 3;
                if (over_on_hit_timer < 0)
                    over_on_hit_timer = 0;
                switch (hit_type) {
                    case 0:
                        // All four channels equal the alpha, the premultiplied form used by XNA's
                        // default alpha blending, so the overlay fades without tinting; a timer of
                        // 0.5 gives 127.
                        over_on_hit_attack.color.A = (byte)(over_on_hit_timer * 255);
                        over_on_hit_attack.color.B = over_on_hit_attack.color.A;
                        over_on_hit_attack.color.R = over_on_hit_attack.color.A;
                        over_on_hit_attack.color.G = over_on_hit_attack.color.A;
                        break;
                    case 1:
                        over_on_hit_gas.color.A = (byte)(over_on_hit_timer * 255);
                        over_on_hit_gas.color.B = over_on_hit_gas.color.A;
                        over_on_hit_gas.color.R = over_on_hit_gas.color.A;
                        over_on_hit_gas.color.G = over_on_hit_gas.color.A;
                        break;
                }
            }
            //IN GAS
            if (player.on_gas && player.isAlive) {
                // The haze rises at 1 per second while the living player stands in gas and falls
                // at half that rate otherwise; alpha is timer × 191, so full haze reaches 191 out
                // of 255.
                over_in_gas_timer += game_time.ElapsedGameTime.TotalSeconds;
                if (over_in_gas_timer > 1) {
                    over_in_gas_timer = 1;
                }
                over_in_gas.color.A = (byte)(over_in_gas_timer * 191);
                over_in_gas.color.B = over_in_gas.color.A;
                over_in_gas.color.R = over_in_gas.color.A;
                over_in_gas.color.G = over_in_gas.color.A;
            }
            else {
                over_in_gas_timer -= game_time.ElapsedGameTime.TotalSeconds / 2;
                if (over_in_gas_timer < 0) {
                    over_in_gas_timer = 0;
                }
                over_in_gas.color.A = (byte)(over_in_gas_timer * 191);
                over_in_gas.color.B = over_in_gas.color.A;
                over_in_gas.color.R = over_in_gas.color.A;
                over_in_gas.color.G = over_in_gas.color.A;
            }
        }
        /// <summary>
        /// Counts seconds only while subtitles are set; stopSubTitle resets the count.
        /// </summary>
        private static void updateSubTitles(GameTime game_time) {
            if (sub_subtitles == null) return;
            sub_timer += game_time.ElapsedGameTime.TotalSeconds;
        }
        #endregion
        public static void resetText() {
            DralaTra.BoardPieces.Player player = dungeon.player;
        }
        /// <summary>
        /// Starts a pickup flying from its board position to its slot's offset from the safe area's
        /// top-left; hud_item_type indexes tl_item_positions, so it must be below 28. The callback
        /// fires when update sees the item arrive.
        /// </summary>
        public static void addItem(int hud_item_type, DralaTra.Pickup.callBackDel call_back, Vector2 item_cur_position, Sprite sprite) {
            top_left.X = DorlaLin.Graphics.ScreenManager.TileSafeArea.X;
            top_left.Y = DorlaLin.Graphics.ScreenManager.TileSafeArea.Y;
            GameToHUD next_item = new GameToHUD(item_cur_position, top_left + tl_item_positions[hud_item_type], sprite, call_back);
            items_to_hud.Add(next_item);
        }
        /// <summary>
        /// start_pos is in world space, since draw converts each note with
        /// Camera.worldToScreenPosition. The origin is half the text size, centring the note on
        /// that point, and life is set to four seconds.
        /// </summary>
        public static void addNotification(Notification note, Vector2 start_pos) {
            note.origin = notification_font.MeasureString(note.text) / 2;
            note.position = start_pos;
            note.life = 4;
            game_notifications.Add(note);
        }
        /// <summary>
        /// Replaces the shown subtitles; a different dialogue already held is stopped first, while
        /// passing the same dialogue again keeps it running. The object cast makes the comparison
        /// by reference.
        /// </summary>
        public static void addSubTitle(DrawFont[] subs, double duration, DralaTra.Events.Dialogue cur_dialog, bool is_selnetor) {
            //clear any previous dialog
            if ((object)cur_dialog != sub_dialog && sub_dialog != null) {
                sub_dialog.stopDialogue();
            }

            sub_dialog = cur_dialog;
            sub_subtitles = subs;
            sub_is_selnetor = is_selnetor;
        }
        public static void clearNotification() {
            game_notifications.Clear();
        }
        /// <summary>
        /// Clears subtitle state without stopping the dialogue itself, unlike addSubTitle with a
        /// new dialogue.
        /// </summary>
        public static void stopSubTitle() {
            sub_dialog = null;
            sub_subtitles = null;
            sub_timer = 0;
        }
        #region DRAWING
        /// <summary>
        /// Expects sb already begun and leaves it begun; the dial sections end and restart it
        /// around their shader passes, after which drawing goes on with a plain Begin.
        /// </summary>
        public static void draw(SpriteBatch sb, GameTime game_time) {
            #region Move HUD
            // The HUD slides out while hidden or while the letterbox bars show, at 100 per second
            // up to 400, and slides back at the same rate, so a full move takes four seconds.
            if (!Camera.CameraControls.show_hud || Camera.CameraControls.show_bars) {
                move_hud += (float)game_time.ElapsedGameTime.TotalSeconds * 100;
                if (move_hud > 400) {
                    move_hud = 400;
                }
            }
            else {
                move_hud -= (float)game_time.ElapsedGameTime.TotalSeconds * 100;
                if (move_hud < 0) {
                    move_hud = 0;
                }
            }
            #endregion
            #region NOTIFICATIONS
             top_left.X = DorlaLin.Graphics.ScreenManager.TileSafeArea.X + DorlaLin.Graphics.ScreenManager.TileSafeArea.Width;
            for (int x = 0; x < game_notifications.Count; x++) {
                    // Finished notes fade with life over four seconds; moving notes use life
                    // itself clamped to 1, so they stay fully opaque until their last second. With
                    // life 2, a finished note gets factor 0.5 and alpha 127, while a moving one
                    // stays at 255.
                    reuseable_color = game_notifications[x].color;
                    if (game_notifications[x].finished_moving) {
                        reuseable_color.A = (byte)(MathHelper.Clamp((float)(game_notifications[x].life / max_notification_life) * 255, 0, 255));
                        reuseable_color.B = (byte)(MathHelper.Clamp((float)(game_notifications[x].life / max_notification_life) * game_notifications[x].color.B, 0, 255));
                        reuseable_color.G = (byte)(MathHelper.Clamp((float)(game_notifications[x].life / max_notification_life) * game_notifications[x].color.G, 0, 255));
                        reuseable_color.R = (byte)(MathHelper.Clamp((float)(game_notifications[x].life / max_notification_life) * game_notifications[x].color.R, 0, 255));
                    }
                    else {
                        reuseable_double = game_notifications[x].life;
                        reuseable_color.A = (byte)(MathHelper.Clamp((float)(reuseable_double) * 255, 0, 255));
                        reuseable_color.B = (byte)(MathHelper.Clamp((float)(reuseable_double) * game_notifications[x].color.B, 0, 255));
                        reuseable_color.G = (byte)(MathHelper.Clamp((float)(reuseable_double) * game_notifications[x].color.G, 0, 255));
                        reuseable_color.R = (byte)(MathHelper.Clamp((float)(reuseable_double) * game_notifications[x].color.R, 0, 255));

                    }
                    // Note positions are world coordinates, converted to screen space here.
                    reuseable_vector = Camera.worldToScreenPosition(game_notifications[x].position);

                    sb.DrawString(notification_font, game_notifications[x].text, reuseable_vector,
                        reuseable_color, 0, game_notifications[x].origin, 1, SpriteEffects.None, 0);
            }

            // The anchor returns to the safe area's top-left, lifted by move_hud so the top panel
            // slides up.
            top_left.X = DorlaLin.Graphics.ScreenManager.TileSafeArea.X;
            top_left.Y = DorlaLin.Graphics.ScreenManager.TileSafeArea.Y - move_hud;
            #endregion
            #region TOP_LEFT HUD
            hud_bar.draw(sb, top_left);
            tl_hat.drawHud(sb, top_left);
            sb.DrawString(hud_font, tl_lives, top_left + tl_lives_position, Color.White, 0,
               Vector2.Zero, .75f, SpriteEffects.None, 0.0f);

            tl_gold_icon.drawHud(sb, top_left);
            sb.DrawString(hud_font, tl_gold, top_left + tl_gold_position, Color.White, 0,
                Vector2.Zero, .75f, SpriteEffects.None, 0.0f);
            // Shows one icon per dungeon type, chosen by how many of its four piece slots and its
            // token slot are set: with n set the icon is slot (n − 1) × 3 + type, so two set for
            // type 1 draw slot 4. A type with nothing set draws nothing.
            for (DUNGEON_TYPE type = DUNGEON_TYPE.GAS; type <= DUNGEON_TYPE.REGAL; type++) {
                reuseable_int = 0;
                if (tl_have_item[(int)type])
                    reuseable_int++;
                if (tl_have_item[3 + (int)type])
                    reuseable_int++;
                if (tl_have_item[6 + (int)type])
                    reuseable_int++;
                if (tl_have_item[9 + (int)type])
                    reuseable_int++;
                if (tl_have_item[HUD.tr_index_token + (int)type])
                    reuseable_int++;
                if (reuseable_int != 0) {
                    reuseable_int--;
                    tl_items_in_hud[reuseable_int * 3 + (int)type].drawHud(sb, top_left);
                }
            }
            tl_backpack.drawHud(sb, top_left);
            // The gas gauge is hidden while timeGas equals maxGasLength; the mask icon shown
            // depends on whether the mask is collected.
            if (dungeon.player.timeGas != dungeon.player.maxGasLength) {
                if (dungeon.player.collected_gas_mask) {
                    tl_gas_mask.drawHud(sb, top_left);
                }
                else {
                    tl_gas_mask_b.drawHud(sb, top_left);
                }
                // Frame length follows maxGasLength: the loop runs to max − 2, placing strips at
                // 15-pixel steps and the right cap on the last step. With max 5 that gives strips
                // at 0, 15 and 30 and the cap at 45.
                reuseable_int = (int)dungeon.player.maxGasLength - 2;
                tl_bar_gas.drawHud(sb, top_left);
                tl_bar_cap_left.draw(sb, top_left + tl_gas_bar_position);
                for (int x = 0; x <= reuseable_int; x++) {
                    reuseable_vector = top_left + tl_gas_bar_position;
                    reuseable_vector.X += x * 15;
                    if (x == reuseable_int) {
                        tl_bar_cap_right.draw(sb, reuseable_vector);
                    }
                    else {
                        tl_bar_strip.draw(sb, reuseable_vector);
                    }
                }
            }

            tl_torch.drawHud(sb, top_left);
            // The torch frame is 10 steps long, or 14 once the green token is collected, and its
            // final step is the right cap.
            if (dungeon.player.collected_token_green)
                reuseable_int = 10 + 4;
            else
                reuseable_int = 10;
            tl_bar_torch.drawHud(sb, top_left);
            tl_bar_cap_left.draw(sb, top_left + tl_torch_bar_position);
            for (int x = 0; x <= reuseable_int; x++) {
                reuseable_vector = top_left + tl_torch_bar_position;
                reuseable_vector.X += x * 15;
                if (x == reuseable_int) {
                    tl_bar_cap_right.draw(sb, reuseable_vector);
                }
                else {
                    tl_bar_strip.draw(sb, reuseable_vector);
                }
            }
            #endregion
            #region TOP_RIGHT HUD
            // The anchor moves to the safe area's top-right; the mini map sprites have negative X
            // offsets measured from here.
            top_left.X += DorlaLin.Graphics.ScreenManager.TileSafeArea.Width;
            int cur_offset = 0;
            
            // The map is skipped while the HUD is hidden or the bars show, and in the NONE state.
            if (Camera.CameraControls.show_hud && !Camera.CameraControls.show_bars) {
                switch (map_state) {
                    case MINI_MAP_STATE.TOP_RIGHT:
                        tr_button_y.drawHud(sb, top_left);
                        tr_button_y_txt.drawHud(sb, top_left);
                        tr_mini_map_back.drawHud(sb, top_left);
                        dungeon.hud_map.drawMiniMap(sb, top_left, dungeon.current_floor, dungeon.floors[dungeon.current_floor].cur_room, game_time);
                        tr_level_txt.drawHud(sb, top_left);
                        break;
                    case MINI_MAP_STATE.BOT_RIGHT:
                        // Bottom-right anchor, pushed down with the HUD slide and raised 300 so
                        // the map sits above the edge. The button and label use an anchor raised
                        // by a further button Y plus 30, and the anchor is then restored for the
                        // map and floor label.
                        reuseable_vector.X = DorlaLin.Graphics.ScreenManager.TileSafeArea.Right;
                        reuseable_vector.Y = DorlaLin.Graphics.ScreenManager.TileSafeArea.Bottom + move_hud * 3 - 300;
                        reuseable_vector.Y -= (tr_button_y.position.Y + 30);

                        tr_button_y.drawHud(sb, reuseable_vector);
                        
        tr_button_y_txt.drawHud(sb, reuseable_vector);
                        reuseable_vector.Y += (tr_button_y.position.Y + 30);
                        tr_mini_map_back.drawHud(sb, reuseable_vector);
                        dungeon.hud_map.drawMiniMap(sb, reuseable_vector, dungeon.current_floor,
                            dungeon.floors[dungeon.current_floor].cur_room, game_time);
                        tr_level_txt.drawHud(sb, reuseable_vector);

                        break;
                }

            }
           
            top_left.Y -= cur_offset;
            #endregion
            #region BOT_LEFT HUD
            // The anchor moves to the bottom of the safe area, pushed down by three times
            // move_hud, and then to the horizontal centre for the A prompt.
            top_left.Y += DorlaLin.Graphics.ScreenManager.TileSafeArea.Height + move_hud * 3;
            top_left.X -= DorlaLin.Graphics.ScreenManager.TileSafeArea.Width / 2f;
            #region BUTTON_A
            // Only one A prompt shows, chosen in this order: open chest, checkpoint save (or the
            // trial prompt in trial mode), then the buy square. The checkpoint must be under the
            // player and on the current floor.
            if (DralaTra.Pickups.ItemMasterChest.CAN_OPEN && Camera.CameraControls.show_hud
                && !Camera.CameraControls.show_bars) {
                action_button_a.drawHud(sb, top_left);
                action_font.text = action_open_chest;
                action_font.drawHud(sb, top_left);
            }
            else if (DralaTra.Pickups.ItemCheckPoint.current_check_point != null &&
                DralaTra.Pickups.ItemCheckPoint.current_check_point.playerOnTop() && Camera.CameraControls.show_hud
                && !Camera.CameraControls.show_bars &&
                DralaTra.Pickups.ItemCheckPoint.current_check_point.floor == dungeon.current_floor) {
                if (!DralaTra.Game1.isTrialMode) {
                    action_button_a.drawHud(sb, top_left);
                    action_font.text = action_saving;
                    action_font.drawHud(sb, top_left);
                }
                else {
                    action_button_a.drawHud(sb, top_left);
                    action_font.text = action_trial;
                    action_font.drawHud(sb, top_left);
                }
            }
            else if (dungeon.player.on_buy_square) {
                action_button_a.drawHud(sb, top_left);
                action_font.text = action_buy;
                action_font.drawHud(sb, top_left);
            }
            #endregion
            else if (dungeon.player.has_mana_powers) {
                top_left.X -= DorlaLin.Graphics.ScreenManager.TileSafeArea.Width / 2f;

                bl_bar_mana_back.drawHud(sb, top_left);
                // The batch ends so each shader layer runs in its own Immediate batch with the
                // effect bound; the recharge ring is drawn only while partway through, the pill
                // meter only when pills remain.
                sb.End();
                if (bl_bar_mana_lerp_value_recharge > 0 && bl_bar_mana_lerp_value_recharge < 1)
                {
                    SpriteHolder.hud_dynamite_bar_shader.Parameters["lerp_value"].SetValue(bl_bar_mana_lerp_value_recharge);
                    SpriteHolder.hud_dynamite_bar_shader.Parameters["color_choice"].SetValue(bl_bar_mana_recharge_color.ToVector4());
                    sb.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, SpriteHolder.hud_dynamite_bar_shader);
                    bl_bar_mana_recharge.drawHud(sb, top_left);
                    sb.End();
                }
                if (bl_bar_mana_lerp_value_pills > 0)
                {
                    SpriteHolder.hud_dynamite_pill_shader.Parameters["lerp_value"].SetValue(bl_bar_mana_lerp_value_pills);
                    SpriteHolder.hud_dynamite_pill_shader.Parameters["color_choice"].SetValue(bl_bar_mana_pill_color.ToVector4());
                    sb.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, SpriteHolder.hud_dynamite_pill_shader);
                    bl_cur_bar_mana_meter.drawHud(sb, top_left);
                    sb.End();
                }
                // Restarts with default settings so the frame is drawn over the shaded layers and
                // later drawing can go on.
                sb.Begin();
                bl_bar_mana.drawHud(sb, top_left);
                top_left.X += DorlaLin.Graphics.ScreenManager.TileSafeArea.Width / 2f;
            }

            // The anchor moves to the safe area's bottom-left for the dynamite dial, drawn in the
            // same layer order as the mana dial: background, recharge ring, pill meter, frame.
            top_left.X -= DorlaLin.Graphics.ScreenManager.TileSafeArea.Width / 2f;
            if (dungeon.player.collected_dynamite) {
                bl_bar_dynamite_back.drawHud(sb, top_left);
                sb.End();
                if (bl_bar_dynamite_lerp_value_recharge < 1 && bl_bar_dynamite_lerp_value_recharge > 0) {
                    SpriteHolder.hud_dynamite_bar_shader.Parameters["lerp_value"].SetValue(bl_bar_dynamite_lerp_value_recharge);
                    SpriteHolder.hud_dynamite_bar_shader.Parameters["color_choice"].SetValue(bl_bar_dynamite_recharge_color.ToVector4());
                    // The dynamite recharge ring uses additive blending, where the mana ring uses
                    // alpha blending.
                    sb.Begin(SpriteSortMode.Immediate, BlendState.Additive, null, null, null, SpriteHolder.hud_dynamite_bar_shader);
                    bl_bar_dynamite_recharge.drawHud(sb, top_left);
                    sb.End();
                }
                if (bl_bar_dynamite_lerp_value_pills > 0) {
                    SpriteHolder.hud_dynamite_pill_shader.Parameters["lerp_value"].SetValue(bl_bar_dynamite_lerp_value_pills);
                    SpriteHolder.hud_dynamite_pill_shader.Parameters["color_choice"].SetValue(bl_bar_dynamite_pill_color.ToVector4());
                    sb.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, SpriteHolder.hud_dynamite_pill_shader);
                    bl_cur_bar_dynamite_meter.drawHud(sb, top_left);
                    sb.End();
                }
                sb.Begin();
                bl_bar_dynamite.drawHud(sb, top_left);
            }
            #endregion
            // Pickups flying to their slots are drawn over the HUD panels.
            foreach (GameToHUD next in items_to_hud) {
                next.draw(sb, game_time);
            }
            #region OVERLAY
            // The hit overlay is drawn at the screen centre while its fade timer is above zero and
            // the hit type is 0.
            if (over_on_hit_timer > 0) {
                if (hit_type == 0) {
                    over_on_hit_attack.draw(sb, DorlaLin.Graphics.ScreenManager.ScreenCenter);
                }
            }
            #endregion
            #region SUB_TITLES
            // The letterbox bars slide toward 208 at 104 pixels per second when show_bars is set
            // and back toward 0 otherwise, and are drawn only while partly shown.
            if (Camera.CameraControls.show_bars) {
                move_black_bars += (float)game_time.ElapsedGameTime.TotalSeconds * 104;
                if (move_black_bars > 208) {
                    move_black_bars = 208;
                }
            }
            else {
                move_black_bars -= (float)game_time.ElapsedGameTime.TotalSeconds * 104;
                if (move_black_bars < 0) {
                    move_black_bars = 0;
                }
            }
            if (move_black_bars > 0) {
                over_black_bar_top.drawHud(sb, new Vector2(0, move_black_bars));

                over_black_bar_bot.drawHud(sb, new Vector2(0, DorlaLin.Graphics.ScreenManager.ScreenHeight - move_black_bars));
            }


            // Subtitles appear only while the dialogue is running; returning here ends draw, since
            // nothing follows. Exceptions are written to the console so the frame carries on.
            try {
                if (sub_dialog == null || !sub_dialog.isRunning) return;
                top_left.Y = DorlaLin.Graphics.ScreenManager.TileSafeArea.Bottom;
                top_left.X = DorlaLin.Graphics.ScreenManager.TileSafeArea.Left;
                sub_box.drawHud(sb, top_left);

                // The shown speaker's portrait animates and its name is drawn in the colour of the
                // first subtitle line.
                if (sub_is_selnetor) {
                    sub_selnetor.update(game_time);
                    sub_selnetor.drawHud(sb, top_left);
                    sb.DrawString(hud_font, "Selnetor", top_left + sub_name_pos, sub_subtitles[0].color, 0,
                        Vector2.Zero, .85f, SpriteEffects.None, 0.0f);
                }
                else {
                    sub_allie.update(game_time);
                    sub_allie.drawHud(sb, top_left);
                    sb.DrawString(hud_font, "Allie", top_left + sub_name_pos, sub_subtitles[0].color, 0,
                        Vector2.Zero, .85f, SpriteEffects.None, 0.0f);
                }
                // Every line is placed at the same body position from the box corner before it is
                // drawn.
                if (sub_subtitles != null) {
                    for (int x = 0; x < sub_subtitles.Length; x++) {
                        sub_subtitles[x].position = sub_body_pos + top_left;
                        sub_subtitles[x].draw(sb);
                    }
                }
            } catch (Exception e) {
                Console.WriteLine(e.Message);
            }
            #endregion
        }
        #endregion
    }
    
}
