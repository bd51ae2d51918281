using System;
using System.Globalization;
using System.IO;
using System.Reflection;

/// <summary>
/// Makes the game's content from the sources in 002_DralaTra/Content:
/// ContentBuilder SOURCE_CONTENT_DIR OUTPUT_CONTENT_DIR
/// The fonts are not made here: mgcb builds them from Content.mgcb (see Content.targets).
/// </summary>
static class Program
{
    // sources read by the builder itself, not copied as text
    static readonly string[] builder_inputs = { "textures.txt", "audio/cues.txt" };

    static int Main(string[] args)
    {
        string src_dir = Path.GetFullPath(args[0]);
        string out_dir = Path.GetFullPath(args[1]);
        Directory.CreateDirectory(out_dir);

        // an output older than its source or than this builder is made again
        DateTime builder_time = File.GetLastWriteTimeUtc(Assembly.GetExecutingAssembly().Location);

        Textures.buildList(Path.Combine(src_dir, "textures.txt"), out_dir, builder_time);

        foreach (string file in Directory.GetFiles(src_dir, "*", SearchOption.AllDirectories))
        {
            string relative = Path.GetRelativePath(src_dir, file).Replace('\\', '/');
            string out_file = Path.Combine(out_dir, relative);

            if (relative.EndsWith(".lvl"))
            {
                out_file = Path.ChangeExtension(out_file, ".xnb");
                if (Program.isStale(file, out_file, builder_time))
                    Textures.buildLevel(file, out_file);
            }
            else if (relative.EndsWith(".glsl"))
            {
                out_file = Path.ChangeExtension(out_file, ".xnb");
                if (Program.isStale(file, out_file, builder_time))
                    Effects.build(file, out_file);
            }
            else if (relative.EndsWith(".video"))
            {
                out_file = Path.ChangeExtension(out_file, ".xnb");
                if (Program.isStale(file, out_file, builder_time))
                    Program.buildVideo(file, out_file);
            }
            else if (relative.EndsWith(".txt") && Array.IndexOf(builder_inputs, relative) < 0)
            {
                if (Program.isStale(file, out_file, builder_time))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(out_file));
                    File.WriteAllBytes(out_file, File.ReadAllBytes(file)); // a new write time, unlike File.Copy
                }
            }
        }

        Xact.build(src_dir, out_dir);
        return 0;
    }

    // a Video for stubs/Video/VideoReader.cs from the line "duration_ms width height fps"
    static void buildVideo(string video_file, string out_file)
    {
        foreach (string line in File.ReadAllLines(video_file))
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                continue;

            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            using (BinaryWriter writer = Xnb.begin(out_file, "Microsoft.Xna.Framework.Media.VideoReader, DralaTra"))
            {
                writer.Write(int.Parse(words[0]));
                writer.Write(int.Parse(words[1]));
                writer.Write(int.Parse(words[2]));
                writer.Write(float.Parse(words[3], CultureInfo.InvariantCulture));
                Xnb.end(writer);
            }
        }
    }

    public static bool isStale(string source, string output, DateTime builder_time)
    {
        if (!File.Exists(output))
            return true;
        DateTime out_time = File.GetLastWriteTimeUtc(output);
        return out_time < File.GetLastWriteTimeUtc(source) || out_time < builder_time;
    }
}
