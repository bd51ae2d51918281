/*
 * Runs a scripted cutscene that reveals a purple token on the floor tile at (67, 42) once an
 * upstream event sends the key this event depends on. Activation stores the room, resets a
 * four-step camera plan and gathers certain board pieces to destroy. Each update then advances
 * that plan, sets camera brightness, contrast and darkness for the current step, and spawns dust
 * at the token. Changes in the plan's current step trigger one-off effects such as a new song and
 * zeroed room energy. When the player stands on the token tile at deactivation, the token is
 * collected through the HUD, and its callback unlocks the room and sends this event's own
 * activation key onward.
 */
using DorlaLin;
using DorlaLin.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DralaTra.Pickups;
using System;
using System.Collections.Generic;
namespace DralaTra.Events
{
    public class CreateToken : BaseEvent
    {
        private const int st_mv_player = 0, st_booms = 1, st_go_dark = 2, st_fade_in = 3;

        DrawData amulet;
        double fall_time, fall_time_max = 5d;
        /// <summary>
        /// Tile coordinates of the token, compared directly with the player's tile in onDeactivate;
        /// multiplied by 60 they give world pixels, so (67, 42) becomes (4020, 2520).
        /// </summary>
        Point position = new Point(67, 42);
        Vector2 start_pos, flr_pos, cur_pos;

        Room room_ref;
        CameraFollow camera_plan;
        DrawData pixel,torch,light;

        DrawData amulet_glow; Random random;
        List<BoardPiece> spinners;

        /// <summary>
        /// The previous and current camera plan steps are compared on each update so that
        /// transition effects run once per step change; cur_state also controls what draw shows.
        /// </summary>
        int prev_state, cur_state;

        bool cen_done;

        /// <summary>
        /// Seconds counted toward destroying the gathered pieces; it is never reset.
        /// </summary>
        double kill_a_spinner;

        float brightness;

        /// <summary>
        /// Dust is emitted once per 0.3 seconds of game time, tracked by dust_timer.
        /// </summary>
        float dust_max_timer = .3f , dust_timer;

        Pickup.callBackDel cal;


        /// <summary>
        /// Sets the key this event sends and precomputes the floor position in world pixels;
        /// start_pos sits 300 pixels above it, at (4020, 2220).
        /// </summary>
        public CreateToken(Dungeon dungeon) : base(dungeon, new Color(100, 0, 0), false)
        {
            activate_events = new Color(0, 21, 0);

            start_pos = new Vector2();
            flr_pos = new Vector2();
            cur_pos = new Vector2();

            flr_pos.X = position.X * 60;
            flr_pos.Y = position.Y * 60;

            start_pos = flr_pos;
            start_pos.Y -= 300;

            random = new Random();
        }

