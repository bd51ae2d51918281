/*
 * A green spinner enemy that either roams at once or waits sealed in a pillar tile until
 * breakFromPillar frees it. While free, each update moves it cell by cell and raises the room
 * tremor. It kills the player within 50 units of its centre, and it keeps a looping 3D hum cue
 * placed at its position and fed its speed. The pillar state lives both in in_pillar and in the
 * floor's wall grid, so the constructor, breakFromPillar and onRoomEnter all write that cell.
 * Leaving the pillar only completes in draw, when the dust animation stops running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace DralaTra.BoardPieces
{
    public class MonsterSpinnerGreen : BoardPiece
    {
        private const float spinner_radius = 5f;

        private string cue_hum_name = "Spinner";

        private const string spin_var = "SpinVelocity";

        private Random ran;

        /// <summary>
        /// start_in_pillar is the spawn state that onRoomEnter and reActivateBP restore; in_pillar
        /// is the live state; active_breaking_out marks that the dust animation has begun and
        /// blocks a second break-out.
        /// </summary>
        bool start_in_pillar;
        bool in_pillar;
        bool active_breaking_out;

        DrawData pillar_img;
        DrawData dust_explosion;

        Microsoft.Xna.Framework.Audio.Cue spinning_sound;

        Point prev_dir;

        public bool playerOnTop()
        {
            // The hit test is a circle of radius 50 around the spinner's world position, checked
            // against the player's current position vector.
            return InKillZoneCircle(ref this.world_position, 50f, ref this.dungeon.player.position_current_vect);
        }

        public override void stopSound(bool gameover)
        {
            // The cue is only created by setupAmbientCues or breakFromPillar, so it is still null
            // for a spinner that has never left its pillar.
            if (spinning_sound != null)
                if (spinning_sound.IsPlaying)
                    spinning_sound.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
        }

        public override void setupAmbientCues()
        {
            // A sealed or dead spinner stays silent; breakFromPillar starts the same hum when the
            // spinner is released.
            if (!isAlive || in_pillar)
                return;

            spinning_sound = Game1.music_player.getSound(cue_hum_name);
            emitter.Position = new Vector3(world_position, 1);
            spinning_sound.Apply3D(dungeon.player.listener, emitter);
            spinning_sound.Play();
        }

        public void breakFromPillar()
        {
            if (!in_pillar || !isAlive || active_breaking_out)
                return;

            // Set first, so a second call during the dust animation stops at the guard above.
            active_breaking_out = true;
            dust_explosion.sprite.startSprite(0);
            // Clearing the wall cell lets pieces enter the tile again; the constructor and
            // onRoomEnter set it while the spinner is sealed.
            dungeon.floors[floor].walls[position_current.X, position_current.Y] = false;

            // The hum starts here because setupAmbientCues returned without a cue while in_pillar
            // was true, and update calls Apply3D on it once in_pillar clears.
            spinning_sound = Game1.music_player.getSound(cue_hum_name);
            emitter.Position = new Vector3(world_position, 1);
            spinning_sound.Apply3D(dungeon.player.listener, emitter);
            spinning_sound.Play();
            Game1.music_player.playSound("DebrisDust", ref world_position, 480, dungeon.player.position_current_vect);
        }

        public MonsterSpinnerGreen(Point position, Dungeon dungeon, int id, int floor, bool pillar)
            : base(true, true, 1, false, position, dungeon, id, floor, 15)
        {
            board_piece_type = 6;

            speed = 3;
            ran = new Random();

            draw_death = new DrawData();
            draw_death.sprite = SpriteHolder.monster_death.copySprite();

            prev_dir = new Point();

            torch = new DrawData();
            torch.sprite = SpriteHolder.torch.copySprite();
            torch_scale = .8f;

            draw_normal = new DrawData();
            draw_normal.sprite = SpriteHolder.MonSpinnerGreen(DIRECTION.UP).copySprite();
            draw_normal.sprite.startSprite();
            draw_data = draw_normal;

            // An 80 by 80 box centred on the piece: the origin is half the size back, at (-40,
            // -40).
            kill_zone_box.Width = 80;
            kill_zone_box.Height = 80;
            kill_zone_origin.X = -kill_zone_box.Width / 2;
            kill_zone_origin.Y = -kill_zone_box.Height / 2;

            start_in_pillar = pillar;
            in_pillar = pillar;

            if (in_pillar)
            {
                dust_explosion = new DrawData();
                pillar_img = new DrawData();
                dust_explosion.sprite = SpriteHolder.dust_explosion.copySprite();
                pillar_img.sprite = SpriteHolder.mon_spinner_pillar_green;
                // A sealed spinner blocks its tile as a wall until it is released.
                dungeon.floors[floor].walls[position.X, position.Y] = true;
            }
        }

        public override void update(GameTime game_time)
        {
            // Sealed spinners, including during the dust animation, neither move nor touch the
            // sound; in_pillar only turns false in draw.
            if (in_pillar)
                return;

            if (!Moving)
                move();

            // Speed grows with difficulty: difficultyValue 0 gives 3, 1 gives 5. The same value
            // feeds the hum variable and the animation rate in draw.
            speed = 3 + dungeon.player.difficultyValue * 2;

            Camera.current_room.tremor_value += 2;

            if (playerOnTop())
                dungeon.player.onDeath(Player.death_by_green_spinner);

            // Relies on spinning_sound having been obtained by setupAmbientCues or
            // breakFromPillar; the emitter follows world_position with a fixed z of 1.
            emitter.Position = new Vector3(world_position, 1);
            spinning_sound.Apply3D(dungeon.player.listener, emitter);
            spinning_sound.SetVariable(spin_var, speed);

            base.update(game_time);
        }

        protected override void updateAfterMove(GameTime game_time)
        {
            // Starting the next step as soon as a move ends keeps the spinner gliding with no
            // pause between cells.
            move();
        }

        public override void onDeath(int death_type)
        {
            // While sealed the spinner cannot be killed; only an "Invincible" sound plays.
            if (in_pillar)
            {
                Game1.music_player.playSound("Invincible", ref world_position, 480, dungeon.player.position_current_vect);
                return;
            }

            if (!isAlive)
                return;

            //effects from getting killed
            Camera.current_room.tremor_value += 10;

            // The sprite chosen here is the one updateDying waits on, so frozen and normal deaths
            // each end when their own animation ends.
            if (!isFrozen)
            {
                draw_death.sprite.startSprite(0);
                draw_data = draw_death;
            }
            else
            {
                draw_frozen_death.sprite.startSprite(0);
                draw_data = draw_frozen_death;
            }

            dungeon.player.total_killed_green_spinner += 1;

            base.onDeath(death_type);
        }

        public override bool updateDying(GameTime game_time)
        {
            // Dying ends when the chosen death sprite stops running.
            if (!draw_data.sprite.running)
            {
                bp_state = BP_STATE.DEAD;
                return true;
            }
            else
                return false;
        }

        public override void onFrozen(int option)
        {
            if (in_pillar)
                return;

            // Freezing halts the spin animation; a sealed spinner ignores freezing altogether.
            draw_data.sprite.stopSprite();
            base.onFrozen(option);
        }

        public override void onRoomEnter(Room room)
        {
            if (!isAlive)
                return;

            // Re-entering a room restores the spawn state: a spinner that broke out is sealed
            // again if it started in a pillar, and it heads UP.
            in_pillar = start_in_pillar;
            active_breaking_out = false;
            moving_direction = DIRECTION.UP;

            draw_data = draw_normal;
            if(draw_normal.sprite != null)
                draw_normal.sprite.startSprite();
            base.onRoomEnter(room);

            // Done after base.onRoomEnter so the wall cell at position_current matches in_pillar:
            // true puts the pillar back, false clears it.
            dungeon.floors[floor].walls[position_current.X, position_current.Y] = in_pillar;
        }

        public override void reActivateBP(bool gameover)
        {
            // Unlike onRoomEnter, this reset does not rewrite the wall grid.
            in_pillar = start_in_pillar;
            active_breaking_out = false;
            moving_direction = DIRECTION.UP;

            base.reActivateBP(gameover);
        }

        private void move()
        {
            Floor floor = dungeon.getCurrentFloor();

            // The first try keeps the current heading.
            bool moved = dungeon.moveBoardPiece(this, directions[(int)moving_direction], false);

            //try to turn counter clockwise
            if (!moved)
            {
                // Traced from index 0: if blocked, index 1 is tried, and if that fails, 1 + 2
                // gives 3. Index 2 is never tried in one call, and when all three fail the heading
                // stays at 3 for the next call.
                moving_direction = (DIRECTION)(((int)moving_direction + 1) % 4);
                moved = dungeon.moveBoardPiece(this, directions[(int)moving_direction], false);
                //try to turn clockwise
                if (!moved)
                {
                    moving_direction = (DIRECTION)(((int)moving_direction + 2) % 4);
                    moved = dungeon.moveBoardPiece(this, directions[(int)moving_direction], false);
                }
            }
        }

        public override void draw(System.Collections.Generic.List<DrawData> layer, GameTime game_time)
        {
            if (in_pillar)
            {
                // The world position is refreshed even while sealed, so the pillar or dust is
                // drawn on the tile.
                world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);
                if (active_breaking_out)
                {
                    dust_explosion.sprite.update(game_time);
                    // Release completes here: in_pillar drops to false when the dust animation
                    // stops, and update runs from then on. While the dust plays, control falls
                    // through and the spinner sprite is drawn as well.
                    in_pillar = dust_explosion.sprite.running;
                    dust_explosion.draw_position = Camera.worldToScreenPosition(world_position);
                    dungeon.layer_explosion.Add(dust_explosion);
                }
                else
                {
                    pillar_img.draw_position = Camera.worldToScreenPosition(world_position);
                    layer.Add(pillar_img);
                    return;
                }
            }

            // The animation is scaled by speed so the visible spin matches movement: at speed 5 it
            // plays five times faster. The death animation runs at the normal rate.
            if(isAlive)
                draw_data.sprite.update(((float)game_time.ElapsedGameTime.TotalSeconds) * speed);
            else
                draw_data.sprite.update((float)game_time.ElapsedGameTime.TotalSeconds);
            world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);
            draw_data.draw_position = Camera.worldToScreenPosition(world_position);
            Point pos = new Point();
            pos.X = (int)draw_data.draw_position.X;
            pos.Y = (int)draw_data.draw_position.Y;
            // The sprite is only added when the integer screen point lies inside the camera box.
            if (Camera.camera_box.Contains(pos))
                layer.Add(draw_data);
        }

        public override void drawDying(List<DrawData> layer, GameTime game_time)
        {
            draw(layer, game_time);
        }

        public override void drawFrozen(List<DrawData> layer, GameTime game_time)
        {
            // A frozen spinner is drawn as the ice bottom, then the ice top at the same spot, then
            // its own sprite 0.1 higher on screen.
            draw_frozen_bot.sprite.update(game_time);
            world_position = Camera.WorldPosition(position_prev, position_current, position_next, position_lerp);
            draw_frozen_bot.draw_position = Camera.worldToScreenPosition(world_position);
            layer.Add(draw_frozen_bot);

            draw_frozen_top.sprite.update(game_time);
            draw_frozen_top.draw_position = draw_frozen_bot.draw_position;
            layer.Add(draw_frozen_top);

            draw_data.draw_position = draw_frozen_bot.draw_position;
            draw_data.draw_position.Y -= 0.1f;
            layer.Add(draw_data);
        }
    }
}
