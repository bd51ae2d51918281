// A plain stand-in for MonoGame's VideoReader (Microsoft.Xna.Framework.Content), reading the stand-in Video below.
//
// XNB layout (85 bytes, little-endian, uncompressed), e.g. Content/menu/videoIntro720.xnb:
//   offset  0  3 bytes  'X' 'N' 'B'
//   offset  3  1 byte   'd'  (target platform: DesktopGL)
//   offset  4  1 byte   5    (XNB version)
//   offset  5  1 byte   0    (flags: not compressed)
//   offset  6  int32    85   (size of the whole file)
//   offset 10  1 byte   1    (number of type readers, 7-bit encoded)
//   offset 11  1 byte   51   (length of the reader name, 7-bit encoded)
//   offset 12  51 bytes "Microsoft.Xna.Framework.Media.VideoReader, DralaTra" (UTF-8)
//   offset 63  int32    0    (reader version)
//   offset 67  1 byte   0    (number of shared resources, 7-bit encoded)
//   offset 68  1 byte   1    (the asset's reader: index 0 + 1)
//   offset 69  int32    duration in milliseconds
//   offset 73  int32    width in pixels
//   offset 77  int32    height in pixels
//   offset 81  float32  frames per second
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            Video video = new Video();
            video.Duration = TimeSpan.FromMilliseconds(input.ReadInt32());
            video.Width = input.ReadInt32();
            video.Height = input.ReadInt32();
            video.FramesPerSecond = input.ReadSingle();
            video.graphics_device = ((IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
            return video;
        }
    }
}
