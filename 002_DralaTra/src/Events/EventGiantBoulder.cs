/*
 * Scripted boulder chase. While dormant it blocks three tiles below the room's boulder. Once any
 * button switch in the room is down, it freezes play, pans the camera to those tiles, blows up the
 * three pillars one after another, then releases the boulder and restores play. update runs an
 * EVENT_STATE machine that advances with state++, so the enum order is the sequence, and draw
 * places and queues the sprites for the current state. onPositionActivate must run first to find
 * the boulder and pillars, onPlayerDeath rewinds to DORMANT for another attempt, and leaving the
 * room during the chase completes the event.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DorlaLin;
using DralaTra.BoardPieces;
using DralaTra.Pickups;

namespace DralaTra.Events
{
    public class EventGiantBoulder : BaseEvent
    {
        /// <summary>
        /// Steps in the order update walks them. state++ moves to the next member, so inserting or
        /// reordering members changes the sequence.
        /// </summary>
        private enum EVENT_STATE
        {
            DORMANT,
            HIT_SWITCH,
            MOVING_CAMERA,
            EXPLODING,
            INTIAL_ROLLING,
            ON_PLAYER
        };

        /// <summary>
        /// Delay in seconds between successive pillar explosions.
        /// </summary>
        private const double explode_timer_max = 0.25;
        /// <summary>
        /// Pause in seconds after the switch is pressed, before the camera moves.
        /// </summary>
        private const double hit_switch_timer_max = 2.0;

        private int floor_on = 0;
        private int room_in = 2;

        /// <summary>
        /// Draw data of the room's Wall pieces, filled by onPositionActivate. pillars, explosions,
        /// debrie_explosion and exp_light share indices, one per blocked tile.
        /// </summary>
        private DrawData[] pillars;
        private DrawData[] explosions;
        private DrawData[] debrie_explosion;
        private DrawData[] exp_light;

        private CameraControls focus_walls;

        private Boulder boulder;
        private Point boulder_start_position;

        private EVENT_STATE state;
        private Vector2 pillar_position;
        /// <summary>
        /// The three tiles the pillars stand on, held as walls until the chase starts.
        /// </summary>
        private Point[] wall_positions;

        private Room room_ref;

        /// <summary>
        /// Seconds to wait before the follow-up event fires once the boulder rolls; it is set to 1
        /// when rolling starts.
        /// </summary>
        private double play_dialog = 2;
        private double explode_timer = 0.0;
        private int explode_counter = 0;
        private double hit_switch_timer = 0.0;

        private bool played_dialog;

        /// <summary>
        /// Light scale for each explosion frame. update indexes it by the explosion sprite's
        /// CurrentFrame, so it needs an entry for every frame that sprite can show. Index 0 is zero
        /// scale, which hides the light.
        /// </summary>
        private float[] torch_scale = { 0.0f, 1, 1.5f, 1.4f, 1.375f, 1.35f, 1.325f, 1.3f, 1.275f, 1.25f, 1.225f, 1.2f, 1.175f, 1.15f, 1.125f, 1.1f, 1.075f, 1.05f, 1.025f, 1, 0.975f, 0.95f, 0.925f, 0.9f, 0.875f, 0.85f, 0.825f, 0.8f, 0.775f, 0.75f, 0.725f, 0.7f, 0.675f, 0.65f, 0.625f, 0.6f, 0.575f, 0.55f, 0.525f, 0.5f, 0.475f, 0.45f, 0.425f, 0.4f, 0.375f };
        /// <summary>
        /// Light colour for each explosion frame, indexed the same way as torch_scale; index 0 is
        /// fully transparent.
        /// </summary>
        private Color[] torch_color = { new Color(0, 0, 0, 0), new Color(0, 0.45f, 0.9f, 0.9f), new Color(0, 0.5f, 1, 1),
            new Color(0, 0.490f, 0.980f, 0.98f), new Color(0, 0.480f, 0.960f, 0.96f), new Color(0, 0.470f, 0.940f, 0.94f),
            new Color(0, 0.460f, 0.920f, 0.92f), new Color(0, 0.450f, 0.9f, 0.9f), new Color(0, 0.44f, 0.880f, 0.88f),
            new Color(0, 0.430f, 0.860f, 0.86f), new Color(0, 0.420f, 0.840f, 0.84f), new Color(0, 0.410f, 0.820f, 0.82f),
            new Color(0, 0.4f, 0.8f, 0.8f), new Color(0, 0.39f, 0.780f, 0.78f), new Color(0, 0.380f, 0.760f, 0.76f),
            new Color(0, 0.370f, 0.740f, 0.74f), new Color(0, 0.360f, 0.72f, 0.72f), new Color(0, 0.35f, 0.7f, 0.7f),
            new Color(0, 0.340f, 0.680f, 0.68f), new Color(0, 0.330f, 0.660f, 0.66f), new Color(0, 0.320f, 0.640f, 0.64f),
            new Color(0, 0.310f, 0.620f, 0.62f), new Color(0, 0.3f, 0.6f, 0.6f), new Color(0, 0.29f, 0.580f, 0.58f),
            new Color(0, 0.280f, 0.560f, 0.56f), new Color(0, 0.270f, 0.54f, 0.54f), new Color(0, 0.26f, 0.52f, 0.52f),
            new Color(0, 0.25f, 0.5f, 0.5f), new Color(0, 0.24f, 0.48f, 0.48f), new Color(0, 0.23f, 0.46f, 0.46f),
            new Color(0, 0.22f, 0.44f, 0.44f), new Color(0, 0.21f, 0.42f, 0.42f), new Color(0, 0.2f, 0.4f, 0.4f),
            new Color(0, 0.19f, 0.38f, 0.38f), new Color(0, 0.18f, 0.36f, 0.36f), new Color(0, 0.17f, 0.34f, 0.34f),
            new Color(0, 0.16f, 0.32f, 0.32f), new Color(0, 0.15f, 0.3f, 0.3f), new Color(0, 0.14f, 0.28f, 0.28f),
            new Color(0, 0.13f, 0.26f, 0.26f), new Color(0, 0.12f, 0.24f, 0.24f), new Color(0, 0.11f, 0.22f, 0.22f),
            new Color(0, 0.1f, 0.2f, 0.2f), new Color(0, 0.09f, 0.18f, 0.18f), new Color(0, 0.08f, 0.16f, 0.16f) };

        public EventGiantBoulder(Dungeon dungeon) : base(dungeon, Color.White, true) { }

        public override void onCreation(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            // Three of each, one per pillar.
            pillars = new DrawData[3];
            explosions = new DrawData[3];
            debrie_explosion = new DrawData[3];
            exp_light = new DrawData[3];

            wall_positions = new Point[3];

            focus_walls = new CameraControls(this);
            focus_walls.camera_speed = 6.0f;
            focus_walls.follow_technique = FOLLOW_TECHNIQUE.SMOOTH_LERP;
            focus_walls.show_hud = false;
            focus_walls.show_bars = true;
            focus_walls.in_room_bounds = false;

            for (int i = 0; i < debrie_explosion.Length; i++)
            {
                debrie_explosion[i] = new DrawData();
                exp_light[i] = new DrawData();
                
                explosions[i] = new DrawData();
                explosions[i].sprite = SpriteHolder.dynomite_explosion.copySprite();
                debrie_explosion[i].sprite = SpriteHolder.monster_death.copySprite();
                exp_light[i].sprite = SpriteHolder.torch.copySprite();

                // Lights start hidden until their explosion runs.
                exp_light[i].sprite.color = torch_color[0];
                exp_light[i].sprite.Scale = torch_scale[0];
            }
        }

        /// <summary>
        /// Leaving the room once the boulder is rolling ends the event for good.
        /// </summary>
        public override void onRoomChange(Room leaving_room, Room entering_room)
        {
            if (Active && state == EVENT_STATE.ON_PLAYER)
            {
                Active = false;
                event_completed = true;
            }
        }

        public override bool onPositionActivate(GameTime game_time, Point position, Room room)
        {
            // Ignores repeat triggers while the event is running or after it has completed.
            if (event_completed || Active)
                return false;

            // Walls are stored from slot 2 downward, so the first wall found becomes pillars[2].
            int temp = 2;

            foreach(BoardPiece bp in room.pieces_in_room)
            {
                // If several boulders are listed, the last one is kept.
                if(bp is Boulder)
                {
                    boulder = bp as Boulder;
                }

                if (bp is DralaTra.BoardPieces.Wall)
                {
                    pillars[temp] = bp.draw_data;
                    temp--;
                }
            }

            // The camera aims 180 pixels (three tiles) below the boulder, at the pillar row.
            focus_walls.desired_world_position = boulder.world_position;
            focus_walls.desired_world_position.Y += 180;

            // The pillar tiles are the row three below the boulder, centred on its column. For
            // example, a boulder at (10, 4) gives (9, 7), (10, 7) and (11, 7).
            for (int i = 0; i < wall_positions.Length; i++)
            {
                wall_positions[i] = boulder.position_current;
                wall_positions[i].Y += 3;
                wall_positions[i].X += (i - 1);
            }

            // Saved so that onPlayerDeath can put the boulder back.
            boulder_start_position = boulder.position_current;

            explode_timer = 0.0;
            explode_counter = 0;
            hit_switch_timer = 0.0;

            pillar_position = focus_walls.desired_world_position;
            pillar_position.X -= 120;

            state = EVENT_STATE.DORMANT;
            room_ref = room;
            Active = true;

            // Always reports false to the handler, whether or not activation happened.
            return false;
        }

        public override bool update(GameTime game_time)
        {
            switch(state)
            {
                case EVENT_STATE.DORMANT:
                    bool has_hit = false;
                    for (int j = 0; j < wall_positions.Length; j++ )
                    {
                        // Rewritten every frame so the tiles stay blocked, including after a death
                        // reset.
                        room_ref.floor_ref.walls[wall_positions[j].X, wall_positions[j].Y] = true;
                    }

                    // A single switch that is down is enough to start the sequence.
                    foreach (Pickup item in room_ref.items_in_room)
                    {
                        if (item.type == Pickup.type_button_switch)
                        {
                            ItemDoorSwitch ids = item as ItemDoorSwitch;

                            if (ids.isDown)
                            {
                                has_hit = true;
                                break;
                            }
                        }
                    }

                    if (has_hit)
                    {
                        // Puts the dungeon into cinematic mode and stops the player before the
                        // pause.
                        dungeon.gameState = DUNGEON_STATE.CENIMATIC;
                        dungeon.player.Moving = false;
                        state++;
                    }
                    break;
                case EVENT_STATE.HIT_SWITCH:
                    hit_switch_timer += game_time.ElapsedGameTime.TotalSeconds;

                    if (hit_switch_timer > hit_switch_timer_max)
                    {
                        // Hands the camera to focus_walls, which pans until Camera.RestingCamera
                        // reports that it has settled.
                        Camera.CameraControls = focus_walls;
                        dungeon.player.moving_direction = DIRECTION_8.UP;
                        hit_switch_timer = 0.0;
                        Game1.music_player.stopMusic();

                        state++;
                    }
                    break;
                case EVENT_STATE.MOVING_CAMERA:
                    hit_switch_timer += game_time.ElapsedGameTime.TotalSeconds;
                    if(hit_switch_timer > 0.5)
                    {
                        // Setting the timer to -100 stops the sound from playing again, since the
                        // timer would need another 100.5 seconds to pass 0.5.
                        hit_switch_timer = -100.0;
                        Game1.music_player.playSound("BoulderChase");
                    }

                    if (Camera.RestingCamera)
                    {
                        state++;
                    }
                    break;
                case EVENT_STATE.EXPLODING:

                    // Only explosions that have already started are updated. Each one's current
                    // frame drives its light, and past frame 6 it starts the debris and hides its
                    // pillar.
                    for (int i = 0; i < explode_counter; i++)
                    {
                        explosions[i].sprite.update(game_time);

                        exp_light[i].sprite.color = torch_color[explosions[i].sprite.CurrentFrame];
                        exp_light[i].sprite.Scale = torch_scale[explosions[i].sprite.CurrentFrame];

                        // Checking the pillar's transparency makes this happen once per pillar.
                        if (explosions[i].sprite.CurrentFrame > 6 && pillars[i].sprite.color != Color.Transparent)
                        {
                            debrie_explosion[i].sprite.startSprite();
                            pillars[i].sprite.color = Color.Transparent;
                        }
                    }

                    explode_timer += game_time.ElapsedGameTime.TotalSeconds;
                    // Starts one new explosion every 0.25 s. Subtracting the interval instead of
                    // zeroing the timer keeps the leftover time.
                    if (explode_timer > explode_timer_max)
                    {
                        Game1.music_player.playSound("DynEx");
                        explosions[explode_counter].sprite.startSprite(0);
                        explode_counter++;

                        // After the third explosion starts, the timer drops by 1000, so no fourth
                        // start can index past the arrays.
                        if (explode_counter >= pillars.Length)
                        {
                            explode_timer -= 1000.0;
                        }

                        explode_timer -= explode_timer_max;
                    }

                    // Moves on only when all three explosions have started and the last explosion
                    // and its debris have finished. The debris sprites are advanced in draw, so
                    // this check depends on draw running every frame.
                    if (explode_counter >= pillars.Length && !explosions[explosions.Length - 1].sprite.running &&
                        !debrie_explosion[debrie_explosion.Length - 1].sprite.running)
                    {
                        state++;
                    }

                    break;
                case EVENT_STATE.INTIAL_ROLLING:
                    // Runs for a single frame: it releases the boulder and the camera, arms the 1
                    // s dialog delay and restores normal play.
                    boulder.activate();

                    Camera.CameraControls = null;

                    play_dialog = 1;
                    played_dialog = false;

                    dungeon.gameState = DUNGEON_STATE.NORMAL;

                    state++;
                    break;
                case EVENT_STATE.ON_PLAYER:
                    if (!played_dialog)
                    {
                        play_dialog -= game_time.ElapsedGameTime.TotalSeconds;
                        if (play_dialog < 0.0)
                        {
                            played_dialog = true;

                            // Triggers a further event in this room through the handler, keyed by
                            // this colour.
                            dungeon.event_handler.chainActivate(game_time, Point.Zero, new Color(0,1,0), room_ref);
                        }
                    }

                    // Unblocks the pillar tiles every frame while the boulder rolls.
                    for (int i = 0; i < wall_positions.Length; i++)
                    {
                        room_ref.floor_ref.walls[wall_positions[i].X, wall_positions[i].Y] = false;
                    }
                    break;
            }

            return false;
        }

        public override void onPlayerDeath(bool gameover)
        {
            // A death before activation leaves nothing to undo.
            if (Active == false)
                return;

            explode_timer = 0.0;
            explode_counter = 0;
            hit_switch_timer = 0.0;

            // Returns to DORMANT with Active still true, so the next update blocks the tiles again
            // and waits for the switch.
            state = EVENT_STATE.DORMANT;

            // The boulder goes back to its saved tile with its movement cleared. Each pillar is
            // shown again, with its explosion, debris and light stopped.
            boulder.makeWalls(false);
            boulder.position_current = boulder_start_position;
            boulder.position_next = Point.Zero;
            boulder.position_prev = Point.Zero;
            boulder.position_lerp = 0.0f;

            for(int j=0;j<pillars.Length;j++)
            {
                pillars[j].sprite.color = Color.White;
                debrie_explosion[j].sprite.stopSprite();
                explosions[j].sprite.stopSprite();

                exp_light[j].sprite.color = torch_color[0];
                exp_light[j].sprite.Scale = 0.0f;
            }
        }

        public override void draw(GameTime game_time)
        {
            if (!Active)
                return;

            switch(state)
            {
                case EVENT_STATE.DORMANT:
                case EVENT_STATE.HIT_SWITCH:
                case EVENT_STATE.MOVING_CAMERA:
                    // Until the explosions begin, each pillar is placed on its tile every frame.
                    for (int i = 0; i < pillars.Length; i++)
                    {
                        pillars[i].draw_position = Camera.DrawPosition(Point.Zero, wall_positions[i], Point.Zero, 0);
                    }

                    break;
                case EVENT_STATE.EXPLODING:
                    for (int i = 0; i < pillars.Length; i++)
                    {
                        pillars[i].draw_position = Camera.DrawPosition(Point.Zero, wall_positions[i], Point.Zero, 0);
                    }

                    // For each started pillar, the explosion, light and any running debris are
                    // queued onto their own dungeon layers, all at the pillar's tile.
                    for (int i = 0; i < explode_counter; i++)
                    {
                        explosions[i].draw_position = Camera.DrawPosition(Point.Zero, wall_positions[i], Point.Zero, 0);
                        dungeon.layer_explosion.Add(explosions[i]);
                        exp_light[i].draw_position = explosions[i].draw_position;
                        dungeon.layer_torch.Add(exp_light[i]);

                        if (debrie_explosion[i].sprite.running)
                        {
                            debrie_explosion[i].sprite.update(game_time);
                            debrie_explosion[i].draw_position = explosions[i].draw_position;
                            dungeon.layer_deaths.Add(debrie_explosion[i]);
                        }
                    }

                    break;
                default:
                    break;
            }
        }
    }
}
