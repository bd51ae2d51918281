/*
 * Runs a large chest that holds one key item and hands it to the player through a short cutscene.
 * A state machine advances in update: CLOSED waits for the player to stand on the tile below and
 * press A, OPEN moves the item toward the tile above for roughly two seconds, NOTE shows the
 * item's note, TO_BAR passes the item to the HUD once, and callBack, invoked through the HUD,
 * grants the item and ends in DONE. The chest tile is always marked as a wall, and the tile above
 * becomes a wall once the chest is finished. resetPickup closes the chest again only if the player
 * does not already own its item.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DorlaLin;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra.Pickups
{
    /// <summary>
    /// Controls chest for dungeon item collection, such as torn gas mask and ammulet pices
    /// </summary>
    public class ItemMasterChest : Pickup
    {
        DrawData item;
        DrawData chest_front;

        const string cue_chest_open = "Chest";

        DUNGEON_TYPE dungeon_type;
        public int item_type;
        /// <summary>
        /// Hides the base class floor field; the constructor gives both the same value.
        /// </summary>
        int floor;
        /// <summary>
        /// Set on the first TO_BAR update so HUD.addItem is called only once per opening;
        /// resetPickup clears it.
        /// </summary>
        public bool waiting_for_to_bar;

        CHEST_STATE state;
        /// <summary>
        /// Static, so shared by every chest: each chest's update clears it first and sets it only
        /// while that chest is closed and the player stands on its activation tile.
        /// </summary>
        public static bool CAN_OPEN;

        /// <summary>
        /// Tile one row below the chest where the player must stand to open it; it is also stored
        /// as the player's reload position when the item is granted.
        /// </summary>
        Point activation_position;
        CameraControls controls;
        /// <summary>
        /// Seconds spent in OPEN, clamped at 1; draw uses it as the fraction for moving the item
        /// from the chest tile toward item_end_position.
        /// </summary>
        float item_lerp;
        Point item_end_position;
        bool open_chest;
        string[] item_note_headers;
        /// <summary>
        /// Seconds counted only after item_lerp has reached 1; once above 1 the chest moves to
        /// NOTE.
        /// </summary>
        double open_timer;
        public CHEST_STATE getState
        { get { return state; } }

        public ItemMasterChest(Dungeon dungeon, Point position, int id, int item_type,int floor, bool open):
            base(dungeon,position,id,floor)
        {
            this.dungeon_type = dungeon.floorType(floor);
            this.item_type = item_type;
            this.type = Pickup.type_master_chest;
            this.floor = floor;
            open_chest = open;

            controls = new CameraControls(this);
            controls.u_item = true;

            draw_pickup = new DrawData();
            item = new DrawData();
            chest_front = new DrawData();
            // A chest created already open skips the cutscene: it starts in DONE with the open
            // sprite and blocks the tile above, as callBack would have done.
            if (!open)
            {
                open_timer = 0;
                this.state = CHEST_STATE.CLOSED;
                //Draw Pickup decides on the draw data of the base
                chest_front.sprite = SpriteHolder.item_chest_master_front;
                // The item's end point is the tile directly above the chest.
                item_end_position = position;
                item_end_position.Y -= 1;

                draw_pickup.sprite = SpriteHolder.item_chest_master_back[0];
            }
            else
            {
                this.state = CHEST_STATE.DONE;
                draw_pickup.sprite = SpriteHolder.item_chest_master_back[1];
                dungeon.floors[floor].walls[position.X, position.Y - 1] = true;
            }
            activation_position = this.position;
            // The activation tile is one row below the chest, at Y + 1.
            activation_position.Y += 1;
            notification.text = "Collected ";

            // Only the key items listed get a sprite and a name; chest and coin codes leave the
            // item sprite unset and the text as "Collected ".
            switch (item_type)
            {
                case Pickup.type_chest: break;
                case Pickup.type_coin_bronze: break;
                case Pickup.type_coin_silver: break;
                case Pickup.type_gas_mask: item.sprite = SpriteHolder.item_gasmask; notification.text += "Torn gasmask"; break;
                case Pickup.type_token_gold: item.sprite = SpriteHolder.item_token_gold; notification.text += "Topaz Amulet"; break;
                case Pickup.type_token_green: item.sprite = SpriteHolder.item_token_green; notification.text += "Emerald Amulet"; break;
                case Pickup.type_token_purple: item.sprite = SpriteHolder.item_token_purple; notification.text += "Amythest Amulet"; break;
                case Pickup.type_rubber_boots: item.sprite = SpriteHolder.item_boots; notification.text += "Rubber Boots"; break;
                case Pickup.type_shard_left: item.sprite = SpriteHolder.tabletShard(dungeon_type, TABLET_PIECE.LEFT); notification.text += "Left Amulet Shard"; break;
                case Pickup.type_shard_right: item.sprite = SpriteHolder.tabletShard(dungeon_type, TABLET_PIECE.RIGHT); notification.text += "Right Amulet Shard"; break;
                case Pickup.type_shard_top: item.sprite = SpriteHolder.tabletShard(dungeon_type, TABLET_PIECE.TOP); notification.text += "Top Amulet Shard"; break;
                case Pickup.type_shard_center: item.sprite = SpriteHolder.tabletShard(dungeon_type, TABLET_PIECE.CENTER); notification.text += "Center Amulet Shard"; break;
                case Pickup.type_dynamite_item: item.sprite = SpriteHolder.item_dynomite;  notification.text += "Dynamite"; break;
                case Pickup.type_ice_ring: item.sprite = SpriteHolder.item_ice_ring;  notification.text += "Ice Ring"; break;
            }
            // The chest tile itself always blocks movement, whether the chest is open or closed.
            dungeon.floors[floor].walls[position.X, position.Y] = true;

            // Headers are indexed by item code minus 100, so type_shard_left (106) uses slot 6; a
            // "NONE" entry makes the NOTE state skip the note lookup.
            item_note_headers = new string[16];
            item_note_headers[type_rubber_boots - 100] = "Rubber Boots";
            
            // Shard note names depend on the floor's dungeon type; gas dungeons get "NONE", so no
            // shard note is shown there.
            switch (dungeon_type)
            {
                case DUNGEON_TYPE.GAS:
                    item_note_headers[type_shard_center - 100] = "NONE";
                    item_note_headers[type_shard_left - 100] = "NONE";
                    item_note_headers[type_shard_right - 100] = "NONE";
                    item_note_headers[type_shard_top - 100] = "NONE";
                    break;
                case DUNGEON_TYPE.FIRE:
                    item_note_headers[type_shard_center - 100] = "Emerald Center Shard";
                    item_note_headers[type_shard_left - 100] = "Emerald Left Shard";
                    item_note_headers[type_shard_right - 100] = "Emerald Right Shard";
                    item_note_headers[type_shard_top - 100] = "Emerald Top Shard";
                    break;
                case DUNGEON_TYPE.REGAL:
                    item_note_headers[type_shard_center - 100] = "Topaz Center Shard";
                    item_note_headers[type_shard_left - 100] = "Topaz Left Shard";
                    item_note_headers[type_shard_right - 100] = "Topaz Right Shard";
                    item_note_headers[type_shard_top - 100] = "Topaz Top Shard";
                    break;
            }
            item_note_headers[type_token_gold - 100] = "";
            item_note_headers[type_token_green - 100] = "";
            item_note_headers[type_token_purple - 100] = "";
            item_note_headers[type_gas_mask - 100] = "Torn Gasmask";
            item_note_headers[type_dynamite_item - 100] = "Dynamite";
            item_note_headers[type_ice_ring - 100] = "NONE";
        }

        private void activateItem()
        {
            Console.WriteLine("ActivateItem");
            // Before the item is granted, the player's reload point is set to the activation tile
            // and the floor's current blue switch state is saved with it.
            dungeon.player.reload_position = this.activation_position;
            dungeon.player.reload_switch_dir = dungeon.floors[floor].switch_blue_down;

            switch (item_type)
            {
                case Pickup.type_gas_mask: dungeon.player.collected_gas_mask = true; break; //gas immunity
                case Pickup.type_token_gold: dungeon.player.collected_token_gold = true; break;
                case Pickup.type_token_green: dungeon.player.collected_token_green = true; break;
                case Pickup.type_token_purple: dungeon.player.collected_token_purple = true; break;
                case Pickup.type_rubber_boots: dungeon.player.collected_rubber_boots = true; break;
                case Pickup.type_shard_left: dungeon.player.setTablet(dungeon_type, TABLET_PIECE.LEFT); break;
                case Pickup.type_shard_right: dungeon.player.setTablet(dungeon_type, TABLET_PIECE.RIGHT); break;
                case Pickup.type_shard_top: dungeon.player.setTablet(dungeon_type, TABLET_PIECE.TOP); break;
                case Pickup.type_shard_center: dungeon.player.setTablet(dungeon_type, TABLET_PIECE.CENTER); break;
                case Pickup.type_staff:dungeon.player.collected_staff = true; break;
                case Pickup.type_water_ring:dungeon.player.collected_water_ring = true; break;
                case Pickup.type_fireball: dungeon.player.collected_fireball = true;break;
                case Pickup.type_pendant: dungeon.player.collected_pendant = true;break;
                case Pickup.type_time_glove:dungeon.player.collected_time_glove = true;break;
                // Dynamite also adds three sticks through addDynamite(3).
                case Pickup.type_dynamite_item: dungeon.player.collected_dynamite = true; dungeon.player.addDynamite(3); break;
                // The ice ring also turns on has_mana_powers.
                case Pickup.type_ice_ring: dungeon.player.collected_ice_ring = true; dungeon.player.has_mana_powers = true; break;
            }
        }

        /// <summary>
        /// Called each frame in OPEN: at 60 frames a second item_lerp passes 1 after about 60
        /// frames, then open_timer needs about 60 more before the state becomes NOTE.
        /// </summary>
        private void updateOpenChest(GameTime game_time)
        {
            item_lerp += (float)game_time.ElapsedGameTime.TotalSeconds;

            if (item_lerp > 1)
            {
                item_lerp = 1;
                open_timer+=game_time.ElapsedGameTime.TotalSeconds;
                if(open_timer> 1){ state = CHEST_STATE.NOTE; } } 
        } 

        /// <summary>
        /// The guard makes the HUD hand-off happen once; the chest then stays in TO_BAR until the
        /// HUD invokes call_back, which moves it to DONE.
        /// </summary>
        private void updateToBar(GameTime game_time)
        { if(waiting_for_to_bar){ return; } waiting_for_to_bar = true;
            // The first HUD argument is a slot index: fixed items use constants, while shards use
            // a base of 0, 3, 6 or 9 and tokens use 12, each plus the dungeon type's numeric
            // value; a left shard in a dungeon type of value 2 gives 3 + 2 = 5.
            switch (item_type)
            {
                case Pickup.type_chest: break;
                case Pickup.type_coin_bronze: break;
                case Pickup.type_coin_silver: break;
                case Pickup.type_gas_mask: HUD.addItem(20, this.call_back,item.draw_position, item.sprite); break;
                case Pickup.type_token_gold: HUD.addItem(12 + (int)dungeon_type, this.call_back, item.draw_position, item.sprite); ; break;
                case Pickup.type_token_green: HUD.addItem(12 + (int)dungeon_type, this.call_back, item.draw_position, item.sprite); ; break;
                case Pickup.type_token_purple: HUD.addItem(12 + (int)dungeon_type, this.call_back, item.draw_position, item.sprite); ; break;
                case Pickup.type_rubber_boots: HUD.addItem(21, this.call_back, item.draw_position, item.sprite); break;
                case Pickup.type_shard_left: HUD.addItem(3 + (int)dungeon_type, this.call_back, item.draw_position, item.sprite); break;
                case Pickup.type_shard_right: HUD.addItem(6 + (int)dungeon_type, this.call_back, item.draw_position, item.sprite); break;
                case Pickup.type_shard_top: HUD.addItem(0 + (int)dungeon_type, this.call_back, item.draw_position, item.sprite); break;
                case Pickup.type_shard_center: HUD.addItem(9 + (int)dungeon_type, this.call_back, item.draw_position, item.sprite); break;
                case Pickup.type_dynamite_item: HUD.addItem(19, this.call_back, item.draw_position, item.sprite); break;
                case Pickup.type_ice_ring: HUD.addItem(27, this.call_back, item.draw_position, item.sprite); break;
            }
        }

        protected override void callBack()
        {
            // Runs when the HUD invokes call_back: the tile above the chest becomes a wall, normal
            // play resumes, the cutscene camera is released and the item is granted before the
            // state is set to DONE.
            dungeon.floors[floor].walls[position.X, position.Y - 1] = true;
            dungeon.gameState = DUNGEON_STATE.NORMAL;
            Camera.CameraControls = null;

            activateItem();

            state = CHEST_STATE.DONE;
        }

        public override bool update(GameTime game_time)
        {
            // Cleared on every update so that CAN_OPEN can only become true through the CLOSED
            // check below.
            CAN_OPEN = false;
            switch (state)
            {
                // Each OPEN frame keeps the dungeon in its cinematic state and installs this
                // chest's camera controls, aimed at the current camera position.
                case CHEST_STATE.OPEN:dungeon.gameState = DUNGEON_STATE.CENIMATIC;

                    controls.desired_world_position = Camera.camera;
                    Camera.CameraControls = controls;

                    this.updateOpenChest(game_time);
                    break;
                case CHEST_STATE.NOTE:
                    // Only the "NONE" marker skips the note; the state moves on to TO_BAR in the
                    // same update either way.
                    if (item_note_headers[item_type - 100] != "NONE")
                    {dungeon.setNote = dungeon.findNote(item_note_headers[item_type - 100]);}
                    state = CHEST_STATE.TO_BAR;
                    break;
                case CHEST_STATE.CLOSED:
                    // Opening also needs the A button pressed and the player standing still; the
                    // back sprite switches to the open frame at once.
                    if (dungeon.player.position_current == activation_position) { CAN_OPEN = true; }
                    if (dungeon.player.position_current == activation_position && dungeon.player.controller.A == DorlaLin.ControlManager.BUTTONSTATE.PRESSED
                        && !dungeon.player.Moving)
                    {
                        Game1.music_player.playSound(cue_chest_open); state = CHEST_STATE.OPEN; draw_pickup.sprite = SpriteHolder.item_chest_master_back[1];
                    }
                    break;
                case CHEST_STATE.TO_BAR: updateToBar(game_time); break;
            }
            return false;
        }

        public override void resetPickup(bool gameover)
        {
            // check is true when the player already owns this chest's item; codes not listed leave
            // it false, so such a chest always closes again.
            bool check = false;
            switch(this.item_type)
            {
                case Pickup.type_gas_mask: check = dungeon.player.collected_gas_mask; break; //gas immunity
                case Pickup.type_token_gold: check = dungeon.player.collected_token_gold; break;
                case Pickup.type_token_green: check = dungeon.player.collected_token_green; break;
                case Pickup.type_token_purple: check = dungeon.player.collected_token_purple; break;
                case Pickup.type_rubber_boots: check = dungeon.player.collected_rubber_boots; break;
                case Pickup.type_shard_left: check = dungeon.player.hasTablet(dungeon_type,TABLET_PIECE.LEFT); break;
                case Pickup.type_shard_right: check = dungeon.player.hasTablet(dungeon_type, TABLET_PIECE.RIGHT); break;
                case Pickup.type_shard_top: check = dungeon.player.hasTablet(dungeon_type, TABLET_PIECE.TOP); break;
                case Pickup.type_shard_center: check = dungeon.player.hasTablet(dungeon_type, TABLET_PIECE.CENTER); break;
                case Pickup.type_staff: check = dungeon.player.collected_staff; break;
                case Pickup.type_water_ring: check = dungeon.player.collected_water_ring; break;
                case Pickup.type_fireball: check = dungeon.player.collected_fireball; break;
                case Pickup.type_pendant: check = dungeon.player.collected_pendant; break;
                case Pickup.type_time_glove: check = dungeon.player.collected_time_glove; break;
                case Pickup.type_dynamite_item: check = dungeon.player.collected_dynamite; break;
                case Pickup.type_ice_ring: check = dungeon.player.collected_ice_ring; break;
            }
            // Unowned item: restore the closed sprites and state, clear the HUD guard and let the
            // base re-register the pickup in the floor grid.
            if (!check)
            {
                open_timer = 0;
                state = CHEST_STATE.CLOSED;
                chest_front.sprite = SpriteHolder.item_chest_master_front;
                item_end_position = position;
                item_end_position.Y -= 1;

                draw_pickup.sprite = SpriteHolder.item_chest_master_back[0];
                waiting_for_to_bar = false;

                base.resetPickup(gameover);
            }
            else
            {
                // Owned item: the chest stays finished and base.resetPickup is not called, so its
                // grid entry and active flag are left as they are.
                state = CHEST_STATE.DONE;
            }
        }
        public override void draw(List<DrawData> layer)
	    {
            // The chest back is drawn every frame into the caller's layer, whatever the state.
            draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0);
            layer.Add(draw_pickup);
            switch (state)
            {
                case CHEST_STATE.OPEN:
                    // While opening, the item is placed between the chest tile and the tile above
                    // using item_lerp, nudged up one unit, and added to the dungeon's unit layer,
                    // with the chest front added after it at the chest's position.
                    item.draw_position = Camera.DrawPosition(position, Point.Zero, item_end_position, item_lerp);
                    item.draw_position.Y -= 1;
                    dungeon.layer_unit.Add(item);
                    chest_front.draw_position = draw_pickup.draw_position;
                    dungeon.layer_unit.Add(chest_front);
                    break;
                // In NOTE the item stays at its final point but goes to the gas layer without the
                // chest front; in TO_BAR, DONE and CLOSED only the back sprite is added.
                case CHEST_STATE.NOTE:item.draw_position = Camera.DrawPosition(position, Point.Zero, item_end_position, item_lerp);
                    item.draw_position.Y -= 1;
                    dungeon.layer_gas.Add(item);
                    break;
                case CHEST_STATE.TO_BAR:
                    break;
            }
	    }
    }
}
