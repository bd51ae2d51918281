using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DorlaLin.ControlManager {
    /// <summary>
    /// This class is responsible for wrapping the gamepad class with one that is
    /// easier to work with. Instead of using a gamepadstate we try and map out the 
    /// full states of each button
    /// </summary>
    public class XboxController : Controller {
        #region Properties
        // Defines how sensitive the trigger is. 0.0f through 1.0f. 
        static float trigger_sensitivity = 0.5f; 
        /// <summary>
        /// The sensitivity Can be from 0 through 1. Default is .5f
        /// meaning that the user must press the trigger half way to get a press.
        /// </summary>
        public override float setSensitivity {
            get { 
                return trigger_sensitivity; 
            }
            set { 
                // Values are clamped into 0.1 through 1, so setting 0.05 stores 0.1 and setting 3
                // stores 1. The field is static, so the value is shared by every XboxController
                // instance.
                if (value > 1)
                    value = 1;
                if (value < .1)
                    value = .1f;
                trigger_sensitivity = value; 
            }
        }
        #endregion Properties
        #region Methods
        /// <summary>
        /// Simply call the base constructor
        /// </summary>
        /// <param name="index"></param>
        public XboxController(PlayerIndex index) :base(index){
        }

        /// <summary>
        /// updates the state of the game_pad using the gamepad class.
        /// </summary>
        /// <param name="game_time">the current state of game time.</param>
        public override void update(GameTime game_time) {
            
            game_pad_state = GamePad.GetState(controller_index);// preform the call to gamepad class
            is_connected = game_pad_state.IsConnected; // let connected hold the gamepad is connected bool.
            
            // When the pad is disconnected, every button, stick and trigger state keeps whatever
            // it held on the last connected update.
            if (!IsConnected) // If our controller is not connected, we need not continue
                return;
            // update the buttons using the supplied method, and the button state returned from gamepadstate.
            but_a = updateButton(but_a, game_pad_state.Buttons.A);
            but_b = updateButton(but_b, game_pad_state.Buttons.B);
            but_x = updateButton(but_x, game_pad_state.Buttons.X);
            but_y = updateButton(but_y, game_pad_state.Buttons.Y);
            but_start = updateButton(but_start, game_pad_state.Buttons.Start);
            but_back = updateButton(but_back, game_pad_state.Buttons.Back);
            but_bumper_left = updateButton(but_bumper_left, game_pad_state.Buttons.LeftShoulder);
            but_bumper_right = updateButton(but_bumper_right, game_pad_state.Buttons.RightShoulder);
            dpad_down = updateButton(dpad_down, game_pad_state.DPad.Down);
            dpad_up = updateButton(dpad_up, game_pad_state.DPad.Up);
            dpad_left = updateButton(dpad_left, game_pad_state.DPad.Left);
            dpad_right = updateButton(dpad_right, game_pad_state.DPad.Right);

            // update the stick buttons using a special method that checks sign, and value
            stick_left_down = updateStickButton(stick_left_down, game_pad_state.ThumbSticks.Left.Y, -1);
            stick_left_up = updateStickButton(stick_left_up, game_pad_state.ThumbSticks.Left.Y, 1);
            stick_left_left = updateStickButton(stick_left_left, game_pad_state.ThumbSticks.Left.X, -1);
            stick_left_right = updateStickButton(stick_left_right, game_pad_state.ThumbSticks.Left.X, 1);

            stick_left_click = updateButton(stick_left_click, game_pad_state.Buttons.LeftStick);
            stick_right_click = updateButton(stick_right_click, game_pad_state.Buttons.RightStick);

            
            // Update the triggers using a new method called updateTrigger, updateTrigger also takes
            // the triggers sensitivity into account. If the value is greater than trigger_sensitivity
            // We invoke a PRESSED event
            trigger_left_val = game_pad_state.Triggers.Left;
            trigger_right_val = game_pad_state.Triggers.Right;
            trigger_right_state = updateTrigger(trigger_right_state, trigger_right_val);
            trigger_left_state = updateTrigger(trigger_left_state, trigger_left_val);

            // Now update the thumbsticks (original values) and the dpad.
            stick_left = game_pad_state.ThumbSticks.Left;
            stick_right = game_pad_state.ThumbSticks.Right;
            // We want our NEG button to return -1 on movement, and our POS button to
            // return 1 on movement. This just gets the equation to do that, then we + their values
            // to find the correct value.
            dpad.X = -getDpadValue(dpad_left) + getDpadValue(dpad_right);
            dpad.Y = -getDpadValue(dpad_down) + getDpadValue(dpad_up);
        }

        /// <summary>
        /// Sypositorry to updateButton, it takes the button state held and the sign of the expected value, 
        /// and updates the button based off expected values such as 0.5f and -0.25f for held / released.
        /// </summary>
        /// <param name="but_state_old"></param>
        /// <param name="value"></param>
        /// <param name="sign"></param>
        /// <returns></returns>
        private BUTTONSTATE updateStickButton(BUTTONSTATE but_state_old, float value, int sign) {
            // The stick uses hysteresis. It presses at a magnitude of at least 0.5 and, once HELD,
            // releases only at 0.25 or below or when the direction flips. For example, a Y of -0.6
            // presses stick_left_down, and drifting back to -0.3 keeps it HELD.
            BUTTONSTATE new_but_state = but_state_old;
            float val = Math.Abs(value);
            // Math.Sign(0) is 0, so a centred axis never matches a sign of 1 or -1.
            int _sign = Math.Sign(value);
            switch (but_state_old) {
                case BUTTONSTATE.OPEN:
                    if (val >= 0.5f && _sign == sign)
                        new_but_state = BUTTONSTATE.PRESSED;
                    break;
                // PRESSED lasts a single update. From here, any value under 0.5 releases, because
                // the 0.25 hold band applies only once HELD.
                case BUTTONSTATE.PRESSED:
                    if (val >= 0.5f && _sign == sign)
                        new_but_state = BUTTONSTATE.HELD;
                    else
                        new_but_state = BUTTONSTATE.RELEASED;
                    break;
                case BUTTONSTATE.HELD:
                    if (val <= .25f || _sign != sign)
                        new_but_state = BUTTONSTATE.RELEASED;
                    break;
                // RELEASED also lasts a single update and then falls to OPEN unless the stick is
                // pushed again.
                case BUTTONSTATE.RELEASED:
                    if (val >= 0.5f && _sign == sign)
                        new_but_state = BUTTONSTATE.PRESSED;
                    else
                        new_but_state = BUTTONSTATE.OPEN;
                    break;
            }
            return new_but_state;
        }

        /// <summary>
        /// HELD means returns 1 (because the value stays inside of the dpad) pressed 
        /// and released returns .5f (because they are transitions from mid point to edge of dpad )
        /// everything else mean returns 0
        /// </summary>
        /// <param name="st"></param>
        /// <returns></returns>
        private float getDpadValue(BUTTONSTATE st) {
            // PRESSED and RELEASED each last one frame, so a tap yields a half step before and
            // after the full value.
            switch (st) {
                case BUTTONSTATE.HELD:
                    return 1f;
                case BUTTONSTATE.PRESSED:
                case BUTTONSTATE.RELEASED:
                    return .5f;
                default:
                    return 0.0f;
            }
        }

        /// <summary>
        /// Synpositorry to the other functions, works based on sensitivity of triggers,
        /// we simply check to see if the value is greater than tr
        /// </summary>
        /// <param name="but_state_old"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        private BUTTONSTATE updateTrigger(BUTTONSTATE but_state_old, float val) {
            // Unlike the stick, the trigger presses and releases at the same threshold. A trigger
            // resting near trigger_sensitivity can therefore toggle between HELD and RELEASED on
            // successive updates.
            BUTTONSTATE new_but_state = but_state_old;
            switch (but_state_old) {
                case BUTTONSTATE.OPEN:
                    if (val >= trigger_sensitivity)
                        new_but_state = BUTTONSTATE.PRESSED;
                    break;
                case BUTTONSTATE.PRESSED:
                    if (val >= trigger_sensitivity)
                        new_but_state = BUTTONSTATE.HELD;
                    else
                        new_but_state = BUTTONSTATE.RELEASED;
                    break;
                case BUTTONSTATE.HELD:
                    if (val < trigger_sensitivity)
                        new_but_state = BUTTONSTATE.RELEASED;
                    break;
                case BUTTONSTATE.RELEASED:
                    if (val >= trigger_sensitivity)
                        new_but_state = BUTTONSTATE.PRESSED;
                    else
                        new_but_state = BUTTONSTATE.OPEN;
                    break;
            }
            return new_but_state;
        }

        /// <summary>
        /// updates the state of the button with a new method.
        /// </summary>
        /// <param name="but_state_old"></param>
        /// <param name="button_state"></param>
        /// <returns></returns>
        /// 
        private BUTTONSTATE updateButton(BUTTONSTATE but_state_old, ButtonState button_state) {
            // The state sequence is OPEN, PRESSED, HELD, RELEASED, OPEN. PRESSED and RELEASED are
            // each seen for exactly one update, which lets callers detect edges.
            BUTTONSTATE new_but_state = but_state_old;
            switch (but_state_old) {
                case BUTTONSTATE.OPEN:
                    if (button_state == ButtonState.Pressed)
                        new_but_state = BUTTONSTATE.PRESSED;
                    break;
                case BUTTONSTATE.PRESSED:
                    if (button_state == ButtonState.Pressed)
                        new_but_state = BUTTONSTATE.HELD;
                    else
                        new_but_state = BUTTONSTATE.RELEASED;
                    break;
                case BUTTONSTATE.HELD:
                    if (button_state == ButtonState.Released)
                        new_but_state = BUTTONSTATE.RELEASED;
                    break;
                case BUTTONSTATE.RELEASED:
                    if (button_state == ButtonState.Pressed)
                        new_but_state = BUTTONSTATE.PRESSED;
                    else
                        new_but_state = BUTTONSTATE.OPEN;
                    break;
            }
            return new_but_state;
        }
        #endregion Methods
    }
}
