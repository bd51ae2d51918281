// A stand-in for the Xbox 360 gamepad, through SDL's virtual joystick: the few SDL2 calls it needs.
// They go to the very libSDL2 that MonoGame has loaded (found in /proc/self/maps), never to a second copy.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace VirtualGamepad
{
    internal static class Sdl
    {
        private const string library = "libSDL2-2.0.so.0";

        public const uint INIT_GAMECONTROLLER = 0x2000;
        public const int JOYSTICK_TYPE_GAMECONTROLLER = 1;

        private static IntPtr handle;

        /// <summary>
        /// Loads the libSDL2 that is already in the process. False while MonoGame has not loaded it.
        /// </summary>
        public static bool load()
        {
            if ( handle != IntPtr.Zero ) {

                return true;
            }

            string path = null;

            foreach ( string line in File.ReadLines("/proc/self/maps") ) {

                int start = line.IndexOf('/');

                if ( start >= 0 && line.IndexOf("libSDL2", start) >= 0 ) {

                    path = line.Substring(start);
                    break;
                }
            }

            if ( path == null ) {

                return false;
            }

            handle = NativeLibrary.Load(path);
            // The handle check above keeps this from running twice. A second call for the same
            // assembly throws InvalidOperationException.
            NativeLibrary.SetDllImportResolver(typeof(Sdl).Assembly, resolve);
            return true;
        }

        private static IntPtr resolve(string name, Assembly assembly, DllImportSearchPath? search_path)
        {
            // Returning IntPtr.Zero for other names leaves them to the runtime's default probing.
            return name == library ? handle : IntPtr.Zero;
        }

        [DllImport(library, EntryPoint = "SDL_WasInit")]
        public static extern uint wasInit(uint flags);

        [DllImport(library, EntryPoint = "SDL_GetError")]
        private static extern IntPtr getErrorPointer();

        public static string getError()
        {
            return Marshal.PtrToStringUTF8(getErrorPointer());
        }

        [DllImport(library, EntryPoint = "SDL_JoystickAttachVirtual")]
        public static extern int attachVirtual(int type, int axes, int buttons, int hats);

        [DllImport(library, EntryPoint = "SDL_JoystickDetachVirtual")]
        public static extern int detachVirtual(int device_index);

        [DllImport(library, EntryPoint = "SDL_JoystickOpen")]
        public static extern IntPtr open(int device_index);

        [DllImport(library, EntryPoint = "SDL_JoystickClose")]
        public static extern void close(IntPtr joystick);

        [DllImport(library, EntryPoint = "SDL_JoystickInstanceID")]
        public static extern int instanceId(IntPtr joystick);

        [DllImport(library, EntryPoint = "SDL_NumJoysticks")]
        public static extern int numJoysticks();

        [DllImport(library, EntryPoint = "SDL_JoystickGetDeviceInstanceID")]
        public static extern int deviceInstanceId(int device_index);

        [DllImport(library, EntryPoint = "SDL_JoystickSetVirtualButton")]
        public static extern int setVirtualButton(IntPtr joystick, int button, byte value);

        [DllImport(library, EntryPoint = "SDL_JoystickSetVirtualAxis")]
        public static extern int setVirtualAxis(IntPtr joystick, int axis, short value);
    }
}
