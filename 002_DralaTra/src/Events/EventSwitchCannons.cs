/*
 * Shows two red mask rectangles at offsets from a room's grid bounds until the player holds the
 * right gas tablet piece, then hides them and clears the floor's switch_blue_down flag. The first
 * position activation captures the room and builds the masks; later activations while the event is
 * active check for the piece. A player death resets the pickup state, and leaving the captured
 * room ends the event for good.
 */
using System;
using Microsoft.Xna.Framework;
using DralaTra.BoardPieces;
using DralaTra.Pickups;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
namespace DralaTra.Events
{
    public class EventSwitchCannons : BaseEvent
    {
        protected Color event_done_color = new Color(0, 28, 00);

        Point left_position;
        Point right_position;
        DrawData left;
        DrawData right;
        Texture2D pixel;

        Room room_ref;
        Boolean turn_off_mask = false;

        bool collected_shard = false;


        public EventSwitchCannons(Dungeon dungeon)
            :base(dungeon)
        {
            activate_events = new Color(0,18,0);
        }
        public override void onCreation(ContentManager content)
        {
            left_position = new Point();
            right_position = new Point();
            left = new DrawData();
            right = new DrawData();
            pixel = Game1.pixel;
        }
        public override bool onPositionActivate(GameTime game_time, Point position, Room room)
        {
            if (event_completed)
            {
                return false;
            }
            // While active, this returns true once, on the first activation after the piece is
            // held; later calls return false until a death resets collected_shard.
            if (Active)
            {
                if (dungeon.player.hasTablet(DUNGEON_TYPE.GAS, TABLET_PIECE.RIGHT) && !collected_shard)
                {
                    turn_off_mask = true;
                    room_ref.floor_ref.switch_blue_down = false;
                    collected_shard = true;
                    return true;
                }
                return false;
            }
        
            room_ref = room;
            // The left mask starts two cells left of the room's minimum x and the right mask six
            // cells in from its maximum x, both seven rows below the minimum y.
            left_position.X = room.x_min_grid - 2;
            left_position.Y = room.y_min_grid + 7;

            right_position.X = room.x_max_grid - 6;
            right_position.Y = room.y_min_grid + 7;

            // Both masks are built from the shared pixel texture with a 480 by 780 rectangle,
            // tinted red.
            right.sprite = new Sprite(pixel, 1, 1, new Rectangle[] { new Rectangle(0, 0, 480, 780) }, new Vector2[] { Vector2.Zero }, false, 0, 1, 0, Color.Red, "");

            left.sprite =  new Sprite(pixel, 1, 1, new Rectangle[] { new Rectangle(0, 0, 480, 780)}, new Vector2[] { Vector2.Zero}, false, 0, 1, 0, Color.Red, "");
          
            // Setup returns false, so the activation that starts the event never counts as the
            // pickup.
            Active = true;
            turn_off_mask = false;
            collected_shard = false;
            return false;
        }
        public override bool update(GameTime game_time)
        {
            return false;
        }
        public override void onPlayerDeath(bool gameover)
        {
            if (event_completed)
            {
                return;
            }
            if (!Active)
            {
                return;
            }
            // After a death the masks are drawn again and the pickup can trigger once more.
            collected_shard = false;
            turn_off_mask = false;
            event_completed = false;
        }
        public override void onRoomChange(Room leaving_room, Room entering_room)
        {
            if (!Active || event_completed)
            {
                return;
            }
            // Only leaving the captured room ends the event; other room changes leave it running.
            if (leaving_room == room_ref)
            {
                Active = false;
                event_completed = true;
            }
        }
        public override void draw(GameTime game_time)
        {
            // The masks are added to the torch layer on every draw until the piece has been picked
            // up.
            if (!turn_off_mask)
            {
                left.draw_position = Camera.DrawPosition(Point.Zero, left_position, Point.Zero, 0);
                right.draw_position = Camera.DrawPosition(Point.Zero, right_position, Point.Zero, 0);
                dungeon.layer_torch.Add(left);
                dungeon.layer_torch.Add(right);
            }
        }
    }
}
