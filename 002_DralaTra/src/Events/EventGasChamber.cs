/*
 * Runs a gas trap for one room. Each pixel of a texture becomes a gas spot, and black pixels seed
 * the gas. onCreation builds the grid. onPositionActivate shifts the grid onto the room's floor
 * and locks the room. From then on, update spreads gas while the room stays locked and fades it
 * out in chains once the room is unlocked. Gas is shared with the floor through its floor_gas and
 * floor_gas_draw_data arrays, while draw queues only spots that are still filling. More than ten
 * filled spots fire a chained event, a player death resets everything, and a room change or
 * deactivation ends the event.
 */
using System;


using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
namespace DralaTra.Events
{
    public class EventGasChamber : BaseEvent
    {   
        EventHandlerGame eventHandler;
        /// <summary>
        /// Grid coordinates of the black starter pixels, kept so resetEvent can reseed the gas
        /// after a reset.
        /// </summary>
        Point[] gas_start_positions;
        Room room_ref;


        Texture2D gas_texture;
        /// <summary>
        /// Indexed [x, y] in texture coordinates, while each spot's position holds floor
        /// coordinates once the event is activated.
        /// </summary>
        gasSpot[,] gas_spots ;
        /// <summary>
        /// Seeded with ran_seed, and reseeded on every reset, so the spread rates and random
        /// clearing follow the same sequence each attempt.
        /// </summary>
        Random ran;
        private int ran_seed = 46728;
        /// <summary>
        /// Fill progress per second for starter spots. At 0.4, a spot goes from 0 to 1 in 2.5
        /// seconds of game time.
        /// </summary>
        private float start_rate = .4f;

        /// <summary>
        /// Colour key passed to chainActivate once enough gas has settled.
        /// </summary>
        private Color activate_dialog;

        /// <summary>
        /// Counts spots that reached FULL since activation, and is used to fire the dialog chain
        /// exactly once.
        /// </summary>
        private int total_gas_squares;
        /// <summary>
        /// Scratch point reused for neighbour lookups, so the per-frame loops do not allocate.
        /// </summary>
        private Point temp_pnt;

        public EventGasChamber(Dungeon dungeon, EventHandlerGame event_handler):base(dungeon){

            activate_dialog = new Color(0,5,0);
            activate_events = new Color(1,0,0);
            eventHandler = event_handler;
        }

        public override void onCreation(ContentManager content)
        {
            total_gas_squares = 0;

            //load the floor plan 
            gas_texture = content.Load<Texture2D>("event/gas chamber");
            // GetData fills this array row by row, so pixel (x, y) is at x + y * Width.
            Color[] tempData = new Color[gas_texture.Width * gas_texture.Height];

            gas_texture.GetData<Color>(tempData);
            
            
            

            //remember the starting positions

            List<Point> start_positions = new List<Point>();
            
            gas_spots =new gasSpot[gas_texture.Width, gas_texture.Height];

            // The seeded generator drives gameplay. sprite_ran, which has no seed, only picks
            // which of the sprite variants 0 to 3 each spot shows.
            ran = new Random(ran_seed);
            Random sprite_ran= new Random();

            temp_pnt = new Point(); 
            for(int i=0;i<gas_texture.Height;i++){

                
              for(int j=0;j<gas_texture.Width;j++){

                  //intial the spot and add it to the array
                  gas_spots[j,i] = new gasSpot();

                  gas_spots[j,i].position = new Point(j,i);

                  //prepare the drawing data
                  gas_spots[j,i].draw_data = new DrawData();

                  gas_spots[j,i].random_gas = sprite_ran.Next(0,4);

                  gas_spots[j,i].filling_rate = start_rate;


                  // Each spot holds its own sprite copy, and the fade code changes that copy's
                  // colour every frame.
                  gas_spots[j,i].draw_data.sprite = SpriteHolder.EffectGas(gas_spots[j,i].random_gas).copySprite();

                  //make it invisable at first
               
                  gas_spots[j,i].draw_data.sprite.color = Color.Transparent;
              
                  gas_spots[j,i].filling_value = 0;


                  //check to see if its a starter spot
                  if(tempData[j+i*gas_texture.Width] == Color.Black){
                      gas_spots[j,i].state = GAS_SPOT.FILLING;
                      start_positions.Add(new Point(j,i));

                  }else{
                      gas_spots[j,i].state = GAS_SPOT.NONE;
                  }


              }  
            }


            gas_start_positions = start_positions.ToArray();
            




        }
       
