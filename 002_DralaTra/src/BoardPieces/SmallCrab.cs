/*
 * Scatters four small crabs around one board tile and makes them scuttle away from the player. The
 * constructor places each crab at a seeded random offset from the tile. update wakes or stills
 * every crab about once a second with InKillZoneCircle, using a radius taken from the player's
 * torch. It then pushes moving crabs directly away from the player until a probe ahead of them
 * reaches a tile that dungeon.moveCritter refuses. onRoomEnter puts every crab back to sleep at
 * its start point, and draw shows a moving crab with its animated sprite and a still one with the
 * rock sprite.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DralaTra.BoardPieces {
  public class SmallCrab : BoardPiece {
    /// <summary>
    /// Shared by all crabs and created with a fixed seed, so the sequence of start offsets and
    /// animation frames repeats from one run of the game to the next.
    /// </summary>
    private static Random random;

    private float distance;

    /// <summary>
    /// Scratch vector reused every frame, holding the unit direction from the player to the crab
    /// being moved.
    /// </summary>
    private Vector2 temp_vect;
    private float player_circle;
    private DrawData[] crab_images = new DrawData[4];
    private DrawData[] crab_rock = new DrawData[4];
    private Vector2[] crab_positions = new Vector2[4];
    private Vector2[] crab_start_positions = new Vector2[4];
    private bool[] crab_moving = new bool[4];
    /// <summary>
    /// Set once a crab's probe is blocked, and cleared only by onRoomEnter; while it is set the
    /// crab is skipped entirely and stays where it stopped.
    /// </summary>
    private bool[] hit_wall = new bool[4];
    /// <summary>
    /// Two probe points, 10 units to either side of a crab, so that collision is tested across the
    /// crab's width rather than only at its centre.
    /// </summary>
    private Vector2[] width_test = new Vector2[2];
    /// <summary>
    /// Seconds since the last wake check. It is shared by all four crabs and reset only after the
    /// loop, so every crab is rechecked on the same frame.
    /// </summary>
    private double time_passed_recheck = 0;
    private Vector2 temp_vect2 = new Vector2();
    private Point temp_pnt = new Point();

    public SmallCrab(Dungeon dungeon, Point position, int id, int floor)
      : base(false, false, .25f, false, position, dungeon, id, floor, 0) {
      if (random == null) {
        random = new Random(142536);
      }

      this.speed = 2.5f;
      this.board_piece_type = type_small_crab;

      for (int i = 0; i < crab_start_positions.Length; ++i) {
        crab_images[i] = new DrawData();
        crab_images[i].sprite = SpriteHolder.mon_small_crab.copySprite();
        crab_images[i].sprite.startSprite(0);

        crab_rock[i] = new DrawData();
        crab_rock[i].sprite = SpriteHolder.mon_small_crab_rock;

        crab_start_positions[i] = new Vector2();
        // The offset along directions[i] is 20 to 54 units plus a jitter of -10 to 10. For
        // example, if directions[i].X is 1 and the draws are 30 and -5, X is 25, and with
        // position.X of 3 it becomes 25 + 180 = 205.
        crab_start_positions[i].X = directions[i].X * random.Next(20, 55) + random.Next(-10, 11);
        crab_start_positions[i].Y = directions[i].Y * random.Next(20, 55) + random.Next(-10, 11);
        // Tile coordinates are scaled by 60 into the world units used for crab positions.
        crab_start_positions[i].X += position.X * 60;
        crab_start_positions[i].Y += position.Y * 60;

        crab_moving[i] = false;
        crab_positions[i] = crab_start_positions[i];
      }
    }

    public override void update(GameTime game_time) {
      time_passed_recheck += game_time.ElapsedGameTime.TotalSeconds;
      // The wake radius grows with the torch sprite's scale, so a scale of 2 gives a circle of 150
      // units.
      player_circle = dungeon.player.torch.sprite.Scale * 75;

      for (int i = 0; i < crab_images.Length; ++i) {
        if (!hit_wall[i]) {
          if (time_passed_recheck > 1) {
            crab_moving[i] = InKillZoneCircle(ref crab_positions[i], player_circle, ref dungeon.player.position_current_vect);
          }

          if (crab_moving[i]) {
            Camera.current_room.tremor_value += .5f;

            // The direction is crab minus player, so a crab always moves away from the player. The
            // zero check avoids normalizing a zero vector when the two positions coincide.
            temp_vect = crab_positions[i] - dungeon.player.position_current_vect;
            if (temp_vect != Vector2.Zero)
              temp_vect.Normalize();

            width_test[0] = crab_positions[i];
            width_test[1] = crab_positions[i];
            // Rotating the direction a quarter turn gives the perpendicular: moving along +X puts
            // the probes at Y -10 and Y +10 from the crab.
            width_test[0].X += temp_vect.Y * -10;
            width_test[0].Y += temp_vect.X * 10;
            width_test[1].X += temp_vect.Y * 10;
            width_test[1].Y += temp_vect.X * -10;

            bool move_crab = true;
            for (int j = 0; j < width_test.Length; j++) {
              temp_vect2 = width_test[j];
              // Each probe is advanced by this frame's step (Speed × 60 × seconds) plus 20 units
              // of lookahead, then converted back to a tile by dividing by 60 and rounding. A
              // probe at X 130 moving +X at 2.5 over 1/60 s reaches 152.5, which rounds to tile 3.
              temp_vect2 += temp_vect * Speed * 60 * (float)game_time.ElapsedGameTime.TotalSeconds;
              temp_vect2.X += temp_vect.X * 20;
              temp_vect2.Y += temp_vect.Y * 20;

              position_next.X = (int)Math.Round(temp_vect2.X / 60);
              position_next.Y = (int)Math.Round(temp_vect2.Y / 60);

              //collision check
              if (!dungeon.moveCritter(position_next)) {
                move_crab = false;
                hit_wall[i] = true;
                break;
              }
            }

            // The crab moves only if both probes are clear; its own position advances by the step
            // alone, without the lookahead.
            if (move_crab) {
              temp_vect2 = crab_positions[i];
              temp_vect2 += temp_vect * Speed * 60 * (float)game_time.ElapsedGameTime.TotalSeconds;

              crab_positions[i] = temp_vect2;
            }

            crab_moving[i] = move_crab;

            // The sound plays only on recheck frames, so a crab that keeps running is heard
            // roughly once a second.
            if (time_passed_recheck > 1 && crab_moving[i])
              Game1.music_player.playSound("Critter");
          }
        }
      }

      if (time_passed_recheck > 1) {
        time_passed_recheck = 0;
      }
    }

    public override void onRoomEnter(Room room) {
      for (int i = 0; i < crab_images.Length; ++i) {
        this.crab_moving[i] = false;
        this.hit_wall[i] = false;
        this.crab_positions[i] = crab_start_positions[i];
        // Each crab restarts its sprite at a random frame, so the four crabs do not animate in
        // lockstep.
        this.crab_images[i].sprite.startSprite(random.Next(0, crab_images[i].sprite.TotalFrames));
      }
    }

    public override void draw(List<DrawData> layer, GameTime game_time) {
      for (int i = 0; i < crab_images.Length; ++i) {
        // Only moving crabs advance their animation; still crabs are drawn as rocks at the same
        // world position.
        if (crab_moving[i]) {
          crab_images[i].sprite.update(game_time);
          crab_images[i].draw_position = Camera.worldToScreenPosition(crab_positions[i]);
          layer.Add(crab_images[i]);
        } else {
          crab_rock[i].draw_position = Camera.worldToScreenPosition(crab_positions[i]);
          layer.Add(crab_rock[i]);
        }
      }
    }
  }
}
