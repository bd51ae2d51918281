/*
 * Runs a boss as a state machine over BOSS_STATE_BLUE. Each frame, update counts boss_timer down
 * and, per state, sets fire_levels, fireball_spin_speed and harm_player; these drive eight
 * orbiting fireballs, their particles, the spin sound and the player kill checks. changeState
 * reloads boss_timer from max_timers and swaps the sprite, and most timed states end by calling it
 * again. Entering the room or reactivating puts the boss in DORMANT, or in DEAD once the checked
 * event is completed; activateBoss gathers the room's switches and starts ACTIVATE, which ramps
 * into ATTACKING. Hits only count in VUANLERABLE: the first two send it ANGRY and back to
 * ATTACKING, and the third starts DYING, which ends in DEAD.
 */
using System;
using System.Collections.Generic;
using DralaTra.BoardPieces;
using DralaTra.Pickups;
using Microsoft.Xna.Framework;
using DorlaLin;
using Microsoft.Xna.Framework.Audio;

namespace DralaTra.BoardPieces
{
    /// <summary>
    /// Constructs a monster with unique 
    /// attributes.
    /// </summary>
    public class BossBlueFlame : BoardPiece
    {
        #region PROPERTIES

        /// <summary>
        /// The enum values double as indexes into max_timers, so reordering them changes each
        /// state's duration.
        /// </summary>
        public enum BOSS_STATE_BLUE { DORMANT, ATTACKING, VUANLERABLE, ANGRY, DEACTIVATE, ACTIVATE, DYING, DEAD };
        private const string cue_openning = "MBGrowl";
        private const string cue_hit1 = "MBHit1";
        private const string cue_hit2 = "MBHit2";
        private const string cue_death = "MBDeath2";
        private const string cue_flame_spin = "MBFlameSpin";
        private const string cue_flame_burst = "MBFlameBurst";
        private const string cue_var_spin = "SpinVelocity";

        //holding variables
        private Vector2 start_position;
        private BOSS_STATE_BLUE state;
        /// <summary>
        /// Duration in seconds of each state, indexed by (int)state and loaded into boss_timer by
        /// changeState: VUANLERABLE 15, ANGRY 3, DEACTIVATE 3.5, ACTIVATE 2, DYING 2.5. A zero
        /// entry goes with a state that has no timed exit in update.
        /// </summary>
        private double[] max_timers = new double[9];
        /// <summary>
        /// Switch pickups gathered by activateBoss; ACTIVATE and ANGRY set them all back up.
        /// </summary>
        private List<ItemDoorSwitch> switches;
        private int hits;
        /// <summary>
        /// Counts down in seconds and may go negative, which DYING relies on to keep running past
        /// zero.
        /// </summary>
        private double boss_timer;
        private Vector2 deactive_location;
        /// <summary>
        /// Share of DEACTIVATE still left, 1 at entry falling to 0.
        /// </summary>
        private float lerp_value;
        /// <summary>
        /// Recomputed from scratch every update. It sets flame intensity for particles and fireball
        /// scale, and a negative value suppresses both.
        /// </summary>
        private float fire_levels;
        /// <summary>
        /// Orbit speed factor for the fireballs, also recomputed every update.
        /// </summary>
        private float fireball_spin_speed;
        private bool harm_player;
        /// <summary>
        /// Heading in degrees, kept in [0, 360) by moveBoss, using the same convention as the
        /// boss_dir it derives from Atan2.
        /// </summary>
        private float boss_rotation;
        private Vector2[] fireball_positions;
        private float[] fireball_angles;
        private float[] fireball_particle_timer_top;
        private float[] fireball_particle_timer_bot;
        /// <summary>
        /// Per-fireball radial offset that pulses in and out.
        /// </summary>
        private fireballData[] fireball_distance_variable;
        private DrawData[] fireballs;
        private DrawData moving_boss;
        private DrawData still_boss;
        private Random random;
        private float boss_jet;
        private double dying_boom_timer;
        /// <summary>
        /// Seconds since the boss last sampled the player; it steers at player_position, which is
        /// refreshed only every 4 seconds.
        /// </summary>
        private double timer_find_player;
        private double playsound_timer;
        private Vector2 player_position;
        /// <summary>
        /// Spin cues started by updateSounds; this class disposes them once they stop, or in
        /// stopSound.
        /// </summary>
        private List<Cue> flame_sounds;

