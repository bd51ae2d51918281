using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DorlaLin.Graphics;

using DralaTra.BoardPieces;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;


namespace DralaTra.Traps
{
    /// <summary>
    /// Trap spot where stalactites crack loose and fall, killing the player standing beneath them.
    /// </summary>
    public class FallingSpike : TrapSpot
    {
        /// <summary>
        /// LOOSE waits for its trigger, CRACKING shows the shadow, FALLING drops the spike and
        /// BREAKING plays the landing animation. BROKEN means no spikes remain in this spot.
        /// </summary>
        private enum STATE
        {
            LOOSE,
            CRACKING,
            FALLING,
            BREAKING,
            BROKEN
        }

        #region Private Constants

        // Length of time in seconds for the spike to fall
        private const float fall_time_max = 1.5f;

        // Length of time in seconds for the animation to break after hitting the ground
        private const double break_time_max = 2.0f;

        private const string cue_cracking_name = "StalCrack";
        private const string cue_hit_name = "StalHit";
        #endregion

        #region Private Variables
        private STATE cur_state;
        private FALLING_SPIKE_TYPE type;

        //how long it takes for the thing to fall
        private double variable_fall_time;
        /// <summary>
        /// Shared by all spikes and seeded with a fixed value, so jitter, counts and thresholds
        /// depend only on the order in which spikes are created.
        /// </summary>
        private static Random random;
        private Room room_ref;
        private double fall_time;
        private AudioEmitter emitter;
        #endregion
        double break_time;
        /// <summary>
        /// The first crack lasts 5 seconds. Re-arms in update and reset use 1 second.
        /// </summary>
        double crack_time = 5f;

        Vector2 world_position;
        Vector2 height_position;
        Vector2 cur_position;

        DrawData spike;
        DrawData shadow;

        int total_in_spot, total_in_spot_max;
        Cue cracking_sound;
        Cue hit_sound;

        public FallingSpike(Dungeon dungeon, Point position, FALLING_SPIKE_TYPE type, Room room)
            : base(position, false, (int)type, dungeon)
        {
            room_ref = room;
            if (random == null)
                random = new Random(12322);

            spike = new DrawData();
            spike.sprite = DralaTra.SpriteHolder.trp_stag_falling.copySprite();
            
            shadow = new DrawData();
            shadow.sprite = DralaTra.SpriteHolder.trp_stag_shadow.copySprite();

            // One to three spikes drop from this spot before it stays BROKEN.
            total_in_spot_max = random.Next(1, 4);
            total_in_spot = total_in_spot_max;

            world_position = new Vector2();
            // Jitter of -14..14 pixels around the tile position, with tiles 60 pixels apart.
            world_position.X = position.X * 60 + random.Next(1, 30) - 15;
            world_position.Y = position.Y * 60 + random.Next(1, 30) - 15;

            height_position = world_position;
            // The spike starts 300 pixels above its landing point, and the fall formula in update
            // covers exactly this distance.
            height_position.Y -= 300;

            cur_position = height_position;
            this.type = type;
            determineValues();
            cur_state = STATE.BREAKING;

            emitter = new AudioEmitter();
            emitter.Position = new Vector3(world_position, 2.0f);
        }

        private void determineValues()
        {
            switch (type)
            {
                case FALLING_SPIKE_TYPE.LOOSE:
                    // Tremor threshold: 3..97 from the three rolls, plus room width and height,
                    // plus 10.
                    variable_fall_time = random.Next(1, 25) + random.Next(1, 25) + random.Next(1, 50) + (room_ref.WidthGrid + room_ref.HeightGrid) + 10;
                    break;
                case FALLING_SPIKE_TYPE.TIMED:
                    // Seconds until the drop. A room_size below 3 makes the upper bound 0, and
                    // Random.Next throws.
                    variable_fall_time = random.Next(1, room_ref.room_size / 3) + 10;
                    break;
                case FALLING_SPIKE_TYPE.TRIGGER:
                    // Random.Next(1, 2) always returns 1, so the player must stand on the spot for
                    // one second.
                    variable_fall_time = random.Next(1, 2);
                    break;
            }
        }