        public override bool onPositionActivate(GameTime game_time, Point position, Room room)
        {
            // Fires at most once per attempt: only while inactive and not completed. resetEvent
            // clears Active, so the trap can be triggered again after a death.
            if(Active || event_completed)
                return false;

            

            // Restarts the count toward the dialog trigger, including after a previous attempt
            // pushed it far negative.
            total_gas_squares = 0;

            room_ref = room;


            // Converts the room's world minimum into a floor cell offset by dividing by 60. Spots
            // are shifted from texture coordinates onto the floor. The shift is added, not
            // assigned, so positions must be back at texture coordinates before each activation,
            // which resetEvent ensures.
            int x_adjust = room_ref.x_min_world/60;
            int y_adjust = room_ref.y_min_world/60;
            for(int i=0;i<gas_texture.Height;i++){
              for(int j=0;j<gas_texture.Width;j++){
                  gas_spots[j,i].position.X+=x_adjust;
                  gas_spots[j,i].position.Y+=y_adjust;

                  
                  
                  
              }
            }
            
            
            
            room_ref.lockRoom();
            Active = true;
            return true;
        }

        /// <summary>
        /// Always returns false. The room's lock state picks the branch: locked spreads gas,
        /// unlocked dissipates it.
        /// </summary>
        public override bool update(GameTime game_time)
        {
            
            // Unlocked room: every cell's floor gas flag is dropped first, so nothing counts as
            // gas while it fades.
            if(!room_ref.Locked){
                for(int i=0;i<gas_texture.Height;i++){
                for(int j=0;j<gas_texture.Width;j++){
                    room_ref.floor_ref.floor_gas[gas_spots[j,i].position.X,gas_spots[j,i].position.Y] = false;
                    switch(gas_spots[j,i].state){
                        case GAS_SPOT.FULL:

                            //check to see if we should delete it
                            if(ran.NextDouble() > .999){
                                
                                gas_spots[j,i].state = GAS_SPOT.CLEARING;
                                gas_spots[j,i].filling_value = 1;
                            }
                            break;
                        case GAS_SPOT.FILLING:
                            // A spot still filling starts fading from its current partial value
                            // rather than from 1.
                            gas_spots[j,i].state = GAS_SPOT.CLEARING;
                            break;
                        case GAS_SPOT.CLEARING:

                            // Clearing runs at 0.5 per second, so a spot at 1 fades out in 2
                            // seconds.
                            gas_spots[j,i].filling_value-= game_time.ElapsedGameTime.TotalSeconds*.5;

                            // The grey level is set equal to alpha, so the sprite fades toward
                            // transparent as the value drops.
                            gas_spots[j,i].draw_data.sprite.color.A = (byte)MathHelper.Clamp((float)(gas_spots[j,i].filling_value*255.0),0,255);
                            gas_spots[j,i].draw_data.sprite.color.R = gas_spots[j,i].draw_data.sprite.color.A;
                            gas_spots[j,i].draw_data.sprite.color.G = gas_spots[j,i].draw_data.sprite.color.A;
                            gas_spots[j,i].draw_data.sprite.color.B = gas_spots[j,i].draw_data.sprite.color.A;


                            if(gas_spots[j,i].filling_value <= 0){
                                gas_spots[j,i].state = GAS_SPOT.NONE;
                                gas_spots[j,i].filling_value = 0;
                                

                                //make it reset for next time
                                gas_spots[j,i].filling_rate = start_rate;
                                gas_spots[j,i].draw_data.sprite.color = Color.Transparent;

                                // Removes the spot's sprite from the floor's draw grid once it is
                                // fully gone.
                                room_ref.floor_ref.floor_gas_draw_data[gas_spots[j,i].position.X, gas_spots[j,i].position.Y] = null;
                                

                                

                                //check to see if it needs to send off some sparks
                                for(int c = 0; c < BoardPiece.directions.Length; c++){
                                    temp_pnt.X = gas_spots[j,i].position.X+BoardPiece.directions[c].X;
                                    temp_pnt.Y = gas_spots[j,i].position.Y+BoardPiece.directions[c].Y;

                                    
                                    // Walls are checked in floor coordinates, while the neighbour
                                    // itself is looked up in texture coordinates. Both refer to
                                    // the same cell because the offset is uniform.
                                    if(!room_ref.floor_ref.walls[temp_pnt.X,temp_pnt.Y]&&room_ref.floor_ref.switch_pillars[temp_pnt.X,temp_pnt.Y]!=SWITCH_SPOT.GRAY){
                                        temp_pnt.X = j+BoardPiece.directions[c].X;
                                        temp_pnt.Y = i+BoardPiece.directions[c].Y;
                                        // Only FULL neighbours are set to clearing at value 1.
                                        // Spots already fading or empty are left alone, so the
                                        // chain stops at the edge of the settled gas.
                                        if(gas_spots[temp_pnt.X,temp_pnt.Y].state == GAS_SPOT.FULL){
                                            gas_spots[temp_pnt.X,temp_pnt.Y].filling_value = 1;
                                            gas_spots[temp_pnt.X,temp_pnt.Y].state = GAS_SPOT.CLEARING;

                                        }
                                    }
                                }


                            }



                            break;
                    }
                }
            }


            }else{
                for(int i=0;i<gas_texture.Height;i++){
                

                    for(int j=0;j<gas_texture.Width;j++){

                        // Locked room: FULL spots are left as they are, NONE spots clear their
                        // floor flag, and only FILLING spots fall through to the growth code
                        // below.
                        switch(gas_spots[j,i].state){
                            case GAS_SPOT.FULL:
                                continue;
                            case GAS_SPOT.NONE:
                                room_ref.floor_ref.floor_gas[gas_spots[j,i].position.X,gas_spots[j,i].position.Y] = false;
                                continue;
                            case GAS_SPOT.FILLING:
                                break;
                            default:
                                continue;
                        }

                        //if it gets to here than the state is filling
                        gas_spots[j,i].filling_value+=game_time.ElapsedGameTime.TotalSeconds * gas_spots[j,i].filling_rate;


                        gas_spots[j,i].draw_data.sprite.color.A = (byte)MathHelper.Clamp((float)(gas_spots[j,i].filling_value*255.0),0,255);
                        gas_spots[j,i].draw_data.sprite.color.R = gas_spots[j,i].draw_data.sprite.color.A;
                        gas_spots[j,i].draw_data.sprite.color.G = gas_spots[j,i].draw_data.sprite.color.A;
                        gas_spots[j,i].draw_data.sprite.color.B = gas_spots[j,i].draw_data.sprite.color.A;



                        //check to see if its time to go to the next spot
                        if(gas_spots[j,i].filling_value >= 1){

                            // The value is zeroed on reaching FULL. A FULL spot is only read again
                            // after a clearing step sets it back to 1.
                            gas_spots[j,i].filling_value = 0;

                            

                            gas_spots[j,i].draw_data.sprite.color = Color.White;

                           

                            gas_spots[j,i].state = GAS_SPOT.FULL;
                            total_gas_squares++;

                            // The eleventh FULL spot fires the dialog chain. Subtracting 10000
                            // keeps the counter below the threshold for the rest of the attempt.
                            if(total_gas_squares > 10){
                                total_gas_squares-=10000;
                                eventHandler.chainActivate(game_time, Point.Zero, activate_dialog, room_ref);

                            }

                            for(int c = 0; c < BoardPiece.directions.Length; c++){
                                temp_pnt.X = gas_spots[j,i].position.X+BoardPiece.directions[c].X;
                                temp_pnt.Y = gas_spots[j,i].position.Y+BoardPiece.directions[c].Y;

                                // Marks the cell as gassed and hands its draw data to the floor.
                                // From here the floor, not this event's draw, carries the settled
                                // spot.
                                room_ref.floor_ref.floor_gas[gas_spots[j,i].position.X,gas_spots[j,i].position.Y] = true;
                                room_ref.floor_ref.floor_gas_draw_data[gas_spots[j,i].position.X,gas_spots[j,i].position.Y] = gas_spots[j,i].draw_data;

                                // Gas spreads only into neighbours that are not walls and whose
                                // switch pillar is not GRAY.
                                if(!room_ref.floor_ref.walls[temp_pnt.X,temp_pnt.Y]&&room_ref.floor_ref.switch_pillars[temp_pnt.X,temp_pnt.Y]!=SWITCH_SPOT.GRAY){
                                    temp_pnt.X = j+BoardPiece.directions[c].X;
                                    temp_pnt.Y = i+BoardPiece.directions[c].Y;
                                    // Only empty neighbours are seeded, so a spot already filling,
                                    // full or clearing keeps its own rate.
                                    if(gas_spots[temp_pnt.X,temp_pnt.Y].state == GAS_SPOT.NONE){
                                        gas_spots[temp_pnt.X,temp_pnt.Y].filling_value = 0;
                                        gas_spots[temp_pnt.X,temp_pnt.Y].state = GAS_SPOT.FILLING;

                                        // The child's rate is the parent's rate plus a random
                                        // jitter of ±0.15, clamped to 0.15 to 0.7. For example,
                                        // parent 0.4 with NextDouble 0.9 gives 0.4 + 0.15 - 0.27 =
                                        // 0.28. Parent 0.65 with NextDouble 0 gives 0.8, which is
                                        // clamped to 0.7.
                                        gas_spots[temp_pnt.X,temp_pnt.Y].filling_rate = MathHelper.Clamp(gas_spots[j,i].filling_rate + (.15f - (float)ran.NextDouble()*.3f),.15f,.7f);

                                    }
                                }
                                
                            }

                        }



                    }
                }

            }


           return false;
        }

