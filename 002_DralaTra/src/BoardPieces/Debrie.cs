/*
 * Represents a debris piece on the dungeon grid that sits on the floor with a still sprite, plays
 * a death animation when destroyed, and reports itself dead once that animation stops. onDeath
 * swaps draw_data to the death sprite and starts it, and updateDying polls that sprite each frame.
 * draw and drawDying share one path that interpolates the screen position and culls against the
 * camera box.
 */
using System;


using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DralaTra.BoardPieces
{
    class Debrie:BoardPiece
    {

        const string cue_death_name = "Debris";
        /// <summary>
        /// Shared by every instance and created by the first constructor call, so all debris draw
        /// from one generator.
        /// </summary>
        static Random random;
        
        Microsoft.Xna.Framework.Audio.Cue cue_death;
        //constructor
        public Debrie(Dungeon dungeon, Point position, int id, int floor):base(true,false,1.0f,true,position, dungeon, id,floor,10)
        {

            // Tiles are 60 world units wide, so tile (3,2) maps to world position (180,120).
            world_position.X = position.X * 60;
            world_position.Y = position.Y * 60;

            if(random == null)
            {
                random = new Random();
            }
            
            draw_normal = new DrawData();
            draw_normal.sprite = SpriteHolder.floorDebrie(random.Next(0,1));

            draw_death = new DrawData();
            draw_death.sprite = SpriteHolder.monster_death.copySprite();

            draw_data = draw_normal;

            board_piece_type = type_debrie;

            emitter.Position = new Vector3(world_position,1.0f);

            block_vision = false;
        }

        public override void stopSound(bool gameover){
            
            if(cue_death!=null && cue_death.IsPlaying){
                cue_death.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
            }
        }


        public override void onDeath(int death_type){
            if(!isAlive)
                return;

            // Adds 10 to the current room's tremor on each destruction; the isAlive guard above
            // keeps a second death call from adding it again.
            Camera.current_room.tremor_value+=10;

            //switch to the death sprite
            draw_data = draw_death;
            draw_death.sprite.startSprite();

            base.onDeath(death_type);
        }


        public override void onRoomEnter(Room room){
            if(!isAlive)
                return;

            draw_data= draw_normal;
            if(draw_normal.sprite!=null)
                draw_normal.sprite.startSprite();

            base.onRoomEnter(room);


        }

        public override bool updateDying(Microsoft.Xna.Framework.GameTime game_time){

            // Returns false while the death animation runs; once it stops, the piece is marked
            // DEAD and true is returned.
            if(!draw_death.sprite.running){
                bp_state = BP_STATE.DEAD;
                return true;
            }

            return false;

        }


        public override void draw(List<DrawData> layer, Microsoft.Xna.Framework.GameTime game_time){
            
             draw_data.sprite.update(game_time);

             draw_data.draw_position = Camera.DrawPosition(position_prev, position_current, position_next, position_lerp);

             Point temp_pnt;
             temp_pnt = new Point();
             temp_pnt.X =(int)draw_data.draw_position.X;
             temp_pnt.Y = (int)draw_data.draw_position.Y;

             // Culls by the truncated integer draw position, so only pieces whose point lies
             // inside the camera box are queued on the layer.
             if(Camera.camera_box.Contains(temp_pnt)){
                 layer.Add(draw_data);
             }


        }

        public override void drawDying(List<DrawData> layer, Microsoft.Xna.Framework.GameTime game_time){

           draw(layer, game_time);
        }



    }
}