        public override void onCreation(ContentManager content)
        {

            amulet = new DrawData();
            amulet.sprite = SpriteHolder.item_token_purple.copySprite();

            amulet_glow = new DrawData();
            amulet_glow.sprite = SpriteHolder.item_token_purple.copySprite();
            // The glow is a second copy of the token sprite tinted cyan; draw places it at the
            // token's screen position on the torch layer.
            amulet_glow.sprite.color = new Color(0f, 1f, 1f);

            torch = new DrawData();
            torch.sprite = SpriteHolder.torch.copySprite();
            // This reduced scale lasts only until onChainActivate sets the torch scale back to 1.
            torch.sprite.Scale *= .75f;


            pixel = new DrawData();
            // A full-screen white pixel sprite whose colour update changes when the camera plan
            // leaves steps 1 and 2.
            pixel.sprite = new Sprite(Game1.pixel, 0, 1f, new Rectangle[] { ScreenManager.Screen }, new Vector2[] { ScreenManager.ScreenCenter }, false, 0, 1, 0, Color.White, "");


            // Four camera steps, each centred on the token's world position with the HUD hidden
            // and tagged WAIT_FOR.CAMERA; only the first uses SMOOTH_LERP, with brightness 0, and
            // the rest use FOLLOW_TECHNIQUE.NONE.
            CameraFollowData[] plan = new CameraFollowData[]
            {
                new CameraFollowData(0, 0,
                new CameraControls(this)
                {
                    camera_brightness = 0,

                    camera_speed = 1,
                    desired_world_position = new Vector2(position.X*60, position.Y*60),
                    follow_technique = FOLLOW_TECHNIQUE.SMOOTH_LERP,
                    u_bp = true,
                    show_hud = false,
                },
                CameraFollowData.WAIT_FOR.CAMERA),

                new CameraFollowData(0, 7,
                new CameraControls(this)
                {
                    u_bp = true,
                    follow_technique = FOLLOW_TECHNIQUE.NONE,
                    desired_world_position = new Vector2(position.X*60, position.Y*60),
                    show_hud = false,
                },
                CameraFollowData.WAIT_FOR.CAMERA),

                new CameraFollowData(0, 6,
                new CameraControls(this)
                {
                    u_bp = true,
                    follow_technique = FOLLOW_TECHNIQUE.NONE,
                    desired_world_position = new Vector2(position.X*60, position.Y*60),
                    show_hud = false,
                },
                CameraFollowData.WAIT_FOR.CAMERA),

                new CameraFollowData(0, 2,
                new CameraControls(this)
                {
                    u_bp = true,
                    follow_technique = FOLLOW_TECHNIQUE.NONE,
                    desired_world_position = new Vector2(position.X*60, position.Y*60),
                    show_hud = false,
                },
                CameraFollowData.WAIT_FOR.CAMERA),
            };

            brightness = 0;

            // Extra controls passed to the CameraFollow constructor along with the plan.
            CameraControls clos = new CameraControls(this);
            clos.follow_technique = FOLLOW_TECHNIQUE.SMOOTH_LERP;
            clos.camera_speed = 3;
            clos.desired_world_position = new Vector2(1, 1);
            clos.show_hud = false;

            camera_plan = new CameraFollow(plan, true, clos);

            clos = null;
        }

        public override bool onChainActivate(GameTime game_time, Room room, Color activate_key)
        {
            // Only the matching upstream key starts the cutscene; any other key leaves the event
            // idle.
            if (activate_key != dependant_events)
            {
                return false;
            }

            Active = true;

            room_ref = room;

            // Resetting the plan makes each activation start again from step 0.
            camera_plan.reset();

            // The dungeon stays in the cinematic state until update reaches the finished final
            // step and sets it back to NORMAL.
            dungeon.gameState = DUNGEON_STATE.CENIMATIC;

            Game1.music_player.stopMusic();

            amulet.sprite.startSprite(0);

            cen_done = false;

            spinners = new List<BoardPiece>();

            amulet_glow.sprite.startSprite(0);

            torch.sprite.Scale = 1;

            // Pieces of types 7, 6 and 0 in the room are queued here, and update destroys them in
            // list order.
            foreach (BoardPiece bp in room.pieces_in_room)
            {
                if (bp.board_piece_type == 7
                    || bp.board_piece_type == 6
                    || bp.board_piece_type == 0)
                {
                    spinners.Add(bp);
                }
            }

            return false;
        }

