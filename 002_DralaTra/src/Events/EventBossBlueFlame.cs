/*
 * Drives a boss encounter inside one room as a timed state machine. onPositionActivate runs once
 * per attempt: it finds the BossBlueFlame and the torches among the room's pieces, collects the
 * door switches and presses them down, puts the torches out and sets state LIGHTS_OUT. Each update
 * then moves through LIGHTS_OUT, LOCK, WAIT, DIALOG and FIGHT in turn and writes a level value to
 * room_ref.ModifyELevels. onCreation must run before update, since update uses both dialogues it
 * loads.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;
using DralaTra.BoardPieces;
using DralaTra.Pickups;

namespace DralaTra.Events
{
	public class EventBossBlueFlame : BaseEvent
	{
		enum STATE
		{
			LIGHTS_OUT,
			LOCK,
			WAIT,
			DIALOG,
			FIGHT,
			UNLOCK
		}
		STATE event_state;
		BossBlueFlame boss;
		List<Torch> torches;
		bool played_audio;
		double timer;
		List<ItemDoorSwitch> switches;
		/// <summary>
		/// Three cells in one column that start the lock when the player stands on any of them: X
		/// is 12*8 + 5 = 101 and Y runs from 9*8 + 6 = 78 to 80.
		/// </summary>
		Point[] lock_doors = new Point[] { 
			new Point(12*8 + 5, 9*8 + 6), 
			new Point(12*8 + 5, 9*8+7),
			new Point(12*8 + 5, 9*8+8)
		};
		Room room_ref;

		Dialogue dialog_lights_out;
		Dialogue dialog_crap;
		public EventBossBlueFlame(Dungeon dungeon)
			: base(dungeon)
		{
		}

		public override void onCreation(ContentManager content)
		{
			this.dialog_lights_out = new Dialogue("D48", content, true);
			this.dialog_crap = new Dialogue("D52", content, true);
		}

		public override bool onPositionActivate(GameTime game_time, Point position, Room room)
		{
			// An event that is already running or already finished ignores further activations, so
			// the setup below runs once per attempt.
			if (Active || event_completed) return false;

			this.room_ref = room;
			switches = new List<ItemDoorSwitch>(4);
			torches = new List<Torch>(9 * 2);
			Active = true;
			played_audio = false;
			foreach (BoardPiece piece in room.pieces_in_room)
			{
				if (piece.board_piece_type == BoardPiece.type_boss_blue_flame)
				{
					boss = (BossBlueFlame)piece;
				}
				else if (piece.board_piece_type == BoardPiece.type_torch)
				{
					torches.Add((Torch)piece);
				}
			}
			foreach (Pickup item in room.items_in_room)
			{
				// Pickups of type 21 are cast to ItemDoorSwitch and forced down, so the fight
				// starts with every collected switch pressed.
				if (item.type == 21)
				{
					switches.Add((ItemDoorSwitch)item);
					switches[switches.Count - 1].isDown = true;
				}
			}
			foreach (var light in torches)
			{
				light.lightState(false);
			}
			Game1.music_player.playSound("RoomLock");
			event_state = STATE.LIGHTS_OUT;

			return false;
		}

		public override bool update(GameTime game_time)
		{
			float temp = -6f;
			switch (event_state)
			{
				case STATE.LIGHTS_OUT:
					temp = -6f;
					timer += game_time.ElapsedGameTime.TotalSeconds;
					// played_audio keeps the lights-out dialogue from being restarted on every
					// frame after the first second.
					if (timer > 1.0 && !played_audio)
					{
						played_audio = true;
						this.dialog_lights_out.startDialogue();
					}
					if (this.dialog_lights_out.isRunning)
						dialog_lights_out.update(game_time);

					for (int i = 0; i < lock_doors.Length; i++)
					{
						if (dungeon.player.position_current == lock_doors[i])
						{
							event_state = STATE.LOCK;
							break;
						}
					}
					break;
				case STATE.LOCK:
					room_ref.lockRoom();
					event_state = STATE.WAIT;
					Game1.music_player.playSound("MBGrowl");
					this.dialog_lights_out.update(game_time);
					// The timer is cleared here so that WAIT measures its 2.5 seconds from the
					// lock rather than from activation.
					timer = 0d;
					break;
				case STATE.WAIT:
					temp = -6f;
					this.dialog_lights_out.update(game_time);
					timer += game_time.ElapsedGameTime.TotalSeconds;
					if (timer > 2.5)
					{
						timer = 0;
						temp = -6f;
						if (this.dialog_lights_out.isRunning)
							this.dialog_lights_out.stopDialogue();
						this.dialog_crap.startDialogue();
						event_state = STATE.DIALOG;
					}
					break;
				case STATE.DIALOG:
					this.dialog_crap.update(game_time);
					if (this.dialog_crap.isStoped)
					{
						event_state = STATE.FIGHT;
						boss.activateBoss(room_ref);
						Game1.music_player.playSound("MBMad");
						Game1.music_player.changeSong("Boss", 0);
					}
					break;
				case STATE.FIGHT:
					temp = -6f;
					int count = 0;
					for (int i = 0; i < switches.Count; i++)
					{
						if (switches[i].isDown)
							count++;
					}
					// Torches are lit and the level value is 2 only while every switch is down;
					// any raised switch puts them all out and sets -6. With no switches found, 0
					// equals 0, so the torches stay lit.
					if (switches.Count == count)
					{
						temp = 2f;
						foreach (var light in this.torches)
						{
							light.lightState(true);
						}
					}
					else
					{
						temp = -6f;
						foreach (var light in this.torches)
						{
							light.lightState(false);
						}
					}
					// A boss that is attacking while all switches are down is forced into
					// DEACTIVATE.
					if (switches.Count == count && boss.bossAttacking())
					{
						boss.changeState(BossBlueFlame.BOSS_STATE_BLUE.DEACTIVATE);
					}
					if (boss.bossDead())
					{
						Game1.music_player.changeSong("PreBoss", 0);
					}
					room_ref.ModifyELevels = temp;
					// FIGHT writes ModifyELevels itself and returns early, so the write after the
					// switch is skipped; the result is true once the boss is dead.
					return boss.bossDead();
				case STATE.UNLOCK:
					temp = -6f;
					return boss.bossDead();
			}
			room_ref.ModifyELevels = temp;

			return false;
		}

		public override void onDeactivate(GameTime game_time)
		{
			Active = false;
			event_completed = true;
			room_ref.unlockRoom();
		}

		public override void onRoomChange(Room leaving_room, Room entering_room)
		{
			
		}
		/// <summary>
		/// event_completed stays false here, so a later onPositionActivate can start the encounter
		/// again from the beginning.
		/// </summary>
		public override void onPlayerDeath(bool gameover)
		{
			Active = false;
			room_ref.unlockRoom();
			if (this.dialog_lights_out.isRunning)
				this.dialog_lights_out.stopDialogue();
		}
	}
}
