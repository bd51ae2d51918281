/*
 * Runs a scripted camera sequence made of steps, each step taking over the static Camera for a
 * while. A CameraFollowData step counts down its delay, installs its CameraControls, waits until
 * the camera or player comes to rest, then counts down a hold time before reporting finished.
 * CameraFollow advances through the steps in array order. Once the last step finishes, it either
 * hands the camera a return-to-player control and waits for that to settle, or releases control by
 * setting CameraControls to null. Both classes keep their starting times so reset can replay the
 * sequence.
 */
#region using

using System;
using Microsoft.Xna.Framework;

#endregion

namespace DralaTra.Events
{
    public class CameraFollowData
    {
        /// <summary>
        /// Chooses what ends a step's ACTIVE phase; update advances it only for CAMERA (camera at
        /// rest) and PLAYER (player at rest).
        /// </summary>
        public enum WAIT_FOR
        {
            CAMERA = 0,
            PLAYER,
            CAMERA_LENS,
            ALL
        }

        enum STATE
        {
            DELAYING = 0,
            ACTIVE,
            WAITING,
            FINISHED
        }

        WAIT_FOR wait_for;
        STATE state;
        public double delay_time;
        double delay_time_start;
        public double wait_time;
        double wait_time_start;
        public CameraControls c_controls;

        public bool isFinished
        {
            get{ return state == STATE.FINISHED;}
        }

        public CameraFollowData(double delay_time, double wait_time, CameraControls cc, WAIT_FOR wait_type)
        {
            wait_for = wait_type;
            this.delay_time = delay_time;
            this.wait_time = wait_time;
            c_controls = cc;
            state = STATE.DELAYING;

            // Starting values are kept so reset can restore the countdowns after update has
            // consumed them.
            wait_time_start = wait_time;
            delay_time_start = delay_time;
        }

        public void reset()
        {
            wait_time = wait_time_start;
            delay_time = delay_time_start;
            state = STATE.DELAYING;
        }

        public void update(double time)
        {
            switch (state)
            {
                case STATE.DELAYING:
                    delay_time -= time;
                    // The test is strictly below zero: delay_time 0.5 with 0.25 s frames reaches 0
                    // on the second frame and installs the controls on the third.
                    if (delay_time < 0)
                    {
                        Camera.CameraControls = c_controls;
                        // state += 1 relies on the STATE declaration order DELAYING, ACTIVE,
                        // WAITING, FINISHED.
                        state += 1;
                    }
                    break;
                case STATE.ACTIVE:
                    switch (wait_for)
                    {
                        case WAIT_FOR.CAMERA_LENS:
                        case WAIT_FOR.ALL:
                            break;
                        case WAIT_FOR.CAMERA:
                            if (Camera.RestingCamera)
                            {
                                state += 1;
                            }
                            break;
                        case WAIT_FOR.PLAYER:
                            if (Camera.RestingPlayer)
                            {
                                state += 1;
                            }
                            break;
                    }
                    break;
                case STATE.WAITING:
                    // The hold time only starts counting after the ACTIVE condition has been met.
                    wait_time -= time;
                    if (wait_time < 0)
                    {
                        state += 1;
                    }
                    break;
            }
        }
    }

    public class CameraFollow
    {
        enum STATE
        {
            ACTIVE = 0,
            MOVE_BACK,
            FINISHED
        }

        CameraFollow.STATE state;
        bool move_back;

        CameraFollowData[] data;
        int current_cfd;

        CameraControls back_player;

        public bool isFinished
        {
            get { return state == STATE.FINISHED; }
        }

        public int currentState
        {
            get { return current_cfd; }
        }

        public CameraFollow(CameraFollowData[] data, bool move_back, CameraControls back_to_player)
        {
            this.data = data;

            // An empty sequence is rejected because update indexes data[current_cfd] without
            // checking.
            if (data == null || data.Length == 0)
            {
                throw new Exception("The CameraFollowData cannont be null or have a length of zero");
            }

            // The return control is required only with move_back, since only that path uses it.
            if (move_back && (back_to_player == null))
            {
                throw new Exception("back_to_player cannot be null while move_back == true");
            }
            this.back_player = back_to_player;
            this.move_back = move_back;

            state = STATE.ACTIVE;
            current_cfd = 0;
        }

        public void reset()
        {
            current_cfd = 0;
            for (int i = 0; i < data.Length; i++)
            {
                data[i].reset();
            }
            state = STATE.ACTIVE;
        }

        public bool update(double time)
        {
            switch (state)
            {
                case STATE.ACTIVE:
                    // Only the current step is updated; when it finishes, the next step begins on
                    // the following update call.
                    data[current_cfd].update(time);

                    if (data[current_cfd].isFinished)
                    {
                        current_cfd += 1;

                        if (current_cfd >= data.Length)
                        {
                            
                            if (move_back)
                            {
                                // The return target is captured once, at the moment the last step
                                // finishes, from the current room's player.
                                back_player.desired_world_position = Camera.current_room.player_ref.position_current_vect;
                                Camera.CameraControls = back_player;
                                state = STATE.MOVE_BACK;
                            }
                            else
                            {
                                // Without move_back, control is released at once and state jumps
                                // straight to FINISHED.
                                Camera.CameraControls = null;
                                state = STATE.FINISHED;
                            }
                        }
                    }

                    break;
                case STATE.MOVE_BACK:
                    if (Camera.RestingCamera)
                    {
                        Camera.CameraControls = null;
                        // Moves MOVE_BACK to FINISHED by enum order.
                        state += 1;
                    }
                    break;
                case STATE.FINISHED:
                    // true is returned only on calls after the one that reached FINISHED, and on
                    // every such call until reset.
                    return true;
            }
            return false;
        }

    }
}
