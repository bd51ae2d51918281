/*
 * Runs a boss fight as a state machine driven by update. The boss sits dormant until the player
 * has stood on a set tile long enough, then opens its claws, roars, and fires gas-blast patterns
 * chosen by its remaining health. Each damageTower call sends it through a hit animation, and the
 * last one leads to dying and then dead. Shots come from a fixed pool of 60 GasBlastSmall slots:
 * addPart fills a slot, updatePart retires it, and total_blast counts the active ones and
 * throttles new shots. changeState records the previous state, loads the light brightness for both
 * states and runs entry and exit effects such as sounds and chained events. draw picks one sprite
 * per state and draws the rotating spotlight, whose circle kills the player while the fight runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using DralaTra.Events;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using DorlaLin;

namespace DralaTra.BoardPieces.Boss_Spot
{
    /// <summary>
    /// Health runs from 4 down to 0. Values 4 to 1 select createHit4 to createHit1 during the
    /// pattern states, and 0 leads to DYING when the hit animation ends.
    /// </summary>
    public class BossSpotlight : BoardPiece
    {
        #region Enums

        /// <summary>
        /// One brightness per BOSS_STATE2 value, indexed by the enum's ordinal in changeState and
        /// in the DORMANT branch of update, so it must keep as many entries as BOSS_STATE2 has
        /// members (eight).
        /// </summary>
        private static byte[] light_brightness = new byte[8] { 255, 255, 255, 100, 255, 255, 255, 10 };

        public enum BOSS_STATE
        {
            STAGE1, STAGE2, STAGE3, STAGE4, VULNERABLE, OPENNING, STANDARD, DORMANT, HIT, DYING, DEAD
        }

        /// <summary>
        /// The member order is the index into light_brightness, so reordering or inserting a member
        /// changes which brightness each state gets.
        /// </summary>
        public enum BOSS_STATE2
        {
            COVER_PATTERN, HIT, DIRECT_PATTERN, DORMANT, OPENING, RAWR, DYING, DEAD
        }

        /// <summary>
        /// Phase selector used by all four hit patterns through stage1 to stage4; each pattern
        /// alternates between C_D and COVER1.
        /// </summary>
        private enum STAGE1
        {
            C_D, COVER1, COVER2
        }
        #endregion

        #region Variables
        /// <summary>
        /// Base dust interval in seconds while dying; the threshold in update runs from twice this
        /// when DYING starts down to this value after eight seconds.
        /// </summary>
        private const float dust_max_timer = 0.125f;
        /// <summary>
        /// Seconds of DYING during which explosions are emitted; the switch to DEAD in update
        /// compares against a literal 8.0f rather than this constant, so both must change together.
        /// </summary>
        private const float dying_timer_max = 8.0f;

        /// <summary>
        /// Seconds each claw-opening frame stays up before the next one starts.
        /// </summary>
        private const double opening_timer_max = 2.0;
        private const double rawr_timer_max = 15;
        /// <summary>
        /// Seconds the player must accumulate on the trigger tile before the boss opens.
        /// </summary>
        private const double dormant_timer_max = 15;

        //Pattern 4 Shots
        private const double h4_timer_max = 0.2;
        /// <summary>
        /// Hit4 ends a phase once h4_repeat exceeds this, so each of its phases fires 31 shots.
        /// </summary>
        private const byte h4_repeat_max = 30;

        //Pattern 3 Shots
        private const double h3_timer_max = 1.0;
        /// <summary>
        /// Number of full ten-shot fans Hit3 fires before switching to its sweeping phase.
        /// </summary>
        private const byte h3_repeat_cd_times = 4;

        //Pattern 3 Cover 1 Shots
        private const byte h3_cover1_repeat_cover1_times = 4;
        /// <summary>
        /// Interval between the single shots of Hit3's sweeping phase, in scaled seconds.
        /// </summary>
        private const double h3_timer_max_cover = 0.2f;
        /// <summary>
        /// Number of ten-shot sweeps, alternating direction, before Hit3 returns to fans.
        /// </summary>
        private const byte h3_cover_max_shots = 4;

        //Idle before starting a new type of pattern
        private const byte TIME_BETWEEN_PATTERNS = 4;

        //Pattern 2 Shots
        private const byte h2_total_stationary = 10;
        /// <summary>
        /// Hit2 waits longer than this, in scaled seconds, before each round of ten aimed shots.
        /// </summary>
        private const double h2_stationary_timer_max = 3;
        /// <summary>
        /// Rounds of ten shots before Hit2 switches to its alternating barrage.
        /// </summary>
        private const byte h2_repeat_stat = 5;
        private const float h2_protect_timer_max = 0.2f;
        /// <summary>
        /// Barrage shots in Hit2's COVER1 phase; the shot count also widens the second pattern
        /// value by one per shot.
        /// </summary>
        private const byte h2_repeat_protect = 30;

        //Pattern 1 Shots
        private const double h1_timer_pincer = 0.2f;
        /// <summary>
        /// Shots per pincer phase in Hit1; the aim offset shrinks by 3.5 degrees per shot, from 90
        /// to -11.5 at the 30th.
        /// </summary>
        private const byte h1_total_pincer_count = 30;
        /// <summary>
        /// Interval of Hit1's side shots, which run alongside the pincers on their own timer.
        /// </summary>
        private const double h1_timer_x = 0.25;
        /// <summary>
        /// Side shots before that stream pauses.
        /// </summary>
        private const byte h1_total_x_count = 30;
        private const double h1_timer_star = 0.25;
        private const byte h1_total_star_count = 30;

        /// <summary>
        /// Decremented by damageTower, and reset to 4 by reActivateBP and onRoomEnter.
        /// </summary>
        private int boss_health = 4;
        /// <summary>
        /// Seconds between explosions along the hit trail; the two-second trail gives about eight
        /// of them.
        /// </summary>
        private float hit_boom_timer_max = 0.25f;
        /// <summary>
        /// Seconds between explosions at the boss while DYING.
        /// </summary>
        private float dying_boom_timer_max = 0.25f;


        private double opening_switch_animation = 1.25;
        /// <summary>
        /// World position in pixels at 60 pixels per tile, the same scale the constructor uses for
        /// world_position. The kill circle and the spotlight sprite are both centred here, and
        /// nothing in this class moves it.
        /// </summary>
        private Vector2 spotlight_pos = new Vector2(67 * 60, 44 * 60 + 30);
        #endregion

        #region Study Variables
        /// <summary>
        /// Public and in a few places assigned directly (reActivateBP, onRoomEnter, the end of
        /// HIT), which skips changeState's brightness lookup and entry effects.
        /// </summary>
        public BOSS_STATE2 current_state;
        /// <summary>
        /// Set only by changeState, so it reflects the state passed to the last changeState call,
        /// not the state before a direct assignment.
        /// </summary>
        private BOSS_STATE2 last_state;

        ContentManager boss_content;
        EventHandlerGame event_handler_ref;
        /// <summary>
        /// World position of the tower for the current hit, set when entering HIT; the explosion
        /// trail starts here.
        /// </summary>
        private Vector2 tower_pos;
        /// <summary>
        /// Current point on the trail between tower_pos and world_position.
        /// </summary>
        private Vector2 cur_bomb_pos;

        #region Health & Bomb Timers
        private float hit_boom_timer;
        /// <summary>
        /// Trail progress from 0 to 1; reset on entering HIT.
        /// </summary>
        private float hit_boom_lerp_value;
        private float dying_boom_timer; //Explosions shot out when Boss is dying
        private float dying_timer; // When this timer see's > 8 or so seconds, it'll change states to dead
        private float dust_timer;
        #endregion

        #region Brightness Variables
        /// <summary>
        /// changeState loads past and current from light_brightness, and OPENING blends between
        /// them.
        /// </summary>
        private byte light_brightness_past; //Past brightness focus
        private byte light_brightness_current; //Current brightness focus
        private byte light_brightness_value; //What the current value its at
        #endregion

        #region Generic op timers
        private double opening_timer;
        private double rawr_timer;
        #endregion

        private bool temp_bool;
        #endregion

        #region Boss - Draw&Animation Variables
        public DrawData[] img_claw_opening;
        public DrawData[] img_claw_closing;
        DrawData img_dth;
        DrawData img_base_open;
        DrawData img_base_closed;

        DrawData img_light;
        DrawData img_spotlight;

        /// <summary>
        /// Index of the opening frame shown. It is clamped to the last frame when OPENING ends so
        /// draw keeps a valid index.
        /// </summary>
        int opening_index = 0;
        float opening_index_timer = 0.0f;
        float opening_index_timer_max = 0.6f;
        float opening_light_timer = 0.0f;
        float opening_light_timer_max;

        /// <summary>
        /// Grows only while the player stands on the trigger tile; stepping off pauses it without
        /// resetting it.
        /// </summary>
        private double dormant_timer;

        //Closing sprite
        int closing_index = 0;
        float closing_index_timer = 0.0f;
        float closing_index_timer_max = 0.6f;
        float closing_light_timer = 0.0f;
        float closing_light_timer_max;
        #endregion

        #region Boss - Pattern Variables
        //List used for the patterns
        List<patternData> cover_patterns = new List<patternData>();
        List<patternData> follow_patterns = new List<patternData>();
        List<patternData> start_on_patterns = new List<patternData>();

        // These are used to manage the active Gas Blasts
        List<gasSpot> active_spots1 = new List<gasSpot>(64);
        List<gasSpot> active_spots2 = new List<gasSpot>(64);

        /// <summary>
        /// Fixed pool of 60 blasts reused by addPart; its size bounds how many shots can be alive
        /// at once.
        /// </summary>
        GasBlastSmall[] blast = new GasBlastSmall[30 * 2];
        /// <summary>
        /// Slot where addPart starts its next search, one past the slot it filled last.
        /// </summary>
        int newest_blast = 0;
        int oldest_blast = 0;
        /// <summary>
        /// Number of active pool slots; update asks a pattern for shots only while this is at most
        /// 40.
        /// </summary>
        int total_blast = 0;

        System.Random random = new System.Random();

        /// <summary>
        /// Tile offsets of the four towers from the boss. The constructor adds the boss tile in
        /// place, so afterwards these are absolute tiles, and changeState uses them to find the
        /// tower for each hit.
        /// </summary>
        Point[] crystal_spots = new Point[4] { new Point(0, -5), new Point(5, 0), new Point(-5, 0), new Point(0, 5) };

        private double start_music;
        #endregion

        #region Addition Study Variables
        DrawData base_floor;
        Cue scream;

        GemTower[] towers = new GemTower[4];
        Room room;

        /// <summary>
        /// Set once the boss song starts so RAWR does not restart it on every update.
        /// </summary>
        bool changed_music;

        /// <summary>
        /// Ten angle offsets in degrees, 14 apart from -56 to 70, added to the player direction.
        /// Hit3 walks the table in either direction, and Hit2 indexes it with its shot counter.
        /// </summary>
        int[] h3_fan = new int[10] { -56, -42, -28, -14, 0, 14, 28, 42, 56, 70 };
        #endregion

        #region Used For patterns
        //For Hit 4 (Practice)
        private bool h4_direct = true;
        private double h4_timer;
        private byte h4_repeat;
        STAGE1 stage1 = STAGE1.C_D;
        /// <summary>
        /// Offset for Hit4's angled shots; in COVER1 it becomes the running absolute angle of each
        /// shot.
        /// </summary>
        int h4_random_angle;
        //Hit 3 Stuffs
        STAGE1 stage2 = STAGE1.C_D;
        double h3_timer;
        byte h3_cur_fan;
        /// <summary>
        /// Last stored player direction in degrees, shared by Hit3, Hit2 and Hit1 as their aim.
        /// </summary>
        float h3_cur_player_dir;
        byte h3_repeat_cd;
        short h3_cover1_cur_angle;
        short h3_cover1_total_angle;
        byte h3_cover1_repeat_cover1;
        byte h3_cover_shots;
        bool h3_clock_wise;
        //Hit 2 Stuffs
        STAGE1 stage3 = STAGE1.C_D;
        byte h2_cur_stationary;
        double h2_timer;
        byte h2_repeat_cur;
        bool h2_direction;
        //Hit 1 Stuffs
        STAGE1 stage4 = STAGE1.C_D;
        double h1_timer;
        double h1_2_timer;
        byte h1_pincer_cur;
        bool h1_pincer_direction, h1_pincer_direction2;
        byte h1_x_cur;
        byte h1_star_cur;
        /// <summary>
        /// Aim held for a whole pincer phase, copied from h3_cur_player_dir at the phase's first
        /// shot.
        /// </summary>
        float h1_player_pos;
        #endregion

        private Vector2 draw_position;

        #region Properties

        public BOSS_STATE2 CurrentState { get { return current_state; } }
        public BOSS_STATE2 PreviousState { get { return last_state; } }
        public int getBossHealth { get { return boss_health; } }

        #endregion

        #region OnReActivate + onRoomEnter
        /// <summary>
        /// If the dialog keyed by Color(0, 38, 0) is completed, the boss goes straight to DEAD.
        /// Otherwise, unless it is DEAD or still DORMANT, every blast is cleared, counters and
        /// timers are zeroed, health returns to 4 and the boss resumes in RAWR. stage1 to stage4
        /// and the direction flags keep their values, so each pattern resumes at the phase it had
        /// reached.
        /// </summary>
        public override void reActivateBP(bool gameover)
        {
            if (dungeon.event_handler.checkDialogCompleted(new Color(0, 38, 0)))
            {
                changeState(BOSS_STATE2.DEAD, BOSS_STATE2.DEAD);
                return;
            }

            if (current_state != BOSS_STATE2.DEAD && current_state != BOSS_STATE2.DORMANT)
            {
                for (int i = 0; i < blast.Length; i++)
                {
                    blast[i].active = false;
                }
                this.img_spotlight.sprite.Scale = 1;
                this.h1_2_timer = 0;
                this.h1_pincer_cur = 0;
                this.h1_star_cur = 0;
                this.h1_timer = 0;
                this.dormant_timer = 0;
                this.h1_x_cur = 0;
                this.h2_cur_stationary = 0;
                this.h2_repeat_cur = 0;
                this.h2_timer = 0;
                this.h3_cover_shots = 0;
                this.h3_cover1_cur_angle = 0;
                this.h3_cover1_repeat_cover1 = 0;
                this.h3_cover1_total_angle = 0;
                this.h3_cur_fan = 0;
                this.h3_cur_player_dir = 0;
                this.total_blast = 0;
                this.h3_repeat_cd = 0;
                this.h3_timer = 0;
                this.h4_random_angle = 0;
                this.h4_repeat = 0;
                this.h4_timer = 0;
                this.hit_boom_lerp_value = 0;
                this.hit_boom_timer = 0;
                // Assigned directly rather than through changeState, so no scream plays; with
                // scream null, RAWR switches to the boss song on its first update.
                this.current_state = BOSS_STATE2.RAWR;
                this.scream = null;
                this.opening_index = 0;
                this.opening_index_timer = 0;
                this.opening_light_timer = 0;
                this.opening_timer = 0;
                // Starting at 10 leaves five seconds of RAWR (15 - 10) before the patterns begin.
                this.rawr_timer = 10;
                this.boss_health = 4;
                this.changed_music = false;
            }
        }

        /// <summary>
        /// Only a boss that is still DORMANT is reset here, so entering the room mid-fight leaves
        /// its state alone; the dialog check and the base call happen in every case.
        /// </summary>
        public override void onRoomEnter(Room room)
        {
            if (dungeon.event_handler.checkDialogCompleted(new Color(0, 38, 0)))
            {
                changeState(BOSS_STATE2.DEAD, BOSS_STATE2.DEAD);
            }
            else if (current_state == BOSS_STATE2.DORMANT)
            {
                // Clears the pool and zeroes the counters and timers, including dormant_timer, so
                // the 15-second wait on the trigger tile starts over.
                for (int i = 0; i < blast.Length; i++)
                {
                    blast[i].active = false;
                }
                this.h1_2_timer = 0;
                this.total_blast = 0;
                this.h1_pincer_cur = 0;
                this.h1_star_cur = 0;
                this.h1_timer = 0;
                this.dormant_timer = 0;
                this.h1_x_cur = 0;
                this.h2_cur_stationary = 0;
                this.h2_repeat_cur = 0;
                this.h2_timer = 0;
                this.h3_cover_shots = 0;
                this.h3_cover1_cur_angle = 0;
                this.h3_cover1_repeat_cover1 = 0;
                this.h3_cover1_total_angle = 0;
                this.h3_cur_fan = 0;
                this.h3_cur_player_dir = 0;
                this.h3_repeat_cd = 0;
                this.h3_timer = 0;
                this.h4_random_angle = 0;
                this.h4_repeat = 0;
                this.h4_timer = 0;
                this.hit_boom_lerp_value = 0;
                this.hit_boom_timer = 0;
                this.h3_repeat_cd = 0;
                this.h3_timer = 0;
                this.h4_random_angle = 0;
                this.h4_repeat = 0;
                this.h4_timer = 0;
                this.hit_boom_lerp_value = 0;
                this.hit_boom_timer = 0;
                this.current_state = BOSS_STATE2.DORMANT;
                this.opening_index = 0;
                this.opening_index_timer = 0;
                this.opening_light_timer = 0;
                this.opening_timer = 0;
                this.rawr_timer = 0;
                this.boss_health = 4;
                this.changed_music = false;
            }
            base.onRoomEnter(room);
        }
        #endregion

        #region Constructor + Create Patterns
        /// <summary>
        /// Builds the sprites, the blast pool and four GemTower pieces around the boss tile, then
        /// enters DORMANT.
        /// </summary>
        public BossSpotlight(
            Dungeon dungeon, Point position, int id, int floor, EventHandlerGame events,
            List<BoardPiece> pieces, int[,] bp_id, ContentManager content, Room room) :
            base(false, false, 1f, false, position, dungeon, id, floor, 250)
        {
            this.room = room;
            board_piece_type = 16;
            event_handler_ref = events;

            img_dth = new DrawData();
            this.img_dth.sprite = SpriteHolder.bos_spt_dead;

            base_floor = new DrawData();
            this.base_floor.sprite = SpriteHolder.bos_spt_floor_base;

            // 60 pixels per tile, the same scale used for spotlight_pos.
            world_position.X = position.X * 60;
            world_position.Y = position.Y * 60;

            this.torch = new DrawData();
            this.torch.sprite = SpriteHolder.torch.copySprite();

            this.img_spotlight = new DrawData();
            this.img_spotlight.sprite = SpriteHolder.monster_spot_light_bottom.copySprite();

            // If this dialog is already completed, the boss starts DEAD and returns here, so the
            // claw sprites, the pool's GasBlastSmall objects and the towers are not created.
            if (events.checkDialogCompleted(new Color(0, 33, 0)))
            {
                changeState(BOSS_STATE2.DEAD, BOSS_STATE2.DEAD);
                return;
            }

            this.img_claw_opening = new DrawData[4];
            this.img_claw_closing = new DrawData[4];

            this.img_base_open = new DrawData();
            this.img_base_closed = new DrawData();

            for (int i = 0; i < img_claw_opening.Length; i++)
            {
                img_claw_opening[i] = new DrawData();
                img_claw_closing[i] = new DrawData();

                this.img_claw_closing[i].sprite = SpriteHolder.bos_spt_closing[i].copySprite();
                this.img_claw_closing[i].sprite.startSprite(0);

                this.img_claw_opening[i].sprite = SpriteHolder.bos_spt_opening[i].copySprite();
                this.img_claw_opening[i].sprite.startSprite(0);
            }

            for (int iii = 0; iii < blast.Length; iii++)
            {
                blast[iii] = new GasBlastSmall(Point.Zero, dungeon, new gasBlastData());
            }


            this.img_base_open.sprite = SpriteHolder.bos_spt_open;
            this.img_base_closed.sprite = SpriteHolder.bos_spt_closed;

            // Length of the full opening sequence: four frames of animation plus the three
            // 0.6-second pauses between them.
            this.opening_light_timer_max = this.img_claw_opening[0].sprite.TotalDuration * 4 + this.opening_index_timer_max * 3;
            // Pattern states draw this last closing frame.
            this.closing_index = img_claw_closing.Length - 1;
            this.closing_light_timer_max = this.opening_light_timer_max;

            this.img_light = new DrawData();
            this.img_light.sprite = SpriteHolder.torch.copySprite();
            this.img_light.sprite.color.B = 200;

            // Each tower's tile gets the id pieces.Count before the add, so bp_id points at the
            // entry that pieces.Add appends.
            for (int i = 0; i < crystal_spots.Length; i++)
            {
                crystal_spots[i].X += position.X;
                crystal_spots[i].Y += position.Y;
                this.towers[i] = new GemTower(dungeon, crystal_spots[i], pieces.Count, floor, this, i, room);
                bp_id[crystal_spots[i].X, crystal_spots[i].Y] = pieces.Count;
                pieces.Add(this.towers[i]);
                room.pieces_in_room.Add(this.towers[i]);
            }
            // Entering through changeState loads the DORMANT brightness into both past and
            // current.
            this.changeState(BOSS_STATE2.DORMANT, BOSS_STATE2.DORMANT);
        }


        private void createPatterns()
        {
        }
        #endregion

        #region OnDeath - Used to delete instance
        public override void onDeath(int death_type)
        {
        }
        #endregion

        #region Update + updateGasBalls

        /// <summary>
        /// Checks the kill circle, runs the step for the current state, then always advances the
        /// blast pool, so shots in flight keep moving even in states that fire nothing.
        /// </summary>
        public override void update(GameTime game_time)
        {
            #region Player
            // The spotlight kills only during OPENING, RAWR, HIT and the pattern states.
            if (current_state != BOSS_STATE2.DYING && current_state != BOSS_STATE2.DEAD && current_state != BOSS_STATE2.DORMANT)
            {
                // Radius of 70 pixels around spotlight_pos.
                if (this.InKillZoneCircle(ref this.spotlight_pos, 70, ref dungeon.player.position_current_vect))
                {
                    dungeon.player.onDeath(BoardPieces.Player.death_by_spotlight);
                }
            }
            #endregion

            #region State Machine

            switch (current_state)
            {
                case BOSS_STATE2.HIT:
                    // The trail point is computed before the lerp value grows, so the first frame
                    // of a hit starts exactly at the tower.
                    cur_bomb_pos = Vector2.Lerp(tower_pos, world_position, hit_boom_lerp_value);
                    // Halving the elapsed seconds makes the trail take two seconds from tower to
                    // boss.
                    hit_boom_lerp_value += (float)game_time.ElapsedGameTime.TotalSeconds / 2;//And this is how fast the lerp should go

                    hit_boom_timer += (float)game_time.ElapsedGameTime.TotalSeconds;
                    // Subtracting rather than zeroing keeps the 0.25-second rhythm when a frame
                    // overshoots.
                    if (hit_boom_timer >= hit_boom_timer_max)
                    {
                        hit_boom_timer -= hit_boom_timer_max;
                        dungeon.particle_engine.addExplosionParticle(cur_bomb_pos, 45);
                    }
                    if (hit_boom_lerp_value >= 1f)
                    {
                        // The return to patterns assigns current_state directly, so changeState's
                        // HIT exit step does not run here.
                        if (boss_health > 0)
                        {
                            current_state = BOSS_STATE2.COVER_PATTERN;
                        }
                        else
                        {
                            this.changeState(current_state, BOSS_STATE2.DYING);
                        }
                    }
                    break;


                #region Hit 4 & Hit 3 - Patterncs
                case BOSS_STATE2.COVER_PATTERN:
                case BOSS_STATE2.DIRECT_PATTERN:
                    // A single pattern call adds at most two shots, so with this limit of 40 the
                    // active count stays at or below 42 of the 60 slots.
                    if (this.total_blast <= 40)
                    {
                        switch (boss_health)
                        {
                            case 4:
                                this.createHit4(game_time);
                                break;
                            case 3:
                                this.createHit3(game_time);
                                break;
                            case 2:
                                this.createHit2(game_time);
                                break;
                            case 1:
                                this.createHit1(game_time);
                                break;
                        }
                    }
                    break;
                #endregion

                case BOSS_STATE2.DORMANT:
                    this.light_brightness_value = light_brightness[(int)this.current_state];
                    // The wake-up trigger is the player standing on tile (67, 53).
                    if (dungeon.player.position_current == new Point(67, 53))
                    {
                        this.dormant_timer += game_time.ElapsedGameTime.TotalSeconds;
                        if (dormant_timer > dormant_timer_max)
                        {
                            this.changeState(current_state, BOSS_STATE2.OPENING);
                            Game1.music_player.stopMusic();
                            this.img_claw_opening[opening_index].sprite.startSprite(0);
                            // Stores the trigger tile as the player's reload point before locking
                            // the room.
                            dungeon.player.reload_position = dungeon.player.position_current;
                            this.room.lockRoom();
                        }
                    }
                    break;

                case BOSS_STATE2.OPENING:
                    // Blends from light_brightness_current toward light_brightness_past as
                    // opening_timer goes from 0 to opening_timer_max. The timer wraps every two
                    // seconds, so the blend restarts for each claw frame.
                    this.light_brightness_value = (byte)MathHelper.Clamp(MathHelper.Lerp(this.light_brightness_current, this.light_brightness_past, (float)(this.opening_timer / opening_timer_max)), 0, 255);
                    this.opening_timer += game_time.ElapsedGameTime.TotalSeconds;
                    // Every two seconds the next claw frame starts with an unlock sound. After the
                    // fourth frame the index is clamped back to 3 and the boss roars, eight
                    // seconds after opening began.
                    if (this.opening_timer >= opening_timer_max)
                    {
                        opening_index++;
                        this.opening_timer -= opening_timer_max;
                        if (opening_index >= this.img_claw_opening.Length)
                        {
                            this.opening_index = img_claw_opening.Length - 1;

                            this.changeState(current_state, BOSS_STATE2.RAWR);
                        }
                        else
                        {
                            Game1.music_player.playSound("RoomUnlock");
                            this.img_claw_opening[opening_index].sprite.startSprite(0);
                        }
                    }
                    break;

                case BOSS_STATE2.RAWR:
                    if (!changed_music)
                    {
                        // The song changes once the scream cue is absent or stopped, or after 3.5
                        // seconds at the latest.
                        if (scream == null || scream.IsStopped || rawr_timer > 3.5)
                        {
                            Game1.music_player.changeSong("Boss", 0);
                            changed_music = true;
                        }
                    }
                    rawr_timer += game_time.ElapsedGameTime.TotalSeconds;
                    // Leaving RAWR through changeState resets rawr_timer to 0.
                    if (rawr_timer >= rawr_timer_max)
                    {
                        this.changeState(current_state, BOSS_STATE2.COVER_PATTERN);
                    }
                    break;

                case BOSS_STATE2.DYING:
                    dying_timer += (float)game_time.ElapsedGameTime.TotalSeconds;
                    dying_boom_timer += (float)game_time.ElapsedGameTime.TotalSeconds;

                    // Shrinks the spotlight by one scale unit per second, so it is gone within a
                    // second of dying.
                    this.img_spotlight.sprite.Scale = MathHelper.Clamp(this.img_spotlight.sprite.Scale - (float)game_time.ElapsedGameTime.TotalSeconds, 0, 1f);

                    // Explosions at the boss every quarter second during the first eight seconds.
                    if ((dying_boom_timer > dying_boom_timer_max) && (dying_timer < dying_timer_max))
                    {
                        dying_boom_timer -= dying_boom_timer_max;
                        dungeon.particle_engine.addExplosionParticle(world_position, 120);
                    }

                    this.dust_timer += (float)game_time.ElapsedGameTime.TotalSeconds;
                    // The dust threshold falls from 0.25 seconds when dying starts to 0.125 at
                    // eight seconds; at dying_timer 4, for example, it is 0.125 + 0.5 * 0.125 =
                    // 0.1875.
                    if (this.dust_timer > dust_max_timer + (((dying_timer_max - this.dying_timer) / dying_timer_max) * dust_max_timer))
                    {
                        this.dust_timer -= dust_max_timer;
                        // Dust flies from the boss at a random whole-degree angle of 0 to 359 and
                        // a speed of 90 to 149.
                        dungeon.particle_engine.addDustParticle(this.world_position, LORVOZAMathHelper.directionByAngle((float)this.random.Next(0, 360), true) * (float)this.random.Next(90, 150), true);
                    }
                    if (dying_timer > 8.0f)
                    {
                        this.changeState(current_state, BOSS_STATE2.DEAD);
                    }
                    break;

                default:
                    break;
            }
            updateGasBalls(game_time);

            // Advances every active blast each frame, whatever the state.
            updatePart((float)game_time.ElapsedGameTime.TotalSeconds);
            #endregion
        }


        private void updateGasBalls(GameTime game_time)
        {
        }

        #region Hit 4 Pattern
        /// <summary>
        /// Runs two phases of 31 shots each. The first alternates direct and angled shots at the
        /// player, the second fires a scattered cross pattern, and a pause of TIME_BETWEEN_PATTERNS
        /// scaled seconds comes between them.
        /// </summary>
        private void createHit4(GameTime game_time)
        {
            switch (this.stage1)
            {
                case STAGE1.C_D: //Direct Shots
                    // Elapsed time is scaled by difficultyValue * 2 + 0.5. At a difficultyValue of
                    // 0.25 the factor is 1.0 and a shot goes out every 0.2 seconds; at 1.0 it is
                    // 2.5 and one goes out every 0.08 seconds. The other patterns use the same
                    // scaling.
                    this.h4_timer += game_time.ElapsedGameTime.TotalSeconds * (dungeon.player.difficultyValue * 2.0f + 0.5f);
                    if (this.h4_timer >= h4_timer_max)
                    {
                        this.h4_repeat++;
                        this.h4_timer -= h4_timer_max;
                        gasBlastData data;

                        if (this.h4_direct)
                        {
                            Vector2 direction = (dungeon.player.position_current_vect - world_position);
                            direction.Normalize();
                            double angle = Math.Atan2(direction.Y, direction.X);
                            data = new gasBlastData(
                            new blastPattern(0F, 0F, 0F, 5f), 300, 3, MathHelper.ToDegrees((float)angle));
                        }
                        else
                        {
                            Vector2 direction2 = (dungeon.player.position_current_vect - world_position);
                            direction2.Normalize();
                            double angle2 = Math.Atan2(direction2.Y, direction2.X);
                            // Next(25, 46) gives 25 to 45 and Next(-1, 2) gives -1, 0 or 1, so the
                            // offset is 25 to 45 degrees to either side, or 0 about a third of the
                            // time.
                            this.h4_random_angle = random.Next(25, 46) * random.Next(-1, 2);
                            // The second pattern value is -15 times the sign of the offset, so it
                            // is 0 when the offset is 0.
                            data = new gasBlastData(
                                new blastPattern(0F, (-15 * Math.Sign(this.h4_random_angle)), 0F, 8),
                                180 + random.Next(0, 60), 3, MathHelper.ToDegrees((float)angle2) + this.h4_random_angle);
                        }
                        this.h4_direct = !this.h4_direct;
                        this.addPart(data);

                        // h4_repeat is counted before this test, so the phase ends after its 31st
                        // shot. Lowering the timer by TIME_BETWEEN_PATTERNS makes the next phase
                        // wait that long in scaled time.
                        if (this.h4_repeat > h4_repeat_max)
                        {
                            this.h4_repeat = 0;
                            this.h4_timer -= TIME_BETWEEN_PATTERNS;
                            this.stage1 = STAGE1.COVER1;
                        }
                    }
                    break;

                case STAGE1.COVER1: //Cross Pattern
                    this.h4_timer += game_time.ElapsedGameTime.TotalSeconds * (dungeon.player.difficultyValue * 2.0f + 0.5f);
                    // h4_timer is not reduced after a shot here, so once it passes h4_timer_max a
                    // shot goes out on every update until the 31 shots are done.
                    if (this.h4_timer > h4_timer_max)
                    {
                        // h4_random_angle leaves C_D at -45 or more, so adding 90 to 269 makes it
                        // positive, and the remainder keeps each new angle within 0 to 359, at
                        // least 90 degrees on from the last.
                        this.h4_random_angle += random.Next(90, 270);
                        this.h4_random_angle %= 360;
                        gasBlastData data2 = new gasBlastData(new blastPattern(0, (float)random.Next(-5, 5), (float)random.Next(-5, 5), 10), 180, 0, h4_random_angle);
                        this.addPart(data2);
                        this.h4_repeat++;
                        if (this.h4_repeat > h4_repeat_max)
                        {
                            this.h4_repeat = 0;
                            this.h4_timer -= TIME_BETWEEN_PATTERNS;
                            this.stage1 = STAGE1.C_D;
                        }
                    }
                    break;
            }
        }
        #endregion

        #region Hit 3 Pattern
        /// <summary>
        /// Alternates four fans of ten shots with four sweeping passes of ten, each sweep shot
        /// aimed afresh at the player.
        /// </summary>
        private void createHit3(GameTime game_time)
        {
            switch (this.stage2)
            {
                case STAGE1.C_D: //Direct Shots

                    h3_timer += game_time.ElapsedGameTime.TotalSeconds * (dungeon.player.difficultyValue * 2.0f + 0.5f);
                    // The timer is reset only after the whole fan, so once it reaches h3_timer_max
                    // the ten shots leave on ten consecutive updates, sweeping from -56 to +70
                    // degrees around the aim captured at the first shot.
                    if (h3_timer >= h3_timer_max)
                    {

                        if (this.h3_cur_fan == 0)
                        {
                            Vector2 direction2 = (dungeon.player.position_current_vect - world_position);
                            direction2.Normalize();
                            this.h3_cur_player_dir = (float)MathHelper.ToDegrees((float)Math.Atan2(direction2.Y, direction2.X));
                        }
                        this.addPart(new gasBlastData(new blastPattern(10), 240, 0, h3_cur_player_dir + h3_fan[this.h3_cur_fan]));
                        this.h3_cur_fan++;
                        if (this.h3_cur_fan >= h3_fan.Length)
                        {
                            this.h3_cur_fan = 0;
                            this.h3_timer = 0;
                            this.h3_repeat_cd++;
                            if (this.h3_repeat_cd >= h3_repeat_cd_times)
                            {
                                this.h3_repeat_cd = 0;
                                this.stage2 = STAGE1.COVER1;
                                // h3_timer was just zeroed, so this leaves it at -4, a four-second
                                // scaled pause.
                                this.h3_timer -= TIME_BETWEEN_PATTERNS;
                            }
                        }
                    }
                    break;

                case STAGE1.COVER1: //Follow 1
                    h3_timer += game_time.ElapsedGameTime.TotalSeconds * (dungeon.player.difficultyValue * 2.0f + 0.5f);
                    // Here the timer is reduced after each shot, and the aim is refreshed before
                    // every shot.
                    if (this.h3_timer >= h3_timer_max_cover)
                    {
                        this.h3_timer -= h3_timer_max_cover;
                        Vector2 direction2 = (dungeon.player.position_current_vect - world_position);
                        direction2.Normalize();
                        this.h3_cur_player_dir = (float)MathHelper.ToDegrees((float)Math.Atan2(direction2.Y, direction2.X));
                        // Clockwise passes walk h3_fan upward, and the others walk it down from
                        // the last entry, with the pattern values mirrored in sign.
                        if (this.h3_clock_wise)
                        {
                            this.addPart(new gasBlastData(new blastPattern(0, 10, 5, 10), 240, 0, h3_cur_player_dir + h3_fan[this.h3_cur_fan]));
                        }
                        else
                        {
                            this.addPart(new gasBlastData(new blastPattern(0, -10, -5, 10), 240, 0, h3_cur_player_dir + h3_fan[this.h3_fan.Length - 1 - this.h3_cur_fan]));
                        }
                        this.h3_cur_fan++;
                        if (this.h3_cur_fan >= h3_fan.Length)
                        {
                            // Flips direction after each ten-shot pass.
                            this.h3_clock_wise = !this.h3_clock_wise;
                            this.h3_cur_fan = 0;
                            this.h3_timer = 0;
                            this.h3_cover_shots++;
                            if (this.h3_cover_shots >= h3_cover_max_shots)
                            {
                                this.h3_cover_shots = 0;
                                this.stage2 = STAGE1.C_D;
                                this.h3_timer -= TIME_BETWEEN_PATTERNS;
                            }
                        }
                    }
                    break;
            }
        }
        #endregion

        #region Hit 2 Pattern
        private void createHit2(GameTime game_time)
        {
            switch (this.stage3)
            {
                case STAGE1.C_D: //Direct

                    h2_timer += game_time.ElapsedGameTime.TotalSeconds * (dungeon.player.difficultyValue * 2.0f + 0.5f);
                    // As in Hit3, the timer is cleared only after ten shots, so each round goes
                    // out on consecutive updates once more than three scaled seconds have passed.
                    if (this.h2_timer > h2_stationary_timer_max)
                    {
                        // Aim is captured once per round in h3_cur_player_dir, which Hit3 and Hit1
                        // also use.
                        if (this.h2_cur_stationary == 0)
                        {
                            Vector2 direction2 = (dungeon.player.position_current_vect - world_position);
                            direction2.Normalize();
                            this.h3_cur_player_dir = (float)MathHelper.ToDegrees((float)Math.Atan2(direction2.Y, direction2.X));
                        }

                        // i is -1, 0 or 1 and sets the sign of the last pattern's values (60i,
                        // 15i), so a shot may bend either way or go straight.
                        int i = random.Next(-1, 2);
                        // The first pattern's last value is a random 0.5 to 2.0. h2_cur_stationary
                        // runs from 0 to 9 and indexes h3_fan, so h2_total_stationary must not
                        // exceed h3_fan.Length.
                        this.addPart(new gasBlastData(new blastPattern(0, 0, 0, 0.5f + (float)random.NextDouble() * 1.5f), new blastPattern(-240, 0, 0, 0.5f), new blastPattern(0, 60 * i, 15 * i, 10), 300, 0, h3_cur_player_dir + h3_fan[(int)this.h2_cur_stationary]));
                        this.h2_cur_stationary++;
                        if (this.h2_cur_stationary >= h2_total_stationary)
                        {
                            this.h2_cur_stationary = 0;
                            this.h2_timer = 0;
                            this.h2_repeat_cur++;
                            if (h2_repeat_cur >= h2_repeat_stat)
                            {
                                this.stage3 = STAGE1.COVER1;
                                this.h2_repeat_cur = 0;
                                this.h2_timer -= TIME_BETWEEN_PATTERNS;
                            }
                        }
                    }
                    break;

                case STAGE1.COVER1: //Center barrage
                    h2_timer += game_time.ElapsedGameTime.TotalSeconds * (dungeon.player.difficultyValue * 2.0f + 0.5f);
                    if (this.h2_timer > h2_protect_timer_max)
                    {
                        // Shots alternate between fixed angles of 220 and 140 degrees rather than
                        // aiming at the player. The second value grows with the shot count, from
                        // 45 up to 74 in size by the 30th shot.
                        if (this.h2_direction)
                        {
                            this.addPart(new gasBlastData(new blastPattern(0, 0, 0, 2), new blastPattern(0, -45 - this.h2_repeat_cur, 0, 10), 180, 0, 220));
                        }
                        else
                        {
                            this.addPart(new gasBlastData(new blastPattern(0, 0, 0, 2), new blastPattern(0, 45 + this.h2_repeat_cur, 0, 10), 180, 0, 140));
                        }
                        this.h2_timer -= h2_protect_timer_max;
                        this.h2_repeat_cur++;
                        this.h2_direction = !h2_direction;
                        if (this.h2_repeat_cur >= h2_repeat_protect)
                        {
                            this.stage3 = STAGE1.C_D;
                            // Assigns rather than subtracts, so the next phase always starts from
                            // -4.
                            this.h2_timer = -TIME_BETWEEN_PATTERNS;
                            this.h2_repeat_cur = 0;
                        }
                    }
                    break;
            }
        }
        #endregion

        #region Hit 1 Pattern
        /// <summary>
        /// Two pincer phases of 30 shots alternate, while a separate stream of side shots runs on
        /// its own timer throughout.
        /// </summary>
        private void createHit1(GameTime game_time)
        {
            switch (this.stage4)
            {
                case STAGE1.C_D: // Former Pincer Plus

                    h1_timer += game_time.ElapsedGameTime.TotalSeconds * (dungeon.player.difficultyValue * 2.0f + 0.5f);
                    if (this.h1_timer > h1_timer_pincer)
                    {
                        if (this.h1_pincer_cur == 0)
                        {
                            Vector2 direction3 = (dungeon.player.position_current_vect - world_position);
                            direction3.Normalize();
                            // The aim comes from h3_cur_player_dir, which the side-shot code below
                            // refreshes whenever it fires.
                            this.h1_player_pos = this.h3_cur_player_dir;
                        }
                        // The offset is 90 - 3.5 * h1_pincer_cur on one side and its negative on
                        // the other, alternating by shot: 90 at shot 0, 55 at shot 10 and -11.5 at
                        // shot 29, so the two streams cross the aim line.
                        if (this.h1_pincer_direction)
                        {
                            this.addPart(new gasBlastData(new blastPattern(0, 0, 0, 2), new blastPattern(20, (-1 + (-1)) * this.h1_pincer_cur, 0, 8), 200, 0, h1_player_pos + 90 - 3.5f * this.h1_pincer_cur));
                        }
                        else
                        {

                            this.addPart(new gasBlastData(new blastPattern(0, 0, 0, 2), new blastPattern(0, (1 + 1) * this.h1_pincer_cur, 0, 8), 200, 0, h1_player_pos - 90 + 3.5f * this.h1_pincer_cur));

                        }

                        this.h1_timer -= h1_timer_pincer;
                        this.h1_pincer_cur++;
                        this.h1_pincer_direction = !this.h1_pincer_direction;
                        if (this.h1_pincer_cur >= h1_total_pincer_count)
                        {
                            this.stage4 = STAGE1.COVER1;
                            // Only a one-second scaled pause (4 * 0.25) before the follow-up
                            // pincer.
                            this.h1_timer = -TIME_BETWEEN_PATTERNS * 0.25f;
                            this.h1_pincer_cur = 0;
                        }

                    }
                    break;
                case STAGE1.COVER1: //Follow Up Pincer

                    h1_timer += game_time.ElapsedGameTime.TotalSeconds * (dungeon.player.difficultyValue * 2.0f + 0.5f);
                    if (this.h1_timer > h1_timer_pincer)
                    {
                        if (this.h1_pincer_cur == 0)
                        {
                            Vector2 direction3 = (dungeon.player.position_current_vect - world_position);
                            direction3.Normalize();
                            this.h1_player_pos = this.h3_cur_player_dir;
                        }
                        if (this.h1_pincer_direction)
                        {
                            // Same angles as the first pincer, with the pattern values' signs
                            // swapped and an extra ±10.
                            this.addPart(new gasBlastData(new blastPattern(0, 0, 0, 2), new blastPattern(20, 2 * this.h1_pincer_cur, -10, 8), 200, 0, h1_player_pos + 90 - 3.5f * this.h1_pincer_cur));
                        }
                        else
                        {

                            this.addPart(new gasBlastData(new blastPattern(0, 0, 0, 2), new blastPattern(0, -2 * this.h1_pincer_cur, 10, 8), 200, 0, h1_player_pos - 90 + 3.5f * this.h1_pincer_cur));

                        }

                        this.h1_timer -= h1_timer_pincer;
                        this.h1_pincer_cur++;
                        this.h1_pincer_direction = !this.h1_pincer_direction;
                        if (this.h1_pincer_cur >= h1_total_pincer_count)
                        {
                            this.stage4 = STAGE1.C_D;
                            // A full four-second scaled pause before the first pincer repeats.
                            this.h1_timer = -TIME_BETWEEN_PATTERNS * 1.0f;
                            this.h1_pincer_cur = 0;
                        }

                    }
                    break;
            }

            // This side-shot stream runs on every call, whatever the pincer phase.
            h1_2_timer += game_time.ElapsedGameTime.TotalSeconds * (dungeon.player.difficultyValue * 2.0f + 0.5f);

            if (this.h1_2_timer > h1_timer_x)
            {
                Vector2 direction3 = (dungeon.player.position_current_vect - world_position);
                direction3.Normalize();
                this.h3_cur_player_dir = (float)MathHelper.ToDegrees((float)Math.Atan2(direction3.Y, direction3.X));
                // The side is picked by h1_pincer_direction, the flag the pincer shots toggle. 170
                // - 90 and 10 - 90 place the shots 80 degrees to either side of the player
                // direction, with a random ±20 on the second pattern's second value.
                if (this.h1_pincer_direction)
                {
                    this.addPart(new gasBlastData(new blastPattern(0, 0, 0, 0.5f),
                        new blastPattern(-360, -210 + random.Next(-20, 21), 0, 0.5f),
                        new blastPattern(120, 0, 0, 5), 180, 0, 170 + h3_cur_player_dir - 90));
                }
                else
                {
                    this.addPart(new gasBlastData(new blastPattern(0, 0, 0, 0.5f),
                        new blastPattern(-360, 210 + random.Next(-20, 21), 0, 0.5f),
                        new blastPattern(120, 0, 0, 5), 180, 0, 10 + h3_cur_player_dir - 90));
                }
                this.h1_2_timer -= h1_timer_x;
                this.h1_x_cur++;
                this.h1_pincer_direction2 = !this.h1_pincer_direction2;
                if (this.h1_x_cur >= h1_total_x_count)
                {
                    // After 30 side shots, the stream pauses for two scaled seconds.
                    this.h1_2_timer = -TIME_BETWEEN_PATTERNS * 0.5f;
                    this.h1_x_cur = 0;
                }
            }
        }
        #endregion
        /// <summary>
        /// Searches the pool for a free slot from newest_blast to the end, then wraps to the start,
        /// so slots are reused round-robin. If all 60 are active, the shot is dropped. The new
        /// blast starts at the boss's tile with its emitter.
        /// </summary>
        private void addPart(gasBlastData data)
        {
            for (int i = newest_blast; i < blast.Length; i++)
            {
                if (!blast[i].active)
                {
                    this.newest_blast = (i + 1) % blast.Length;
                    blast[i].reset(position_current, data,emitter);
                    blast[i].active = true;
                    this.total_blast++;
                    return;
                }
            }

            for (int i = 0; i < newest_blast; i++)
            {
                if (!blast[i].active)
                {
                    // With newest_blast at 0 this loop does nothing, since the first loop already
                    // covered the whole pool.
                    this.newest_blast = (i + 1) % blast.Length;
                    blast[i].reset(position_current, data, emitter);
                    blast[i].active = true;
                    this.total_blast++;
                    return;
                }
            }
        }
        /// <summary>
        /// A blast's update returns true when it has finished; that slot is then freed and
        /// total_blast decremented, which lets update request new shots again.
        /// </summary>
        private void updatePart(float time)
        {
            for (int i = 0; i < blast.Length; i++)
            {
                if (blast[i].active)
                {
                    blast[i].active = !blast[i].update(time);

                    if (!blast[i].active)
                    {
                        this.total_blast--;
                    }
                }
            }
        }
        #endregion

        #region State Changer and Random Extra Things - Also Includes Boss's Glorious Death
        /// <summary>
        /// Records both states, loads their brightness from light_brightness, then runs the exit
        /// step for the old state and the entry step for the new one. prev_state need not be the
        /// real current state; the constructor passes DORMANT twice, and damageTower passes
        /// CurrentState.
        /// </summary>
        public void changeState(BOSS_STATE2 prev_state, BOSS_STATE2 cur_state)
        {
            this.last_state = prev_state;
            this.current_state = cur_state;
            this.light_brightness_past = light_brightness[(int)this.last_state];
            this.light_brightness_current = light_brightness[(int)this.current_state];

            switch (this.last_state)
            {
                case BOSS_STATE2.DORMANT:
                    break;
                case BOSS_STATE2.OPENING:
                    this.opening_timer = 0;
                    break;
                case BOSS_STATE2.RAWR:
                    this.rawr_timer = 0;
                    break;
                // Within this class, this fires only when damageTower runs while the boss is
                // already in HIT and leaves health at 1; the normal return from HIT in update
                // bypasses it.
                case BOSS_STATE2.HIT:
                    if (boss_health == 1)
                    {
                        this.event_handler_ref.chainActivate(frozen_time, position_current, new Color(0, 37, 0), this.room);
                    }
                    break;
                case BOSS_STATE2.COVER_PATTERN:
                    break;
                case BOSS_STATE2.DIRECT_PATTERN:
                    break;
                case BOSS_STATE2.DYING:
                    break;
                case BOSS_STATE2.DEAD:
                    break;
            }

            switch (current_state)
            {
                case BOSS_STATE2.DORMANT:
                    break;
                case BOSS_STATE2.OPENING:
                    break;
                case BOSS_STATE2.RAWR:
                    // The cue is kept so RAWR can wait for it to stop before changing the song.
                    scream = Game1.music_player.getSound("Scream");
                    scream.Play();
                    break;
                case BOSS_STATE2.HIT:
                    // Restarts the trail. hit_boom_timer is not reset, so explosion timing carries
                    // over from the previous hit.
                    hit_boom_lerp_value = 0;
                    if (this.boss_health == 3)
                    {
                        dungeon.event_handler.chainActivate(frozen_time, position_current, new Color(0, 34, 0), this.room);
                    }
                    // Each hit pushes the next pattern's timer back four seconds and starts the
                    // trail at the tower for that health: 3 uses crystal_spots[0], 2 uses [1], 1
                    // uses [2] and 0 uses [3].
                    switch (this.boss_health)
                    {
                        case 3:
                            this.h3_timer -= 4;
                            this.tower_pos = Camera.WorldPosition(Point.Zero, crystal_spots[0], Point.Zero, 0f);
                            break;
                        case 2:
                            this.h2_timer -= 4;
                            this.tower_pos = Camera.WorldPosition(Point.Zero, crystal_spots[1], Point.Zero, 0f);
                            break;
                        case 1:
                            this.h1_timer -= 4;
                            this.tower_pos = Camera.WorldPosition(Point.Zero, crystal_spots[2], Point.Zero, 0f);
                            break;
                        case 0:
                            this.tower_pos = Camera.WorldPosition(Point.Zero, crystal_spots[3], Point.Zero, 0f);
                            break;
                    }
                    break;
                case BOSS_STATE2.DIRECT_PATTERN:
                    break;
                case BOSS_STATE2.COVER_PATTERN:
                    break;
                case BOSS_STATE2.DYING:
                    Game1.music_player.playSound("Scream2");
                    dungeon.event_handler.chainActivate(frozen_time, position_current, new Color(100, 0, 0), this.room);
                    // Entering DYING clears every shot and the active count.
                    for (int ij = 0; ij < this.blast.Length; ij++)
                    {
                        this.blast[ij].active = false;
                    }
                    this.total_blast = 0;
                    break;
                case BOSS_STATE2.DEAD:
                    break;
            }
            this.temp_bool = false;
        }

        /// <summary>
        /// Health drops before the state change, so changeState's HIT entry sees the new value. The
        /// first hit takes health from 4 to 3 and starts the trail at crystal_spots[0].
        /// </summary>
        public void damageTower()
        {
            boss_health--;
            changeState(CurrentState, BOSS_STATE2.HIT);
        }
        #endregion

        #region Draw + Draw Dying
        /// <summary>
        /// Adds the torch every frame with its blue channel set to light_brightness_current. Then
        /// it adds the spinning spotlight unless the boss is dying or dead, one boss sprite chosen
        /// by state, and finally the active blasts.
        /// </summary>
        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            this.torch.sprite.color.B = light_brightness_current;
            this.torch.draw_position = Camera.worldToScreenPosition(world_position);
            dungeon.layer_torch.Add(this.torch);

            if ((current_state != BOSS_STATE2.DYING) && (current_state != BOSS_STATE2.DEAD))
            {
                // Rotation grows by 180 per second of draw time, so the spin follows draw calls
                // rather than update.
                this.img_spotlight.sprite.rotation += 180f * (float)game_time.ElapsedGameTime.TotalSeconds;
                this.img_spotlight.draw_position = Camera.worldToScreenPosition(this.spotlight_pos);
                layer.Add(this.img_spotlight);
            }

            switch (current_state)
            {
                case BOSS_STATE2.COVER_PATTERN:
                case BOSS_STATE2.DIRECT_PATTERN:

                    // Pattern states show the last closing frame without animating it.
                    this.img_claw_closing[this.closing_index].draw_position = Camera.worldToScreenPosition(world_position);
                    layer.Add(this.img_claw_closing[this.closing_index]);
                    break;
                case BOSS_STATE2.OPENING:
                    // The opening frame's animation is advanced here in draw, not in update.
                    this.img_claw_opening[this.opening_index].sprite.update(game_time);
                    this.img_claw_opening[this.opening_index].draw_position = Camera.worldToScreenPosition(world_position);
                    layer.Add(this.img_claw_opening[opening_index]);
                    break;
                case BOSS_STATE2.RAWR:
                    this.img_base_open.draw_position = Camera.worldToScreenPosition(world_position);
                    layer.Add(this.img_base_open);
                    break;
                case BOSS_STATE2.DEAD:
                    this.img_dth.draw_position = Camera.worldToScreenPosition(world_position);
                    // The dead sprite goes to the debris layer instead of the layer passed in.
                    dungeon.layer_fe_debrie.Add(this.img_dth);
                    break;
                case BOSS_STATE2.HIT:
                    this.img_base_open.draw_position = Camera.worldToScreenPosition(world_position);
                    layer.Add(this.img_base_open);
                    break;
                case BOSS_STATE2.DYING:
                    this.img_base_open.draw_position = Camera.worldToScreenPosition(world_position);
                    layer.Add(this.img_base_open);
                    break;
                case BOSS_STATE2.DORMANT:
                    this.img_base_closed.draw_position = Camera.worldToScreenPosition(world_position);
                    layer.Add(this.img_base_closed);
                    break;
            }

            drawSpots(layer);
        }

        private void drawSpots(List<DrawData> layer)
        {
            for (int i = 0; i < blast.Length; i++)
            {
                if (blast[i].active)
                {
                    blast[i].draw(layer);
                }
            }

        }

        /// <summary>
        /// A dying frame is drawn exactly like a normal one.
        /// </summary>
        public override void drawDying(List<DrawData> layer, GameTime game_time)
        {
            this.draw(layer, game_time);
        }
        #endregion
    }
}
