/*
 * Holds the game's art as static fields and hands out single frames through small lookup methods,
 * so drawing code can ask for a sprite by direction, dungeon, tile shape or switch state instead
 * of indexing arrays itself. Most lookups cast an enum to byte and use it as an array index, so
 * each enum's underlying values must line up with the order of the matching array. The floor
 * switch lookups also read the shared dungeon field to check which tokens the player has
 * collected. Every array, dictionary and the dungeon reference must be assigned before the first
 * lookup that reads it, or the call throws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using DralaTra.Pickups;
using DralaTra.BoardPieces;

namespace DralaTra
{
    public partial class SpriteHolder
    {
        /// <summary>
        /// The three ge_ size bands are contiguous and do not overlap: small covers 1 to 49 (49
        /// values), medium 50 to 58 (9 values) and large 59 to 62 (4 values), and no band includes
        /// 0.
        /// </summary>
        const byte ge_small_min = 1;
        const byte ge_small_max = 49;

        const byte ge_med_min = 50;
        const byte ge_med_max = 58;

        /// <summary>
        /// Large ends at 62, so 63 falls in no band and the next constant starts at 64.
        /// </summary>
        const byte ge_large_min = 59;
        const byte ge_large_max = 62;

        /// <summary>
        /// Unlike the byte band limits these are public int constants, so other classes can compare
        /// against them; stone and dirt are 20 apart.
        /// </summary>
        public const int ge_st_stone = 64;
        public const int ge_st_dirt = 84;

        //physical pieces
        static Sprite[] selnetor_walk;

        /// <summary>
        /// The Selnetor arrays hold one frame per DIRECTION_8 value and are read through
        /// SelnetorWalk, SelnetorStand and SelnetorSlide.
        /// </summary>
        static Sprite[] selnetor_stand;
        static Sprite[] selnetor_slide;

        //deaths
        static Sprite[] death_fire;
        /// <summary>
        /// The death arrays are indexed by the four-way DIRECTION enum, one frame per facing.
        /// </summary>
        static Sprite[] death_normal;
        static Sprite[] death_trap_arrow;
        static Sprite[] death_trap_spike;
        static Sprite[] death_trap_pitfall;
        /// <summary>
        /// Sits among the deaths and is looked up the same way by DIRECTION, through
        /// GroundHolePitfall.
        /// </summary>
        static Sprite[] ground_hole_pitfall;
        static Sprite[] death_trap_block;
        static Sprite[] death_trap_flame;

        static Sprite[] monster_cannon;
        static Sprite[] monster_cannon_ball;
        static Sprite[] monster_cannon_ball_death;

        static Sprite[] monster_spinner_purple;
        static Sprite[] monster_spinner_green;
        static Sprite[] monster_spinner_gold;

        static Sprite[] monster_spot_light;

        static Sprite[] monster_boss;

        public static Sprite monster_death;

        public static Sprite dynomite_explosion;
        public static Sprite dynomite_stacks_explosion;
        public static Sprite dynomite_crate_explosion;

        public static Sprite dust_explosion;

        public static Sprite item_coin_gold;
        public static Sprite item_coin_bronze;
        public static Sprite item_coin_silver;
        public static Sprite item_rare_treasure;

        public static Sprite item_token_purple;
        public static Sprite item_token_green;
        public static Sprite item_token_gold;

        public static Sprite shop_pedistal;
        public static SpriteFont shop_font;

        public static Sprite shop_buy_square;

        /// <summary>
        /// Two-dimensional: the first index is the dungeon type and the second the tablet piece,
        /// read by tabletShard.
        /// </summary>
        static Sprite[,] item_tablet;

        static Sprite[] door_symbol_unlit;
        static Sprite[] door_symbol_lit;
        /// <summary>
        /// Same dungeon-then-piece layout as item_tablet, read by doorPiece.
        /// </summary>
        static Sprite[,] door_symbol_piece;
        public static Sprite[] door_silver;
        public static Sprite[] door_master;

        /// <summary>
        /// Single sprites with no per-dungeon variants; doorTabletStone and doorPedistal return
        /// them whatever dungeon is asked for.
        /// </summary>
        static Sprite door_tablet_stone;
        static Sprite door_pedistal;

        //Switches
        static Sprite[] item_switch_blue;
        /// <summary>
        /// Two-frame arrays; which index counts as down differs between blue and red, see
        /// ItemSwitchBlue and ItemSwitchRed.
        /// </summary>
        static Sprite[] item_switch_red;

        //Floor Switches
        public static Sprite floor_switch_light;
        /// <summary>
        /// Each coloured floor switch array holds two frames, index 0 and 1, chosen by a bool or a
        /// token flag in the private getters below.
        /// </summary>
        public static Sprite[] floor_switch_red;
        public static Sprite[] floor_switch_blue;
        public static Sprite[] floor_switch_purple;
        public static Sprite[] floor_switch_green;
        public static Sprite[] floor_switch_gold;
        public static Sprite floor_switch_gray; //button that is pressed but nothing to do

        //ground tiles
        static Sprite[] floor_ground_brick;
        /// <summary>
        /// Jagged: the outer index is a TRANSITION_TILE cast to byte and the inner index picks an
        /// image variant, so each tile's row can hold a different number of variants.
        /// </summary>
        public static Sprite[][] floor_ground_stone;
        public static Sprite[][] floor_ground_dirt;
        static Sprite[] floor_ground_gold;
        /// <summary>
        /// Keyed by tile instead of indexed, so a tile with no entry makes FloorWall throw
        /// KeyNotFoundException rather than an index error.
        /// </summary>
        static Dictionary<TRANSITION_TILE, Sprite> floor_wall;
        public static Sprite floor_wall_breakable;
        static Sprite[] floor_ground_effects;

        static Sprite[] trap_effect;

        public static Sprite[] pitfall_crack;

        public static Sprite pitfall_breaking;
        public static Sprite ground_hole;

        /// <summary>
        /// One hole sprite per TRANSITION_TILE value, read through pitfallHole.
        /// </summary>
        static Sprite[] pitfall_hole;

        //lava
        public static Sprite[] lava_bubbles;

        //items
        public static Sprite[] ge_bones;
        public static Sprite[] ge_rubble;
        public static Sprite[] ge_floor_small_spcific;
        public static Sprite[] ge_floor_large_spcific;
        public static Sprite ge_rubble_large;
        public static Sprite ge_shop_icon;

        public static Sprite item_chest;
        public static Sprite[] item_chest_master_back;
        public static Sprite item_chest_master_front;
        public static Sprite item_chalk;
        public static Sprite item_torch;
        public static Sprite item_dynomite;

        public static Sprite dynamite;
        public static Sprite dynamite_stacks;
        public static Sprite dynamite_crate;

        public static Sprite item_note;
        public static Sprite item_gasmask;
        public static Sprite item_boots;
        public static Sprite item_gun_powder;
        public static Sprite item_extra_life;
        public static Sprite item_fairy;
        public static Sprite item_fairy_dust;
        public static Sprite[] item_breakable_item;

        static Sprite[] floor_debrie_brick;
        public static Sprite floor_stairs_up;
        public static Sprite floor_stairs_down;
        public static Sprite floor_stairs_top;
        public static Sprite floor_wall_torch;
        public static Sprite floor_check_point;
        public static Sprite floor_check_point_gems;
        static Sprite[] floor_chalk;
        /// <summary>
        /// One oil sprite per TRANSITION_TILE value, read through oilTile.
        /// </summary>
        static Sprite[] oil;

        public static Sprite torch;
        public static Sprite wall_torch;

        public static Sprite black_mask;
        public static Sprite cone_mask;

        public static Sprite monster_spot_light_bottom;
        public static Sprite monster_spot_light_top;
        public static Sprite monster_spot_light_red;


        /// <summary>
        /// The switch crack, up, down and empty arrays each hold one sprite per DUNGEON_TYPE value.
        /// </summary>
        static Sprite[] item_switch_crack;
        static Sprite[] item_switch_up;
        static Sprite[] item_switch_down;

        static Sprite[] item_switch_crack_empty;

        static Sprite[] effect_gas;

        /// <summary>
        /// Shared game state that the floor switch getters read for token flags; it and its player
        /// must be assigned before those getters run.
        /// </summary>
        public static Dungeon dungeon;

        public static Texture2D sheet_hud;
        public static Sprite hud_y_button;
        public static Sprite hud_b_button;
        public static Sprite hud_x_button;
        public static Sprite hud_a_button;
        public static Texture2D sheet_overlay;

        public static Sprite hud_gas_meter;
        public static Sprite hud_gas_bar;

        public static Sprite hud_torch_meter;
        public static Sprite hud_torch_bar;

        public static Sprite hud_boot;
        public static Sprite hud_gas_mask;

        public static Sprite hud_token_green;
        public static Sprite hud_token_purple;
        public static Sprite hud_token_gold;

        public static SpriteFont hud_font;
        public static SpriteFont notification_font;
        public static Sprite hud_hat;
        public static Sprite hud_coin;
        public static Sprite hud_top_bar;
        public static Sprite hud_but_bg;
        public static Sprite hud_paper;
        public static SpriteFont hud_paper_font;

        public static Effect hud_dynamite_bar_shader;
        public static Effect hud_dynamite_pill_shader;
        public static Effect hud_inverter_shader;

        public static Sprite hud_allie;
        public static Sprite hud_selnetor;

        public static Sprite item_mana;

        static Sprite[] wheel;

        public static Sprite boulder_rolling;
        public static Sprite boulder;

        public static Sprite mon_small_crab;
        public static Sprite mon_small_crab_rock;
        public static Sprite mon_large_crab;
        public static Sprite mon_giant_crab;

        static Sprite[] mon_scropion_opening;
        static Sprite[] mon_scropion_closing;
        static Sprite[] mon_scropion_charging;
        static Sprite[] mon_scropion_moving;
        static Sprite[] mon_scropion_close;

        public static Sprite item_ice_ring;
        public static Sprite freeze_ring;
        public static Sprite freeze_ring_bot;
        public static Sprite frozen_bp_bottom;
        /// <summary>
        /// Indexed first by an int type and then by a DIRECTION, read through frozenBpTop.
        /// </summary>
        static Sprite[,] frozen_bp_tops;

        public static Sprite mana_tower;

        public static Sprite[] note_shard_tuts;
        public static Sprite note_dyn_tut;
        public static Sprite note_man_tut;
        public static Sprite note_trc_tut;
        public static Sprite note_gas_tut;

        public static Sprite frozen_death;

        public static Sprite void_square;
        public static Sprite trp_stag_falling;
        public static Sprite trp_stag_shadow;

        public static Sprite mon_gas_tower;
        public static Sprite mon_gas_tower_light;
        public static Sprite mon_gas_tower_star;
        public static Sprite[] mon_gas_tower_ball;

        public static Sprite[] mon_boss_tower_ball;
        public static Sprite[] mon_flame_ball;

        public static Sprite shop_icon_box;
        public static Sprite shop_icon_bag;

        public static Sprite mon_spinner_pillar_purple;
        public static Sprite mon_spinner_pillar_green;
        public static Sprite mon_spinner_pillar_gold;

        public static Sprite map_stairs_down;
        public static Sprite map_stairs_up;
        public static Sprite map_hole;
        public static Sprite map_chest_open;
        public static Sprite map_chest_close;
        public static Sprite map_hat;
        public static Sprite map_sh_top;
        public static Sprite map_sh_left;
        public static Sprite map_sh_right;
        public static Sprite map_sh_center;
        public static Sprite map_shop;
        public static Sprite map_cursor;
        public static Sprite map_sheet;

        public static Sprite shop_spd_boots;

        public static Sprite shop_ext_fairy;
        public static Sprite shop_bad_food;

        public static Sprite boss_blue_flame_moving;
        public static Sprite boss_blue_flame_still;

        //First boss
        public static Sprite bos_spt_open;
        public static Sprite bos_spt_closed;
        public static Sprite[] bos_spt_opening;
        public static Sprite[] bos_spt_closing;
        public static Sprite bos_spt_stand;
        public static Sprite bos_spt_dead;

        public static Sprite bos_spt_gem_1;
        public static Sprite bos_spt_gem_2;
        public static Sprite bos_spt_gem_3;
        public static Sprite bos_spt_gem_4;

        public static Sprite bos_spt_gem_light_1;
        public static Sprite bos_spt_gem_light_2;
        public static Sprite bos_spt_gem_light_3;
        public static Sprite bos_spt_gem_light_4;

        public static Sprite bos_spt_floor_base;

        //BACKGROUNDS BELOW!

        public static Texture2D[] lvl_ground;
        public static Texture2D[] lvl_item;
        public static Texture2D[] lvl_trap;
        public static Texture2D[] lvl_room;
        public static Texture2D[] lvl_gas;
        public static Texture2D[] lvl_oil;
        public static Texture2D[] lvl_monster;
        public static Texture2D[] lvl_ge;

        public static Texture2D[] lvl_conditions;

        public static Sprite[] ground_effects;

        public static ContentManager content;

        //physical pieces
        public static Sprite SelnetorWalk(DIRECTION_8 dir)
        {
            // Casts the direction to its underlying value and uses it as the index, so if a
            // DIRECTION_8 member has value 5 this returns selnetor_walk[5]; a value past the
            // array's end throws IndexOutOfRangeException.
            return selnetor_walk[(byte)dir];
        }

        public static Sprite SelnetorStand(DIRECTION_8 dir)
        {
            return selnetor_stand[(byte)dir];
        }

        public static Sprite SelnetorSlide(DIRECTION_8 dir)
        {
            return selnetor_slide[(byte)dir];
        }

        public static Sprite DeathFire(DIRECTION dir)
        {
            // Same pattern with the four-way DIRECTION enum; each death lookup below relies on its
            // array following that enum's order.
            return death_fire[(byte)dir];
        }

        public static Sprite DeathNormal(DIRECTION dir)
        {
            return death_normal[(byte)dir];
        }

        public static Sprite DeathTrapArrow(DIRECTION dir)
        {
            return death_trap_arrow[(byte)dir];
        }

        public static Sprite DeathTrapSpike(DIRECTION dir)
        {
            return death_trap_spike[(byte)dir];
        }

        public static Sprite DeathTrapPitfall(DIRECTION dir)
        {
            return death_trap_pitfall[(byte)dir];
        }
        public static Sprite GroundHolePitfall(DIRECTION dir)
        {
            // Uses the death lookup pattern but reads the ground hole array, not a death frame.
            return ground_hole_pitfall[(byte)dir];
        }

        public static Sprite DeathTrapBlock(DIRECTION dir)
        {
            return death_trap_block[(byte)dir];
        }

        public static Sprite DeathTrapFlame(DIRECTION dir)
        {
            return death_trap_flame[(byte)dir];
        }

        public static Sprite MonCannon(DIRECTION dir)
        {
            // Cannon, cannon ball and ball death frames are all read with the same DIRECTION
            // value, so one facing keeps the three in step.
            return monster_cannon[(byte)dir];
        }

        public static Sprite MonCannonBall(DIRECTION dir)
        {
            return monster_cannon_ball[(byte)dir];
        }

        public static Sprite MonCannonBallDeath(DIRECTION dir)
        {
            return monster_cannon_ball_death[(byte)dir];
        }

        public static Sprite MonSpinnerPurple(DIRECTION dir)
        {
            // Each spinner colour has its own array, but all are read with the same DIRECTION
            // index.
            return monster_spinner_purple[(byte)dir];
        }

        public static Sprite MonSpinnerGreen(DIRECTION dir)
        {
            return monster_spinner_green[(byte)dir];
        }

        public static Sprite MonSpinnerGold(DIRECTION dir)
        {
            return monster_spinner_gold[(byte)dir];
        }

        public static Sprite MonSpotLight(DIRECTION dir)
        {
            return monster_spot_light[(byte)dir];
        }

        public static Sprite MonBoss(DIRECTION dir)
        {
            return monster_boss[(byte)dir];
        }

        public static Sprite tabletShard(DUNGEON_TYPE dungeon, TABLET_PIECE tablet_piece)
        {
            // Both enums are cast to byte; for a dungeon value of 1 and a piece value of 2 this
            // reads item_tablet[1, 2], and a value outside either dimension throws.
            return item_tablet[(byte)dungeon, (byte)tablet_piece];
        }

        public static Sprite doorUnlit(TABLET_PIECE key)
        {
            // Unlit and lit symbols share the TABLET_PIECE index, so lighting a door symbol means
            // reading the other array at the same index.
            return door_symbol_unlit[(byte)key];
        }

        public static Sprite doorLit(TABLET_PIECE key)
        {
            return door_symbol_lit[(byte)key];
        }

        public static Sprite doorPiece(DUNGEON_TYPE dungeon, TABLET_PIECE key)
        {
            // Same two-enum indexing as tabletShard, on the door piece table.
            return door_symbol_piece[(byte)dungeon, (byte)key];
        }

        public static Sprite doorTabletStone(DUNGEON_TYPE dungeon)
        {
            // The dungeon argument is not read; every dungeon gets the same stone sprite.
            return door_tablet_stone;
        }

        public static Sprite doorPedistal(DUNGEON_TYPE dungeon)
        {
            return door_pedistal;
        }

        public static Sprite ItemSwitchBlue(bool blue_down)
        {
            if (blue_down)
            {
                // For blue, a true flag picks frame 0.
                return item_switch_blue[0];
            }
            else
            {
                return item_switch_blue[1];
            }
        }

        public static Sprite ItemSwitchRed(bool blue_down)
        {
            if (blue_down)
            {
                // A true blue_down gives blue frame 0 but red frame 1, so the same flag selects
                // opposite indices in the two arrays.
                return item_switch_red[1];
            }
            else
            {
                return item_switch_red[0];
            }
        }

        private static Sprite FloorSwitchRed(bool blue_down)
        {
            if (blue_down)
            {
                // Uses the same index mapping as ItemSwitchRed: true selects frame 1.
                return floor_switch_red[1];
            }
            else
            {
                return floor_switch_red[0];
            }
        }

        private static Sprite FloorSwitchBlue(bool blue_down)
        {
            if (blue_down)
            {
                // Uses the same index mapping as ItemSwitchBlue: true selects frame 0.
                return floor_switch_blue[0];
            }
            else
            {
                return floor_switch_blue[1];
            }
        }

        private static Sprite FloorSwitchPurple()
        {
            // Reads the player through the static dungeon field; a collected purple token selects
            // frame 0, otherwise frame 1.
            if (dungeon.player.collected_token_purple)
            {
                return floor_switch_purple[0];
            }
            else
            {
                return floor_switch_purple[1];
            }
        }

        private static Sprite FloorSwitchGreen()
        {
            if (dungeon.player.collected_token_green)
            {
                // Same rule as the purple switch, using the green token flag.
                return floor_switch_green[0];
            }
            else
            {
                return floor_switch_green[1];
            }
        }

        private static Sprite FloorSwitchGold()
        {
            if (dungeon.player.collected_token_gold)
            {
                // Same rule as the purple switch, using the gold token flag.
                return floor_switch_gold[0];
            }
            else
            {
                return floor_switch_gold[1];
            }
        }

        public static Sprite floorDirt(TRANSITION_TILE tile, int image)
        {
            // The tile picks the row and image picks the variant within it; floorDirt(tile, 3)
            // needs at least four variants in that tile's row or it throws.
            return floor_ground_dirt[(byte)tile][image];
        }

        public static Sprite floorStone(TRANSITION_TILE tile, int image)
        {
            // Same row-then-variant layout as floorDirt, on the stone set.
            return floor_ground_stone[(byte)tile][image];
        }

        public static Sprite FloorGroundBrick(int image)
        {
            // image is used as a raw index with no range check.
            return floor_ground_brick[image];
        }

        public static Sprite FloorWall(TRANSITION_TILE image)
        {
            return floor_wall[image];
        }

        public static Sprite FloorEffects(int image)
        {
            return floor_ground_effects[image];
        }

        public static Sprite pitfallHole(TRANSITION_TILE tile)
        {
            return pitfall_hole[(byte)tile];
        }

        public static Sprite TrapEffectBasic(int trap_type)
        {
            // trap_type is a plain int used directly as the index, so it must match the order of
            // the trap_effect frames.
            return trap_effect[trap_type];
        }

        public static Sprite floorDebrie(int image)
        {
            return floor_debrie_brick[image];
        }

        public static Sprite floorChalk(DIRECTION direction)
        {
            // Casts to int rather than byte like its neighbours; for enum values 0 to 255 both
            // casts give the same index.
            return floor_chalk[(int)direction];
        }

        public static Sprite oilTile(TRANSITION_TILE tile)
        {
            return oil[(byte)tile];
        }

        public static Sprite itemSwicthCrack(DUNGEON_TYPE type)
        {
            // One crack sprite per dungeon type; the up, down and empty crack lookups below use
            // the same index.
            return item_switch_crack[(byte)type];
        }

        public static Sprite itemSwicthUp(DUNGEON_TYPE type)
        {
            return item_switch_up[(byte)type];
        }

        public static Sprite itemSwicthDown(DUNGEON_TYPE type)
        {
            return item_switch_down[(byte)type];
        }

        public static Sprite itemCrackEmpty(DUNGEON_TYPE type)
        {
            return item_switch_crack_empty[(byte)type];
        }

        public static Sprite EffectGas(int image)
        {
            // image indexes effect_gas directly, so a caller stepping through animation frames
            // must keep it below the array length.
            return effect_gas[image];
        }

        public static Sprite Wheel(DIRECTION direction)
        {
            // One wheel frame per DIRECTION value.
            return wheel[(byte)direction];
        }

        public static Sprite monScorpionOpening(DIRECTION direction)
        {
            // The five scorpion arrays share the DIRECTION index, so a change of state keeps the
            // same facing by reading a different array.
            return mon_scropion_opening[(byte)direction];
        }

        public static Sprite monScorpionClosing(DIRECTION direction)
        {
            return mon_scropion_closing[(byte)direction];
        }

        public static Sprite monScorpionCharging(DIRECTION direction)
        {
            return mon_scropion_charging[(byte)direction];
        }

        public static Sprite monScorpionMoving(DIRECTION direction)
        {
            return mon_scropion_moving[(byte)direction];
        }

        public static Sprite monScorpionClose(DIRECTION direction)
        {
            return mon_scropion_close[(byte)direction];
        }

        public static Sprite frozenBpTop(int type, DIRECTION dir)
        {
            // type picks the row and the direction, cast to int, picks the column: frozenBpTop(1,
            // dir) reads frozen_bp_tops[1, (int)dir].
            return frozen_bp_tops[type, (int)dir];
        }
    }
}
