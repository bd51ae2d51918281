/*
 * Models one placed dynamite charge from placement to explosion. update first waits 0.25 seconds
 * before the charge counts as set; that wait ends by playing the placing sound and clearing the
 * player's current stick. Without the detonator upgrade it then burns a three-second fuse and
 * calls activate itself; with the detonator, only an activate call starts it. After the activate
 * delay runs out the explosion animation plays, and at frame 3 explode kills pieces in range,
 * uncovers buried items and may kill the player. drawBase shows the sticks and countdown before
 * the blast, and drawTop shows the explosion and its light afterwards, with size and radius scaled
 * by the player's dynamite_strength.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using DralaTra.Pickups;

namespace DralaTra
{
    public class Dynomite : PlayerItem
    {
        private const string cue_boom_name = "DynEx";

        public Dungeon dungeon;
        public double timer;
        /// <summary>
        /// Light and blast scaling derived from the player's current dynamite_strength, for example
        /// strength 1 gives a torch scale of 1.3 and an explosion scale of 2.6.
        /// </summary>
        private float torch_scale_by_type { get { return 1f + 0.3f * (float)dungeon.player.dynamite_strength; } }
        private float torch_brightness_by_type { get { return 1f + 0.2f * (float)dungeon.player.dynamite_strength; } }
        private float explosion_scale_by_type { get { return 2f + 0.6f * (float)dungeon.player.dynamite_strength; } }
        /// <summary>
        /// Static tables shared by all charges, indexed by the explosion animation's current frame
        /// in drawTop, so the animation must not pass the last entry.
        /// </summary>
        private static float[] torch_scale;
        private static Color[] torch_color;

        private DrawData sticks;

        private DrawData torch;
        private DrawData explosion;
        private DrawFont count_down;
        private Vector2 count_down_positon;
        private AudioEmitter emitter;
        private Cue cue_boom;

        /// <summary>
        /// Blast radius added to each target's own radius; it is read when explode runs, so
        /// strength 0 gives 70 and strength 2 gives 120.
        /// </summary>
        private float deathRadius
        {
            get
            {
                return 70f + 25f * (float)dungeon.player.dynamite_strength;
            }
        }

        /// <summary>
        /// True once the delay after activate has run out; it switches drawing from drawBase to
        /// drawTop.
        /// </summary>
        public bool active;
        /// <summary>
        /// Guards explode so that it runs only once even though the animation stays at or above
        /// frame 3 for several updates.
        /// </summary>
        private bool exploded;

        /// <summary>
        /// Becomes true after the placement wait in update; after that, upgradeDynamite is refused.
        /// </summary>
        public bool dynamite_set;
        public DYNAMITE_TYPES dynamite_type;

        public Cue ticking;

        /// <summary>
        /// Builds the static light tables once; the null check keeps later charges from rebuilding
        /// them.
        /// </summary>
        private void setupVars()
        {
            if(torch_color == null)
            {
                torch_scale = new float[]
                                  {
                                      0.000f, 1.000f, 1.500f, 1.400f, 1.375f, 1.350f, 1.325f, 1.300f, 1.275f, 1.250f, // 0 - 9
                                      1.225f, 1.200f, 1.175f, 1.150f, 1.125f, 1.100f, 1.075f, 1.050f, 1.025f, 1.000f, // 10 - 19
                                      0.975f, 0.950f, 0.925f, 0.900f, 0.875f, 0.850f, 0.825f, 0.800f, 0.775f, 0.750f, // 20 - 29
                                      0.725f, 0.700f, 0.675f, 0.650f, 0.625f, 0.600f, 0.575f, 0.550f, 0.525f, 0.500f, // 30 - 39
                                      0.475f, 0.450f, 0.425f, 0.400f, 0.375f, 
                                      
                                  };

                torch_color = new Color[]
                                  {
                                      new Color(0.000f, 0.000f, 0.000f, 0.000f), new Color(0.000f, 0.450f, 0.900f, 0.900f), new Color(0.000f, 0.500f, 1.000f, 1.000f), new Color(0.000f, 0.490f, 0.980f, 0.980f), new Color(0.000f, 0.480f, 0.960f, 0.960f), new Color(0.000f, 0.470f, 0.940f, 0.940f), new Color(0.000f, 0.460f, 0.920f, 0.920f), new Color(0.000f, 0.450f, 0.900f, 0.900f), new Color(0.000f, 0.440f, 0.880f, 0.880f), new Color(0.000f, 0.430f, 0.860f, 0.860f), // 0 - 9 
                                      new Color(0.000f, 0.420f, 0.840f, 0.840f), new Color(0.000f, 0.410f, 0.820f, 0.820f), new Color(0.000f, 0.400f, 0.800f, 0.800f), new Color(0.000f, 0.390f, 0.780f, 0.780f), new Color(0.000f, 0.380f, 0.760f, 0.760f), new Color(0.000f, 0.370f, 0.740f, 0.740f), new Color(0.000f, 0.360f, 0.720f, 0.720f), new Color(0.000f, 0.350f, 0.700f, 0.700f), new Color(0.000f, 0.340f, 0.680f, 0.680f), new Color(0.000f, 0.330f, 0.660f, 0.660f), // 10 - 19 
                                      new Color(0.000f, 0.320f, 0.640f, 0.640f), new Color(0.000f, 0.310f, 0.620f, 0.620f), new Color(0.000f, 0.300f, 0.600f, 0.600f), new Color(0.000f, 0.290f, 0.580f, 0.580f), new Color(0.000f, 0.280f, 0.560f, 0.560f), new Color(0.000f, 0.270f, 0.540f, 0.540f), new Color(0.000f, 0.260f, 0.520f, 0.520f), new Color(0.000f, 0.250f, 0.500f, 0.500f), new Color(0.000f, 0.240f, 0.480f, 0.480f), new Color(0.000f, 0.230f, 0.460f, 0.460f), // 20 - 29
                                      new Color(0.000f, 0.220f, 0.440f, 0.440f), new Color(0.000f, 0.210f, 0.420f, 0.420f), new Color(0.000f, 0.200f, 0.400f, 0.400f), new Color(0.000f, 0.190f, 0.380f, 0.380f), new Color(0.000f, 0.180f, 0.360f, 0.360f), new Color(0.000f, 0.170f, 0.340f, 0.340f), new Color(0.000f, 0.160f, 0.320f, 0.320f), new Color(0.000f, 0.150f, 0.300f, 0.300f), new Color(0.000f, 0.140f, 0.280f, 0.280f), new Color(0.000f, 0.130f, 0.260f, 0.260f), // 30 - 39
                                      new Color(0.000f, 0.120f, 0.240f, 0.240f), new Color(0.000f, 0.110f, 0.220f, 0.220f), new Color(0.000f, 0.100f, 0.200f, 0.200f), new Color(0.000f, 0.090f, 0.180f, 0.180f), new Color(0.000f, 0.080f, 0.160f, 0.160f)
                                  };
            }
        }

        /// <summary>
        /// going_off is set by activate, and activate_on is the remaining delay in seconds before
        /// the explosion starts.
        /// </summary>
        private bool going_off;
        private double activate_on;
        private int cur_timer;
        /// <summary>
        /// Seconds the charge waits after placement before it counts as set.
        /// </summary>
        private double player_waits = 0.25;

        public Dynomite(Dungeon dungeon, Point position, int floor, Vector2 world_position)
            : base(dungeon, floor, position, world_position, 0)
        {

            emitter = new AudioEmitter();
            emitter.Position = new Vector3(world_position, 0.1f); 

            // Counts this charge as on screen; the count drops when the explosion reaches frame 3.
            dungeon.player.dynamite_on_screen++;
            active = false;
            exploded = false;
            going_off = false;
            dynamite_set = false;
            this.floor = floor;
            this.grid_position = position;
            position.X = (int)Math.Round(world_position.X / 60f, 0);
            position.Y = (int)Math.Round(world_position.Y / 60f, 0);
            this.dungeon = dungeon;
            this.world_position = world_position;

            dynamite_type = DYNAMITE_TYPES.STICK;

            sticks = new DrawData();
            sticks.sprite = SpriteHolder.dynamite;

            explosion = new DrawData();
            explosion.sprite = SpriteHolder.dynomite_explosion.copySprite();

            torch = new DrawData();
            torch.sprite = SpriteHolder.torch.copySprite();

            // The light starts at zero scale and is only sized in drawTop once the charge
            // explodes.
            torch.sprite.Scale = 0f;

            // The countdown text and the three-second fuse exist only without the detonator, and
            // drawBase and update read them under the same condition.
            if (!dungeon.player.collected_dynamite_detonator)
            {
                count_down = new DrawFont();
                count_down.font = SpriteHolder.hud_paper_font;
                count_down.scale = 0.1f;
                count_down.color = Color.White;
                count_down.origin = count_down.font.MeasureString("3") / 2f;
                count_down.text = "3";
                timer = 3.0;

                count_down_positon = world_position;
                count_down_positon.Y -= 1;
            }

            if(torch_scale == null)
            {
                setupVars();
            }

            // The explosion size is fixed here from the current strength and only recomputed by
            // upgradeDynamite.
            explosion.sprite.Scale = explosion_scale_by_type;
        }

        /// <summary>
        /// Moves an unset charge to the next DYNAMITE_TYPES value; only BUNDLE changes the sprite,
        /// and any value that reaches the default case wraps back to STICK.
        /// </summary>
        public void upgradeDynamite()
        {
            if (dynamite_set)
                return;

            dynamite_type = (DYNAMITE_TYPES)((int)dynamite_type + 1);

            switch (dynamite_type)
            {
                case DYNAMITE_TYPES.STICK:
                    break;

                case DYNAMITE_TYPES.BUNDLE:
                    sticks.sprite = SpriteHolder.dynamite_stacks;
                    break;

                case DYNAMITE_TYPES.CRATE:
                    break;

                default:
                    dynamite_type = DYNAMITE_TYPES.STICK;
                    break;
            }


            explosion.sprite.Scale = explosion_scale_by_type;
        }

        /// <summary>
        /// Starts the blast after a delay of time seconds, shaking the room and rewinding the
        /// explosion animation; the fuse calls it with 0.
        /// </summary>
        public void activate(double time)
        {
            going_off = true;
            activate_on = time;
            Camera.current_room.tremor_value += 100f;
            explosion.sprite.startSprite(0);
        }

        /// <summary>
        /// Returns false once the explosion animation has stopped running, and true in every other
        /// frame.
        /// </summary>
        public override bool update(GameTime game_time)
        {
            if(!dynamite_set)
            {
                player_waits -= game_time.ElapsedGameTime.TotalSeconds;
                if(player_waits < 0)
                {
                    ticking = Game1.music_player.getSound("DynPlace");
                    ticking.Play();
                    dungeon.player.current_stick = null;
                    dynamite_set = true;
                }
                else
                {
                    // Nothing else runs during the placement wait, so the fuse does not burn and
                    // ticking is always assigned before the going_off branch reads it.
                    return true;
                }
            }

            if(going_off)
            {
                if (activate_on <= 0)
                {
                    // The placing cue is stopped and disposed on the first explosion frame; the
                    // IsDisposed checks make the repeats in later frames do nothing.
                    if(!ticking.IsDisposed && ticking.IsPlaying)
                        ticking.Stop(AudioStopOptions.Immediate);
                    if(!ticking.IsDisposed)
                        ticking.Dispose();

                    active = true;
                    explosion.sprite.update(game_time);

                    // Adds more shaking every frame the explosion animates, on top of the single
                    // 100 added by activate.
                    Camera.current_room.tremor_value += 20.0;

                    // Damage is applied at frame 3 of the animation, not at its start.
                    if (!exploded && (explosion.sprite.CurrentFrame >= 3))
                    {
                        Game1.music_player.playSound(cue_boom_name);
                        dungeon.player.dynamite_on_screen--;
                        exploded = true;
                        explode();
                    }

                    if (!explosion.sprite.running)
                        return false;
                }
                else
                {
                    activate_on -= game_time.ElapsedGameTime.TotalSeconds;
                }
            }
            else if(!dungeon.player.collected_dynamite_detonator)
            {
                // Fuse countdown; when it reaches zero the charge starts going off with no extra
                // delay.
                timer -= game_time.ElapsedGameTime.TotalSeconds;
                if (timer <= 0.0)
                    activate(0);
            }
            return true;
        }

        /// <summary>
        /// Applies the blast to the current room of this charge's floor: killable pieces in range
        /// die with the dynamite type as the cause, others play a sound, nearby buried items are
        /// uncovered, and the player dies if close enough.
        /// </summary>
        private void explode()
        {
            Floor floor_cur = dungeon.floors[floor];
            List<BoardPiece> pieces = floor_cur.current_room.pieces_in_room;
            List<Pickup> buried_items = new List<Pickup>(4);

            // Buried items are gathered first, so only those buried before the blast are tested
            // below.
            for (int i2 = 0; i2 < floor_cur.current_room.items_in_room.Count; i2++)
            {
                if (floor_cur.current_room.items_in_room[i2].is_buried)
                    buried_items.Add(floor_cur.current_room.items_in_room[i2]);
            }

            for(int i = 0; i < pieces.Count; i++)
            {
                if(InKillZoneCircle(ref pieces[i].world_position, pieces[i].bp_radius, world_position))
                {
                    if(pieces[i].Destroyable)
                        pieces[i].onDeath((int)this.dynamite_type);
                    else
                    {
                        Game1.music_player.playSound("Invincible");
                    }
                }
            }


            Vector2 item_pos = new Vector2();
            for(int i = 0; i < buried_items.Count; i++)
            {
                // Item grid cells are turned into world coordinates at 60 units per cell and
                // tested with a radius of 30.
                item_pos.X = buried_items[i].position.X * 60;
                item_pos.Y = buried_items[i].position.Y * 60;
                buried_items[i].is_buried = !InKillZoneCircle(ref item_pos, 30f, this.world_position);

                if(!buried_items[i].is_buried)
                {
                    buried_items[i].playSound();
                }
            }


            // The player is tested against the radius of 30 plus deathRadius.
            if(InKillZoneCircle(ref dungeon.player.position_current_vect, 30f, world_position))
            {
                dungeon.player.onDeath(BoardPieces.Player.death_by_dynamite);
            }

        }

        /// <summary>
        /// Tests whether a point lies within bp_radius plus deathRadius of the charge, comparing
        /// squared distances so no square root is needed. For example, at strength 0 with bp_radius
        /// 30 the limit is 100, and an offset of (60, 80) gives 3600 + 6400 = 10000, which counts
        /// as inside because the test is inclusive.
        /// </summary>
        protected bool InKillZoneCircle(ref Vector2 unit_position, float bp_radius, Vector2 dynamite_position)
        {
            float dx, dy, r2;

            Vector2 delta = unit_position - dynamite_position;
            
            dx = delta.X * delta.X;
            dy = delta.Y * delta.Y;

            r2 = bp_radius + deathRadius;
            r2 *= r2;

            return dx + dy <= r2;
        }

        public override void drawBase(List<DrawData> items)
        {
            if (active)
            {
                return;
            }



            // The countdown is shown only while the fuse is burning, and its text is rebuilt only
            // when the whole-second value changes.
            if(!dungeon.player.collected_dynamite_detonator && !going_off)
            {
                if ((int)Math.Ceiling(timer) != cur_timer)
                {
                    count_down.text = ((int)Math.Ceiling(timer)).ToString();
                    cur_timer = (int)Math.Ceiling(timer);
                }
                // Grows as the fuse runs down: timer 3.0 gives (3 - 3) / 3 = 0 and scale 0.2,
                // timer 2.5 gives 1/3 and about 0.47, and timer 0.5 gives 1.0.
                count_down.scale = MathHelper.Lerp(0.2f, 1f, (3f - (float)Math.Floor(timer)) / 3f);
                count_down.position = Camera.worldToScreenPosition(world_position);
                count_down.position.Y -= 30f;
                dungeon.layer_floor_font.Add(count_down);
            }


            sticks.draw_position = Camera.worldToScreenPosition(world_position);
            items.Add(sticks);
        }

        /// <summary>
        /// Draws the explosion and a light that follows its frame, sized by the table, times 4,
        /// times the strength scale.
        /// </summary>
        public override void drawTop(List<DrawData> explosions)
        {
            if (!active)
            {
                return;
            }

            explosion.draw_position = Camera.worldToScreenPosition(world_position);
            explosions.Add(explosion);

            torch.sprite.Scale = torch_scale[explosion.sprite.CurrentFrame] * 4f * torch_scale_by_type;
            torch.sprite.color = torch_color[explosion.sprite.CurrentFrame];
            // The blue channel alone is boosted by the strength brightness and clamped to the byte
            // range, for example 255 * 1.2 is capped at 255.
            torch.sprite.color.B = (byte)MathHelper.Clamp(((float)torch_color[explosion.sprite.CurrentFrame].B) * torch_brightness_by_type, 0f, 255f);
            torch.draw_position = explosion.sprite.position;
            dungeon.layer_torch.Add(torch);
        }
    }
}
