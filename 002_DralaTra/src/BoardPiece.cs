/*
 * Base class for pieces that sit on a dungeon floor's tile grid. It tracks a tile position that
 * moves from position_prev to position_next as position_lerp runs from 0 to 1, and a state of
 * ALIVE, FROZEN, DYING or DEAD. It shares two grids on the piece's Floor with other code:
 * id_board_piece records which piece id holds each tile, and walls records blocked tiles. Freezing
 * marks the piece's tile as a wall; thawing, room entry, reactivation or death set that entry
 * back. Death plays a sound, clears the piece's id from the grid and pays out gold_value.
 * Subclasses override the empty draw, dying and sound hooks and updateAfterMove.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using DralaTra.Pickups;
using System.Collections.Generic;

namespace DralaTra
{
    public class BoardPiece
    {
        /// <summary>
        /// Read by onFrozen and updateFrozen through the frozen sprites, which the constructor only
        /// builds when this is true.
        /// </summary>
        protected bool freezable;
        private const string freeze_cuename = "FreezeEnemy";
        public const string freeze_shatter = "ShatterEnemy";
        private const string death_monster = "Debris";
        private bool destroyable;
        /// <summary>
        /// Full freeze length in seconds; frozen_duration_current counts down from it in
        /// updateFrozen.
        /// </summary>
        protected double frozen_duration;
        protected double frozen_duration_current;
        protected float frozen_scale;
        protected static GameTime frozen_time;
        protected int gold_value;
        /// <summary>
        /// Gold popup; built only when the piece carries gold, and addValue only shows it in that
        /// case.
        /// </summary>
        private Notification note;
        public bool block_vision;
        private bool impassable;
        /// <summary>
        /// isAlive counts FROZEN as alive; isNormal counts only ALIVE.
        /// </summary>
        protected BP_STATE bp_state;
        protected bool is_moving;
        public Point position_current;
        /// <summary>
        /// Point.Zero here means "not moving". update, setBounds, setKillBox and convertGametoWorld
        /// all use that test, so a move into tile (0,0) is treated as standing still.
        /// </summary>
        public Point position_next;
        public Point position_prev;
        /// <summary>
        /// Progress of the current step from position_prev to position_next; 0 is the start and 1
        /// is arrival.
        /// </summary>
        public float position_lerp;
        /// <summary>
        /// Tile that onRoomEnter puts a living piece back on.
        /// </summary>
        protected Point home_position;
        public Vector2 world_position;
        protected float speed;
        public DIRECTION moving_direction;
        protected DrawData draw_normal;
        protected DrawData draw_death;
        public DrawData draw_frozen_bot;
        public DrawData draw_frozen_top;
        public DrawData draw_frozen_death;
        public DrawData draw_data;
        public DrawData torch;
        public float torch_scale;
        /// <summary>
        /// 75x75 pixel hit box. setBounds centers it on the piece, while setKillBox offsets it by
        /// kill_zone_origin.
        /// </summary>
        public Rectangle kill_zone_box;
        public Point kill_zone_origin;
        public float bp_radius;
        protected int floor;
        public int id;
        public Dungeon dungeon;
        public const int type_spinner_purple = 0;
        public const int type_spot = 1;
        public const int type_cannon = 2;
        public const int type_freddy = 3;
        public const int type_debrie = 4;
        public const int type_dynotmite = 5;
        public const int type_spinner_green = 6;
        public const int type_spinner_gold = 7;
        public const int type_large_crab = 20;
        public const int type_small_crab = 30;
        public const int type_scorpion = 22;
        public const int type_gas_tower = 21;
        public const int type_wall = 8;
        public const int type_elemental = 9;
        public const int type_moth = 10;
        public const int type_light = 11;
        public const int type_freddy_jr = 12;
        public const int type_flame_thrower = 13;
        public const int type_bomb_layer = 14;
        public const int type_cannon_boss = 15;
        public const int type_spot_boss = 16;
        public const int type_mimic_boss = 17;
        public const int type_torch = 18;
        public const int type_hole = 19;
        public const int type_stairs = 25;
        public const int type_door_silv = 23;
        public const int type_door_mast = 24;
        public const int type_shop = 26;
        public const int type_boss_blue_flame = 27;
        public const int type_crab_hole = 28;
        public const int type_giant_crab = 29;
        public const int type_mana_tower = 31;
        public int board_piece_type;
        public int board_piece_value;
        /// <summary>
        /// Tile that was made a wall by onFrozen, kept so onRoomEnter and reActivateBP clear the
        /// same tile even if position_current has changed since.
        /// </summary>
        private Point frozen_spot;
        public bool Destroyable
        {
            get
            {
                return this.destroyable;
            }
        }
        public bool Freezable
        {
            get
            {
                return this.freezable;
            }
        }
        public bool Impassable
        {
            get
            {
                return this.impassable;
            }
        }
        public BP_STATE curState
        {
            get
            {
                return this.bp_state;
            }
        }
        public bool isAlive
        {
            get
            {
                return this.bp_state == BP_STATE.ALIVE || this.bp_state == BP_STATE.FROZEN;
            }
        }
        public bool isNormal
        {
            get
            {
                return this.bp_state == BP_STATE.ALIVE;
            }
        }
        public bool isDying
        {
            get
            {
                return this.bp_state == BP_STATE.DYING;
            }
        }
        public bool isDead
        {
            get
            {
                return this.bp_state == BP_STATE.DEAD;
            }
        }
        public bool isFrozen
        {
            get
            {
                return this.bp_state == BP_STATE.FROZEN;
            }
        }
        public bool Moving
        {
            get
            {
                return this.is_moving;
            }
        }
        public float Speed
        {
            get
            {
                return this.speed;
            }
        }
        public bool dont_draw;
        public AudioEmitter emitter;
        protected Vector2 kill_zone_center;
        private Cue cue_shatter;
        /// <summary>
        /// Scratch point reused by InKillZoneSquare to hold the truncated player position.
        /// </summary>
        private Point temp_pnt;
        /// <summary>
        /// Builds the popup only for positive gold. It creates the shared static GameTime on first
        /// use. The frozen overlay data is built only when freezable is true, because the freeze
        /// methods dereference draw_frozen_bot and draw_frozen_top. draw_frozen_top.sprite stays
        /// unset until onFrozen assigns it.
        /// </summary>
        public BoardPiece(bool destroyable, bool freezable, float frozen_scale, bool impassable, Point position, Dungeon dungeon, int id, int floor, int gold_amount)
        {
            if (gold_amount > 0)
            {
                this.note = new Notification();
                this.note.color = Color.Gold;
                this.note.text = "+" + gold_amount;
            }
            this.gold_value = gold_amount;
            this.impassable = impassable;
            this.dungeon = dungeon;
            this.destroyable = destroyable;
            this.position_current = position;
            this.home_position = position;
            this.id = id;
            this.floor = floor;
            this.bp_state = BP_STATE.ALIVE;
            this.kill_zone_box = new Rectangle(0, 0, 75, 75);
            // With this origin, setKillBox puts the box's top-left 30 pixels up and left of the
            // tile's pixel position, so the box reaches 45 pixels past it on the other side.
            this.kill_zone_origin = new Point(-30, -30);
            this.kill_zone_center = default(Vector2);
            this.temp_pnt = Point.Zero;
            this.bp_radius = 30f;
            this.emitter = new AudioEmitter();
            this.emitter.Forward = Vector3.Up;
            this.frozen_duration = 10;
            this.freezable = freezable;
            if (BoardPiece.frozen_time == null)
            {
                BoardPiece.frozen_time = new GameTime();
            }
            if (freezable)
            {
                this.frozen_scale = frozen_scale;
                this.draw_frozen_bot = new DrawData();
                this.draw_frozen_top = new DrawData();
                this.draw_frozen_death = new DrawData();
                this.draw_frozen_death.sprite = SpriteHolder.frozen_death.copySprite();
                this.draw_frozen_bot.sprite = SpriteHolder.frozen_bp_bottom.copySprite();
                this.draw_frozen_bot.sprite.Scale = frozen_scale;
            }
        }
        /// <summary>
        /// Horizontal movement wins: (1,1) gives RIGHT and (-1,5) gives LEFT. A zero vector leaves
        /// moving_direction unchanged.
        /// </summary>
        public void setMovingDirection(Point movement)
        {
            if (movement.X != 0)
            {
                if (movement.X > 0)
                {
                    this.moving_direction = DIRECTION.RIGHT;
                    return;
                }
                this.moving_direction = DIRECTION.LEFT;
                return;
            }
            else
            {
                if (movement.Y != 0)
                {
                    if (movement.Y > 0)
                    {
                        this.moving_direction = DIRECTION.DOWN;
                        return;
                    }
                    this.moving_direction = DIRECTION.UP;
                    return;
                }
            }
        }
        /// <summary>
        /// Same priority as setMovingDirection, but a zero vector returns UP instead of leaving the
        /// result undecided.
        /// </summary>
        public DIRECTION getMovingDirection(Point movement)
        {
            if (movement.X != 0)
            {
                if (movement.X > 0)
                {
                    return DIRECTION.RIGHT;
                }
                return DIRECTION.LEFT;
            }
            else
            {
                if (movement.Y != 0)
                {
                    if (movement.Y > 0)
                    {
                        return DIRECTION.DOWN;
                    }
                    return DIRECTION.UP;
                }
                return DIRECTION.UP;
            }
        }
        /// <summary>
        /// Tiles are 60 pixels. While moving, the position is interpolated, so prev (2,3), next
        /// (3,3) and lerp 0.5 give (150, 180). Otherwise it is the current tile times 60.
        /// </summary>
        protected Vector2 convertGametoWorld(Point prev_position, Point cur_position, Point next_position, float lerp_value)
        {
            Vector2 result = Vector2.Zero;
            if (next_position != Point.Zero)
            {
                result.X = MathHelper.Lerp((float)prev_position.X, (float)next_position.X, lerp_value) * 60f;
                result.Y = MathHelper.Lerp((float)prev_position.Y, (float)next_position.Y, lerp_value) * 60f;
            }
            else
            {
                result.X = (float)(cur_position.X * 60);
                result.Y = (float)(cur_position.Y * 60);
            }
            return result;
        }
        /// <summary>
        /// Unit steps in screen coordinates (Y grows downward), clockwise: up, right, down, left.
        /// </summary>
        public static Point[] directions = new Point[]
		{
			new Point(0, -1),
			new Point(1, 0),
			new Point(0, 1),
			new Point(-1, 0)
		};
        public virtual void setupAmbientCues()
        {
        }
        public virtual void dispose()
        {
            this.dungeon = null;
        }
        /// <summary>
        /// Shows the gold popup at world_position and credits the player. Pieces without gold do
        /// nothing here.
        /// </summary>
        protected void addValue()
        {
            if (this.gold_value > 0)
            {
                HUD.addNotification(this.note, this.world_position);
                this.dungeon.player.addGold(this.gold_value);
            }
        }
        public virtual void stopSound(bool gameover)
        {
        }
        /// <summary>
        /// Centers kill_zone_box on the interpolated pixel position. A center X of 120 with width
        /// 75 gives a box X of 120 - 37 = 83, because of integer division.
        /// </summary>
        protected void setBounds()
        {
            if (this.position_next != Point.Zero)
            {
                this.kill_zone_center.X = MathHelper.Lerp((float)this.position_prev.X, (float)this.position_next.X, this.position_lerp) * 60f;
                this.kill_zone_center.Y = MathHelper.Lerp((float)this.position_prev.Y, (float)this.position_next.Y, this.position_lerp) * 60f;
            }
            else
            {
                this.kill_zone_center.X = (float)(this.position_current.X * 60);
                this.kill_zone_center.Y = (float)(this.position_current.Y * 60);
            }
            this.kill_zone_box.X = (int)this.kill_zone_center.X - this.kill_zone_box.Width / 2;
            this.kill_zone_box.Y = (int)this.kill_zone_center.Y - this.kill_zone_box.Height / 2;
        }

        /// <summary>
        /// Gives back the grid cells this piece holds: it restores the frozen wall tile, then
        /// clears the id at the tile being moved into, or the current tile if standing. Dying and
        /// dead pieces stop there and stay off the grid. Any other piece is thawed to ALIVE, put
        /// back on its home tile with its id, given a box at home and has its movement cleared.
        /// </summary>
        public virtual void onRoomEnter(Room room)
        {
            Floor floor = this.dungeon.floors[this.floor];
            if (this.isFrozen)
            {
                floor.walls[this.frozen_spot.X, this.frozen_spot.Y] = this.impassable;
            }
            if (this.is_moving)
            {
                floor.id_board_piece[this.position_next.X, this.position_next.Y] = -1;
            }
            else
            {
                floor.id_board_piece[this.position_current.X, this.position_current.Y] = -1;
            }
            if (this.bp_state == BP_STATE.DEAD || this.bp_state == BP_STATE.DYING)
            {
                return;
            }
            this.bp_state = BP_STATE.ALIVE;
            floor.id_board_piece[this.home_position.X, this.home_position.Y] = this.id;
            this.position_current = this.home_position;
            this.kill_zone_box.X = this.home_position.X * 60 - this.kill_zone_box.Width / 2;
            this.kill_zone_box.Y = this.home_position.Y * 60 - this.kill_zone_box.Height / 2;
            this.position_lerp = 0f;
            this.position_next = Point.Zero;
            this.position_prev = Point.Zero;
        }
        /// <summary>
        /// Thaws and shows the piece without touching its position or the id grid. The wall tile is
        /// only given back if the piece was frozen.
        /// </summary>
        public virtual void reActivateBP(bool gameover)
        {
            Floor floor = this.dungeon.floors[this.floor];
            if (this.isFrozen)
            {
                floor.walls[this.frozen_spot.X, this.frozen_spot.Y] = this.impassable;
            }
            this.bp_state = BP_STATE.ALIVE;
            this.dont_draw = false;
        }
        protected virtual void updateAfterMove(GameTime game_time)
        {
        }
        /// <summary>
        /// A frozen piece shatters: its wall cell at position_current is cleared and the shatter
        /// cue plays. Any other piece plays the debris cue. Both cues are placed in 3D using the
        /// player's listener and this emitter.
        /// </summary>
        public virtual void onDeath(int death_type)
        {
            if (this.bp_state == BP_STATE.FROZEN)
            {
                this.dungeon.floors[this.floor].walls[this.position_current.X, this.position_current.Y] = false;
                this.cue_shatter = Game1.music_player.getSound(freeze_shatter);
                this.cue_shatter.Apply3D(this.dungeon.player.listener, this.emitter);
                this.cue_shatter.Play();
            }
            else
            {
                this.cue_shatter = Game1.music_player.getSound(death_monster);
                this.cue_shatter.Apply3D(this.dungeon.player.listener, this.emitter);
                this.cue_shatter.Play();
            }
            // Hidden and set to DYING before the grid cleanup, so the piece stops drawing at once.
            this.bp_state = BP_STATE.DYING;
            Floor floor = this.dungeon.floors[this.floor];
            this.dont_draw = true;
            // A moving piece may hold its id on either tile, so the current tile is checked first,
            // then the next.
            if (floor.id_board_piece[this.position_current.X, this.position_current.Y] == this.id)
            {
                floor.id_board_piece[this.position_current.X, this.position_current.Y] = -1;
            }
            else
            {
                if (floor.id_board_piece[this.position_next.X, this.position_next.Y] == this.id)
                {
                    floor.id_board_piece[this.position_next.X, this.position_next.Y] = -1;
                }
                else
                {
                    if (floor.id_board_piece[this.position_prev.X, this.position_prev.Y] == this.id)
                    {
                        floor.id_board_piece[this.position_next.X, this.position_next.Y] = -1;
                    }
                }
            }
            // Gold is paid on every call that reaches this line; the state change above doesn't
            // stop a second call from paying again.
            this.addValue();
            this.stopSound(false);
        }
        /// <summary>
        /// Restarts the normal animation from frame 0; onFrozen stopped it.
        /// </summary>
        public virtual void onUnFreeze()
        {
            if (this.draw_data != null && this.draw_data.sprite != null)
            {
                this.draw_data.sprite.startSprite(0);
            }
        }
        /// <summary>
        /// From ALIVE, this freezes the piece: it starts the full timer, blocks its tile in the
        /// walls grid, remembers that tile and shows the ice overlay matched to type and facing. If
        /// the piece is already frozen, only the timer and overlay are refreshed; the wall is
        /// already set. Dying and dead pieces are ignored. The option argument is not read.
        /// </summary>
        public virtual void onFrozen(int option)
        {
            if (isNormal)
            {
                Game1.music_player.playSound("FreezeEnemy");
                this.bp_state = BP_STATE.FROZEN;
                this.frozen_duration_current = this.frozen_duration;
                this.dungeon.floors[this.floor].walls[this.position_current.X, this.position_current.Y] = true;
                this.frozen_spot = this.position_current;
                this.draw_frozen_top.sprite = SpriteHolder.frozenBpTop(this.board_piece_type, this.moving_direction);
                this.draw_frozen_top.sprite.color = Color.White;
                this.draw_frozen_bot.sprite.Scale = 1f;
                if (this.draw_data != null && this.draw_data.sprite != null)
                {
                    this.draw_data.sprite.stopSprite();
                }
            }
            else
            {
                if (this.isFrozen)
                {
                    this.bp_state = BP_STATE.FROZEN;
                    this.frozen_duration_current = this.frozen_duration;
                    this.draw_frozen_top.sprite = SpriteHolder.frozenBpTop(this.board_piece_type, this.moving_direction);
                    this.draw_frozen_top.sprite.color = Color.White;
                    this.draw_frozen_bot.sprite.Scale = 1f;
                }
            }
        }
        /// <summary>
        /// Advances a step in progress by speed tiles per second. At speed 2 and 1/60 s per frame,
        /// lerp gains about 0.033 per frame. position_current switches to the target tile at the
        /// halfway point, so grid checks see the piece arrive early.
        /// </summary>
        public virtual void update(GameTime game_time)
        {
            if (this.position_next != Point.Zero)
            {
                this.is_moving = true;
                this.position_lerp += (float)game_time.ElapsedGameTime.TotalSeconds * this.speed;
                if (this.position_lerp >= 0.5f)
                {
                    this.position_current = this.position_next;
                }
                else
                {
                    this.position_current = this.position_prev;
                }
                // On arrival the overshoot is kept (1.05 becomes 0.05) and updateAfterMove runs so
                // a subclass can queue the next step. is_moving stays true for this frame.
                if (this.position_lerp >= 1f)
                {
                    this.position_next = Point.Zero;
                    this.position_prev = Point.Zero;
                    this.position_lerp -= 1f;
                    this.updateAfterMove(game_time);
                    return;
                }
            }
            else
            {
                // If no next step was queued, the kept overshoot is discarded here on the
                // following update.
                this.position_lerp = 0f;
                this.is_moving = false;
            }
        }
        public virtual bool updateDying(GameTime game_time)
        {
            return false;
        }
        public virtual void updateDead(GameTime game_time)
        {
        }
        /// <summary>
        /// Counts down the freeze and fades the overlay. Alpha is the remaining fraction times
        /// 1020, clamped to 255. With 10 s it stays opaque until 2.5 s remain, and at 1.25 s it is
        /// 127. RGB follows alpha, and the bottom overlay shrinks with it.
        /// </summary>
        public virtual void updateFrozen(GameTime game_time)
        {
            this.frozen_duration_current -= game_time.ElapsedGameTime.TotalSeconds;
            this.draw_frozen_top.sprite.color.A = (byte)MathHelper.Clamp((float)(this.frozen_duration_current / this.frozen_duration) * 1020f, 0f, 255f);
            this.draw_frozen_top.sprite.color.B = this.draw_frozen_top.sprite.color.A;
            this.draw_frozen_top.sprite.color.R = this.draw_frozen_top.sprite.color.A;
            this.draw_frozen_top.sprite.color.G = this.draw_frozen_top.sprite.color.A;
            this.draw_frozen_bot.sprite.Scale = (float)this.draw_frozen_top.sprite.color.A / 255f;
            // On expiry the tile's walls entry goes back to the piece's own impassable flag, using
            // position_current rather than frozen_spot.
            if (this.frozen_duration_current < 0.0)
            {
                this.bp_state = BP_STATE.ALIVE;
                this.dungeon.floors[this.floor].walls[this.position_current.X, this.position_current.Y] = this.impassable;
                this.onUnFreeze();
            }
        }
        /// <summary>
        /// Places the box's top-left at the interpolated pixel position plus kill_zone_origin. Both
        /// direction groups compute the same thing. While moving, a facing outside the four listed
        /// leaves the box where it was. Standing at tile (4,2) gives (210, 90).
        /// </summary>
        protected virtual void setKillBox()
        {
            if (this.position_next != Point.Zero)
            {
                switch (this.moving_direction)
                {
                    case DIRECTION.UP:
                    case DIRECTION.DOWN:
                        this.kill_zone_box.Y = (int)(MathHelper.Lerp((float)this.position_prev.Y, (float)this.position_next.Y, this.position_lerp) * 60f + (float)this.kill_zone_origin.Y);
                        this.kill_zone_box.X = (int)(MathHelper.Lerp((float)this.position_prev.X, (float)this.position_next.X, this.position_lerp) * 60f + (float)this.kill_zone_origin.X);
                        return;
                    case DIRECTION.RIGHT:
                    case DIRECTION.LEFT:
                        this.kill_zone_box.Y = (int)(MathHelper.Lerp((float)this.position_prev.Y, (float)this.position_next.Y, this.position_lerp) * 60f + (float)this.kill_zone_origin.Y);
                        this.kill_zone_box.X = (int)(MathHelper.Lerp((float)this.position_prev.X, (float)this.position_next.X, this.position_lerp) * 60f + (float)this.kill_zone_origin.X);
                        return;
                }
            }
            else
            {
                this.kill_zone_box.X = this.position_current.X * 60 + this.kill_zone_origin.X;
                this.kill_zone_box.Y = this.position_current.Y * 60 + this.kill_zone_origin.Y;
            }
        }
        /// <summary>
        /// The player position is truncated to whole pixels before the Rectangle.Contains test,
        /// which includes the left and top edges but not the right and bottom.
        /// </summary>
        protected bool InKillZoneSquare(ref Rectangle kill_spot, ref Vector2 player_position)
        {
            this.temp_pnt.X = (int)player_position.X;
            this.temp_pnt.Y = (int)player_position.Y;
            return kill_spot.Contains(this.temp_pnt);
        }
        /// <summary>
        /// Compares squared distance with the squared radius, so no square root is taken; the
        /// boundary counts as inside. Radius 150 means a squared distance of at most 22500.
        /// </summary>
        protected bool InKillZoneCircle(ref Vector2 unit_position, float kill_spot_radius, ref Vector2 player_position)
        {
            float distance;
            Vector2.DistanceSquared(ref unit_position, ref player_position, out distance);
            return distance <= kill_spot_radius * kill_spot_radius;
        }
        /// <summary>
        /// The base draw methods add nothing; each subclass puts its own DrawData into the given
        /// layer.
        /// </summary>
        public virtual void draw(List<DrawData> layer, GameTime game_time)
        {
        }
        public virtual void drawDying(List<DrawData> layer, GameTime game_time)
        {
        }
        public virtual void drawDead(List<DrawData> layer, GameTime game_time)
        {
        }
        public virtual void drawFrozen(List<DrawData> layer, GameTime game_time)
        {
        }
    }
}