        public bool bossDead()
        {
            return state == BOSS_STATE_BLUE.DEAD;
        }

        public bool bossAttacking()
        {
            return state == BOSS_STATE_BLUE.ATTACKING;
        }

        public int Hits { get { return hits; } }

        #endregion

        /// <summary>
        /// Sets up eight fireballs 45 degrees apart and sets DORMANT directly, without changeState,
        /// so boss_timer starts at 0.
        /// </summary>
        public BossBlueFlame(Dungeon dungeon, Point point, int id, int floor) :
            base(true, false, 1, false, point, dungeon, id, floor, 150)
        {

            state = BOSS_STATE_BLUE.DORMANT;
            board_piece_type = 27;
            random = new Random();

            fireball_positions = new Vector2[8];
            fireball_particle_timer_top = new float[8];
            fireball_particle_timer_bot = new float[8];
            fireball_distance_variable = new fireballData[8];
            // Alternating going_in flags make neighbouring fireballs pulse in opposite directions.
            bool going_up = false;
            for (int i = 0; i < fireball_distance_variable.Length; i++)
            {
                fireball_distance_variable[i] = new fireballData();
                fireball_distance_variable[i].going_in = going_up;
                going_up = !going_up;
            }
            fireball_angles = new float[] { 0, 45, 90, 135, 180, 225, 270, 315 };

            switches = new List<ItemDoorSwitch>(4);
            start_position = Camera.WorldPosition(Point.Zero, point, Point.Zero, 0);
            max_timers[0] = 0;
            max_timers[1] = 0;
            max_timers[2] = 15;
            max_timers[3] = 3;
            max_timers[4] = 3.5;
            max_timers[5] = 2;
            max_timers[6] = 2.5;
            max_timers[7] = 0;

            //set up graphics
            draw_data = new DrawData();
            // Tiles are 60 world units apart, matching the grid lookup in moveBoss.
            world_position = new Vector2(point.X * 60, point.Y * 60);
            fireballs = new DrawData[8];

            moving_boss = new DrawData();
            moving_boss.sprite = SpriteHolder.boss_blue_flame_moving;

            still_boss = new DrawData();
            still_boss.sprite = SpriteHolder.boss_blue_flame_still;

            draw_data = still_boss;

            for (int u = 0; u < fireballs.Length; u++)
            {
                fireballs[u] = new DrawData();
            }

            flame_sounds = new List<Cue>(4);
            emitter = new AudioEmitter();

        }

        /// <summary>
        /// Stops and disposes each playing cue and disposes each stopped one. Decrementing i after
        /// RemoveAt keeps the loop from skipping the entry that slides into the removed slot. A cue
        /// in none of the three checked states stays in the list.
        /// </summary>
        public override void stopSound(bool gameover)
        {
            for (int i = 0; i < flame_sounds.Count; i++)
            {
                if (flame_sounds[i].IsDisposed)
                {
                    flame_sounds.RemoveAt(i);
                    i--;
                }
                else if (flame_sounds[i].IsPlaying)
                {
                    flame_sounds[i].Stop(AudioStopOptions.AsAuthored);
                    flame_sounds[i].Dispose();
                    flame_sounds.RemoveAt(i);
                    i--;
                }
                else if (flame_sounds[i].IsStopped)
                {
                    flame_sounds[i].Dispose();
                    flame_sounds.RemoveAt(i);
                    i--;
                }
            }
        }

