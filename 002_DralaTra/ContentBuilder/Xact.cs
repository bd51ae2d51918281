using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Writes the game's XACT audio (the files MusicPlayer opens) from Content/audio/cues.txt:
/// SELNETOR FINAL_x.xgs for the AudioEngine, a .xsb per sound bank and a .xwb per wave bank,
/// laid out as MonoGame 3.8's AudioEngine, SoundBank and WaveBank read them. The waves are silence.
/// </summary>
static class Xact
{
    const int sample_rate = 22050;      // mono, 16-bit PCM
    const ushort content_version = 46;  // XACT3 (XNA Game Studio 4.0)
    const byte zero_decibels = 180;     // XACT's volume byte for 0 dB

    class CueEntry
    {
        public string sound_bank;
        public string name;
        public int category;
        public string wave_bank;
        public float seconds;
        public bool loop;
    }

    public static void build(string content_src_dir, string content_out_dir)
    {
        List<string> categories = new List<string>();
        List<string[]> variables = new List<string[]>();
        List<string> wave_banks = new List<string>();
        List<string> sound_banks = new List<string>();
        List<CueEntry> cues = new List<CueEntry>();

        // XACT's own category and the reserved cue variables that Cue.Apply3D sets (it fails without them)
        categories.Add("Global");
        variables.Add(new string[] { "OrientationAngle", "-180", "180", "0", "13" });
        variables.Add(new string[] { "Distance", "0", "1000000", "0", "13" });

        foreach (string line in File.ReadAllLines(Path.Combine(content_src_dir, "audio", "cues.txt")))
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
            {
                continue;
            }

            string[] field = line.Split('|');
            for (int i = 0; i < field.Length; i++)
            {
                field[i] = field[i].Trim();
            }

            switch (field[0])
            {
                case "category":
                    categories.Add(field[1]);
                    break;

                case "variable":
                    // public cue instance variable, starting at its minimum
                    variables.Add(new string[] { field[1], field[2], field[3], field[2], "5" });
                    break;

                case "wavebank":
                    wave_banks.Add(field[1]);
                    break;

                case "cue":
                    CueEntry cue = new CueEntry();
                    cue.sound_bank = field[1];
                    cue.name = field[2];
                    cue.category = categories.IndexOf(field[3]);
                    cue.wave_bank = field[4];
                    cue.seconds = float.Parse(field[5], CultureInfo.InvariantCulture);
                    cue.loop = field[6] == "loop";

                    if (cue.category < 0 || !wave_banks.Contains(cue.wave_bank))
                    {
                        throw new Exception("cues.txt: unknown category or wave bank in: " + line);
                    }

                    if (field.Length > 7 && field[7].Length > 0)
                    {
                        foreach (string variable in field[7].Split(','))
                        {
                            if (!variables.Exists(v => v[0] == variable.Trim()))
                            {
                                throw new Exception("cues.txt: unknown variable in: " + line);
                            }
                        }
                    }

                    if (!sound_banks.Contains(cue.sound_bank))
                    {
                        sound_banks.Add(cue.sound_bank);
                    }
                    cues.Add(cue);
                    break;

                default:
                    throw new Exception("cues.txt: unknown line: " + line);
            }
        }

        string out_dir = Path.Combine(content_out_dir, "audio");
        Directory.CreateDirectory(out_dir);

        File.WriteAllBytes(Path.Combine(out_dir, "SELNETOR FINAL_x.xgs"), Xact.writeSettings(categories, variables));

        foreach (string wave_bank in wave_banks)
        {
            File.WriteAllBytes(Path.Combine(out_dir, wave_bank + "_x.xwb"), Xact.writeWaveBank(wave_bank, Xact.waveLengths(cues, wave_bank)));
        }