        public override void draw(GameTime game_time)
        {
         
            for(int i=0;i<gas_texture.Height;i++){
                

              for(int j=0;j<gas_texture.Width;j++){
                  // Only filling spots are queued here, with a camera-mapped position each frame.
                  // Full and clearing spots reach the screen through the floor's
                  // floor_gas_draw_data.
                  if(gas_spots[j,i].state == GAS_SPOT.FILLING){
                        //set the draw position
                        gas_spots[j,i].draw_data.draw_position = Camera.DrawPosition(Point.Zero,gas_spots[j,i].position,Point.Zero,0);
                        dungeon.layer_gas.Add(gas_spots[j,i].draw_data);
                  }
              }
            }


        }


        /// <summary>
        /// Deaths while the trap is idle are ignored.
        /// </summary>
        public override void onPlayerDeath(bool gameover){
            if(!Active)
                return;
            resetEvent();
        }


        public override void onRoomChange(Room leaving_room, Room entering_room){

            //kill all the gass on screen (in case you moved)
            if(Active&&!event_completed){
                // Ends the event for good. The floor's gas flags and draw data are cleared at the
                // spots' current floor positions.
                event_completed = true;
                Active = false;
                for(int i=0;i<gas_texture.Height;i++){
                

                    for(int j=0;j<gas_texture.Width;j++){
                        room_ref.floor_ref.floor_gas[gas_spots[j,i].position.X,gas_spots[j,i].position.Y] = false;
                        room_ref.floor_ref.floor_gas_draw_data[gas_spots[j,i].position.X, gas_spots[j,i].position.Y] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Unlocking sends later update calls into the dissipating branch, so the gas fades out
        /// rather than vanishing.
        /// </summary>
        public override void onDeactivate(GameTime game_time){

            event_completed = true;
            room_ref.unlockRoom();
            Active = false;
        }


        /// <summary>
        /// The floor entries are cleared before positions return to texture coordinates. After that
        /// the old floor cells can no longer be found.
        /// </summary>
        public void resetEvent(){

            total_gas_squares = 0;
            Active = false;

            // Reseeding makes the next attempt spread and clear exactly as the previous one did.
            ran = new Random(ran_seed);

            for(int i=0;i<gas_texture.Height;i++){
                

              for(int j=0;j<gas_texture.Width;j++){
                  room_ref.floor_ref.floor_gas[gas_spots[j,i].position.X,gas_spots[j,i].position.Y] = false;
                  room_ref.floor_ref.floor_gas_draw_data[gas_spots[j,i].position.X, gas_spots[j,i].position.Y] = null;

                  gas_spots[j,i].position.X = j;
                  gas_spots[j,i].position.Y = i;

                  gas_spots[j,i].filling_rate = start_rate;

                  
                  gas_spots[j,i].filling_value = 0;

                  gas_spots[j,i].state = GAS_SPOT.NONE;
              
                  gas_spots[j,i].draw_data.sprite.color = Color.Transparent;
              }
            }

            room_ref.unlockRoom();

            // Only the starter pixels return to FILLING. They grow again once a new activation
            // locks the room.
            for(int i=0; i<gas_start_positions.Length;i++){
                gas_spots[gas_start_positions[i].X,gas_start_positions[i].Y].state = GAS_SPOT.FILLING;
            }

        }
    }

    /// <summary>
    /// Per-cell gas state. filling_value runs from 0 to 1 while the spot fills or clears,
    /// filling_rate is its growth per second, and position is its floor cell once activated.
    /// </summary>
    class gasSpot{
        public GAS_SPOT state;
        public double filling_value;
        public float filling_rate;
        public Point position;
        
        public DrawData draw_data;

        public int random_gas;
    }
}
