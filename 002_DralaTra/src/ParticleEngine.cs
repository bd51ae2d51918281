/*
 * Runs the game's particle effects out of fixed-size pools that are filled once at load and then
 * recycled as ring buffers. Add methods write a particle's sprite, motion, life, scale and colour
 * into the slot at a pool's newest index, then step that index forward, wrapping at the pool's
 * length. Each update call advances only half of the pools, alternating between a top group and a
 * bottom group, and gives each group the time gathered since that group last ran. Draw calls walk
 * each pool from its oldest index to its newest: drawBelowUnit covers the bottom dust and boss jet
 * flame, drawAbove covers the other seven pools, and drawLight handles lit sprites for six pools.
 * The constructor loads everything the other methods use, and after dispose every pool is null.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using DorlaLin;

namespace DralaTra
{
    /// <summary>
    /// Holds nine particle rings and ten four-frame sprite arrays as instance state, with one
    /// Random instance supplying every jitter value.
    /// </summary>
    public class ParticleEngine
    {
        /// <summary>
        /// Cue name passed to Game1.music_player.playSound by addExplosionParticle.
        /// </summary>
        private const string dyna_cue = "DynEx";

        //All the particle sprites used
        private Sprite[] particles_top; 
        private Sprite[] particles_bot;
        private Sprite[] particles_exp;
        private Sprite[] particles_dust;
        private Sprite[] particles_blue_flame_top;
        private Sprite[] particles_red_flame_top;
        private Sprite[] particles_blue_flame_bot;
        private Sprite[] particles_red_flame_bot;
        /// <summary>
        /// Light frames are only ever assigned as lit_sprite values, and only blue versions exist,
        /// so angry red flames still get blue light frames.
        /// </summary>
        private Sprite[] particles_blue_flame_top_light;
        private Sprite[] particles_blue_flame_bot_light;
         
        /// <summary>
        /// Created in loadParticles rather than in a field initializer, so it exists only after
        /// loading has run.
        /// </summary>
        private Random random;

        //Particle pools
        private Particle[] top_particles;
        /// <summary>
        /// Shared by addGasBlastBotParticle and addGasBlastDeathParticle, so both kinds of particle
        /// are ticked and drawn together.
        /// </summary>
        private Particle[] bot_particles;
        /// <summary>
        /// Fairy ring whose slots are FairyParticle objects set up once at load with their own
        /// sprites and a blue lit sprite.
        /// </summary>
        private Particle[] other_particle;
        /// <summary>
        /// Each boss ring takes both flame particles and blast puffs, which share its slots and its
        /// draw order.
        /// </summary>
        private Particle[] boss_particles_top;
        private Particle[] boss_particles_bot;
        private Particle[] dust_top;
        private Particle[] dust_bot;
        /// <summary>
        /// Jet flames have their own 50-slot ring, which is drawn below units rather than above
        /// them.
        /// </summary>
        private Particle[] boss_jet_flame;

        private Particle[] explosion_particles;

        //Various Oldest/Newest indices for particle arrays
        private int exp_newest_particle;
        /// <summary>
        /// Each pool is a ring. Live particles sit from the oldest index up to, but not including,
        /// the newest, and the range wraps past the end when newest is smaller than oldest. Add
        /// methods move only newest, and update methods move only oldest. Equal indices mean empty,
        /// so after exactly Length adds with no expiries the ring reads as empty. Adding more than
        /// Length particles before older ones expire reuses slots that are still in the live range.
        /// </summary>
        private int exp_oldest_particle;
        private int bjf_newest_particle;
        private int bjf_oldest_particle;
        private int dut_newest_particle;
        private int dut_oldest_particle;
        private int dub_newest_particle;
        private int dub_oldest_particle;
        private int bst_newest_particle;
        private int bst_oldest_particle;
        private int bsb_newest_particle;
        private int bsb_oldest_particle;

        /// <summary>
        /// Flips on every update call. True runs the top group and false runs the bottom group. It
        /// starts false, so the first call runs the top group.
        /// </summary>
        private bool update_top;
        private int top_newest_particle;
        private int top_oldest_particle;
        private int bot_newest_particle;
        private int bot_oldest_particle;
        private int other_oldest_particle;
        private int other_newest_particle;

        /// <summary>
        /// Seconds gathered for each group since it last ran. Both values grow on every update
        /// call, but each is zeroed only when its own group runs. At a steady 1/60 s per frame,
        /// each group therefore receives about 2/60 s on every second call.
        /// </summary>
        private double top_time;
        private double bot_time;

        /// <summary>
        /// Toggled by each addExplosionParticle call. The cue plays only when the toggle lands on
        /// true, which is the first explosion and then every other one.
        /// </summary>
        private bool play_sound;

        /// <summary>
        /// Loading happens here, so a newly built engine already has its sprites, pools and random
        /// source, and every other method relies on them.
        /// </summary>
        public ParticleEngine(ContentManager content)
        {
            loadParticles(content);
        }

        /// <summary>
        /// Creates the random source, allocates and fills every pool, and cuts the sheet into the
        /// frame arrays. The pools are replaced but the newest and oldest indices are not reset. On
        /// a second call the old indices stay in range only because the pool sizes set here never
        /// change.
        /// </summary>
        public void loadParticles(ContentManager content)
        {        
            // Every plain particle frame comes from this one texture. Each cut is 60 by 57 pixels;
            // columns are 60 apart and rows are placed by the Y values set in the loop below.
            Texture2D particles = content.Load<Texture2D>("sheet/particles");
            Rectangle frame = new Rectangle(0, 0, 60, 57);

            random = new Random();

            // These capacities cap how many particles of each kind can be live at once. Every
            // index step and every loop reads the array's Length, so these sizes are the only
            // place the capacities are set.
            top_particles = new Particle[300];
            bot_particles = new Particle[300];
            other_particle = new Particle[15];
            boss_particles_bot = new Particle[300];
            boss_particles_top = new Particle[300];
            explosion_particles = new Particle[20];
            boss_jet_flame = new Particle[50];
            dust_top = new Particle[200];
            dust_bot = new Particle[300];

            // Each fairy slot gets its own copySprite result, because addFairyParticle later
            // restarts, rescales and recolours that slot's sprite in place.
            for (int i = 0; i < other_particle.Length; i++)
            {
                other_particle[i] = new FairyParticle();
                other_particle[i].sprite = SpriteHolder.item_fairy_dust.copySprite();
                other_particle[i].lit_sprite = SpriteHolder.item_fairy_dust.copySprite();
                // Tints the lit sprite to pure blue (red and green zero, blue 0.75). has_light is
                // set only here, because addFairyParticle never writes it.
                other_particle[i].lit_sprite.color = new Color(0f, 0f, .75f);
                other_particle[i].has_light = true;
            }
            // These pools start with bare Particle objects and no sprite. An add method assigns a
            // frame each time a slot is reused.
            for (int i = 0; i < top_particles.Length; i++)
            {
                top_particles[i] = new Particle();
            }
            for (int i = 0; i < boss_jet_flame.Length; i++)
            {
                boss_jet_flame[i] = new Particle();
            }
            for (int i = 0; i < dust_top.Length; i++)
            {
                dust_top[i] = new Particle();
            }
            for (int i = 0; i < dust_bot.Length; i++)
            {
                dust_bot[i] = new Particle();
            }
            for (int i = 0; i < boss_particles_top.Length; i++)
            {
                boss_particles_top[i] = new Particle();
            }
            for (int i = 0; i < boss_particles_bot.Length; i++)
            {
                boss_particles_bot[i] = new Particle();
            }
            for(int i = 0; i < bot_particles.Length; i++)
            {
                bot_particles[i] = new Particle();
            }
            // Explosion slots are FairyParticle objects, each holding its own copy of the
            // explosion sprite, which addExplosionParticle restarts from frame 0. No lit sprite or
            // has_light is set for them here.
            for (int i = 0; i < explosion_particles.Length; i++)
            {
                explosion_particles[i] = new FairyParticle();
                explosion_particles[i].sprite = SpriteHolder.dynomite_explosion.copySprite();
            }
            // Ten frame arrays of four entries each. The loop below fills index i of every array
            // from column i of the sheet.
            particles_bot = new Sprite[4];
            particles_top = new Sprite[4];
            particles_exp = new Sprite[4];
            particles_dust = new Sprite[4];
            particles_blue_flame_top = new Sprite[4];
            particles_blue_flame_bot = new Sprite[4];
            particles_red_flame_top = new Sprite[4];
            particles_red_flame_bot = new Sprite[4];
            particles_blue_flame_bot_light = new Sprite[4];
            particles_blue_flame_top_light = new Sprite[4];
            // The bound is particles_exp.Length, which matches every other frame array because all
            // of them are built with size 4.
            for (int i = 0; i < particles_exp.Length; i++)
            {
                // Column offset: i = 0 to 3 gives X = 0, 60, 120 and 180. Only Y changes between
                // cuts, so a single Rectangle value serves for every row.
                frame.X = 60 * i;
                frame.Y = 0;
                particles_top[i] = new Sprite(particles, 1, 1f, new Rectangle[] { frame }, new Vector2[] { }, false, 0f, 1f, 0, Color.White, "54", 3f);
                particles_top[i].setOriginCenter();
                frame.Y = 60;
                particles_bot[i] = new Sprite(particles, 1, 1f, new Rectangle[] { frame }, new Vector2[] { }, false, 0f, 1f, 0, Color.White, "54", 3f);
                particles_bot[i].setOriginCenter();
                // Explosion-style frames reuse the bottom-row cut instead of having a row of their
                // own.
                particles_exp[i] = particles_bot[i].copySprite();
                frame.Y = 120;
                particles_dust[i] = new Sprite(particles, 1, 1f, new Rectangle[] { frame }, new Vector2[] { }, false, 0f, 1f, 0, Color.White, "54", 3f);
                particles_dust[i].setOriginCenter();
                
                // The rows from here start at 181 and step by 60: 181, 241, 301, 361, 421 and 481.
                // They give the blue flame frames in light and normal forms, then the red flame
                // frames.
                frame.Y = 181;
                particles_blue_flame_top_light[i] = new Sprite(particles, 1, 1f, new Rectangle[] { frame }, new Vector2[] { }, false, 0f, 1f, 0, Color.White, "54", 3f);
                particles_blue_flame_top_light[i].setOriginCenter();
                frame.Y = 241;
                particles_blue_flame_top[i] = new Sprite(particles, 1, 1f, new Rectangle[] { frame }, new Vector2[] { }, false, 0f, 1f, 0, Color.White, "54", 3f);
                particles_blue_flame_top[i].setOriginCenter();
                frame.Y = 301;
                particles_blue_flame_bot_light[i] = new Sprite(particles, 1, 1f, new Rectangle[] { frame }, new Vector2[] { }, false, 0f, 1f, 0, Color.White, "54", 3f);
                particles_blue_flame_bot_light[i].setOriginCenter();
                frame.Y = 361;
                particles_blue_flame_bot[i] = new Sprite(particles, 1, 1f, new Rectangle[] { frame }, new Vector2[] { }, false, 0f, 1f, 0, Color.White, "54", 3f);
                particles_blue_flame_bot[i].setOriginCenter();
                // The red bottom row (481) is cut before the red top row (421). The order does not
                // matter, because each Sprite takes its own copy of frame in the new array right
                // after Y is set.
                frame.Y = 481;
                particles_red_flame_bot[i] = new Sprite(particles, 1, 1f, new Rectangle[] { frame }, new Vector2[] { }, false, 0f, 1f, 0, Color.White, "54", 3f);
                particles_red_flame_bot[i].setOriginCenter();
                frame.Y = 421;
                particles_red_flame_top[i] = new Sprite(particles, 1, 1f, new Rectangle[] { frame }, new Vector2[] { }, false, 0f, 1f, 0, Color.White, "54", 3f);
                particles_red_flame_top[i].setOriginCenter();
            }

        }

        /// <summary>
        /// Spawns one boss flame in the top boss ring, which is drawn above units. fire_level
        /// scales both the flame's speed and its size. angry swaps in the red flame frame but keeps
        /// the blue light frame.
        /// </summary>
        public void addBossBlueFireTopParticle(Vector2 position, float fire_level, bool angry)
        {
            // One random column (0 to 3) is used for both the flame frame and its light frame, so
            // the two stay matched.
            int particle_num = random.Next(0, particles_blue_flame_top.Length);
            if (!angry)
            {
                boss_particles_top[bst_newest_particle].sprite = particles_blue_flame_top[particle_num];
                boss_particles_top[bst_newest_particle].lit_sprite = particles_blue_flame_top_light[particle_num];
            }
            else
            {
                boss_particles_top[bst_newest_particle].sprite = particles_red_flame_top[particle_num];
                boss_particles_top[bst_newest_particle].lit_sprite = particles_blue_flame_top_light[particle_num];
            }
            // Top flames carry a lit_sprite, but has_light is false here, unlike the bottom flames
            // and jet flames.
            boss_particles_top[bst_newest_particle].has_light = false;
            boss_particles_top[bst_newest_particle].light_scale_offset = 2.5f;
            // A random whole-degree angle from 0 to 359 sets the direction, and the result is
            // multiplied by fire_level * 5, so fire_level 0 gives no motion.
            boss_particles_top[bst_newest_particle].force = LORVOZAMathHelper.directionByAngle(random.Next(0, 360), true) * fire_level * 5;
            boss_particles_top[bst_newest_particle].rel_position = position;
            boss_particles_top[bst_newest_particle].life = 0.4f;
            // Size is a base of 1 plus 0.1 per fire level, times a jitter from 0.875 up to 1.125.
            // At fire_level 2 that is 1.2 times the jitter, so from 1.05 to just under 1.35.
            boss_particles_top[bst_newest_particle].scale = (1 + fire_level*0.1f) * ((float)random.NextDouble() * 0.25f + 0.875f);
            boss_particles_top[bst_newest_particle].color = new Color(.9f, 0.9f, 0.9f, 0.9f);
            boss_particles_top[bst_newest_particle].color_decay = 1f;
            // scale_decay is set to the starting scale, so a larger flame gets a proportionally
            // larger decay value.
            boss_particles_top[bst_newest_particle].scale_decay = boss_particles_top[bst_newest_particle].scale;
            // Steps the ring's newest index. At 299 it wraps to 0.
            bst_newest_particle = (bst_newest_particle + 1) % boss_particles_top.Length;
        }

        /// <summary>
        /// Bottom-ring version of the boss flame. It is drawn in drawAbove before the top group and
        /// lit in drawLight, since has_light is true. It lives 0.5 s instead of 0.4 s, starts
        /// dimmer at 0.75 and has a slower colour decay of 0.5.
        /// </summary>
        public void addBossBlueFireBotParticle(Vector2 position, float fire_level, bool angry)
        {
            int particle_num = random.Next(0, particles_blue_flame_bot.Length);
            if (!angry)
            {
                boss_particles_bot[bsb_newest_particle].sprite = particles_blue_flame_bot[particle_num];
                boss_particles_bot[bsb_newest_particle].lit_sprite = particles_blue_flame_bot_light[particle_num];
            }
            else
            {
                boss_particles_bot[bsb_newest_particle].sprite = particles_red_flame_bot[particle_num];
                boss_particles_bot[bsb_newest_particle].lit_sprite = particles_blue_flame_bot_light[particle_num];
            }
            boss_particles_bot[bsb_newest_particle].has_light = true;
            boss_particles_bot[bsb_newest_particle].light_scale_offset = 2.5f;
            boss_particles_bot[bsb_newest_particle].force = LORVOZAMathHelper.directionByAngle(random.Next(0, 360), true) * fire_level * 5;
            boss_particles_bot[bsb_newest_particle].rel_position = position;
            boss_particles_bot[bsb_newest_particle].life = 0.5f;
            // The base gets an extra 0.1: fire_level 2 gives 1.3 times the 0.875 to 1.125 jitter,
            // so roughly 1.14 to 1.46.
            boss_particles_bot[bsb_newest_particle].scale = (1 + fire_level * 0.1f + 0.1f) * ((float)random.NextDouble() * 0.25f + 0.875f);
            boss_particles_bot[bsb_newest_particle].color = new Color(.75f, 0.75f, .75f, .75f);
            boss_particles_bot[bsb_newest_particle].color_decay = 0.5f;
            boss_particles_bot[bsb_newest_particle].scale_decay = boss_particles_bot[bsb_newest_particle].scale;
            bsb_newest_particle = (bsb_newest_particle + 1) % boss_particles_bot.Length;

        }

        /// <summary>
        /// Spawns a jet flame into the ring drawn below units. It mixes top-row and bottom-row
        /// flame frames and moves much faster than the other boss flames.
        /// </summary>
        public void addBossBlueFireJet(Vector2 position, float fire_level, bool angry)
        {
            int particle_num = random.Next(0, particles_blue_flame_bot.Length);
            if (!angry)
            {
                // NextDouble lies in [0, 1), so values above 0.75 pick the top-row frames about a
                // quarter of the time and the bottom-row frames otherwise.
                if (random.NextDouble() > 0.75)
                {
                    boss_jet_flame[bjf_newest_particle].lit_sprite = particles_blue_flame_top_light[particle_num];
                    boss_jet_flame[bjf_newest_particle].sprite = particles_blue_flame_top[particle_num];
                }
                else
                {
                    boss_jet_flame[bjf_newest_particle].lit_sprite = particles_blue_flame_bot_light[particle_num];
                    boss_jet_flame[bjf_newest_particle].sprite = particles_blue_flame_bot[particle_num];
                }
            }
            else
            {
                if (random.NextDouble() > 0.75)
                {
                    boss_jet_flame[bjf_newest_particle].lit_sprite = particles_blue_flame_top_light[particle_num];
                    boss_jet_flame[bjf_newest_particle].sprite = particles_red_flame_top[particle_num];
                }
                else
                {
                    boss_jet_flame[bjf_newest_particle].lit_sprite = particles_blue_flame_bot_light[particle_num];
                    boss_jet_flame[bjf_newest_particle].sprite = particles_red_flame_bot[particle_num];
                }
            }
            boss_jet_flame[bjf_newest_particle].has_light = true;
            boss_jet_flame[bjf_newest_particle].light_scale_offset = 2f;
            // Uses the same random-angle direction as the other boss flames, but multiplied by
            // fire_level * 60, twelve times their factor of 5.
            boss_jet_flame[bjf_newest_particle].force = LORVOZAMathHelper.directionByAngle(random.Next(0, 360), true) * fire_level * 60;
            boss_jet_flame[bjf_newest_particle].rel_position = position;
            boss_jet_flame[bjf_newest_particle].life = 0.5f;
            // Keeps jet flames small: fire_level 1 gives 0.4 times the 0.875 to 1.125 jitter, so
            // 0.35 to 0.45. At fire_level 0, 0.2 times the jitter remains.
            boss_jet_flame[bjf_newest_particle].scale = (0.1f + fire_level * 0.2f + 0.1f) * ((float)random.NextDouble() * 0.25f + 0.875f);
            boss_jet_flame[bjf_newest_particle].color = new Color(.75f, 0.75f, .75f, .75f);
            boss_jet_flame[bjf_newest_particle].color_decay = 0.5f;
            // A fixed negative decay value, where the other boss flames use their positive
            // starting scale. The dust and gas particles also use negative values.
            boss_jet_flame[bjf_newest_particle].scale_decay = -4;
            bjf_newest_particle = (bjf_newest_particle + 1) % boss_jet_flame.Length;

        }

        /// <summary>
        /// Spawns a still, unlit blast puff into the same top boss ring the top flames use. Both
        /// kinds live 0.4 s there.
        /// </summary>
        public void addBossBlastTopParticle(Vector2 position)
        {
            boss_particles_top[bst_newest_particle].sprite = particles_top[random.Next(0, particles_top.Length)];
            // Slots are reused, so the light frame left by an earlier flame in this slot is
            // cleared here.
            boss_particles_top[bst_newest_particle].lit_sprite = null;
            boss_particles_top[bst_newest_particle].has_light = false;
            boss_particles_top[bst_newest_particle].force = Vector2.Zero;
            boss_particles_top[bst_newest_particle].rel_position = position;
            boss_particles_top[bst_newest_particle].life = 0.4f;
            boss_particles_top[bst_newest_particle].scale = 1;
            boss_particles_top[bst_newest_particle].color = new Color(.9f, 0.9f, 0.9f, 0.9f);
            boss_particles_top[bst_newest_particle].color_decay = 1f;
            boss_particles_top[bst_newest_particle].scale_decay = 0.6f;
            bst_newest_particle = (bst_newest_particle + 1) % boss_particles_top.Length;
        }

        /// <summary>
        /// Bottom counterpart of the blast puff. It shares boss_particles_bot with the bottom
        /// flames and clears has_light and lit_sprite, so a reused flame slot stops drawing light.
        /// </summary>
        public void addBossBlastBotParticle(Vector2 position)
        {
            boss_particles_bot[bsb_newest_particle].sprite = particles_top[random.Next(0, particles_bot.Length)];
            boss_particles_bot[bsb_newest_particle].has_light = false;
            boss_particles_bot[bsb_newest_particle].force = Vector2.Zero;
            boss_particles_bot[bsb_newest_particle].lit_sprite = null;
            boss_particles_bot[bsb_newest_particle].rel_position = position;
            boss_particles_bot[bsb_newest_particle].life = 0.5f;
            boss_particles_bot[bsb_newest_particle].scale = 1.4f;
            boss_particles_bot[bsb_newest_particle].color = new Color(.75f, 0.75f, .75f, .75f);
            boss_particles_bot[bsb_newest_particle].color_decay = 0.5f;
            boss_particles_bot[bsb_newest_particle].scale_decay = 1.4f;
            bsb_newest_particle = (bsb_newest_particle + 1) % boss_particles_bot.Length;
        }

        /// <summary>
        /// Drops every frame array and pool. Any later add, update or draw call then reads a null
        /// array and throws a NullReferenceException, unless loadParticles runs first.
        /// </summary>
        public void dispose()
        {
            particles_top = null;
            particles_bot = null;
            particles_exp = null;
            particles_dust = null;
            particles_blue_flame_top = null;
            particles_red_flame_top = null;
            particles_blue_flame_bot = null;
            particles_red_flame_bot = null;
            particles_blue_flame_top_light = null;
            particles_blue_flame_bot_light = null;

            top_particles = null;
            bot_particles = null;
            other_particle = null;
            boss_particles_top = null;
            boss_particles_bot = null;
            dust_top = null;
            dust_bot = null;
            boss_jet_flame = null;
            explosion_particles = null;

        }

        /// <summary>
        /// Adds a faint, small dust puff to the top or bottom dust ring. Compared with
        /// addDustParticle, it spreads less around position, starts smaller and darker, and has a
        /// smaller scale_decay magnitude.
        /// </summary>
        public void addLightDustParticle(Vector2 position, Vector2 base_force, bool top)
        {

            if (top)
            {
                dust_top[dut_newest_particle].sprite = particles_dust[random.Next(0, particles_dust.Length)];
                // Random.Next excludes its upper bound, so Next(-5, 6) adds a whole-number jitter
                // from -5 to 5 on each axis to the caller's base force.
                dust_top[dut_newest_particle].force = base_force + new Vector2(random.Next(-5, 6), random.Next(-5, 6));
                dust_top[dut_newest_particle].rel_position = position + new Vector2(random.Next(-5, 6), random.Next(-5, 6));
                dust_top[dut_newest_particle].life = 3f;
                // Scale runs from 0.5 up to 1.0.
                dust_top[dut_newest_particle].scale = (float)random.NextDouble() * 0.5f + 0.5f;
                dust_top[dut_newest_particle].color = new Color(.25f, 0.25f, 0.25f, 0.25f);
                dust_top[dut_newest_particle].color_decay = (float)random.NextDouble() * 0.10f + 0.15f;
                // A negative decay value whose magnitude runs from 0.5 up to 1.5.
                dust_top[dut_newest_particle].scale_decay = -((float)random.NextDouble() * 1f + 0.5f);
                dut_newest_particle = (dut_newest_particle + 1) % dust_top.Length;
            }
            else
            {
                dust_bot[dub_newest_particle].sprite = particles_dust[random.Next(0, particles_dust.Length)];
                dust_bot[dub_newest_particle].force = base_force + new Vector2(random.Next(-5, 6), random.Next(-5, 6));
                dust_bot[dub_newest_particle].rel_position = position + new Vector2(random.Next(-5, 5), random.Next(-5, 5));
                dust_bot[dub_newest_particle].life = 3f;
                dust_bot[dub_newest_particle].scale = (float)random.NextDouble() * 0.5f + 0.5f;
                // Bottom light dust starts slightly brighter (0.3) than top light dust (0.25).
                dust_bot[dub_newest_particle].color = new Color(.3f, 0.3f, 0.3f, 0.3f);
                dust_bot[dub_newest_particle].color_decay =  (float)random.NextDouble() * 0.10f + 0.15f;
                dust_bot[dub_newest_particle].scale_decay = -((float)random.NextDouble() * 1f + 0.5f);
                dub_newest_particle = (dub_newest_particle + 1) % dust_bot.Length;
            }
        }

        /// <summary>
        /// Heavier dust puff, placed up to 20 pixels either way of position, with scale 1.25 to
        /// 1.75, colour 0.5 and a decay magnitude of 0.75 to 2.25. When top is true it goes to
        /// dust_top, drawn in drawAbove; otherwise to dust_bot, drawn in drawBelowUnit.
        /// </summary>
        public void addDustParticle(Vector2 position, Vector2 base_force, bool top)
        {

            if (top)
            {
                dust_top[dut_newest_particle].sprite = particles_dust[random.Next(0, particles_dust.Length)];
                dust_top[dut_newest_particle].force = base_force + new Vector2(random.Next(-5, 6), random.Next(-5, 6));
                // Next(-20, 21) places the puff anywhere in a 41 by 41 pixel square centred on
                // position.
                dust_top[dut_newest_particle].rel_position = position + new Vector2(random.Next(-20, 21), random.Next(-20, 21));
                dust_top[dut_newest_particle].life = 3f;
                dust_top[dut_newest_particle].scale = (float)random.NextDouble() * 0.5f + 1.25f;
                dust_top[dut_newest_particle].color = new Color(.5f, 0.5f, 0.5f, 0.5f);
                dust_top[dut_newest_particle].color_decay = (float)random.NextDouble() * 0.10f + 0.15f;
                dust_top[dut_newest_particle].scale_decay = -((float)random.NextDouble() * 1.5f + 0.75f);
                dut_newest_particle = (dut_newest_particle + 1) % dust_top.Length;
            }
            else
            {
                dust_bot[dub_newest_particle].sprite = particles_dust[random.Next(0, particles_dust.Length)];
                dust_bot[dub_newest_particle].force = base_force + new Vector2(random.Next(-5, 6), random.Next(-5, 6));
                dust_bot[dub_newest_particle].rel_position = position + new Vector2(random.Next(-20, 21), random.Next(-20, 21));
                dust_bot[dub_newest_particle].life = 3f;
                dust_bot[dub_newest_particle].scale = (float)random.NextDouble() * 0.5f + 1.25f;
                dust_bot[dub_newest_particle].color = new Color(.5f, 0.5f, 0.5f, 0.5f);
                dust_bot[dub_newest_particle].color_decay = (float)random.NextDouble() * 0.10f + 0.15f;
                dust_bot[dub_newest_particle].scale_decay = -((float)random.NextDouble() * 1.5f + 0.75f);
                dub_newest_particle = (dub_newest_particle + 1) % dust_bot.Length;
            }
        }

        /// <summary>
        /// Writes into the bottom gas ring with the caller's force and the explosion-style frames
        /// cut from the bottom row. The particle starts tiny, at scale 0 to 0.15, with a decay
        /// value of -2 to -4, and lives 2 s.
        /// </summary>
        public void addGasBlastDeathParticle(Vector2 position, Vector2 force)
        {
            bot_particles[bot_newest_particle].sprite = particles_exp[random.Next(0, particles_exp.Length)];
            bot_particles[bot_newest_particle].force = force;
            bot_particles[bot_newest_particle].rel_position = position;
            bot_particles[bot_newest_particle].life = 2f;
            bot_particles[bot_newest_particle].scale = (float)random.NextDouble() * 0.15f;
            bot_particles[bot_newest_particle].color = new Color(.5f, 0.5f, 0.5f, .5f);
            bot_particles[bot_newest_particle].color_decay = (float)random.NextDouble() * 0.25f + 0.25f;
            bot_particles[bot_newest_particle].scale_decay = -((float)random.NextDouble() * 2f + 2f);
            bot_newest_particle = (bot_newest_particle + 1) % bot_particles.Length;
        }

        /// <summary>
        /// Stationary bottom gas puff with zero force, scale 0.5 to 1.0, colour 0.6 and a life of
        /// 1.615 s.
        /// </summary>
        public void addGasBlastBotParticle(Vector2 position)
        {
            bot_particles[bot_newest_particle].sprite = particles_bot[random.Next(0, particles_bot.Length)];
            bot_particles[bot_newest_particle].force = Vector2.Zero;
            bot_particles[bot_newest_particle].rel_position = position;
            bot_particles[bot_newest_particle].life = 1.615f;
            bot_particles[bot_newest_particle].scale =  (float)random.NextDouble() * 0.5f + 0.5f;
            bot_particles[bot_newest_particle].color = new Color(.6f, 0.6f, .6f, .6f);
            bot_particles[bot_newest_particle].color_decay = (float)random.NextDouble() * 0.25f + 0.25f;
            bot_particles[bot_newest_particle].scale_decay = -((float)random.NextDouble() * 1.5f + 1.5f);
            bot_newest_particle = (bot_newest_particle + 1) % bot_particles.Length;
        }

        /// <summary>
        /// Stationary top gas puff at full white, with scale 1.0 to 1.15, colour decay 0.5 to 0.85
        /// and a life of 1.5 s. This is the only method that writes to top_particles.
        /// </summary>
        public void addGasBlastTopParticle(Vector2 position)
        {
            top_particles[top_newest_particle].sprite = particles_top[random.Next(0, particles_top.Length)];
            top_particles[top_newest_particle].force = Vector2.Zero;
            top_particles[top_newest_particle].rel_position = position;
            top_particles[top_newest_particle].life = 1.5f;
            top_particles[top_newest_particle].scale = (float)random.NextDouble() * 0.15f + 1f;
            top_particles[top_newest_particle].color = Color.White;
            top_particles[top_newest_particle].color_decay = (float)random.NextDouble() * 0.35f + 0.5f;
            top_particles[top_newest_particle].scale_decay = -((float)random.NextDouble() * 1f + 1.25f);
            top_newest_particle = (top_newest_particle + 1) % top_particles.Length;
        }

        /// <summary>
        /// Reuses the next of the 15 fairy slots. It restarts the slot's sprite at the given frame,
        /// picks a scale from 1 up to 2 and sets a grey brightness. No life, force or decay field
        /// is written here.
        /// </summary>
        public void addFairyParticle(Vector2 position, int frame)
        {
            other_particle[other_newest_particle].sprite.startSprite(frame);
            other_particle[other_newest_particle].sprite.Scale = 1 + (float)random.NextDouble();
            
            // Next(0, 156) yields 0 to 155, so alpha spans 100 to 255 and always fits in the byte.
            other_particle[other_newest_particle].sprite.color.A = (byte)(100 + random.Next(0, 156));
            // R, G and B copy alpha, so a more opaque particle is also brighter: at alpha 100
            // every channel is 100.
            other_particle[other_newest_particle].sprite.color.R = other_particle[other_newest_particle].sprite.color.A;
            other_particle[other_newest_particle].sprite.color.G = other_particle[other_newest_particle].sprite.color.A;
            other_particle[other_newest_particle].sprite.color.B = other_particle[other_newest_particle].sprite.color.A;
            other_particle[other_newest_particle].rel_position = position;
            other_newest_particle = (other_newest_particle + 1) % other_particle.Length;
        }

        /// <summary>
        /// Starts the explosion sprite in the next of 20 slots at a random point within radius of
        /// position, with a scale from 1 up to 3. The explosion cue plays on alternate calls.
        /// </summary>
        public void addExplosionParticle(Vector2 position, int radius)
        {
            play_sound = !play_sound;
            if (play_sound)
            {
                Game1.music_player.playSound(dyna_cue);
            }
            explosion_particles[exp_newest_particle].sprite.startSprite(0);
            explosion_particles[exp_newest_particle].sprite.Scale = 1 + (float)random.NextDouble() * 2;
            // Next(-radius, radius + 1) gives an inclusive offset: radius 10 yields -10 to 10 on
            // each axis, and radius 0 leaves the point unchanged. A negative radius makes the
            // lower bound exceed the upper bound, which Random.Next rejects with an
            // ArgumentOutOfRangeException. position is a struct parameter, so the caller's value
            // is not changed.
            position.X = position.X + random.Next(-radius, radius + 1);
            position.Y = position.Y + random.Next(-radius, radius + 1);
            explosion_particles[exp_newest_particle].rel_position = position;
            exp_newest_particle = (exp_newest_particle + 1) % explosion_particles.Length;
        }

        /// <summary>
        /// Advances half the rings per call, so each ring moves every second call, using the time
        /// summed since its group last ran.
        /// </summary>
        public void update(GameTime game_time)
        {
            update_top = !update_top;

            // Trace at 1/60 s per frame: on frame 1, update_top becomes true and the top group
            // gets 1/60 s. On frame 2, the bottom group gets 2/60 s, because bot_time was not
            // reset on frame 1. From then on each group gets 2/60 s.
            top_time += game_time.ElapsedGameTime.TotalSeconds;
            bot_time += game_time.ElapsedGameTime.TotalSeconds;

            
                // The top group covers the top gas, top boss, fairy, explosion and top dust rings.
                // The bottom group covers the bottom gas, bottom boss, bottom dust and jet flame
                // rings.
                if (update_top)
                {
                    updateTopA((float)top_time);
                    updateTopB((float)top_time);
                    // Zeroing only after both calls means updateTopA and updateTopB receive the
                    // same elapsed time.
                    top_time = 0;
                }
                else
                {
                    updateBotA((float)bot_time);
                    updateBotB((float)bot_time);
                    bot_time = 0;
                }
        }

        /// <summary>
        /// Ticks the five top-group rings. For each ring, the live range runs from oldest to newest
        /// minus 1, split into two loops when it wraps past the end of the array.
        /// </summary>
        private void updateTopA(float time)
        {            
            // newest below oldest means the range wraps, running from oldest to the end and then
            // from 0 up to newest. Example with 300 slots, oldest 298 and newest 2: slots 298,
            // 299, 0 and 1.
            if (top_newest_particle < top_oldest_particle)
            {
                for (int i = top_oldest_particle; i < top_particles.Length; i++)
                {
                    // A true result counts as one expiry and moves oldest forward one slot,
                    // whichever slot returned it. The loop bounds were fixed when the loop began,
                    // so the remaining live slots are still ticked in this pass. The range stays
                    // correct as long as particles in a ring expire in the order they were added.
                    if (top_particles[i].updateParticle(time))
                    {
                        top_oldest_particle = (top_oldest_particle + 1) % top_particles.Length;
                    }
                }
                for (int i = 0; i < top_newest_particle; i++)
                {
                    if (top_particles[i].updateParticle(time))
                    {
                        top_oldest_particle = (top_oldest_particle + 1) % top_particles.Length;
                    }
                }
            }
            else
            {
                // Unwrapped case. When newest equals oldest, the loop runs zero times and the ring
                // is treated as empty.
                for (int i = top_oldest_particle; i < top_newest_particle; i++)
                {
                    if (top_particles[i].updateParticle(time))
                    {
                        top_oldest_particle = (top_oldest_particle + 1) % top_particles.Length;
                    }
                }
            }
            // Top boss ring, where top flames and blast puffs both have 0.4 s lives.
            if (bst_newest_particle < bst_oldest_particle)
            {
                for (int i = bst_oldest_particle; i < boss_particles_top.Length; i++)
                {
                    if (boss_particles_top[i].updateParticle(time))
                    {
                        bst_oldest_particle = (bst_oldest_particle + 1) % boss_particles_top.Length;
                    }
                }
                for (int i = 0; i < bst_newest_particle; i++)
                {
                    if (boss_particles_top[i].updateParticle(time))
                    {
                        bst_oldest_particle = (bst_oldest_particle + 1) % boss_particles_top.Length;
                    }
                }
            }
            else
            {
                for (int i = bst_oldest_particle; i < bst_newest_particle; i++)
                {
                    if (boss_particles_top[i].updateParticle(time))
                    {
                        bst_oldest_particle = (bst_oldest_particle + 1) % boss_particles_top.Length;
                    }
                }
            }
            // Fairy ring of 15 slots, so its newest index wraps after every 15 adds.
            if (other_newest_particle < other_oldest_particle)
            {
                for (int i = other_oldest_particle; i < other_particle.Length; i++)
                {
                    if (other_particle[i].updateParticle(time))
                    {
                        other_oldest_particle = (other_oldest_particle + 1) % other_particle.Length;
                    }
                }
                for (int i = 0; i < other_newest_particle; i++)
                {
                    if (other_particle[i].updateParticle(time))
                    {
                        other_oldest_particle = (other_oldest_particle + 1) % other_particle.Length;
                    }
                }
            }
            else
            {
                for (int i = other_oldest_particle; i < other_newest_particle; i++)
                {
                    if (other_particle[i].updateParticle(time))
                    {
                        other_oldest_particle = (other_oldest_particle + 1) % other_particle.Length;
                    }
                }

            }
            // Explosion ring of 20 slots.
            if (exp_newest_particle < exp_oldest_particle)
            {
                for (int i = exp_oldest_particle; i < explosion_particles.Length; i++)
                {
                    if (explosion_particles[i].updateParticle(time))
                    {
                        exp_oldest_particle = (exp_oldest_particle + 1) % explosion_particles.Length;
                    }
                }
                for (int i = 0; i < exp_newest_particle; i++)
                {
                    if (explosion_particles[i].updateParticle(time))
                    {
                        exp_oldest_particle = (exp_oldest_particle + 1) % explosion_particles.Length;
                    }
                }
            }
            else
            {
                for (int i = exp_oldest_particle; i < exp_newest_particle; i++)
                {
                    if (explosion_particles[i].updateParticle(time))
                    {
                        exp_oldest_particle = (exp_oldest_particle + 1) % explosion_particles.Length;
                    }
                }

            }
            // Top dust ring, written by both dust add methods when top is true.
            if (dut_newest_particle < dut_oldest_particle)
            {
                for (int i = dut_oldest_particle; i < dust_top.Length; i++)
                {
                    if (dust_top[i].updateParticle(time))
                    {
                        dut_oldest_particle = (dut_oldest_particle + 1) % dust_top.Length;
                    }
                }
                for (int i = 0; i < dut_newest_particle; i++)
                {
                    if (dust_top[i].updateParticle(time))
                    {
                        dut_oldest_particle = (dut_oldest_particle + 1) % dust_top.Length;
                    }
                }
            }
            else
            {
                for (int i = dut_oldest_particle; i < dut_newest_particle; i++)
                {
                    if (dust_top[i].updateParticle(time))
                    {
                        dut_oldest_particle = (dut_oldest_particle + 1) % dust_top.Length;
                    }
                }

            }
            
        }

        /// <summary>
        /// Bottom-group counterpart of updateTopA. It ticks the bottom gas and bottom boss rings
        /// with the same wrap handling and expiry counting.
        /// </summary>
        private void updateBotA(float time)
        {
            if (bot_newest_particle < bot_oldest_particle)
            {
                for (int i = bot_oldest_particle; i < bot_particles.Length; i++)
                {
                    if (bot_particles[i].updateParticle(time))
                    {
                        bot_oldest_particle = (bot_oldest_particle + 1) % bot_particles.Length;
                    }
                }
                for (int i = 0; i < bot_newest_particle; i++)
                {
                    if (bot_particles[i].updateParticle(time))
                    {
                        bot_oldest_particle = (bot_oldest_particle + 1) % bot_particles.Length;
                    }
                }
            }
            else
            {
                for (int i = bot_oldest_particle; i < bot_newest_particle; i++)
                {
                    if (bot_particles[i].updateParticle(time))
                    {
                        bot_oldest_particle = (bot_oldest_particle + 1) % bot_particles.Length;
                    }
                }
            }
            // Bottom boss ring, where bottom flames and bottom blast puffs both live 0.5 s.
            if (bsb_newest_particle < bsb_oldest_particle)
            {
                for (int i = bsb_oldest_particle; i < boss_particles_bot.Length; i++)
                {
                    if (boss_particles_bot[i].updateParticle(time))
                    {
                        bsb_oldest_particle = (bsb_oldest_particle + 1) % boss_particles_bot.Length;
                    }
                }
                for (int i = 0; i < bsb_newest_particle; i++)
                {
                    if (boss_particles_bot[i].updateParticle(time))
                    {
                        bsb_oldest_particle = (bsb_oldest_particle + 1) % boss_particles_bot.Length;
                    }
                }
            }
            else
            {
                for (int i = bsb_oldest_particle; i < bsb_newest_particle; i++)
                {
                    if (boss_particles_bot[i].updateParticle(time))
                    {
                        bsb_oldest_particle = (bsb_oldest_particle + 1) % boss_particles_bot.Length;
                    }
                }
            }

        }
        /// <summary>
        /// Has an empty body, so all top-group ticking happens in updateTopA.
        /// </summary>
        private void updateTopB(float time)
        {
            
        }

        /// <summary>
        /// Ticks the bottom dust and jet flame rings, the two rings that drawBelowUnit draws.
        /// </summary>
        private void updateBotB(float time)
        {
            if (dub_newest_particle < dub_oldest_particle)
            {
                for (int i = dub_oldest_particle; i < dust_bot.Length; i++)
                {
                    if (dust_bot[i].updateParticle(time))
                    {
                        dub_oldest_particle = (dub_oldest_particle + 1) % dust_bot.Length;
                    }
                }
                for (int i = 0; i < dub_newest_particle; i++)
                {
                    if (dust_bot[i].updateParticle(time))
                    {
                        dub_oldest_particle = (dub_oldest_particle + 1) % dust_bot.Length;
                    }
                }
            }
            else
            {
                for (int i = dub_oldest_particle; i < dub_newest_particle; i++)
                {
                    if (dust_bot[i].updateParticle(time))
                    {
                        dub_oldest_particle = (dub_oldest_particle + 1) % dust_bot.Length;
                    }
                }

            }
            if (bjf_newest_particle < bjf_oldest_particle)
            {
                for (int i = bjf_oldest_particle; i < boss_jet_flame.Length; i++)
                {
                    if (boss_jet_flame[i].updateParticle(time))
                    {
                        bjf_oldest_particle = (bjf_oldest_particle + 1) % boss_jet_flame.Length;
                    }
                }
                for (int i = 0; i < bjf_newest_particle; i++)
                {
                    if (boss_jet_flame[i].updateParticle(time))
                    {
                        bjf_oldest_particle = (bjf_oldest_particle + 1) % boss_jet_flame.Length;
                    }
                }
            }
            else
            {
                for (int i = bjf_oldest_particle; i < bjf_newest_particle; i++)
                {
                    if (boss_jet_flame[i].updateParticle(time))
                    {
                        bjf_oldest_particle = (bjf_oldest_particle + 1) % boss_jet_flame.Length;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the particles meant to appear beneath units. The caller chooses when in its frame
        /// this runs relative to unit drawing.
        /// </summary>
        public void drawBelowUnit(SpriteBatch sprite_batch, GameTime game_time)
        {
            drawBelow(sprite_batch, game_time);            
        }

        /// <summary>
        /// Walks the bottom dust ring and then the jet flame ring from oldest to newest, so within
        /// each ring older particles are issued first.
        /// </summary>
        private void drawBelow(SpriteBatch sb, GameTime game_time)
        {            
            
            if (dub_newest_particle < dub_oldest_particle)
            {
                for (int i = dub_oldest_particle; i < dust_bot.Length; i++)
                {
                    dust_bot[i].draw(sb);
                }
                for (int i = 0; i < dub_newest_particle; i++)
                {
                    dust_bot[i].draw(sb);
                }
            }
            else
            {
                for (int i = dub_oldest_particle; i < dub_newest_particle; i++)
                {
                    dust_bot[i].draw(sb);
                }
            }
            if (bjf_newest_particle < bjf_oldest_particle)
            {
                for (int i = bjf_oldest_particle; i < boss_jet_flame.Length; i++)
                {
                    boss_jet_flame[i].draw(sb);
                }
                for (int i = 0; i < bjf_newest_particle; i++)
                {
                    boss_jet_flame[i].draw(sb);
                }
            }
            else
            {
                for (int i = bjf_oldest_particle; i < bjf_newest_particle; i++)
                {
                    boss_jet_flame[i].draw(sb);
                }
            }
        }
        /// <summary>
        /// Issues the bottom gas and bottom boss rings before the explosion, top gas, fairy, top
        /// boss and top dust rings, in that call order.
        /// </summary>
        public void drawAbove(SpriteBatch sprite_batch, GameTime game_time)
        {            
            drawBot(sprite_batch, game_time);            
            drawTop(sprite_batch, game_time);
        }

        /// <summary>
        /// Bottom gas ring first, then the bottom boss ring, each walked from oldest to newest.
        /// </summary>
        private void drawBot(SpriteBatch sb, GameTime game_time)
        {
            if (bot_newest_particle < bot_oldest_particle)
            {
                for (int i = bot_oldest_particle; i < bot_particles.Length; i++)
                {
                    bot_particles[i].draw(sb);
                }
                for (int i = 0; i < bot_newest_particle; i++)
                {
                    bot_particles[i].draw(sb);
                }
            }
            else
            {
                for (int i = bot_oldest_particle; i < bot_newest_particle; i++)
                {
                    bot_particles[i].draw(sb);
                }
            }
            if (bsb_newest_particle < bsb_oldest_particle)
            {
                for (int i = bsb_oldest_particle; i < boss_particles_bot.Length; i++)
                {
                    boss_particles_bot[i].draw(sb);
                }
                for (int i = 0; i < bsb_newest_particle; i++)
                {
                    boss_particles_bot[i].draw(sb);
                }
            }
            else
            {
                for (int i = bsb_oldest_particle; i < bsb_newest_particle; i++)
                {
                    boss_particles_bot[i].draw(sb);
                }
            }
          
        }
        /// <summary>
        /// In this pass explosions are issued first, then top gas, fairy, top boss and top dust.
        /// </summary>
        private void drawTop(SpriteBatch sb, GameTime game_time)
        {
            if (exp_newest_particle < exp_oldest_particle)
            {
                for (int i = exp_oldest_particle; i < explosion_particles.Length; i++)
                {
                    explosion_particles[i].draw(sb);
                }
                for (int i = 0; i < exp_newest_particle; i++)
                {
                    explosion_particles[i].draw(sb);
                }
            }
            else
            {
                for (int i = exp_oldest_particle; i < exp_newest_particle; i++)
                {
                    explosion_particles[i].draw(sb);
                }
            }
            if (top_newest_particle < top_oldest_particle)
            {
                for (int i = top_oldest_particle; i < top_particles.Length; i++)
                {
                    top_particles[i].draw(sb);
                }
                for (int i = 0; i < top_newest_particle; i++)
                {
                    top_particles[i].draw(sb);
                }
            }
            else
            {
                for (int i = top_oldest_particle; i < top_newest_particle; i++)
                {
                    top_particles[i].draw(sb);
                }
            }
            if (other_newest_particle < other_oldest_particle)
            {
                for (int i = other_oldest_particle; i < other_particle.Length; i++)
                {
                    other_particle[i].draw(sb);
                }
                for (int i = 0; i < other_newest_particle; i++)
                {
                    other_particle[i].draw(sb);
                }
            }
            else
            {
                for (int i = other_oldest_particle; i < other_newest_particle; i++)
                {
                    other_particle[i].draw(sb);
                }

            }

            if (bst_newest_particle < bst_oldest_particle)
            {
                for (int i = bst_oldest_particle; i < boss_particles_top.Length; i++)
                {
                    boss_particles_top[i].draw(sb);
                }
                for (int i = 0; i < bst_newest_particle; i++)
                {
                    boss_particles_top[i].draw(sb);
                }
            }
            else
            {
                for (int i = bst_oldest_particle; i < bst_newest_particle; i++)
                {
                    boss_particles_top[i].draw(sb);
                }
            }
            
            if (dut_newest_particle < dut_oldest_particle)
            {
                for (int i = dut_oldest_particle; i < dust_top.Length; i++)
                {
                    dust_top[i].draw(sb);
                }
                for (int i = 0; i < dut_newest_particle; i++)
                {
                    dust_top[i].draw(sb);
                }
            }
            else
            {
                for (int i = dut_oldest_particle; i < dut_newest_particle; i++)
                {
                    dust_top[i].draw(sb);
                }

            }
            
        }

        /// <summary>
        /// Calls drawLight on every live particle in six rings: explosion, bottom boss, top gas,
        /// fairy, jet flame and top boss. The dust rings and the bottom gas ring are not walked
        /// here.
        /// </summary>
        public void drawLight(SpriteBatch sb, GameTime game_time)
        {
            if (exp_newest_particle < exp_oldest_particle)
            {
                for (int i = exp_oldest_particle; i < explosion_particles.Length; i++)
                {
                    explosion_particles[i].drawLight(sb);
                }
                for (int i = 0; i < exp_newest_particle; i++)
                {
                    explosion_particles[i].drawLight(sb);
                }
            }
            else
            {
                for (int i = exp_oldest_particle; i < exp_newest_particle; i++)
                {
                    explosion_particles[i].drawLight(sb);
                }
            }
            if (bsb_newest_particle < bsb_oldest_particle)
            {
                for (int i = bsb_oldest_particle; i < boss_particles_bot.Length; i++)
                {
                    boss_particles_bot[i].drawLight(sb);
                }
                for (int i = 0; i < bsb_newest_particle; i++)
                {
                    boss_particles_bot[i].drawLight(sb);
                }
            }
            else
            {
                for (int i = bsb_oldest_particle; i < bsb_newest_particle; i++)
                {
                    boss_particles_bot[i].drawLight(sb);
                }
            }
            if (top_newest_particle < top_oldest_particle)
            {
                for (int i = top_oldest_particle; i < top_particles.Length; i++)
                {
                    top_particles[i].drawLight(sb);
                }
                for (int i = 0; i < top_newest_particle; i++)
                {
                    top_particles[i].drawLight(sb);
                }
            }
            else
            {
                for (int i = top_oldest_particle; i < top_newest_particle; i++)
                {
                    top_particles[i].drawLight(sb);
                }
            }
            if (other_newest_particle < other_oldest_particle)
            {
                for (int i = other_oldest_particle; i < other_particle.Length; i++)
                {
                    other_particle[i].drawLight(sb);
                }
                for (int i = 0; i < other_newest_particle; i++)
                {
                    other_particle[i].drawLight(sb);
                }
            }
            else
            {
                for (int i = other_oldest_particle; i < other_newest_particle; i++)
                {
                    other_particle[i].drawLight(sb);
                }
            }

            // Jet flames are drawn below units in the normal pass but are lit here alongside the
            // rings drawn above.
            if (bjf_newest_particle < bjf_oldest_particle)
            {
                for (int i = bjf_oldest_particle; i < boss_jet_flame.Length; i++)
                {
                    boss_jet_flame[i].drawLight(sb);
                }
                for (int i = 0; i < bjf_newest_particle; i++)
                {
                    boss_jet_flame[i].drawLight(sb);
                }
            }
            else
            {
                for (int i = bjf_oldest_particle; i < bjf_newest_particle; i++)
                {
                    boss_jet_flame[i].drawLight(sb);
                }
            }

            if (bst_newest_particle < bst_oldest_particle)
            {
                for (int i = bst_oldest_particle; i < boss_particles_top.Length; i++)
                {
                    boss_particles_top[i].drawLight(sb);
                }
                for (int i = 0; i < bst_newest_particle; i++)
                {
                    boss_particles_top[i].drawLight(sb);
                }
            }
            else
            {
                for (int i = bst_oldest_particle; i < bst_newest_particle; i++)
                {
                    boss_particles_top[i].drawLight(sb);
                }
            }

        }
            

    }
}
