/*
 * Drives a gas turret that cycles through CHARGING, BLAST and COOL_DOWN, firing a blast aimed at
 * the player each time its charge timer runs out. Blasts live in a fixed ring of five GasBlast
 * objects: BLAST writes into the newest_blast slot, and updatePart and draw walk from oldest_blast
 * to newest_blast, retiring blasts as they finish. setFlare turns the charge timer into the size
 * and brightness of a star and torch glow, and into a variable on the charge sound.
 * setupAmbientCues must create that sound before update runs, because update positions it every
 * frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using DralaTra.BoardPieces.Boss_Spot;

namespace DralaTra.BoardPieces
{
    class GasTower : BoardPiece
    {
        /// <summary>
        /// Length of one full charge in seconds; reload_time counts down from here to below zero
        /// before each blast.
        /// </summary>
        const double start_time_max = 3.5d;
        double reload_time;
        /// <summary>
        /// Ring bounds over blast: oldest_blast is the first live slot and newest_blast is the next
        /// slot to fill. When they are equal, nothing is updated or drawn.
        /// </summary>
        int newest_blast, oldest_blast;
        DrawData star;

        /// <summary>
        /// Shared by every tower and created, together with data, on the first constructor call.
        /// </summary>
        static Random random;
        GasBlast[] blast;

        enum STATES { CHARGING, BLAST, COOL_DOWN };
        STATES cur_state;

        Cue charge_sound;
        const string cue_charge_name = "GasTower";
        const string cue_charge_var = "ChargeValue";

        static gasBlastData data;

        public GasTower(Dungeon dungeon, Point position, int id, int level)
            : base(true, true, 1.0f, true, position, dungeon, id, level, 20)
        {
            if (random == null)
            {
                random = new Random();
                data = new gasBlastData(new blastPattern(0.0f, 0.0f, 0.0f, 5.0f), 120.0f, 2, 0.0f);
            }


            // Five reusable blast slots per tower, overwritten in turn by BLAST.
            blast = new GasBlast[5];

            for (int i = 0; i < blast.Length; i++)
            {
                blast[i] = new GasBlast(position, dungeon, new gasBlastData(new blastPattern(0.0f,0.0f,0.0f,5.0f), 120.0f, 2, 0.0f));
            }

            draw_normal = new DrawData();
            draw_normal.sprite = SpriteHolder.mon_gas_tower;
            draw_data = draw_normal;

            torch = new DrawData();
            torch.sprite = (SpriteHolder.mon_gas_tower_light.copySprite());

            star = new DrawData();
            star.sprite = (SpriteHolder.mon_gas_tower_star.copySprite());

            board_piece_type = 21;
            // World position is the grid position multiplied by 60.
            world_position = new Vector2(position.X * 60, position.Y * 60);

            // A random start in [0, 3.5) seconds keeps towers from firing together.
            reload_time = random.NextDouble() * start_time_max;
        }

        public override void stopSound(bool gameover)
        {
            // Stops the cue only if it exists and is playing, so this does nothing before
            // setupAmbientCues has run.
            if (charge_sound != null)
            {
                if (charge_sound.IsPlaying)
                    charge_sound.Stop(AudioStopOptions.AsAuthored);
            }
        }

        public override void  setupAmbientCues()
        {
            // A dead tower gets no new sound cue.
            if (!isAlive)
            {
                return;
            }

            emitter.Position = new Vector3(world_position, 2.0f);

            charge_sound = Game1.music_player.getSound(cue_charge_name);
            // Applies 3D positioning before Play; update repeats it every frame.
            charge_sound.Apply3D(dungeon.player.listener, emitter);
            charge_sound.Play();
        }

        public override void onRoomEnter(Room room)
        {
            reload_time = random.NextDouble()*start_time_max;

            // Clears the tile first so a dead tower leaves it walkable; only a living tower sets
            // it back to a wall below.
            dungeon.floors[floor].walls[position_current.X, position_current.Y] = false;

            if (!isAlive)
            {
                return;
            }
            dungeon.floors[floor].walls[position_current.X, position_current.Y] = true;

            // Resetting both indices empties the ring, so blasts still in flight from an earlier
            // visit are neither updated nor drawn.
            oldest_blast = 0;
            newest_blast = 0;
            draw_data = draw_normal;
            cur_state = STATES.CHARGING;

            base.onRoomEnter(room);

            setFlare();
        }

        public override void onDeath(int death_type)
        {
            // Hits are ignored while isNormal, and a tower that is already dying or dead is not
            // killed again.
            if(isNormal)
            {
                return;
            }
            if (isDying || isDead)
            {
                return;
            }

            Camera.current_room.tremor_value += 10;

            // Always plays the frozen-death animation; updateDying waits for it to stop.
            draw_frozen_death.sprite.startSprite(0);
            draw_data = draw_frozen_death;
            dungeon.player.total_killed_filler_1++;
            base.onDeath(death_type);
        }

        public override void onFrozen(int option)
        {
            // Hides the charge glow while the tower is frozen.
            star.sprite.color = Color.Transparent;
            torch.sprite.color = Color.Transparent;
            base.onFrozen(option);
        }

        public override void update(GameTime game_time)
        {
            updatePart((float)game_time.ElapsedGameTime.TotalSeconds);
            // Requires that setupAmbientCues has already created charge_sound.
            charge_sound.Apply3D(dungeon.player.listener, emitter);


            switch (cur_state)
            {
                case STATES.CHARGING:
                    // Charge drains faster at higher difficulty: at difficultyValue 1 it runs
                    // twice as fast, so a full 3.5-second charge takes 1.75 seconds.
                    reload_time -= (game_time.ElapsedGameTime.TotalSeconds) * (dungeon.player.difficultyValue + 1.0);

                    if (reload_time < 0.0)
                    {
                        cur_state = STATES.BLAST;
                    }
                    break;
                case STATES.COOL_DOWN:
                    // Refills at ten times real speed, going from just below zero back to 3.5 in
                    // about 0.35 seconds, then clamps and resumes charging.
                    reload_time += game_time.ElapsedGameTime.TotalSeconds * 10.0f;

                    if (reload_time >= start_time_max)
                    {
                        cur_state = STATES.CHARGING;
                        reload_time = start_time_max;
                    }
                    break;
                case STATES.BLAST:
                    // Aims from the tower toward the player and passes the angle to the blast in
                    // degrees.
                    Vector2 direction = dungeon.player.position_current_vect - world_position;
                    direction.Normalize();
                    double angle = Math.Atan2(direction.Y, direction.X);
                    data.current_angle = (float)angle;
                    // The pattern's second value is three random 0-or-1 draws summed, minus 3, so
                    // it ranges from -3 to 0; for example 1 + 0 + 1 − 3 gives −1.
                    blast[newest_blast].reset(position_current, new gasBlastData(new blastPattern(0.0f, ((float)random.Next(0,2) + (float)random.Next(0, 2) + (float)random.Next(0, 2)) - 3.0f, 0.0f , 7.0f), 180.0f, 2, MathHelper.ToDegrees((float)angle)),emitter);
                    // Moves the write slot around the five-slot ring, so a sixth blast reuses slot
                    // 0.
                    newest_blast = (newest_blast + 1) % blast.Length;
                    cur_state = STATES.COOL_DOWN;
                    break;
            }

            // Refreshes the glow and sound from reload_time every frame, whatever the state.
            setFlare();

        }

        public override bool updateDying(GameTime game_time)
        {
            // The tower becomes DEAD once its death animation is no longer running.
            if(!draw_data.sprite.running)
            {
                bp_state = BP_STATE.DEAD;
                return true;
            }

            return false;
        }

        private void setFlare()
        {
            // Charge fraction is (3.5 − reload_time) / 3.5, clamped to 0..1. A full timer gives 0,
            // reload_time 1.75 gives scale 0.5 and alpha about 112, and a timer below zero gives
            // scale 1 and alpha 225.
            star.sprite.Scale = MathHelper.Clamp((float)(((start_time_max - reload_time) / start_time_max)), 0.0f, 1.0f);
            torch.sprite.Scale = star.sprite.Scale;
            star.sprite.color.A = (byte)MathHelper.Clamp((float)(((start_time_max - reload_time) / start_time_max))*(float)225, 0.0f, 225.0f);
            // Setting R, G and B equal to alpha fades the star from dark through grey up to its
            // brightest.
            star.sprite.color.R = star.sprite.color.A;
            star.sprite.color.G = star.sprite.color.A;
            star.sprite.color.B = star.sprite.color.A;
            // The torch copies only alpha and blue, so its red and green keep their earlier
            // values.
            torch.sprite.color.A = star.sprite.color.A;
            torch.sprite.color.B = star.sprite.color.A;

            if (charge_sound != null)
            {
                if (charge_sound.IsPlaying)
                    charge_sound.SetVariable(cue_charge_var, star.sprite.Scale);
            }
        }

        private void updatePart(float time)
        {
            // When newest_blast has wrapped behind oldest_blast, the live range runs from
            // oldest_blast to the end of the array and then from 0 up to newest_blast; for
            // example, oldest 3 and newest 1 update slots 3, 4 and 0.
            if (newest_blast < oldest_blast)
            {
                for (int i = oldest_blast; i < blast.Length; i++)
                {
                    // Each finished blast moves oldest_blast forward by one, which treats blasts
                    // as finishing in the order they were fired.
                    if(blast[i].update(time))
                    {
                        oldest_blast = (oldest_blast + 1) % blast.Length;
                    }
                }
                for (int i = 0; i < newest_blast; i++)
                {
                    if (blast[i].update(time))
                    {
                        oldest_blast = (oldest_blast + 1) % blast.Length;
                    }
                }
                return;
            }
            for (int i = oldest_blast; i < newest_blast; i++)
            {
                if (blast[i].update(time))
                {
                    oldest_blast = (oldest_blast + 1) % blast.Length;
                }
            }
        }

        public override void draw(List<DrawData> layer, GameTime game_time)
        {

            draw_data.draw_position = Camera.DrawPosition(position_prev, position_current, position_next, (float)position_lerp);
            torch.draw_position = draw_data.draw_position;
            star.draw_position = torch.draw_position;

            // The tower and star are queued only when Camera.onScreen with a margin of 40 returns
            // true, but the torch glow is always queued.
            if (Camera.onScreen(40, draw_data.draw_position))
            {
                layer.Add(draw_data);
                layer.Add(star);
            }

            dungeon.layer_torch.Add(torch);


            // Draws the live blasts with the same wrapped ring walk as updatePart.
            if (newest_blast < oldest_blast)
            {
                for (int i = oldest_blast; i < blast.Length; i++)
                {
                    blast[i].draw(layer);
                }
                for (int i = 0; i < newest_blast; i++)
                {
                    blast[i].draw(layer);
                }
                return;
            }
            for (int i = oldest_blast; i < newest_blast; i++)
            {
                blast[i].draw(layer);
            }

        }

        public override void drawDying(List<DrawData> layer, GameTime game_time)
        {
            // Advances the death animation, then reuses the normal draw path, so blasts in flight
            // are still drawn.
            draw_data.sprite.update(game_time);

            draw(layer, game_time);
        }

        public override void drawFrozen(List<DrawData> layer, GameTime game_time)
        {
            draw_frozen_bot.sprite.update(game_time);
            // A frozen tower is placed from world_position rather than from the interpolated grid
            // position.
            draw_frozen_bot.draw_position = Camera.worldToScreenPosition(world_position);
            layer.Add(draw_frozen_bot);

            draw_frozen_top.sprite.update(game_time);
            draw_frozen_top.draw_position = draw_frozen_bot.draw_position;
            layer.Add(draw_frozen_top);

            draw_data.draw_position = draw_frozen_bot.draw_position;
            // Moving the tower up by 0.1 sorts it just before the ice sprites when
            // DrawData.CompareTo orders equal layers by Y.
            draw_data.draw_position.Y -= 0.1f;

            layer.Add(draw_data);
        }

        
    }
}
