/*
 * Moves a fairy companion toward the player and releases fairy dust particles while it rests near
 * the player. It also queues its sprite and a tinted light for drawing. Positions are kept in
 * world units: each hand-off to the particle engine or the draw lists multiplies by 60 to get
 * pixels, and Update divides the player's pixel position by 60 so the comparison happens in units.
 * Once onDeath sets dead, Update and Draw do nothing.
 */
using System;
using System.Collections.Generic;
using DorlaLin.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using DorlaLin;

namespace DralaTra.BoardPieces
{
    public class PlayerFariy
    {
        private DrawData fairy; 
        /// <summary>
        /// Extra slack added to the 0.6-unit follow radius, so a fairy built with a larger index
        /// trails further behind.
        /// </summary>
        public float distance_away;
        public bool dead;

        private DrawData light;

        const float create_fairy_dust_max = 0.5f;
        /// <summary>
        /// Seconds of resting time not yet turned into dust, seeded from start_dust_time so several
        /// fairies can emit out of step.
        /// </summary>
        private float create_fairy_dust;

        private Vector2 position;
        public PlayerFariy(Vector2 position, float index, float start_dust_time)
        {
            this.fairy = new DrawData();

            this.light = new DrawData();
            this.light.sprite = SpriteHolder.item_fairy.copySprite();
            // Only the light's own sprite copy is altered, with red at 0 and green at 50, so the
            // glow is tinted differently from the fairy.
            light.sprite.color.R = 0;
            light.sprite.color.G = 50;
            this.light.sprite.startSprite();

            this.position = position;
            this.distance_away = index;
            this.create_fairy_dust = start_dust_time;
            this.dead = false;
            this.fairy.sprite = SpriteHolder.item_fairy.copySprite();
            this.fairy.sprite.startSprite();
        }

        public void Update(GameTime game_time, Vector2 player_pos, ParticleEngine engine, float speed)
        {
            if (!this.dead)
            {
                this.fairy.sprite.update(game_time);
                light.sprite.update(game_time);

                // Only 0.5 is subtracted per call, so a large backlog drains as one particle per
                // frame rather than all at once.
                if (create_fairy_dust > create_fairy_dust_max)
                {
                    create_fairy_dust -= create_fairy_dust_max;
                    engine.addFairyParticle(position * 60.0f, 5);
                }

                // player_pos is a value copy, so converting it to units and lifting the target
                // 0.35 units above the player leaves the caller's vector unchanged.
                player_pos /= 60.0f;
                player_pos.Y -= 0.35f;

                // Example: with distance_away 1 the fairy moves only when it is more than 1.6
                // units away. The distance is then non-zero, so Normalize never gets a zero
                // vector. Speed is in units per second.
                if (Vector2.Distance(this.position, player_pos) > .6f + distance_away)
                {
                    Vector2 dir = player_pos-this.position;
                    dir.Normalize();
                    position += dir * speed * (float)game_time.ElapsedGameTime.TotalSeconds;
                }

                else
                {
                    // Dust time builds up only while the fairy is close enough to stop moving.
                    create_fairy_dust += (float)game_time.ElapsedGameTime.TotalSeconds;
                }
            }
        }

        public void onDeath(ParticleEngine engine)
        {
            this.dead = true;

            // The burst lands on the centre, then on the four diagonal corners 10 pixels out:
            // (+10,+10), (-10,-10), (+10,-10) and (-10,+10).
            Vector2 burst_spot = position * 60.0f;
            //SFX
            Game1.music_player.playSound("FairyDeath");

            engine.addFairyParticle(burst_spot, 5);

            burst_spot.X += 10.0f;
            burst_spot.Y += 10.0f;

            engine.addFairyParticle(burst_spot, 5);

            burst_spot.X -= 20.0f;
            burst_spot.Y -= 20.0f;

            engine.addFairyParticle(burst_spot, 5);
            
            burst_spot.X += 20.0f;

            engine.addFairyParticle(burst_spot, 5);

            burst_spot.X -= 20.0f;
            burst_spot.Y += 20.0f;

            engine.addFairyParticle(burst_spot, 5);
        }

        public void Draw(GameTime game_time, List<DrawData> layer, List<DrawData> lights)
        {
            if (!this.dead)
            {
                this.fairy.draw_position.X = position.X * 60.0f;
                this.fairy.draw_position.Y = position.Y * 60.0f;

                // Subtracting the camera offset from the screen centre turns the world pixel
                // position into a screen position. The light copies it so that it stays on the
                // fairy.
                this.fairy.draw_position -= (Camera.camera - ScreenManager.ScreenCenter);

                this.light.draw_position = this.fairy.draw_position;

                lights.Add(this.light);
                layer.Add(this.fairy);
            }
        }
    }
}
