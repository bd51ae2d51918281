/*
 * Runs a floor trap that arms when the player steps on its tile and fires 2 seconds later. update
 * counts down while the trap is active and kills the player if they are still on the tile once it
 * turns deadly. It then plays the shooting sprite and rearms itself. draw shows a growing warning
 * sprite during the countdown, the shooting sprite while deadly, and the spent arrows once the
 * trap has fired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace DralaTra.Traps
{
    class Arrow : TrapSpot
    {
        /// <summary>
        /// Countdown length, in seconds, between arming and firing.
        /// </summary>
        private const double time_max = 2.0;
        private double time_left = time_max;

        private bool active = false;
        private bool deadly = false;

        private DrawData shooting_arrows = null;
        private DrawData arrows = null;
        private DrawData growth = null;

        public Arrow(Point position, bool been_hit, int trap_type, Dungeon dungeon)
            : base(position, been_hit, trap_type, dungeon)
        {
            time_left = time_max;
            this.active = false;
            deadly = false;

            shooting_arrows = new DrawData();
            shooting_arrows.sprite = SpriteHolder.monster_spot_light_bottom;

            growth = new DrawData();
            growth.sprite = SpriteHolder.TrapEffectBasic(4).copySprite();
            growth.sprite.Scale = 0;

            arrows = new DrawData();
            arrows.sprite = SpriteHolder.TrapEffectBasic(trap_type);
        }

        public override void reset(bool gameover)
        {
            time_left = time_max;
            this.active = false;
            deadly = false;
        }

        public override void update(GameTime game_time)
        {
            // Nothing advances while the player is dead.
            if (!dungeon.player.isAlive)
                return;

            // Once armed, the trap stays active even if the player steps off.
            if (dungeon.player.position_current == this.position)
                this.active = true;

            if (this.active == true)
            {
                time_left -= game_time.ElapsedGameTime.TotalSeconds;

                if (time_left <= 0.0)
                {
                    // Clamped to 0, so draw's growth fraction stays at 1.
                    time_left = 0;
                    deadly = true;
                }
            }

            // Only a player standing on the tile at or after the deadline dies.
            if (deadly && dungeon.player.position_current == this.position)
            {
                dungeon.player.onDeath(BoardPieces.Player.death_by_trap_arrow_room);
                has_ben_hit = true;
            }

            if (deadly)
            {
                shooting_arrows.sprite.update(game_time);

                // When the shooting animation stops, the trap returns to its unarmed state with a
                // full timer, ready to fire again, while has_ben_hit stays true.
                if (!shooting_arrows.sprite.running)
                {
                    has_ben_hit = true;
                    deadly = false;
                    time_left = time_max;
                    this.active = false;
                }
            }
        }

        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            // The spent arrows are drawn at the tile once the trap has fired, culled by the camera
            // box test on shooting_arrows' last draw position.
            if (has_ben_hit)
            {
                Point test_point = new Point();

                test_point.X = (int)shooting_arrows.draw_position.X;
                test_point.Y = (int)shooting_arrows.draw_position.Y;

                arrows.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0);

                if (Camera.camera_box.Contains(test_point))
                    layer.Add(arrows);
            }

            if (active == true)
            {
                // Fraction of the countdown elapsed: 0.5 s left gives (2 - 0.5) / 2 = 0.75 scale.
                double dif = (time_max - time_left) / time_max;

                growth.sprite.Scale = (float)dif;

                growth.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0);

                Point test_point = new Point();

                test_point.X = (int)shooting_arrows.draw_position.X;
                test_point.Y = (int)shooting_arrows.draw_position.Y;

                if (Camera.camera_box.Contains(test_point))
                {
                    layer.Add(growth);

                    if (deadly)
                    {
                        // The shooting sprite takes the growth sprite's screen position here.
                        shooting_arrows.draw_position = growth.draw_position;
                        layer.Add(shooting_arrows);
                    }

                }
            }



        }


    }
}