        public override bool update(GameTime game_time)
        {
            // The period is subtracted rather than the timer being zeroed, so leftover time
            // carries into the next interval; each puff moves at a random whole-degree angle with
            // a speed from 30 to 44.
            dust_timer += (float)game_time.ElapsedGameTime.TotalSeconds;
            if (dust_timer > dust_max_timer)
            {
                dust_timer -= dust_max_timer;
                dungeon.particle_engine.addDustParticle(cur_pos, LORVOZAMathHelper.directionByAngle(random.Next(0, 360), true) * random.Next(30, 45), false);
            }

            if (spinners.Count > 0)
            {
                // Because this accumulator is never reset, the first piece dies after 0.5 s and
                // each later update removes another until the list is empty.
                kill_a_spinner += game_time.ElapsedGameTime.TotalSeconds;
                if (kill_a_spinner > .5d)
                {
                    spinners[0].onDeath(100);
                    spinners.RemoveAt(0);
                }
            }

            // After the cutscene ends, only the token animation runs and the event keeps returning
            // true; the camera plan no longer advances.
            if (cen_done)
            {
                amulet.sprite.update(game_time);
                return true;
            }

            amulet.sprite.update(game_time);
            camera_plan.update(game_time.ElapsedGameTime.TotalSeconds);

            // The switch below acts on the step just left, so its effects run once per transition.
            prev_state = cur_state;
            cur_state = camera_plan.currentState;

            if (prev_state != cur_state)
            {
                switch (prev_state)
                {
                    case 1:
                        pixel.sprite.color = Color.Transparent;
                        break;
                    // Leaving step 2 turns the overlay grey, drains the room's energy and starts
                    // the "Mood" song.
                    case 2:
                        pixel.sprite.color = new Color(.25f, .25f, .25f);
                        room_ref.energy_levels = 0;
                        Game1.music_player.changeSong("Mood", 1);
                        break;
                }
            }

            CameraControls camera_controls = Camera.CameraControls;

            switch (camera_plan.currentState)
            {
                case 0:
                    break;
                case 1:
                    // Step 1 raises brightness by 32 per second, so from 0 it reaches the 255
                    // clamp after about 8 seconds; brightness and contrast share the value.
                    brightness = MathHelper.Clamp(brightness + (float)game_time.ElapsedGameTime.TotalSeconds * 32, 0, 255);
                    camera_controls.camera_brightness = (byte)brightness;
                    camera_controls.camrea_contrast = (byte)brightness;
                    camera_controls.camrea_darkness = 0;
                    camera_controls.camera_lens_speed = 255;

                    break;
                case 2:
                    // Step 2 lowers brightness by 85 per second (255 to 0 in 3 s) while darkness
                    // moves the other way, so a brightness of 170 gives a darkness of 85.
                    brightness = MathHelper.Clamp(brightness - (float)game_time.ElapsedGameTime.TotalSeconds * 85, 0, 255);
                    camera_controls.camera_brightness = (byte)brightness;
                    camera_controls.camrea_contrast = (byte)brightness;
                    camera_controls.camrea_darkness = (byte)(255-brightness);
                    camera_controls.camera_lens_speed = 255;
                    break;
                case 3:
                    // Step 3 zeroes all three settings and sets the lens speed to 125.
                    camera_controls.camera_brightness = 0;
                    camera_controls.camrea_contrast = 0;
                    camera_controls.camrea_darkness = 0;
                    camera_controls.camera_lens_speed = 125;
                    break;
                case 4:
                    // On the final step, once the plan reports it is finished, normal play resumes
                    // and later updates take the early return above.
                    if (camera_plan.isFinished)
                    {
                        dungeon.gameState = DUNGEON_STATE.NORMAL;
                        cen_done = true;
                        return true;
                    }
                    break;
            }



            // The token stays fixed on its floor tile, and both dust and drawing read cur_pos.
            cur_pos = flr_pos;

            return false;
        }

        public override void onDeactivate(GameTime game_time)
        {
            // Collection needs the player to be exactly on the token tile; otherwise the event
            // stays active.
            if (dungeon.player.position_current == position)
            {
                Active = false;

                dungeon.player.collected_token_purple = true;
                cal = new Pickup.callBackDel(callback);
                // HUD item 9 is added at the token's screen position with the amulet sprite, and
                // cal is passed as its callback.
                HUD.addItem(9, cal, Camera.worldToScreenPosition(cur_pos), amulet.sprite);

                // Picking up the token also refills the player's torch to its full length.
                dungeon.player.torch_time_left = BoardPieces.Player.torch_length;
            }           
        }

        public void callback()
        {
            // Unlocks the stored room, then sends key (0, 21, 0), the same key assigned to
            // activate_events, at the token's tile with a new GameTime.
            room_ref.unlockRoom();
            dungeon.event_handler.chainActivate(new GameTime(), position, new Color(0, 21, 0), room_ref);
        }

        public override void draw(GameTime game_time)
        {
            // Nothing is drawn before camera step 3; after the cutscene ends cur_state keeps its
            // last value, so the token is still drawn.
            if (cur_state >= 3)
            {
                amulet.draw_position = Camera.worldToScreenPosition(cur_pos);
                dungeon.layer_explosion.Add(amulet);

                torch.draw_position = Camera.worldToScreenPosition(cur_pos);
                amulet_glow.draw_position = amulet.draw_position;

                dungeon.layer_torch.Add(torch);
                dungeon.layer_torch.Add(amulet_glow);
                dungeon.layer_torch.Add(amulet_glow);
            }
        }
    }
}
