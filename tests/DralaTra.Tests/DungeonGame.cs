using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorlaLin;
using DorlaLin.ControlManager;
using DorlaLin.Graphics;
using VirtualGamepad;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DralaTra.Tests
{
    /// <summary>
    /// One floor of a small level made in a test: each layer is rows of characters as in Content/dung/*.lvl,
    /// '.' white (empty), '0'-'9' then 'a'-'s' the Floor.key colours 0..28; in the room layer a digit d is room d.
    /// A layer left null is all white, the room layer all room 0. The legend gives other characters their colour
    /// (as "= C R G B" does in a .lvl file).
    /// </summary>
    public class Level
    {
        public string[] ground, room, item, monster, trap, gas, condition;
        public Dictionary<char, Color> legend = new Dictionary<char, Color>();

        /// <summary>
        /// A walled 9 x 7 room.
        /// </summary>
        public static Level plain()
        {
            // ground[y][x]: 7 rows of 9 cells. Every layer of a level needs rows as long as
            // ground's first row, because texture sizes its image from rows[0].
            return new Level { ground = new string[] { "111111111", "100000001", "100000001", "100000001", "100000001", "100000001", "111111111" } };
        }
    }

    /// <summary>
    /// A real MonoGame game (under Xvfb) that runs the dungeon's frame as Game1 and MainGame join it (pad, dungeon update
    /// then endUpdate, beginDraw then endDraw) and one step of a test script each frame, then exits.
    /// The dungeon's frames take a fixed 1/30 s, so that its timings come out the same on any machine; one in 30 is drawn.
    /// MonoGame can run one game after another in a process only while the earlier ones are neither disposed
    /// nor finalized, so every game stays referenced.
    /// </summary>
    public class DungeonGame : Game
    {
        /// <summary>
        /// Never cleared: every game run in the process stays referenced here.
        /// </summary>
        private static List<Game> games = new List<Game>();
        public static readonly TimeSpan frame_time = TimeSpan.FromSeconds(1 / 30.0);

        // Floor.key (Floor.cs setColors) by index
        private static readonly Color[] key = {
            new Color(0, 0, 0), new Color(255, 0, 0), new Color(0, 255, 0), new Color(0, 0, 255), new Color(0, 255, 255),
            new Color(255, 0, 255), new Color(255, 255, 0), new Color(255, 145, 59), new Color(0, 133, 255), new Color(189, 0, 166),
            new Color(163, 77, 253), new Color(97, 0, 253), new Color(136, 0, 0), new Color(0, 177, 0), new Color(0, 0, 139),
            new Color(196, 0, 0), new Color(128, 128, 128), new Color(0, 127, 0), new Color(0, 133, 136), new Color(96, 96, 96),
            new Color(196, 196, 196), new Color(196, 128, 64), new Color(196, 50, 64), new Color(109, 67, 153), new Color(254, 254, 254),
            new Color(255, 128, 128), new Color(128, 255, 128), new Color(128, 128, 255), new Color(186, 255, 77) };
        private const string key_chars = "0123456789abcdefghijklmnopqrs";

        public GraphicsDeviceManager graphics;
        public Dungeon dungeon;
        public int update_result;
        // what the floors printed while loading: Floor.loadFloor prints each cell it cannot read
        public StringWriter load_log = new StringWriter();
        private bool playing;
        private TimeSpan play_time;
        private int play_frames;
        private Texture2D[][] layers;
        private SpriteBatch sprite_batch;
        private ScreenManager screen_manager;
        private ControlManagerXbox control_manager;
        private Queue<Func<bool>> steps = new Queue<Func<bool>>();
        private int step_frames;

        public DungeonGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 640;
            graphics.PreferredBackBufferHeight = 360;
            // Update runs once per real frame, however long it takes; the dungeon still gets a
            // fixed frame_time, so its timings do not follow the real clock.
            IsFixedTimeStep = false;
            Content.RootDirectory = "Content";
            // Added to Components before Initialize, so base.Initialize initializes it and
            // base.Update updates it with the game.
            Game1.music_player = new MusicPlayer(3, this);
            Components.Add(Game1.music_player);
            // the pad shows after the first event pump; it becomes the main controller as the start screen makes it
            waitFor(() => ControlManagerXbox.getController(0) != null && ControlManagerXbox.getController(0).IsConnected);
            step(() => ControlManagerXbox.setMainController = PlayerIndex.One);
        }

        protected override void Initialize()
        {
            LORVOZAMathHelper.initializeMathVariables();
            // The screen is 1920 x 1080 letterboxed into the 640 x 360 back buffer.
            screen_manager = new ScreenManager(this, graphics, 1920, 1080, Color.Black);
            screen_manager.initialize(SCREEN_TYPE.LETTERBOX);
            VirtualPad.attach();
            control_manager = new ControlManagerXbox();
            control_manager.Initialize();
            base.Initialize();
        }

        protected override void LoadContent()
        {
            sprite_batch = new SpriteBatch(GraphicsDevice);
            Game1.pixel = new Texture2D(GraphicsDevice, 1, 1);
            Game1.pixel.SetData(new Color[] { Color.White });
            // the HUD's bars, as Game1.LoadContent makes it
            Game1.bar = new Texture2D(GraphicsDevice, 1, 21);
            Color[] bar = new Color[21];
            for (int i = 0; i < bar.Length; i++)
                bar[i] = Color.White;
            // Rows 0 and 20 of the 21 are a half-transparent gray; the 19 between them are white.
            bar[0] = bar[20] = new Color(153, 153, 153, 153);
            Game1.bar.SetData(bar);
        }

        protected override void Update(GameTime game_time)
        {
            // The pad is read every frame, before the dungeon is loaded too, so the constructor's
            // wait for the controller can see it connect.
            control_manager.Update(game_time);
            if (playing)
            {
                // Dungeon time moves on by exactly 1/30 s per Update: 30 frames make 1 s whatever
                // the real frame rate.
                play_time += frame_time;
                GameTime dungeon_time = new GameTime(play_time, frame_time);
                update_result = dungeon.update(dungeon_time);
                dungeon.endUpdate(dungeon_time);
                // software rendering takes a third of a second a frame: draw one dungeon frame in 30; the others are
                // still collected, as sprites (and the pieces waiting on them) move on when collected
                if (++play_frames % 30 != 1)
                {
                    dungeon.beginDraw(sprite_batch, null, dungeon_time);
                    SuppressDraw();
                }
            }
            // Steps run after the dungeon's update, so a step sees the state that frame left; when
            // the queue is empty, the game exits.
            if (steps.Count == 0)
                Exit();
            else if (steps.Peek()())
            {
                steps.Dequeue();
                step_frames = 0;
            }
            // counted in frames, not seconds, so that a busy machine's slow frames give a step as long
            else if (++step_frames > 3000)
                throw new TimeoutException("a step's condition never held");
            base.Update(game_time);
        }

        protected override void Draw(GameTime game_time)
        {
            GraphicsDevice.Clear(Color.Black);
            screen_manager.beginDraw(game_time);
            if (playing)
            {
                // The same dungeon time that this frame's Update used.
                GameTime dungeon_time = new GameTime(play_time, frame_time);
                dungeon.beginDraw(sprite_batch, null, dungeon_time);
                dungeon.endDraw(sprite_batch, dungeon_time);
            }
            screen_manager.endDraw(game_time);
            base.Draw(game_time);
        }

        /// <summary>
        /// Adds a step that runs once, in its own frame.
        /// </summary>
        public void step(Action action)
        {
            // Returns true at once, so the action runs in exactly one frame.
            steps.Enqueue(() => { action(); return true; });
        }

        /// <summary>
        /// Adds a step that waits, frame after frame, until the condition holds.
        /// </summary>
        public void waitFor(Func<bool> condition)
        {
            steps.Enqueue(condition);
        }

        /// <summary>
        /// Presses a button for one frame.
        /// </summary>
        public void press(string button)
        {
            step(() => VirtualPad.setButton(button, true));
            // The release is a step of its own, so the button is down for exactly one frame.
            step(() => VirtualPad.setButton(button, false));
        }

        /// <summary>
        /// Holds a direction until the player stands on the cell's column (left, right) or row (up, down).
        /// </summary>
        public void walkTo(string button, int at)
        {
            bool across = button == "LEFT" || button == "RIGHT";
            // Compares cell coordinates, not pixels.
            hold(button, () => (across ? dungeon.player.position_current.X : dungeon.player.position_current.Y) == at);
        }

        /// <summary>
        /// Holds a button, frame after frame, until the condition holds.
        /// </summary>
        public void hold(string button, Func<bool> condition)
        {
            step(() => VirtualPad.setButton(button, true));
            waitFor(condition);
            step(() => VirtualPad.setButton(button, false));
        }

        /// <summary>
        /// Adds a step that lets the dungeon run for a number of its frames.
        /// </summary>
        public void wait(int frames)
        {
            int left = frames;
            // Each call has its own counter. wait(n) takes n frames for n >= 1; wait(0) still
            // takes one, since --left gives -1.
            steps.Enqueue(() => --left <= 0);
        }

        /// <summary>
        /// Runs the steps, then leaves the game's statics as MainGame leaves them when it exits.
        /// </summary>
        public void run()
        {
            // Referenced before Run, so this game stays referenced even if Run throws.
            games.Add(this);
            try
            {
                Run();
            }
            finally
            {
                // Released even after a failure, so the next test's pad starts with no button down
                // and the stick centred.
                foreach (string button in new string[] { "A", "B", "X", "Y", "START", "UP", "DOWN", "LEFT", "RIGHT" })
                    VirtualPad.setButton(button, false);
                VirtualPad.setStick("left", 0, 0);
                // floors is null when no dungeon was loaded, and then there is nothing to dispose.
                if (dungeon != null && dungeon.floors != null)
                    dungeon.dispose();
                SpriteHolder.dispose();
                SpriteHolder.dungeon = null;
                HUD.stopSubTitle();
                HUD.dispose();
                Camera.dispose();
                ControlManagerXbox.clearMainController();
                Game1.music_player = null;
                Game1.pixel = null;
                Game1.bar = null;
            }
        }

        /// <summary>
        /// Loads the dungeon as MainGame.loadContent does: the sprites, the HUD, the notes, then the floors (the game's
        /// own level maps, or the test's small ones) and the save text; the dungeon then runs each frame.
        /// </summary>
        public void loadDungeon(string save_data, Level[] levels, Dungeon dungeon = null)
        {
            this.dungeon = dungeon = dungeon ?? new Dungeon(Content, this);
            // loadSprites returns true when it fails.
            Assert.False(SpriteHolder.loadSprites(Content, GraphicsDevice, dungeon.player.Difficulty), "loadSprites failed");
            SpriteHolder.dungeon = dungeon;
            HUD.setupHUD(dungeon, SpriteHolder.sheet_hud, SpriteHolder.sheet_overlay, SpriteHolder.hud_font, SpriteHolder.notification_font);
            dungeon.setupNotes();
            // In the order baseLoadDungeon takes them: ground, trap, oil, ge, item, monster, gas,
            // room, conditions.
            layers = new Texture2D[][] { SpriteHolder.lvl_ground, SpriteHolder.lvl_trap, SpriteHolder.lvl_oil, SpriteHolder.lvl_ge,
                SpriteHolder.lvl_item, SpriteHolder.lvl_monster, SpriteHolder.lvl_gas, SpriteHolder.lvl_room, SpriteHolder.lvl_conditions };
            if (levels != null)
            {
                // A missing layer takes the size of the level's ground: the room layer is all '0'
                // (room 0), the others all '.' (white).
                Func<Func<Level, string[]>, bool, Texture2D[]> layer = (rows, rooms) =>
                    Array.ConvertAll(levels, level => texture(rows(level) ?? fill(level.ground, rooms ? '0' : '.'), rooms, level.legend));
                // Oil and ge are always white in a test's levels.
                layers = new Texture2D[][] { layer(l => l.ground, false), layer(l => l.trap, false), layer(l => null, false), layer(l => null, false),
                    layer(l => l.item, false), layer(l => l.monster, false), layer(l => l.gas, false), layer(l => l.room, true), layer(l => l.condition, false) };
            }
            loadFloors(save_data);
            HUD.update(new GameTime());
            // Set last: loadDungeon runs in a step, which comes after the dungeon part of Update,
            // so the dungeon's first update is in the next frame.
            playing = true;
        }

        /// <summary>
        /// Loads the same floors again from a save text, as MainGame does after a game over.
        /// </summary>
        public void reloadDungeon(string save_data)
        {
            // Frees the loaded floors before the same layers are loaded again.
            dungeon.dispose();
            loadFloors(save_data);
        }

        private void loadFloors(string save_data)
        {
            TextWriter console = Console.Out;
            // Floor.loadFloor prints the cells it cannot read, and this gathers them into
            // load_log. The console is put back in finally, even if loading throws.
            Console.SetOut(load_log);
            try
            {
                dungeon.baseLoadDungeon(layers[0], layers[1], layers[2], layers[3], layers[4], layers[5], layers[6], layers[7], layers[8], save_data, true);
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        private Texture2D texture(string[] rows, bool rooms, Dictionary<char, Color> legend)
        {
            Texture2D texture = new Texture2D(GraphicsDevice, rows[0].Length, rows.Length);
            Color[] pixels = new Color[rows[0].Length * rows.Length];
            for (int y = 0; y < rows.Length; y++)
            {
                for (int x = 0; x < rows[y].Length; x++)
                {
                    char c = rows[y][x];
                    // '.' is checked first and the legend before the digits and key letters, so a
                    // legend can give any other character its own colour.
                    if (c == '.')
                        pixels[x + y * rows[0].Length] = Color.White;
                    else if (legend.ContainsKey(c))
                        pixels[x + y * rows[0].Length] = legend[c];
                    else if (rooms)
                        pixels[x + y * rows[0].Length] = new Color(c - '0', 0, 0);
                    else
                        pixels[x + y * rows[0].Length] = key[key_chars.IndexOf(c)];
                }
            }
            texture.SetData(pixels);
            return texture;
        }

        private static string[] fill(string[] ground, char c)
        {
            return Array.ConvertAll(ground, row => new string(c, row.Length));
        }

        /// <summary>
        /// The new-game player line of Content/player.txt (as SaveFile reads it) with another start cell and floor.
        /// </summary>
        public static string playerLine(int x, int y, int floor)
        {
            string[] fields;
            using (StreamReader reader = new StreamReader(TitleContainer.OpenStream("Content/player.txt")))
                fields = reader.ReadLine().Split('~');
            // Fields 112, 113 and 114 of the first line of player.txt are the start x, y and
            // floor.
            fields[112] = x.ToString();
            fields[113] = y.ToString();
            fields[114] = floor.ToString();
            return string.Join("~", fields);
        }
    }
}
