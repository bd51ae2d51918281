// A stand-in for the Xbox 360 gamepad, through SDL's virtual joystick: loaded into the game's process with
// DOTNET_STARTUP_HOOKS=<path to VirtualGamepad.dll>. Once MonoGame has started SDL it plugs the pad in, then carries out
// the command lines of the file named by VPAD_SCRIPT, or else of standard input (see VirtualPad.run).
// In a process that never starts SDL within 60 s it does nothing, and reads nothing.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using VirtualGamepad;

/// <summary>
/// The runtime finds the hook by name: a class StartupHook in no namespace with a static
/// Initialize().
/// </summary>
internal class StartupHook
{
    private const int SDL_TIMEOUT_MS = 60000;

    public static void Initialize()
    {
        Thread thread = new Thread(serve);

        thread.IsBackground = true;
        thread.Name = "VirtualGamepad";
        thread.Start();
    }

    private static void serve()
    {
        Stopwatch waited = Stopwatch.StartNew();

        while ( !VirtualPad.sdlStarted() ) {

            if ( waited.ElapsedMilliseconds > SDL_TIMEOUT_MS ) {

                return;
            }

            Thread.Sleep(20);
        }

        string script = Environment.GetEnvironmentVariable("VPAD_SCRIPT");
        TextReader reader = string.IsNullOrEmpty(script) ? Console.In : File.OpenText(script);
        string line = "connect";

        do {

            try {

                VirtualPad.run(line);
            }
            catch ( Exception e ) when ( e is ArgumentException || e is InvalidOperationException ) {

                Console.WriteLine("vpad: skipped '" + line.Trim() + "': " + e.Message);
            }

        } while ( (line = reader.ReadLine()) != null );
    }
}
