// A plain stand-in for MonoGame's Microsoft.Xna.Framework.Media.Video, which throws NotImplementedException on DesktopGL.
// Compiled into the game assembly so that it takes the place of MonoGame's type (warning CS0436): it only knows the
// video's length and size, read by VideoReader from a tiny XNB.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Video
    {
        internal GraphicsDevice graphics_device;

        public TimeSpan Duration { get; internal set; }
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public float FramesPerSecond { get; internal set; }
    }
}
