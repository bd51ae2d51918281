using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LORVOZAFramework.Tests
{
    /// <summary>
    /// A real MonoGame game (under Xvfb in CI) that runs one step of a test script each frame, then exits.
    /// MonoGame can run one game after another in a process only while the earlier ones are neither disposed
    /// nor finalized, so every game stays referenced.
    /// </summary>
    public class FrameworkGame : Game
    {
        /// <summary>
        /// The list is static, so each game outlives its test.
        /// </summary>
        private static List<Game> games = new List<Game>();

        public GraphicsDeviceManager graphics;
        private Queue<Func<bool>> steps = new Queue<Func<bool>>();
        private int step_frames;
        public Action<GameTime> on_update;
        public Action<GameTime> on_draw;
        public int frames;

        public FrameworkGame(int width, int height)
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = width;
            graphics.PreferredBackBufferHeight = height;
            // One update a frame, so that each update sees the pad as the frame's event pump left it.
            IsFixedTimeStep = false;
            Content.RootDirectory = "Content";
        }

        protected override void Update(GameTime game_time)
        {
            frames++;
            if (on_update != null)
                on_update(game_time);
            // Exit happens on the update after the last step has finished, so on_update runs once
            // more.
            if (steps.Count == 0)
                Exit();
            else if (steps.Peek()())
            {
                steps.Dequeue();
                step_frames = 0;
            }
            else if (++step_frames > 600)
                throw new TimeoutException("a step's condition never held");
            base.Update(game_time);
        }

        protected override void Draw(GameTime game_time)
        {
            if (on_draw != null)
                on_draw(game_time);
            base.Draw(game_time);
        }

        /// <summary>
        /// Adds a step that runs once, in its own frame.
        /// </summary>
        public void step(Action action)
        {
            // The step always reports done, so it runs in exactly one frame.
            steps.Enqueue(() => { action(); return true; });
        }

        /// <summary>
        /// Adds a step that waits, frame after frame, until the condition holds.
        /// </summary>
        public void waitFor(Func<bool> condition)
        {
            steps.Enqueue(condition);
        }

        public void run()
        {
            // The game is referenced before it runs, so it is held even if Run throws.
            games.Add(this);
            Run();
        }

        public Color pixel(int x, int y)
        {
            Color[] data = new Color[1];
            // Reads a single pixel of the back buffer.
            GraphicsDevice.GetBackBufferData(new Rectangle(x, y, 1, 1), data, 0, 1);
            return data[0];
        }
    }
}
