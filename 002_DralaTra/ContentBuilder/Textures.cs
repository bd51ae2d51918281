/*
 * Writes Texture2D XNB files through Xnb.writeTexture in two ways: buildList makes one
 * solid-colour texture per line of a list file, and buildLevel turns a text map into an image with
 * one pixel per character. Both lay the pixels out as R G B A bytes, row by row, top row first.
 * buildList checks staleness itself against the list file, so any edit to the list remakes every
 * texture in it, while buildLevel is called only when Program finds its output stale.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The game's Texture2D assets: blank placeholders from Content/textures.txt, and the level maps
/// from Content/**/*.lvl (one character a pixel, see buildLevel).
/// </summary>
static class Textures
{
    // Floor.key (Floor.cs setColors): '0'-'9' then 'a'-'s' are its indices 0..28
    static readonly byte[,] floor_key = {
        { 0, 0, 0 }, { 255, 0, 0 }, { 0, 255, 0 }, { 0, 0, 255 }, { 0, 255, 255 },
        { 255, 0, 255 }, { 255, 255, 0 }, { 255, 145, 59 }, { 0, 133, 255 }, { 189, 0, 166 },
        { 163, 77, 253 }, { 97, 0, 253 }, { 136, 0, 0 }, { 0, 177, 0 }, { 0, 0, 139 },
        { 196, 0, 0 }, { 128, 128, 128 }, { 0, 127, 0 }, { 0, 133, 136 }, { 96, 96, 96 },
        { 196, 196, 196 }, { 196, 128, 64 }, { 196, 50, 64 }, { 109, 67, 153 }, { 254, 254, 254 },
        { 255, 128, 128 }, { 128, 255, 128 }, { 128, 128, 255 }, { 186, 255, 77 } };
    /// <summary>
    /// The position of a character in this string is its row in floor_key: '0' is row 0, 'a' row 10
    /// and 's' row 28, and buildLevel pairs the two to build its default legend.
    /// </summary>
    const string key_chars = "0123456789abcdefghijklmnopqrs";

    // each line: name width height [r g b a]; the name may hold spaces
    public static void buildList(string list_file, string out_dir, DateTime builder_time)
    {
        foreach (string line in File.ReadAllLines(list_file))
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                continue;

            // Trimming before the split and dropping empty entries lets runs of spaces separate
            // the words without giving empty words.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int numbers = 0;
            // Counts the integers at the end of the line, stopping one word short so that at least
            // one word is always left for the name.
            while (numbers < words.Length - 1 && int.TryParse(words[words.Length - 1 - numbers], out _))
                numbers++;
            // More than six keeps the last six and the rest joins the name; three to five keep
            // two, so "floor 2 64 64" is a 64 by 64 texture named "floor 2".
            if (numbers > 6)
                numbers = 6;
            else if (numbers > 2 && numbers < 6)
                numbers = 2;
            // No number or a single number leaves no width and height, so the line is rejected.
            if (numbers != 2 && numbers != 6)
                throw new FormatException(list_file + ": expected 'name width height [r g b a]': " + line);

            int first = words.Length - numbers;
            string name = string.Join(" ", words, 0, first);
            int width = int.Parse(words[first]);
            int height = int.Parse(words[first + 1]);
            // The colour used when the line gives only a size.
            byte[] color = { 40, 40, 40, 40 };
            if (numbers == 6)
            {
                for (int i = 0; i < 4; i++)
                    color[i] = byte.Parse(words[first + 2 + i]);
            }

            string out_file = Path.Combine(out_dir, name + ".xnb");
            // The output is compared with the list file as a whole, since a single line has no
            // time of its own.
            if (!Program.isStale(list_file, out_file, builder_time))
                continue;

            byte[] pixels = new byte[width * height * 4];
            // i % 4 repeats the colour for every pixel: a 2 by 1 texture gets the bytes r g b a r
            // g b a.
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = color[i % 4];
            Xnb.writeTexture(out_file, width, height, pixels);
        }
    }

    // Lines starting with '#' are comments; "= C R G B" gives character C a colour for this file;
    // every other non-empty line is a row of pixels, one character each, all rows the same length.
    // '.' is white; '0'-'9' and 'a'-'s' are Floor.key 0..28. Alpha is always 255.
    public static void buildLevel(string lvl_file, string out_file)
    {
        Dictionary<char, byte[]> legend = new Dictionary<char, byte[]>();
        // '.' is white unless a "= ." line gives it another colour.
        legend['.'] = new byte[] { 255, 255, 255 };
        for (int i = 0; i < key_chars.Length; i++)
            legend[key_chars[i]] = new byte[] { floor_key[i, 0], floor_key[i, 1], floor_key[i, 2] };

        List<string> rows = new List<string>();
        string[] lines = File.ReadAllLines(lvl_file);
        for (int l = 0; l < lines.Length; l++)
        {
            string line = lines[l];
            if (line.Length == 0 || line.StartsWith("#"))
                continue;

            // Only the first character of the word after "= " is keyed. Pixels are coloured after
            // every line is read, so the last "=" line for a character sets its colour for all
            // rows, above it or below it.
            if (line.StartsWith("= "))
            {
                string[] words = line.Substring(2).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                legend[words[0][0]] = new byte[] { byte.Parse(words[1]), byte.Parse(words[2]), byte.Parse(words[3]) };
                continue;
            }

            // Every row is held to the length of the first, which becomes the texture's width.
            if (rows.Count > 0 && line.Length != rows[0].Length)
                throw new FormatException(lvl_file + ":" + (l + 1) + ": row is " + line.Length + " long, the first is " + rows[0].Length);
            rows.Add(line);
        }

        int width = rows[0].Length;
        int height = rows.Count;
        byte[] pixels = new byte[width * height * 4];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                byte[] rgb;
                if (!legend.TryGetValue(rows[y][x], out rgb))
                    throw new FormatException(lvl_file + ": row " + (y + 1) + " has '" + rows[y][x] + "', which has no colour");

                // Four bytes a pixel, row by row: on a map 40 wide, x 3 and y 2 start at byte (2 *
                // 40 + 3) * 4 = 332.
                int p = (y * width + x) * 4;
                pixels[p] = rgb[0];
                pixels[p + 1] = rgb[1];
                pixels[p + 2] = rgb[2];
                pixels[p + 3] = 255;
            }
        }
        Xnb.writeTexture(out_file, width, height, pixels);
    }
}
