using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DralaTra.FlowTests
{
    /// <summary>
    /// The game started as a player starts it (its own output folder, DISPLAY and ALSOFT_DRIVERS from the environment),
    /// with the virtual pad reading the commands this class sends, the probe printing the watched values, and a save
    /// folder of its own.
    /// </summary>
    public class GameRun : IDisposable
    {
        public const string SCENE = "DorlaLin.SceneManager.GameManager.active_scene";
        public const string DUNGEON = "DralaTra.MainGame.save_data.dungeon.";
        public const string SAVE_FILE = "save_file_Player10";

        private static readonly string root = findRoot();
        /// <summary>
        /// The build configuration of this test assembly, taken from its output folder: for
        /// bin/Debug/net10.0/ it is "Debug". The game and both hooks are looked up under the same
        /// one.
        /// </summary>
        private static readonly string config = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent.Name;

        private Process process;
        private List<string> lines = new List<string>();
        private int cursor;
        public string save_dir;

        public GameRun(params string[] watch) : this(null, watch) { }

        /// <summary>
        /// Starts the game, with a save of data/ in the first slot if one is named.
        /// </summary>
        public GameRun(string saved_slot, string[] watch)
        {
            // A fresh folder per run, so runs never see each other's saves. Dispose deletes it.
            save_dir = Path.Combine(Path.GetTempPath(), "dralatra-flow-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(save_dir, "Selnetor_Save_Data"));
            if (saved_slot != null)
                File.Copy(Path.Combine(AppContext.BaseDirectory, "data", saved_slot), savePath);
            string game_dir = Path.Combine(root, "002_DralaTra", "bin", config, "net10.0");

            ProcessStartInfo start = new ProcessStartInfo("dotnet", "DralaTra.dll");
            start.WorkingDirectory = game_dir;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            start.UseShellExecute = false;
            start.Environment["DRALATRA_SAVE_DIR"] = save_dir;
            // Both hook assemblies load into the game's own process: the pad, which reads commands
            // from standard input, and the probe, which prints the watched values.
            start.Environment["DOTNET_STARTUP_HOOKS"] = output("stubs/VirtualGamepad", "VirtualGamepad.dll") + ":" + output("tests/DralaTra.FlowTests/Probe", "Probe.dll");
            // The scene path always comes first, because reach, enter and the other waits depend
            // on it.
            start.Environment["PROBE_WATCH"] = string.Join(";", new[] { SCENE }.Concat(watch));
            // A driver set in the environment is kept. Otherwise OpenAL Soft gets its null driver,
            // which plays no sound.
            if (!start.Environment.ContainsKey("ALSOFT_DRIVERS"))
                start.Environment["ALSOFT_DRIVERS"] = "null";

            process = Process.Start(start);
            // This handler runs on another thread while waitFor and value read the list, so every
            // access takes the lock. A null Data marks the end of the output and is not stored.
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.BeginOutputReadLine();
        }

        /// <summary>
        /// Waits for the next line of the game's output, after the last one waited for, that holds the text.
        /// </summary>
        public string waitFor(string text, int seconds = 60, bool whole_line = false)
        {
            Stopwatch waited = Stopwatch.StartNew();
            while (waited.Elapsed.TotalSeconds < seconds)
            {
                lock (lines)
                {
                    // The cursor stays past each matched line, so a later wait sees only newer
                    // output and one line never satisfies two waits.
                    for (; cursor < lines.Count; cursor++)
                    {
                        if (whole_line ? lines[cursor] == text : lines[cursor].Contains(text))
                            return lines[cursor++];
                    }
                }
                // If the game has ended, this fails at once instead of waiting out the timeout.
                Assert.False(process.HasExited, "the game ended while waiting for '" + text + "'");
                Thread.Sleep(20);
            }
            throw new TimeoutException("no '" + text + "' within " + seconds + " s; the game said:\n" + string.Join("\n", lines.Skip(Math.Max(0, lines.Count - 40))));
        }

        /// <summary>
        /// Waits until the watched path has the value (at once if it has it already).
        /// </summary>
        public void waitFor(string path, string value, int seconds = 60)
        {
            // The probe prints a path only when its value changes. A value that is already there
            // brings no new line, so it is checked first. The match is on the whole line, so "= 1"
            // does not match "= 10".
            if (this.value(path) != value)
                waitFor("probe: " + path + " = " + value, seconds, true);
        }

        /// <summary>
        /// Waits until the scene has become the active one, loaded or not.
        /// </summary>
        public void reach(string scene, int seconds = 60)
        {
            waitFor("probe: " + SCENE + " = " + scene, seconds);
        }

        /// <summary>
        /// Waits until the scene is the active one and has loaded.
        /// </summary>
        public void enter(string scene, int seconds = 60)
        {
            waitFor(SCENE, scene, seconds);
        }

        /// <summary>
        /// The last value that the probe reported for the path.
        /// </summary>
        public string value(string path)
        {
            lock (lines)
            {
                // The newest report wins. A path not yet reported gives null.
                string line = lines.LastOrDefault(l => l.StartsWith("probe: " + path + " = "));
                return line == null ? null : line.Substring(("probe: " + path + " = ").Length);
            }
        }

        /// <summary>
        /// Sends one virtual pad command and waits until the pad has carried it out.
        /// </summary>
        public void pad(string command)
        {
            process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
            // The pad prints each command with single spaces between its words. The echo therefore
            // matches only a command written that way.
            waitFor("vpad: " + command.Trim(), 30);
        }

        /// <summary>
        /// Presses a button long enough for a slow frame (software rendering) to see it.
        /// </summary>
        public void press(string button)
        {
            pad("press " + button + " 500");
        }

        public string savePath
        {
            get { return Path.Combine(save_dir, "Selnetor_Save_Data", SAVE_FILE); }
        }

        public void Dispose()
        {
            // The whole process tree is ended and awaited before the save folder is deleted, so
            // the game is no longer writing into it.
            if (!process.HasExited)
                process.Kill(true);
            process.WaitForExit();
            Directory.Delete(save_dir, true);
        }

        private static string output(string project, string file)
        {
            return Path.Combine(root, project, "bin", config, "net10.0", file);
        }

        private static string findRoot()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test output to the folder that holds the solution file.
            while (!File.Exists(Path.Combine(dir.FullName, "DralaTra.slnx")))
                dir = dir.Parent;
            return dir.FullName;
        }
    }
}
