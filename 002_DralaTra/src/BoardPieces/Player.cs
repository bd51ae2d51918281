/*
 * Runs the player character of a tile-based dungeon game: input, movement, resources, hazards,
 * death, drawing and saving. Each frame the owner calls update, which drains the torch, recomputes
 * speed, ticks fairies, gas and item recharge, turns controller input into a direction vector, and
 * moves the player only where dungeon.movePlayer accepts the probed tiles. Hazards report through
 * onDeath, which either spends a fairy or switches to DYING; updateDeath then plays the death
 * sequence until it returns false. Positions are kept both in pixels and in 60-pixel tiles, and
 * savePlayer and loadPlayer share one '~'-separated field order.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System.Globalization;
using Microsoft.Xna.Framework.GamerServices;
using DralaTra.BoardPieces;
using DralaTra.Pickups;
#endregion Using Statements
namespace DralaTra.BoardPieces
{
    /// <summary>
    /// Holds one player's live state and lifetime statistics. The static camera_controls,
    /// directions and audio_directions are shared by all instances and are rebuilt by each
    /// constructor, so the most recently built Player owns the camera.
    /// </summary>
    public class Player
    {
        //Constants
        #region Constants
        //Seconds a player can be chalking for
        const float chalk_timer_max = 1f;
        //The amount of recharge per second	
        const double recharge_speed = 5;
        //The sensitivity of the stick for torch movement
        const float stick_sensitivity = 0.5f;
        //Lenght of torch if not otherwise set (in seconds)
        public const double torch_length = 1800;
        public const double torch_pickup = 1200;
        //Lives given at the start of a game
        public const int start_life = 10;
        //Death constants
        #region Players Death Constants
        public const int death_by_cannon = 0;
        public const int death_by_purple_spinner = 1;
        public const int death_by_green_spinner = 2;
        public const int death_by_gold_spinner = 3;
        public const int death_by_red_spinner = 4;
        public const int death_by_spotlight = 5;
        public const int death_by_fire_moth = 6;
        public const int death_by_flame_thrower = 7;
        public const int death_by_fire_elemental = 8;
        public const int death_by_light_monster = 9;
        public const int death_by_teleporter = 10;
        public const int death_by_boss_spot = 11;
        public const int death_by_boss_cannon = 12;
        public const int death_by_boss_freddy = 13;
        public const int death_by_boss_mimic = 14;

        public const int death_by_dynamite = 15;
        public const int death_by_large_crab = 16;
        public const int death_by_scorpian = 17;
        public const int death_by_boulder = 18;
        public const int death_by_stone_roller = 19;

        public const int death_by_trap_falling_timed = 20;
        public const int death_by_trap_falling_position = 21;
        public const int death_by_boss_blue_flame = 22;
        /// <summary>
        /// Codes from here up kill outright: onDeath compares against 31, so codes 0 through 22
        /// count as hits that call HUD.hitPlayer and can be absorbed by a fairy, while 31 and above
        /// skip that, apart from death_by_gas, which has its own fairy branch.
        /// </summary>
        public const int death_by_trap_pitfall = 31;
        public const int death_by_trap_open_pitfall = 32;
        public const int death_by_gas = 33;
        public const int death_by_lava = 34;

        public const int death_by_trap_flame_ignite = 35;
        public const int death_by_trap_flame_pulse = 36;
        public const int death_by_trap_spike_timed = 37;
        public const int death_by_trap_spike_pulse = 38;
        public const int death_by_trap_arrow_room = 39;

        /// <summary>
        /// onDeath and updateDeath treat this code apart from the rest: no life is taken, a jump
        /// sound plays, no death counter is raised, and the animation shrinks and fades the sprite
        /// and ends as soon as it stops, without the 3-second darkening fade.
        /// </summary>
        public const int death_by_ground_hole = 40;

        #endregion
        //Fairy constants
        #region  Fairies
        public const float flicker_time_max = 0.1f;
        /// <summary>
        /// flicker_time_max is the half-period of the hit blink in updateFairy: flicker_on toggles
        /// each time 0.1 s accumulates, so the sprite changes tint about ten times a second while
        /// the player is in the HIT state.
        /// </summary>
        public const float immune_time_max = 2f;
        #endregion
        #endregion
        //Variables
        #region Variables

        #region Item Variables
        //True when the player comes into conact with liquid oil sprite
        private double oil_timer;
        /// <summary>
        /// Set by updateAfterGridChange from the tile's oil flag unless rubber boots are owned.
        /// While true, update does not clear moving, so the player keeps sliding,
        /// handleXboxMovement ignores steering, speed gets +1 and footsteps stay silent.
        /// </summary>
        public bool on_oil;
        public bool on_gas;
        /// <summary>
        /// on_stairs and dont_walk_selnetor both make update return right after the fairy update,
        /// so pause, gas, recharge, input and movement are all skipped for that frame.
        /// </summary>
        public bool on_stairs;
        public bool on_buy_square;
        public bool dont_walk_selnetor;
        public double on_stairs_timer;

        /// <summary>
        /// Sound cue names handed to Game1.music_player.playSound for slipping onto oil, falling
        /// into a ground hole and each footstep.
        /// </summary>
        const string cn_slip = "Slide";
        const string cn_jump = "Jump";
        const string cn_walk = "Walk";

        #endregion

        #region Gas Masks
        /// <summary>
        /// Counts down one unit per second in updateGas. While it is positive, stepping out of gas
        /// refills air at the slow rate; addPinkGas raises it when called with a negative time.
        /// </summary>
        private double poison_gas;
        /// <summary>
        /// Remaining air in seconds, kept in the range 0 to maxGasLength. Reaching exactly 0
        /// through setGasTime or addPinkGas triggers death_by_gas; resetPlayer and loadPlayer
        /// refill it to the maximum.
        /// </summary>
        private float time_gas;
        public bool saved;

        public float timeGas
        {
            get { return time_gas; }
        }
        /// <summary>
        /// A negative poison_gas is first raised to 0, so the slow-refill window restarts from
        /// nothing instead of being shortened by time already spent outside gas. Example: with
        /// poison_gas at -3, addPinkGas(-2) sets poison_gas to 2 and removes 2 s of air, so after
        /// leaving the gas the next 2 s refill slowly.
        /// </summary>
        public void addPinkGas(double time)
        {
            if (poison_gas < 0)
                poison_gas = 0;
            poison_gas -= time;
            time_gas = MathHelper.Clamp((float)(time_gas + time), 0, maxGasLength);

            if (time_gas == 0)
            {
                onDeath(death_by_gas);
            }
        }
        /// <summary>
        /// Adds a signed delta to the air supply. The clamp pins any drain past zero to exactly 0,
        /// so the equality test catches every emptying; for example 0.05 s of air minus a 0.1 s
        /// drain becomes 0 and the player dies by gas.
        /// </summary>
        public void setGasTime(double time)
        {
            time_gas = MathHelper.Clamp((float)(time_gas + time), 0, maxGasLength);

            if (time_gas == 0)
            {
                onDeath(death_by_gas);
            }
        }
        /// <summary>
        /// Ten seconds of air, or 14 once the purple token is owned. setGasTime clamps against it
        /// and onDeath's gas branch refills to half of it (5 or 7 s).
        /// </summary>
        public float maxGasLength
        {
            get
            {
                float r = 10;
                if (collected_token_purple)
                    r += 4;
                return r;
            }
        }
        #endregion
        
        #region Dangerous Floor
        public bool on_danger_zone = false;
        public DIRECTION on_danger_zone_direction = DIRECTION.UP;
        #endregion
        #region Controller Manager
        public DorlaLin.ControlManager.Controller controller;
        private bool tried_to_move_prev;
        private bool tried_to_move_cur;
        #endregion

        #region Mana Spells
        /// <summary>
        /// Backing field for has_mana_powers. loadPlayer writes this field directly and so skips
        /// the HUD text reset that the property setter performs.
        /// </summary>
        private bool mana_powers = false;
        public bool has_mana_powers
        {
            get
            {
                return mana_powers;
            }
            set
            {
                mana_powers = value;
                HUD.resetText();
            }
        }

        
        private int mana_max;
        public int mana_cur = 0;
        public double mana_refresh;

        /// <summary>
        /// Four slots without mana powers; with them, four plus two for each of the purple, green
        /// and gold tokens and the bonus mana, so the range is 4 to 12. Example: powers plus the
        /// purple and gold tokens gives 8. The result is also cached in mana_max.
        /// </summary>
        public int maxMana()
        {
            if (!has_mana_powers)
                return 4;
            int r = 4;
            if (collected_token_purple)
                r += 2;
            if (collected_token_green)
                r += 2;
            if (collected_token_gold)
                r += 2;
            if (collected_bonus_mana)
                r += 2;
            mana_max = r;
            return r;
        }

        /// <summary>
        /// Applies a signed change and clamps to 0..maxMana(), so handing out 3 mana when 2 slots
        /// are free adds only 2, and spending from 0 stays at 0.
        /// </summary>
        public void addMana(int amount)
        {
            mana_cur = (int)MathHelper.Clamp(mana_cur + amount, 0, maxMana());
            HUD.resetText();
        }
        /// <summary>
        /// The mana refill period, in seconds of countdown, is fixed at 30; updateItems resets
        /// mana_refresh to this value after each refill and whenever mana is full.
        /// </summary>
        public float manaRechargeRate
        {
            get
            {
                float r = 30;
                return r;
            }
        }
        /// <summary>
        /// Adds to the refill countdown but never past one full period of 30.
        /// </summary>
        public void addManaRate(double amount)
        {
            mana_refresh += amount;
            if (mana_refresh > manaRechargeRate)
                mana_refresh = manaRechargeRate;
        }
        private Notification notify_mana;
        

        #endregion

        #region Tablets
        /// <summary>
        /// Reports the highest stage reached by testing the purple token first and then the GAS
        /// dungeon's tablet pieces CENTER, RIGHT, LEFT and TOP in that order. The first match wins,
        /// so a player holding only TOP and RIGHT gets 2; -1 means none is held.
        /// </summary>
        public int currentShard()
        {
            if (collected_token_purple)
                return 4;
            if (hasTablet(DUNGEON_TYPE.GAS, TABLET_PIECE.CENTER))
                return 3;
            if (hasTablet(DUNGEON_TYPE.GAS, TABLET_PIECE.RIGHT))
                return 2;
            if (hasTablet(DUNGEON_TYPE.GAS, TABLET_PIECE.LEFT))
                return 1;
            if (hasTablet(DUNGEON_TYPE.GAS, TABLET_PIECE.TOP))
                return 0;
            return -1;
        }
        #endregion
        #region Chalk
        //How much chalk has been used
        public int chalk_uses = 0;
        //Turns on once the player has started to chalk the floor
        public float chalk_timer = 0;
        public Point chalk_direction = new Point();
        public DIRECTION chalk_DIRECTION;
        #endregion

        #region Dynomite
        //How much dynomite that the player has in possession
        public int dynamite_on_screen = 0;
        /// <summary>
        /// Seconds spent standing still, one counter for the dynamite refill and one for mana.
        /// Moving resets them, and so does placing dynamite or casting, so the 6x recharge boost in
        /// updateItems only starts after 5 s of standing idle.
        /// </summary>
        private double siting_still_dyn = 0;
        private double siting_still_man = 0;

        /// <summary>
        /// The item last returned by dungeon.addDynomite. While it is non-null, updateMovement
        /// forces moving to false and handleXboxInput ignores every button, so the player stays in
        /// place until other code clears it.
        /// </summary>
        public PlayerItem current_stick;
        //How much dynomite that the player has in possession
        private int dynomite_uses = 0;
        public bool set_dynomite = false;
        public double dynamite_refresh;
        private Notification notify_dynamite;
        /// <summary>
        /// Clamps the new count to 0..maxDynamite, so without the dynamite pickup the count is
        /// always 0. Only a positive amount raises HUD.addDynamite; spending a stick just refreshes
        /// the HUD text.
        /// </summary>
        public void addDynamite(int amount)
        {
            dynomite_uses = (int)MathHelper.Clamp(dynomite_uses + amount, 0, maxDynamite);
            HUD.resetText();
            if(amount>0)
            {
                HUD.addDynamite = 1;
            }
        }
        /// <summary>
        /// Zero before the dynamite pickup; afterwards 4 plus 2 for each bag, so two bags give 8.
        /// loadPlayer fills the stock to this value.
        /// </summary>
        public int maxDynamite
        {
            get
            {
                if (!collected_dynamite)
                    return 0;
                return 4 + dynamite_bag * 2;
            }
        }
        public int getDynamiteCount
        {
            get
            {
                return dynomite_uses;
            }
        }
        /// <summary>
        /// One stick on screen at once after the pickup, plus one for each of the gold, green and
        /// purple tokens, so the range is 1 to 4; zero without the pickup.
        /// </summary>
        public int maxDynamiteOnScreen
        {
            get
            {
                if (!collected_dynamite)
                    return 0;
                int r = 1;
                if (collected_token_gold)
                    r++;
                if (collected_token_green)
                    r++;
                if (collected_token_purple)
                    r++;
                return r;
            }
        }
        /// <summary>
        /// The refill period starts at 30 s and drops by 10 for each dynamite_fast level: one level
        /// gives 20, two give 10.
        /// </summary>
        public float dynamiteRechargeRate
        {
            get
            {
                float r = 30;
                for(int i = 0; i < dynamite_fast;i++)
                {
                    r -= 10f;
                }
                return r;
            }
        }

        
        #endregion

        #region Torch
        /// <summary>
        /// Seconds of torch light. update drains it by real time and clamps it to 0..maxTorchTime;
        /// draw scales and tints the torch from it; it is saved and loaded as a double.
        /// </summary>
        public double torch_time_left = 0;
        private float torch_scale = 0;
        public float torchScale
        {
            get
            {
                return torch_scale;
            }
        }
        /// <summary>
        /// Refills by difficulty and returns the label for display. EASY adds the full 1800 s
        /// ("+30", i.e. minutes), MED half (900), HARD a quarter (450). The total is then capped,
        /// so 1500 s left plus 900 on MED gives 2400, which becomes 1800 without the green token.
        /// Any other difficulty adds nothing and returns "".
        /// </summary>
        public string addTorchTime()
        {
            string r = "";

            switch (Difficulty)
            {
                case GAME_DIFFICULTY.EASY:
                    r = "+30";
                    torch_time_left += torch_length;
                    break;
                case GAME_DIFFICULTY.MED:
                    r = "+15";
                    torch_time_left += torch_length/ 2d;
                    break;
                case GAME_DIFFICULTY.HARD:
                    r = "+7.5";
                    torch_time_left += torch_length / 4d;
                    break;
            }
            if (torch_time_left > maxTorchTime)
                torch_time_left = maxTorchTime;
            return r;
        }

        /// <summary>
        /// Scales the remaining time by (1 - fraction); 0.25 leaves 75%, so 1200 s becomes 900.
        /// Fractions above 1 would go negative, which the floor at 0 catches.
        /// </summary>
        public void removeTorchTimePercent(double perecent)
        {
            torch_time_left *= (1 - perecent);
            if (torch_time_left < 0)
                torch_time_left = 0;
        }

        /// <summary>
        /// 1800 s normally; the green token raises the cap by a third to 2400 s.
        /// </summary>
        public double maxTorchTime
        {
            get
            {
                if (collected_token_green)
                {
                    return torch_length * 4d / 3d;
                }
                else
                    return torch_length;
            }
        }
        #endregion

        #region Gold
        /// <summary>
        /// Kept as a long and changed only through addGold, which adds a signed int, so negative
        /// amounts take gold away.
        /// </summary>
        private long gold;
        public long Gold
        {
            get
            {
                return gold;
            }
        }
        public void addGold(int score_amount)
        {
            gold += score_amount;
        }
        #endregion

        #region Player State

        /// <summary>
        /// The player's state (Alive, Dying, Dead)
        /// </summary>
        private BP_STATE bp_state;
        /// <summary>
        /// Written by loadPlayer from the saved floor index; savePlayer itself reads
        /// dungeon.current_floor, not this field.
        /// </summary>
        public int current_floor = 0;
        public int death_by;
        /// <summary>
        /// Multiplies the torch's blue tint and scale in draw; every assignment in this class sets
        /// it to 1, so the torch is drawn at full strength.
        /// </summary>
        private float fade_torch_out;

        /// <summary>
        /// Tile that resetPlayer returns the player to. It is set by the first constructor, by
        /// loadPlayer from the saved position, and by durringHole to the tile where the player
        /// survived a ground hole.
        /// </summary>
        public Point reload_position;
        public bool reload_switch_dir;
        /// <summary>
        /// isAlive, isDying and isDead each compare bp_state with one value; onDeath moves ALIVE to
        /// DYING, while resetPlayer and durringHole set ALIVE again.
        /// </summary>
        public bool isAlive
        {
            get
            {
                if(bp_state == BP_STATE.ALIVE)
                {
                    return true;
                }
                return false;
            }
        }
        public bool isDying
        {
            get
            {
                if (bp_state == BP_STATE.DYING)
                {
                    return true;
                }
                return false;
            }
        }
        public bool isDead
        {
            get
            {
                if (bp_state == BP_STATE.DEAD)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Play time in seconds. It is saved every time but read back only on an initial load, so
        /// later loads keep the running value.
        /// </summary>
        public double time_played;
        #endregion

        #region Tablets

        public int total_collected_gold_coins;
        public int total_collected_bronze_coins;
        public int total_collected_silver_coins;
        public int total_collected_chest;
        public int total_collected_rare_coin;
        /// <summary>
        /// Collected flags indexed [dungeon type, piece]. savePlayer and loadPlayer only exchange
        /// the first four pieces of each of the three dungeon rows, in row order.
        /// </summary>
        bool[,] collected_tablets;
        /// <summary>
        /// Casts both enums to int indices, so each enum value must fall inside the array's
        /// dimensions.
        /// </summary>
        public bool hasTablet(DUNGEON_TYPE dungeon_type, TABLET_PIECE piece)
        {
            return collected_tablets[(int)dungeon_type, (int)piece];
        }
        public void setTablet(DUNGEON_TYPE dungeon_type, TABLET_PIECE piece)
        {
            collected_tablets[(int)dungeon_type, (int)piece] = true;
        }
        #endregion

        #region Death Amounts
        /// <summary>
        /// Per-cause death counters raised by onDeath and written by savePlayer as fields 0 to 38,
        /// in this order; loadPlayer restores them only on an initial load.
        /// </summary>
        public int deaths_by_cannon;
        public int deaths_by_purple_spinner;
        public int deaths_by_green_spinner;
        public int deaths_by_gold_spinner;
        public int deaths_by_red_spinner;
        public int deaths_by_spotlight;
        public int deaths_by_fire_moth;
        public int deaths_by_flame_thrower;
        public int deaths_by_fire_elemental;
        public int deaths_by_light_monster;
        public int deaths_by_teleporter;
        public int deaths_by_boss_spot;
        public int deaths_by_boss_cannon;
        public int deaths_by_boss_freddy;
        public int deaths_by_boss_mimic;
        public int deaths_by_dynamite;
        public int deaths_by_trap_pitfall;
        public int deaths_by_trap_open_pitfall;
        public int deaths_by_gas;
        public int deaths_by_lava;
        public int deaths_by_trap_flame_ignite;
        public int deaths_by_trap_flame_pulse;
        public int deaths_by_trap_spike_timed;
        public int deaths_by_trap_spike_pulse;
        public int deaths_by_trap_falling_timed;
        public int deaths_by_trap_falling_position;
        public int deaths_by_trap_arrow_room;
        public int deaths_by_lg_crab;
        public int deaths_by_scorpion;
        public int deaths_by_boulder;
        public int deaths_by_wheel;
        public int deaths_by_filler_3;
        public int deaths_by_filler_4;
        public int deaths_by_filler_5;
        public int deaths_by_filler_6;
        public int deaths_by_filler_7;
        public int deaths_by_filler_8;
        public int deaths_by_filler_9;
        public int deaths_by_filler_10;
        #endregion
        #region Enemy Deaths
        /// <summary>
        /// Kill counters written as save fields 39 to 58, restored only on an initial load like the
        /// death counters.
        /// </summary>
        public int total_killed_cannon;
        public int total_killed_purple_spinner;
        public int total_killed_green_spinner;
        public int total_killed_gold_spinner;
        public int total_killed_red_spinner;
        public int total_killed_spotlight;
        public int total_killed_fire_moth;
        public int total_killed_flame_thrower;
        public int total_killed_fire_elemental;
        public int total_killed_light_monster;
        public int total_killed_teleporter;
        public int total_killed_lg_crab;
        public int total_killed_scorpion;
        public int total_killed_filler_1;
        public int total_killed_filler_2;
        public int total_killed_filler_3;
        public int total_killed_filler_4;
        public int total_killed_filler_5;
        public int total_killed_filler_6;
        public int total_killed_filler_7;
        #endregion
        #region Keys
        /// <summary>
        /// Item flags saved as fields 59 to 80 and always restored on load. Tokens widen gas, mana,
        /// dynamite and torch limits; the ring, pendant, staff, glove, fireball and bonus mana
        /// together decide has_mana_powers in loadPlayer.
        /// </summary>
        public bool collected_dynamite;
        public bool collected_gas_mask;
        public bool collected_rubber_boots;

        public bool collected_token_purple;
        public bool collected_token_green;
        public bool collected_token_gold;

        public bool collected_water_ring;
        public bool collected_pendant;
        public bool collected_staff;
        public bool collected_time_glove;
        public bool collected_fireball;

        public bool collected_dynomite_large;
        public bool collected_dynamite_crate;
        public bool collected_dynamite_detonator;
        public bool collected_ice_ring;
        public bool collected_extra_fairy_bag;
        public bool collected_filler_3;
        public bool collected_filler_4;
        public bool collected_filler_5;
        public bool collected_filler_6;
        public bool collected_filler_7;
        public bool collected_filler_8;

        /// <summary>
        /// Upgrade levels saved as fields 81 to 90. dynamite_fast shortens the dynamite refill,
        /// dynamite_bag widens the stock, and speed_boots feeds speedBoost.
        /// </summary>
        public int dynamite_strength;
        public int dynamite_fast;
        public int dynamite_bag;
        public int speed_boots;
        public int col_num_filler_2;
        public int col_num_filler_3;
        public int col_num_filler_4;
        public int col_num_filler_5;
        public int col_num_filler_6;
        public int col_num_filler_7;
        #endregion
     

        #region Change Values
        private int difficulty_level;
        /// <summary>
        /// Stored as a plain int so it saves and loads as a number; the getter casts back to the
        /// enum without range checking.
        /// </summary>
        public GAME_DIFFICULTY Difficulty
        {
            get
            {
                return (GAME_DIFFICULTY)difficulty_level;
            }
            set
            {
                difficulty_level = (int)value;
            }
        }
        /// <summary>
        /// A quarter per step of the stored level: level 2 gives 0.5.
        /// </summary>
        public float difficultyValue
        {
            get
            {
                return difficulty_level * .25f;
            }
        }
        #endregion
        /// <summary>
        /// Counts toward has_mana_powers when loading and adds two mana slots in maxMana.
        /// </summary>
        public bool collected_bonus_mana;
        #endregion
        #region Position Controll
        public Dungeon dungeon;
        #region Camera Controls
        /// <summary>
        /// Static and replaced by setupCameraControls whenever a Player is built. resetPlayer,
        /// updateDeath and draw all write into it: darkness, and the desired world position.
        /// </summary>
        public static CameraControls camera_controls;
        #endregion
        /// <summary>
        /// Pixel position. Tiles are 60 px and the tile index is Math.Round(px / 60), so tile (3,
        /// 2) has its centre at (180, 120) and covers pixels from 150 to 210 horizontally.
        /// </summary>
        public Vector2 position_current_vect;
        public Vector2 position_next_vect;
        public Vector2 position_previous_vect;
        public Point position_current;
        public Point position_next;
        public Point position_prev;
        /// <summary>
        /// Unit vectors indexed by DIRECTION_8 in screen coordinates, where Y grows downward, so UP
        /// is (0, -1). They are normalized in setupMovementVars, so diagonals are about (0.707,
        /// 0.707).
        /// </summary>
        public static Vector2[] directions;
        #region Movement Vars
        public DIRECTION_8 moving_direction;
        private Vector2 joystick_direction;
        /// <summary>
        /// Bounds of each facing sector in radians, measured counterclockwise from the right with Y
        /// up; setMovingDirection reads them.
        /// </summary>
        private double[] dir_min_angle;
        private double[] dir_max_angle;
        #endregion
        #region Speed Control
        /// <summary>
        /// Tiles per second; movement multiplies it by 60 px and the frame time. update sets it to
        /// 2.75 plus the boot bonus, plus 1 on oil, and updateCenimatic takes it from the camera.
        /// </summary>
        private float speed;
        public float Speed
        {
            get { return speed; }
        }
        #endregion
        #region Moving Control
        private bool moving = false;
        public bool Moving
        {
            get { return moving; }
            set { moving = value; }
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Two reusable draw records: draw_data points at draw_normal while alive and is switched
        /// to draw_death by onDeath; draw then swaps sprites inside whichever record is current.
        /// </summary>
        private DrawData draw_normal;
        private DrawData draw_death;
        public DrawData draw_data;
        public DrawData torch;
		#endregion

		#endregion

		/// <summary>
		/// Length in seconds of the fade to black after a death animation ends. updateDeath counts
		/// it down and resetPlayer restores it to 3.
		/// </summary>
		private double wait_sec = 3;

        /// <summary>
        /// onDeath takes one life per death except a ground hole; a later non-initial load raises a
        /// saved value below start_life back to 10.
        /// </summary>
        public int lives_left = 10;

        #region Crappy Fairies, Stupid Fairies
        /// <summary>
        /// NONE, HAVE or HIT. onDeath moves HAVE to HIT when a fairy absorbs a hit, updateFairy
        /// returns to HAVE or NONE when immunity ends, and HIT makes onDeath ignore every death
        /// call.
        /// </summary>
        public FAIRYSTATE HAS_FAIRY = FAIRYSTATE.NONE;
        public float flicker_time = 0;
        public double immune_time = 0;
        public bool flicker_on = false;
        #endregion

        /// <summary>
        /// Two probe points reused by updateMovement every frame, one on each side of the player
        /// across the direction of travel.
        /// </summary>
        private Vector2[] width_test = new Vector2[2] { Vector2.Zero, Vector2.Zero };

        #region Extra Powers
        /// <summary>
        /// Fairies that orbit the player. onDeath spends index 0 and pulls the rest 0.5 closer;
        /// updateFairy and draw update and draw all of them in HAVE and HIT states.
        /// </summary>
        public List<PlayerFariy> fairy = new List<PlayerFariy>(2);
        
        public bool HAS_GUNPOWDER = false;
        public double gunpowder_timer = 0;
        #endregion

        #region Audio Vars
        Random random = new Random();
        public static Vector3[] audio_directions;
        /// <summary>
        /// Audio listener placed at the player's pixel position after each successful move step.
        /// </summary>
        public AudioListener listener = new AudioListener();
        /// <summary>
        /// Footstep countdown: it starts at 0.1 s, so the first step sounds shortly after walking
        /// begins, and then repeats every 0.3 s; stopping or sliding resets it to 0.1.
        /// </summary>
        double foot_step_timer = 0;
        const double foot_step_max = 0.3f;
        const double foot_step_start = 0.1f;

        #endregion

        #region Initialize Methods
		/// <summary>
		/// Full constructor. Camera and direction tables come first, since later code relies on the
		/// static directions; the tablet array, the standing sprite facing down, the torch copy at
		/// scale 4 and the initial speed are set here.
		/// </summary>
		public Player(Point pos, DorlaLin.ControlManager.Controller controls, Dungeon dungeon)
        {
			setupCameraControls();
            setupMovementVars();
            reload_position = pos;
            reload_switch_dir = false;

            controller = controls;
            this.dungeon = dungeon;
            collected_tablets = new bool[3, 8];

            moving_direction = DIRECTION_8.DOWN;
            draw_normal = new DrawData();
            draw_death = new DrawData();

			draw_normal.sprite = SpriteHolder.SelnetorStand(moving_direction);
            draw_normal.sprite.startSprite();

            draw_data = draw_normal;

            fade_torch_out = 1f;

            torch = new DrawData();
            torch.sprite = SpriteHolder.torch.copySprite();

            torch_scale = 4;
            speed = 2;

            listener.Forward = Vector3.Forward;
        }

        /// <summary>
        /// Lightweight constructor that builds only the camera, direction tables and tablet array;
        /// controller, dungeon, sprites and torch stay unset here.
        /// </summary>
        public Player(Point pos, Dungeon dungeon)
        {
            setupCameraControls();
            setupMovementVars();
            collected_tablets = new bool[3, 4];

            listener.Forward = Vector3.Up;
        }
        /// <summary>
        /// Respawns at reload_position: clears motion, revives, converts the tile to pixels (×60),
        /// lifts the camera darkness, refills air, and grants 3 dynamite and 3 mana, each clamped
        /// to its maximum, so without the pickup or powers those grants are cut down or have no
        /// effect.
        /// </summary>
        public void resetPlayer()
        {
            position_next = Point.Zero;
            position_prev = Point.Zero;
            bp_state = BP_STATE.ALIVE;
            on_oil = false;
            camera_controls.camrea_darkness = 0;
            position_current = reload_position;
            moving = false;
            position_current_vect.X = position_current.X * 60;
            position_current_vect.Y = position_current.Y * 60;
            position_next_vect = Vector2.Zero;
            position_previous_vect = Vector2.Zero;

            wait_sec = 3;

            time_gas = maxGasLength;

            addDynamite(3);
            addMana(3);
        }

        /// <summary>
        /// Drops references to the dungeon, audio listener, draw data and controller; any later
        /// update or draw on this instance would then reach null references.
        /// </summary>
        public void dispose()
        {
            dungeon = null;
            listener = null;
            draw_normal = null;
            draw_data = null;
            draw_death = null;
            torch = null;
            controller = null;
        }
        #endregion
        #region Flow Control
        /// <summary>
        /// Order matters: movement input sets moving only after the oil rule decided whether the
        /// previous frame's moving survives, and updateMovement must run after input so the new
        /// direction is applied in the same frame.
        /// </summary>
        public void update(GameTime game_time)
        {
            #region Always Update

            // The torch burns in real time before any early return, so it still drains while on
            // stairs or while the pause is being requested.
            torch_time_left = MathHelper.Clamp((float)(torch_time_left - game_time.ElapsedGameTime.TotalSeconds), 0, (float)maxTorchTime);

            // Example: two boots give 2.75 + 0.475 = 3.225 tiles per second, which is 193.5 px/s;
            // on oil that becomes 4.225.
            speed = 2.75f + speedBoost();
            if (on_oil)
            {
                speed += 1f;
            }
            updateFairy(game_time);
            // Fairies are updated before this return, so their animation keeps running while the
            // player is on stairs or frozen.
            if (on_stairs || dont_walk_selnetor)
                return;
            if ((controller.Start == DorlaLin.ControlManager.BUTTONSTATE.PRESSED))
            {
                dungeon.gameState = DUNGEON_STATE.PAUSED;
                return;
            }

            updateGas(game_time);
            updateItems(game_time);
            #endregion
            #region Non-Mana Spell Updates
            // moving is cleared each frame unless sliding on oil, so the player only walks while
            // input holds a direction; on oil the previous frame's movement carries over.
            if (!on_oil)
                moving = false;
           
            fade_torch_out = 1f;

            #region Player Movement

            handleMovementControls(game_time);
            updateMovement(game_time);
            
            
            #endregion


            // With the detonator owned, a Y press reaches both handleDetonate and, in handleInput,
            // dungeon.playerPressedY when A is not also pressed.
            if(collected_dynamite_detonator)
            {
                handleDetonate(game_time);
            }
			handleInput(game_time);
            #endregion
        }

        /// <summary>
        /// Each boot adds a little less: 0.25, then 0.225, then 0.2, so one boot gives 0.25, two
        /// give 0.475 and three give 0.675.
        /// </summary>
        private float speedBoost()
        {
            float r = 0;
            for (int i = 0; i < speed_boots; i++)
            {
                r += 0.25f - i * 0.025f;
            }
            return r;
        }
		
        /// <summary>
        /// Walks the player toward the camera's scripted target during cutscenes. The direction is
        /// the normalized offset to the target, and the player snaps onto the target once within 5
        /// px; a zero target means there is nowhere to go.
        /// </summary>
        public void updateCenimatic(GameTime game_time, CameraControls cam)
        {
			moving = false;
            on_oil = false;
            speed = cam.player_speed;
			updateFairy(game_time);
            if (cam.desired_player_position == position_current_vect ||cam.desired_player_position == Vector2.Zero)
                return;
            joystick_direction = cam.desired_player_position - position_current_vect;
            if(Vector2.Distance(cam.desired_player_position, position_current_vect) < 5)
            {
                position_current_vect = cam.desired_player_position;
                return;
            }
            joystick_direction.Normalize();


            // joystick_direction is in screen coordinates (Y down) while setMovingDirection
            // expects Y up, so a flipped copy is used for facing.
            Vector2 joy_copy = joystick_direction;
            joy_copy.Y *= -1;
            setMovingDirection(joy_copy);

            moving = true;
            updateMovement(game_time);
        }
        /// <summary>
        /// Updates the player while dying, returns false once the death sequence has finished
        /// </summary>
        /// <param name="game_time"></param>
        /// <returns></returns>
        public bool updateDeath(GameTime game_time)
        {
            // Ground-hole deaths shrink the sprite by one unit of scale per second and darken and
            // fade it with the scale: at 0.5 the colour channels are 127. The sequence ends as
            // soon as the sprite stops, without the 3-second fade.
            if (death_by == death_by_ground_hole)
            {
                draw_death.sprite.Scale -= (float)game_time.ElapsedGameTime.TotalSeconds;
                draw_death.sprite.color.A = (byte)MathHelper.Clamp(draw_death.sprite.Scale * 255, 0, 255);
                draw_death.sprite.color.R = (byte)MathHelper.Clamp(draw_death.sprite.Scale * 255, 0, 255);
                draw_death.sprite.color.G = (byte)MathHelper.Clamp(draw_death.sprite.Scale * 255, 0, 255);
                draw_death.sprite.color.B = (byte)MathHelper.Clamp(draw_death.sprite.Scale * 255, 0, 255);
                if (!draw_death.sprite.running)
                {
                    return false;
                }
            }
            else
            {
                // Pitfall deaths shrink and fade only while the animation runs, then continue into
                // the shared fade below.
                if (death_by == death_by_trap_pitfall || death_by == death_by_trap_open_pitfall)
                {
                    if (draw_death.sprite.running)
                    {
                        draw_death.sprite.Scale -= (float)game_time.ElapsedGameTime.TotalSeconds;
                        draw_death.sprite.color.A = (byte)MathHelper.Clamp(draw_death.sprite.Scale * 255, 0, 255);
                        draw_death.sprite.color.R = (byte)MathHelper.Clamp(draw_death.sprite.Scale * 255, 0, 255);
                        draw_death.sprite.color.G = (byte)MathHelper.Clamp(draw_death.sprite.Scale * 255, 0, 255);
                        draw_death.sprite.color.B = (byte)MathHelper.Clamp(draw_death.sprite.Scale * 255, 0, 255);
                    }

                }
                if (!draw_death.sprite.running)
                {
                    // wait_sec is only set to 3 and is decremented after this test, so it equals 3
                    // on exactly the first frame after the animation ends; music stops and the
                    // death sound plays once.
                    if (wait_sec == 3)
                    {
                        Game1.music_player.stopMusic();
                        Game1.music_player.playSound("Death");
                    }
                    if (wait_sec <= 0)
                    {
                        camera_controls.camrea_darkness = 255;
                        return false;
                    }
                    // Darkness rises linearly over the 3 seconds: with 1.5 s left it is (3 - 1.5)
                    // × 255 / 3 = 127. Once wait_sec reaches 0 it is forced to 255 and false tells
                    // the caller the sequence is over.
                    camera_controls.camrea_darkness = (byte)((3 - wait_sec) * 255 / 3);
                    wait_sec -= game_time.ElapsedGameTime.TotalSeconds;
                }
            }
            return true;
        }

        #region Moving and Movement Helper Methods

        /// <summary>
        /// Moves the player by the direction vector scaled by speed, pixels per tile and frame
        /// time, but only if probes on both flanks land on tiles the dungeon accepts. On a failed
        /// probe the player stays put; on success the tile index is updated and tile-change effects
        /// run.
        /// </summary>
        private void updateMovement(GameTime game_time)
        {
            if (current_stick != null)
                moving = false;

            #region Oil Check
            // oil_timer keeps on_oil true for a short grace period after leaving an oil tile (see
            // updateAfterGridChange), so the slide carries on briefly.
            if (oil_timer > 0)
            {
                oil_timer -= game_time.ElapsedGameTime.TotalSeconds;
                on_oil = true;
                if (oil_timer <= 0)
                {
                    on_oil = false;
                }
            }
            #endregion
            #region If Movment Pressed

            if (moving || on_oil)
            {
                if (on_oil)
                {
                    setMoveOnOil();
                }
                // Probe points sit 10 px to each side, perpendicular to travel: for a direction
                // (dx, dy) the offsets are (-dy·10, dx·10) and (dy·10, -dx·10). Moving right (1,
                // 0) gives probes at y+10 and y-10.
                width_test[0] = position_current_vect;
                width_test[1] = position_current_vect;
                width_test[0].X += joystick_direction.Y * -10;
                width_test[0].Y += joystick_direction.X * 10;
                width_test[1].X += joystick_direction.Y * 10;
                width_test[1].Y += joystick_direction.X * -10;
                bool goodPosition = true;
                for (int i = 0; i < width_test.Length; i++ )
                {
                    #region Super test
                    position_next_vect = width_test[i];
                    // Each probe is moved by this frame's step plus a 20 px lookahead before
                    // rounding to a tile, so walls are detected before the player's centre reaches
                    // them. Example: at x = 100 moving right at 3 tiles/s with 1/60 s frames, the
                    // probe goes to 100 + 3 + 20 = 123, which is still tile 2.
                    position_next_vect += joystick_direction * Speed * 60 * (float)game_time.ElapsedGameTime.TotalSeconds;
                    position_next_vect.X += joystick_direction.X * 20;
                    position_next_vect.Y += joystick_direction.Y * 20;
                    position_next.X = (int)Math.Round(position_next_vect.X / 60, 0);
                    position_next.Y = (int)Math.Round(position_next_vect.Y / 60, 0);
                    if (!dungeon.movePlayer(position_next))
                    {
                        goodPosition = false;
                        break;
                    }
                    #endregion
                }
                // Each accepted step also bumps the current room's tremor_value by one.
                if(goodPosition)
                {
                    Camera.current_room.tremor_value+=1;
                    position_next_vect = position_current_vect;
                    position_next_vect += joystick_direction * Speed * 60 * (float)game_time.ElapsedGameTime.TotalSeconds;

                     position_next.X = (int)Math.Round(position_next_vect.X / 60, 0);
                    position_next.Y = (int)Math.Round(position_next_vect.Y / 60, 0);
                    // Tile-change effects (oil, stairs, danger zone) are evaluated only on the
                    // step that crosses into a new tile index, using the new tile.
                    if (position_current != position_next)
                    {
                        updateAfterGridChange(game_time, position_next);
                    }
                    position_current_vect = position_next_vect;
                    position_current = position_next;
                    listener.Position = new Vector3(position_current_vect, 0f);
                }

                else
                {
                    // On a blocked step the pixel position is rounded to whole pixels and walking
                    // stops for this frame.
                    position_current_vect.X = (float)Math.Round(position_current_vect.X);
                    position_current_vect.Y = (float)Math.Round(position_current_vect.Y);
                    moving = false;
                }
            }
            #endregion

            // Footsteps play only while walking off oil; sliding resets the timer so the first
            // step after the slide sounds 0.1 s later.
            if (moving)
            {
                if (!on_oil)
                {
                    foot_step_timer -= game_time.ElapsedGameTime.TotalSeconds;
                    if (foot_step_timer < 0)
                    {
                        foot_step_timer += foot_step_max;
                        Game1.music_player.playSound(cn_walk);
                        dungeon.particle_engine.addLightDustParticle(position_current_vect, Vector2.Zero, false);
                    }
                }
                else
                {
                    foot_step_timer = foot_step_start;
                    return;
                }
            }
            else
            {
                foot_step_timer = foot_step_start;
            }
        }
        /// <summary>
        /// Alternative movement that slides along walls: when the next tile is refused and it is a
        /// wall tile, the wall's normal is chosen from its transition type and the velocity's
        /// component along that normal is removed.
        /// </summary>
        private void updateMovement2(GameTime game_time)
        {
            if (current_stick != null)
                moving = false;

            #region Oil Check
            if (oil_timer > 0)
            {
                oil_timer -= game_time.ElapsedGameTime.TotalSeconds;
                on_oil = true;
                if (oil_timer <= 0)
                {
                    on_oil = false;
                }
            }
            #endregion
            #region If Movment Pressed

            if (moving || on_oil)
            {
                if (on_oil)
                {
                    setMoveOnOil();
                }
                bool goodPosition = true;

                Vector2 velocity;
                velocity = (joystick_direction * Speed * 60 * (float)game_time.ElapsedGameTime.TotalSeconds) ;
                position_next_vect = position_current_vect;
                position_next_vect += velocity;
                position_next.X = (int)Math.Round(position_next_vect.X / 60, 0);
                position_next.Y = (int)Math.Round(position_next_vect.Y / 60, 0);

                Floor floor = dungeon.getCurrentFloor();

                if(!dungeon.movePlayer(position_next))
                {
                    Vector2 normal = new Vector2();
                    Vector2 center = new Vector2(position_next.X * 60, position_next.Y * 60);
                    if(floor.walls[position_next.X, position_next.Y] && floor.floor_look[position_next.X,position_next.Y].type == FLOOR_LOOK.WALL)
                    {
                        switch((TRANSITION_TILE)floor.floor_look[position_next.X,position_next.Y].random_number)
                        {

                            case TRANSITION_TILE.HORIZONTAL_UP:
                            case TRANSITION_TILE.HORIZONTAL_DOWN:
                                normal.X = 0;
                                normal.Y = 1;
                                break;
                            case TRANSITION_TILE.VERTICAL_RIGHT:
                            case TRANSITION_TILE.VERTICAL_LEFT:
                                normal.X = 1;
                                normal.Y = 0;
                                break;
                            case TRANSITION_TILE.CORNER_BL_IN:
                                if (center.X < position_next_vect.X)
                                {
                                    normal.X = 0;
                                    normal.Y = 1;
                                }
                                else if(center.Y > position_next_vect.Y)
                                {
                                    normal.X = 1;
                                    normal.Y = 0;
                                }
                                else
                                {
                                    center = position_next_vect;
                                    center.Normalize();
                                    center *= -1;
                                }
                                break;
                            case TRANSITION_TILE.CORNER_BR_IN:
                                normal.X = 1;
                                normal.Y = 1;
                                break;
                            case TRANSITION_TILE.CORNER_TR_IN:
                                normal.X = 1;
                                normal.Y = -1;
                                break;
                            case TRANSITION_TILE.CORNER_TL_IN:
                                normal.X = -1;
                                normal.Y = -1;
                                break;


                        }
                    }
                    // Subtracting the projection onto the normal leaves only the part of the
                    // motion along the wall: velocity (3, 2) against normal (0, 1) becomes (3, 0).
                    velocity -= normal * Vector2.Dot( velocity, normal);
                }
                if (goodPosition)
                {
                    Camera.current_room.tremor_value += 1;
                    position_next_vect = position_current_vect;
                    position_next_vect += velocity;

                    position_next.X = (int)Math.Round(position_next_vect.X / 60, 0);
                    position_next.Y = (int)Math.Round(position_next_vect.Y / 60, 0);
                    if (position_current != position_next)
                    {
                        updateAfterGridChange(game_time, position_next);
                    }
                    position_current_vect = position_next_vect;
                    position_current = position_next;
                    listener.Position = new Vector3(position_current_vect, 0f);
                }

                else
                {
                    position_current_vect.X = (float)Math.Round(position_current_vect.X);
                    position_current_vect.Y = (float)Math.Round(position_current_vect.Y);
                    moving = false;
                }
            }
            #endregion

            if (moving)
            {
                if (!on_oil)
                {
                    foot_step_timer -= game_time.ElapsedGameTime.TotalSeconds;
                    if (foot_step_timer < 0)
                    {
                        foot_step_timer += foot_step_max;
                        Game1.music_player.playSound(cn_walk);
                        dungeon.particle_engine.addLightDustParticle(position_current_vect, Vector2.Zero, false);
                    }
                }
                else
                {
                    foot_step_timer = foot_step_start;
                    return;
                }
            }
            else
            {
                foot_step_timer = foot_step_start;
            }
        }
        /// <summary>
        /// Returns how far rectangle A overlaps B on each axis, signed so adding it to A pushes A
        /// out of B. Example: A at (0,0,10,10) and B at (5,0,10,10) have centre distances -5 and 0
        /// against minimum distances of 10, giving (-5, -10); separated or merely touching
        /// rectangles return zero.
        /// </summary>
        public static Vector2 GetIntersectionDepth(Rectangle rectA, Rectangle rectB)
        {
            // Calculate half sizes.
            float halfWidthA = rectA.Width / 2.0f;
            float halfHeightA = rectA.Height / 2.0f;
            float halfWidthB = rectB.Width / 2.0f;
            float halfHeightB = rectB.Height / 2.0f;

            // Calculate centers.
            Vector2 centerA = new Vector2(rectA.Left + halfWidthA, rectA.Top + halfHeightA);
            Vector2 centerB = new Vector2(rectB.Left + halfWidthB, rectB.Top + halfHeightB);

            // Calculate current and minimum-non-intersecting distances between centers.
            float distanceX = centerA.X - centerB.X;
            float distanceY = centerA.Y - centerB.Y;
            float minDistanceX = halfWidthA + halfWidthB;
            float minDistanceY = halfHeightA + halfHeightB;

            // If we are not intersecting at all, return (0, 0).
            if (Math.Abs(distanceX) >= minDistanceX || Math.Abs(distanceY) >= minDistanceY)
                return Vector2.Zero;

            // Calculate and return intersection depths.
            float depthX = distanceX > 0 ? minDistanceX - distanceX : -minDistanceX - distanceX;
            float depthY = distanceY > 0 ? minDistanceY - distanceY : -minDistanceY - distanceY;
            return new Vector2(depthX, depthY);
        }
        #endregion

        /// <summary>
        /// Refills dynamite and mana one unit at a time on separate countdowns. Each countdown runs
        /// at 1x while moving or within 5 s of stopping and at 6x after that: a 30 s period takes 5
        /// s plus 25/6 ≈ 4.2 s, about 9.2 s, when standing still.
        /// </summary>
        private void updateItems(GameTime game_time)
        {
            #region Dynomite

            // A full stock, or no pickup at all, holds the countdown at a full period, so the
            // first refill after spending always takes a full cycle.
            if (dynomite_uses == maxDynamite || !collected_dynamite)
            {
                dynamite_refresh = dynamiteRechargeRate;
            }
            else
            {
                if (moving)
                {
                    siting_still_dyn = 0;
                }
                else
                {
                    siting_still_dyn += game_time.ElapsedGameTime.TotalSeconds;
                }

                if (siting_still_dyn < 5)//emergency agility check.
                {
                    dynamite_refresh -= game_time.ElapsedGameTime.TotalSeconds;
                }
                else
                {
                    dynamite_refresh -= game_time.ElapsedGameTime.TotalSeconds * 6f;
                }

                // Each refill adds one stick, restarts the countdown and shows notify_dynamite at
                // the player; those notification objects are created in loadPlayer.
                if (dynamite_refresh <= 0)
                {
                    addDynamite(1);
                    dynamite_refresh = dynamiteRechargeRate;
                    HUD.addNotification(notify_dynamite, position_current_vect);
                }
            }
            #endregion

            #region Mana
            // Same scheme for mana: held at a full 30 s while full or without powers.
            if (mana_cur == maxMana() || !has_mana_powers)
            {
                mana_refresh = manaRechargeRate;
            }
            else
            {
                if (moving)
                {
                    siting_still_man = 0;
                }
                else
                {
                    siting_still_man += game_time.ElapsedGameTime.TotalSeconds;
                }

                if (siting_still_man < 5)//emergency agility check.
                {
                    mana_refresh -= game_time.ElapsedGameTime.TotalSeconds;
                }
                else
                {
                    mana_refresh -= game_time.ElapsedGameTime.TotalSeconds * 6f;
                }

                if (mana_refresh <= 0)
                {
                    addMana(1);
                    mana_refresh = manaRechargeRate;
                    HUD.addNotification(notify_mana, position_current_vect);
                }
            }
            #endregion

        }


       #region Fairy update
       
        /// <summary>
        /// In HAVE, fairies are updated and flicker_time is kept at 1. In HIT, immune_time counts
        /// down while flicker_on toggles every 0.1 s, and when immunity runs out the state returns
        /// to HAVE if fairies remain, otherwise NONE, with immune_time set back to 2 for the next
        /// hit.
        /// </summary>
        public void updateFairy(GameTime game_time)
        {
		
			switch(HAS_FAIRY)
            {
                case FAIRYSTATE.NONE:
                    break;
                case FAIRYSTATE.HAVE:
                    for (int j = 0; j < fairy.Count; j++)
                    {
                        fairy[j].Update(game_time, position_current_vect, dungeon.particle_engine,speed);
                    }
                    flicker_time = 1f;
                    break;
                case FAIRYSTATE.HIT:
                    for(int j = 0; j < fairy.Count;j++)
                    {
                        fairy[j].Update(game_time, position_current_vect, dungeon.particle_engine,speed);
                    }

                    immune_time -= game_time.ElapsedGameTime.TotalSeconds;
                    flicker_time += (float)game_time.ElapsedGameTime.TotalSeconds;
                    if (flicker_time > flicker_time_max)
                    {
                        flicker_time = 0;
                        flicker_on = !flicker_on;
                    }

                    // The HIT window lasts for whatever immune_time holds when HIT begins; each
                    // exit from HIT resets it to 2.
                    if (immune_time < 0)
                    {
                        if (fairy.Count > 0)
                        {
                            immune_time = 2;
                            flicker_time = flicker_time_max;
                            HAS_FAIRY = FAIRYSTATE.HAVE;
                        }
                        else
                        {
                            immune_time = 2;
                            HAS_FAIRY = FAIRYSTATE.NONE;
                        }
                    }
                    break;
            }
        }
        #endregion

        #region Read Note
        //A bool returned says weither or not to close note
        public bool updateNote(GameTime game_time)
        {
            // Returns true when A is pressed, which the caller takes as the signal to close the
            // note being read.
            if(controller.A == DorlaLin.ControlManager.BUTTONSTATE.PRESSED)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Gas Harz
        /// <summary>
        /// Reads the gas flag of the current tile and moves the air supply through setGasTime. In
        /// gas, air drains 1 s per second with the mask or 6 without. Outside, it refills at 1/4 or
        /// 1/2 per second while poison_gas is positive, otherwise at 1 or 8.
        /// </summary>
        private void updateGas(GameTime game_time)
        {
            Floor floor = dungeon.getCurrentFloor();
            on_gas = floor.floor_gas[position_current.X, position_current.Y];
            // poison_gas falls by real time every frame, so the slow-refill window set by
            // addPinkGas expires on its own.
            poison_gas -= game_time.ElapsedGameTime.TotalSeconds;
            if (on_gas)
            {
                if (collected_gas_mask)
                {
                    setGasTime(-game_time.ElapsedGameTime.TotalSeconds);
                }
                else
                {
                    // Without a mask 10 s of air lasts 10/6 ≈ 1.7 s in gas; with one it lasts the
                    // full 10 s (14 with the purple token).
                    setGasTime(-(game_time.ElapsedGameTime.TotalSeconds * 6));
                }
            }
            else
            {
                if (poison_gas > 0)
                {
                    if (collected_gas_mask)
                    {
                        setGasTime(game_time.ElapsedGameTime.TotalSeconds / 4);
                    }
                    else
                    {
                        setGasTime(game_time.ElapsedGameTime.TotalSeconds / 2);
                    }
                }
                else
                {
                    if (collected_gas_mask)
                    {
                        setGasTime(game_time.ElapsedGameTime.TotalSeconds);
                    }
                    else
                    {
                        setGasTime(game_time.ElapsedGameTime.TotalSeconds * 8);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs when the rounded tile index changes, with the new tile. It clears stairs,
        /// danger-zone and note-prompt flags for the new tile and recomputes oil.
        /// </summary>
        protected void updateAfterGridChange(GameTime game_time, Point current_poistion)
        {
            Floor floor = dungeon.getCurrentFloor();

            on_stairs = false;

            dungeon.note_player_pressed_A = false;
            on_danger_zone = false;
            bool oldOil = on_oil;
            // Rubber boots make every tile count as dry, so oil never starts a slide.
            on_oil = floor.floor_oil[current_poistion.X, current_poistion.Y] && !collected_rubber_boots;

            // Entering oil plays the slip sound and snaps the direction to one of eight so the
            // slide runs straight.
            if (on_oil && !oldOil)
            {
                Game1.music_player.playSound(cn_slip);
                setMoveOnOil();
            }
            #region Oil Check

            // Leaving oil onto a pitfall tile keeps on_oil set with no timer, so the slide
            // continues until the next tile change; any other tile gets a 0.15 s grace timer that
            // updateMovement counts down before clearing on_oil.
            if (!on_oil)
            {
                if (oldOil == true)
                {
                    if (floor.floor_look[current_poistion.X, current_poistion.Y].type == FLOOR_LOOK.PITFALL)
                    {
                        on_oil = true;

                    }
                    else
                    {
                        oil_timer = .15;
                        on_oil = true;
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// extrapollates an angle from the update moving angles
        /// </summary>
        private void setMoveOnOil()
        {
            #region New Movment System

            double diff = double.MaxValue;
            int min_oil = -1;
            // joystick_direction has Y pointing down, so its Y is negated to get a Y-up angle,
            // then shifted into 0..2π.
            double current = (float)Math.Atan2(-joystick_direction.Y, joystick_direction.X);
            if (current< 0)
                current = MathHelper.TwoPi + current;

            for (int i = 0; i < 8; i++)
            {
                // Direction i sits at π/2 - i·π/4, wrapped into 0..2π: index 0 is π/2 (up), 2 is 0
                // (right), 4 is 3π/2 (down), 6 is π (left). The index with the smallest absolute
                // angle difference wins, and the matching unit vector replaces joystick_direction.
                double max = i * (double)-MathHelper.PiOver4 + MathHelper.PiOver2;
                if(max < 0)
                    max = Math.PI * 2 + max;
                if(Math.Abs(max -current) < diff)
                {
                    min_oil = i;
                    diff = Math.Abs(max - current);
                }

            }
            moving_direction = (DIRECTION_8)min_oil;
            joystick_direction =Player.directions[min_oil];
            #endregion
        }
        /// <summary>
        /// Called by hazards with a death code. Calls on a non-alive player are ignored, and a
        /// player in HIT is immune to every code, though hits below 31 still flash the HUD first. A
        /// fairy absorbs hits below 31 and gas deaths; anything else is a real death.
        /// </summary>
        public void onDeath(int death_type)
        {
            if (!isAlive)
                return;
            if(death_type < Player.death_by_trap_pitfall)
            {
                HUD.hitPlayer(0);
            }
            if (HAS_FAIRY == FAIRYSTATE.HIT)
            {
                return;
            }

            // Absorbing a hit spends the first fairy with its death effect, pulls the remaining
            // fairies 0.5 closer, and starts the HIT immunity; the state becomes HIT even if the
            // list was already empty.
            if (HAS_FAIRY == FAIRYSTATE.HAVE && death_type < Player.death_by_trap_pitfall)
            {
                if (fairy.Count > 0)
                {
                    fairy[0].onDeath(dungeon.particle_engine);
                    for (int i = 0; i < fairy.Count; i++)
                    {
                        fairy[i].distance_away -= .5f;
                    }
                    fairy.RemoveAt(0);
                }
                HAS_FAIRY = FAIRYSTATE.HIT;
            }
            else if (HAS_FAIRY == FAIRYSTATE.HAVE && death_type == Player.death_by_gas)
            {
                // Gas is code 33, above the hit threshold, so it gets its own branch: the fairy is
                // spent the same way and the air is refilled to half the maximum, 5 s or 7 s with
                // the purple token.
                HAS_FAIRY = FAIRYSTATE.HIT;
                time_gas = maxGasLength/2;
                if (fairy.Count > 0)
                {
                    fairy[0].onDeath(dungeon.particle_engine);
                    for (int i = 0; i < fairy.Count; i++)
                    {
                        fairy[i].distance_away -= .5f;
                    }
                    fairy.RemoveAt(0);
                }
            }
            else
            {
                // A real death records the cause, takes a life unless it was a ground hole, stops
                // the walking sprite, and picks a cause-specific death animation and sound; some
                // codes share counters, such as the boss blue flame counting under
                // deaths_by_filler_3.
                death_by = death_type;
                if (death_by != Player.death_by_ground_hole)
                {
                    lives_left -= 1;
                }
                else
                {
                    Game1.music_player.playSound(cn_jump);
                }
                 draw_normal.sprite.stopSprite();
                 switch (death_type)
                 {
                     case Player.death_by_trap_arrow_room:
                         deaths_by_trap_arrow_room += 1;
                         // The eight-way facing is halved to pick one of four death facings by
                         // integer division: indices 0 and 1 give 0, 2 and 3 give 1, 7 gives 3.
                         draw_death.sprite = SpriteHolder.DeathTrapArrow((DIRECTION)((int)moving_direction / 2));

                         break;

                     case Player.death_by_trap_falling_position:
                         deaths_by_trap_falling_position += 1;
                         draw_death.sprite = SpriteHolder.DeathTrapBlock((DIRECTION)((int)moving_direction / 2));

                         break;

                     case Player.death_by_cannon:
                         deaths_by_cannon += 1;
                         draw_death.sprite = SpriteHolder.DeathFire((DIRECTION)((int)moving_direction / 2));
                         Game1.music_player.playSound("DeathFire");
                         break;
                     case Player.death_by_dynamite:
                         deaths_by_dynamite += 1;
                         draw_death.sprite = SpriteHolder.DeathFire((DIRECTION)((int)moving_direction / 2));
                         Game1.music_player.playSound("DeathFire");
                         break;
                     case Player.death_by_trap_flame_pulse:
                         deaths_by_trap_flame_pulse += 1;
                         draw_death.sprite = SpriteHolder.DeathTrapFlame((DIRECTION)((int)moving_direction / 2));

                         break;
                     case Player.death_by_purple_spinner:
                         deaths_by_purple_spinner += 1;
                         draw_death.sprite = SpriteHolder.DeathNormal((DIRECTION)((int)moving_direction / 2));
                         Game1.music_player.playSound("DeathNormal");
                         Game1.music_player.playDialog("DeathHit");

                         break;
                     case Player.death_by_green_spinner:
                         deaths_by_green_spinner += 1;
                         draw_death.sprite = SpriteHolder.DeathNormal((DIRECTION)((int)moving_direction / 2));
                         Game1.music_player.playSound("DeathNormal");
                         Game1.music_player.playDialog("DeathHit");

                         break;

                     case Player.death_by_gold_spinner:
                         deaths_by_gold_spinner += 1;
                         draw_death.sprite = SpriteHolder.DeathNormal((DIRECTION)((int)moving_direction / 2));
                         Game1.music_player.playSound("DeathNormal");
                         Game1.music_player.playDialog("DeathHit");

                         break;

                     case Player.death_by_red_spinner:
                         deaths_by_red_spinner += 1;
                         draw_death.sprite = SpriteHolder.DeathNormal((DIRECTION)((int)moving_direction / 2));
                         Game1.music_player.playSound("DeathNormal");

                         break;

                     case Player.death_by_boss_freddy:
                         deaths_by_boss_freddy += 1;
                         draw_death.sprite = SpriteHolder.DeathNormal((DIRECTION)((int)moving_direction / 2));

                         break;

                     case Player.death_by_gas:
                         deaths_by_gas += 1;
                         draw_death.sprite = SpriteHolder.DeathNormal((DIRECTION)((int)moving_direction / 2));
                         Game1.music_player.playSound("DeathNormal");
                         Game1.music_player.playDialog("DeathCough");
                         break;

                     case Player.death_by_trap_pitfall:
                         deaths_by_trap_pitfall += 1;
                         draw_death.sprite = SpriteHolder.DeathTrapPitfall((DIRECTION)((int)moving_direction / 2)).copySprite();
                         Game1.music_player.playSound("DeathPitfall");
                         Game1.music_player.playDialog("DeathFall");
                         break;

                     case Player.death_by_trap_open_pitfall:
                         deaths_by_trap_open_pitfall += 1;
                         draw_death.sprite = SpriteHolder.DeathTrapPitfall((DIRECTION)((int)moving_direction / 2)).copySprite();
                         Game1.music_player.playSound("DeathPitfall");
                         Game1.music_player.playDialog("DeathFall");

                         break;

                     case Player.death_by_trap_spike_pulse:
                         deaths_by_trap_spike_pulse += 1;
                         draw_death.sprite = SpriteHolder.DeathTrapSpike((DIRECTION)((int)moving_direction / 2));
                         break;

                     case Player.death_by_spotlight:
                         deaths_by_spotlight += 1;
                         draw_death.sprite = SpriteHolder.DeathFire((DIRECTION)((int)moving_direction / 2));
                         Game1.music_player.playSound("DeathFire");

                         break;

                     case Player.death_by_boss_spot:
                         deaths_by_boss_spot += 1;
                         draw_death.sprite = SpriteHolder.DeathFire((DIRECTION)((int)moving_direction / 2));

                         break;

                     case Player.death_by_ground_hole:
                         draw_death.sprite = SpriteHolder.GroundHolePitfall((DIRECTION)((int)moving_direction / 2)).copySprite();

                         break;
                     case Player.death_by_boulder:
                         deaths_by_boulder += 1;
                         draw_death.sprite = SpriteHolder.DeathNormal((DIRECTION)((int)moving_direction / 2));
                         Game1.music_player.playSound("DeathNormal");
                         Game1.music_player.playDialog("DeathHit");

                         break;
                     case Player.death_by_stone_roller:
                         deaths_by_wheel += 1;
                         draw_death.sprite = SpriteHolder.DeathNormal((DIRECTION)((int)moving_direction / 2));
                         Game1.music_player.playSound("DeathNormal");
                         Game1.music_player.playDialog("DeathHit");

                         break;
                     case Player.death_by_large_crab:
                         deaths_by_lg_crab += 1;
                         draw_death.sprite = SpriteHolder.DeathNormal((DIRECTION)((int)moving_direction / 2));
                         Game1.music_player.playSound("DeathNormal");
                         Game1.music_player.playDialog("DeathHit");

                         break;
                     case Player.death_by_scorpian:
                         deaths_by_scorpion += 1;
                         draw_death.sprite = SpriteHolder.DeathNormal((DIRECTION)((int)moving_direction / 2));
                         Game1.music_player.playSound("DeathNormal");
                         Game1.music_player.playDialog("DeathHit");

                         break;
                     case Player.death_by_trap_falling_timed:
                         deaths_by_trap_falling_timed += 1;
                         draw_death.sprite = SpriteHolder.DeathNormal((DIRECTION)((int)moving_direction / 2));
                         Game1.music_player.playSound("DeathNormal");
                         Game1.music_player.playDialog("DeathHit");

                         break;
                     case Player.death_by_boss_blue_flame:
                         deaths_by_filler_3 += 1;
                         draw_death.sprite = SpriteHolder.DeathFire((DIRECTION)((int)moving_direction / 2));
                         Game1.music_player.playSound("DeathFire");

                         break;
                     default:
                         draw_death.sprite = SpriteHolder.DeathNormal((DIRECTION)((int)moving_direction / 2));
                         break;
                 }

                // The death sprite restarts from its first frame, and draw_data is switched so
                // draw renders it; bp_state becomes DYING, which draw uses to skip the walking
                // animation choice.
                draw_death.sprite.startSprite(0);
                draw_data = draw_death;
                fade_torch_out = 1f;
                bp_state = BP_STATE.DYING;
            }
        }
        /// <summary>
        /// Revives the player after a ground-hole fall and makes the current tile and the floor's
        /// switch state the new respawn point, clearing motion so the next frame starts from rest.
        /// </summary>
        public void durringHole()
        {
            bp_state = BP_STATE.ALIVE;
            reload_position = position_current;
            reload_switch_dir = dungeon.floors[dungeon.current_floor].switch_blue_down;
            position_next = Point.Zero;
            position_prev = Point.Zero;
            moving = false;
        }

        #region Handle Input
        private void handleMovementControls(GameTime game_time)
        {

            handleXboxMovement(game_time);

        }
        /// <summary>
        /// D-pad held or pressed takes priority over the left stick. A diagonal D-pad is normalized
        /// to about (0.707, 0.707), so it is no faster than a straight press. Facing uses the Y-up
        /// input, while joystick_direction stores it with Y flipped for screen movement.
        /// </summary>
        private void handleXboxMovement(GameTime game_time)
        {
            // While sliding on oil, input is ignored entirely so the slide direction cannot be
            // changed.
            if(on_oil && moving)
                return;

			if (controller.DpadDown == DorlaLin.ControlManager.BUTTONSTATE.HELD || controller.DpadUp == DorlaLin.ControlManager.BUTTONSTATE.HELD ||
                controller.DpadLeft == DorlaLin.ControlManager.BUTTONSTATE.HELD || controller.DpadRight == DorlaLin.ControlManager.BUTTONSTATE.HELD)
            {
                tried_to_move_cur = true;

                Vector2 direction = controller.DpadValue;
                direction.Normalize();
                setMovingDirection(direction);
                joystick_direction = direction;
                joystick_direction.Y *= -1;
                moving = true;
            }
            else if (controller.DpadDown == DorlaLin.ControlManager.BUTTONSTATE.PRESSED || controller.DpadUp == DorlaLin.ControlManager.BUTTONSTATE.PRESSED ||
                controller.DpadLeft == DorlaLin.ControlManager.BUTTONSTATE.PRESSED || controller.DpadRight == DorlaLin.ControlManager.BUTTONSTATE.PRESSED)
            {
                tried_to_move_cur = true;

                Vector2 direction = controller.DpadValue;
                direction.Normalize();
                setMovingDirection(direction);
                joystick_direction = direction;
                joystick_direction.Y *= -1;
                moving = true;
            }
            else if (controller.StickLeftValue != Vector2.Zero)
            {
                Vector2 directionInput = controller.StickLeftValue;
                // Stick values under 0.2 in length are ignored. Longer ones are boosted by 1.25
                // and normalized if that exceeds 1, so speed is analogue: a 0.4 push moves at 0.5
                // of full speed and anything from 0.8 up moves at full speed.
                if (stickSensitivityTest(0.2f, ref directionInput))
                {
                    tried_to_move_cur = true;
                    directionInput *= 1.25f;
                    if (stickSensitivityTest(1f, ref directionInput))
                    {
                        directionInput.Normalize();
                    }
                    joystick_direction = directionInput;
                    joystick_direction.Y *= -1;
                    setMovingDirection(directionInput);
                    moving = true;
                }
            }
            tried_to_move_prev = tried_to_move_cur;
        }
        private void handleDetonate(GameTime game_time)
        {
            handleXboxDetonate(game_time);
        }
        /// <summary>
        /// On a Y press, every item on the current floor is cast to Dynomite and activated with a
        /// growing delay: each gets the running sum, which then grows by the frame time times a
        /// random 0 to 9, so at 1/60 s frames each fuse trails the previous by up to 0.15 s.
        /// </summary>
        private void handleXboxDetonate(GameTime game_time)
        {
            if(controller.Y == DorlaLin.ControlManager.BUTTONSTATE.PRESSED)
            {
                Floor floor = dungeon.getCurrentFloor();
                double sum = 0;
                Random rand = new Random();
                foreach(Dynomite dyn in floor.player_items)
                {
                    dyn.activate(sum);
                    sum += game_time.ElapsedGameTime.TotalSeconds * rand.Next(0, 10);
                }
            }
        }
        /// <summary>
        /// Handles Various Input from the Player, such as chalking the ground or place dynomite
        /// </summary>
        /// <param name="game_time"></param>
        private void handleInput(GameTime game_time)
        {
            handleXboxInput(game_time);
        }
        /// <summary>
        /// Handles action buttons. Nothing happens while current_stick is set. Otherwise the right
        /// stick turns the player while standing, X places dynamite, A saves at a checkpoint or
        /// casts mana, Y goes to the dungeon and Back toggles the map; A, Y and Back are exclusive
        /// within one frame.
        /// </summary>
        private void handleXboxInput(GameTime game_time)
        {
            if (current_stick != null)
                return;

            // The right stick only changes facing, and only while not walking, so the player can
            // aim dynamite without moving.
            if (controller.StickRightValue != Vector2.Zero && !Moving)
            {
                Vector2 directionInput = controller.StickRightValue;
                if (stickSensitivityTest(0.2f, ref directionInput))
                {
                    directionInput.Normalize();
                    setMovingDirection(directionInput);
                }
            }
            // Placing dynamite needs a stick in stock and is refused only while actually sliding
            // on oil. The return skips the A, Y and Back checks for this frame.
            if (controller.X == DorlaLin.ControlManager.BUTTONSTATE.PRESSED && dynomite_uses > 0)
            {
                if (!on_oil || !moving)
                {
                    Floor floor = dungeon.getCurrentFloor();

                    // The stick is placed 10 px ahead in the facing direction; the direction
                    // vectors are unit length, so a diagonal offset is about 7 px on each axis.
                    Vector2 current_position = position_current_vect;
                    current_position.X += directions[(int)moving_direction].X * 10;
                    current_position.Y += directions[(int)moving_direction].Y * 10;
                    current_stick = dungeon.addDynomite(current_position, 0);
                    set_dynomite = true;
                    siting_still_dyn = 0;
                    addDynamite(-1);
                    return;
                }
            }
            if (controller.A == DorlaLin.ControlManager.BUTTONSTATE.PRESSED)
            {
                // Saving requires storage to be selected and the player standing on the active
                // checkpoint's tile on its floor with a non-empty quick save. In trial mode a buy
                // screen is offered instead, when the controller's privileges allow purchases.
                if (MainMenu.selected_storage && ItemCheckPoint.current_check_point != null && ItemCheckPoint.current_check_point.position == position_current
                    && ItemCheckPoint.current_check_point.floor == dungeon.current_floor && ItemCheckPoint.quick_save != "")
                {
                    if (Game1.isTrialMode)
                    {

                        if (controller.GamerPrivileges != null && controller.GamerPrivileges.AllowPurchaseContent)
                        {
                            MainGame.show_buy_screen = true;
                        }
                    }
                    else
                    {
                        Game1.music_player.playSound("Save");

                        MainGame.save_data.saveDungeon();
                    }
                }
                else if (has_mana_powers && mana_cur > 0 && !on_buy_square && !ItemMasterChest.CAN_OPEN && (!on_oil || !moving))
                {
                    // Casting spends one mana and creates an item of type 1 at the player's own
                    // position; it is blocked on buy squares, while a master chest can be opened,
                    // and while sliding on oil.
                    addMana(-1);
                    current_stick = dungeon.addDynomite(position_current_vect, 1);
                    siting_still_man = 0;
                }
            }
            else if (controller.Y == DorlaLin.ControlManager.BUTTONSTATE.PRESSED)
            {
                dungeon.playerPressedY();
            }
            else if (controller.Back == DorlaLin.ControlManager.BUTTONSTATE.PRESSED)
            {
                HUD.changeMapState();
            }
            #endregion
        }

        /// <summary>
        /// Compares squared length with the squared threshold, so no square root is taken: (0.1,
        /// 0.15) has squared length 0.0325, under 0.04, so it fails the 0.2 test.
        /// </summary>
        private bool stickSensitivityTest(float sensitivity, ref Vector2 stick_value)
        {
            float r;
            Vector2 zero = Vector2.Zero;
            Vector2.DistanceSquared(ref zero, ref stick_value, out r);
            return (r >= sensitivity * sensitivity);
        }
        #endregion

        #region Draw
        /// <summary>
        /// Must run after update each frame: it rounds the pixel position, points the camera at the
        /// player, picks the animation from alive, moving and oil state, queues the torch into the
        /// dungeon's torch layer and the player into the given layer.
        /// </summary>
        public void draw(List<DrawData> layer, GameTime game_time)
        {
            // Rounding here writes back into the live position, so sub-pixel movement built up
            // during update is dropped every drawn frame.
            position_current_vect.X = (float)Math.Round(position_current_vect.X);
            position_current_vect.Y = (float)Math.Round(position_current_vect.Y);
            camera_controls.desired_world_position = position_current_vect;
            draw_data.draw_position = position_current_vect;
            // Screen position is world position minus the camera offset from the screen centre.
            draw_data.draw_position -= Camera.camera - DorlaLin.Graphics.ScreenManager.ScreenCenter;

            draw_data.sprite.update(game_time);
            #region Movment Drawing

            if(isAlive)
            {
            if (Moving)
			{
				if (on_oil)
				{
					#region New oil movment system


                    // The sprite is swapped only when its key differs from the wanted animation,
                    // so a running walk or slide is not restarted every frame.
                    if (draw_data.sprite.sprite_key != SpriteHolder.SelnetorSlide(moving_direction).sprite_key)
					{
						draw_data.sprite.stopSprite();
						draw_data.sprite = SpriteHolder.SelnetorSlide(moving_direction);
						draw_data.sprite.startSprite();
					}
					#endregion
				}
				else
				{
					#region New movment system

					if (draw_data.sprite.sprite_key != SpriteHolder.SelnetorWalk(moving_direction).sprite_key)
					{
						draw_data.sprite.stopSprite();
						draw_data.sprite = SpriteHolder.SelnetorWalk(moving_direction);
						draw_data.sprite.startSprite();
					}

                    #endregion
				}
			}
			else
			{
				#region Non movment Drawing
                if (draw_data.sprite.sprite_key != SpriteHolder.SelnetorStand(moving_direction).sprite_key)
				{
					draw_data.sprite.stopSprite();
					draw_data.sprite = SpriteHolder.SelnetorStand(moving_direction);
					draw_data.sprite.startSprite();
				} 
				#endregion
			} 
			#endregion
            }
			#region Torch Drawing

			torch.draw_position = draw_data.draw_position;
			// The blue channel runs from 155 with no torch to 255 with a full 1800 s: at 900 s it
			// is 0.5 × 100 + 155 = 205.
			torch.sprite.color.B = (byte)((torch_time_left / torch_length) * fade_torch_out * 100 + 155);
			// Torch size shrinks from 4 at full time to a floor of 1 when empty: half of
			// maxTorchTime gives 4 × (0.25 + 0.375) = 2.5.
			torch.sprite.Scale = torch_scale * fade_torch_out * (float)(.25f + (torch_time_left / maxTorchTime * .75f));
			dungeon.layer_torch.Add(torch);
			#endregion

			// Fairies are drawn only while alive; green and blue are reset to 255 in NONE and HAVE
			// so a leftover tint from a hit blink is cleared.
			if ((int)bp_state == (int)BP_STATE.ALIVE)
			{
				switch (HAS_FAIRY)
				{
					case FAIRYSTATE.NONE:
						draw_data.sprite.color.G = 255;
						draw_data.sprite.color.B = 255;
						break;
					case FAIRYSTATE.HAVE:
						for (int i = 0; i < fairy.Count; i++)
						{
                            fairy[i].Draw(game_time, dungeon.layer_spot_top, dungeon.layer_torch);
						}
						draw_data.sprite.color.G = 255;
						draw_data.sprite.color.B = 255;
						break;
					case FAIRYSTATE.HIT:
						for (int i = 0; i < fairy.Count; i++)
						{
                            fairy[i].Draw(game_time, dungeon.layer_spot_top, dungeon.layer_torch);
						}
						if (flicker_on)
						{
							// Dropping green and blue to 85 while leaving red gives the red blink
							// of a hit; the two values alternate each time flicker_on toggles.
							draw_data.sprite.color.G = 85;
						}
						else
						{
							draw_data.sprite.color.G = 255;
						}
						draw_data.sprite.color.B = draw_data.sprite.color.G;
						break;
				}
			}

			layer.Add(draw_data);
		} 
        #endregion

		#region Set Variables

		/// <summary>
		/// Replaces the static camera with one bound to this player that follows by quadrant within
		/// room bounds, shows the HUD and starts fully lit.
		/// </summary>
		private void setupCameraControls()
		{
			Player.camera_controls = new CameraControls(this);
			camera_controls.follow_technique = FOLLOW_TECHNIQUE.QUADRANT;
			camera_controls.in_room_bounds = true;
			camera_controls.show_hud = true;
			camera_controls.camera_lens_speed = 150;
			camera_controls.camera_brightness = 0;
			camera_controls.camrea_darkness = 0;
		}

        /// <summary>
        /// Builds the static direction tables and the facing sectors. Each sector spans 30° around
        /// its direction (UP is 75 to 105°, RIGHT wraps from 345 to 15°), leaving 15° gaps between
        /// neighbours that setMovingDirection resolves separately.
        /// </summary>
        private void setupMovementVars()
        {
            directions = new Vector2[] { //DIRECTION_8
                                                             new Vector2(0, -1), //UP DIRECTION_8.UP
                                                             new Vector2(1, -1), //UP_RIGHT DIRECTION_8.UP_RIGHT
                                                             new Vector2(1, 0), //RIGHT DIRECTION_8.RIGHT
                                                             new Vector2(1, 1), //DOWN_RIGHT DIRECTION_8.DOWN_RIGHT
                                                             new Vector2(0, 1), //DOWN DIRECTION_8.DOWN
                                                             new Vector2(-1, 1), //DOWN_LEFT DIRECTION_8.DOWN_LEFT
                                                             new Vector2(-1, 0), //LEFT DIRECTION_8.LEFT
                                                             new Vector2(-1, -1)}; // UP_LEFT DIRECTION_8.UP_LEFT
            // audio_directions copies each vector before it is normalized (Vector2 is a value
            // type), so the audio diagonals keep length √2 while directions becomes unit length.
            audio_directions = new Vector3[directions.Length];
            for (int i = 0; i < directions.Length; i++)
            {
                audio_directions[i] = new Vector3(directions[i], 0);
                directions[i].Normalize();
            }

            dir_min_angle = new double[8];
            dir_max_angle = new double[8];

            dir_min_angle[0] = 75;
            dir_min_angle[1] = 30;
            dir_min_angle[2] = 345;
            dir_min_angle[3] = 300;
            dir_min_angle[4] = 255;
            dir_min_angle[5] = 210;
            dir_min_angle[6] = 165;
            dir_min_angle[7] = 120;

            dir_max_angle[0] = 105;
            dir_max_angle[1] = 60;
            dir_max_angle[2] = 15;
            dir_max_angle[3] = 330;
            dir_max_angle[4] = 285;
            dir_max_angle[5] = 240;
            dir_max_angle[6] = 195;
            dir_max_angle[7] = 150;

            for (int i = 0; i < dir_max_angle.Length; i++)
            {
                dir_max_angle[i] = MathHelper.ToRadians((float)dir_max_angle[i]);
                dir_min_angle[i] = MathHelper.ToRadians((float)dir_min_angle[i]);
            }
        }

        /// <summary>
        /// Reduces a stick to a single grid step; a horizontal push beyond the threshold wins over
        /// a vertical one, and Y is flipped so pushing up gives -1. Example: (0.6, 0.8) with
        /// threshold 0.5 returns (1, 0).
        /// </summary>
        private Point convertMovement(Vector2 stick, float sensitivity)
        {
            if (Math.Abs(stick.X) > sensitivity)
            {
                Point movement = new Point();
                if (stick.X > 0)
                    movement.X = 1;
                else
                    movement.X = -1;
                return movement;
            }
            if (Math.Abs(stick.Y) > sensitivity)
            {
                Point movement = new Point();
                if (stick.Y > 0)
                    movement.Y = -1;
                else
                    movement.Y = 1;
                return movement;
            }
            return Point.Zero;
        }

        /// <summary>
        /// Sets the moving direction of selnetor based on the movement vector provided
        /// </summary>
        /// <param name="movement">Direction the stick is currently set at</param>
        public void setMovingDirection(Vector2 movement)
        {
            // The input is Y-up, so atan2 gives the usual counterclockwise angle; non-positive
            // results are shifted by 2π, so exactly 0 becomes 2π and still lands in the RIGHT
            // sector through its upper bound of 345°.
            double angle = (float)Math.Atan2(movement.Y, movement.X);
            int current_index = (int)moving_direction;
            int next_index = (current_index + 1) % directions.Length;
            int prev_index = current_index;



            if (angle <= 0)
                angle = MathHelper.TwoPi + angle;

            // The scan starts at the sector after the current facing and stops before coming back
            // to it, so an angle inside the current sector matches nothing and the facing stays
            // the same.
            for (int i = next_index; i != current_index; i = (i + 1) % directions.Length)
            {
                //handle East, whose range wraps around zero, as a special case
                if (i == (int)DIRECTION_8.RIGHT)
                {
                    // RIGHT's sector wraps past zero, so it matches when the angle is above 345°
                    // or below 15°, an OR instead of the AND used for the other sectors.
                    if (dir_min_angle[i] <= angle || dir_max_angle[i] >= angle)
                    {
                        moving_direction = (DIRECTION_8)i;
                        return;
                    }
                    else if (dir_min_angle[prev_index] > angle
                        && angle > dir_max_angle[i])
                    {
                        double prev_max = (int)moving_direction * (double)-MathHelper.PiOver4 + MathHelper.PiOver2; ;
                        if (prev_max < 0)
                            prev_max = Math.PI * 2 + prev_max;

                        if (Math.Abs(angle - prev_max) < 30)
                        {
                            prev_index = i;
                            continue;
                        }
                        else if (dir_min_angle[prev_index] - angle > angle - dir_max_angle[i])
                        {
                            moving_direction = (DIRECTION_8)prev_index;
                            return;
                        }
                        else
                        {
                            moving_direction = (DIRECTION_8)i;
                            return;
                        }
                    }
                }
                else
                {
                    if (dir_min_angle[i] <= angle && angle <= dir_max_angle[i])
                    {
                        moving_direction = (DIRECTION_8)i;
                        return;
                    }
                    else if (dir_min_angle[prev_index] > angle
                        && angle > dir_max_angle[i])
                    {
                        // For an angle in the gap between the previous sector's lower bound and
                        // this sector's upper bound, the code measures it against the current
                        // facing's centre angle and either keeps scanning or picks whichever of
                        // the two neighbouring edges is nearer.
                        double prev_max = (int)moving_direction * (double)-MathHelper.PiOver4 + MathHelper.PiOver2; ;
                        if (prev_max < 0)
                            prev_max =Math.PI * 2 + prev_max;

                        if (Math.Abs(angle - prev_max) < 30)
                        {
                            prev_index = i;
                            continue;
                        }
                        if (dir_min_angle[prev_index] - angle > angle - dir_max_angle[i])
                        {
                            moving_direction = (DIRECTION_8)prev_index;
                            return;
                        }
                        else
                        {
                            moving_direction = (DIRECTION_8)i;
                            return;
                        }
                    }
                }
                prev_index = i;

            }
        }

        #endregion

		#region Saving
		/// <summary>
		/// Writes 117 fields, each followed by '~': deaths 0 to 38, kills 39 to 58, item flags 59
		/// to 80, upgrade levels 81 to 90, difficulty 91, bonus mana 92, tablets 93 to 104, coins
		/// and chests 105 to 109, lives 110, gold 111, tile X and Y 112 to 113, floor 114, torch
		/// 115 and play time 116.
		/// </summary>
		public string savePlayer(bool built_in)
        {
            string data = "";
            // Invariant culture keeps numbers free of locale separators so the '~' split and the
            // parse on load match; booleans come out as "True" or "False", which bool.Parse reads
            // back.
            data += deaths_by_cannon.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_purple_spinner.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_green_spinner.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_gold_spinner.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_red_spinner.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_spotlight.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_fire_moth.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_flame_thrower.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_fire_elemental.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_light_monster.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_teleporter.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_boss_spot.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_boss_cannon.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_boss_freddy.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_boss_mimic.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_dynamite.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_trap_pitfall.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_trap_open_pitfall.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_gas.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_lava.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_trap_flame_ignite.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_trap_flame_pulse.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_trap_spike_timed.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_trap_spike_pulse.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_trap_falling_timed.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_trap_falling_position.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_trap_arrow_room.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_lg_crab.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_scorpion.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_boulder.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_wheel.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_filler_3.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_filler_4.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_filler_5.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_filler_6.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_filler_7.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_filler_8.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_filler_9.ToString(CultureInfo.InvariantCulture) + "~";
            data += deaths_by_filler_10.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_cannon.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_purple_spinner.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_green_spinner.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_gold_spinner.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_red_spinner.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_spotlight.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_fire_moth.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_flame_thrower.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_fire_elemental.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_light_monster.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_teleporter.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_lg_crab.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_scorpion.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_filler_1.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_filler_2.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_filler_3.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_filler_4.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_filler_5.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_filler_6.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_killed_filler_7.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_dynamite.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_gas_mask.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_rubber_boots.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_token_purple.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_token_green.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_token_gold.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_water_ring.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_pendant.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_staff.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_time_glove.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_fireball.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_dynomite_large.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_dynamite_crate.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_dynamite_detonator.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_ice_ring.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_extra_fairy_bag.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_filler_3.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_filler_4.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_filler_5.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_filler_6.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_filler_7.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_filler_8.ToString(CultureInfo.InvariantCulture) + "~";
            data += dynamite_strength.ToString(CultureInfo.InvariantCulture) + "~";
            data += dynamite_fast.ToString(CultureInfo.InvariantCulture) + "~";
            data += dynamite_bag.ToString(CultureInfo.InvariantCulture) + "~";
            data += speed_boots.ToString(CultureInfo.InvariantCulture) + "~";
            data += col_num_filler_2.ToString(CultureInfo.InvariantCulture) + "~";
            data += col_num_filler_3.ToString(CultureInfo.InvariantCulture) + "~";
            data += col_num_filler_4.ToString(CultureInfo.InvariantCulture) + "~";
            data += col_num_filler_5.ToString(CultureInfo.InvariantCulture) + "~";
            data += col_num_filler_6.ToString(CultureInfo.InvariantCulture) + "~";
            data += col_num_filler_7.ToString(CultureInfo.InvariantCulture) + "~";
            data += difficulty_level.ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_bonus_mana.ToString(CultureInfo.InvariantCulture) + "~";
            // Only the first four pieces of each of the three dungeon rows are written, row by
            // row.
            data += collected_tablets[0, 0].ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_tablets[0, 1].ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_tablets[0, 2].ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_tablets[0, 3].ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_tablets[1, 0].ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_tablets[1, 1].ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_tablets[1, 2].ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_tablets[1, 3].ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_tablets[2, 0].ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_tablets[2, 1].ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_tablets[2, 2].ToString(CultureInfo.InvariantCulture) + "~";
            data += collected_tablets[2, 3].ToString(CultureInfo.InvariantCulture) + "~";
            

            data += total_collected_chest.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_collected_bronze_coins.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_collected_silver_coins.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_collected_gold_coins.ToString(CultureInfo.InvariantCulture) + "~";
            data += total_collected_rare_coin.ToString(CultureInfo.InvariantCulture) + "~";
            data += lives_left.ToString(CultureInfo.InvariantCulture) + "~";
            data += gold.ToString(CultureInfo.InvariantCulture) + "~";
            data += position_current.X.ToString(CultureInfo.InvariantCulture) + "~";
            data += position_current.Y.ToString(CultureInfo.InvariantCulture) + "~";
            // The floor index is read from the dungeon, and loadPlayer stores it into
            // current_floor.
            data += dungeon.current_floor.ToString(CultureInfo.InvariantCulture) + "~";
            data += torch_time_left.ToString(CultureInfo.InvariantCulture) + "~";
            data += time_played.ToString(CultureInfo.InvariantCulture) + "~";

            return data;
        }

        /// <summary>
        /// Restores the player from a savePlayer string. An initial load also restores the
        /// statistics, the exact lives and play time; every load restores items, upgrades, tablets,
        /// coins, gold, position, floor and torch, then rebuilds derived state such as air,
        /// dynamite, notifications, pixel position and mana.
        /// </summary>
        public void loadPlayer(string data, bool intial)
        {
            // Splitting on '~' leaves an empty last element after the trailing separator, which is
            // never read; field positions must match savePlayer's order exactly.
            string[] split = data.Split("~"[0]);

            if (intial)
            {
                deaths_by_cannon = int.Parse(split[0]);
                deaths_by_purple_spinner = int.Parse(split[1], CultureInfo.InvariantCulture);
                deaths_by_green_spinner = int.Parse(split[2], CultureInfo.InvariantCulture);
                deaths_by_gold_spinner = int.Parse(split[3], CultureInfo.InvariantCulture);
                deaths_by_red_spinner = int.Parse(split[4], CultureInfo.InvariantCulture);
                deaths_by_spotlight = int.Parse(split[5], CultureInfo.InvariantCulture);
                deaths_by_fire_moth = int.Parse(split[6], CultureInfo.InvariantCulture);
                deaths_by_flame_thrower = int.Parse(split[7], CultureInfo.InvariantCulture);
                deaths_by_fire_elemental = int.Parse(split[8], CultureInfo.InvariantCulture);
                deaths_by_light_monster = int.Parse(split[9], CultureInfo.InvariantCulture);
                deaths_by_teleporter = int.Parse(split[10], CultureInfo.InvariantCulture);
                deaths_by_boss_spot = int.Parse(split[11], CultureInfo.InvariantCulture);
                deaths_by_boss_cannon = int.Parse(split[12], CultureInfo.InvariantCulture);
                deaths_by_boss_freddy = int.Parse(split[13], CultureInfo.InvariantCulture);
                deaths_by_boss_mimic = int.Parse(split[14], CultureInfo.InvariantCulture);
                deaths_by_dynamite = int.Parse(split[15], CultureInfo.InvariantCulture);
                deaths_by_trap_pitfall = int.Parse(split[16], CultureInfo.InvariantCulture);
                deaths_by_trap_open_pitfall = int.Parse(split[17], CultureInfo.InvariantCulture);
                deaths_by_gas = int.Parse(split[18], CultureInfo.InvariantCulture);
                deaths_by_lava = int.Parse(split[19], CultureInfo.InvariantCulture);
                deaths_by_trap_flame_ignite = int.Parse(split[20], CultureInfo.InvariantCulture);
                deaths_by_trap_flame_pulse = int.Parse(split[21], CultureInfo.InvariantCulture);
                deaths_by_trap_spike_timed = int.Parse(split[22], CultureInfo.InvariantCulture);
                deaths_by_trap_spike_pulse = int.Parse(split[23], CultureInfo.InvariantCulture);
                deaths_by_trap_falling_timed = int.Parse(split[24], CultureInfo.InvariantCulture);
                deaths_by_trap_falling_position = int.Parse(split[25], CultureInfo.InvariantCulture);
                deaths_by_trap_arrow_room = int.Parse(split[26], CultureInfo.InvariantCulture);
                deaths_by_lg_crab = int.Parse(split[27], CultureInfo.InvariantCulture);
                deaths_by_scorpion = int.Parse(split[28], CultureInfo.InvariantCulture);
                deaths_by_boulder = int.Parse(split[29], CultureInfo.InvariantCulture);
                deaths_by_wheel = int.Parse(split[30], CultureInfo.InvariantCulture);
                deaths_by_filler_3 = int.Parse(split[31], CultureInfo.InvariantCulture);
                deaths_by_filler_4 = int.Parse(split[32], CultureInfo.InvariantCulture);
                deaths_by_filler_5 = int.Parse(split[33], CultureInfo.InvariantCulture);
                deaths_by_filler_6 = int.Parse(split[34], CultureInfo.InvariantCulture);
                deaths_by_filler_7 = int.Parse(split[35], CultureInfo.InvariantCulture);
                deaths_by_filler_8 = int.Parse(split[36], CultureInfo.InvariantCulture);
                deaths_by_filler_9 = int.Parse(split[37], CultureInfo.InvariantCulture);
                deaths_by_filler_10 = int.Parse(split[38], CultureInfo.InvariantCulture);
                total_killed_cannon = int.Parse(split[39], CultureInfo.InvariantCulture);
                total_killed_purple_spinner = int.Parse(split[40], CultureInfo.InvariantCulture);
                total_killed_green_spinner = int.Parse(split[41], CultureInfo.InvariantCulture);
                total_killed_gold_spinner = int.Parse(split[42], CultureInfo.InvariantCulture);
                total_killed_red_spinner = int.Parse(split[43], CultureInfo.InvariantCulture);
                total_killed_spotlight = int.Parse(split[44], CultureInfo.InvariantCulture);
                total_killed_fire_moth = int.Parse(split[45], CultureInfo.InvariantCulture);
                total_killed_flame_thrower = int.Parse(split[46], CultureInfo.InvariantCulture);
                total_killed_fire_elemental = int.Parse(split[47], CultureInfo.InvariantCulture);
                total_killed_light_monster = int.Parse(split[48], CultureInfo.InvariantCulture);
                total_killed_teleporter = int.Parse(split[49], CultureInfo.InvariantCulture);
                total_killed_lg_crab = int.Parse(split[50], CultureInfo.InvariantCulture);
                total_killed_scorpion = int.Parse(split[51], CultureInfo.InvariantCulture);
                total_killed_filler_1 = int.Parse(split[52], CultureInfo.InvariantCulture);
                total_killed_filler_2 = int.Parse(split[53], CultureInfo.InvariantCulture);
                total_killed_filler_3 = int.Parse(split[54], CultureInfo.InvariantCulture);
                total_killed_filler_4 = int.Parse(split[55], CultureInfo.InvariantCulture);
                total_killed_filler_5 = int.Parse(split[56], CultureInfo.InvariantCulture);
                total_killed_filler_6 = int.Parse(split[57], CultureInfo.InvariantCulture);
                total_killed_filler_7 = int.Parse(split[58], CultureInfo.InvariantCulture);
            }
            // Item flags onward are applied on every load, including the non-initial ones that
            // skip statistics.
            collected_dynamite = bool.Parse(split[59]);
            collected_gas_mask = bool.Parse(split[60]);
            collected_rubber_boots = bool.Parse(split[61]);
            collected_token_purple = bool.Parse(split[62]);
            collected_token_green = bool.Parse(split[63]);
            collected_token_gold = bool.Parse(split[64]);
            collected_water_ring = bool.Parse(split[65]);
            collected_pendant = bool.Parse(split[66]);
            collected_staff = bool.Parse(split[67]);
            collected_time_glove = bool.Parse(split[68]);
            collected_fireball = bool.Parse(split[69]);
            collected_dynomite_large = bool.Parse(split[70]);
            collected_dynamite_crate = bool.Parse(split[71]);
            collected_dynamite_detonator = bool.Parse(split[72]);
            collected_ice_ring = bool.Parse(split[73]);
            collected_extra_fairy_bag = bool.Parse(split[74]);
            collected_filler_3 = bool.Parse(split[75]);
            collected_filler_4 = bool.Parse(split[76]);
            collected_filler_5 = bool.Parse(split[77]);
            collected_filler_6 = bool.Parse(split[78]);
            collected_filler_7 = bool.Parse(split[79]);
            collected_filler_8 = bool.Parse(split[80]);
            dynamite_strength = int.Parse(split[81], CultureInfo.InvariantCulture);
            dynamite_fast = int.Parse(split[82], CultureInfo.InvariantCulture);
            dynamite_bag = int.Parse(split[83], CultureInfo.InvariantCulture);
            speed_boots = int.Parse(split[84], CultureInfo.InvariantCulture);
            col_num_filler_2 = int.Parse(split[85], CultureInfo.InvariantCulture);
            col_num_filler_3 = int.Parse(split[86], CultureInfo.InvariantCulture);
            col_num_filler_4 = int.Parse(split[87], CultureInfo.InvariantCulture);
            col_num_filler_5 = int.Parse(split[88], CultureInfo.InvariantCulture);
            col_num_filler_6 = int.Parse(split[89], CultureInfo.InvariantCulture);
            col_num_filler_7 = int.Parse(split[90], CultureInfo.InvariantCulture);
            difficulty_level = int.Parse(split[91], CultureInfo.InvariantCulture);
            collected_bonus_mana = bool.Parse(split[92]);

            collected_tablets[0, 0] = bool.Parse(split[93]);
            collected_tablets[0, 1] = bool.Parse(split[94]);
            collected_tablets[0, 2] = bool.Parse(split[95]);
            collected_tablets[0, 3] = bool.Parse(split[96]);
            collected_tablets[1, 0] = bool.Parse(split[97]);
            collected_tablets[1, 1] = bool.Parse(split[98]);
            collected_tablets[1, 2] = bool.Parse(split[99]);
            collected_tablets[1, 3] = bool.Parse(split[100]);
            collected_tablets[2, 0] = bool.Parse(split[101]);
            collected_tablets[2, 1] = bool.Parse(split[102]);
            collected_tablets[2, 2] = bool.Parse(split[103]);
            collected_tablets[2, 3] = bool.Parse(split[104]);

            total_collected_chest = int.Parse(split[105], CultureInfo.InvariantCulture);
            total_collected_bronze_coins = int.Parse(split[106], CultureInfo.InvariantCulture);
            total_collected_silver_coins = int.Parse(split[107], CultureInfo.InvariantCulture);
            total_collected_gold_coins = int.Parse(split[108], CultureInfo.InvariantCulture);
            total_collected_rare_coin = int.Parse(split[109], CultureInfo.InvariantCulture);
            // A non-initial load never leaves fewer than start_life lives: a saved 3 becomes 10,
            // while a saved 12 stays 12.
            if (intial)
            {
                lives_left = int.Parse(split[110], CultureInfo.InvariantCulture);
            }
            else
            {
                int lives = int.Parse(split[110], CultureInfo.InvariantCulture);
                if(lives < start_life)
                {
                    lives_left = start_life;
                }
                else
                {
                    lives_left = lives;
                }
            }
            gold = int.Parse(split[111], CultureInfo.InvariantCulture);
            position_current.X = int.Parse(split[112], CultureInfo.InvariantCulture);
            position_current.Y = int.Parse(split[113], CultureInfo.InvariantCulture);
            current_floor = int.Parse(split[114], CultureInfo.InvariantCulture);
            torch_time_left = double.Parse(split[115], CultureInfo.InvariantCulture);

            reload_position = position_current;
            // Play time is read only on an initial load, so reloading mid-session keeps the
            // running counter.
            if (intial)
                time_played = double.Parse(split[116], CultureInfo.InvariantCulture);

            // Derived state is rebuilt from the loaded flags: air full, dynamite stock full when
            // the pickup is owned (4 + 2 per bag) or 0, and the refill countdown restarted.
            time_gas = this.maxGasLength;
            if (collected_dynamite)
            {
                dynomite_uses = maxDynamite;
            }
            else
            {
                dynomite_uses = 0;
            }
            dynamite_refresh = dynamiteRechargeRate;

            // These notification objects are created only here, so the +1 popups that updateItems
            // shows depend on a load having happened.
            notify_dynamite = new Notification();
            notify_mana = new Notification();

            notify_dynamite.color = Color.Red;
            notify_dynamite.text = "+1";

            notify_mana.color = Color.Blue;
            notify_mana.text = "+1";
            HAS_GUNPOWDER = false;
            HAS_FAIRY = FAIRYSTATE.NONE;
            position_current_vect = new Vector2();
            position_next_vect = Vector2.Zero;
            position_previous_vect = Vector2.Zero;
            // Pixel position is the tile index times 60, placing the player at the tile's centre,
            // and the camera target is set to match so the first frame draws there.
            position_current_vect.X = position_current.X * 60;
            position_current_vect.Y = position_current.Y * 60;
            camera_controls.desired_world_position = position_current_vect;

            // Mana powers are derived from owning any of the bonus mana, fireball, ice ring,
            // pendant, staff, time glove or water ring, and the field is written directly so the
            // HUD reset in the property setter is skipped; with powers, mana starts full.
            mana_powers = collected_bonus_mana ||
                collected_fireball ||
                collected_ice_ring ||
                collected_pendant ||
                collected_staff ||
                collected_time_glove ||
                collected_water_ring;
            if(has_mana_powers)
            {
                mana_cur = this.maxMana();
            }
        }
		#endregion

     
    }
}
