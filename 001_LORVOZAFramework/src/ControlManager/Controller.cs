/*
 * Holds one player's gamepad input: button, stick-direction and trigger states, raw stick vectors
 * and trigger values, plus cached gamer-services data for whoever is signed in at the same player
 * index. The base class never reads the device itself; its update does nothing, and a subclass
 * such as XboxController overwrites the protected fields each frame. The constructor is protected,
 * so every instance comes from a subclass. Gamer profile, privileges and signed-in gamer are
 * fetched on first successful read and then reused. Vibration levels are clamped and remembered so
 * the Vibrating properties can report them without querying the pad.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using GamerPrivileges = Microsoft.Xna.Framework.GamerServices.GamerPrivileges;

namespace DorlaLin.ControlManager {
    public class Controller {
        #region Members
        protected GamePadCapabilities game_pad_capabilities;
        protected GamePadType game_pad_type;
        /// <summary>
        /// Copies the type out of the capabilities captured in the constructor, so it reports the
        /// pad that was present at construction, not one plugged in later.
        /// </summary>
        public GamePadType GamePadType {
            get {
                game_pad_type = game_pad_capabilities.GamePadType;
                return game_pad_type;
            }
        }
        protected PlayerIndex controller_index;
        public PlayerIndex ControllerIndex {
            get { return controller_index; }
        }
        /// <summary>
        /// Starts true so gamer and vibration properties work before the first update;
        /// XboxController.update replaces it with the device's IsConnected each frame.
        /// </summary>
        protected bool is_connected = true;
        public bool IsConnected {
            get { return is_connected; }
        }
        protected GamePadState game_pad_state;

        #region Buttons
        /// <summary>
        /// Each button moves through OPEN, PRESSED, HELD and RELEASED as the subclass feeds it one
        /// device reading per update, so PRESSED and RELEASED last a single frame.
        /// </summary>
        protected BUTTONSTATE but_a;
        protected BUTTONSTATE but_b;
        protected BUTTONSTATE but_x;
        protected BUTTONSTATE but_y;
        protected BUTTONSTATE but_start;
        protected BUTTONSTATE but_back;
        protected BUTTONSTATE but_bumper_left;
        protected BUTTONSTATE but_bumper_right;
        protected BUTTONSTATE stick_left_click;
        protected BUTTONSTATE stick_right_click;
        protected BUTTONSTATE dpad_up;
        protected BUTTONSTATE dpad_left;
        protected BUTTONSTATE dpad_right;
        protected BUTTONSTATE dpad_down;
        public BUTTONSTATE A {
            get { return but_a; }
        }
        public BUTTONSTATE B {
            get { return but_b; }
        }
        public BUTTONSTATE X {
            get { return but_x; }
        }
        public BUTTONSTATE Y {
            get { return but_y; }
        }
        public BUTTONSTATE Start {
            get { return but_start; }
        }
        public BUTTONSTATE Back {
            get { return but_back; }
        }
        public BUTTONSTATE BumperLeft {
            get { return but_bumper_left; }
        }
        public BUTTONSTATE BumperRight {
            get { return but_bumper_right; }
        }
        public BUTTONSTATE StickLeftClick {
            get { return stick_left_click; }
        }
        public BUTTONSTATE StickRightClick {
            get { return stick_right_click; }
        }
        public BUTTONSTATE DpadUp {
            get { return dpad_up; }
        }
        public BUTTONSTATE DpadLeft {
            get { return dpad_left; }
        }
        public BUTTONSTATE DpadRight {
            get { return dpad_right; }
        }
        public BUTTONSTATE DpadDown {
            get { return dpad_down; }
        }
        #endregion

        #region Thumbsticks
        /// <summary>
        /// Built from the d-pad button states rather than read from the device; each axis lies in
        /// the range -1 to 1.
        /// </summary>
        protected Vector2 dpad;
        protected Vector2 stick_left;
        protected Vector2 stick_right;
        protected BUTTONSTATE stick_left_up;
        protected BUTTONSTATE stick_left_left;
        protected BUTTONSTATE stick_left_right;
        protected BUTTONSTATE stick_left_down;
        public Vector2 DpadValue {
            get { return dpad; }
        }
        public Vector2 StickLeftValue {
            get { return stick_left; }
        }
        public Vector2 StickRightValue {
            get { return stick_right; }
        }
        /// <summary>
        /// Adds the d-pad and both sticks axis by axis, then clamps each sum to -1..1, giving one
        /// combined direction. Example: d-pad X 1 plus left stick X 0.6 gives 1.6, clamped to 1;
        /// d-pad X -1 plus right stick X 0.4 gives -0.6 unchanged.
        /// </summary>
        public Vector2 allSticks {
            get {
                Vector2 all_sticks = new Vector2();

                all_sticks.X = dpad.X + stick_right.X + stick_left.X;
                all_sticks.Y = dpad.Y + stick_right.Y + stick_left.Y;

                if (all_sticks.X > 1)
                    all_sticks.X = 1;
                if (all_sticks.X < -1)
                    all_sticks.X = -1;
                if (all_sticks.Y > 1)
                    all_sticks.Y = 1;
                if (all_sticks.Y < -1)
                    all_sticks.Y = -1;

                return all_sticks;
            }
        }

        public BUTTONSTATE StickLeftUp {
            get { return stick_left_up; }
        }
        public BUTTONSTATE StickLeftLeft {
            get { return stick_left_left; }
        }
        public BUTTONSTATE StickLeftRight {
            get { return stick_left_right; }
        }
        public BUTTONSTATE StickLeftDown {
            get { return stick_left_down; }
        }
        #endregion Thumbstickts

        #region Triggers
        protected BUTTONSTATE trigger_left_state;
        protected BUTTONSTATE trigger_right_state;
        protected float trigger_left_val;
        protected float trigger_right_val;
        #endregion Triggers

        #region GamerServices
        private GamerProfile gamer_profile;
        private GamerPrivileges gamer_privileges; 
        private GamerZone gamer_zone;
        private SignedInGamer gamer_signed_in;

        /// <summary>
        /// Returns the cached profile once one exists, even after a disconnect. Otherwise it looks
        /// up the gamer signed in at this controller's index; if nobody is, it returns null and
        /// caches nothing, so later reads retry. A successful lookup also fills gamer_zone.
        /// </summary>
        public GamerProfile GamerProfile {
            get {
                 // If not connected, we cannot find the profile
                if (gamer_profile != null)
                    return gamer_profile;
                if(IsConnected && SignedInGamer.SignedInGamers[controller_index] != null) {// Else we can just assign and return
                    gamer_profile = SignedInGamer.SignedInGamers[controller_index].GetProfile();
                    gamer_zone = gamer_profile.GamerZone;
                    return gamer_profile;
                }
                return null;
            }
        }
        /// <summary>
        /// Same caching as GamerProfile: the first non-null privileges are kept and returned on
        /// every later read.
        /// </summary>
        public GamerPrivileges GamerPrivileges {
            get {
                // If not connected, we cannot find the privileges
                if (gamer_privileges != null)
                    return gamer_privileges;
                // Else we can just assign and return
                if (is_connected && SignedInGamer.SignedInGamers[controller_index] != null) {
                    gamer_privileges = SignedInGamer.SignedInGamers[controller_index].Privileges;
                    return gamer_privileges;
                }
                return null;
            }
        }
        /// <summary>
        /// Caches the gamer found at this controller's index while connected. A null result is not
        /// kept, so the lookup repeats on the next read.
        /// </summary>
        public SignedInGamer Gamer {
            get { 
                // If we are not connected to the controller, we cannot find whos signed in.
                if (gamer_signed_in != null)
                    return gamer_signed_in;
                if(IsConnected) {
                    gamer_signed_in = SignedInGamer.SignedInGamers[controller_index];
                    return gamer_signed_in;
                }
                return null;
            }
            // A non-null value also refreshes the cached privileges, profile and zone from the
            // signed-in gamer at this controller's index. Setting null clears only the gamer and
            // leaves those caches as they were.
            set{
                // Setting the value here as well to save some lines thoughtout the user's code
                gamer_signed_in = value;
                //Also, we have to redefine the gamer profile so that we can query the users information.
                //this includes, birthdate, age, country, etc.
                if(value != null) { 
                    gamer_privileges = SignedInGamer.SignedInGamers[controller_index].Privileges;
                    gamer_profile = SignedInGamer.SignedInGamers[controller_index].GetProfile();
                    gamer_zone = gamer_profile.GamerZone;
                }
            }  
        }
        #endregion GamerServices

        #region Vibration
        /// <summary>
        /// Reports the last level stored by setVibration, not a reading from the pad, and only
        /// while connected and when the pad has a left motor.
        /// </summary>
        public bool VibratingLeft {
            get { 
                // If we are not connected we cannot have vibrations.
                if (IsConnected && game_pad_capabilities.HasLeftVibrationMotor && vib_left_motor != 0)
                    return true;
                return false;
            }
        }
        public bool VibratingRight {
            get { 
                // If we are not connected we cannot have vibrations.
                if (IsConnected && game_pad_capabilities.HasRightVibrationMotor && vib_right_motor != 0)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// True when either motor would report vibrating under the same rules as VibratingLeft and
        /// VibratingRight.
        /// </summary>
        public bool Vibrating {
            get { 
                // If we are not connected we cannot have vibrations.
                if (IsConnected && game_pad_capabilities.HasLeftVibrationMotor && vib_left_motor != 0)
                    return true;
                if (IsConnected && game_pad_capabilities.HasRightVibrationMotor && vib_right_motor != 0)
                    return true;
                return false;
            }
        }
        private float vib_left_motor;
        private float vib_right_motor;
        /// <summary>
        /// Refuses, returning false and changing nothing, unless the pad has both motors. Each
        /// level is clamped to 0..1 before being sent; for example (1.5, -0.2) becomes (1, 0).
        /// </summary>
        public bool setVibration(float left_motor,float right_motor) {
            if (!game_pad_capabilities.HasLeftVibrationMotor || !game_pad_capabilities.HasRightVibrationMotor)
                return false;
            vib_left_motor = left_motor;
            vib_right_motor = right_motor;
            if (vib_left_motor > 1)
                vib_left_motor = 1;
            if (vib_right_motor > 1)
                vib_right_motor = 1;
            if (vib_left_motor < 0)
                vib_left_motor = 0;
            if (vib_right_motor < 0)
                vib_right_motor = 0;
            bool success = GamePad.SetVibration(controller_index, vib_left_motor, vib_right_motor);
            // On a failed send both stored levels drop to 0, so the Vibrating properties report
            // false instead of a level the pad never received.
            if (!success) { 
                this.vib_left_motor = 0;
                this.vib_right_motor = 0;
            }
            return success;
        }
        #endregion Vibration
        #endregion Members
        #region Methods
        /// <summary>
        /// Only the face, start, back and bumper buttons and the triggers are set to OPEN here; the
        /// remaining BUTTONSTATE fields keep their default value until the first update writes
        /// them.
        /// </summary>
        protected Controller(PlayerIndex controller_index) {
            this.controller_index = controller_index;
            // Capabilities are read only here, so the vibration checks and GamePadType use this
            // snapshot for the life of the object.
            this.game_pad_capabilities = GamePad.GetCapabilities(controller_index);
            game_pad_type = game_pad_capabilities.GamePadType;
            dpad = new Vector2();
            stick_left = new Vector2();
            stick_right = new Vector2();
            trigger_left_val = 0;
            trigger_right_val = 0;
            trigger_left_state = BUTTONSTATE.OPEN;
            trigger_right_state = BUTTONSTATE.OPEN;
            
            but_a = BUTTONSTATE.OPEN;
            but_b = BUTTONSTATE.OPEN;
            but_x = BUTTONSTATE.OPEN;
            but_y = BUTTONSTATE.OPEN;
            but_start = BUTTONSTATE.OPEN;
            but_back = BUTTONSTATE.OPEN;
            but_bumper_left = BUTTONSTATE.OPEN;
            but_bumper_right = BUTTONSTATE.OPEN;
        }

        /// <summary>
        /// No-op in the base class; subclasses must override it to refresh the state fields, or
        /// every property keeps its constructor value.
        /// </summary>
        public virtual void update(GameTime game_time) { }
        /// <summary>
        /// The base value is always 0 and assignments are ignored; XboxController overrides it to
        /// clamp and store a trigger threshold.
        /// </summary>
        public virtual float setSensitivity {
            get {
                return 0f;
            }
            set {
            }
        }
        #endregion Methods
    }
}