        public override void update(GameTime game_time)
        {
            // The timer runs down in every state; only the state branches decide what zero or
            // below means.
            boss_timer -= game_time.ElapsedGameTime.TotalSeconds;

            // All three are reset every frame, so each state sets only what it needs; harm_player
            // defaults to true.
            fire_levels = 0;
            fireball_spin_speed = 0;
            harm_player = true;
            // Movement per 1/60 s frame, used by moveBoss; for example, difficultyValue 0.25 gives
            // 3.
            speed = 2.75f + dungeon.player.difficultyValue;
            switch (state)
            {
                case BOSS_STATE_BLUE.ATTACKING:

                    fire_levels = (hits + 1);
                    fireball_spin_speed = ((hits * hits) * 0.35f + 1);

                    moveBoss(game_time);

                    break;
                case BOSS_STATE_BLUE.ACTIVATE:

                    // boss_timer / 2 falls from 1 to 0, so fire_levels ramps from -0.5 up to hits
                    // + 1 and the spin from -1 up to hits squared over two plus one. For example,
                    // with hits 2, half way gives fire 3 - 3.5 × 0.5 = 1.25.
                    fire_levels = (MathHelper.Lerp(hits + 1, -0.5f, (float)(boss_timer / max_timers[(int)state])));
                    fireball_spin_speed = MathHelper.Lerp((hits * hits * 0.5f + 1), -1, (float)(boss_timer / max_timers[(int)state]));
                    if (boss_timer <= 0)
                    {
                        changeState(BOSS_STATE_BLUE.ATTACKING);
                    }
                    break;

                case BOSS_STATE_BLUE.DEACTIVATE:

                    // Falls from 1 at entry to 0 over 3.5 seconds. Fire and spin fade out with it,
                    // and world_position slides from where DEACTIVATE began back to
                    // start_position.
                    lerp_value = (float)(boss_timer / max_timers[(int)state]);

                    if (lerp_value <= 0)
                    {
                        lerp_value = 0;
                        // The branch continues after changeState with lerp_value 0, so this frame
                        // already lands exactly on start_position with fire -0.5.
                        changeState(BOSS_STATE_BLUE.VUANLERABLE);
                    }

                    fire_levels = MathHelper.Lerp(-0.5f, hits + 1, lerp_value);
                    fireball_spin_speed = MathHelper.Lerp(0, (hits * hits * 0.5f + 1), lerp_value);

                    world_position = Vector2.Lerp(start_position, deactive_location, lerp_value);

                    break;

                case BOSS_STATE_BLUE.ANGRY:

                    // A 3 second burst, hotter and faster than ATTACKING, before the boss attacks
                    // again.
                    fire_levels = (6 + hits);
                    fireball_spin_speed = ((hits) * 2.0f + 1);
                    if (boss_timer <= 0)
                    {
                        changeState(BOSS_STATE_BLUE.ATTACKING);
                    }
                    break;

                case BOSS_STATE_BLUE.VUANLERABLE:

                    // Negative fire keeps particles and fireballs off, and with harm_player false
                    // the boss can be hit but cannot kill for 15 seconds.
                    fire_levels = -1;
                    fireball_spin_speed = 0;
                    harm_player = false;
                    if (boss_timer <= 0)
                    {
                        changeState(BOSS_STATE_BLUE.ACTIVATE);
                    }
                    break;

                // DORMANT and DEAD have no timed exit; they last until changeState is called from
                // outside update.
                case BOSS_STATE_BLUE.DORMANT: 
                case BOSS_STATE_BLUE.DEAD:
                    fire_levels = -1;
                    fireball_spin_speed = 0;
                    fireball_spin_speed = 0;
                    harm_player = false;

                    break;

                case BOSS_STATE_BLUE.DYING:

                    harm_player = false;

                    float x = random.Next(0, 100) / 100f;
                    // Both scale by (boss_timer / 2.5) cubed, for example 0.125 at boss_timer
                    // 1.25. Fire takes the absolute value, so it swells again after zero, while
                    // the spin term turns negative.
                    fire_levels = (4 + hits) * (float)Math.Abs(boss_timer * boss_timer * boss_timer / (max_timers[(int)state] * max_timers[(int)state] * max_timers[(int)state]));
                    fireball_spin_speed = (hits * hits * 0.5f + 1) * (float)(boss_timer * boss_timer * boss_timer / (max_timers[(int)state] * max_timers[(int)state] * max_timers[(int)state]));

                    // DEAD comes once boss_timer drops below -3.5, six seconds after DYING began.
                    // The state is set directly, so boss_timer is not reloaded, and addValue runs
                    // once because DEAD never enters this branch.
                    if (boss_timer < ((-max_timers[(int)state]) - 1))
                    {
                        state = BOSS_STATE_BLUE.DEAD;
                        addValue();
                    }

                    if (boss_timer < 0)
                    {
                        // Past zero the boss has no draw_data. Since draw returns early on null,
                        // its fireballs vanish too, while updateFireBalls keeps spawning
                        // particles.
                        draw_data = null;
                    }

                    if (boss_timer < 1)
                    {
                        // Explosions start in the last second before zero and repeat every 0.25
                        // seconds of accumulated time.
                        dying_boom_timer += game_time.ElapsedGameTime.TotalSeconds;
                    }

                    if (dying_boom_timer > 0.25)
                    {
                        dying_boom_timer -= 0.25;
                        dungeon.particle_engine.addExplosionParticle(world_position, 90);
                    }

                    break;
                default: 
                    break;
            }

            updateSounds(game_time);

            // Random jitter of up to ±12.5% of fire_levels; for example, 4 becomes somewhere
            // between 3.5 and 4.5.
            fire_levels += (float)((random.NextDouble() - 0.5) * fire_levels * 0.25);

            // Difficulty scales fire but only offsets the spin. Even DORMANT therefore spins at
            // difficultyValue + 0.75, which keeps the sound timer running whenever that is above
            // zero.
            fire_levels *= (dungeon.player.difficultyValue + 0.75f);
            fireball_spin_speed += (dungeon.player.difficultyValue + 0.75f);

            updateFireBalls((float)game_time.ElapsedGameTime.TotalSeconds);
            updateParticles((float)game_time.ElapsedGameTime.TotalSeconds);

            if (harm_player)
            {
                // The boss body kills when InKillZoneCircle reports a hit at radius 90;
                // updateFireBalls checks each fireball at radius 45.
                if (InKillZoneCircle(ref world_position, 90, ref dungeon.player.position_current_vect))
                {
                    dungeon.player.onDeath(Player.death_by_boss_blue_flame);
                }
            }
        }