        foreach (string sound_bank in sound_banks)
        {
            List<CueEntry> bank_cues = cues.FindAll(c => c.sound_bank == sound_bank);
            File.WriteAllBytes(Path.Combine(out_dir, sound_bank + "_x.xsb"), Xact.writeSoundBank(sound_bank, bank_cues, cues));
        }
    }

    // one silent wave per length used by the wave bank's cues
    private static List<float> waveLengths(List<CueEntry> cues, string wave_bank)
    {
        List<float> lengths = new List<float>();

        foreach (CueEntry cue in cues)
        {
            if (cue.wave_bank == wave_bank && !lengths.Contains(cue.seconds))
            {
                lengths.Add(cue.seconds);
            }
        }

        return lengths;
    }

    private static void writeName(BinaryWriter writer, string name, int size)
    {
        byte[] bytes = new byte[size];
        Encoding.ASCII.GetBytes(name, 0, name.Length, bytes, 0);
        writer.Write(bytes);
    }

    private static void patch(BinaryWriter writer, long at, uint value)
    {
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = at;
        writer.Write(value);
        writer.BaseStream.Position = end;
    }

    // AudioEngine settings: categories and variables; no RPC curves, no DSP presets
    private static byte[] writeSettings(List<string> categories, List<string[]> variables)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);

        writer.Write(0x46534758u);              // "XGSF"
        writer.Write(content_version);
        writer.Write((ushort)42);               // settings format version
        writer.Write((ushort)0);                // crc
        writer.Write(0L);                       // last modified
        writer.Write((byte)1);                  // platform: Windows
        writer.Write((ushort)categories.Count);
        writer.Write((ushort)variables.Count);
        writer.Write((ushort)0);
        writer.Write((ushort)0);
        writer.Write((ushort)0);                // RPC curves
        writer.Write((ushort)0);                // DSP presets
        writer.Write((ushort)0);                // DSP parameters

        // offsets: categories, variables, 4 unused, category names, variable names, RPC curves, DSP presets, DSP parameters
        long offsets = stream.Position;
        for (int i = 0; i < 11; i++)
        {
            writer.Write(0u);
        }

        Xact.patch(writer, offsets, (uint)stream.Position);
        for (int i = 0; i < categories.Count; i++)
        {
            writer.Write((byte)255);            // no instance limit
            writer.Write((ushort)0);            // fade in (ms)
            writer.Write((ushort)0);            // fade out (ms)
            writer.Write((byte)0);              // crossfade, instance behaviour
            writer.Write((ushort)(i == 0 ? 0xFFFF : 0)); // parent: Global
            writer.Write(zero_decibels);
            writer.Write((byte)(i == 0 ? 0 : 2)); // public
        }

        Xact.patch(writer, offsets + 4, (uint)stream.Position);
        foreach (string[] variable in variables)
        {
            writer.Write(byte.Parse(variable[4]));      // 1 public, 2 read only, 4 cue instance, 8 reserved
            writer.Write(float.Parse(variable[3], CultureInfo.InvariantCulture));
            writer.Write(float.Parse(variable[1], CultureInfo.InvariantCulture));
            writer.Write(float.Parse(variable[2], CultureInfo.InvariantCulture));
        }

        Xact.patch(writer, offsets + 24, (uint)stream.Position);
        foreach (string category in categories)
        {
            writer.Write(Encoding.ASCII.GetBytes(category + "\0"));
        }

        Xact.patch(writer, offsets + 28, (uint)stream.Position);
        foreach (string[] variable in variables)
        {
            writer.Write(Encoding.ASCII.GetBytes(variable[0] + "\0"));
        }

        return stream.ToArray();
    }

    // sound bank: one simple cue per cue, each playing a sound of one track with one PlayWave event
    private static byte[] writeSoundBank(string name, List<CueEntry> bank_cues, List<CueEntry> cues)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);

        List<string> wave_banks = new List<string>();
        StringBuilder names = new StringBuilder();
        foreach (CueEntry cue in bank_cues)
        {
            if (!wave_banks.Contains(cue.wave_bank))
            {
                wave_banks.Add(cue.wave_bank);
            }
            names.Append(cue.name).Append('\0');
        }

        writer.Write(0x4B424453u);              // "SDBK"
        writer.Write(content_version);
        writer.Write((ushort)43);               // sound bank format version
        writer.Write((ushort)0);                // crc
        writer.Write(0L);                       // last modified
        writer.Write((byte)1);                  // platform: Windows
        writer.Write((ushort)bank_cues.Count);  // simple cues
        writer.Write((ushort)0);                // complex cues
        writer.Write((ushort)0);
        writer.Write((ushort)bank_cues.Count);  // all cues
        writer.Write((byte)wave_banks.Count);
        writer.Write((ushort)bank_cues.Count);  // sounds
        writer.Write((ushort)names.Length);
        writer.Write((ushort)0);

        // offsets: simple cues, complex cues, cue names, unused, variations, unused, wave bank names, name hash table, hash values, sounds
        long offsets = stream.Position;
        for (int i = 0; i < 10; i++)
        {
            writer.Write(0u);
        }
        Xact.writeName(writer, name, 64);

        Xact.patch(writer, offsets + 24, (uint)stream.Position);
        foreach (string wave_bank in wave_banks)
        {
            Xact.writeName(writer, wave_bank, 64);
        }

        Xact.patch(writer, offsets, (uint)stream.Position);
        long cue_entries = stream.Position;
        foreach (CueEntry cue in bank_cues)
        {
            writer.Write((byte)4);              // flags
            writer.Write(0u);                   // its sound
        }

        Xact.patch(writer, offsets + 36, (uint)stream.Position);
        for (int i = 0; i < bank_cues.Count; i++)
        {
            CueEntry cue = bank_cues[i];
            Xact.patch(writer, cue_entries + i * 5 + 1, (uint)stream.Position);

            writer.Write((byte)1);              // complex sound (tracks), no RPC, no DSP
            writer.Write((ushort)cue.category);
            writer.Write(zero_decibels);
            writer.Write((short)0);             // pitch
            writer.Write((byte)0);              // priority
            writer.Write((ushort)19);           // size of this sound with its track
            writer.Write((byte)1);              // tracks

            writer.Write(zero_decibels);        // track volume
            writer.Write((uint)stream.Position + 8); // its events, right after this track
            writer.Write((ushort)0);            // no filter
            writer.Write((ushort)0);

            writer.Write((byte)1);              // events
            writer.Write(1u);                   // PlayWave at 0 ms
            writer.Write((ushort)0);            // random offset
            writer.Write((byte)0);
            writer.Write((byte)0);              // flags
            writer.Write((ushort)Xact.waveLengths(cues, cue.wave_bank).IndexOf(cue.seconds));
            writer.Write((byte)wave_banks.IndexOf(cue.wave_bank));
            writer.Write((byte)(cue.loop ? 255 : 0)); // loop count, 255 for ever
            writer.Write((ushort)0);            // pan angle
            writer.Write((ushort)0);            // pan arc
        }

        Xact.patch(writer, offsets + 8, (uint)stream.Position);
        writer.Write(Encoding.ASCII.GetBytes(names.ToString()));

        return stream.ToArray();
    }

    // wave bank (in memory): one entry of silence per length
    private static byte[] writeWaveBank(string name, List<float> lengths)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);

        int[] samples = new int[lengths.Count];
        int data_length = 0;
        for (int i = 0; i < lengths.Count; i++)
        {
            samples[i] = (int)(lengths[i] * sample_rate);
            data_length += samples[i] * 2;
        }

        int meta_at = 52 + 96;
        int data_at = meta_at + lengths.Count * 24;

        writer.Write(0x444E4257u);              // "WBND"
        writer.Write((int)content_version);
        writer.Write(44);                       // header version

        // segments: bank data, entry metadata, seek tables, entry names, wave data
        writer.Write(52);
        writer.Write(96);
        writer.Write(meta_at);
        writer.Write(lengths.Count * 24);
        writer.Write(0);
        writer.Write(0);
        writer.Write(0);
        writer.Write(0);
        writer.Write(data_at);
        writer.Write(data_length);

        writer.Write(0);                        // flags: in memory
        writer.Write(lengths.Count);
        Xact.writeName(writer, name, 64);
        writer.Write(24);                       // entry metadata size
        writer.Write(0);                        // entry name size
        writer.Write(4);                        // alignment
        writer.Write(0);                        // compact format
        writer.Write(0L);                       // build time

        int offset = 0;
        for (int i = 0; i < lengths.Count; i++)
        {
            writer.Write(samples[i] << 4);      // duration, flags
            writer.Write(unchecked((int)(1u << 31 | 2u << 23 | (uint)sample_rate << 5 | 1u << 2))); // PCM, 1 channel, 16-bit, block align 2
            writer.Write(offset);
            writer.Write(samples[i] * 2);
            writer.Write(0);                    // loop start
            writer.Write(0);                    // loop length
            offset += samples[i] * 2;
        }

        writer.Write(new byte[data_length]);

        return stream.ToArray();
    }
}
