/*
 * Trap tile that gives way under the player. Standing on it rumbles the controller, and once the
 * player has stood on it for two seconds in total, it kills them and shows a crack sprite from
 * then on.
 */
using System;


using System.Collections.Generic;

using Microsoft.Xna.Framework;
namespace DralaTra.Traps
{
    class Rock:TrapSpot
    {

        const double time_max = 2;

        double time_left;

        bool active;
        bool deadly;


        DrawData crack;
        public Rock(Point position, bool been_hit, int trap_type, Dungeon dungeon): base(position,been_hit,trap_type, dungeon){

          time_left = time_max;
          active = false;
          deadly = false;


          crack = new DrawData();
          crack.sprite = SpriteHolder.TrapEffectBasic(4);

        }

        public override void reset(bool gameover)
        {
            time_left = time_max;
            active = false;
            deadly = false;
        }

        public override void update(GameTime game_time)
        {
            // While the player is dead, the trap only stops any vibration and does nothing else.
            if(!dungeon.player.isAlive){
                if(dungeon.player.controller.Vibrating){
                    dungeon.player.controller.setVibration(0,0);
                }
                return;
            }

            if(dungeon.player.position_current == position){

                if(!dungeon.player.controller.Vibrating){
                    dungeon.player.controller.setVibration(.05f,.05f);
                }

                active = true;
            }else{
                // Vibration is stopped only when the player was on this tile during the previous
                // update.
                if(active && dungeon.player.controller.Vibrating){
                    dungeon.player.controller.setVibration(0,0);
                }
                active = false;
            }


            if(active){
                // time_left is not restored when the player steps off, so time adds up: standing
                // 1.2 seconds, stepping off, then standing 0.8 more makes it deadly.
                time_left -= game_time.ElapsedGameTime.TotalSeconds;

                if(time_left <= 0){
                    time_left = 0;
                    deadly = true;
                }
            }


            // Once deadly, the tile stays deadly until reset and kills the player on any later
            // step.
            if(deadly && dungeon.player.position_current == position){
                dungeon.player.onDeath(BoardPieces.Player.death_by_trap_falling_position);
                has_ben_hit = true;
            }
        }


        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            // The crack is drawn only once has_ben_hit is set, which this class does on a kill,
            // and only when it is inside the camera box.
            if(has_ben_hit){
                crack.draw_position = Camera.DrawPosition(Point.Zero,position,Point.Zero,0);

                Point temp_pnt;
                temp_pnt = new Point();
                temp_pnt.X = (int)crack.draw_position.X;
            temp_pnt.Y = (int)crack.draw_position.Y;
               if(Camera.camera_box.Contains(temp_pnt)){
                   layer.Add(crack);
               }

            }
        }
    }
}
