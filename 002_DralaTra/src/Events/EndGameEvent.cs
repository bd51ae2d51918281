/*
 * Runs the end-of-game sequence. It is started by a position trigger: it locks the room, takes
 * control away from the player through CameraControls and stops the music. update then steps LOCK,
 * PILLARS, DIALOG and END on one timer that resets at each step. At END it returns true, and
 * onDeactivate hands over to dungeon.gameFinished.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace DralaTra.Events
{
    public class EndGameEvent : BaseEvent
    {
        private enum ENDSTATE { LOCK, PILLARS, DIALOG, END };
        ENDSTATE state;
        
        DrawData room_image;
        ContentManager content;
        Vector2 room_pos;
        CameraControls stop;
        Room room_ref;

        double timer;

        double remove_purple_pillars = 500.0;
        double start_fade_black = 28.5;
        double game_over = 31.0;

        bool change_song = false;
        
        public EndGameEvent(Dungeon dungeon) : base(dungeon)
        {
        }

        public override void onCreation(ContentManager content)
        {
            this.content = content;
        }

        /// <summary>
        /// Ignored while already active, and always returns false. The camera target is the trigger
        /// cell at 60 world units per cell.
        /// </summary>
        public override bool onPositionActivate(GameTime game_time, Point position, Room room)
        {
            if (Active == true)
                return false;

            room_image = new DrawData();

            room.lockRoom();

            state = ENDSTATE.LOCK;
            Active = true;
            room_ref = room;

            stop = new CameraControls(this);
            stop.u_player = false;
            stop.u_bp = true;
            stop.desired_world_position = new Vector2(position.X * 60, position.Y * 60);

            change_song = false;

            Game1.music_player.stopMusic();

            return false;
        }

        public override bool update(GameTime game_time)
        {
            timer += game_time.ElapsedGameTime.TotalSeconds;
            switch (state)
            {
                // After 0.5 s it chain-activates events for the room with Color(2, 0, 0). After 2
                // more seconds the player is turned to face down.
                case ENDSTATE.LOCK:
                    if (timer > 0.5)
                    {
                        timer = 0;
                        dungeon.event_handler.chainActivate(game_time, Point.Zero, new Color(2, 0, 0), room_ref);
                        state++;
                    }
                    break;
                case ENDSTATE.PILLARS:
                    if (timer > 2)
                    {
                        dungeon.player.moving_direction = BoardPieces.DIRECTION_8.DOWN;
                        timer = 0;
                        state++;
                    }
                    break;
                case ENDSTATE.DIALOG:
                    // change_song makes the end song start only once, at about 23.13 s.
                    if (timer >= (23.1299991607666) && change_song == false)
                    {
                        change_song = true;
                        Game1.music_player.changeSong("SelnetorThemeEnd", 0); 
                    }

                    // Before 32 s darkness is held at 0. After that it rises by 120 per second,
                    // capped at 255, so it is fully dark about 2.1 s later. Past 38.58 s the state
                    // moves to END.
                    if (timer > 32)
                    {
                        Camera.CameraControls.camrea_darkness = (byte)MathHelper.Clamp(
                            Camera.CameraControls.camrea_darkness + ((float)game_time.ElapsedGameTime.TotalSeconds * 120), 0, 255);
                    }
                    else
                    {
                        Camera.CameraControls.camrea_darkness = 0;
                    }

                    if (timer > (38.580001831054687d))
                    {
                        timer = 0;
                        state++;
                    }
                    break;
                case ENDSTATE.END:
                    return true;
            }
            return false;
        }

        public override void onDeactivate(GameTime game_time)
        {
            dungeon.gameFinished();
            Active = false;
        }

        public override void draw(GameTime game_time)
        {
            
        }
    }
}
