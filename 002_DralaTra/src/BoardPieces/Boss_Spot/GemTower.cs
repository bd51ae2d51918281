/*
 * Models one gem pillar in the spotlight boss room: it occupies a wall tile, projects a rotating
 * spotlight at an offset chosen by health_req, and kills the player who stands in that spot until
 * its assigned floor switch is held down. On room entry while the boss is dormant, findSwitch
 * picks the switch and gathers the spinner monsters tied to this pillar. While the switch is down,
 * update shrinks the light over seven seconds. Once the light is out, onDeath is accepted only
 * during the boss's COVER_PATTERN state; it damages the boss and frees the spinners. reActivateBP
 * restores the light for another attempt.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DralaTra.Pickups;

namespace DralaTra.BoardPieces.Boss_Spot
{
    public class GemTower : BoardPiece
    {
        public BossSpotlight boss_ref;
        /// <summary>
        /// Index into the three lookup arrays below, so it must be 0 to 3; it is set only in the
        /// constructor.
        /// </summary>
        int health_req;
        DrawData stand;
        Room room_ref;
        /// <summary>
        /// Floor switch that silences this pillar's spotlight; findSwitch assigns it and update
        /// reads it every frame.
        /// </summary>
        ItemDoorSwitch swtch;
        DrawData spot;
        DrawData spot_torch;

        bool turn_spot_off;
        /// <summary>
        /// Seconds left in the fade once the switch is held; it starts at 7.0, and that exact value
        /// marks the first fade frame in update.
        /// </summary>
        float turn_off_light = 7.0f;

        List<MonsterSpinnerGold> pil_gld;
        List<MonsterSpinnerGreen> pil_grn;
        List<MonsterSpinnerPurple> pil_prp;

        /// <summary>
        /// Board piece type of the spinners this pillar releases, per health_req: 0 gives 0, 1
        /// gives 6, 2 gives 7 and 3 gives 2. The value 2 matches no case in findSwitch or onDeath,
        /// so that pillar releases nothing.
        /// </summary>
        int[] spinners_type_on_death = new int[4] { 0, 6, 7, 2 };

        /// <summary>
        /// Spotlight offset from the pillar for each health_req: above, right, left and below, each
        /// by 130 units.
        /// </summary>
        Vector2[] spotlight_position = new Vector2[4] { new Vector2(0.0f, -130), new Vector2(130, 0.0f), 
            new Vector2(-130, 0.0f), new Vector2(0.0f, 130.0f)};

        /// <summary>
        /// Which type-21 pickup in the room, counted from zero in list order, controls each pillar;
        /// health_req 0 uses the second one and health_req 3 the first.
        /// </summary>
        int[] switch_num_to_unlock = new int[4] { 1, 
            2, 
            3, 
            0};

        public GemTower(Dungeon dungeon, Point position, int id, int floor, BossSpotlight boss, int health_req, Room room) : 
        base(true, false, 0f, true, position, dungeon, id, floor, 0)
        {
            this.health_req = health_req;
            boss_ref = boss;
            board_piece_type = 16;
            room_ref = room;

            draw_data = new DrawData();
            draw_data.sprite = SpriteHolder.bos_spt_gem_3.copySprite();
            draw_data.sprite.startSprite(0);

            draw_death = new DrawData();
            draw_death.sprite = SpriteHolder.monster_death.copySprite();

            stand = new DrawData();
            stand.sprite = SpriteHolder.bos_spt_stand;
            stand.sprite.startSprite(0);

            // Blocks the pillar's tile; update sets this again every frame and only onDeath clears
            // it.
            dungeon.floors[floor].walls[position.X, position.Y] = true;

            spot = new DrawData();
            spot.sprite = SpriteHolder.monster_spot_light_bottom.copySprite();

            spot_torch = new DrawData();
            spot_torch.sprite = SpriteHolder.torch.copySprite();
            // Lowers blue to tint the glow and enlarges it fourfold; reActivateBP restores this
            // 4.0 scale.
            spot_torch.sprite.color.B = 180;
            spot_torch.sprite.Scale = 4.0f;

            world_position = Camera.WorldPosition(Point.Zero, position, Point.Zero, 0f);
            kill_zone_center = world_position;
            // Places the kill zone at this pillar's offset; for example, health_req 1 puts it 130
            // units right of the pillar's world position.
            kill_zone_center = kill_zone_center + spotlight_position[health_req];
        }

        public override void onRoomEnter(Room room)
        {
            // Once the dialog event keyed by colour (0,38,0) has completed, the pillar is removed
            // at once; reActivateBP makes the same check.
            if(dungeon.event_handler.checkDialogCompleted(new Color(0, 38, 0)))
            {
                bp_state = BP_STATE.DEAD;
                return;
            }
            // Setup runs only while the boss is dormant, so swtch and the spinner list are filled
            // before the fight begins.
            if (boss_ref.current_state == BossSpotlight.BOSS_STATE2.DORMANT)
            {
                findSwitch();

                base.onRoomEnter(room);
            }
        }

        void findSwitch()
        {
            // Counts only type-21 pickups, so number lines up with the indices in
            // switch_num_to_unlock.
            int number = 0;
            foreach(Pickup pickup in room_ref.items_in_room)
            {
                if(pickup.type == 21)
                {
                    if(number == switch_num_to_unlock[health_req])
                    {
                        swtch = pickup as ItemDoorSwitch;
                        break;
                    }
                    number++;
                }
            }

            // Collects the pieces of the one spinner type this pillar releases; onDeath iterates
            // the same list, so this must run first.
            switch(spinners_type_on_death[health_req])
            {
                case 7:
                    pil_gld = new List<MonsterSpinnerGold>();
                    foreach(BoardPiece piece in room_ref.pieces_in_room)
                    {
                        if(piece.board_piece_type == 7)
                        {
                            pil_gld.Add(piece as MonsterSpinnerGold);
                        }
                    }
                    break;
                case 6:
                    pil_grn = new List<MonsterSpinnerGreen>();
                    foreach (BoardPiece piece in room_ref.pieces_in_room)
                    {
                        if (piece.board_piece_type == 6)
                        {
                            pil_grn.Add(piece as MonsterSpinnerGreen);
                        }
                    }
                    break;
                case 0:
                    pil_prp = new List<MonsterSpinnerPurple>();
                    foreach (BoardPiece piece in room_ref.pieces_in_room)
                    {
                        if (piece.board_piece_type == 0)
                        {
                            pil_prp.Add(piece as MonsterSpinnerPurple);
                        }
                    }
                    break;
            }
        }

        public override void update(GameTime game_time)
        {
            // Marks the tile as a wall every frame, so it stays blocked while the pillar is
            // updating.
            dungeon.floors[floor].walls[position_current.X, position_current.Y] = true;
            // Needs swtch from findSwitch. While the switch is down the light fades; otherwise the
            // spotlight stays deadly.
            if (swtch.isDown)
            {
                // The timer is still exactly 7.0 only on the first frame the switch is down, so
                // the health_req 0 pillar fires the (0,30,0) event once per fade.
                if (turn_off_light == 7.0f && health_req == 0)
                {
                    dungeon.event_handler.checkActivation(game_time, position_current, new Color(0, 30, 0), room_ref, false);
                }

                // Maps the timer to a scale from 1.0 down to 0.1; with 3.5 seconds left the scale
                // is 0.5 × 0.9 + 0.1 = 0.55. The torch starts at 4.0, so it drops into this range
                // on the first fade frame.
                spot.sprite.Scale = (turn_off_light / 7.0f)*0.9f + 0.1f;
                spot_torch.sprite.Scale = (turn_off_light / 7.0f) * 0.9f + 0.1f;
                turn_off_light -= (float)game_time.ElapsedGameTime.TotalSeconds;
                if (turn_off_light <= 0.0f)
                {
                    // From here on the spotlight is no longer drawn and onDeath can succeed.
                    turn_spot_off = true;
                }
            }
            else
            {
                // Tests the player against the kill zone, passing 70 as the zone size, and kills
                // them with the spotlight death type if they are inside.
                if (InKillZoneCircle(ref kill_zone_center, 70.0f, ref dungeon.player.position_current_vect))
                {
                    dungeon.player.onDeath(BoardPieces.Player.death_by_spotlight);
                }
            }
        }

        public override void onDeath(int death_type)
        {
            // Ignores every hit unless the boss is in COVER_PATTERN, the light has fully faded and
            // the pillar is still alive, so the pillar falls at most once per activation.
            if (boss_ref.current_state == BossSpotlight.BOSS_STATE2.COVER_PATTERN && turn_spot_off && this.isAlive)
            {
                // Frees the tile so the fallen pillar no longer blocks movement.
                dungeon.floors[floor].walls[position_current.X, position_current.Y] = false;
                boss_ref.damageTower();
                draw_death.sprite.startSprite();

                switch (spinners_type_on_death[health_req])
                {
                    case 7:
                        // The gold-spinner pillar also chain-activates the (0,37,0) event before
                        // it releases its spinners.
                        dungeon.event_handler.chainActivate(frozen_time, Point.Zero, new Color(0, 37, 0), room_ref);
                        foreach (MonsterSpinnerGold monster in pil_gld)
                        {
                            monster.breakFromPillar();
                        }
                        break;
                    case 6:
                        foreach (MonsterSpinnerGreen monster in pil_grn)
                        {
                            monster.breakFromPillar();
                        }
                        break;
                    case 0:
                        foreach (MonsterSpinnerPurple monster in pil_prp)
                        {
                            monster.breakFromPillar();
                        }
                        break;
                }

                // Passes 0 to the base class whatever death_type was received.
                base.onDeath(0);
            }
        }

        public override void reActivateBP(bool gameover)
        {
            if (dungeon.event_handler.checkDialogCompleted(new Color(0, 38, 0)))
            {
                bp_state = BP_STATE.DEAD;
                return;
            }
            // After a game over, or while the boss is not dead, resets the fade timer and restores
            // the 1.0 spot scale and 4.0 torch scale.
            if (boss_ref.current_state != BossSpotlight.BOSS_STATE2.DEAD || gameover)
            {
                
                turn_off_light = 7.0f;
                spot.sprite.color = Color.White;
                turn_spot_off = false;
                spot.sprite.Scale = 1.0f;
                spot_torch.sprite.Scale = 4.0f;

                base.reActivateBP(gameover);
            }
        }

        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            // The gem and stand animations stay still until the boss leaves DORMANT.
            if (boss_ref.CurrentState != BossSpotlight.BOSS_STATE2.DORMANT)
            {
                stand.sprite.update(game_time);
                draw_data.sprite.update(game_time);
            }

            draw_data.draw_position = Camera.DrawPosition(Point.Zero, position_current, Point.Zero, 0.0f);
            layer.Add(draw_data);
            // The stand shares the gem's screen position.
            stand.draw_position = draw_data.draw_position;
            layer.Add(stand);

            // While lit, the spot turns by 180 rotation units per second and is drawn at the kill
            // zone, with its glow queued on the dungeon's torch layer.
            if (!turn_spot_off)
            {
                spot.sprite.rotation += 180 * (float)game_time.ElapsedGameTime.TotalSeconds;
                spot.draw_position = Camera.worldToScreenPosition(kill_zone_center);
                layer.Add(spot);
                spot_torch.draw_position = spot.draw_position;
                dungeon.layer_torch.Add(spot_torch);
            }

        }

        public override void drawDying(List<DrawData> layer, GameTime game_time)
        {
            // Only positions the death animation; onDeath starts that sprite and this method does
            // not advance it.
            draw_death.draw_position = Camera.DrawPosition(Point.Zero, position_current, Point.Zero, 0.0f);
            dungeon.layer_deaths.Add(draw_death);
        }
    }
}
