/*
 * A wall torch on the dungeon board cycles between steady lit, steady dark and flickering on
 * random timers, and tints a separate flame sprite from its energy. Each update first raises or
 * drains the energy that comes from the player, then runs the state step, which changes
 * energy_main and writes the summed energy into the flame's blue and green channels. The flicker
 * steps read room_ref, which only onRoomEnter sets. draw culls the floor sprite by camera but
 * queues the flame on the dungeon's torch layer every frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DralaTra.BoardPieces
{
    class Torch : BoardPiece
    {
        LIGHT_STATE current_state;
        /// <summary>
        /// The torch's own light, kept between 0 and 1.
        /// </summary>
        float energy_main;
        /// <summary>
        /// Light added while the player is near with the needed tablet piece, kept between 0 and 1.
        /// </summary>
        float energy_player;
        /// <summary>
        /// Seconds left before the current state ends.
        /// </summary>
        double timer;
        Room room_ref;
        /// <summary>
        /// Pixels the flame is drawn above the piece's draw position.
        /// </summary>
        byte move_up = 20;

        /// <summary>
        /// Shared by every torch and created by the first constructor that finds it null.
        /// </summary>
        static Random random;

        public Torch(Dungeon dungeon, Point position, int id, int level)
            : base(true, false, 1f, true, position, dungeon, id, level, 0)
        {
            this.draw_normal = new DrawData();
            this.draw_normal.sprite = SpriteHolder.floor_wall_torch;
            this.draw_data = draw_normal;

            this.torch = new DrawData();
            this.torch.sprite = SpriteHolder.wall_torch.copySprite();

            this.board_piece_type = type_torch;

            // Tiles are 60 pixels, so tile (3,2) gives (180,120).
            this.world_position = new Vector2((float)(position.X * 60), (float)(position.Y * 60));

            if (Torch.random == null)
            {
                Torch.random = new Random();
            }

            this.current_state = LIGHT_STATE.OFF;
            // NextDouble is in [0,1), so the first dark period lasts between 2 and 6 seconds.
            this.timer = (Torch.random.NextDouble() + 0.5) * 4.0;
        }

        enum LIGHT_STATE
        {
            ON,
            FLICKER,
            OFF
        }

        /// <summary>
        /// Sets energy and state together but leaves the timer running.
        /// </summary>
        public void lightState(bool on)
        {
            if (on)
            {
                this.energy_main = 1f;
                this.current_state = LIGHT_STATE.ON;
            }
            else
            {
                this.energy_main = 0f;
                this.current_state = LIGHT_STATE.OFF;
            }
        }

        /// <summary>
        /// Is the torch lit? Its own light and the player's together burn above half, as a lit room's do.
        /// </summary>
        public bool isLit
        {
            get { return this.energy_main + this.energy_player > 0.5f; }
        }

        public override void onDeath(int death_type)
        {
        }
        public override void update(GameTime game_time)
        {
            // Player energy is updated first so this frame's tint already includes it.
            this.calcPlayerEnergy(game_time);
            switch (this.current_state)
            {
                case LIGHT_STATE.ON:
                    this.timer -= game_time.ElapsedGameTime.TotalSeconds;
                    // Rises 2 per second, so an empty torch reaches full in half a second.
                    this.energy_main += (float)game_time.ElapsedGameTime.TotalSeconds * 2f;
                    if (this.energy_main > 1f)
                    {
                        this.energy_main = 1f;
                    }
                    // Red is left alone; a summed energy of 1 gives blue 255 and green 50, and at
                    // 2 blue clamps at 255 while green reaches 100.
                    this.torch.sprite.color.B = (byte)MathHelper.Clamp((this.energy_player + this.energy_main) * 255f, 0f, 255f);
                    this.torch.sprite.color.G = (byte)MathHelper.Clamp((this.energy_player + this.energy_main) * 50f, 0f, 255f);

                    if (this.timer < 0.0)
                    {
                        this.current_state = LIGHT_STATE.FLICKER;
                        // Next(1, 4) returns 1 to 3, so a flicker lasts from 0.1 to just under 3.3
                        // seconds.
                        this.timer = (Torch.random.NextDouble() + 0.1) * (double)Torch.random.Next(1, 4);
                        return;
                    }
                    break;
                case LIGHT_STATE.OFF:
                    this.timer -= game_time.ElapsedGameTime.TotalSeconds;
                    // Decays in proportion to itself, so it fades without reaching exactly zero;
                    // the clamp only matters for frames longer than a second.
                    this.energy_main -= (float)game_time.ElapsedGameTime.TotalSeconds * this.energy_main;
                    if (this.energy_main < 0f)
                    {
                        this.energy_main = 0f;
                    }
                    this.torch.sprite.color.B = (byte)MathHelper.Clamp((this.energy_player + this.energy_main) * 255f, 0f, 255f);
                    this.torch.sprite.color.G = (byte)MathHelper.Clamp((this.energy_player + this.energy_main) * 50f, 0f, 255f);
                    if (this.timer < 0.0)
                    {
                        this.current_state = LIGHT_STATE.FLICKER;
                        this.timer = (Torch.random.NextDouble() + 0.1) * (double)Torch.random.Next(1, 4);
                        return;
                    }
                    break;
                case LIGHT_STATE.FLICKER:
                    this.timer -= game_time.ElapsedGameTime.TotalSeconds;
                    this.calcEnergy(game_time);
                    this.torch.sprite.color.B = (byte)MathHelper.Clamp((this.energy_player + this.energy_main) * 255f, 0f, 255f);
                    this.torch.sprite.color.G = (byte)MathHelper.Clamp((this.energy_player + this.energy_main) * 50f, 0f, 255f);
                    if (this.timer < 0.0)
                    {
                        // Strictly above half here, while onRoomEnter lights the torch at exactly
                        // half.
                        if (this.room_ref.energyLevel > 0.5f)
                        {
                            this.current_state = LIGHT_STATE.ON;
                        }
                        else
                        {
                            this.current_state = LIGHT_STATE.OFF;
                        }
                        // The room factor runs from 1 down to 0.5, so a dark room (level 0) waits
                        // up to 40 seconds and a room at 0.5 or more up to 20 seconds before the
                        // next flicker.
                        this.timer = (Torch.random.NextDouble() + Torch.random.NextDouble()) * 20.0 * (double)(1f - MathHelper.Clamp(this.room_ref.energyLevel, 0f, 0.5f));
                        return;
                    }
                    break;
                default:
                    return;
            }
        }
        private void calcPlayerEnergy(GameTime game_time)
        {
            // Drains a full charge in 4 seconds; inside the 150-unit circle the net gain is 3.75
            // per second, filling from empty in about 0.27 seconds.
            this.energy_player -= (float)game_time.ElapsedGameTime.TotalSeconds * 0.25f;
            if (this.dungeon.player.hasTablet(DUNGEON_TYPE.GAS, DralaTra.Pickups.TABLET_PIECE.TOP) && this.InKillZoneCircle(ref this.world_position, 150f, ref this.dungeon.player.position_current_vect))
            {
                this.energy_player += (float)game_time.ElapsedGameTime.TotalSeconds * 4f;
            }
            if (this.energy_player > 1f)
            {
                this.energy_player = 1f;
                return;
            }
            if (this.energy_player < 0f)
            {
                this.energy_player = 0f;
            }
        }
        private void calcEnergy(GameTime game_time)
        {
            this.energy_main -= (float)game_time.ElapsedGameTime.TotalSeconds * 6f * this.energy_main;
            // The chance of snapping to the room's level equals that level, so in a 0.3 room about
            // 30% of frames jump to 0.3 and the rest decay at six times the current energy per
            // second.
            if (Torch.random.NextDouble() <= (double)this.room_ref.energyLevel)
            {
                this.energy_main = this.room_ref.energyLevel;
            }
            if (this.energy_main > 1f)
            {
                this.energy_main = 1f;
                return;
            }
            if (this.energy_main < 0f)
            {
                this.energy_main = 0f;
            }
        }
        public override void onRoomEnter(Room room)
        {
            this.room_ref = room;
            // Sets the steady state from the room's level without touching the timer, so a pending
            // flicker still fires on schedule.
            if (this.room_ref.energyLevel >= 0.5f)
            {
                this.energy_main = 1f;
                this.current_state = LIGHT_STATE.ON;
            }
            else
            {
                this.energy_main = 0f;
                this.current_state = LIGHT_STATE.OFF;
            }
            base.onRoomEnter(room);
        }
        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            this.draw_data.sprite.update(game_time);
            // The interpolated camera position is computed once and shared with the flame.
            this.draw_data.draw_position = Camera.DrawPosition(this.position_prev, this.position_current, this.position_next, this.position_lerp);
            
            this.torch.draw_position = this.draw_data.draw_position;
            Point order_point = default(Point);
            order_point.X = (int)this.draw_data.draw_position.X;
            order_point.Y = (int)this.draw_data.draw_position.Y;
            // Culling tests only the top-left draw point.
            if (Camera.camera_box.Contains(order_point))
            {
                layer.Add(this.draw_data);
            }
            // The flame is shifted after its position is copied from the floor sprite, so the
            // floor sprite stays unmoved.
            this.torch.draw_position.Y -= (float)this.move_up;
            this.dungeon.layer_torch.Add(this.torch);
        }
    }
}
