using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Effect assets for DesktopGL from Content/**/*.glsl: each file is the GLSL of one pixel shader,
/// wrapped as MonoGame's MGFX (version 10, OpenGL profile 0) the way its built-in SpriteEffect is:
/// a sampler ps_s0 fed by a Texture2D parameter "Texture", and the varyings vFrontColor and
/// vTexCoord0 of SpriteBatch's vertex shader, which stays bound since the pass has no vertex shader.
/// A comment line "// param NAME float" or "// param NAME float4" adds a parameter; the n-th one is
/// ps_uniforms_vec4[n], the one uniform array the shader declares.
/// </summary>
static class Effects
{
    const int mgfx_signature = 0x5846474D; // "MGFX"

    public static void build(string glsl_file, string out_file)
    {
        string code = File.ReadAllText(glsl_file);
        List<string> names = new List<string>();
        List<int> columns = new List<int>();
        foreach (string line in File.ReadAllLines(glsl_file))
        {
            string[] words = line.Trim().Split(' ');
            if (words.Length == 4 && words[0] == "//" && words[1] == "param")
            {
                names.Add(words[2]);
                columns.Add(words[3] == "float4" ? 4 : 1);
            }
        }

        MemoryStream body = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(body);

        // constant buffers: one vec4 register per parameter
        writer.Write(names.Count > 0 ? 1 : 0);
        if (names.Count > 0)
        {
            writer.Write("ps_uniforms_vec4");
            writer.Write((short)(16 * names.Count));
            writer.Write(names.Count);
            for (int i = 0; i < names.Count; i++)
            {
                writer.Write(i);
                writer.Write((ushort)(16 * i));
            }
        }

        // the pixel shader
        writer.Write(1);
        writer.Write(false);
        byte[] glsl = Encoding.ASCII.GetBytes(code);
        writer.Write(glsl.Length);
        writer.Write(glsl);
        writer.Write((byte)1);            // samplers
        writer.Write((byte)0);            // Sampler2D
        writer.Write((byte)0);            // texture slot
        writer.Write((byte)0);            // sampler slot
        writer.Write(false);              // no sampler state of its own
        writer.Write("ps_s0");
        writer.Write((byte)names.Count);  // the "Texture" parameter comes after the others
        writer.Write((byte)(names.Count > 0 ? 1 : 0));
        if (names.Count > 0)
            writer.Write((byte)0);
        writer.Write((byte)0);            // vertex attributes

        // parameters
        writer.Write(names.Count + 1);
        for (int i = 0; i < names.Count; i++)
        {
            writer.Write((byte)(columns[i] == 1 ? 0 : 1)); // Scalar or Vector
            writer.Write((byte)3);                          // Single
            writer.Write(names[i]);
            writer.Write("");
            writer.Write(0);
            writer.Write((byte)1);
            writer.Write((byte)columns[i]);
            writer.Write(0);
            writer.Write(0);
            for (int c = 0; c < columns[i]; c++)
                writer.Write(0f);
        }
        writer.Write((byte)3); // Object
        writer.Write((byte)7); // Texture2D
        writer.Write("Texture");
        writer.Write("");
        writer.Write(0);
        writer.Write((byte)0);
        writer.Write((byte)0);
        writer.Write(0);
        writer.Write(0);

        // one technique of one pass: no vertex shader, pixel shader 0, no render states
        writer.Write(1);
        writer.Write(Path.GetFileNameWithoutExtension(glsl_file));
        writer.Write(0);
        writer.Write(1);
        writer.Write("P0");
        writer.Write(0);
        writer.Write(-1);
        writer.Write(0);
        writer.Write(false);
        writer.Write(false);
        writer.Write(false);
        writer.Write(mgfx_signature);
        writer.Flush();
        byte[] effect = body.ToArray();

        // the effect cache of a GraphicsDevice is keyed by this: a hash of the effect (FNV-1a)
        int key = unchecked((int)2166136261);
        foreach (byte b in effect)
            key = unchecked((key ^ b) * 16777619);

        using (BinaryWriter xnb = Xnb.begin(out_file, Xnb.effect_reader))
        {
            xnb.Write(10 + effect.Length);
            xnb.Write(mgfx_signature);
            xnb.Write((byte)10); // MGFX version
            xnb.Write((byte)0);  // profile: OpenGL
            xnb.Write(key);
            xnb.Write(effect);
            Xnb.end(xnb);
        }
    }
}