        private void moveBoss(GameTime game_time)
        {
            // Grid cell under the boss, used below to look up the floor tile.
            position_current.X = LORVOZAMathHelper.quickRound(world_position.X / 60f);
            position_current.Y = LORVOZAMathHelper.quickRound(world_position.Y / 60f);
            timer_find_player += game_time.ElapsedGameTime.TotalSeconds;

            // The target point is resampled only every 4 seconds, so the boss chases where the
            // player was.
            if(timer_find_player > 4){
                timer_find_player = 0;
                player_position = dungeon.player.position_current_vect;
            }

            Vector2 player_dir = player_position - world_position;
            player_dir.Normalize();

            // Converts to degrees in [0, 360) with screen y pointing down: right is 0, below is 90
            // and above is 270.
            float boss_dir = (float)MathHelper.ToDegrees((float)Math.Atan2(-player_dir.Y, player_dir.X));

            if (boss_dir > 0)
            {
                boss_dir = 360 - boss_dir;
            }
            else
            {
                boss_dir = Math.Abs(boss_dir);
            }

            // Picks the shorter way round the circle. For example, heading 350 and target 10 give
            // 20 degrees one way versus 340 the other, so rotate_dir is +1. Equal angles leave it
            // at 0.
            int rotate_dir = 0;
            float direction_a = 0;
            float direction_b = 0;
            if (boss_rotation > boss_dir)
            {
                direction_a = (360 - boss_rotation) + boss_dir;
                direction_b = boss_rotation - boss_dir;
                if (direction_a < direction_b)
                {
                    rotate_dir = 1;
                }
                else
                {
                    rotate_dir = -1;
                }
            }
            else if (boss_rotation < boss_dir)
            {
                direction_b = (360 - boss_dir) + boss_rotation;
                direction_a = boss_dir - boss_rotation;
                if (direction_a < direction_b)
                {
                    rotate_dir = 1;
                }
                else
                {
                    rotate_dir = -1;
                }
            }

            // Turn rate grows with the square of the distance beyond 200 units, with that excess
            // capped at 2000. At 500 units it is 300 squared × 0.0003 = 27 degrees per second, and
            // within 200 units it is zero.
            float additional_rotation = Vector2.Distance(player_position, world_position);
            additional_rotation = MathHelper.Clamp(additional_rotation - 200, 0, 2000);
            additional_rotation = additional_rotation * additional_rotation * 0.0003f;
            // On a PITFALL tile the boss turns an extra 90 degrees per second.
            if (dungeon.floors[floor].floor_look[(int)position_current.X, (int)position_current.Y].type == FLOOR_LOOK.PITFALL)
            {
                boss_rotation += rotate_dir * (additional_rotation + 90f) * (float)game_time.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                boss_rotation += rotate_dir * (0f + additional_rotation) * (float)game_time.ElapsedGameTime.TotalSeconds;
            }
            // Wraps the heading back into [0, 360) after the turn.
            if (boss_rotation < 0)
            {
                boss_rotation = 360 + boss_rotation;
            }
            if (boss_rotation >= 360)
            {
                boss_rotation %= 360;
            }

            // speed is per 1/60 s frame, hence the factor 60 on elapsed seconds.
            world_position += LORVOZAMathHelper.directionByAngle(boss_rotation, true) * speed * (float)game_time.ElapsedGameTime.TotalSeconds * 60f;
        }

