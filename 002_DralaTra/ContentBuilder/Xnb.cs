using System.IO;

/// <summary>
/// Writes uncompressed XNB files as MonoGame's ContentManager reads them:
/// 'X' 'N' 'B' 'd' (DesktopGL), version 5, flags 0, int32 file size, then the type readers
/// (7-bit count; per reader its name as a 7-bit length-prefixed UTF-8 string and an int32 version),
/// a 7-bit count of shared resources (0) and the asset: a 7-bit reader index + 1, then its data.
/// </summary>
static class Xnb
{
    // reader names as mgcb writes them: MonoGame finds these in its own assembly
    public const string texture_reader = "Microsoft.Xna.Framework.Content.Texture2DReader";
    public const string effect_reader = "Microsoft.Xna.Framework.Content.EffectReader";

    // opens the file and writes everything before the asset's own data
    public static BinaryWriter begin(string file, string reader)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        BinaryWriter writer = new BinaryWriter(File.Create(file));
        writer.Write((byte)'X');
        writer.Write((byte)'N');
        writer.Write((byte)'B');
        writer.Write((byte)'d');
        writer.Write((byte)5);
        writer.Write((byte)0);
        writer.Write(0); // file size, set by end
        writer.Write7BitEncodedInt(1);
        writer.Write(reader);
        writer.Write(0);
        writer.Write7BitEncodedInt(0);
        writer.Write7BitEncodedInt(1);
        return writer;
    }

    // sets the file size in the header and closes the file
    public static void end(BinaryWriter writer)
    {
        int size = (int)writer.BaseStream.Length;
        writer.Seek(6, SeekOrigin.Begin);
        writer.Write(size);
        writer.Close();
    }

    // a Texture2D: SurfaceFormat.Color, one level, pixels as R G B A bytes row by row
    public static void writeTexture(string file, int width, int height, byte[] pixels)
    {
        using (BinaryWriter writer = Xnb.begin(file, Xnb.texture_reader))
        {
            writer.Write(0);
            writer.Write(width);
            writer.Write(height);
            writer.Write(1);
            writer.Write(width * height * 4);
            writer.Write(pixels);
            Xnb.end(writer);
        }
    }
}
