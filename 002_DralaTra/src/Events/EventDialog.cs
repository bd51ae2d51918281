/*
 * Plays a dialogue script when the player steps on a trigger or when another event sends a
 * matching chain color, and can freeze play for a cutscene. Both activation methods reset the same
 * flags and either start the dialogue at once or arm an audio delay. In pause mode they also
 * switch the dungeon to CENIMATIC and hand a CameraControls object to Camera. update counts down
 * the audio delay and, in pause mode, walks a state machine: INITIAL_PAUSE waits, PLAYING moves
 * the camera and waits for the dialogue to end, MOVE_BACK returns the camera to the player, and
 * FINISHED returns true. onDeactivate restores NORMAL state, and player death or a floor change
 * re-arms repeating events.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace DralaTra.Events
{
    public class EventDialog : BaseEvent
    {
        
        string file_name;
        Dialogue dialog;
        bool has_audio;
        bool repeating;
        bool show_hud;
        bool pause;

        bool cenimatic;

        /// <summary>
        /// When true, a matching chain key restarts the dialogue even after it has completed;
        /// otherwise completion blocks later chain activations.
        /// </summary>
        bool repeat_chaining;

        bool finished_playing;
        Vector2 player_pos;
        Vector2 camera_pos;
        //helpful vars for the pauses and stuff
        double intial_wait_time;
        /// <summary>
        /// Seconds spent in INITIAL_PAUSE before the camera starts moving; only set when pause is
        /// true.
        /// </summary>
        double intial_wait_time_max;

        /// <summary>
        /// Countdown before the player is sent walking to player_pos; while it is positive, the
        /// desired player position is held at Vector2.Zero.
        /// </summary>
        double intial_wait_time_player;
        double intial_wait_time_player_max;
        float camera_speed;
        float camera_speed_back;

        /// <summary>
        /// Seconds between activation and startDialogue; zero starts the dialogue during activation
        /// itself.
        /// </summary>
        double delay_audio_max;
        double delay_audio;
        bool played_audio;

        CameraControls cam_controls;

        EVENT_DIALOG_STATE pause_state;

        //simple dialog wothout audio or hud
        public EventDialog(Dungeon dungeon, string file_name,bool has_audio, bool repeating):base(dungeon){
            this.file_name = file_name;
            this.has_audio = has_audio;
            this.repeating = repeating;
        }


        //fanicer setup with pausing, audio, and other stuff
        public EventDialog(Dungeon dungeon, string file_name, bool has_audio, bool repeating, bool show_hud,  bool pause, bool cenimatic, bool repeat_chain,  Color activate, Color dependant, Vector2 player_pos, Vector2 camera_pos, FOLLOW_TECHNIQUE tech, float cam_speed,double init_wait, double delay_audio, bool update_player, bool update_bp, bool update_item, bool update_trap, double delay_walk ,float walk_speed, float camera_speed_back):base(dungeon){

            repeat_chaining = repeat_chain;

            camera_speed = cam_speed;

            this.camera_speed_back = camera_speed_back;

            this.player_pos = player_pos;
            this.camera_pos = camera_pos;


            this.file_name = file_name;
            this.has_audio = has_audio;
            this.repeating = repeating;
            this.pause = pause;
            this.cenimatic = cenimatic;
            this.show_hud = show_hud;

            dependant_events = dependant;

            activate_events = activate;

            delay_audio_max = delay_audio;
            
            intial_wait_time_player_max = delay_walk;
            intial_wait_time_player = intial_wait_time_player_max;


            // Camera controls exist only in pause mode, and every later use of cam_controls sits
            // behind a pause check, so they are never touched when null.
            if(pause){
               cam_controls = new CameraControls(this);
               cam_controls.show_bars = cenimatic;
               cam_controls.show_hud = show_hud;
               cam_controls.camera_speed = cam_speed;
               cam_controls.follow_technique = tech;

               cam_controls.u_item = update_item;
               cam_controls.u_player = update_player;
               cam_controls.u_trap = update_trap;
               cam_controls.u_bp = update_bp;

               cam_controls.player_speed = walk_speed;


               // With no walk delay, the walk target is set right away rather than waiting for
               // update's countdown.
               if(delay_walk == 0){
                    cam_controls.desired_player_position = player_pos;
                  
               }

               pause_state = EVENT_DIALOG_STATE.INITIAL_PAUSE;
               intial_wait_time_max = init_wait;
                

            }
            
            
        }


        //fancier trigger dialogue activate via player step;
        public EventDialog(Dungeon dungeon, string file_name,bool has_audio, Color dependant_color):base(dungeon,dependant_color,false){
            this.file_name = file_name;
            this.has_audio = has_audio;

        }
        
        public override void onCreation(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            dialog = new Dialogue(file_name, content, has_audio);
        }

        public override bool onPositionActivate(GameTime game_time, Point position, Room room)
        {
           // Only an idle event that has not completed starts; the method returns false whether or
           // not it started.
           if(!Active&&!event_completed){
                Active = true;


                delay_audio = delay_audio_max;
                finished_playing = false;

                played_audio = false;

                // A zero delay starts the dialogue here; otherwise update starts it once
                // delay_audio drops below zero, so a 1.5 second delay starts it after 1.5 seconds
                // of game time.
                if(delay_audio == 0){
                    played_audio = true;
                    dialog.startDialogue();
                }


                if(pause){
                    // Stops the player and clears on_oil before the cutscene takes control.
                    dungeon.player.Moving = false;
                    dungeon.player.on_oil = false;
                    pause_state = EVENT_DIALOG_STATE.INITIAL_PAUSE;
                    intial_wait_time = intial_wait_time_max;

                    intial_wait_time_player = intial_wait_time_player_max;
                    if(intial_wait_time_player_max == 0){
                         cam_controls.desired_player_position = player_pos;
                    }else{
                         cam_controls.desired_player_position = Vector2.Zero;
                    }
                    // The camera starts from where it is now and only heads to camera_pos after
                    // INITIAL_PAUSE ends in update.
                    cam_controls.desired_world_position = Camera.camera;
                    

                    dungeon.gameState = DUNGEON_STATE.CENIMATIC;

                    Camera.CameraControls = cam_controls;
                    
                }

                Active = true;

                
                return false;
            }
            
            return false;
        }

        public override bool onChainActivate(GameTime game_time, Room room, Microsoft.Xna.Framework.Color activate_key){


            //check to see if we care about this dependency
            if(dependant_events == Color.White){
                // White means this event has no chain dependency, so no key can start it.
                return false;
            }

            if(!repeat_chaining && event_completed)
                return false;
            
            if(activate_key == dependant_events){

                //make sure the dialogue isn't playing
                if(dialog == null)
                    return false;
                // A repeat-chained event can be triggered while its previous run is still playing,
                // so any running dialogue and subtitle are stopped before the restart.
                if(dialog.isRunning){
                    dialog.stopDialogue();
                }
                HUD.stopSubTitle();

                

                Active = true;
                event_completed = false;
                finished_playing = false;

                if(pause){
                    
                    dungeon.player.Moving = false;
                    dungeon.player.on_oil = false;
                    pause_state = EVENT_DIALOG_STATE.INITIAL_PAUSE;
                    intial_wait_time = intial_wait_time_max;


                    intial_wait_time_player = intial_wait_time_player_max;
                    if(intial_wait_time_player_max == 0){
                         cam_controls.desired_player_position = player_pos;
                    }else{
                         cam_controls.desired_player_position = Vector2.Zero;
                    }

                    // Restores the forward camera speed, because a previous run's MOVE_BACK state
                    // replaced it with camera_speed_back on the same controls object.
                    cam_controls.camera_speed = camera_speed;
                    
                    cam_controls.desired_world_position = Camera.camera;
                    dungeon.gameState = DUNGEON_STATE.CENIMATIC;

                    

                    
                    Camera.CameraControls = cam_controls;
                }

                delay_audio = delay_audio_max;

                played_audio = false;

                if(delay_audio == 0){
                    played_audio = true;
                    dialog.startDialogue();
                }
                // Unlike onPositionActivate, a matching chain key reports true.
                return true;
            }

            return false;
        }

        public override bool update(GameTime game_time)
        {
            // The countdown runs on every update, so delay_audio keeps going negative after the
            // dialogue starts; played_audio ensures startDialogue is called only once per
            // activation.
            delay_audio-= game_time.ElapsedGameTime.TotalSeconds;

            if(delay_audio < 0 && !played_audio){
                    played_audio = true;
                    dialog.startDialogue();
            }


            if(pause){
                // Until the audio delay has run out, the dialogue is not updated, so
                // finished_playing stays false.
                if(delay_audio < 0)
                    finished_playing = dialog.update(game_time);

                intial_wait_time_player-=game_time.ElapsedGameTime.TotalSeconds;
                if(intial_wait_time_player < 0){
                    cam_controls.desired_player_position = player_pos;
                }

                switch(pause_state){
                    case EVENT_DIALOG_STATE.INITIAL_PAUSE:
                        intial_wait_time-=game_time.ElapsedGameTime.TotalSeconds;

                        if(intial_wait_time < 0){
                            pause_state = EVENT_DIALOG_STATE.PLAYING;
                            // A zero camera_pos means no camera target, so the camera stays where
                            // it is.
                            if(camera_pos == Vector2.Zero){
                                cam_controls.desired_world_position = Camera.camera;
                            }else{

                                 cam_controls.desired_world_position = camera_pos;
                            }
                                 Camera.CameraControls = cam_controls;

                        }


                        break;
                    case EVENT_DIALOG_STATE.PLAYING:

                        if(finished_playing){
                            Camera.CameraControls = null;

                            // The camera only travels back when it was sent to a target and a
                            // return speed is given; otherwise the event finishes as soon as the
                            // dialogue does.
                            if(camera_pos == Vector2.Zero || camera_speed_back == 0){
                                pause_state = EVENT_DIALOG_STATE.FINISHED;
                            }else{
                                cam_controls.desired_world_position = dungeon.player.position_current_vect;
                                cam_controls.camera_speed = camera_speed_back;
                                Camera.CameraControls = cam_controls;
                                pause_state = EVENT_DIALOG_STATE.MOVE_BACK;
                            }
                        }


                        break;
                    case EVENT_DIALOG_STATE.MOVE_BACK:
                        // Stays in MOVE_BACK across frames until Camera.RestingCamera is true,
                        // with update returning false meanwhile.
                        if(Camera.RestingCamera){
                            pause_state = EVENT_DIALOG_STATE.FINISHED;
                         }

                        break;
                    case EVENT_DIALOG_STATE.FINISHED:
                        return true;
                }

                return false;
            }else{
                // Without pause, the event ends when dialog.update returns true, and never before
                // the audio delay has run out.
                if(delay_audio < 0){
                    return dialog.update(game_time);
                }
                return false;
            }

            
        }

        public override void onPlayerDeath(bool gameover){
            HUD.stopSubTitle();
            // A dialogue cut off by the player's death is re-armed so it can play again; repeating
            // events are re-armed even if they had completed.
            if(dialog.isRunning){
                    dialog.stopDialogue();
                    Active = false;
                    event_completed = false;
            }
            if(repeating){
                event_completed= false;
                Active = false;
            }
        }

        public override void onDeactivate(GameTime game_time){


            event_completed = true;

            // Pause mode put the dungeon into CENIMATIC on activation, so finishing hands play
            // back to NORMAL.
            if(pause)
                dungeon.gameState = DUNGEON_STATE.NORMAL;
            base.onDeactivate(game_time);
        }

        public override void onFloorChange(Room leaving_room, Room entering_room){

            // A repeating dialogue becomes available again on every floor change.
            if(repeating){
                event_completed= false;
                Active = false;
            }
        }
        public override void onRoomChange(Room leaving_room, Room entering_room){


        }
    }
}
