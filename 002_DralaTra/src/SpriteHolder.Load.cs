/*
 * Builds the game's static sprites, fonts, shaders and per-level layer textures inside one static
 * method, which takes a ContentManager, a GraphicsDevice and a difficulty. The method first
 * allocates the fixed-size arrays and then fills them block by block: player movement and death
 * animations, trap animations, map icons, floor and edge tiles, items, walls, monsters, boss
 * parts, tutorial images, lights, ice pieces, and finally the level layer tables. Most
 * single-frame sprites reuse one mutable Rectangle, so each cut depends on the size and position
 * left by the lines above it. A progress counter records the stage reached, and the method returns
 * true when any step throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using DralaTra.BoardPieces;

namespace DralaTra
{
    public partial class SpriteHolder
    {
        /// <summary>
        /// Returns false when every step finished and true when anything threw, so a true result
        /// means loading failed. The fields are static and assigned in place. If a step fails,
        /// fields written before it keep their new objects and later fields keep whatever they held
        /// before the call; nothing is undone. The difficulty argument is read in one place only:
        /// it picks the suffix of the monster layer textures at the end.
        /// </summary>
        public static bool loadSprites(ContentManager content, GraphicsDevice graphics, DralaTra.BoardPieces.GAME_DIFFICULTY difficulty)
        {
            // Progress marker read by the catch block. It is 0 while the arrays below are
            // allocated and 1 through the player and trap animations. It is 2 while the shared
            // sheets load and 3 for the long block of tiles, items, monsters, boss parts and ice
            // pieces. It is 4 for the level layer textures and 5 once everything has loaded. For
            // example, an exception from loading the ice sheet happens after the value becomes 3
            // and before it becomes 4, so the catch sees 3.
            int error_code = 0;

            try
            {
                // The manager goes into the static field before anything else, so the field
                // already points at this manager even if a later step throws.
                SpriteHolder.content = content;
                // The arrays are created before any sprite because the later blocks index straight
                // into them. The eight-slot arrays are indexed by casts of DIRECTION_8, so its
                // values must fall in 0 to 7. The four-slot arrays below are indexed by casts of
                // DIRECTION, so its values must fall in 0 to 3. Creating new arrays on each call
                // replaces whatever an earlier call stored.
                selnetor_walk = new Sprite[8];
                selnetor_stand = new Sprite[8];
                selnetor_slide = new Sprite[8];
                // The two trap arrays allocated on the next lines for arrows and blocks do not
                // survive. Further down, both names are pointed at the death_normal array instead.
                death_normal = new Sprite[4];
                death_fire = new Sprite[4];
                death_trap_arrow = new Sprite[4];
                death_trap_block = new Sprite[4];
                death_trap_flame = new Sprite[4];
                death_trap_pitfall = new Sprite[4];
                death_trap_spike = new Sprite[4];
                monster_boss = new Sprite[4];
                monster_cannon = new Sprite[4];
                monster_cannon_ball = new Sprite[4];
                monster_spinner_gold = new Sprite[4];
                monster_spinner_green = new Sprite[4];
                monster_spinner_purple = new Sprite[4];
                monster_spot_light = new Sprite[4];
                // Two-slot switch arrays. Index 0 and index 1 come from different places: for the
                // floor switches, index 0 is a floor tile and index 1 is a barrier cut from the
                // barriers sheet.
                item_switch_blue = new Sprite[2];
                item_switch_red = new Sprite[2];
                floor_switch_blue = new Sprite[2];
                floor_switch_red = new Sprite[2];
                floor_switch_purple = new Sprite[2];
                floor_switch_green = new Sprite[2];
                floor_switch_gold = new Sprite[2];
                // Twelve brick tiles. The loop further down cuts them from one 720-pixel strip (12
                // × 60).
                floor_ground_brick = new Sprite[12];
                // Wall tiles are kept in a dictionary keyed by TRANSITION_TILE instead of an
                // array. The dictionary must be new on each call because Dictionary.Add throws on
                // a key that is already present, so reusing the old one would fail on its first
                // key.
                floor_wall = new Dictionary<TRANSITION_TILE,Sprite>();
                floor_ground_effects = new Sprite[14];
                effect_gas = new Sprite[4];
                trap_effect = new Sprite[5];
                // Thirteen slots, one per TRANSITION_TILE value: four straight edges, four outer
                // corners, four inner corners and SURROUNDED. The oil array below has the same
                // size and is filled the same way.
                pitfall_hole = new Sprite[13];
                pitfall_crack = new Sprite[4];
                floor_debrie_brick = new Sprite[1];
                oil = new Sprite[13];
                monster_cannon_ball_death = new Sprite[4];
                // Both grids are 3 × 4. item_tablet is filled by a row-by-column loop over a block
                // of tablet cells. door_symbol_piece is indexed by dungeon type and then by tablet
                // piece.
                item_tablet = new Sprite[3, 4];
                door_symbol_piece = new Sprite[3, 4];
                door_symbol_lit = new Sprite[4];
                door_symbol_unlit = new Sprite[4];
                door_silver = new Sprite[2];
                door_master = new Sprite[2];
                // These four three-slot arrays are filled by one loop over DUNGEON_TYPE, so that
                // enum's range used there has to cast to 0, 1 and 2.
                item_switch_down = new Sprite[3];
                item_switch_crack = new Sprite[3];
                item_switch_up = new Sprite[3];
                item_switch_crack_empty = new Sprite[3];
                item_chest_master_back = new Sprite[2];
                ge_bones = new Sprite[12];
                ge_rubble = new Sprite[10];
                ge_floor_small_spcific = new Sprite[9];
                ge_floor_large_spcific = new Sprite[9];
                item_breakable_item = new Sprite[3];
                ground_hole_pitfall = new Sprite[4];
                wheel = new Sprite[4];
                mon_scropion_charging = new Sprite[4];
                mon_scropion_close = new Sprite[4];
                mon_scropion_closing = new Sprite[4];
                mon_scropion_moving = new Sprite[4];
                mon_scropion_opening = new Sprite[4];
                // A 30 × 4 grid of ice overlay sprites. Only some first indexes are filled further
                // down: 0, 1, 2, 6, 7, 8, 20, 21, 22 and 28, and some of those fill only their
                // first column. Every other cell stays null.
                frozen_bp_tops = new Sprite[30, 4];
                mon_gas_tower_ball = new Sprite[4];
                // Sized by the class constant ge_st_stone. The loops further down fill it from
                // index 1 upward: one slot for each cell of three effect sheets, plus one overlay.
                // The constant must therefore exceed that total, or the fill throws
                // IndexOutOfRangeException.
                ground_effects = new Sprite[ge_st_stone];
                // Jagged arrays with one inner array per TRANSITION_TILE value. Each inner array
                // holds that edge shape's variants and is sized 1, 3, 8 or 9 further down.
                floor_ground_dirt = new Sprite[13][];
                floor_ground_stone = new Sprite[13][];
                lava_bubbles = new Sprite[3];
                mon_flame_ball = new Sprite[4];
                note_shard_tuts = new Sprite[4];
                // Every array is allocated from here on; the next step is the player and trap
                // animation sheets.
                error_code = 1;


                // Walk cycle, fifteen frames per direction. The variable names do not match the
                // sheets. This one loads "run down" and is stored in the DOWN slot below.
                // Likewise, the _right variable loads "run left", _left loads "run up" and _down
                // loads "run right". The slot follows the sheet, so go by the asset path, not the
                // variable name, when changing these.
                Sprite sprite_selnetor_up = new Sprite(content.Load<Texture2D>("sheet/Sprite/run down"),
                    15,
                    1f / 30,
                    new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "0", 4);

                Sprite sprite_selnetor_right = new Sprite(content.Load<Texture2D>("sheet/Sprite/run left"),
                    15,
                    1f / 30,
                    new Rectangle[] { },
                    new Vector2[] {},
                    true, 0, 1, 0, Color.White, "1", 4);
                Sprite sprite_selnetor_left = new Sprite(content.Load<Texture2D>("sheet/Sprite/run up"),
                    15,
                    1f / 30,
                    new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "2", 4);
                Sprite sprite_selnetor_down = new Sprite(content.Load<Texture2D>("sheet/Sprite/run right"),
                    15,
                    1f / 30,
                    new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "3", 4);

                // The diagonal sheets do match their variable names. Like the four above, they
                // start with empty frame and origin arrays, which the setFrames and setOrigin
                // calls after the eight constructors fill in.
                Sprite sprite_selnetor_down_right = new Sprite(content.Load<Texture2D>("sheet/Sprite/run down right"),
                    15,
                    1f / 30,
                    new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "0r", 4);
                Sprite sprite_selnetor_down_left = new Sprite(content.Load<Texture2D>("sheet/Sprite/run down left"),
                    15,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "1r", 4);
                Sprite sprite_selnetor_up_left = new Sprite(content.Load<Texture2D>("sheet/Sprite/run up left"),
                    15,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "2r", 4);
                Sprite sprite_selnetor_up_right = new Sprite(content.Load<Texture2D>("sheet/Sprite/run up right"),
                    15,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "3r", 4);

                // createRectangles receives a start point, a cell size, a frame count and the
                // sheet. Each direction's sheet has its own cell size, so a redrawn sheet needs
                // its width and height updated here. For example, "run down" is cut into fifteen
                // 97 × 72 cells starting at (0, 0), while "run left" uses 98 × 125.
                sprite_selnetor_up.setFrames(Sprite.createRectangles(0, 0, 97, 72, 15, sprite_selnetor_up.texture_sheet));
                sprite_selnetor_right.setFrames(Sprite.createRectangles(0, 0, 98, 125, 15, sprite_selnetor_right.texture_sheet));
                sprite_selnetor_down.setFrames(Sprite.createRectangles(0, 0, 102, 74, 15, sprite_selnetor_down.texture_sheet));
                sprite_selnetor_left.setFrames(Sprite.createRectangles(0, 0, 90, 123, 15, sprite_selnetor_left.texture_sheet));
                sprite_selnetor_up_right.setFrames(Sprite.createRectangles(0, 0, 117, 97, 15, sprite_selnetor_up_right.texture_sheet));
                sprite_selnetor_down_right.setFrames(Sprite.createRectangles(0, 0, 70, 86, 15, sprite_selnetor_down_right.texture_sheet));
                sprite_selnetor_down_left.setFrames(Sprite.createRectangles(0, 0, 115, 97, 15, sprite_selnetor_down_left.texture_sheet));
                sprite_selnetor_up_left.setFrames(Sprite.createRectangles(0, 0, 68, 129, 15, sprite_selnetor_up_left.texture_sheet));

                // Each origin is a point inside its own sheet's cell. The "run up" cell is 90 ×
                // 123 and its origin is (36, 90). If a cell size changes and its origin does not,
                // the frames shift relative to the position they are drawn at.
                sprite_selnetor_left.setOrigin(36, 90);
                sprite_selnetor_down.setOrigin(34, 36);
                sprite_selnetor_up.setOrigin(63, 35);
                sprite_selnetor_right.setOrigin(66, 90);
                sprite_selnetor_up_right.setOrigin(40, 68);
                sprite_selnetor_down_right.setOrigin(32, 38);
                sprite_selnetor_down_left.setOrigin(77, 63);
                sprite_selnetor_up_left.setOrigin(36, 90);

                // Four flame-death animations of sixty frames each. They pass false in the boolean
                // slot where the walk, stand and slide sprites pass true. All four share one 100 ×
                // 130 cell size and the origin (50, 90), so the four sheets must keep the same
                // layout.
                Sprite sprite_puff_down = new Sprite(content.Load<Texture2D>("sheet/Sprite/flame down"),
                    60,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "5", 4);
                Sprite sprite_puff_up = new Sprite(content.Load<Texture2D>("sheet/Sprite/flame up"),
                    60,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "6", 4);
                Sprite sprite_puff_left = new Sprite(content.Load<Texture2D>("sheet/Sprite/flame left"),
                    60,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "7", 4);
                Sprite sprite_puff_right = new Sprite(content.Load<Texture2D>("sheet/Sprite/flame right"),
                    60,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "8", 4);

                sprite_puff_down.setFrames(Sprite.createRectangles(0, 0, 100, 130, 60, sprite_puff_down.texture_sheet));
                sprite_puff_up.setFrames(Sprite.createRectangles(0, 0, 100, 130, 60, sprite_puff_up.texture_sheet));
                sprite_puff_left.setFrames(Sprite.createRectangles(0, 0, 100, 130, 60, sprite_puff_left.texture_sheet));
                sprite_puff_right.setFrames(Sprite.createRectangles(0, 0, 100, 130, 60, sprite_puff_right.texture_sheet));

                sprite_puff_down.setOrigin(50, 90);
                sprite_puff_up.setOrigin(50, 90);
                sprite_puff_left.setOrigin(50, 90);
                sprite_puff_right.setOrigin(50, 90);

                // Pitfall death sprites are declared with thirty frames, but each sheet supplies
                // six cells. The padding loops below make up the difference. The _din variable
                // holds "pitfall down".
                Sprite sprite_trap_pitfall_din = new Sprite(content.Load<Texture2D>("sheet/Sprite/pitfall down"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "17", 4);
                Sprite sprite_trap_pitfall_up = new Sprite(content.Load<Texture2D>("sheet/Sprite/pitfall up"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "18", 4);
                Sprite sprite_trap_pitfall_left = new Sprite(content.Load<Texture2D>("sheet/Sprite/pitfall left"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "19", 4);
                Sprite sprite_trap_pitfall_right = new Sprite(content.Load<Texture2D>("sheet/Sprite/pitfall right"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "20", 4);

                // Pads six sheet frames out to thirty. Slots 0 to 5 get frames 0 to 5, and slots 6
                // to 29 repeat frame 5, so the last image stays up for another 24 frames. frames
                // must hold at least one rectangle because frames[frames.Length - 1] is read. Any
                // frames beyond thirty would be dropped.
                Rectangle[] falls = new Rectangle[30];
                Rectangle[] frames = Sprite.createRectangles(0, 0, 105, 79, 6, sprite_trap_pitfall_din.texture_sheet);
                for (int i = 0; i < falls.Length; i++)
                {
                    if (i < frames.Length)
                        falls[i] = frames[i];
                    else
                        falls[i] = frames[frames.Length - 1];
                }
                sprite_trap_pitfall_din.setFrames(falls);
                // Same padding for the "pitfall up" sheet, which has 105 × 101 cells.
                falls = new Rectangle[30];
                frames = Sprite.createRectangles(0, 0, 105, 101, 6, sprite_trap_pitfall_up.texture_sheet);
                for (int i = 0; i < falls.Length; i++)
                {
                    if (i < frames.Length)
                        falls[i] = frames[i];
                    else
                        falls[i] = frames[frames.Length - 1];
                }
                sprite_trap_pitfall_up.setFrames(falls);
                // Same padding for the "pitfall left" sheet, which has 72 × 120 cells.
                falls = new Rectangle[30];
                frames = Sprite.createRectangles(0, 0, 72, 120, 6, sprite_trap_pitfall_left.texture_sheet);
                for (int i = 0; i < falls.Length; i++)
                {
                    if (i < frames.Length)
                        falls[i] = frames[i];
                    else
                        falls[i] = frames[frames.Length - 1];
                }
                sprite_trap_pitfall_left.setFrames(falls);
                // The right-facing pitfall sheet takes its cell height from the ge_st_dirt
                // constant rather than a literal. Changing that constant changes these frames, the
                // ground-hole frames cut from the same sheet below, the slide-left origin and one
                // frozen-piece width.
                falls = new Rectangle[30];
                frames = Sprite.createRectangles(0, 0, 77, ge_st_dirt, 6, sprite_trap_pitfall_right.texture_sheet);
                for (int i = 0; i < falls.Length; i++)
                {
                    if (i < frames.Length)
                        falls[i] = frames[i];
                    else
                        falls[i] = frames[frames.Length - 1];
                }
                sprite_trap_pitfall_right.setFrames(falls);

                // The ground-hole sprites below repeat these four origins. Both sets cut the same
                // sheets with the same cell sizes, so an origin change here should be copied there
                // too.
                sprite_trap_pitfall_right.setOrigin(15, 55);
                sprite_trap_pitfall_left.setOrigin(59, 90);
                sprite_trap_pitfall_din.setOrigin(62, 47);
                sprite_trap_pitfall_up.setOrigin(44, 90);

                // The ground-hole sprites load the same four pitfall sheets again. ContentManager
                // returns the texture it already holds for a repeated asset name, so both sets
                // draw from one texture each. They differ from the death versions in frame count
                // (fifteen) and in frame order.
                Sprite sprite_ground_hole_din = new Sprite(content.Load<Texture2D>("sheet/Sprite/pitfall down"),
                    15,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "17", 4);
                Sprite sprite_ground_hole_up = new Sprite(content.Load<Texture2D>("sheet/Sprite/pitfall up"),
                    15,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "18", 4);
                Sprite sprite_ground_hole_left = new Sprite(content.Load<Texture2D>("sheet/Sprite/pitfall left"),
                    15,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "19", 4);
                Sprite sprite_ground_hole_right = new Sprite(content.Load<Texture2D>("sheet/Sprite/pitfall right"),
                    15,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "20", 4);

                // Builds a play-then-reverse run of fifteen from six frames. The first loop writes
                // frame i into both slot i and slot 14 − i. The second loop fills the middle slots
                // 6 to 8 with the last frame. The result is 0,1,2,3,4,5,5,5,5,5,4,3,2,1,0: the
                // hole opens, holds for five frames and closes again. The mirror index 14 − i
                // would go negative if the sheet gave more than fifteen frames.
                falls = new Rectangle[15];
                frames = Sprite.createRectangles(0, 0, 105, 79, 6, sprite_ground_hole_din.texture_sheet);
                for (int i = 0; i < frames.Length; i++)
                {
                    falls[i] = frames[i];
                    falls[falls.Length - 1 - i] = frames[i];
                }
                for (int i = frames.Length; i < falls.Length - frames.Length; i++)
                {
                    falls[i] = frames[frames.Length - 1];
                }
                sprite_ground_hole_din.setFrames(falls);
                // Same mirrored fifteen-frame run for "pitfall up", with 105 × 101 cells.
                falls = new Rectangle[15];
                frames = Sprite.createRectangles(0, 0, 105, 101, 6, sprite_ground_hole_up.texture_sheet);
                for (int i = 0; i < frames.Length; i++)
                {
                    falls[i] = frames[i];
                    falls[falls.Length - 1 - i] = frames[i];
                }
                for (int i = frames.Length; i < falls.Length - frames.Length; i++)
                {
                    falls[i] = frames[frames.Length - 1];
                }
                sprite_ground_hole_up.setFrames(falls);
                // Same mirrored run for "pitfall left", with 72 × 120 cells.
                falls = new Rectangle[15];
                frames = Sprite.createRectangles(0, 0, 72, 120, 6, sprite_ground_hole_left.texture_sheet);
                for (int i = 0; i < frames.Length; i++)
                {
                    falls[i] = frames[i];
                    falls[falls.Length - 1 - i] = frames[i];
                }
                for (int i = frames.Length; i < falls.Length - frames.Length; i++)
                {
                    falls[i] = frames[frames.Length - 1];
                }
                sprite_ground_hole_left.setFrames(falls);
                falls = new Rectangle[15];
                // The right-facing hole shares the ge_st_dirt cell height with the right-facing
                // pitfall death above.
                frames = Sprite.createRectangles(0, 0, 77, ge_st_dirt, 6, sprite_ground_hole_right.texture_sheet);
                for (int i = 0; i < frames.Length; i++)
                {
                    falls[i] = frames[i];
                    falls[falls.Length - 1 - i] = frames[i];
                }
                for (int i = frames.Length; i < falls.Length - frames.Length; i++)
                {
                    falls[i] = frames[frames.Length - 1];
                }
                sprite_ground_hole_right.setFrames(falls);

                sprite_ground_hole_right.setOrigin(15, 55);
                sprite_ground_hole_left.setOrigin(59, 90);
                sprite_ground_hole_din.setOrigin(62, 47);
                sprite_ground_hole_up.setOrigin(44, 90);

                // All four spike sprites load one sheet, which ContentManager hands back as the
                // same texture. They differ only in where their 29 frames start on it, which the
                // setFrames calls below decide.
                Sprite sprite_trap_spike_dul = new Sprite(content.Load<Texture2D>("sheet/Sprite/spike down left right up"),
                    29,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "21", 4);
                Sprite sprite_trap_spike_ldr = new Sprite(content.Load<Texture2D>("sheet/Sprite/spike down left right up"),
                    29,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "22", 4);
                Sprite sprite_trap_spike_dlr = new Sprite(content.Load<Texture2D>("sheet/Sprite/spike down left right up"),
                    29,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "23", 4);
                Sprite sprite_trap_spike_ldu = new Sprite(content.Load<Texture2D>("sheet/Sprite/spike down left right up"),
                    29,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "24", 4);

                // Each spike animation is twenty-nine 180 × 180 cells. The runs begin at (0, 0),
                // (1800, 1260), (1260, 360) and (540, 900) on the shared sheet. Every call passes
                // the first sprite's texture_sheet, which is the same loaded texture the other
                // three were built from.
                sprite_trap_spike_dul.setFrames(Sprite.createRectangles(0, 0, 180, 180, 29, sprite_trap_spike_dul.texture_sheet));
                sprite_trap_spike_ldr.setFrames(Sprite.createRectangles(1800, 1260, 180, 180, 29, sprite_trap_spike_dul.texture_sheet));
                sprite_trap_spike_dlr.setFrames(Sprite.createRectangles(1260, 360, 180, 180, 29, sprite_trap_spike_dul.texture_sheet));
                sprite_trap_spike_ldu.setFrames(Sprite.createRectangles(540, 900, 180, 180, 29, sprite_trap_spike_dul.texture_sheet));

                // (90, 90) is the centre of a 180 × 180 cell, so every spike frame is anchored at
                // its middle.
                sprite_trap_spike_dul.setOrigin(90, 90);
                sprite_trap_spike_ldr.setOrigin(90, 90);
                sprite_trap_spike_dlr.setOrigin(90, 90);
                sprite_trap_spike_ldu.setOrigin(90, 90);

                // Standing sprites, thirty frames each, with the same name mismatch as the walk
                // set. z_up loads "stand down", z_right loads "stand left", z_left loads "stand
                // up" and z_down loads "stand right". The slot they get below again follows the
                // sheet.
                Sprite sprite_selnetor_z_up = new Sprite(content.Load<Texture2D>("sheet/Sprite/stand down"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "031", 4);
                Sprite sprite_selnetor_z_right = new Sprite(content.Load<Texture2D>("sheet/Sprite/stand left"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "145", 4);
                Sprite sprite_selnetor_z_left = new Sprite(content.Load<Texture2D>("sheet/Sprite/stand up"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "245", 4);
                Sprite sprite_selnetor_z_down = new Sprite(content.Load<Texture2D>("sheet/Sprite/stand right"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "345", 4);

                Sprite sprite_selnetor_z_down_right = new Sprite(content.Load<Texture2D>("sheet/Sprite/stand down right"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "0r31", 4);
                Sprite sprite_selnetor_z_down_left = new Sprite(content.Load<Texture2D>("sheet/Sprite/stand down left"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "14r5", 4);
                Sprite sprite_selnetor_z_up_left = new Sprite(content.Load<Texture2D>("sheet/Sprite/stand up left"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "24r5", 4);
                Sprite sprite_selnetor_z_up_right = new Sprite(content.Load<Texture2D>("sheet/Sprite/stand up right"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "34r5", 4);

                // Stand cells differ slightly from the matching walk cells, so the two sets cannot
                // share frame lists or origins. For example, "stand up" is 103 × 126 while "run
                // up" is 90 × 123.
                sprite_selnetor_z_left.setFrames(Sprite.createRectangles(0, 0, 103, 126, 30, sprite_selnetor_z_left.texture_sheet));
                sprite_selnetor_z_down.setFrames(Sprite.createRectangles(0, 0, 99, 78, 30, sprite_selnetor_z_down.texture_sheet));
                sprite_selnetor_z_up.setFrames(Sprite.createRectangles(0, 0, 103, 72, 30, sprite_selnetor_z_up.texture_sheet));
                sprite_selnetor_z_right.setFrames(Sprite.createRectangles(0, 0, 95, 125, 30, sprite_selnetor_z_right.texture_sheet));
                sprite_selnetor_z_up_right.setFrames(Sprite.createRectangles(0, 0, 119, 91, 30, sprite_selnetor_z_up_right.texture_sheet));
                sprite_selnetor_z_down_right.setFrames(Sprite.createRectangles(0, 0, 70, 89, 30, sprite_selnetor_z_down_right.texture_sheet));
                sprite_selnetor_z_down_left.setFrames(Sprite.createRectangles(0, 0, 116, 98, 30, sprite_selnetor_z_down_left.texture_sheet));
                sprite_selnetor_z_up_left.setFrames(Sprite.createRectangles(0, 0, 66, 132, 30, sprite_selnetor_z_up_left.texture_sheet));

                sprite_selnetor_z_left.setOrigin(36, 90);
                sprite_selnetor_z_down.setOrigin(37, 36);
                sprite_selnetor_z_up.setOrigin(69, 41);
                sprite_selnetor_z_right.setOrigin(59, 90);
                sprite_selnetor_z_up_right.setOrigin(42, 61);
                sprite_selnetor_z_down_right.setOrigin(40, 40);
                sprite_selnetor_z_down_left.setOrigin(76, 72);
                sprite_selnetor_z_up_left.setOrigin(29, 90);

                // In the slide set, names and sheets do agree, and each sprite goes into
                // selnetor_slide by the direction in its name.
                Sprite sprite_selnetor_s_down = new Sprite(content.Load<Texture2D>("sheet/Sprite/slide down"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "100", 4);
                Sprite sprite_selnetor_s_left = new Sprite(content.Load<Texture2D>("sheet/Sprite/slide left"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "10", 4);
                Sprite sprite_selnetor_s_up = new Sprite(content.Load<Texture2D>("sheet/Sprite/slide up"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "21", 4);
                Sprite sprite_selnetor_s_right = new Sprite(content.Load<Texture2D>("sheet/Sprite/slide right"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "312", 4);

                Sprite sprite_selnetor_s_down_right = new Sprite(content.Load<Texture2D>("sheet/Sprite/slide down right"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "10r0", 4);
                Sprite sprite_selnetor_s_down_left = new Sprite(content.Load<Texture2D>("sheet/Sprite/slide down left"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "1r0", 4);
                Sprite sprite_selnetor_s_up_left = new Sprite(content.Load<Texture2D>("sheet/Sprite/slide up left"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "r21", 4);
                Sprite sprite_selnetor_s_up_right = new Sprite(content.Load<Texture2D>("sheet/Sprite/slide up right"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    true, 0, 1, 0, Color.White, "3r12", 4);

                sprite_selnetor_s_up.setFrames(Sprite.createRectangles(0, 0, 143, 124, 30, sprite_selnetor_s_up.texture_sheet));
                sprite_selnetor_s_right.setFrames(Sprite.createRectangles(0, 0, 95, 111, 30, sprite_selnetor_s_right.texture_sheet));
                sprite_selnetor_s_down.setFrames(Sprite.createRectangles(0, 0, 130, 110, 30, sprite_selnetor_s_down.texture_sheet));
                sprite_selnetor_s_left.setFrames(Sprite.createRectangles(0, 0, 101, 160, 30, sprite_selnetor_s_left.texture_sheet));
                sprite_selnetor_s_up_right.setFrames(Sprite.createRectangles(0, 0, 110, 92, 30, sprite_selnetor_s_up_right.texture_sheet));
                sprite_selnetor_s_down_right.setFrames(Sprite.createRectangles(0, 0, 115, 97, 30, sprite_selnetor_s_down_right.texture_sheet));
                sprite_selnetor_s_down_left.setFrames(Sprite.createRectangles(0, 0, 110, 140, 30, sprite_selnetor_s_down_left.texture_sheet));
                sprite_selnetor_s_up_left.setFrames(Sprite.createRectangles(0, 0, 118, 139, 30, sprite_selnetor_s_up_left.texture_sheet));

                sprite_selnetor_s_up.setOrigin(75, 74);
                sprite_selnetor_s_right.setOrigin(51, 69);
                sprite_selnetor_s_down.setOrigin(57, 76);
                // The slide-left origin takes its Y from ge_st_dirt, the same constant used above
                // as a cell height for the right-facing pitfall sheet.
                sprite_selnetor_s_left.setOrigin(51, ge_st_dirt);
                sprite_selnetor_s_up_right.setOrigin(55, 56);
                sprite_selnetor_s_down_right.setOrigin(58, 53);
                sprite_selnetor_s_down_left.setOrigin(53, 80);
                sprite_selnetor_s_up_left.setOrigin(62, 83);

                // Basic death animations exist for four directions only. They fill the
                // DIRECTION-indexed death_normal array, not the eight-way arrays, so a diagonal
                // facing has to be reduced to one of the four before these are looked up.
                Sprite sprite_selnetor_death_din = new Sprite(content.Load<Texture2D>("sheet/Sprite/basic death down"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "100", 4);
                Sprite sprite_selnetor_death_left = new Sprite(content.Load<Texture2D>("sheet/Sprite/basic death left"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "10", 4);
                Sprite sprite_selnetor_death_up = new Sprite(content.Load<Texture2D>("sheet/Sprite/basic death up"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "21", 4);
                Sprite sprite_selnetor_death_right = new Sprite(content.Load<Texture2D>("sheet/Sprite/basic death right"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "312", 4);

                sprite_selnetor_death_din.setFrames(Sprite.createRectangles(0, 0, 117, 132, 30, sprite_selnetor_death_din.texture_sheet));
                sprite_selnetor_death_left.setFrames(Sprite.createRectangles(0, 0, 136, 148, 30, sprite_selnetor_death_left.texture_sheet));
                sprite_selnetor_death_right.setFrames(Sprite.createRectangles(0, 0, 134, 88, 30, sprite_selnetor_death_right.texture_sheet));
                sprite_selnetor_death_up.setFrames(Sprite.createRectangles(0, 0, 134, 135, 30, sprite_selnetor_death_up.texture_sheet));

                sprite_selnetor_death_din.setOrigin(54, 43);
                sprite_selnetor_death_left.setOrigin(90, 82);
                sprite_selnetor_death_right.setOrigin(45, 62);
                sprite_selnetor_death_up.setOrigin(67, 90);

                // Burn deaths follow the same four-direction pattern, with their own cell sizes
                // and origins, and end up in death_fire.
                Sprite sprite_selnetor_death_burn_din = new Sprite(content.Load<Texture2D>("sheet/Sprite/burn death down"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "100", 4);
                Sprite sprite_selnetor_death_burn_left = new Sprite(content.Load<Texture2D>("sheet/Sprite/burn death left"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "10", 4);
                Sprite sprite_selnetor_death_burn_up = new Sprite(content.Load<Texture2D>("sheet/Sprite/burn death up"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "21", 4);
                Sprite sprite_selnetor_death_burn_right = new Sprite(content.Load<Texture2D>("sheet/Sprite/burn death right"),
                    30,
                    1f / 30, new Rectangle[] { },
                    new Vector2[] { },
                    false, 0, 1, 0, Color.White, "312", 4);

                sprite_selnetor_death_burn_din.setFrames(Sprite.createRectangles(0, 0, 88, 103, 30, sprite_selnetor_death_burn_din.texture_sheet));
                sprite_selnetor_death_burn_left.setFrames(Sprite.createRectangles(0, 0, 97, 95, 30, sprite_selnetor_death_burn_left.texture_sheet));
                sprite_selnetor_death_burn_right.setFrames(Sprite.createRectangles(0, 0, 98, 90, 30, sprite_selnetor_death_burn_right.texture_sheet));
                sprite_selnetor_death_burn_up.setFrames(Sprite.createRectangles(0, 0, 89, 94, 30, sprite_selnetor_death_burn_up.texture_sheet));

                sprite_selnetor_death_burn_din.setOrigin(49, 60);
                sprite_selnetor_death_burn_left.setOrigin(57, 60);
                sprite_selnetor_death_burn_right.setOrigin(40, 56);
                sprite_selnetor_death_burn_up.setOrigin(40, 60);

                // Each slot receives the sprite whose sheet names that direction. UP gets the one
                // that loaded "run up", RIGHT the one that loaded "run right", DOWN "run down" and
                // LEFT "run left". The diagonals match by name.
                selnetor_walk[(int)DIRECTION_8.UP] = sprite_selnetor_left;
                selnetor_walk[(int)DIRECTION_8.U_R] = sprite_selnetor_up_right;
                selnetor_walk[(int)DIRECTION_8.RIGHT] = sprite_selnetor_down;
                selnetor_walk[(int)DIRECTION_8.D_R] = sprite_selnetor_down_right;
                selnetor_walk[(int)DIRECTION_8.DOWN] = sprite_selnetor_up;
                selnetor_walk[(int)DIRECTION_8.D_L] = sprite_selnetor_down_left;
                selnetor_walk[(int)DIRECTION_8.LEFT] = sprite_selnetor_right;
                selnetor_walk[(int)DIRECTION_8.U_L] = sprite_selnetor_up_left;

                // Same rule for standing: UP holds "stand up", RIGHT "stand right", DOWN "stand
                // down" and LEFT "stand left", whatever the variables are called.
                selnetor_stand[(int)DIRECTION_8.UP] = sprite_selnetor_z_left;
                selnetor_stand[(int)DIRECTION_8.U_R] = sprite_selnetor_z_up_right;
                selnetor_stand[(int)DIRECTION_8.RIGHT] = sprite_selnetor_z_down;
                selnetor_stand[(int)DIRECTION_8.D_R] = sprite_selnetor_z_down_right;
                selnetor_stand[(int)DIRECTION_8.DOWN] = sprite_selnetor_z_up;
                selnetor_stand[(int)DIRECTION_8.D_L] = sprite_selnetor_z_down_left;
                selnetor_stand[(int)DIRECTION_8.LEFT] = sprite_selnetor_z_right;
                selnetor_stand[(int)DIRECTION_8.U_L] = sprite_selnetor_z_up_left;

                selnetor_slide[(int)DIRECTION_8.UP] = sprite_selnetor_s_up;
                selnetor_slide[(int)DIRECTION_8.U_R] = sprite_selnetor_s_up_right;
                selnetor_slide[(int)DIRECTION_8.RIGHT] = sprite_selnetor_s_right;
                selnetor_slide[(int)DIRECTION_8.D_R] = sprite_selnetor_s_down_right;
                selnetor_slide[(int)DIRECTION_8.DOWN] = sprite_selnetor_s_down;
                selnetor_slide[(int)DIRECTION_8.D_L] = sprite_selnetor_s_down_left;
                selnetor_slide[(int)DIRECTION_8.LEFT] = sprite_selnetor_s_left;
                selnetor_slide[(int)DIRECTION_8.U_L] = sprite_selnetor_s_up_left;

                // death_normal takes its four sprites from the basic death sheets. _din is the one
                // loaded from "basic death down".
                death_normal[(int)DIRECTION.UP] = sprite_selnetor_death_up;
                death_normal[(int)DIRECTION.RIGHT] = sprite_selnetor_death_right;
                death_normal[(int)DIRECTION.DOWN] = sprite_selnetor_death_din;
                death_normal[(int)DIRECTION.LEFT] = sprite_selnetor_death_left;
                // These two assignments replace the arrays made at the top with references to
                // death_normal. The three names then share one array, so storing a sprite into
                // death_trap_arrow also changes death_normal and death_trap_block.
                death_trap_arrow = death_normal;
                death_trap_block = death_normal;

                death_fire[(int)DIRECTION.UP] = sprite_selnetor_death_burn_up;
                death_fire[(int)DIRECTION.RIGHT] = sprite_selnetor_death_burn_right;
                death_fire[(int)DIRECTION.DOWN] = sprite_selnetor_death_burn_din;
                death_fire[(int)DIRECTION.LEFT] = sprite_selnetor_death_burn_left;

                // The spike slots differ by where their frames start on the sheet, not by the
                // letters in the variable names. UP uses the run at (1800, 1260), RIGHT the run at
                // (540, 900), DOWN the run at (0, 0) and LEFT the run at (1260, 360).
                death_trap_spike[(int)DIRECTION.UP] = sprite_trap_spike_ldr;
                death_trap_spike[(int)DIRECTION.RIGHT] = sprite_trap_spike_ldu;
                death_trap_spike[(int)DIRECTION.DOWN] = sprite_trap_spike_dul;
                death_trap_spike[(int)DIRECTION.LEFT] = sprite_trap_spike_dlr;

                death_trap_pitfall[(int)DIRECTION.UP] = sprite_trap_pitfall_up;
                death_trap_pitfall[(int)DIRECTION.RIGHT] = sprite_trap_pitfall_right;
                death_trap_pitfall[(int)DIRECTION.DOWN] = sprite_trap_pitfall_din;
                death_trap_pitfall[(int)DIRECTION.LEFT] = sprite_trap_pitfall_left;

                // ground_hole_pitfall gets the mirrored fifteen-frame versions. death_trap_pitfall
                // above keeps the thirty-frame versions that hold on their last image.
                ground_hole_pitfall[(int)DIRECTION.UP] = sprite_ground_hole_up;
                ground_hole_pitfall[(int)DIRECTION.RIGHT] = sprite_ground_hole_right;
                ground_hole_pitfall[(int)DIRECTION.DOWN] = sprite_ground_hole_din;
                ground_hole_pitfall[(int)DIRECTION.LEFT] = sprite_ground_hole_left;

                death_trap_flame[(int)DIRECTION.UP] = sprite_puff_up;
                death_trap_flame[(int)DIRECTION.RIGHT] = sprite_puff_right;
                death_trap_flame[(int)DIRECTION.DOWN] = sprite_puff_down;
                death_trap_flame[(int)DIRECTION.LEFT] = sprite_puff_left;
                // The stage moves past the player and trap animations; next come the shared sheets
                // that many sprites below slice up.
                error_code = 2;
                // The shared sheets are loaded once into locals and cut up by many sprites below.
                // Of these, only sheet_hud and sheet_overlay go into static fields; the rest are
                // held only through the sprites built from them.
                Texture2D texture_items = content.Load<Texture2D>("sheet/items");
                Texture2D texture_floors = content.Load<Texture2D>("sheet/floor tiles");
                Texture2D texture_gas = content.Load<Texture2D>("sheet/gas");
                sheet_hud = content.Load<Texture2D>("sheet/hud");
                sheet_overlay = content.Load<Texture2D>("sheet/screen_overlays");
                Texture2D texture_walls = content.Load<Texture2D>("sheet/brick walls");
                Texture2D texture_tablets = content.Load<Texture2D>("sheet/tablet doors");
                Texture2D texture_map = content.Load<Texture2D>("sheet/map icon");
                Texture2D texture_barriers = content.Load<Texture2D>("sheet/barriers");
                Texture2D texture_pitfalls = content.Load<Texture2D>("sheet/pitfalls");
                error_code = 3;


                // One Rectangle is reused for most single-frame sprites below. Rectangle is a
                // struct, so placing it in a new Rectangle[] copies its current value, and moving
                // X or Y afterwards does not disturb sprites already built. Width and Height carry
                // over from block to block unless reset, so each cut depends on the last size set
                // above it.
                Rectangle source_rect = new Rectangle();

                source_rect.X = 180;
                source_rect.Y = 135;
                source_rect.Width = 45;
                source_rect.Height = 45;

                // Map icons are 45 × 45 cells on the map icon sheet. Row y = 135 holds shop at x =
                // 0, hat at 45, open chest at 90, closed chest at 135, stairs down at 180 and
                // stairs up at 225. The stairs are anchored bottom-centre and the others at their
                // centre.
                map_stairs_down = new Sprite(texture_map, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "map ic");
                map_stairs_down.setOriginBottomCenter();

                source_rect.X = 225;
                source_rect.Y = 135;

                map_stairs_up = new Sprite(texture_map, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "map ic");
                map_stairs_up.setOriginBottomCenter();

                source_rect.X = 135;
                source_rect.Y = 135;

                map_chest_close = new Sprite(texture_map, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "map ic");

                map_chest_close.setOriginCenter();

                source_rect.X = 90;
                source_rect.Y = 135;

                map_chest_open = new Sprite(texture_map, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "map ic");

                map_chest_open.setOriginCenter();

                source_rect.X = 0;
                source_rect.Y = 135;
                source_rect.Width = 45;
                source_rect.Height = 45;

                map_shop = new Sprite(texture_map, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "map ic");
                map_shop.setOriginCenter();

                source_rect.X = 45;
                source_rect.Y = 135;
                source_rect.Width = 45;
                source_rect.Height = 45;

                map_hat = new Sprite(texture_map, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "map ic");
                map_hat.setOriginCenter();

                // Second icon row, y = 180, still 45 × 45 from the last size set. The hole is at x
                // = 180, and four pieces (top, left, right, centre) sit at x = 0, 45, 90 and 135.
                source_rect.X = 180;
                source_rect.Y = 180;

                map_hole = new Sprite(texture_map, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "map ic");
                map_hole.setOriginBottomCenter();

                source_rect.X = 0;
                source_rect.Y = 180;
                map_sh_top = new Sprite(texture_map, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "map ic");
                map_sh_top.setOriginCenter();

                source_rect.X = 45;
                source_rect.Y = 180;
                map_sh_left = new Sprite(texture_map, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "map ic");
                map_sh_left.setOriginCenter();

                source_rect.X = 90;
                source_rect.Y = 180;
                map_sh_right = new Sprite(texture_map, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "map ic");
                map_sh_right.setOriginCenter();

                source_rect.X = 135;
                source_rect.Y = 180;
                map_sh_center = new Sprite(texture_map, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "map ic");
                map_sh_center.setOriginCenter();

                // The cursor is not centred with setOriginCenter. It gets (79, 62) inside its 161
                // × 130 cell, slightly off the true middle of (80.5, 65).
                source_rect.X = 0;
                source_rect.Y = 0;
                source_rect.Width = 161;
                source_rect.Height = 130;
                map_cursor = new Sprite(texture_map, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "map ic");
                map_cursor.setOrigin(79, 62);

                // The map sheet image sits right of the cursor, starting at x = 171, as a 129 ×
                // 100 cell anchored at (60, 53).
                source_rect.X = 0 + 171;
                source_rect.Y = 0;
                source_rect.Width = 129;
                source_rect.Height = 100;
                map_sheet = new Sprite(texture_map, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "map ic");
                map_sheet.setOrigin(60, 53);


                // The rectangle is reset to 60 × 60 for floor tiles. Brick i is cut at x = 60·i on
                // row y = 360, so brick 11 comes from (660, 360).
                source_rect = new Rectangle(0, 0, 60, 60);
                for (int i = 0; i < floor_ground_brick.Length; i++)
                {
                    source_rect.Y = 360;
                    source_rect.X = i * source_rect.Width;
                    floor_ground_brick[i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] {}, false, 0, 1, 0, Color.White, "30");
                    floor_ground_brick[i].setOriginCenter();
                }


                // The floor-switch plates step 60 px along y = 420 from x = 330: red at 330, blue
                // 390, purple 450, green 510 and gold 570. Index 0 of each floor-switch array is
                // this plate; index 1 is filled from the barriers sheet further down.
                source_rect.Y = 420;
                source_rect.X = 330;
                floor_switch_red[0] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "35");
                floor_switch_red[0].setOriginCenter();

                source_rect.X += 60;
                floor_switch_blue[0] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "35");
                floor_switch_blue[0].setOriginCenter();

                source_rect.X += 60;
                floor_switch_purple[0] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "35");
                floor_switch_purple[0].setOriginCenter();

                source_rect.X += 60;
                floor_switch_green[0] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "35");
                floor_switch_green[0].setOriginCenter();

                source_rect.X += 60;
                floor_switch_gold[0] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "35");
                floor_switch_gold[0].setOriginCenter();

                // The checkpoint tile is the cell just left of the switch plates, at (270, 420).
                source_rect.Y = 420;
                source_rect.X = 270;
                floor_check_point = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "421");
                floor_check_point.setOriginCenter();

                // Only the 30 × 30 size from these four lines reaches the oil tiles, because X and
                // Y are set again just below.
                source_rect.Y = 60;
                source_rect.X = 210;
                source_rect.Width = 30;
                source_rect.Height = 30;


                // Oil edge tiles are 30 × 30 cells in two rows starting at (0, 420). The top row
                // runs from x = 0 to x = 180: HORIZONTAL_UP, VERTICAL_LEFT, VERTICAL_RIGHT,
                // CORNER_TL_OUT, CORNER_TR_OUT, CORNER_TL_IN, CORNER_TR_IN.
                source_rect.Y = 420;
                source_rect.X = 0;
                oil[(int)TRANSITION_TILE.HORIZONTAL_UP] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "58");

                source_rect.X += source_rect.Width;
                oil[(int)TRANSITION_TILE.VERTICAL_LEFT] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "58");
                source_rect.X += source_rect.Width;
                oil[(int)TRANSITION_TILE.VERTICAL_RIGHT] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "58");
                source_rect.X += source_rect.Width;
                oil[(int)TRANSITION_TILE.CORNER_TL_OUT] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "58");
                source_rect.X += source_rect.Width;
                oil[(int)TRANSITION_TILE.CORNER_TR_OUT] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "58");
                source_rect.X += source_rect.Width;
                oil[(int)TRANSITION_TILE.CORNER_TL_IN] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "58");
                source_rect.X += source_rect.Width;
                oil[(int)TRANSITION_TILE.CORNER_TR_IN] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "58");


                // Second row, at y = 420 + 30 = 450. HORIZONTAL_DOWN is at 0 and SURROUNDED at 30.
                // X then jumps two cells to 90 for CORNER_BL_OUT, followed by BR_OUT at 120, BL_IN
                // at 150 and BR_IN at 180, so the cell at x = 60 is passed over.
                source_rect.X = 0;
                source_rect.Y += source_rect.Height;
                oil[(int)TRANSITION_TILE.HORIZONTAL_DOWN] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "58");
                source_rect.X += source_rect.Width;
                oil[(int)TRANSITION_TILE.SURROUNDED] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "58");
                source_rect.X += source_rect.Width * 2;
                oil[(int)TRANSITION_TILE.CORNER_BL_OUT] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "58");
                source_rect.X += source_rect.Width;
                oil[(int)TRANSITION_TILE.CORNER_BR_OUT] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "58");
                source_rect.X += source_rect.Width;
                oil[(int)TRANSITION_TILE.CORNER_BL_IN] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "58");
                source_rect.X += source_rect.Width;
                oil[(int)TRANSITION_TILE.CORNER_BR_IN] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "58");

                // The loop covers all thirteen slots, so every TRANSITION_TILE index must have
                // received a sprite above. An empty slot would make this call throw on null.
                for (int i = 0; i < oil.Length; i++)
                {
                    oil[i].setOriginCenter();
                }

                // Back to 60 × 60 for the dirt and stone floors. Their origins are passed straight
                // into the constructor rather than set afterwards.
                source_rect.Width = 60;
                source_rect.Height = 60;    
                // Variant counts per shape: three for each straight edge, one for each corner and
                // nine for SURROUNDED. The loops below read exactly that many cells, so changing a
                // count here also changes how many sheet cells are cut.
                floor_ground_dirt[(int)TRANSITION_TILE.HORIZONTAL_DOWN] = new Sprite[3];
                floor_ground_dirt[(int)TRANSITION_TILE.HORIZONTAL_UP] = new Sprite[3];
                floor_ground_dirt[(int)TRANSITION_TILE.VERTICAL_LEFT] = new Sprite[3];
                floor_ground_dirt[(int)TRANSITION_TILE.VERTICAL_RIGHT] = new Sprite[3];
                floor_ground_dirt[(int)TRANSITION_TILE.CORNER_BR_OUT] = new Sprite[1];
                floor_ground_dirt[(int)TRANSITION_TILE.CORNER_BL_OUT] = new Sprite[1];
                floor_ground_dirt[(int)TRANSITION_TILE.CORNER_TR_OUT] = new Sprite[1];
                floor_ground_dirt[(int)TRANSITION_TILE.CORNER_TL_OUT] = new Sprite[1];
                floor_ground_dirt[(int)TRANSITION_TILE.CORNER_BR_IN] = new Sprite[1];
                floor_ground_dirt[(int)TRANSITION_TILE.CORNER_BL_IN] = new Sprite[1];
                floor_ground_dirt[(int)TRANSITION_TILE.CORNER_TR_IN] = new Sprite[1];
                floor_ground_dirt[(int)TRANSITION_TILE.CORNER_TL_IN] = new Sprite[1];
                floor_ground_dirt[(int)TRANSITION_TILE.SURROUNDED] = new Sprite[9]; 

                // The dirt set starts three rows down, at y = 180. HORIZONTAL_DOWN's variants take
                // x = 0, 60 and 120 of that row. The origin is (Width / 2, Height / 2) = (30, 30),
                // the cell's centre.
                for (int i = 0; i < floor_ground_dirt[(int)TRANSITION_TILE.HORIZONTAL_DOWN].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 3;

                    floor_ground_dirt[(int)TRANSITION_TILE.HORIZONTAL_DOWN][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2)}, false, 0, 1,0,Color.White,"" + i);
                }

                // HORIZONTAL_UP uses the next row, y = 240, at x = 0, 60 and 120.
                for (int i = 0; i < floor_ground_dirt[(int)TRANSITION_TILE.HORIZONTAL_UP].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 4;

                    floor_ground_dirt[(int)TRANSITION_TILE.HORIZONTAL_UP][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                // VERTICAL_LEFT starts five cells into the y = 240 row, at x = 300, 360 and 420.
                for (int i = 0; i < floor_ground_dirt[(int)TRANSITION_TILE.VERTICAL_LEFT].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 5 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 4;

                    floor_ground_dirt[(int)TRANSITION_TILE.VERTICAL_LEFT][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }


                // VERTICAL_RIGHT starts three cells into the y = 180 row, at x = 180, 240 and 300.
                for (int i = 0; i < floor_ground_dirt[(int)TRANSITION_TILE.VERTICAL_RIGHT].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 3 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 3;

                    floor_ground_dirt[(int)TRANSITION_TILE.VERTICAL_RIGHT][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                // The two lower outer corners fill the gap on the y = 240 row between
                // HORIZONTAL_UP and VERTICAL_LEFT: BR_OUT at x = 240, and BL_OUT at x = 180 in the
                // next loop.
                for (int i = 0; i < floor_ground_dirt[(int)TRANSITION_TILE.CORNER_BR_OUT].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 4 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 4;

                    floor_ground_dirt[(int)TRANSITION_TILE.CORNER_BR_OUT][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                for (int i = 0; i < floor_ground_dirt[(int)TRANSITION_TILE.CORNER_BL_OUT].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 3 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 4;

                    floor_ground_dirt[(int)TRANSITION_TILE.CORNER_BL_OUT][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                // The remaining corners run along the y = 180 row after VERTICAL_RIGHT. TR_OUT is
                // at x = 360, TL_OUT 420, BR_IN 480, BL_IN 540, TR_IN 600 and TL_IN 660, one cell
                // each.
                for (int i = 0; i < floor_ground_dirt[(int)TRANSITION_TILE.CORNER_TR_OUT].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 6 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 3;

                    floor_ground_dirt[(int)TRANSITION_TILE.CORNER_TR_OUT][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }


                for (int i = 0; i < floor_ground_dirt[(int)TRANSITION_TILE.CORNER_TL_OUT].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 7 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 3;

                    floor_ground_dirt[(int)TRANSITION_TILE.CORNER_TL_OUT][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                for (int i = 0; i < floor_ground_dirt[(int)TRANSITION_TILE.CORNER_BR_IN].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 8 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 3;

                    floor_ground_dirt[(int)TRANSITION_TILE.CORNER_BR_IN][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                for (int i = 0; i < floor_ground_dirt[(int)TRANSITION_TILE.CORNER_BL_IN].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 9 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 3;

                    floor_ground_dirt[(int)TRANSITION_TILE.CORNER_BL_IN][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                for (int i = 0; i < floor_ground_dirt[(int)TRANSITION_TILE.CORNER_TR_IN].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 10 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 3;

                    floor_ground_dirt[(int)TRANSITION_TILE.CORNER_TR_IN][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                for (int i = 0; i < floor_ground_dirt[(int)TRANSITION_TILE.CORNER_TL_IN].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 11 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 3;

                    floor_ground_dirt[(int)TRANSITION_TILE.CORNER_TL_IN][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                // Nine whole-floor variants on row y = 300, from x = 0 to x = 480.
                for (int i = 0; i < floor_ground_dirt[(int)TRANSITION_TILE.SURROUNDED].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 5;

                    floor_ground_dirt[(int)TRANSITION_TILE.SURROUNDED][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }



                // Stone uses the same column layout as dirt, three rows (180 px) higher. Its edges
                // are on rows y = 0 and y = 60 and SURROUNDED is on y = 120. It has eight
                // SURROUNDED variants where dirt has nine.
                floor_ground_stone[(int)TRANSITION_TILE.HORIZONTAL_DOWN] = new Sprite[3];
                floor_ground_stone[(int)TRANSITION_TILE.HORIZONTAL_UP] = new Sprite[3];
                floor_ground_stone[(int)TRANSITION_TILE.VERTICAL_LEFT] = new Sprite[3];
                floor_ground_stone[(int)TRANSITION_TILE.VERTICAL_RIGHT] = new Sprite[3];
                floor_ground_stone[(int)TRANSITION_TILE.CORNER_BR_OUT] = new Sprite[1];
                floor_ground_stone[(int)TRANSITION_TILE.CORNER_BL_OUT] = new Sprite[1];
                floor_ground_stone[(int)TRANSITION_TILE.CORNER_TR_OUT] = new Sprite[1];
                floor_ground_stone[(int)TRANSITION_TILE.CORNER_TL_OUT] = new Sprite[1];
                floor_ground_stone[(int)TRANSITION_TILE.CORNER_BR_IN] = new Sprite[1];
                floor_ground_stone[(int)TRANSITION_TILE.CORNER_BL_IN] = new Sprite[1];
                floor_ground_stone[(int)TRANSITION_TILE.CORNER_TR_IN] = new Sprite[1];
                floor_ground_stone[(int)TRANSITION_TILE.CORNER_TL_IN] = new Sprite[1];
                floor_ground_stone[(int)TRANSITION_TILE.SURROUNDED] = new Sprite[8];

                for (int i = 0; i < floor_ground_stone[(int)TRANSITION_TILE.HORIZONTAL_DOWN].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 0;
                    floor_ground_stone[(int)TRANSITION_TILE.HORIZONTAL_DOWN][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                for (int i = 0; i < floor_ground_stone[(int)TRANSITION_TILE.HORIZONTAL_UP].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 1;
                    floor_ground_stone[(int)TRANSITION_TILE.HORIZONTAL_UP][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                for (int i = 0; i < floor_ground_stone[(int)TRANSITION_TILE.VERTICAL_LEFT].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 5 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 1;
                    floor_ground_stone[(int)TRANSITION_TILE.VERTICAL_LEFT][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }
                for (int i = 0; i < floor_ground_stone[(int)TRANSITION_TILE.VERTICAL_RIGHT].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 3 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 0;
                    floor_ground_stone[(int)TRANSITION_TILE.VERTICAL_RIGHT][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                for (int i = 0; i < floor_ground_stone[(int)TRANSITION_TILE.CORNER_BR_OUT].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 4 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 1;
                    floor_ground_stone[(int)TRANSITION_TILE.CORNER_BR_OUT][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }
                for (int i = 0; i < floor_ground_stone[(int)TRANSITION_TILE.CORNER_BL_OUT].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 3 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 1;
                    floor_ground_stone[(int)TRANSITION_TILE.CORNER_BL_OUT][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }
                for (int i = 0; i < floor_ground_stone[(int)TRANSITION_TILE.CORNER_TR_OUT].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 6 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 0;
                    floor_ground_stone[(int)TRANSITION_TILE.CORNER_TR_OUT][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                for (int i = 0; i < floor_ground_stone[(int)TRANSITION_TILE.CORNER_TL_OUT].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 7 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 0;
                    floor_ground_stone[(int)TRANSITION_TILE.CORNER_TL_OUT][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                for (int i = 0; i < floor_ground_stone[(int)TRANSITION_TILE.CORNER_BR_IN].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 8 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 0;
                    floor_ground_stone[(int)TRANSITION_TILE.CORNER_BR_IN][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                for (int i = 0; i < floor_ground_stone[(int)TRANSITION_TILE.CORNER_BL_IN].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 9 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 0;
                    floor_ground_stone[(int)TRANSITION_TILE.CORNER_BL_IN][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                for (int i = 0; i < floor_ground_stone[(int)TRANSITION_TILE.CORNER_TR_IN].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 10 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 0;
                    floor_ground_stone[(int)TRANSITION_TILE.CORNER_TR_IN][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                for (int i = 0; i < floor_ground_stone[(int)TRANSITION_TILE.CORNER_TL_IN].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * 11 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 0;
                    floor_ground_stone[(int)TRANSITION_TILE.CORNER_TL_IN][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }

                // Eight variants at y = 120, x = 0 to 420. The next row down, y = 180, is where
                // the dirt set begins.
                for (int i = 0; i < floor_ground_stone[(int)TRANSITION_TILE.SURROUNDED].Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * i;
                    source_rect.Y = 0 + source_rect.Height * 2;
                    floor_ground_stone[(int)TRANSITION_TILE.SURROUNDED][i] = new Sprite(texture_floors, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "" + i);
                }


                // The wall switches stand in one column at x = 900 on the items sheet, 120 px
                // apart. Red index 1 is at y = 0, red index 0 at 120, blue index 1 at 240 and blue
                // index 0 at 360.
                source_rect.Width = 60;
                source_rect.Height = 60;

                source_rect.X = 900;
                source_rect.Y = 0;
                item_switch_red[1] = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "33");
                item_switch_red[1].setOriginCenter();
                source_rect.Y += source_rect.Height * 2;
                item_switch_red[0] = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "33");
                item_switch_red[0].setOriginCenter();


                source_rect.Y += source_rect.Height * 2;
                item_switch_blue[1] = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "33");
                item_switch_blue[1].setOriginCenter();

                source_rect.Y += source_rect.Height * 2;
                item_switch_blue[0] = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "33");
                item_switch_blue[0].setOriginCenter();

                // Coins and tokens are fifteen-frame strips of 60 × 60 cells, one row each down
                // the items sheet. Bronze starts at y = 0, silver 60, gold 120, rare treasure 180,
                // purple token 240, green 300 and gold token 360. These pass 2f / 30 where the
                // player sprites pass 1f / 30.
                item_coin_bronze = new Sprite(texture_items, 15, 2f / 30, new Rectangle[] { }, new Vector2[] { }, true, 0, 1, 0, Color.White, "25");
                item_coin_bronze.setFrames(Sprite.createRectangles(0, 0, 60, 60, 15, item_coin_bronze.texture_sheet));
                item_coin_bronze.setOriginCenter();
                item_coin_silver = new Sprite(texture_items, 15, 2f / 30, new Rectangle[] { }, new Vector2[] { }, true, 0, 1, 0, Color.White, "25");
                item_coin_silver.setFrames(Sprite.createRectangles(0, 60, 60, 60, 15, item_coin_silver.texture_sheet));
                item_coin_silver.setOriginCenter();
                item_coin_gold = new Sprite(texture_items, 15, 2f / 30, new Rectangle[] { }, new Vector2[] { }, true, 0, 1, 0, Color.White, "25");
                item_coin_gold.setFrames(Sprite.createRectangles(0, 120, 60, 60, 15, item_coin_gold.texture_sheet));
                item_coin_gold.setOriginCenter();

                item_rare_treasure = new Sprite(texture_items, 15, 2f / 30, new Rectangle[] { }, new Vector2[] { }, true, 0, 1, 0, Color.White, "26");
                item_rare_treasure.setFrames(Sprite.createRectangles(0, 180, 60, 60, 15, item_rare_treasure.texture_sheet));
                item_rare_treasure.setOriginCenter();

                item_token_purple = new Sprite(texture_items, 15, 2f / 30, new Rectangle[] { }, new Vector2[] { }, true, 0, 1, 0, Color.White, "27");
                item_token_purple.setFrames(Sprite.createRectangles(0, 240, 60, 60, 15, item_token_purple.texture_sheet));
                item_token_purple.setOriginCenter();
                item_token_green = new Sprite(texture_items, 15, 2f / 30, new Rectangle[] { }, new Vector2[] { }, true, 0, 1, 0, Color.White, "28");
                item_token_green.setFrames(Sprite.createRectangles(0, 300, 60, 60, 15, item_token_green.texture_sheet));
                item_token_green.setOriginCenter();
                item_token_gold = new Sprite(texture_items, 15, 2f / 30, new Rectangle[] { }, new Vector2[] { }, true, 0, 1, 0, Color.White, "29");
                item_token_gold.setFrames(Sprite.createRectangles(0, 360, 60, 60, 15, item_token_gold.texture_sheet));
                item_token_gold.setOriginCenter();

                // The checkpoint gems are thirty 120 × 120 frames starting at y = 660, twice the
                // cell size of the coins.
                floor_check_point_gems = new Sprite(texture_items, 30, 1f / 30, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"291",2);
                floor_check_point_gems.setFrames(Sprite.createRectangles(0, 660, 120, 120, 30, floor_check_point_gems.texture_sheet));
                floor_check_point_gems.setOriginCenter();


                // Single 60 × 60 items on row y = 420 of the items sheet, by x: dynomite 0, bag
                // 60, box 120, dynamite 180, dynamite_stacks 240, chalk 300, ice ring 360, torch
                // 420, chest 480, gun powder 600, boots 660, gas mask 720, note 780, extra life
                // 840. The shop fairy, speed boots and bad food icons are on row y = 540 at x =
                // 240, 300 and 360.
                source_rect.Width = 60;
                source_rect.Height = 60;

                source_rect.Y = 420;
                source_rect.X = 120;
                shop_icon_box = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "42");
                shop_icon_box.setOriginCenter();

                source_rect.Y = 420;
                source_rect.X = 60;
                shop_icon_bag = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "42");
                shop_icon_bag.setOriginCenter();

                source_rect.Y = 540;
                source_rect.X = 360;
                shop_bad_food = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "42");
                shop_bad_food.setOriginCenter();

                source_rect.Y = 540;
                source_rect.X = 240;
                shop_ext_fairy = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "42");
                shop_ext_fairy.setOriginCenter();

                source_rect.Y = 540;
                source_rect.X = 300;
                shop_spd_boots = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "42");
                shop_spd_boots.setOriginCenter();

                source_rect.Y = 420;
                source_rect.X = 420;
                item_torch = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "42");
                item_torch.setOriginCenter();


                source_rect.Y = 420;
                source_rect.X = 780;
                item_note = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "43");
                item_note.setOriginCenter();


                source_rect.Y = 420;
                source_rect.X = 720;
                item_gasmask = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "44");
                item_gasmask.setOriginCenter();


                source_rect.Y = 420;
                source_rect.X = 0;
                item_dynomite = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "45");
                item_dynomite.setOriginCenter();


                source_rect.Y = 420;
                source_rect.X = 300;
                item_chalk = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "46");
                item_chalk.setOriginCenter();


                source_rect.Y = 420;
                source_rect.X = 660;
                item_boots = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "47");
                item_boots.setOriginCenter();


                source_rect.Y = 420;
                source_rect.X = 480;
                item_chest = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "48");
                item_chest.setOriginCenter();


                source_rect.Y = 420;
                source_rect.X = 180;
                dynamite = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "23454");
                dynamite.setOriginCenter();


                source_rect.Y = 420;
                source_rect.X = 240;
                dynamite_stacks = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "23454");
                dynamite_stacks.setOriginCenter();


                source_rect.Y = 420;
                source_rect.X = 600;
                item_gun_powder = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "23454");
                item_gun_powder.setOriginCenter();

                source_rect.Y = 420;
                source_rect.X = 840;
                item_extra_life = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "23454");
                item_extra_life.setOriginCenter();

                source_rect.X = 360;
                source_rect.Y = 420;
                item_ice_ring = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "23454");
                item_ice_ring.setOriginCenter();

                source_rect.Width = 60;
                source_rect.Height = 60;

                source_rect.Y = 480;
                source_rect.X = 0;

                // Breakable pots are three cells on row y = 480, at x = 300, 360 and 420. Each
                // sprite's name gets its index appended.
                for (int i = 0; i < item_breakable_item.Length; i++)
                {
                    source_rect.X = 300 + i * 60;
                    item_breakable_item[i] = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { },false,0,1,0,Color.White,"pot " + i);
                    item_breakable_item[i].setOriginCenter();
                }

                source_rect.X = 0;
                source_rect.Y = 0;
                // One row per dungeon type, starting at y = 480: crack at x = 0, down at 60, up at
                // 120 and empty crack at 180. The type's integer value picks the row, so value 2
                // reads y = 600. The arrays have three slots, so GAS through REGAL must cast to 0,
                // 1 and 2.
                for (DUNGEON_TYPE i = DUNGEON_TYPE.GAS; i <= DUNGEON_TYPE.REGAL; i++)
                {
                    source_rect.X = 0;
                    source_rect.Y = 480 + 60 * (int)i;
                    item_switch_crack[(int)i] = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "23454");
                    item_switch_crack[(int)i].setOriginCenter();

                    source_rect.X = 60;
                    item_switch_down[(int)i] = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "23454");
                    item_switch_down[(int)i].setOriginCenter();

                    source_rect.X = 120;
                    item_switch_up[(int)i] = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "23454");
                    item_switch_up[(int)i].setOriginCenter();

                    source_rect.X = 180;
                    item_switch_crack_empty[(int)i] = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "23454");
                    item_switch_crack_empty[(int)i].setOriginCenter();
                }

                // Mana is fifteen 30 × 30 frames starting at (240, 600), half the cell size of the
                // other pickups.
                item_mana = new Sprite(texture_items, 15, 2f / 30, new Rectangle[] { }, new Vector2[] { },true,0,1,0,Color.White,"2345 mana");
                item_mana.setFrames(Sprite.createRectangles(240, 600, 30, 30, 15, texture_items));
                item_mana.setOriginCenter();

                source_rect.Width = 45;
                source_rect.Height = 45;

                // The tablet pieces form a three-by-four block of 45 × 45 cells at (735, 480). Row
                // i is at y = 480 + 45i and column j at x = 735 + 45j, so [2, 3] is cut at (870,
                // 570). In the name, j*i is computed before the string join, so [2, 3] is named
                // "23456".
                for (int i = 0; i < 3; i++)
                {
                    source_rect.Y = 480 + i * 45;
                    for (int j = 0; j < 4; j++)
                    {
                        source_rect.X = 735 + j * 45;
                        item_tablet[i, j] = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect },new Vector2[] {},false,0,1,0,Color.White,"2345" + j*i);
                        item_tablet[i, j].setOriginCenter();
                    }
                }


                // The rectangle passed here is whatever source_rect held after the tablet loop.
                // setFrames then swaps it for thirty 45 × 45 frames starting at (0, 1140).
                item_fairy = new Sprite(texture_items, 15, 1f / 30, new Rectangle[] { source_rect }, new Vector2[] { },true,0,1,0,Color.White,"23454");
                item_fairy.setFrames(Sprite.createRectangles(0, 1140, 45, 45, 30, texture_items));
                item_fairy.setOriginCenter();


                // The fairy dust is read one 45-px row below the fairy, at (405, 1185), thirty
                // frames, with false in the boolean slot.
                item_fairy_dust = new Sprite(texture_items, 30, 1f / 30, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 2, 0, Color.White, "23454");
                item_fairy_dust.setFrames(Sprite.createRectangles(405, 1185, 45, 45, 30, texture_items));
                item_fairy_dust.setOriginCenter();

                // The pedestal is a 90 × 90 cell at (720, 1020). Its anchor (45, 38) is 7 px above
                // the cell's centre.
                source_rect.Width = 90;
                source_rect.Height = 90;

                source_rect.X = 720;
                source_rect.Y = 1020;
                shop_pedistal = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "23452");
                shop_pedistal.setOrigin(45, 38);

                source_rect.Width = 60;
                source_rect.Height = 60;

                // The buy square is the free 60 × 60 cell at (240, 480), between the empty-crack
                // column at 180 and the pots that start at 300.
                source_rect.X = 240;
                source_rect.Y = 480;
                shop_buy_square = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "23452");
                shop_buy_square.setOriginCenter();

                // The master chest backs are 120 × 120 cells at (480, 480) and (600, 480), both
                // anchored at (60, 90).
                source_rect.Width = 120;
                source_rect.Height = 120;

                source_rect.Y = 480;
                source_rect.X = 480;
                item_chest_master_back[0] = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "23442", 3);
                item_chest_master_back[0].setOrigin(60, 90);

                source_rect.Y = 480;
                source_rect.X = 600;
                item_chest_master_back[1] = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "23492", 3);
                item_chest_master_back[1].setOrigin(60, 90);

                // The front is the bottom 26 rows of the second back cell: 480 + 120 − 26 = 574.
                // Its top edge is row 94 of that cell, four rows below the back's origin row of
                // 90. An origin of (60, −4) therefore lays the strip over the same pixels when it
                // is drawn at the back's position.
                source_rect.Height = 26;
                source_rect.X = 600;
                source_rect.Y = 574;
                item_chest_master_front = new Sprite(texture_items, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "23442");
                item_chest_master_front.setOrigin(60, -4);


                // Four gas clouds of 150 × 150 along the top of the gas sheet, at x = 0, 150, 300
                // and 450. Each is anchored at (75, 105), 30 px below its centre.
                source_rect.Width = 150;
                source_rect.Height = 150;

                for (int i = 0; i < effect_gas.Length; i++)
                {
                    source_rect.Y = 0;
                    source_rect.X = i * source_rect.Width;
                    effect_gas[i] = new Sprite(texture_gas, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40");
                    effect_gas[i].setOrigin(75, 105);
                }


                // Index 1 of each floor-switch array comes from the barriers sheet: 60 × 90 cells
                // along y = 0. Red is at x = 0, blue 60, purple 120, green 180 and gold 240, each
                // anchored at (30, 60).
                source_rect.Y = 0;
                source_rect.X = 0;
                source_rect.Height = 90;
                source_rect.Width = 60;
                floor_switch_red[1] = new Sprite(texture_barriers, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "35", 4);
                floor_switch_red[1].setOrigin(30, 60);

                source_rect.X += 60;
                floor_switch_blue[1] = new Sprite(texture_barriers, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "35", 4);
                floor_switch_blue[1].setOrigin(30, 60);
                // Writing color.B in place compiles because color is a field holding a Color
                // struct. This sets the blue byte of the copy to 150.
                floor_switch_light = floor_switch_blue[1].copySprite();
                floor_switch_light.color.B = 150;


                source_rect.X += 60;
                floor_switch_purple[1] = new Sprite(texture_barriers, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "35", 4);
                floor_switch_purple[1].setOrigin(30, 60);

                source_rect.X += 60;
                floor_switch_green[1] = new Sprite(texture_barriers, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "35", 4);
                floor_switch_green[1].setOrigin(30, 60);

                source_rect.X += 60;
                floor_switch_gold[1] = new Sprite(texture_barriers, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "35", 4);
                floor_switch_gold[1].setOrigin(30, 60);

                source_rect.X += 60;
                // The gray barrier is made with copySprite from the purple barrier rather than cut
                // from a sheet cell.
                floor_switch_gray = floor_switch_purple[1].copySprite();

                source_rect.Width = 60;
                source_rect.Height = 60;

                source_rect.X = 0;
                source_rect.Y = 0;

                // Four 60 × 60 crack stages on row y = 240 of the pitfalls sheet, at x = 0 to 180.
                for (int i = 0; i < pitfall_crack.Length; i++)
                {
                    source_rect.Y = 0 + source_rect.Height * 4;
                    source_rect.X = 0 + i * source_rect.Width;
                    pitfall_crack[i] = new Sprite(texture_pitfalls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "31");
                    pitfall_crack[i].setOriginCenter();
                }
                // trap_effect is indexed by TrapSpot's constants and shares sprite objects with
                // pitfall_crack. The arrow entry is the last crack stage and the rock entry is the
                // first, so changing either of those sprites changes both uses.
                trap_effect[TrapSpot.trap_arrow] = pitfall_crack[pitfall_crack.Length - 1];
                trap_effect[TrapSpot.trap_rock] = pitfall_crack[0];


                // Thirteen breaking frames starting at (300, 60), just right of the SURROUNDED
                // hole cell at (240, 60).
                pitfall_breaking = new Sprite(texture_pitfalls, 13, 1f / 30, new Rectangle[] { }, new Vector2[] { }, false, 0, 1, 0, Color.White, "3123");
                pitfall_breaking.setFrames(Sprite.createRectangles(300, 60, 60, 60, 13, texture_pitfalls));
                pitfall_breaking.setOriginCenter();

                // Hole tiles are 60 × 60 with a (30, 30) origin. Row y = 0, from x = 0 to x = 420,
                // holds HORIZONTAL_UP, HORIZONTAL_DOWN, VERTICAL_RIGHT, VERTICAL_LEFT and then the
                // outer corners TL, TR, BL, BR. This order differs from the oil sheet's, so each
                // sheet's order has to stay with its own code.
                source_rect.X = 0;
                source_rect.Y = 0;
                pitfall_hole[(int)TRANSITION_TILE.HORIZONTAL_UP] = new Sprite(texture_pitfalls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "53");
                source_rect.X += source_rect.Width;
                pitfall_hole[(int)TRANSITION_TILE.HORIZONTAL_DOWN] = new Sprite(texture_pitfalls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "53");
                source_rect.X += source_rect.Width;
                pitfall_hole[(int)TRANSITION_TILE.VERTICAL_RIGHT] = new Sprite(texture_pitfalls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "53");
                source_rect.X += source_rect.Width;
                pitfall_hole[(int)TRANSITION_TILE.VERTICAL_LEFT] = new Sprite(texture_pitfalls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "53");
                source_rect.X += source_rect.Width;
                pitfall_hole[(int)TRANSITION_TILE.CORNER_TL_OUT] = new Sprite(texture_pitfalls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "53");
                source_rect.X += source_rect.Width;
                pitfall_hole[(int)TRANSITION_TILE.CORNER_TR_OUT] = new Sprite(texture_pitfalls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "53");
                source_rect.X += source_rect.Width;
                pitfall_hole[(int)TRANSITION_TILE.CORNER_BL_OUT] = new Sprite(texture_pitfalls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "53");
                source_rect.X += source_rect.Width;
                pitfall_hole[(int)TRANSITION_TILE.CORNER_BR_OUT] = new Sprite(texture_pitfalls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "53");

                // Row y = 60 holds the inner corners TL, TR, BL and BR at x = 0 to 180, and
                // SURROUNDED at 240.
                source_rect.X = 0;
                source_rect.Y = 0 + source_rect.Height;
                pitfall_hole[(int)TRANSITION_TILE.CORNER_TL_IN] = new Sprite(texture_pitfalls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "53");
                source_rect.X += source_rect.Width;
                pitfall_hole[(int)TRANSITION_TILE.CORNER_TR_IN] = new Sprite(texture_pitfalls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "53");
                source_rect.X += source_rect.Width;
                pitfall_hole[(int)TRANSITION_TILE.CORNER_BL_IN] = new Sprite(texture_pitfalls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "53");
                source_rect.X += source_rect.Width;
                pitfall_hole[(int)TRANSITION_TILE.CORNER_BR_IN] = new Sprite(texture_pitfalls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "53");
                source_rect.X += source_rect.Width;
                pitfall_hole[(int)TRANSITION_TILE.SURROUNDED] = new Sprite(texture_pitfalls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { new Vector2(source_rect.Width / 2, source_rect.Height / 2) }, false, 0, 1, 0, Color.White, "53");

                // The large ground hole is one 180 × 180 cell at (300, 180), centred.
                source_rect.X = 300;
                source_rect.Y = 180;
                source_rect.Width = 180;
                source_rect.Height = 180;
                ground_hole = new Sprite(texture_pitfalls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { },false,0,1,0,Color.White,"53",.1f);
                ground_hole.setOriginCenter();

                // Ground effects get sequential ids across three sheets: the small sheet in 60 px
                // cells, then the medium sheet in 120 px cells, then the large sheet in 180 px
                // cells, then the end-room overlay. Slot 0 is never written because the id starts
                // at 1.
                Texture2D tsmall = content.Load<Texture2D>("sheet/ge small");
                Texture2D tmed = content.Load<Texture2D>("sheet/ge med");
                Texture2D tbig = content.Load<Texture2D>("sheet/ge large");
                int i_index = 1;

                source_rect.Width = 60;
                source_rect.Height = 60;


                // Cells are read row by row, left to right, and numbered in that order. For
                // example, a 240 × 120 small sheet would give eight cells with ids 1 to 8, and the
                // medium sheet would start at 9. Resizing any sheet renumbers every effect after
                // it. The outer loop steps by Width and the inner by Height, which gives the same
                // grid while the cells are square.
                for (int j = 0; j < tsmall.Height; j += source_rect.Width)
                {
                    for (int i = 0; i < tsmall.Width; i += source_rect.Height)
                    {
                        source_rect.X = i;
                        source_rect.Y = j;
                        ground_effects[i_index] = new Sprite(tsmall, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "ge" + i_index, 0);
                        ground_effects[i_index].setOriginCenter();
                        i_index++;
                    }
                }

                // The medium sheet uses 120 px cells and continues numbering from the last
                // small-sheet id.
                source_rect.Width = 120;
                source_rect.Height = 120;

                for (int j = 0; j < tmed.Height; j += source_rect.Width)
                {
                    for (int i = 0; i < tmed.Width; i += source_rect.Height)
                    {
                        source_rect.X = i;
                        source_rect.Y = j;
                        ground_effects[i_index] = new Sprite(tmed, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "ge" + i_index, 0);
                        ground_effects[i_index].setOriginCenter();
                        i_index++;
                    }
                }

                // The large sheet uses 180 px cells and continues numbering from the last
                // medium-sheet id.
                source_rect.Width = 180;
                source_rect.Height = 180;

                for (int j = 0; j < tbig.Height; j += source_rect.Width)
                {
                    for (int i = 0; i < tbig.Width; i += source_rect.Height)
                    {
                        source_rect.X = i;
                        source_rect.Y = j;
                        ground_effects[i_index] = new Sprite(tbig, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "ge" + i_index, 0);
                        ground_effects[i_index].setOriginCenter();
                        i_index++;
                    }
                }



                // The end-room overlay takes the next id after the large sheet. Its frame is 420 ×
                // 480, anchored at (210, 270), which is 30 px below its middle.
                source_rect.Width = 420;
                source_rect.Height = 480;

                source_rect.X = 0;
                source_rect.Y = 0;
                ground_effects[i_index] = new Sprite(content.Load<Texture2D>("end room overlay"), 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "ge" + i_index, 0);
                ground_effects[i_index].setOrigin(210, 270);
                i_index++;




                Texture2D sec = content.Load<Texture2D>("sheet/falling spikes");

                source_rect.Width = 80;
                source_rect.Height = 88;

                source_rect.Y = 0;

                // The falling-spike animation is fourteen 120 × 120 frames. It passes 1f / 45
                // where most animations pass 1f / 30, and Color.Transparent where the others use
                // Color.White.
                trp_stag_falling = new Sprite(sec, 14, 1f / 45, new Rectangle[] { }, new Vector2[] { }, false, 0, 2, 0, Color.Transparent, "stag ani");
                trp_stag_falling.setFrames(Sprite.createRectangles(0, 0, 120, 120, 14, sec));
                trp_stag_falling.setOriginCenter();


                source_rect.Width = 90;
                source_rect.Height = 90;
                source_rect.X = 480;
                source_rect.Y = 240;

                // The spike shadow is a 90 × 90 cell at (480, 240) on the same sheet, built with
                // .15f where most sprites pass 1.
                trp_stag_shadow = new Sprite(sec, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, .15f, 0, Color.White, "stag d");
                trp_stag_shadow.setOriginCenter();



                // One frame covering the whole texture, read from texture_sheet after
                // construction, so the frame follows the image if it is resized.
                hud_paper = new Sprite(content.Load<Texture2D>("menu/HUD_paper"), 1, 1, new Rectangle[] { }, new Vector2[] { }, false, 0, 1, 0, Color.White, "");
                hud_paper.setFrames(new Rectangle[] { new Rectangle(0, 0, hud_paper.texture_sheet.Width, hud_paper.texture_sheet.Height) });
                hud_paper.setOriginCenter();
                hud_paper_font = content.Load<SpriteFont>("menu/Selnetor FONT");
                shop_font = content.Load<SpriteFont>("menu/hud_font");
                // hud_font and hud_paper_font name the same SpriteFont object, so the extra 10 of
                // line spacing shows through both. ContentManager returns its cached font for a
                // repeated asset name, so running this method again on the same manager adds
                // another 10.
                hud_font = hud_paper_font;
                hud_font.LineSpacing += 10;


                notification_font = content.Load<SpriteFont>("notification");

                // The shaders are loaded as-is; no parameters are set on them here.
                hud_dynamite_bar_shader = content.Load<Effect>("dynamiteBar");
                hud_dynamite_pill_shader = content.Load<Effect>("dynamiteBarPills");

                hud_inverter_shader = content.Load<Effect>("Inverter");

                Texture2D tmugs = content.Load<Texture2D>("menu/mug shots");

                // Two mug-shot animations on one sheet, each fifteen 90 × 120 frames: hud_selnetor
                // starts at y = 360 and hud_allie at y = 0. Both are anchored at the top-left
                // corner.
                hud_selnetor = new Sprite(tmugs, 15, .1f, new Rectangle[] { }, new Vector2[] { }, true, 0, 1, 0, Color.White, "mugh shot rdd");
                hud_selnetor.setFrames(Sprite.createRectangles(0, 360, 90, 120, 15, tmugs));
                hud_selnetor.setOrigin(0, 0);

                hud_allie = new Sprite(tmugs, 15, .1f, new Rectangle[] { }, new Vector2[] { }, true, 0, 1, 0, Color.White, "mugh shot rdd");
                hud_allie.setFrames(Sprite.createRectangles(0, 0, 90, 120, 15, tmugs));
                hud_allie.setOrigin(0, 0);

                // The wall sheet's top row is cut in 90 × 120 cells. It holds the wall keyed 0 at
                // x = 0, breakable at 90, debris at 180, torch at 450 and the wall keyed 1 at 540.
                // These sprites use the (45, 75) anchor that er also holds below.
                source_rect.X = 450;
                source_rect.Y = 0;
                source_rect.Width = 90;
                source_rect.Height = 120;
                floor_wall_torch = new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect },
                    new Vector2[] { }, false, 0, 1, 0, Color.White, "54", 4);
                floor_wall_torch.setOrigin(45, 75);

                // The loop sets X itself as 180 + 90·i; with a single debris slot, that is x =
                // 180.
                source_rect.Y = 0;
                source_rect.X = 120;

                for (int i = 0; i < floor_debrie_brick.Length; i++)
                {
                    source_rect.X = 0 + 180 + i * source_rect.Width;
                    floor_debrie_brick[i] = new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect },
                    new Vector2[] { }, false, 0, 1, 0, Color.White, "55", 4);
                    floor_debrie_brick[i].setOrigin(45, 75);
                }

                source_rect.X = 90;
                floor_wall_breakable = new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect },
                    new Vector2[] { }, false, 0, 1, 0, Color.White, "52", 4);
                floor_wall_breakable.setOrigin(45, 75);

                // Stair tiles drop to 60 × 60 on row y = 240: up at x = 360 and down at x = 420.
                // The stair top is a 120 × 120 cell at 480, anchored bottom-centre at (60, 120).
                source_rect.Y = 240;
                source_rect.X = 360;
                source_rect.Width = 60;
                source_rect.Height = 60;
                floor_stairs_up = new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect },
                    new Vector2[] { }, false, 0, 1, 0, Color.White, "52");
                floor_stairs_up.setOriginCenter();

                source_rect.Y = 240;
                source_rect.X = 420;
                floor_stairs_down = new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect },
                    new Vector2[] { }, false, 0, 1, 0, Color.White, "53");
                floor_stairs_down.setOriginCenter();

                source_rect.Y = 240;
                source_rect.X = 480;
                source_rect.Width = 120;
                source_rect.Height = 120;
                floor_stairs_top = new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect },
                    new Vector2[] { }, false, 0, 1, 0, Color.White, "53",7);
                floor_stairs_top.setOrigin(60, 120);



                // er is the shared (45, 75) anchor for 90 × 120 wall-height sprites. It is passed
                // in the origin array instead of through setOrigin. It is used again later for the
                // pillars, the gas tower, the mana tower and two frozen pieces.
                Vector2 er = new Vector2(45, 75);
                source_rect.Width = 90;
                source_rect.Height = 120;

                source_rect.X = 540;
                source_rect.Y = 0;
                // Wall tiles are keyed by casting 0 to 12 to TRANSITION_TILE. Key 1 is at (540,
                // 0). Keys 2 to 8 run along y = 120 at x = 0 to 540. Keys 9 to 12 run along y =
                // 240 at x = 0 to 270. Key 0 is added last, from (0, 0). Add throws on a repeated
                // key, so each number may appear once.
                floor_wall.Add((TRANSITION_TILE)1, new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, false, 0,1,0,Color.White,"53",6));

                source_rect.X = 0;
                source_rect.Y = 120;
                floor_wall.Add((TRANSITION_TILE)2, new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, false, 0, 1, 0, Color.White, "53", 1));


                source_rect.X = 90;
                source_rect.Y = 120;
                floor_wall.Add((TRANSITION_TILE)3, new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, false, 0, 1, 0, Color.White, "53", 1));


                source_rect.X = 180;
                source_rect.Y = 120;
                floor_wall.Add((TRANSITION_TILE)4, new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, false, 0, 1, 0, Color.White, "53", 1));

                source_rect.X = 270;
                source_rect.Y = 120;
                floor_wall.Add((TRANSITION_TILE)5, new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, false, 0, 1, 0, Color.White, "53", 4));


                source_rect.X = 360;
                source_rect.Y = 120;
                floor_wall.Add((TRANSITION_TILE)6, new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, false, 0, 1, 0, Color.White, "53", 4));


                source_rect.X = 450;
                source_rect.Y = 120;
                floor_wall.Add((TRANSITION_TILE)7, new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, false, 0, 1, 0, Color.White, "53", 4));


                source_rect.X = 540;
                source_rect.Y = 120;
                floor_wall.Add((TRANSITION_TILE)8, new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, false, 0, 1, 0, Color.White, "53", 4));


                source_rect.X = 0;
                source_rect.Y = 240;
                floor_wall.Add((TRANSITION_TILE)9, new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, false, 0, 1, 0, Color.White, "53", 4));


                source_rect.X = 90;
                source_rect.Y = 240;
                floor_wall.Add((TRANSITION_TILE)10, new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, false, 0, 1, 0, Color.White, "53", 4));


                source_rect.X = 180;
                source_rect.Y = 240;
                floor_wall.Add((TRANSITION_TILE)11, new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, false, 0, 1, 0, Color.White, "53", 1));


                source_rect.X = 270;
                source_rect.Y = 240;
                floor_wall.Add((TRANSITION_TILE)12, new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, false, 0, 1, 0, Color.White, "53", 1));


                source_rect.X = 0;
                source_rect.Y = 0;
                floor_wall.Add((TRANSITION_TILE)0, new Sprite(texture_walls, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, false, 0, 1, 0, Color.White, "53", 4));


                // Most unit sheets are loaded in this one declaration, before any unit sprite is
                // built. The scorpion, debris-explosion and later sheets are loaded next to where
                // they are used.
                Texture2D cann = content.Load<Texture2D>("sheet/units/cannonball"),
                    explos = content.Load<Texture2D>("sheet/units/fireball explosion"),
                    spinnp = content.Load<Texture2D>("sheet/units/spinner purple"),
                    spinng = content.Load<Texture2D>("sheet/units/spinner green"),
                    spinngo = content.Load<Texture2D>("sheet/units/spinner gold"),
                    spotl = content.Load<Texture2D>("sheet/units/spotlight"),
                    boss_destroyed = content.Load<Texture2D>("sheet/units/Still_destroyed2"),
                    spot_d = content.Load<Texture2D>("sheet/units/boss spotlight alive"),
                    blue_flame = content.Load<Texture2D>("sheet/units/MiniBoss"),
                    wheel_horz = content.Load<Texture2D>("sheet/units/small wheel horz"),
                    wheel_vert = content.Load<Texture2D>("sheet/units/small wheel vert"),
                    boulder_big = content.Load<Texture2D>("sheet/units/boulder"),
                    boulder_big_rolling = content.Load<Texture2D>("sheet/units/boulder rolling"),
                    crabs = content.Load<Texture2D>("sheet/units/small crab"),
                    crab_large = content.Load<Texture2D>("sheet/units/large crab"),
                    crab_giant = content.Load<Texture2D>("sheet/units/giant crab"),
                    tower_gas = content.Load<Texture2D>("sheet/units/gas tower"),
                    trapps = content.Load<Texture2D>("sheet/particles"),
                    pillars = content.Load<Texture2D>("sheet/units/spinner pillars");

                // Crab sizes grow in steps: the large crab is cut in 90 × 63 cells and the giant
                // crab in 150 × 105 cells, fifteen frames each, both centred.
                mon_large_crab = new Sprite(crab_large, 15, 1f / 30, new Rectangle[] { }, new Vector2[] { }, true, 0, 1, 0, Color.White, "crab lg",2f);
                mon_large_crab.setFrames(Sprite.createRectangles(0, 0, 90, 63, 15, crab_large));
                mon_large_crab.setOriginCenter();


                mon_giant_crab = new Sprite(crab_giant, 15, 1f / 30, new Rectangle[] { }, new Vector2[] { }, true, 0, 1, 0, Color.White, "crab gt", 5);
                mon_giant_crab.setFrames(Sprite.createRectangles(0, 0, 150, 105, 15, crab_giant));
                mon_giant_crab.setOriginCenter();

                // The small crab's walk starts at x = 50, which leaves the first 50 × 41 cell of
                // the sheet for mon_small_crab_rock. Both use the (26, 18) anchor, so they share
                // one anchor point.
                mon_small_crab = new Sprite(crabs, 15, 1f / 30, new Rectangle[] { }, new Vector2[] { }, true, 0, 1, 0, Color.White, "crab sm", 2f);
                mon_small_crab.setFrames(Sprite.createRectangles(50, 0, 50, 41, 15, crabs));
                mon_small_crab.setOrigin(26, 18);

                source_rect.Width = 50;
                source_rect.Height = 41;
                source_rect.X = 0;
                source_rect.Y = 0;
                mon_small_crab_rock = new Sprite(crabs, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { },false,0,1,0,Color.White,"");
                mon_small_crab_rock.setOrigin(26, 18);

                // Four per-direction scorpion sheets with one layout in 120 × 120 cells: opening
                // frames at y = 0, moving frames from y = 120 and charging frames from y = 480.
                Texture2D scorpn = content.Load<Texture2D>("sheet/units/scorpion up");
                Texture2D scorpe = content.Load<Texture2D>("sheet/units/scorpion right");
                Texture2D scorps = content.Load<Texture2D>("sheet/units/scorpion down");
                Texture2D scorpw = content.Load<Texture2D>("sheet/units/scorpion left");

                mon_scropion_opening[(int)DIRECTION.UP] = new Sprite(scorpn, 5, .2f / 3, new Rectangle[] { }, new Vector2[] { }, false,0,1,0,Color.White,"scrp",2);
                mon_scropion_opening[(int)DIRECTION.UP].setFrames(Sprite.createRectangles(0, 0, 120, 120, 5, mon_scropion_opening[(int)DIRECTION.UP].texture_sheet));
                mon_scropion_opening[(int)DIRECTION.UP].setOriginCenter();
                mon_scropion_opening[(int)DIRECTION.RIGHT] = new Sprite(scorpe, 5, .2f / 3, new Rectangle[] { }, new Vector2[] { }, false,0,1,0,Color.White,"scrp",2);
                mon_scropion_opening[(int)DIRECTION.RIGHT].setFrames(Sprite.createRectangles(0, 0, 120, 120, 5, mon_scropion_opening[(int)DIRECTION.RIGHT].texture_sheet));
                mon_scropion_opening[(int)DIRECTION.RIGHT].setOriginCenter();
                mon_scropion_opening[(int)DIRECTION.DOWN] = new Sprite(scorps, 5, .2f / 3, new Rectangle[] { }, new Vector2[] { }, false,0,1,0,Color.White,"scrp",2);
                mon_scropion_opening[(int)DIRECTION.DOWN].setFrames(Sprite.createRectangles(0, 0, 120, 120, 5, mon_scropion_opening[(int)DIRECTION.DOWN].texture_sheet));
                mon_scropion_opening[(int)DIRECTION.DOWN].setOriginCenter();
                mon_scropion_opening[(int)DIRECTION.LEFT] = new Sprite(scorpw, 5, .2f / 3, new Rectangle[] { }, new Vector2[] { }, false,0,1,0,Color.White,"scrp",2);
                mon_scropion_opening[(int)DIRECTION.LEFT].setFrames(Sprite.createRectangles(0, 0, 120, 120, 5, mon_scropion_opening[(int)DIRECTION.LEFT].texture_sheet));
                mon_scropion_opening[(int)DIRECTION.LEFT].setOriginCenter();


                // Closing is the opening animation played backwards. getFrames is copied into a
                // new List before Reverse, so the opening sprite's frame array is not reversed
                // along with it.
                for (int i = 0; i < 4; i++)
                {
                    mon_scropion_closing[i] = mon_scropion_opening[i].copySprite();
                    List<Rectangle> ls = new List<Rectangle>(mon_scropion_closing[i].getFrames);
                    ls.Reverse();
                    mon_scropion_closing[i].setFrames(ls.ToArray());
                }


                // The closed pose is one frame: the first cell at (0, 0), the same image the
                // opening animation starts from.
                mon_scropion_close[(int)DIRECTION.UP] = new Sprite(scorpn, 1, .2f / 3, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"scrp",2);
                mon_scropion_close[(int)DIRECTION.UP].setFrames(Sprite.createRectangles(0, 0, 120, 120, 1, mon_scropion_close[(int)DIRECTION.UP].texture_sheet));
                mon_scropion_close[(int)DIRECTION.UP].setOriginCenter();
                mon_scropion_close[(int)DIRECTION.RIGHT] = new Sprite(scorpe, 1, .2f / 3, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"scrp",2);
                mon_scropion_close[(int)DIRECTION.RIGHT].setFrames(Sprite.createRectangles(0, 0, 120, 120, 1, mon_scropion_close[(int)DIRECTION.RIGHT].texture_sheet));
                mon_scropion_close[(int)DIRECTION.RIGHT].setOriginCenter();
                mon_scropion_close[(int)DIRECTION.DOWN] = new Sprite(scorps, 1, .2f / 3, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"scrp",2);
                mon_scropion_close[(int)DIRECTION.DOWN].setFrames(Sprite.createRectangles(0, 0, 120, 120, 1, mon_scropion_close[(int)DIRECTION.DOWN].texture_sheet));
                mon_scropion_close[(int)DIRECTION.DOWN].setOriginCenter();
                mon_scropion_close[(int)DIRECTION.LEFT] = new Sprite(scorpw, 1, .2f / 3, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"scrp",2);
                mon_scropion_close[(int)DIRECTION.LEFT].setFrames(Sprite.createRectangles(0, 0, 120, 120, 1, mon_scropion_close[(int)DIRECTION.LEFT].texture_sheet));
                mon_scropion_close[(int)DIRECTION.LEFT].setOriginCenter();

                mon_scropion_moving[(int)DIRECTION.UP] = new Sprite(scorpn, 15, .2f / 3, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"scrp",2);
                mon_scropion_moving[(int)DIRECTION.UP].setFrames(Sprite.createRectangles(0, 120, 120, 120, 15, mon_scropion_moving[(int)DIRECTION.UP].texture_sheet));
                mon_scropion_moving[(int)DIRECTION.UP].setOriginCenter();
                mon_scropion_moving[(int)DIRECTION.RIGHT] = new Sprite(scorpe, 15, .2f / 3, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"scrp",2);
                mon_scropion_moving[(int)DIRECTION.RIGHT].setFrames(Sprite.createRectangles(0, 120, 120, 120, 15, mon_scropion_moving[(int)DIRECTION.RIGHT].texture_sheet));
                mon_scropion_moving[(int)DIRECTION.RIGHT].setOriginCenter();
                mon_scropion_moving[(int)DIRECTION.DOWN] = new Sprite(scorps, 15, .2f / 3, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"scrp",2);
                mon_scropion_moving[(int)DIRECTION.DOWN].setFrames(Sprite.createRectangles(0, 120, 120, 120, 15, mon_scropion_moving[(int)DIRECTION.DOWN].texture_sheet));
                mon_scropion_moving[(int)DIRECTION.DOWN].setOriginCenter();
                mon_scropion_moving[(int)DIRECTION.LEFT] = new Sprite(scorpw, 15, .2f / 3, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"scrp",2 );
                mon_scropion_moving[(int)DIRECTION.LEFT].setFrames(Sprite.createRectangles(0, 120, 120, 120, 15, mon_scropion_moving[(int)DIRECTION.LEFT].texture_sheet));
                mon_scropion_moving[(int)DIRECTION.LEFT].setOriginCenter();

                // The charging sprites get .2f / 6, half the value given to the other scorpion
                // states.
                mon_scropion_charging[(int)DIRECTION.UP] = new Sprite(scorpn, 15, .2f / 6, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"scrp",2);
                mon_scropion_charging[(int)DIRECTION.UP].setFrames(Sprite.createRectangles(0, 480, 120, 120, 15, mon_scropion_charging[(int)DIRECTION.UP].texture_sheet));
                mon_scropion_charging[(int)DIRECTION.UP].setOriginCenter();
                mon_scropion_charging[(int)DIRECTION.RIGHT] = new Sprite(scorpe, 15, .2f / 6, new Rectangle[] { }, new Vector2[] { }, true, 0, 1, 0, Color.White,"scrp",2);
                mon_scropion_charging[(int)DIRECTION.RIGHT].setFrames(Sprite.createRectangles(0, 480, 120, 120, 15, mon_scropion_charging[(int)DIRECTION.RIGHT].texture_sheet));
                mon_scropion_charging[(int)DIRECTION.RIGHT].setOriginCenter();
                mon_scropion_charging[(int)DIRECTION.DOWN] = new Sprite(scorps, 15, .2f / 6, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"scrp",2);
                mon_scropion_charging[(int)DIRECTION.DOWN].setFrames(Sprite.createRectangles(0, 480, 120, 120, 15, mon_scropion_charging[(int)DIRECTION.DOWN].texture_sheet));
                mon_scropion_charging[(int)DIRECTION.DOWN].setOriginCenter();
                mon_scropion_charging[(int)DIRECTION.LEFT] = new Sprite(scorpw, 15, .2f / 6, new Rectangle[] { }, new Vector2[] { }, true, 0,1,0,Color.White,"scrp",2);
                mon_scropion_charging[(int)DIRECTION.LEFT].setFrames(Sprite.createRectangles(0, 480, 120, 120, 15, mon_scropion_charging[(int)DIRECTION.LEFT].texture_sheet));
                mon_scropion_charging[(int)DIRECTION.LEFT].setOriginCenter();
                source_rect.X = 0;
                source_rect.Y = 0;
                source_rect.Width = 90;
                source_rect.Height = 120;

                // Spinner pillars are 90 × 120 cells across the top of the pillar sheet: purple at
                // x = 0, green at 90 and gold at 180, each with the er anchor.
                mon_spinner_pillar_purple = new Sprite(pillars, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, true,0,1,0,Color.White,"59",4);

                source_rect.X = 90;
                source_rect.Y = 0;

                mon_spinner_pillar_green = new Sprite(pillars, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, true,0,1,0,Color.White,"59", 4);

                source_rect.X = 180;
                source_rect.Y = 0;

                mon_spinner_pillar_gold = new Sprite(pillars, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, true,0,1,0,Color.White,"59", 4);



                // Each spinner colour uses one sprite object for all four direction slots, so
                // anything changed on that object shows in every slot. The cannon balls below take
                // the other route and copy one sprite per direction.
                Sprite sgreen = new Sprite(spinng, 30, 1f / 30, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"59",4);

                sgreen.setFrames(Sprite.createRectangles(0, 0, 90, 90, 30, spinng));
                sgreen.setOrigin(43, 39);

                monster_spinner_green[(int)DIRECTION.UP] = sgreen;
                monster_spinner_green[(int)DIRECTION.RIGHT] = sgreen;
                monster_spinner_green[(int)DIRECTION.DOWN] = sgreen;
                monster_spinner_green[(int)DIRECTION.LEFT] = sgreen;

                Sprite spurp = new Sprite(spinnp, 30, 1f / 30, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"60",4);

                spurp.setFrames(Sprite.createRectangles(0, 0, 90, 90, 30, spinnp));
                spurp.setOrigin(43, 39);

                monster_spinner_purple[(int)DIRECTION.UP] = spurp;
                monster_spinner_purple[(int)DIRECTION.RIGHT] = spurp;
                monster_spinner_purple[(int)DIRECTION.DOWN] = spurp;
                monster_spinner_purple[(int)DIRECTION.LEFT] = spurp;

                Sprite sgold = new Sprite(spinngo, 30, 1f / 30, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"61",4);

                sgold.setFrames(Sprite.createRectangles(0, 0, 90, 90, 30, spinngo));
                sgold.setOrigin(43, 39);

                monster_spinner_gold[(int)DIRECTION.UP] = sgold;
                monster_spinner_gold[(int)DIRECTION.RIGHT] = sgold;
                monster_spinner_gold[(int)DIRECTION.DOWN] = sgold;
                monster_spinner_gold[(int)DIRECTION.LEFT] = sgold;


                source_rect.Width = 150;
                source_rect.Height = 150;

                // The spotlight's bottom and red pieces are 150 × 150 cells at (0, 480) and (150,
                // 480). The animated body, sred, is thirty 90 × 120 frames shared by all four
                // slots.
                source_rect.X = 0;
                source_rect.Y = 480;
                monster_spot_light_bottom = new Sprite(spotl, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "591", 0);
                monster_spot_light_bottom.setOriginCenter();

                source_rect.X = 150;
                monster_spot_light_red = new Sprite(spotl, 1, 1, new Rectangle[] { source_rect },new Vector2[] { }, false, 0, 1, 0, Color.White, "581",.1f);
                monster_spot_light_red.setOriginCenter();

                Sprite sred = new Sprite(spotl, 30, 1f / 30, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"64",4);

                sred.setFrames(Sprite.createRectangles(0, 0, 90, 120, 30, spotl));
                sred.setOriginCenter();

                monster_spot_light[(int)DIRECTION.UP] = sred;
                monster_spot_light[(int)DIRECTION.RIGHT] = sred;
                monster_spot_light[(int)DIRECTION.DOWN] = sred;
                monster_spot_light[(int)DIRECTION.LEFT] = sred;

                source_rect.Width = 120;
                source_rect.Height = 120;



                // The cannon pieces are 120 × 120 cells on the gas tower sheet: UP at (0, 126),
                // RIGHT at (120, 126), DOWN at (0, 246) and LEFT at (120, 246).
                source_rect.X = 0;
                source_rect.Y = 126;
                monster_cannon[(int)DIRECTION.UP] = new Sprite(tower_gas, 1, 1, new Rectangle[] { source_rect },new Vector2[] { }, true,0,1,0,Color.White,"62",2);
                monster_cannon[(int)DIRECTION.UP].setOriginCenter();

                source_rect.X = 0 + source_rect.Width;

                monster_cannon[(int)DIRECTION.RIGHT] = new Sprite(tower_gas, 1, 1, new Rectangle[] { source_rect },new Vector2[] { }, true, 0,1,0,Color.White,"62",2);
                monster_cannon[(int)DIRECTION.RIGHT].setOriginCenter();

                source_rect.X = 0;
                source_rect.Y = 246;

                monster_cannon[(int)DIRECTION.DOWN] = new Sprite(tower_gas, 1, 1, new Rectangle[] { source_rect },new Vector2[] { }, true, 0,1,0,Color.White,"62",2);
                monster_cannon[(int)DIRECTION.DOWN].setOriginCenter();

                source_rect.X = 0 + source_rect.Width;

                monster_cannon[(int)DIRECTION.LEFT] = new Sprite(tower_gas, 1, 1, new Rectangle[] { source_rect },new Vector2[] { }, true, 0,1,0,Color.White,"62",2);
                monster_cannon[(int)DIRECTION.LEFT].setOriginCenter();

                Sprite scann = new Sprite(cann, 30, 1f / 30, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"63",4);
                scann.setFrames(Sprite.createRectangles(0, 0, 90, 90, 30, cann));
                scann.setOriginCenter();

                Sprite scannD = new Sprite(explos, 30, 1f / 30, new Rectangle[] { }, new Vector2[] { }, false,0,2,0,Color.White,"63",4);
                scannD.setFrames(Sprite.createRectangles(0, 0, 90, 90, 30, explos));
                scannD.setOriginCenter();

                // Each direction gets its own copy so it can hold its own rotation. RIGHT keeps
                // the sheet as drawn at 0°; UP uses −90°, DOWN 90° and LEFT 180°, with y growing
                // downward on screen. For example, ToRadians(90) ≈ 1.5708 turns the image a
                // quarter turn clockwise.
                monster_cannon_ball[(int)DIRECTION.UP] = scann.copySprite();
                monster_cannon_ball[(int)DIRECTION.UP].rotation = MathHelper.ToRadians(-90);
                monster_cannon_ball[(int)DIRECTION.RIGHT] = scann.copySprite();
                monster_cannon_ball[(int)DIRECTION.RIGHT].rotation = MathHelper.ToRadians(0);
                monster_cannon_ball[(int)DIRECTION.DOWN] = scann.copySprite();
                monster_cannon_ball[(int)DIRECTION.DOWN].rotation = MathHelper.ToRadians(90);
                monster_cannon_ball[(int)DIRECTION.LEFT] = scann.copySprite();
                monster_cannon_ball[(int)DIRECTION.LEFT].rotation = MathHelper.ToRadians(180);

                // The explosions are rotated the same way as the balls, so an explosion keeps the
                // orientation of the ball it replaces.
                monster_cannon_ball_death[(int)DIRECTION.UP] = scannD.copySprite();
                monster_cannon_ball_death[(int)DIRECTION.UP].rotation = MathHelper.ToRadians(-90);
                monster_cannon_ball_death[(int)DIRECTION.RIGHT] = scannD.copySprite();
                monster_cannon_ball_death[(int)DIRECTION.RIGHT].rotation = MathHelper.ToRadians(0);
                monster_cannon_ball_death[(int)DIRECTION.DOWN] = scannD.copySprite();
                monster_cannon_ball_death[(int)DIRECTION.DOWN].rotation = MathHelper.ToRadians(90);
                monster_cannon_ball_death[(int)DIRECTION.LEFT] = scannD.copySprite();
                monster_cannon_ball_death[(int)DIRECTION.LEFT].rotation = MathHelper.ToRadians(180);

                // The blue flame boss moves through fifteen 120 × 120 frames starting at x = 120.
                // Its still pose is the cell at (0, 0) in front of them.
                boss_blue_flame_moving = new Sprite(blue_flame, 15, 2f / 30, new Rectangle[] { }, new Vector2[] { }, true, 0, 1, 0, Color.White, "mini boss moving", 10f);
                boss_blue_flame_moving.setFrames(Sprite.createRectangles(120, 0, 120, 120, 15, blue_flame));
                boss_blue_flame_moving.setOriginCenter();
                boss_blue_flame_still = new Sprite(blue_flame, 1, 1, new Rectangle[] { new Rectangle(0, 0, 120, 120) }, new Vector2[] { }, false, 0, 1, 0, Color.White, "mini boss still", 4f);
                boss_blue_flame_still.setOriginCenter();


                // The monster death explosion is forty-nine 140 × 120 frames, anchored at (77, 75)
                // rather than at its centre of (70, 60).
                monster_death = new Sprite(content.Load<Texture2D>("sheet/units/debrie explosion"), 49, 1f / 30, new Rectangle[] { }, new Vector2[] { }, false, 0, 1, 0, Color.White, "343");
                monster_death.setFrames(Sprite.createRectangles(0, 0, 140, 120, 49, monster_death.texture_sheet));
                monster_death.setOrigin(77, 75);

                // The boss spotlight cells are 180 × 240. Closed is the cell at (0, 0). Open is at
                // (180, 720), one column across and three rows down.
                source_rect.Width = 180;
                source_rect.Height = 240;

                source_rect.X = 0;
                source_rect.Y = 0;
                bos_spt_closed = new Sprite(spot_d, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40", 4);
                bos_spt_closed.setOrigin(90, 150);

                source_rect.X = 0 + source_rect.Width;
                source_rect.Y = 0 + source_rect.Height * 3;
                bos_spt_open = new Sprite(spot_d, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40", 4);
                bos_spt_open.setOrigin(90, 150);


                Rectangle[] rs;

                // These two four-stage arrays are created here rather than with the other arrays
                // at the top.
                bos_spt_opening = new Sprite[4];
                bos_spt_closing = new Sprite[4];

                // Stage 0 opens with five frames from (0, 0). Its closing sprite cuts the same
                // five cells and copies them into rs2 in reverse. rs2 is a new array, so the
                // opening and closing sprites do not share one frame array.
                bos_spt_opening[0] = new Sprite(spot_d, 5, .2f / 3, new Rectangle[] { }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40", 4);
                rs = Sprite.createRectangles(0, 0, 180, 240, 5, spot_d);
                bos_spt_opening[0].setFrames(rs);
                bos_spt_opening[0].setOrigin(90, 150);


                bos_spt_closing[0] = new Sprite(spot_d, 5, .2f / 3, new Rectangle[] { }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40", 4);
                rs = Sprite.createRectangles(0, 0, 180, 240, 5, spot_d);
                Rectangle[] rs2 = new Rectangle[rs.Length];
                for (int i = 0; i < rs.Length; i++)
                {
                    rs2[i] = rs[rs.Length - 1 - i];
                }
                bos_spt_closing[0].setFrames(rs2);
                bos_spt_closing[0].setOrigin(90, 150);

                rs2 = null;
                rs = null;


                // In stages 1 to 3, the closing run starts one 180 px cell before the opening run.
                // Stage 1 opens from x = 5 × 180 = 900 and closes from 4 × 180 = 720 on row 0.
                // Stage 2 opens at (720, 240) and closes from (540, 240). Stage 3 opens at (540,
                // 480) and closes from (360, 480). These offsets rely on source_rect still being
                // 180 × 240.
                bos_spt_opening[1] = new Sprite(spot_d, 5, .2f / 3, new Rectangle[] { }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40", 4);
                rs = Sprite.createRectangles(0 + source_rect.Width * 5, 0 + source_rect.Height * 0, 180, 240, 5, spot_d);
                bos_spt_opening[1].setFrames(rs);
                bos_spt_opening[1].setOrigin(90, 150);


                bos_spt_closing[1] = new Sprite(spot_d, 5, .2f / 3, new Rectangle[] { }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40", 4);
                rs = Sprite.createRectangles(0 + source_rect.Width * 4, 0 + source_rect.Height * 0, 180, 240, 5, spot_d);
                rs2 = new Rectangle[rs.Length];
                for (int i = 0; i < rs.Length; i++)
                {
                    rs2[i] = rs[rs.Length - 1 - i];
                }
                bos_spt_closing[1].setFrames(rs2);
                bos_spt_closing[1].setOrigin(90, 150);

                rs2 = null;
                rs = null;


                bos_spt_opening[2] = new Sprite(spot_d, 5, .2f / 3, new Rectangle[] { }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40", 4);
                rs = Sprite.createRectangles(0 + source_rect.Width * 4, 0 + source_rect.Height * 1, 180, 240, 5, spot_d);
                bos_spt_opening[2].setFrames(rs);
                bos_spt_opening[2].setOrigin(90, 150);


                bos_spt_closing[2] = new Sprite(spot_d, 5, .2f / 3, new Rectangle[] { }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40", 4);
                rs = Sprite.createRectangles(0 + source_rect.Width * 3, 0 + source_rect.Height * 1, 180, 240, 5, spot_d);
                rs2 = new Rectangle[rs.Length];
                for (int i = 0; i < rs.Length; i++)
                {
                    rs2[i] = rs[rs.Length - 1 - i];
                }
                bos_spt_closing[2].setFrames(rs2);
                bos_spt_closing[2].setOrigin(90, 150);

                rs2 = null;
                rs = null;



                bos_spt_opening[3] = new Sprite(spot_d, 5, .2f / 3, new Rectangle[] { }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40", 4);
                rs = Sprite.createRectangles(0 + source_rect.Width * 3, 0 + source_rect.Height * 2, 180, 240, 5, spot_d);
                bos_spt_opening[3].setFrames(rs);
                bos_spt_opening[3].setOrigin(90, 150);


                bos_spt_closing[3] = new Sprite(spot_d, 5, .2f / 3, new Rectangle[] { }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40", 4);
                rs = Sprite.createRectangles(0 + source_rect.Width * 2, 0 + source_rect.Height * 2, 180, 240, 5, spot_d);
                rs2 = new Rectangle[rs.Length];
                for (int i = 0; i < rs.Length; i++)
                {
                    rs2[i] = rs[rs.Length - 1 - i];
                }
                bos_spt_closing[3].setFrames(rs2);
                bos_spt_closing[3].setOrigin(90, 150);

                rs2 = null;
                rs = null;

                source_rect.Width = 90;
                source_rect.Height = 90;



                // The boss stand is a 90 × 90 cell at (600, 961), centred.
                source_rect.X = 600;
                source_rect.Y = 961;
                bos_spt_stand = new Sprite(spot_d, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40",.9f);
                bos_spt_stand.setOriginCenter();



                // The four gems are 60 × 60 cells at x = 360, 420, 480 and 540, on y = 12 × 60 + 1
                // = 721, one pixel below a cell boundary. All four are anchored at (30, 50).
                source_rect.Width = 60;
                source_rect.Height = 60;

                source_rect.X = 0 + source_rect.Width * 6;
                source_rect.Y = 0 + source_rect.Height * 12 + 1;
                bos_spt_gem_1 = new Sprite(spot_d, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40",1);
                bos_spt_gem_1.setOrigin(30,50);

                source_rect.X = 0 + source_rect.Width * 7;
                source_rect.Y = 0 + source_rect.Height * 12 + 1;
                bos_spt_gem_2 = new Sprite(spot_d, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40",1);
                bos_spt_gem_2.setOrigin(30, 50);

                source_rect.X = 0 + source_rect.Width * 8;
                source_rect.Y = 0 + source_rect.Height * 12 + 1;
                bos_spt_gem_3 = new Sprite(spot_d, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40",1);
                bos_spt_gem_3.setOrigin(30, 50);

                source_rect.X = 0 + source_rect.Width * 9;
                source_rect.Y = 0 + source_rect.Height * 12 + 1;
                bos_spt_gem_4 = new Sprite(spot_d, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40",1);
                bos_spt_gem_4.setOrigin(30, 50);

                // The gem lights are 150 × 150 cells on row y = 961 at x = 0, 150, 300 and 450.
                // Each passes its own small value (.4, .2, .3, .1) in the last argument.
                source_rect.Width = 150;
                source_rect.Height = 150;

                source_rect.X = 0;
                source_rect.Y = 961;
                bos_spt_gem_light_1 = new Sprite(spot_d, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40",.4f);
                bos_spt_gem_light_1.setOriginCenter();
                source_rect.X = 0 + source_rect.Width * 1;
                source_rect.Y = 961;
                bos_spt_gem_light_2 = new Sprite(spot_d, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40",.2f);
                bos_spt_gem_light_2.setOriginCenter();
                source_rect.X = 0 + source_rect.Width * 2;
                source_rect.Y = 961;
                bos_spt_gem_light_3 = new Sprite(spot_d, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40",.3f);
                bos_spt_gem_light_3.setOriginCenter();
                source_rect.X = 0 + source_rect.Width * 3;
                source_rect.Y = 961;
                bos_spt_gem_light_4 = new Sprite(spot_d, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40",.1f);
                bos_spt_gem_light_4.setOriginCenter();



                source_rect.Width = 360;
                source_rect.Height = 360;


                // The floor base is one 360 × 360 cell at (720, 721), centred.
                source_rect.X = 0 + source_rect.Width * 2;
                source_rect.Y = 0 + source_rect.Height * 2 + 1;
                bos_spt_floor_base = new Sprite(spot_d, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "40", .01f);
                bos_spt_floor_base.setOriginCenter();


                source_rect.Width = 360;
                source_rect.Height = 360;


                source_rect.X = 0;
                source_rect.Y = 0;
                // The destroyed boss uses the whole texture as its frame and the centre of its
                // bounds as its origin, so it needs no size literals.
                bos_spt_dead = new Sprite(boss_destroyed, 1, 1, new Rectangle[] { boss_destroyed.Bounds }, new Vector2[] { new Vector2(boss_destroyed.Bounds.Center.X,boss_destroyed.Bounds.Center.Y)}, false, 0, 1, 0, Color.White, "40", 1);



                // The rolling boulder is thirty 180 × 180 frames. The still boulder uses its whole
                // texture as a single frame.
                boulder_rolling = new Sprite(boulder_big_rolling, 30, 2f / 30, new Rectangle[] { }, new Vector2[] { }, true,0,1.0666667f,0,Color.White,"",4);
                boulder_rolling.setFrames(Sprite.createRectangles(0, 0, 180, 180, 30, boulder_big_rolling));
                boulder_rolling.setOriginCenter();

                boulder = new Sprite(boulder_big, 1, 1, new Rectangle[] { boulder_big.Bounds }, new Vector2[] { }, true,0,.8f,0,Color.White,"",4);
                boulder.setOriginCenter();

                // The vertical wheel is cut as thirty 36 × 60 frames. DOWN reuses those frames in
                // reverse order through a List copy, so UP and DOWN play the same spin in opposite
                // order.
                wheel[(int)DIRECTION.UP] = new Sprite(wheel_vert, 4, 2f / 30, new Rectangle[] { }, new Vector2[] { },true,0,1,0,Color.White,"df");
                wheel[(int)DIRECTION.UP].setFrames(Sprite.createRectangles(0, 0, 36, 60, 30, wheel_vert));
                wheel[(int)DIRECTION.UP].setOrigin(19, 30);

                List<Rectangle> lsR = new List<Rectangle>(wheel[(int)DIRECTION.UP].getFrames);
                lsR.Reverse();

                wheel[(int)DIRECTION.DOWN] = new Sprite(wheel_vert, 4, 2f / 30, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"df");
                wheel[(int)DIRECTION.DOWN].setFrames(lsR.ToArray());
                wheel[(int)DIRECTION.DOWN].setOrigin(19, 30);

                // The horizontal wheel follows the same pattern with 60 × 45 frames: LEFT plays
                // them in sheet order and RIGHT in reverse.
                wheel[(int)DIRECTION.LEFT] = new Sprite(wheel_horz, 4, 2f / 30, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"df");
                wheel[(int)DIRECTION.LEFT].setFrames(Sprite.createRectangles(0, 0, 60, 45, 30, wheel_horz));
                wheel[(int)DIRECTION.LEFT].setOrigin(30, 27);

                lsR = new List<Rectangle>(wheel[(int)DIRECTION.LEFT].getFrames);
                lsR.Reverse();

                wheel[(int)DIRECTION.RIGHT] = new Sprite(wheel_horz, 4, 2f / 30, new Rectangle[] { }, new Vector2[] { }, true,0,1,0,Color.White,"df");
                wheel[(int)DIRECTION.RIGHT].setFrames(lsR.ToArray());
                wheel[(int)DIRECTION.RIGHT].setOrigin(30, 27);




                // The gas tower body is the 90 × 120 cell at (120, 0) with the er anchor. Its star
                // is the 120 × 120 cell at (0, 0), anchored at (60, 70).
                source_rect.X = 120;
                source_rect.Y = 0;
                source_rect.Width = 90;
                source_rect.Height = 120;
                mon_gas_tower = new Sprite(tower_gas, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, true,0,1,0,Color.White, "62",4);

                source_rect.X = 0;
                source_rect.Y = 0;
                source_rect.Width = 120;
                source_rect.Height = 120;
                mon_gas_tower_star = new Sprite(tower_gas, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, true, 0, 1, 0, Color.White, "62",5);
                mon_gas_tower_star.setOrigin(60, 70);

                source_rect.X = 0;
                source_rect.Y = 0;
                source_rect.Width = 60;
                source_rect.Height = 60;
                // The gas-tower balls come from the particles sheet: one 60 × 60 cell per
                // direction along y = 0, at x = 0, 60, 120 and 180.
                mon_gas_tower_ball[(int)DIRECTION.UP] = new Sprite(trapps, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, true,0,1,0,Color.White,"62",5f);
                mon_gas_tower_ball[(int)DIRECTION.UP].setOriginCenter();

                source_rect.X = 0 + source_rect.Width * 1;
                source_rect.Width = 60;
                source_rect.Height = 60;
                mon_gas_tower_ball[(int)DIRECTION.RIGHT] = new Sprite(trapps, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, true,0,1,0,Color.White,"62",5f);
                mon_gas_tower_ball[(int)DIRECTION.RIGHT].setOriginCenter();

                source_rect.X = 0 + source_rect.Width * 2;
                source_rect.Width = 60;
                source_rect.Height = 60;
                mon_gas_tower_ball[(int)DIRECTION.DOWN] = new Sprite(trapps, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, true,0,1,0,Color.White,"62",5f);
                mon_gas_tower_ball[(int)DIRECTION.DOWN].setOriginCenter();

                source_rect.X = 0 + source_rect.Width * 3;
                source_rect.Width = 60;
                source_rect.Height = 60;
                mon_gas_tower_ball[(int)DIRECTION.LEFT] = new Sprite(trapps, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, true,0,1,0,Color.White,"62",5f);
                mon_gas_tower_ball[(int)DIRECTION.LEFT].setOriginCenter();

                // The boss tower balls are copies of the gas-tower balls scaled to 1.4. Their
                // array is created here, not at the top.
                mon_boss_tower_ball = new Sprite[4];

                for (int i = 0; i < mon_gas_tower_ball.Length; i++)
                {
                    mon_boss_tower_ball[i] = mon_gas_tower_ball[i].copySprite();
                    mon_boss_tower_ball[i].Scale = 1.4f;
                }

                // The flame balls sit four rows down, at y = 4 × 60 = 240, with the same x steps.
                // The loop length comes from mon_gas_tower_ball, which also has four slots.
                source_rect.Y = 0 + source_rect.Height * 4;

                source_rect.Width = 60;
                source_rect.Height = 60;
                for (int i = 0; i < mon_gas_tower_ball.Length; i++)
                {
                    source_rect.X = 0 + source_rect.Width * i;
                    mon_flame_ball[i] = new Sprite(trapps, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, true, 0, 1, 0, Color.White, "62", 5f);
                    mon_flame_ball[i].setOriginCenter();
                }

                Texture2D sheet_shards = content.Load<Texture2D>("sheet/shard images");
                Texture2D sheet_lava_bubble = content.Load<Texture2D>("lava bubbles");


                // Four 300 × 300 shard images: three across the top at x = 0, 300 and 600, and one
                // at (0, 300).
                source_rect.Width = 300;
                source_rect.Height = 300;
                source_rect.X = 0;
                source_rect.Y = 0;
                note_shard_tuts[0] = new Sprite(sheet_shards, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "shard img");
                source_rect.X = 0 + source_rect.Width;
                source_rect.Y = 0;
                note_shard_tuts[1] = new Sprite(sheet_shards, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "shard img");
                source_rect.X = 0 + source_rect.Width * 2;
                source_rect.Y = 0;
                note_shard_tuts[2] = new Sprite(sheet_shards, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "shard img");
                source_rect.X = 0;
                source_rect.Y = 0 + source_rect.Height;
                note_shard_tuts[3] = new Sprite(sheet_shards, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "shard img");

                for (int i = 0; i < note_shard_tuts.Length; i++)
                {
                    note_shard_tuts[i].setOriginCenter();
                }

                // The tutorial strips are exact pixel bands. The dyn strip is 800 wide and 600 −
                // 426 = 174 tall from y = 600. The man strip is 780 × 179 from y = 845, so it ends
                // at 1024. The trc strip is 491 × 109 at (300, 300). The gas strip is 537 × 116
                // from (300, 484), so it ends at y = 600, where the dyn strip starts.
                source_rect.Width = 800;
                source_rect.Height = 600 - 426;
                source_rect.X = 0;
                source_rect.Y = 0 + 600;
                note_dyn_tut = new Sprite(sheet_shards, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "shard img");
                note_dyn_tut.setOriginCenter();

                source_rect.Width = 780;
                source_rect.Height = 1024 - 845;
                source_rect.X = 0;
                source_rect.Y = 0 + 845;
                note_man_tut = new Sprite(sheet_shards, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "shard img");
                note_man_tut.setOriginCenter();

                source_rect.Width = 491;
                source_rect.Height = 109;
                source_rect.X = 0 + 300;
                source_rect.Y = 0 + 300;
                note_trc_tut = new Sprite(sheet_shards, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "shard img");
                note_trc_tut.setOriginCenter();

                source_rect.Width = 537;
                source_rect.Height = 600 - 484;
                source_rect.X = 0 + 300;
                source_rect.Y = 0 + 484;
                note_gas_tut = new Sprite(sheet_shards, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "shard img");
                note_gas_tut.setOriginCenter();



                // Three bubble animations from 30 × 30 cells: 26 frames from (0, 0), 27 from (240,
                // 60) and 25 from (240, 150).
                lava_bubbles[0] = new Sprite(sheet_lava_bubble, 26, .2f / 3, new Rectangle[] { }, new Vector2[] { }, false, 0, 2, 0, Color.White, "bubbles");
                lava_bubbles[0].setFrames(Sprite.createRectangles(0, 0, 30, 30, 26, sheet_lava_bubble));
                lava_bubbles[0].setOriginCenter();
                lava_bubbles[1] = new Sprite(sheet_lava_bubble, 27, .2f / 3, new Rectangle[] { }, new Vector2[] { }, false, 0, 2, 0, Color.White, "bubbles");
                lava_bubbles[1].setFrames(Sprite.createRectangles(0 + 30 * 8, 0 + 30 * 2, 30, 30, 27, sheet_lava_bubble));
                lava_bubbles[1].setOriginCenter();
                lava_bubbles[1] = new Sprite(sheet_lava_bubble, 27, .2f / 3, new Rectangle[] { }, new Vector2[] { }, false, 0, 2, 0, Color.White, "bubbles");
                lava_bubbles[1].setFrames(Sprite.createRectangles(0 + 30 * 8, 0 + 30 * 2, 30, 30, 27, sheet_lava_bubble));
                lava_bubbles[1].setOriginCenter();
                lava_bubbles[2] = new Sprite(sheet_lava_bubble, 25, .2f / 3, new Rectangle[] { }, new Vector2[] { }, false, 0, 2, 0, Color.White, "bubbles");
                lava_bubbles[2].setFrames(Sprite.createRectangles(0 + 30 * 8, 0 + 30 * 5, 30, 30, 25, sheet_lava_bubble));
                lava_bubbles[2].setOriginCenter();

                Texture2D t_mask = content.Load<Texture2D>("light/light mask");

                // The torch light uses the whole mask texture with a float colour of (0, .5, 1,
                // 1). Scale *= 4 multiplies whatever scale the constructor set, while wall_torch
                // below sets 2.4 outright and lowers its green byte to 50.
                torch = new Sprite(t_mask, 1, 1, new Rectangle[] { new Rectangle(0, 0, t_mask.Width, t_mask.Height) }, new Vector2[] { }, false, 0, 1, 0, new Color(.0f, .5f, 1, 1), "5812");
                torch.setOriginCenter();
                torch.Scale *= 4;
                wall_torch = torch.copySprite();
                wall_torch.Scale = 2.4f;
                wall_torch.color.G = 50;

                Texture2D t_blackmask = content.Load<Texture2D>("light/blackmask");
                black_mask = new Sprite(t_blackmask,1, 1, new Rectangle[] { new Rectangle(0, 0, t_blackmask.Width, t_blackmask.Height) }, new Vector2[] { }, false, 0, 1, 0, Color.Red, "5812");
                black_mask.setOriginCenter();

                // The dynamite explosion is forty-five 120 × 120 frames. The stacks version is a
                // copy of it, and the dust explosion uses the same cell layout on its own sheet.
                dynomite_explosion = new Sprite(content.Load<Texture2D>("sheet/explosion"), 45, 1f / 30, new Rectangle[] { }, new Vector2[] { }, false, 0, 2, 0, Color.White, "231");
                dynomite_explosion.setFrames(Sprite.createRectangles(0, 0, 120, 120, 45, dynomite_explosion.texture_sheet));
                dynomite_explosion.setOriginCenter();

                dynomite_stacks_explosion = dynomite_explosion.copySprite();

                dust_explosion = new Sprite(content.Load<Texture2D>("sheet/dust explosion"), 45, 1f / 30, new Rectangle[] { }, new Vector2[] { }, false, 0, 2, 0, Color.White, "231");
                dust_explosion.setFrames(Sprite.createRectangles(0, 0, 120, 120, 45, dust_explosion.texture_sheet));
                dust_explosion.setOriginCenter();



                // The gas-tower light copies the finished torch, so it must come after the torch
                // lines. The light and the tower star both start at scale 0 here.
                mon_gas_tower_light = torch.copySprite();
                mon_gas_tower_light.Scale = 0;
                mon_gas_tower_star.Scale = 0;

                er = new Vector2(45, 75);

                source_rect.Width = 90;
                source_rect.Height = 90;

                // The tablet stone and the door pedestal are 90 × 90 cells at (0, 300) and (90,
                // 300), both centred.
                source_rect.X = 0;
                source_rect.Y = 300;
                door_tablet_stone = new Sprite(texture_tablets, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "");
                door_tablet_stone.setOriginCenter();

                source_rect.X = 90;
                source_rect.Y = 300;
                door_pedistal = new Sprite(texture_tablets, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "");
                door_pedistal.setOriginCenter();

                // The master doors are 240 × 120 cells in the second column, x = 240: UP on row y
                // = 0 and RIGHT on y = 120, anchored at (120, 75). The door arrays have two slots,
                // so the DIRECTION values for UP and RIGHT must cast to 0 and 1.
                source_rect.Width = 120 * 2;
                source_rect.Height = 240 / 2;

                source_rect.Y = 0;
                source_rect.X = 0 + source_rect.Width * 1;
                door_master[(int)DIRECTION.UP] = new Sprite(texture_tablets, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "");
                door_master[(int)DIRECTION.UP].setOrigin(120, 75);

                source_rect.Y = 0 + source_rect.Height * 1;
                source_rect.X = 0 + source_rect.Width * 1;
                door_master[(int)DIRECTION.RIGHT] = new Sprite(texture_tablets, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "");
                door_master[(int)DIRECTION.RIGHT].setOrigin(120, 75);


                // The silver doors are 120 × 120 cells on row y = 240: UP at x = 240 and RIGHT at
                // x = 360, anchored at (60, 75).
                source_rect.Width = 120;
                source_rect.Height = 240 / 2;

                source_rect.X = 0 + source_rect.Width * 2;
                source_rect.Y = 0 + source_rect.Height * 2;
                door_silver[(int)DIRECTION.UP] = new Sprite(texture_tablets, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "");
                door_silver[(int)DIRECTION.UP].setOrigin(60, 75);

                source_rect.X = 0 + source_rect.Width * 3;
                source_rect.Y = 0 + source_rect.Height * 2;
                door_silver[(int)DIRECTION.RIGHT] = new Sprite(texture_tablets, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "");
                door_silver[(int)DIRECTION.RIGHT].setOrigin(60, 75);

                // The symbol pieces form a grid of 60 × 60 cells with one row per dungeon type and
                // one column per tablet piece. For example, type value 1 and piece value 2 read
                // (120, 60). The array is 3 × 4, so GAS through REGAL must cast to 0 to 2 and TOP
                // through CENTER to 0 to 3.
                for (DUNGEON_TYPE tt = DUNGEON_TYPE.GAS; tt <= DUNGEON_TYPE.REGAL; tt++)
                {
                    for (DralaTra.Pickups.TABLET_PIECE tp = DralaTra.Pickups.TABLET_PIECE.TOP; tp <= DralaTra.Pickups.TABLET_PIECE.CENTER; tp++)
                    {
                        source_rect.Width = 60;
                        source_rect.Height = 60;

                        source_rect.X = 0 + source_rect.Width * (int)tp;
                        source_rect.Y = 0 + source_rect.Height * (int)tt;

                        door_symbol_piece[(int)tt, (int)tp] = new Sprite(texture_tablets, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "");
                        door_symbol_piece[(int)tt, (int)tp].setOriginCenter();
                    }
                }
                source_rect.Width = 60;
                source_rect.Height = 60;

                source_rect.X = 0;
                source_rect.Y = 0;

                // The unlit symbols are on row 3 (y = 180) and the lit ones on row 4 (y = 240),
                // one column per tablet piece.
                for (DralaTra.Pickups.TABLET_PIECE tp = DralaTra.Pickups.TABLET_PIECE.TOP; tp <= DralaTra.Pickups.TABLET_PIECE.CENTER; tp++)
                {
                    source_rect.X = 0 + source_rect.Width * (int)tp;
                    source_rect.Y = 0 + source_rect.Height * 3;
                    door_symbol_unlit[(int)tp] = new Sprite(texture_tablets, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "");
                    door_symbol_unlit[(int)tp].setOriginCenter();
                    source_rect.X = 0 + source_rect.Width * (int)tp;
                    source_rect.Y = 0 + source_rect.Height * 4;
                    door_symbol_lit[(int)tp] = new Sprite(texture_tablets, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "");
                    door_symbol_lit[(int)tp].setOriginCenter();
                }
                Texture2D ice = content.Load<Texture2D>("sheet/ice sheet");
                Texture2D ice_explsion = content.Load<Texture2D>("sheet/ice explosion");


                // The freeze ring is a 240 × 240 cell at (390, 120). Its lower part is a 180 × 180
                // cell at (210, 120), tinted with float channels (.65, .65, .85) at alpha .65.
                source_rect.Width = 120 * 2;
                source_rect.Height = 120 * 2;

                source_rect.X = 390;
                source_rect.Y = 120;
                freeze_ring = new Sprite(
                    ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1f, 0, Color.White, "d3");
                freeze_ring.setOriginCenter();

                source_rect.Width = 60 * 3;
                source_rect.Height = 60 * 3;

                source_rect.X = 210;
                source_rect.Y = 120;
                freeze_ring_bot = new Sprite(
                   ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, new Color(.65f, .65f, .85f, .65f), "d3");
                freeze_ring_bot.setOriginCenter();

                // The frozen bottom is a 128 × 138 cell at (0, 240), centred.
                source_rect.Width = 128;
                source_rect.Height = 138;

                source_rect.X = 0;
                source_rect.Y = 240;
                frozen_bp_bottom = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d3d");
                frozen_bp_bottom.setOriginCenter();


                source_rect.Width = 110;
                source_rect.Height = 110;

                source_rect.X = 0;
                source_rect.Y = 0;



                // Entry 2 takes four 120 × 120 cells along the top of the ice sheet, at x = 90,
                // 210, 330 and 450, one per second index.
                source_rect.Width = 30 * 4;
                source_rect.Height = 30 * 4;
                source_rect.X = 30 * 3;
                source_rect.Y = 30 * 0;
                frozen_bp_tops[2, 0] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[2, 0].setOriginCenter();
                source_rect.Width = 30 * 4;
                source_rect.Height = 30 * 4;
                source_rect.X = 30 * 7;
                source_rect.Y = 30 * 0;
                frozen_bp_tops[2, 1] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[2, 1].setOriginCenter();
                source_rect.Width = 30 * 4;
                source_rect.Height = 30 * 4;
                source_rect.X = 30 * 11;
                source_rect.Y = 30 * 0;
                frozen_bp_tops[2, 2] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[2, 2].setOriginCenter();
                source_rect.Width = 30 * 4;
                source_rect.Height = 30 * 4;
                source_rect.X = 30 * 15;
                source_rect.Y = 30 * 0;
                frozen_bp_tops[2, 3] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[2, 3].setOriginCenter();


                // The mana tower is a 90 × 120 cell at (570, 0), anchored with er.
                source_rect.Width = 90;
                source_rect.Height = 30 * 4;

                source_rect.X = 30 * 19;
                source_rect.Y = 30 * 0;
                mana_tower = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, false, 0, 1, 0, Color.White, "d33d", 4);







                // Entries 7, 6 and 0 all cut the same rectangle at (150, 300): 78 tall, with a
                // width taken from ge_st_dirt. They are twelve separate sprites, so each can be
                // changed without touching the others.
                source_rect.Width = ge_st_dirt;
                source_rect.Height = 78;

                source_rect.Y = 300;
                source_rect.X = 30 * 5;

                frozen_bp_tops[7, 0] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[7, 0].setOriginCenter();
                frozen_bp_tops[7, 1] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[7, 1].setOriginCenter();
                frozen_bp_tops[7, 2] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[7, 2].setOriginCenter();
                frozen_bp_tops[7, 3] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[7, 3].setOriginCenter();


                frozen_bp_tops[6, 0] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[6, 0].setOriginCenter();
                frozen_bp_tops[6, 1] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[6, 1].setOriginCenter();
                frozen_bp_tops[6, 2] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[6, 2].setOriginCenter();
                frozen_bp_tops[6, 3] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[6, 3].setOriginCenter();


                frozen_bp_tops[0, 0] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[0, 0].setOriginCenter();
                frozen_bp_tops[0, 1] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[0, 1].setOriginCenter();
                frozen_bp_tops[0, 2] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[0, 2].setOriginCenter();
                frozen_bp_tops[0, 3] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[0, 3].setOriginCenter();


                // Entry 20 uses a 150 × 105 cell at (0, 120), with .6f in the slot where most
                // sprites pass 1. Its other three columns are copies of [20, 0].
                source_rect.Width = 30 * 5;
                source_rect.Height = 30 * 3 + 15;

                source_rect.Y = 30 * 4;

                source_rect.X = 30 * 0;

                frozen_bp_tops[20, 0] = new Sprite(ice, 1, 1,
                    new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, .6f, 0, Color.White, "d33d", 4);
                frozen_bp_tops[20, 0].setOriginCenter();

                frozen_bp_tops[20, 2] = frozen_bp_tops[20, 0].copySprite();
                frozen_bp_tops[20, 1] = frozen_bp_tops[20, 0].copySprite();
                frozen_bp_tops[20, 3] = frozen_bp_tops[20, 0].copySprite();

                // [28, 0] is built from the same rectangle and arguments as [20, 0]. [28, 1] to
                // [28, 3] are copied from [20, 0], so all four come out alike.
                frozen_bp_tops[28, 0] = new Sprite(ice, 1, 1,
                    new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, .6f, 0, Color.White, "d33d", 4);
                frozen_bp_tops[28, 0].setOriginCenter();

                frozen_bp_tops[28, 2] = frozen_bp_tops[20, 0].copySprite();
                frozen_bp_tops[28, 1] = frozen_bp_tops[20, 0].copySprite();
                frozen_bp_tops[28, 3] = frozen_bp_tops[20, 0].copySprite();



                // [1, 0] is a 90 × 120 cell at (0, 0). [21, 0] uses the same size at (570, 390),
                // with er passed in the constructor.
                source_rect.Width = 30 * 3;
                source_rect.Height = 30 * 4;

                source_rect.X = 0;
                source_rect.Y = 30 * 0;
                frozen_bp_tops[1, 0] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[1, 0].setOriginCenter();

                source_rect.X = 30 * 19;
                source_rect.Y = 30 * 13;

                frozen_bp_tops[21, 0] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { er }, false, 0, 1, 0, Color.White, "d33d", 4);



                // [8, 0] is a 90 × 120 cell at (0, 390). Its origin is set from er's components,
                // cast to int, to give (45, 75).
                source_rect.Width = 30 * 3;
                source_rect.Height = 30 * 4;
                source_rect.X = 0;
                source_rect.Y = 30 * 13;

                frozen_bp_tops[8, 0] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[8, 0].setOrigin((int)er.X, (int)er.Y);


                // Entry 22 repeats entry 2's x steps (90, 210, 330, 450) thirteen rows further
                // down, at y = 30 × 13 = 390.
                source_rect.Width = 30 * 4;
                source_rect.Height = 30 * 4;

                source_rect.X = 30 * 3;
                source_rect.Y = 30 * 13;

                frozen_bp_tops[22, 0] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[22, 0].setOriginCenter();
                source_rect.Width = 30 * 4;
                source_rect.Height = 30 * 4;

                source_rect.X = 30 * 7;
                source_rect.Y = 30 * 13;
                frozen_bp_tops[22, 1] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[22, 1].setOriginCenter();
                source_rect.Width = 30 * 4;
                source_rect.Height = 30 * 4;

                source_rect.X = 30 * 11;
                source_rect.Y = 30 * 13;
                frozen_bp_tops[22, 2] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[22, 2].setOriginCenter();
                source_rect.Width = 30 * 4;
                source_rect.Height = 30 * 4;

                source_rect.X = 30 * 15;
                source_rect.Y = 30 * 13;
                frozen_bp_tops[22, 3] = new Sprite(ice, 1, 1, new Rectangle[] { source_rect }, new Vector2[] { }, false, 0, 1, 0, Color.White, "d33d", 4);
                frozen_bp_tops[22, 3].setOriginCenter();


                // The frozen death is fifteen 240 × 240 frames from the ice explosion sheet,
                // centred.
                frozen_death = new Sprite(ice_explsion, 15, 2f / 30, new Rectangle[] { }, new Vector2[] { }, false, 0, 1, 0, Color.White, "fd", 3.1f);
                frozen_death.setFrames(Sprite.createRectangles(0, 0, 240, 240, 15, ice_explsion));
                frozen_death.setOriginCenter();
                error_code = 4;

                // A 60 × 60 black square with its origin at its middle, (30, 30). It takes
                // Game1.pixel as its texture, so that static field is read when this line runs.
                void_square = new Sprite(Game1.pixel, 1, 1, new Rectangle[] { new Rectangle(0, 0, 60, 60) }, new Vector2[] { new Vector2(30, 30) }, false, 0, 1, 0, Color.Black, "");

                // Nine layer tables with one entry per dungeon level (three each), filled by the
                // loop below.
                lvl_ground = new Texture2D[3];
                lvl_item = new Texture2D[3];
                lvl_gas = new Texture2D[3];
                lvl_oil = new Texture2D[3];
                lvl_ge = new Texture2D[3];
                lvl_monster = new Texture2D[3];
                lvl_trap = new Texture2D[3];
                lvl_room = new Texture2D[3];
                lvl_conditions = new Texture2D[3];

                // The suffix applies to the monster layer only. HARD gives "hard" and EASY gives
                // "easy"; any other difficulty keeps the empty suffix and loads the plain name.
                string diff = "";
                switch (difficulty)
                {
                    case BoardPieces.GAME_DIFFICULTY.HARD:
                        diff = "hard";
                        break;

                    case BoardPieces.GAME_DIFFICULTY.EASY:
                        diff = "easy";
                        break;
                }

                // The floor texture is loaded first because its width and height are passed to
                // getImage for every other layer of the same level. With i = 2 and HARD, the
                // monster layer is requested as fn_monster followed by "2hard".
                for (int i = 0; i < lvl_ground.Length; i++)
                {
                    lvl_ground[i] = content.Load<Texture2D>("dung/" + fn_floor + i);

                    lvl_item[i] = getImage( fn_item + i, lvl_ground[i].Width, lvl_ground[i].Height, content, graphics);
                    lvl_gas[i] = getImage( fn_gas + i, lvl_ground[i].Width, lvl_ground[i].Height, content, graphics);
                    lvl_oil[i] = getImage( fn_oil + i, lvl_ground[i].Width, lvl_ground[i].Height, content, graphics);
                    lvl_ge[i] = getImage( fn_ground_effect + i, lvl_ground[i].Width, lvl_ground[i].Height, content, graphics);
                    lvl_monster[i] = getImage( fn_monster + i + diff, lvl_ground[i].Width, lvl_ground[i].Height, content, graphics);
                    lvl_trap[i] = getImage( fn_trap + i, lvl_ground[i].Width, lvl_ground[i].Height, content, graphics);
                    lvl_room[i] = getImage( fn_room + i, lvl_ground[i].Width, lvl_ground[i].Height, content, graphics);
                    lvl_conditions[i] = getImage( fn_condition + i, lvl_ground[i].Width, lvl_ground[i].Height, content, graphics);
                }
                error_code = 5;
            }
            catch (Exception ex)
            {
                // The exception text is joined with the stage number. For example, a failed load
                // of the ice sheet produces its message followed by 3.
                string e = ex.Message + error_code;
                // Any exception, from a missing asset to an index past an array's end, ends
                // loading here and reports failure by returning true. Fields set before the
                // failing step keep their new values.
                return true;

            }
            // Reached only when every step above ran without throwing.
            return false;
        }
    }
}
