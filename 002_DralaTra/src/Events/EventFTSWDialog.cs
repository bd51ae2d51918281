/*
 * A room event tied to a dialogue file: onActivate remembers the room and starts the dialogue, and
 * each update checks every door switch in that room, unlocking or relocking it to match. Once the
 * player has left the room, update only runs the dialogue and returns its result. onRoomChange
 * completes the event when the dialogue has stopped and the room was last found unlocked.
 */
using DorlaLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using DralaTra.Pickups;
using Microsoft.Xna.Framework.Graphics;
namespace DralaTra.Events
{
	//Plays a dialog and keeps the room locked until all door switches are down.
	public class EventFTSWDialog : BaseEvent
	{
		private string file_name;
		private bool has_audio;
		private Dialogue dialog;
		private Room room_ref;
		private bool unlock;
		private bool left_room;

		public EventFTSWDialog(Dungeon dungeon, string file_name, bool has_audio) : base(dungeon)
		{
			this.file_name = file_name;
			this.has_audio = has_audio;
		}

		public override void onCreation(ContentManager content)
		{
			dialog = new Dialogue(file_name, content, has_audio);
		}

		public override void onActivate(GameTime game_time, Point position, Room room, Color activating_color)
		{
			room_ref = room;
			left_room = false;
			Active = true;
			dialog.startDialogue();
		}

		public override bool update(GameTime game_time)
		{
			if (left_room)
			{
				return dialog.update(game_time);
			}
			// A room with no switch pickups counts as unlocked; the lock is set every update, so a
			// switch that comes back up relocks the room.
			unlock = true;
			foreach (Pickup item in room_ref.items_in_room)
			{
				if (item.type == Pickup.type_button_switch)
				{
					ItemDoorSwitch door_switch = item as ItemDoorSwitch;
					if (door_switch.isDown == false)
					{
						unlock = false;
						break;
					}
				}
			}
			if (unlock)
			{
				room_ref.unlockRoom();
			}
			else
			{
				room_ref.lockRoom();
			}

			dialog.update(game_time);
			return false;
		}

		public override void onPlayerDeath(bool gameover)
		{
			// Death leaves the event incomplete and inactive and unlocks the room, so it can run
			// again.
			event_completed = false;
			Active = false;
			dialog.stopDialogue();
			HUD.stopSubTitle();
			room_ref.unlockRoom();
		}

		public override void onRoomChange(Room leaving_room, Room entering_room)
		{
			if (!Active || event_completed)
			{
				return;
			}

			if (dialog.isStoped == true && unlock == true)
			{
				Active = false;
				event_completed = true;
			}
			// Moving back into the same room does not set left_room.
			if (entering_room == room_ref)
			{
				return;
			}
			left_room = true;
		}

		public override void onDeactivate(GameTime game_time)
		{
			Active = false;
			event_completed = true;
			room_ref.unlockRoom();
			if (dialog.isRunning)
			{
				dialog.stopDialogue();
			}
		}
	}
}
