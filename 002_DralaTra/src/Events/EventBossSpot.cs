/*
 * Runs an event that plays a dialogue and stays running until that dialogue reports finished and
 * the room's boss spotlight piece is dead. onCreation must run first to load the dialogue, and
 * onActivate finds the boss piece and then starts the dialogue.
 */
using System;
using DralaTra.Events;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using DorlaLin.Graphics;
using DralaTra.BoardPieces;
using DralaTra.BoardPieces.Boss_Spot;

namespace DralaTra.Events
{
    public class EventBossSpot : BaseEvent
    {
		string file_name;
		Dialogue dialog;
		bool has_audio;
		BossSpotlight boss_ref;
		public EventBossSpot(Dungeon dungeon, string file_name, bool has_audio) : base(dungeon)
		{
			this.file_name = file_name;
			this.has_audio = has_audio;
		}

		public override void onCreation(Microsoft.Xna.Framework.Content.ContentManager content)
		{
			this.Active = false;
			dialog = new Dialogue(file_name, content, has_audio);
		}

		public override void onActivate(GameTime game_time, Point position, Room room, Color activating_color)
		{
			foreach(var p in room.pieces_in_room)
			{
				// Takes the first piece in the room whose type code is 16.
				if(p.board_piece_type == 16)
				{
					boss_ref = (BossSpotlight)p;
					break;
				}
			}
			if (boss_ref == null) throw new ArgumentException("BossSpot was not in this room...");
			this.Active = true;
			dialog.startDialogue();
		}

		public override bool update(GameTime game_time)
		{
			// The dialogue is updated on every call, and the boss is only checked once the
			// dialogue returns true.
			return dialog.update(game_time) && boss_ref.isDead;
		}

		public override void onPlayerDeath(bool gameover)
		{
			this.Active = false;
			if(!dialog.isStoped) dialog.stopDialogue();
		}

		public override void onDeactivate(GameTime game_time)
		{
			this.event_completed = true;
			base.onDeactivate(game_time);
		}
	}
}
