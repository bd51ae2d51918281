// A plain stand-in for MonoGame's Microsoft.Xna.Framework.Media.VideoPlayer, which throws NotImplementedException on
// DesktopGL. Compiled into the game assembly so that it takes the place of MonoGame's type (warning CS0436).
// It plays for the video's duration by the wall clock, shows a black frame of the video's size, then turns Stopped.
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class VideoPlayer
    {
        private Video video;
        private Texture2D frame;
        private readonly Stopwatch play_time = new Stopwatch();

        public MediaState State
        {
            get
            {
                if (video != null && play_time.IsRunning && play_time.Elapsed < video.Duration)
                    return MediaState.Playing;
                return MediaState.Stopped;
            }
        }

        public void Play(Video video)
        {
            this.video = video;
            play_time.Restart();
        }

        public void Stop()
        {
            play_time.Reset();
        }

        public Texture2D GetTexture()
        {
            if (frame == null || frame.Width != video.Width || frame.Height != video.Height)
            {
                frame = new Texture2D(video.graphics_device, video.Width, video.Height);
                Color[] pixels = new Color[video.Width * video.Height];
                for (int i = 0; i < pixels.Length; i++)
                    pixels[i] = Color.Black;
                frame.SetData<Color>(pixels);
            }
            return frame;
        }
    }
}
