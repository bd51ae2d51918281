/*
 * Runs a player-placed ice blast that grows a freeze ring and a frost decal, freezes nearby
 * freezable pieces while the ring grows, and then fades out. Construction shakes the room and
 * plays the freeze sound. update grows the ring's scale toward about 1.28 and calls explode on
 * every frame the scale lies between 0.25 and 1.0. It returns false once the frost has faded
 * fully. drawBase queues the frost and the ring at the blast's screen position.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DralaTra.BoardPieces;
using Microsoft.Xna.Framework.Audio;

namespace DralaTra.Player_Objects
{
    public class IceBlast : PlayerItem
    {
        private const string freez_cue_name = "Freeze";

        private DrawData explosion;
        bool exploded = false;

        private DrawData frost;

        public IceBlast(Dungeon dunegon, Point position, Vector2 world_position, int floor)
            : base(dunegon, floor, position, world_position, type_ice_ring)
        {
          
            explosion = new DrawData();
            frost = new DrawData();

            frost.sprite = SpriteHolder.freeze_ring_bot.copySprite();

            explosion.sprite = SpriteHolder.freeze_ring.copySprite();
            explosion.sprite.Scale = 0;
            frost.sprite.Scale = 0;

            Camera.current_room.tremor_value += 20;

            Game1.music_player.playSound(freez_cue_name, ref world_position, 480, dunegon.player.position_current_vect);
        }

        public override bool update(GameTime game_time)
        {

            // The growth rate falls as the ring grows: 6 per second at scale 0 and 1.3 per second
            // at scale 1.0. It levels off near 6 / 4.7, about 1.277, just past the 1.26 fade
            // threshold.
            explosion.sprite.Scale += (float)game_time.ElapsedGameTime.TotalSeconds * (6 - (explosion.sprite.Scale *4.7f));

            // This window spans many frames, and explode runs on each of them, calling onFrozen
            // for every piece in range.
            if (explosion.sprite.Scale > 0.25f && explosion.sprite.Scale < 1.0f )
            {
                exploded = true;
                // Clears the player's current_stick reference when it points at this blast.
                if (dungeon.player.current_stick == this)
                    dungeon.player.current_stick = null;

                explode();
            }

            if (explosion.sprite.Scale >= 1.26f)
            {
                // Subtracts 25 * dt, clamps and truncates to a byte; at 60 fps that is about 0.42
                // per frame, which truncation turns into a drop of 1 per frame.
                explosion.sprite.color.A = (byte)MathHelper.Clamp(explosion.sprite.color.A - (float)game_time.ElapsedGameTime.TotalSeconds * 25, 0, 255);
                explosion.sprite.color.B = explosion.sprite.color.A;
                explosion.sprite.color.R = explosion.sprite.color.A;
                explosion.sprite.color.G = explosion.sprite.color.A;

                frost.sprite.color.A = (byte)MathHelper.Clamp(frost.sprite.color.A - (float)game_time.ElapsedGameTime.TotalSeconds * 25, 0, 255);
                
                frost.sprite.color.R = frost.sprite.color.A;
                frost.sprite.color.G = frost.sprite.color.A;
                frost.sprite.color.B = (byte)MathHelper.Clamp(frost.sprite.color.B - (float)game_time.ElapsedGameTime.TotalSeconds * 25, 0, 255);


                // The blast finishes when the frost's alpha reaches 0.
                if (frost.sprite.color.A == 0)
                    return false;
            }
            else
            {
                if (exploded)
                {
                    // The ring fades with its scale: alpha is 255 at scale 0.25, about 103 at 1.0
                    // and about 50 just below 1.26.
                    explosion.sprite.color.A = (byte)((float)255 * ((1.26f - (explosion.sprite.Scale - 0.25f)) / 1.26f));
                    explosion.sprite.color.B = explosion.sprite.color.A;
                    explosion.sprite.color.R = explosion.sprite.color.A;
                    explosion.sprite.color.G = explosion.sprite.color.A;
                }

                // The frost reaches full size within 0.1 s, growing at 10 per second.
                frost.sprite.Scale = MathHelper.Clamp(frost.sprite.Scale + (float)game_time.ElapsedGameTime.TotalSeconds * 10, 0.0f, 1.0f);
            }
            
           

            return true;
        }



        private void explode()
        {
            Floor current_floor = dungeon.floors[this.floor];
            // Collects the freezable pieces in the floor's current room first, then tests each one
            // against the blast's circle.
            List<BoardPiece> tempy = new List<BoardPiece>(4);
            for (int i = 0; i < current_floor.current_room.pieces_in_room.Count; i++)
                if (current_floor.current_room.pieces_in_room[i].Freezable)
                    tempy.Add(current_floor.current_room.pieces_in_room[i]);

            for (int i = 0; i < tempy.Count; i++)
            {
                BoardPiece bp = tempy[i];
                if (this.InKillZoneCircle(ref bp.world_position, bp.bp_radius,  this.world_position))
                {
                    bp.onFrozen(0);

                }
            }
           
        }

        /// <summary>
        /// Returns true when the piece lies within its radius plus 90 of the blast, compared as
        /// squares: a radius-60 piece 120 away gives 14400 &lt;= 22500.
        /// </summary>
        protected bool InKillZoneCircle(ref Vector2 unit_position, float bp_radius, Vector2 dynamite_position)
        {
            float dis_squared;
            float max_dis;

            Vector2 distance = unit_position - dynamite_position;

            dis_squared = distance.X * distance.X + distance.Y * distance.Y;
            max_dis = bp_radius + 90;
            max_dis *= max_dis;

            return (dis_squared <= max_dis);
        }
        
        #region "Draw"
        public override void drawBase(List<DrawData> layer)
        {
            frost.draw_position = Camera.worldToScreenPosition(world_position);
            explosion.draw_position = frost.draw_position;

            layer.Add(frost);
            layer.Add(explosion);
            

        }
        #endregion
    }
}