        public override void update(GameTime game_time)
        {
            if (cur_state == STATE.BROKEN) { return; }

            switch (cur_state)
            {
                case STATE.LOOSE:
                    switch (type)
                    {
                        case FALLING_SPIKE_TYPE.LOOSE:
                            // Driven by tremor rather than time. With threshold 40 and tremor 50
                            // it drops by 10 to 30. With threshold 80 and tremor 50 it drops by
                            // (50 - 40) / 2 to 75. A tremor under half the threshold leaves it
                            // unchanged. Because this runs every frame, a steady tremor speeds up
                            // the countdown.
                            if (variable_fall_time <= room_ref.tremor_value)
                            { variable_fall_time -= (room_ref.tremor_value - variable_fall_time); }
                            else if (variable_fall_time * 0.5 <= room_ref.tremor_value)
                            { variable_fall_time -= ((room_ref.tremor_value - (variable_fall_time * 0.5)) * 0.5); }

                            if (variable_fall_time <= 0)
                            {
                                has_ben_hit = true;
                                cur_state = STATE.CRACKING;
                                shadow.sprite.Scale = 0.4f;
                                Game1.music_player.playSound(cue_cracking_name, ref world_position, 420.0f, dungeon.player.position_current_vect);
                            }
                            break;
                        case FALLING_SPIKE_TYPE.TIMED:
                                variable_fall_time -= game_time.ElapsedGameTime.TotalSeconds;
                                if (variable_fall_time <= 0)
                                {
                                    cur_state = STATE.CRACKING;
                                    shadow.sprite.Scale = 0.4f;
                                    Game1.music_player.playSound(cue_cracking_name, ref world_position, 420.0f, dungeon.player.position_current_vect);
                                    has_ben_hit = true;
                                }
                            break;
                        case FALLING_SPIKE_TYPE.TRIGGER:
                            if (dungeon.player.position_current == position)
                            {
                                variable_fall_time -= game_time.ElapsedGameTime.TotalSeconds;
                                if (variable_fall_time <= 0)
                                {
                                    cur_state = STATE.CRACKING;
                                    shadow.sprite.Scale = 0.4f;
                                    Game1.music_player.playSound(cue_cracking_name, ref world_position, 420.0f, dungeon.player.position_current_vect);
                                    has_ben_hit = true;
                                }
                            }
                            break;
                    }
                    break;
                case STATE.CRACKING:
                    crack_time -= game_time.ElapsedGameTime.TotalSeconds;
                    shadow.sprite.Scale = 0.4f;
                    if (crack_time < 0)
                    {
                        fall_time = 0;
                        spike.sprite.color = Color.Transparent;
                        cur_state = STATE.FALLING;
                    }
                    break;
                case STATE.FALLING:
                    fall_time += game_time.ElapsedGameTime.TotalSeconds;
                    // Clamped so the landing test below can compare for exact equality.
                    if (fall_time > fall_time_max)
                        fall_time = fall_time_max;

                    cur_position = height_position;
                    // 133.33333 * 1.5 * 1.5 is 300, so at fall_time_max the spike sits on
                    // world_position.
                    cur_position.Y += (float)(133.33333 * fall_time * fall_time);

                    // Over the fall the spike shrinks from scale 2 to 1, the shadow grows from 0.4
                    // to 0.8, and the grey level rises from 25 to 250.
                    spike.sprite.Scale = 2 - (cur_position.Y - height_position.Y) / 300;
                    shadow.sprite.Scale = (cur_position.Y - height_position.Y) / 300 * 0.4f + 0.4f;
                    spike.sprite.color.A = (byte)((((cur_position.Y - height_position.Y) / 300) * 225) + 25);
                    spike.sprite.color.B = spike.sprite.color.A;
                    spike.sprite.color.R = spike.sprite.color.A;
                    spike.sprite.color.G = spike.sprite.color.A;
                    if (fall_time == fall_time_max)
                    {
                        cur_state = STATE.BREAKING;

                        Game1.music_player.playSound(cue_hit_name, ref world_position, 420.0f, dungeon.player.position_current_vect);

                        spike.sprite.startSprite(1);
                        // Kill radius of 45 pixels around the landing point, tested on squared
                        // distances.
                        if (InKillZoneCircle(ref world_position, 45, ref dungeon.player.position_current_vect))
                            dungeon.player.onDeath(Player.death_by_trap_falling_timed);
                    }
                    break;
                case STATE.BREAKING:
                    spike.sprite.update(game_time);
                    if (!spike.sprite.running)
                    {
                        cur_state = STATE.BROKEN;
                        // BROKEN is kept only when this was the last spike. Otherwise the spot
                        // re-arms as LOOSE with a fresh threshold.
                        total_in_spot--;
                        if (total_in_spot > 0)
                        {
                            cur_position = height_position;
                            crack_time = 1;
                            fall_time = 0;
                            determineValues();
                            has_ben_hit = false;
                            cur_state = STATE.LOOSE;
                            spike.sprite.startSprite(0);
                        }
                    }
                    break;
            }
        }

        protected bool InKillZoneCircle(ref Vector2 unit_position, float kill_spot_radius, ref Vector2 player_position)
        {
            float val;
            Vector2.DistanceSquared(ref unit_position, ref player_position, out val);
            return val <= (kill_spot_radius * kill_spot_radius);
        }

        public override void reset(bool gameover)
        {
            // A spike still LOOSE keeps its progress unless the game is over. In every other case
            // the full spike count is restored.
            if (cur_state != STATE.LOOSE || gameover)
            {
                cur_position = height_position;
                crack_time = 1;
                fall_time = 0;
                
                    total_in_spot = total_in_spot_max;
                
                determineValues();
                has_ben_hit = false;
                spike.sprite.startSprite(0);
                cur_state = STATE.LOOSE;
            }
        }

        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            switch (cur_state)
            {
                case STATE.CRACKING:
                    // draw adds to the dungeon's own layers and ignores the layer argument. LOOSE
                    // and BROKEN draw nothing.
                    shadow.draw_position = Camera.worldToScreenPosition(world_position);
                    dungeon.layer_fe_debrie.Add(shadow);
                    break;
                case STATE.FALLING:
                    shadow.draw_position = Camera.worldToScreenPosition(world_position);
                    dungeon.layer_fe_debrie.Add(shadow);
                    spike.draw_position = Camera.worldToScreenPosition(cur_position);
                    dungeon.layer_deaths.Add(spike);
                    break;
                case STATE.BREAKING:
                    spike.draw_position = Camera.worldToScreenPosition(cur_position);
                    dungeon.layer_unit.Add(spike);
                    break;
            }
        }
    }
}
