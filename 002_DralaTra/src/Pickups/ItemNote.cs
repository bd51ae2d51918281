/*
 * Handles two collectable floor pickups: a rare coin that pays gold once and stays collected, and
 * a note tile that opens its text when the player steps onto it. Each update polls playerOnTop()
 * and reacts through the shared Dungeon object. The coin clears its floor's has_rare_coin flag
 * when collected, and resetPickup reads that flag, so the order of those calls decides whether the
 * coin comes back on reset.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorlaLin.Graphics;
using DralaTra.BoardPieces;

namespace DralaTra.Pickups
{
	class ItemRareCoin : Pickup
	{
		public ItemRareCoin(Dungeon dungeon, Point position, int id, int floor) : base (dungeon, position, id, floor)
		{
			this.type = type_rare_coin;
			// This amount is paid to the player through addGold when the coin is collected.
			this.item_value = 200;
			
			this.draw_pickup = new DrawData();
			this.draw_pickup.sprite = DralaTra.SpriteHolder.item_rare_treasure.copySprite();
			this.draw_pickup.sprite.startSprite();

			this.note_unlocked.X = (int)DralaTra.BASE_NOTE_ID_VALUES.PICKUP_RARE_1;
			this.notification.text = "Aquired a Rare Item";
		}

		public override bool update(GameTime game_time)
		{
			this.draw_pickup.sprite.update(game_time);
			
			// The collected check keeps the reward from being paid again while the player keeps
			// standing on the tile.
			if (!this.collected && this.playerOnTop()) {
				this.hasBeenCollected(game_time);
			
				// The floor argument of -1 is used with note_unlocked as the lookup key, where
				// ItemNote passes its own position and floor.
				this.dungeon.findNote(this.note_unlocked, -1);
				
				Player player = this.dungeon.player;
				
				player.total_collected_rare_coin++;
			
				dungeon.floors[this.floor].has_rare_coin = false;
			
				player.addGold(this.item_value);
				return true;
			}
			return false;
		}
		
		public override void resetPickup(bool gameover) {
			// The coin is only restored if its floor still has it, so a coin already collected
			// stays gone after a reset.
			if (dungeon.floors[this.floor].has_rare_coin) {
				base.resetPickup(gameover);
			}
		}

		public override void draw(List<DrawData> layer) {
			this.draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, this.position, Point.Zero, 0);
			layer.Add(this.draw_pickup);
		}
	}
	class ItemNote : Pickup
	{
		public int id_text;
		private bool player_ontop;
		private bool player_read_note;

		public ItemNote(Dungeon dungeon, Point position, int id, int floor) : base (dungeon, position, id, floor)
		{
			this.type = type_note;
			this.item_value = 0;
			this.floor = floor;
			this.draw_pickup = new DrawData();
			this.draw_pickup.sprite = DralaTra.SpriteHolder.item_note;
		}

		public override bool update(GameTime game_time) {
			if (this.playerOnTop()) {
				if (this.dungeon.note_player_pressed_A) {
					return false;
				}
				// player_ontop latches after the first frame on the tile, so dungeon.setNote is
				// set once per visit rather than every frame, and it clears again when the player
				// steps off.
				if (this.player_ontop) {
					return false;
				}
				dungeon.setNote = this.dungeon.findNote(this.position, this.floor);
				this.player_ontop = true;
			} else {
				this.player_ontop = false;
			}
			return false;
		}

		public override void draw(List<DrawData> layer) {
			this.draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, this.position, Point.Zero, 0);
			layer.Add(this.draw_pickup);
		}
	}
}