        private void updateSounds(GameTime game_time)
        {
            // A new spin cue starts every 0.25 seconds while the spin is positive; otherwise the
            // timer is reset.
            if (fireball_spin_speed > 0)
            {
                playsound_timer += game_time.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                playsound_timer = 0;
            }

            emitter.Position = new Vector3(world_position, 0);

            // Stopped cues are disposed and dropped; playing ones follow the boss through the
            // emitter and the current spin.
            for (int i = 0; i < flame_sounds.Count; i++)
            {
                if (flame_sounds[i].IsStopped)
                {
                    flame_sounds[i].Dispose();
                    flame_sounds.RemoveAt(i);
                    i--;
                }
                else if (flame_sounds[i].IsPlaying)
                {
                    flame_sounds[i].Apply3D(dungeon.player.listener, emitter);
                    // Maps spin to a cue variable from 0 to 4: spin 2.5 gives 2, spin 5 or more
                    // gives 4, and a negative spin gives 0.
                    flame_sounds[i].SetVariable(cue_var_spin, MathHelper.Clamp((fireball_spin_speed / 5) * 4, 0, 4));
                }
            }

            if (playsound_timer > 0.25)
            {
                playsound_timer -= 0.25;
                flame_sounds.Add(Game1.music_player.getSound(cue_flame_spin));
                flame_sounds[flame_sounds.Count - 1].Apply3D(dungeon.player.listener, emitter);
                flame_sounds[flame_sounds.Count - 1].SetVariable(cue_var_spin, MathHelper.Clamp((fireball_spin_speed / 5) * 4, 0, 4));
                flame_sounds[flame_sounds.Count - 1].Play();
            }

        }

