/*
 * Runs a shop room on one dungeon floor, where the player buys upgrades by standing on the buy
 * square in front of one of seven pedestals. Every per-item array here uses the same item number:
 * 0 bomb bag, 1 powder horn, 2 dynamite case, 3 speed boots, 4 fairy bag, 5 old food, 6 extra
 * life, which matches the type_ constants. update drives a three-state machine. NOTHING spots the
 * player on a square whose item is not maxed, ON_SQUARE waits for A to open a ShopNote through
 * dungeon.setNote, and SHOW_NOTE either charges gold and applies the item on A or closes on B.
 * player_totals mirrors the player's upgrade counts and is refreshed at the end of every update,
 * and draw stops showing an item once its total reaches max_buyable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

using DralaTra.Pickups;

namespace DralaTra.BoardPieces
{
    public class Shop : BoardPiece
    {
        /// <summary>
        /// Current step of the purchase state machine; reset to NOTHING in setupArrays.
        /// </summary>
        private SHOP_STATE state;

        /// <summary>
        /// Item numbers used as indexes into every per-item array and as the cases in update and
        /// getCost; the values, not the declaration order, decide the pedestal.
        /// </summary>
        private const int type_fast_dynamite = 2;
        private const int type_strength_dynamite = 1;
        private const int type_bag_dynamite = 0;
        private const int type_spd_boots = 3;
        private const int type_ext_fairy = 4;
        private const int type_bad_food = 5;
        private const int type_hat_life = 6;

        private const string cue_cant_buy = "CantBuy";

        /// <summary>
        /// Grid cells of the seven pedestals and of their buy squares, stored as offsets in
        /// setupArrays and then shifted by the shop's own cell.
        /// </summary>
        private Point[] item_position;
        private Point[] buy_position;
        /// <summary>
        /// Static, so every Shop shares one array of item sprites, and each new Shop rebuilds it in
        /// setupArrays.
        /// </summary>
        private static DrawData[] items_for_sale;

        private DrawData[] pedistals;
        private DrawData[] buy_squares;
        private DrawData[] lights;

        private bool can_buy;
        private int item_index;
        /// <summary>
        /// Purchase cap per item; an item can be chosen only while player_totals is below this
        /// value.
        /// </summary>
        private int[] max_buyable;

        private DrawFont body;
        private DrawFont header;
        private DrawFont cost;
        /// <summary>
        /// Note handed to the dungeon for display while in SHOW_NOTE; a new one is built each time
        /// A is pressed on a square.
        /// </summary>
        private ShopNote note;
        private ShopNote bomb_shop;
        private Random random;

        /// <summary>
        /// Descriptions shown in the note body, in item-number order, so index 5 is the old food
        /// warning.
        /// </summary>
        private string[] note_base_string = new string[] 
                                            {
                                                "Buying a Bomb Bag increases the total amount of dynamite that Selnetor can carry by 2.",
                                                "Buying a powder horn increases the radius of the dynamite explosion.",
                                                "Buying extra Dynamite Cases allows Selnetor to create dynamite in half the time.",
                                                "Buying Speed Boots increases Selnetor's movement speed.",
                                                "Buying Extra Fairy Bag allows Selnetor to carry an extra fairy.",
                                                "CAUTION: This food looks very old. Consume at your own risk! \n50% chance of killing Selnetor.\n50% chance of giving Selnetor an extra life.",
                                                "Buying an extra life increases Selnetor's total number of lives by 1." 
                                                };

        private string[] note_name_string = new string[] { "Bomb Bag", "Powder Horn", "Dynamite Case", "Speed Boots" , "Extra Fairy Bag", "Old Food", "Extra Life"};
        /// <summary>
        /// The player's current count per item, refreshed by updateTotals; food and life are held
        /// at -1 so that -1 &lt; 0 keeps them buyable even though their cap is 0.
        /// </summary>
        private int[] player_totals = new int[7];
        private string bomb_wel = "The Bomb Shop";
        private string bomb_body = "This room allows Temple explorers to purchase upgrades for dynamite. Only one of"
                                    + " each item is allowed per customer.";

        /// <summary>
        /// Appended to the note body as "current/max" only for items with a positive cap.
        /// </summary>
        private string upgrade_amt = "\n\nCurrent upgrade: ";

        public Shop(Dungeon dungeon, Point position, int id, int floor) :
            base(false, false, 1, true, position, dungeon, id, floor, 0)
        {
            this.random = new Random();
            this.floor = floor;
            this.max_buyable = new int[7];
            // The three dynamite caps grow with the floor type, for example floorType 0 gives 2
            // and floorType 1 gives 4.
            this.max_buyable[0] = (int)(dungeon.floorType(floor) + 1) * 2;
            this.max_buyable[1] = (int)(dungeon.floorType(floor) + 1) * 2;
            this.max_buyable[2] = (int)(dungeon.floorType(floor) + 1) * 2;
            this.max_buyable[3] = 3;
            this.max_buyable[4] = 1;
            // Food and life caps of 0 only work because updateTotals sets their totals to -1;
            // until the first update finishes their totals are still 0 and they are not offered.
            this.max_buyable[5] = 0;
            this.max_buyable[6] = 0;

            board_piece_type = 26; 
            setupArrays();

        }

        /// <summary>
        /// Builds all per-shop draw data and positions; it reads position_current and
        /// dungeon.player, so it must run after the base constructor has set them.
        /// </summary>
        private void setupArrays()
        {
            state = SHOP_STATE.NOTHING;
            items_for_sale = new DrawData[7];

            for (int i = 0; i < items_for_sale.Length; i++)
                items_for_sale[i] = new DrawData();

            items_for_sale[0].sprite = SpriteHolder.shop_icon_bag;
            items_for_sale[1].sprite = SpriteHolder.item_gun_powder;
            items_for_sale[2].sprite = SpriteHolder.shop_icon_box;
            items_for_sale[5].sprite = SpriteHolder.shop_bad_food;
            items_for_sale[4].sprite = SpriteHolder.shop_ext_fairy;
            items_for_sale[6].sprite = SpriteHolder.item_extra_life;
            items_for_sale[3].sprite = SpriteHolder.shop_spd_boots;

            // Only the three dynamite totals are seeded here; the rest stay at the array's default
            // 0 until updateTotals runs at the end of update.
            player_totals[0] = dungeon.player.dynamite_bag;
            player_totals[1] = dungeon.player.dynamite_strength;
            player_totals[2] = dungeon.player.dynamite_fast;


            lights = new DrawData[7];
            // Offsets around the shop cell: three pedestals in a row with squares one cell below,
            // and two pairs on each side with squares one cell further out.
            item_position = new Point[]{new Point(-2, 0), new Point (0, 0), new Point (2, 0),
                                            new Point ( 3, -2 ), new Point (3, -4), new Point ( -3, -2), new Point ( -3, -4)};
            buy_position = new Point[]{new Point ( -2, 1 ), new Point ( 0, 1 ), new Point ( 2, 1 ),
                                            new Point ( 4, -2 ), new Point ( 4, -4 ), new Point ( -4, -2), new Point ( -4, -4)};

            for (int i = 0; i < buy_position.Length; i++)
            {
                item_position[i].X += position_current.X;
                item_position[i].Y += position_current.Y;

                buy_position[i].X += position_current.X;
                buy_position[i].Y += position_current.Y;
            }

            pedistals = new DrawData[7];
            buy_squares = new DrawData[7];
            for (int i = 0; i < pedistals.Length; i++)
            {
                lights[i] = new DrawData();
                lights[i].sprite = SpriteHolder.wall_torch;
                pedistals[i] = new DrawData();
                pedistals[i].sprite = SpriteHolder.shop_pedistal;
                buy_squares[i] = new DrawData();
                buy_squares[i].sprite = SpriteHolder.shop_buy_square;
            }

            // Marks every pedestal cell as a wall on this floor so the player cannot walk onto the
            // items.
            for (int i = 0; i < item_position.Length; i++)
                dungeon.floors[floor].walls[item_position[i].X, item_position[i].Y] = true; 

            body = new DrawFont();
            body.scale = 0.85f;
            body.font = SpriteHolder.hud_font;
            body.origin = Vector2.Zero;
            body.color = new Color(0.5f, 0.5f, 0.5f, 1f);

            header = new DrawFont();
            header.scale = 1.25f;
            header.font = SpriteHolder.hud_font;
            header.color = new Color(0.5f, 0.5f, 0.5f, 1f);

            cost = new DrawFont();
            cost.scale = 1.0f;
            cost.font = SpriteHolder.hud_font;
            cost.color = new Color(0.5f, 0.5f, 0.5f, 1f);


        }

        /// <summary>
        /// Advances the purchase state machine once per frame, then re-marks one pedestal as a wall
        /// and refreshes player_totals.
        /// </summary>
        public override void update(GameTime game_time)
        {
            switch (state)
            {
                case SHOP_STATE.NOTHING:
                    can_buy = false;
                    dungeon.player.on_buy_square = false;
                    // Buy squares sit on distinct cells, so at most one index can match; a square
                    // whose item is already at its cap never leaves NOTHING.
                    for (int i = 0; i < buy_position.Length; i++)
                    {
                        if (dungeon.player.position_current == buy_position[i])
                        {
                            if (player_totals[i] < max_buyable[i])
                            {
                                state = SHOP_STATE.ON_SQUARE;
                                item_index = i;
                            }
                        }
                    }
                    break;

                // While the note is open the player is frozen (dont_walk_selnetor), and both
                // outcomes below release the player and clear dungeon.setNote.
                case SHOP_STATE.SHOW_NOTE:
                    can_buy = true;
                    if (dungeon.player.controller.A == DorlaLin.ControlManager.BUTTONSTATE.PRESSED)
                    {
                        // The price uses the count the player already owns, so each bought level
                        // raises the next price through getCost.
                        int type = player_totals[item_index];
                        if (dungeon.player.Gold < getCost(item_index, type))
                        {
                            // Not enough gold: a sound plays and the note closes, but the player
                            // stays on the square in ON_SQUARE and can press A again.
                            Game1.music_player.playSound(cue_cant_buy);
                            this.state = SHOP_STATE.ON_SQUARE;
                            dungeon.player.dont_walk_selnetor = false;
                            dungeon.setNote = null;
                        }
                        else
                        {
                            Game1.music_player.playSound("Buy");
                            dungeon.player.addGold(-getCost(item_index, type));
                            switch (item_index)
                            {
                                // Each dynamite upgrade also refills the dynamite supply and
                                // resets the recharge counter before raising the level.
                                case type_strength_dynamite:
                                    dungeon.player.dynamite_refresh = dungeon.player.dynamiteRechargeRate;
                                    dungeon.player.addDynamite(dungeon.player.maxDynamite);
                                    dungeon.player.dynamite_strength += 1;
                                    break;
                                case type_fast_dynamite:
                                    dungeon.player.dynamite_refresh = dungeon.player.dynamiteRechargeRate;
                                    dungeon.player.addDynamite(dungeon.player.maxDynamite);
                                    dungeon.player.dynamite_fast += 1;
                                    break;
                                case type_bag_dynamite:
                                    dungeon.player.dynamite_refresh = dungeon.player.dynamiteRechargeRate;
                                    dungeon.player.addDynamite(dungeon.player.maxDynamite);
                                    dungeon.player.dynamite_bag += 1;
                                    break;
                                case type_bad_food:
                                    // Random.Next(0, 2) returns 0 or 1, so this is an even chance
                                    // between an extra life, with a notification drawn at the
                                    // food's pedestal, and death through the boulder death code.
                                    if (random.Next(0, 2) == 1)
                                    {
                                        dungeon.player.lives_left += 1;
                                    HUD.addNotification( new Notification()
                                        {
                                            color = Color.White,
                                            text = "+1 Life"
                                        },
                                        Camera.DrawPosition( Point.Zero, item_position[item_index], Point.Zero, 0));
                                    }
                                    else
                                    {
                                        dungeon.player.onDeath(Player.death_by_boulder);
                                    }
                                    break;
                                case type_hat_life:
                                    dungeon.player.lives_left += 1;
                                    break;
                                case type_spd_boots:
                                    dungeon.player.speed_boots++;
                                    break;
                                case type_ext_fairy:
                                    // Adds one fairy starting at the pedestal cell; if the player
                                    // then has fewer than two, a second is added. For example,
                                    // with no fairies this adds two, and with one already it adds
                                    // one.
                                    dungeon.player.collected_extra_fairy_bag = true;
                                    PlayerFariy newFairy = new PlayerFariy(new Vector2(item_position[item_index].X, item_position[item_index].Y), dungeon.player.fairy.Count * .5f, 0f);
                                    dungeon.player.HAS_FAIRY = FAIRYSTATE.HAVE;
                                    dungeon.player.flicker_time = 0.1f;
                                    dungeon.player.immune_time = 2d;
                                    Game1.music_player.playSound("Fairy");
                                    dungeon.player.fairy.Add(newFairy);
                                    if (dungeon.player.fairy.Count < 2)
                                    {
                                        newFairy = new PlayerFariy(new Vector2(item_position[item_index].X, item_position[item_index].Y), dungeon.player.fairy.Count * .5f, 0f);
                                        dungeon.player.fairy.Add(newFairy);
                                    }
                                    break;

                            }
                            HUD.resetText();
                            // Totals are refreshed right away so that the check below sees the
                            // count that includes this purchase.
                            updateTotals();
                            // Goes back to NOTHING while the new total is at most the cap; NOTHING
                            // then only re-offers the item if the total is still below the cap, so
                            // a maxed item stops being offered.
                            if (player_totals[item_index] <= max_buyable[item_index])
                                this.state = SHOP_STATE.NOTHING;
                            else
                                this.state = SHOP_STATE.ON_SQUARE;
                            dungeon.player.dont_walk_selnetor = false;
                            dungeon.setNote = null;
                        }
                        
                    }
                    else if (dungeon.player.controller.B == DorlaLin.ControlManager.BUTTONSTATE.PRESSED)
                    {
                        state = SHOP_STATE.ON_SQUARE;
                        dungeon.player.dont_walk_selnetor = false;
                        dungeon.setNote = null;
                    }
                    break;

                // The player stays flagged as on a buy square until stepping off, which returns
                // the shop to NOTHING.
                case SHOP_STATE.ON_SQUARE:
                    can_buy = false;
                    dungeon.player.on_buy_square = true;
                    if (buy_position[item_index] != dungeon.player.position_current)
                        state = SHOP_STATE.NOTHING;
                    else if (dungeon.player.controller.A == DorlaLin.ControlManager.BUTTONSTATE.PRESSED)
                    {
                        dungeon.player.dont_walk_selnetor = true;
                        dungeon.player.Moving = false;
                        state = SHOP_STATE.SHOW_NOTE;
                        // The cost line and header are centred through their origin, while the
                        // body keeps its zero origin from setupArrays.
                        cost.text = "Cost: " + getCost(item_index, player_totals[item_index]).ToString();
                        cost.origin = cost.font.MeasureString(cost.text) / 2f;
                        body.text = note_base_string[item_index];
                        if (max_buyable[item_index] > 0)
                        {
                            body.text += upgrade_amt + player_totals[item_index] + "/" + max_buyable[item_index];
                        }
                        header.text = note_name_string[item_index];
                        header.origin = header.font.MeasureString(header.text) / 2f;
                        note = new ShopNote(header, cost, body, true, true, this, null);

                        dungeon.setNote = note;
                    }
                    break;
            }


            // Re-sets the wall flag on the third pedestal's cell every frame; the other pedestal
            // cells are set only once, in setupArrays.
            dungeon.floors[floor].walls[item_position[2].X, item_position[2].Y] = true;

            updateTotals();


        }

        /// <summary>
        /// Copies the player's current counts into player_totals; the fairy bag becomes 1 once
        /// collected, and food and life are forced to -1 so that their 0 caps never block them.
        /// </summary>
        private void updateTotals()
        {
            player_totals[type_bag_dynamite] = dungeon.player.dynamite_bag;
            player_totals[type_strength_dynamite] = dungeon.player.dynamite_strength;
            player_totals[type_fast_dynamite] = dungeon.player.dynamite_fast;
            player_totals[type_hat_life] = -1;
            player_totals[type_bad_food] = -1;
            player_totals[type_spd_boots] = dungeon.player.speed_boots;
            player_totals[type_ext_fairy] = 0;
            if (dungeon.player.collected_extra_fairy_bag)
                player_totals[type_ext_fairy] = 1;
        }

        /// <summary>
        /// Returns the price for an item at a given owned count: scaled items multiply their base
        /// by 1.25 once per owned level and truncate at every step, and any unlisted type costs 0.
        /// </summary>
        private int getCost(int type, int current_count)
        {
            int cost = 0;
            switch (type)
            {
                case type_bag_dynamite:
                    // For example, the bag costs 3000 with none owned, 3750 with one, and 4687
                    // with two (3750 * 1.25 = 4687.5, truncated).
                    cost = 3000;
                    for (int i = 0; i < current_count; i++)
                        cost = (int)(cost * 1.25f);
                    break;
                case type_strength_dynamite:
                    cost = 2000;
                    for (int i = 0; i < current_count; i++)
                        cost = (int)(cost * 1.25f);
                    break;
                case type_fast_dynamite:
                    cost = 2500;
                    for (int i = 0; i < current_count; i++)
                        cost = (int)(cost * 1.25f);
                    break;
                case type_spd_boots:
                    cost = 2000;
                    for (int i = 0; i < current_count; i++)
                        cost = (int)(cost * 1.25f);
                    break;
                case type_ext_fairy:
                    cost = 5000;
                    break;
                // Food and life have fixed prices, so their -1 count from updateTotals does not
                // matter here.
                case type_bad_food:
                    cost = 25;
                    break;
                case type_hat_life:
                    cost = 100;
                    break;
            }
            return cost;
        }

        /// <summary>
        /// Draws pedestals, buy squares and still-available items, but only when the shop's own
        /// cell is inside the camera box.
        /// </summary>
        public override void draw(List<DrawData> layer, GameTime game_time)
        {
            // pedistals[1] is used here just to hold the shop's screen position for the culling
            // test; the loop below overwrites it with its pedestal position.
            pedistals[1].draw_position = Camera.DrawPosition(position_prev, position_current, position_next, position_lerp);
            Point draw_position = new Point();
            draw_position.X = (int)pedistals[1].draw_position.X;
            draw_position.Y = (int)pedistals[1].draw_position.Y;

            if (!Camera.camera_box.Contains(draw_position))
                return;

            for (int i = 0; i < buy_position.Length; i++)
            {
                pedistals[i].draw_position = Camera.DrawPosition(Point.Zero, item_position[i], Point.Zero, 0f);
                layer.Add(pedistals[i]);

                buy_squares[i].draw_position = Camera.DrawPosition(Point.Zero, buy_position[i], Point.Zero, 0f);

                // Buy squares go to the dungeon's floor layer so that they sit under the pieces
                // drawn into layer.
                dungeon.layer_floor.Add(buy_squares[i]);

                int count = -1;
                count = player_totals[i];
                // Only items still below their cap get a torch light and an item sprite; an
                // emptied pedestal stays drawn without them.
                if (count < max_buyable[i])
                {
                    lights[i].draw_position = pedistals[i].draw_position;
                    dungeon.layer_torch.Add(lights[i]);
                    items_for_sale[i].draw_position = pedistals[i].draw_position;
                    items_for_sale[i].draw_position.Y += 1f;
                    layer.Add(items_for_sale[i]);
                }

            }


        }

        /// <summary>
        /// Steps of the purchase flow driven by update.
        /// </summary>
        private enum SHOP_STATE
        {
            NOTHING,
            ON_SQUARE,
            SHOW_NOTE
        }

    }
}
