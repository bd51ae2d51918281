// A stand-in for the Xbox 360 gamepad, through SDL's virtual joystick: one virtual game controller in the game's own
// process, which MonoGame's GamePad.GetState sees as a connected pad. Tests call it directly; the startup hook feeds it
// command lines through run. A change shows in GamePad.GetState after MonoGame's next event pump (the next frame).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace VirtualGamepad
{
    public static class VirtualPad
    {
        private const int AXIS_LEFTX = 0, AXIS_LEFTY = 1, AXIS_RIGHTX = 2, AXIS_RIGHTY = 3, AXIS_TRIGGERLEFT = 4, AXIS_TRIGGERRIGHT = 5;

        /// <summary>
        /// No name maps to 5, so unlike a real Xbox 360 pad, whose Guide button SDL numbers 5, this
        /// pad has no Guide button to press.
        /// </summary>
        private static readonly Dictionary<string, int> buttons = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "A", 0 }, { "B", 1 }, { "X", 2 }, { "Y", 3 }, { "BACK", 4 }, { "START", 6 }, { "LEFTSTICK", 7 }, { "RIGHTSTICK", 8 },
            { "LEFTSHOULDER", 9 }, { "RIGHTSHOULDER", 10 }, { "UP", 11 }, { "DOWN", 12 }, { "LEFT", 13 }, { "RIGHT", 14 }
        };

        private static readonly object pad_lock = new object();
        private static IntPtr joystick;

        /// <summary>
        /// True once MonoGame has loaded and started SDL (its Game has been constructed).
        /// </summary>
        public static bool sdlStarted()
        {
            lock ( pad_lock ) {

                return Sdl.load() && Sdl.wasInit(Sdl.INIT_GAMECONTROLLER) != 0;
            }
        }

        public static bool isConnected
        {
            get { return joystick != IntPtr.Zero; }
        }

        /// <summary>
        /// Plugs the pad in. Does nothing if it is in already.
        /// </summary>
        public static void attach()
        {
            lock ( pad_lock ) {

                if ( joystick != IntPtr.Zero ) {

                    return;
                }

                if ( !sdlStarted() ) {

                    throw (new InvalidOperationException("SDL is not started yet: attach after the Game is constructed"));
                }

                int index = Sdl.attachVirtual(Sdl.JOYSTICK_TYPE_GAMECONTROLLER, 6, 15, 0);

                if ( index < 0 ) {

                    throw (new InvalidOperationException("SDL_JoystickAttachVirtual: " + Sdl.getError()));
                }

                joystick = Sdl.open(index);

                if ( joystick == IntPtr.Zero ) {

                    throw (new InvalidOperationException("SDL_JoystickOpen: " + Sdl.getError()));
                }
            }
        }

        /// <summary>
        /// Pulls the pad out. Does nothing if it is out already.
        /// </summary>
        public static void detach()
        {
            lock ( pad_lock ) {

                if ( joystick == IntPtr.Zero ) {

                    return;
                }

                int instance_id = Sdl.instanceId(joystick);

                Sdl.close(joystick);
                joystick = IntPtr.Zero;

                for ( int i = 0; i < Sdl.numJoysticks(); i++ ) {

                    if ( Sdl.deviceInstanceId(i) == instance_id ) {

                        Sdl.detachVirtual(i);
                        break;
                    }
                }
            }
        }

        public static void setButton(string button, bool down)
        {
            int number;

            if ( !buttons.TryGetValue(button, out number) ) {

                throw (new ArgumentException("unknown button " + button));
            }

            lock ( pad_lock ) {

                Sdl.setVirtualButton(connected(), number, (byte)(down ? 1 : 0));
            }
        }

        /// <summary>
        /// Holds the button down for ms milliseconds, then leaves it up as long, so that two presses in a row stay two.
        /// It blocks the caller: from the game's own thread use setButton.
        /// </summary>
        public static void press(string button, int ms)
        {
            setButton(button, true);
            Thread.Sleep(ms);
            setButton(button, false);
            Thread.Sleep(ms);
        }

        /// <summary>
        /// Moves a thumbstick: x and y from -1 to 1, y up as in XNA (SDL's y points down).
        /// </summary>
        public static void setStick(string which, float x, float y)
        {
            int axis = side(which) == 0 ? AXIS_LEFTX : AXIS_RIGHTX;

            lock ( pad_lock ) {

                Sdl.setVirtualAxis(connected(), axis, (short)Math.Round(Math.Clamp(x, -1, 1) * 32767));
                Sdl.setVirtualAxis(connected(), axis + 1, (short)Math.Round(Math.Clamp(-y, -1, 1) * 32767));
            }
        }

        /// <summary>
        /// Pulls a trigger: v from 0 to 1. SDL reads a trigger axis over its whole range, -32768 as released.
        /// </summary>
        public static void setTrigger(string which, float v)
        {
            int axis = side(which) == 0 ? AXIS_TRIGGERLEFT : AXIS_TRIGGERRIGHT;

            lock ( pad_lock ) {

                Sdl.setVirtualAxis(connected(), axis, (short)Math.Round(Math.Clamp(v, 0, 1) * 65535 - 32768));
            }
        }

        /// <summary>
        /// Carries out one command line and prints it: wait MS, press BUTTON [MS], hold BUTTON, release BUTTON,
        /// stick left|right X Y, trigger left|right V, disconnect, connect. '#' starts a comment.
        /// Throws ArgumentException for a line it does not know.
        /// </summary>
        public static void run(string command_line)
        {
            int comment = command_line.IndexOf('#');
            string[] words = (comment >= 0 ? command_line.Substring(0, comment) : command_line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);

            if ( words.Length == 0 ) {

                return;
            }

            string command = words[0].ToLowerInvariant();
            int count = command == "stick" ? 4 : command == "trigger" ? 3 : command == "disconnect" || command == "connect" ? 1 : 2;

            if ( words.Length < count || words.Length > count + (command == "press" ? 1 : 0) ) {

                throw (new ArgumentException("unknown command: " + command_line.Trim()));
            }

            Console.WriteLine("vpad: " + string.Join(" ", words));

            switch ( command ) {

                case "wait":
                    Thread.Sleep(number(words[1]));
                    break;
                case "press":
                    press(words[1], words.Length > 2 ? number(words[2]) : 100);
                    break;
                case "hold":
                    setButton(words[1], true);
                    break;
                case "release":
                    setButton(words[1], false);
                    break;
                case "stick":
                    setStick(words[1], fraction(words[2]), fraction(words[3]));
                    break;
                case "trigger":
                    setTrigger(words[1], fraction(words[2]));
                    break;
                case "disconnect":
                    detach();
                    break;
                case "connect":
                    attach();
                    break;
                default:
                    throw (new ArgumentException("unknown command: " + command_line.Trim()));
            }
        }

        private static IntPtr connected()
        {
            if ( joystick == IntPtr.Zero ) {

                throw (new InvalidOperationException("the pad is disconnected"));
            }

            return joystick;
        }

        private static int side(string which)
        {
            switch ( which.ToLowerInvariant() ) {

                case "left": return 0;
                case "right": return 1;
            }

            throw (new ArgumentException("left or right, not " + which));
        }

        private static int number(string word)
        {
            int value;

            if ( !int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) || value < 0 ) {

                throw (new ArgumentException("not a number of milliseconds: " + word));
            }

            return value;
        }

        private static float fraction(string word)
        {
            float value;

            if ( !float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ) {

                throw (new ArgumentException("not a number: " + word));
            }

            return value;
        }
    }
}