        private void updateFireBalls(float time)
        {
            // The orbit turns 90 degrees per second for each unit of spin.
            float fireball_angle_velocity = time * fireball_spin_speed * 90f;
            float particle_timer_push = time * 8;
            for (int i = 0; i < fireball_angles.Length; i++)
            {

                fireball_angles[i] += fireball_angle_velocity;
                fireball_positions[i] = LORVOZAMathHelper.directionByAngle(fireball_angles[i], true);
                // Orbit radius is 60, plus 20 per unit of spin, plus the pulse offset; with spin 2
                // it is 100 ± 20.
                fireball_positions[i] *= (60 + fireball_spin_speed * 20 + fireball_distance_variable[i].distance);
                fireball_positions[i] += world_position;

                // The offset moves at 8 × spin per second and flips direction once past ±10 ×
                // spin.
                if (fireball_distance_variable[i].going_in)
                {
                    fireball_distance_variable[i].distance -= fireball_spin_speed * time * 8;
                    if (fireball_distance_variable[i].distance < fireball_spin_speed * -10)
                    {
                        fireball_distance_variable[i].going_in = !fireball_distance_variable[i].going_in;
                    }
                }
                else
                {
                    fireball_distance_variable[i].distance += fireball_spin_speed * time * 8;
                    if (fireball_distance_variable[i].distance > fireball_spin_speed * 10)
                    {
                        fireball_distance_variable[i].going_in = !fireball_distance_variable[i].going_in;
                    }
                }

                if (harm_player)
                {
                    if (InKillZoneCircle(ref fireball_positions[i], 45, ref dungeon.player.position_current_vect))
                    {
                        dungeon.player.onDeath(Player.death_by_boss_blue_flame);
                    }
                }

                // Particles spawn only when fire is non-negative. Each timer gains a random share
                // of 8 × elapsed time, which averages about 16 spawns per second per timer at the
                // 0.25 threshold.
                if (fire_levels >= 0)
                {
                    fireball_particle_timer_top[i] += particle_timer_push * (float)random.NextDouble();
                    fireball_particle_timer_bot[i] += particle_timer_push * (float)random.NextDouble();
                    if (fireball_particle_timer_top[i] > 0.25f)
                    {
                        dungeon.particle_engine.addBossBlueFireTopParticle(fireball_positions[i], fire_levels, state == BOSS_STATE_BLUE.ANGRY);
                        fireball_particle_timer_top[i] -= 0.25f;
                    }

                    if (fireball_particle_timer_bot[i] > 0.25f)
                    {
                        dungeon.particle_engine.addBossBlueFireBotParticle(fireball_positions[i], fire_levels, state == BOSS_STATE_BLUE.ANGRY);
                        fireball_particle_timer_bot[i] -= 0.25f;
                    }
                }
            }
            // Negative fire also skips the body jet, which has its own random timer with a 0.20
            // threshold.
            if (fire_levels < 0)
            {
                return;
            }
            boss_jet += particle_timer_push * (float)random.NextDouble();
            if (boss_jet > 0.20f)
            {
                dungeon.particle_engine.addBossBlueFireJet(world_position, fire_levels, state == BOSS_STATE_BLUE.ANGRY);
                boss_jet -= 0.20f;
            }
        }

        private void updateParticles(float time)
        {
        }

        public void changeState(BOSS_STATE_BLUE next_state)
        {
            state = next_state;
            // Every transition clears lerp_value and reloads the timer from max_timers.
            lerp_value = 0;
            boss_timer = max_timers[(int)state];
            switch (state)
            {
                case BOSS_STATE_BLUE.ATTACKING:
                    draw_data = moving_boss;
                    // The heading starts 45 to 89 degrees off the direct line to the player and
                    // can exceed 360 until moveBoss wraps it. The target is sampled now and its 4
                    // second resample timer restarts.
                    Vector2 player_dir = dungeon.player.position_current_vect - world_position;
                    player_dir.Normalize();
                    float boss_dir = (float)MathHelper.ToDegrees((float)Math.Atan2(-player_dir.Y, player_dir.X));
                    if (boss_dir > 0)
                    {
                        boss_dir = 360 - boss_dir;
                    }
                    else
                    {
                        boss_dir = Math.Abs(boss_dir);
                    }
                    boss_rotation = boss_dir + random.Next(45, 90);
                    timer_find_player = 0;
                    player_position = dungeon.player.position_current_vect;
                    break;
                case BOSS_STATE_BLUE.ACTIVATE:

                    draw_data = moving_boss;

                    // Puts every gathered switch back up.
                    for (int i = 0; i < switches.Count; i++)
                    {
                        switches[i].isDown = false;
                    }
                    break;

                case BOSS_STATE_BLUE.DEACTIVATE:
                    // Remembers where the boss stopped, so DEACTIVATE can slide it from here back
                    // to start_position.
                    deactive_location = world_position;
                    draw_data = moving_boss;
                    break;

                case BOSS_STATE_BLUE.ANGRY:
                    draw_data = moving_boss;
                    for (int i = 0; i < switches.Count; i++)
                    {
                        switches[i].isDown = false;
                    }
                    break;

                case BOSS_STATE_BLUE.VUANLERABLE:
                    draw_data = still_boss;
                    break;

                case BOSS_STATE_BLUE.DEAD:
                    draw_data = null;
                    break;

                case BOSS_STATE_BLUE.DORMANT:
                    draw_data = still_boss;
                    // Full reset: the boss returns to its start point with no hits.
                    world_position = start_position;
                    hits = 0;

                    break;

                case BOSS_STATE_BLUE.DYING:
                    draw_data = still_boss;

                    break;
                default: 
                    break;
            }
            // Restarts the chosen sprite's animation; DEAD has no sprite.
            if (draw_data != null)
            {
                draw_data.sprite.startSprite();
            }
        }

        public override void onDeath(int death_type)
        {
            // Only a hit taken in VUANLERABLE counts; in any other state the call does nothing.
            if (state != BOSS_STATE_BLUE.VUANLERABLE)
            {
                return;
            }
            hits++;

            // Hits 1 and 2 play the hit cues, and hit 3 plays the death cue.
            switch (hits)
            {
                case 1:
                    Game1.music_player.playSound(cue_hit1);
                    break;
                case 2:
                    Game1.music_player.playSound(cue_hit2);
                    break;
                case 3:
                    Game1.music_player.playSound(cue_death);
                    break;
                default:
                    break;
            }
            
            

            // Below three hits the boss goes ANGRY, which returns to ATTACKING after 3 seconds;
            // the third hit starts DYING.
            if (hits < 3)
            {
                changeState(BOSS_STATE_BLUE.ANGRY);
                foreach (ItemDoorSwitch zdoor in switches)
                {
                    zdoor.isDown = false;
                }
            }
            else
            {
                changeState(BOSS_STATE_BLUE.DYING);
            }
        }

        public void activateBoss(Room room)
        {
            // Rebuilds the switch list from the room's pickups of type type_button_switch, resets
            // hits and starts ACTIVATE. The cast requires each such pickup to be an
            // ItemDoorSwitch.
            boss_timer = 0;
            hits = 0;
            switches.Clear();
            for (int i = 0; i < room.items_in_room.Count; i++)
            {
                if (room.items_in_room[i].type == Pickup.type_button_switch)
                {
                    switches.Add((ItemDoorSwitch)room.items_in_room[i]);
                }
            }
            changeState(BOSS_STATE_BLUE.ACTIVATE);
        }

        public override void onRoomEnter(Room room)
        {
            // Once the event keyed by this Color is completed, the boss stays DEAD and the base
            // room-entry logic is skipped.
            if (dungeon.event_handler.checkEventCompleted(new Color(23, 0, 0)))
            {
                changeState(BOSS_STATE_BLUE.DEAD);
                return;
            }

            changeState(BOSS_STATE_BLUE.DORMANT);
            
            base.onRoomEnter(room);
        }

        public override void reActivateBP(bool gameover)
        {
            // Same completed-event check as onRoomEnter; otherwise the boss resets to DORMANT
            // before the base reactivation runs.
            if (dungeon.event_handler.checkEventCompleted(new Color(23, 0, 0)))
            {
                changeState(BOSS_STATE_BLUE.DEAD);
                return;
            }

            changeState(BOSS_STATE_BLUE.DORMANT);

            base.reActivateBP(gameover);
        }

        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            
                // DEAD, and DYING once its timer passes zero, have no draw_data, so nothing is
                // drawn, fireballs included.
                if (draw_data == null)
                {
                    return;
                }

                draw_data.draw_position = Camera.worldToScreenPosition(world_position);
                draw_data.sprite.update(game_time);
                layer.Add(draw_data);

                // Fireballs need strictly positive fire, while particles also spawn at zero. Each
                // frame picks a random flame sprite and scales it by 1 + 0.1 × fire, for example
                // 1.5 at fire 5.
                if (fire_levels > 0)
                {
                    for (int i = 0; i < fireballs.Length; i++)
                    {
                        fireballs[i].sprite = SpriteHolder.mon_flame_ball[random.Next(0, SpriteHolder.mon_flame_ball.Length)];
                        fireballs[i].sprite.Scale = 1 + fire_levels * 0.1f;
                        fireballs[i].draw_position = Camera.worldToScreenPosition(fireball_positions[i]);
                        layer.Add(fireballs[i]);
                    }
                }
        }
    }
}
