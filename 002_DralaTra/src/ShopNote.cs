/*
 * Builds and draws a shop screen that offers a unit or an item, with a header, subtitle,
 * word-wrapped body text and optional Buy and Cancel prompts. The constructor lays out positions
 * from ScreenManager and wraps the body once through calc_text. Every frame, update animates the
 * offered unit or item and draw lays the positions out again before drawing. Positions and button
 * sprites are static, so every ShopNote shares them and each new one overwrites them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DralaTra.Pickups;

namespace DralaTra
{
	public class ShopNote : BaseNote
	{
		#region Fonts */
		private DrawFont header;
		private DrawFont body;
        private DrawFont sub_title;
		#endregion

		#region HUD Buttons */
		public bool but_buy;
		public bool but_exit;
		/// <summary>
		/// Static, so building a new ShopNote replaces the button sprites that every other instance
		/// draws.
		/// </summary>
		private static Sprite but_a;
		private static Sprite but_b;

        private static Rectangle body_size;
		private static Vector2 header_position;
		private static Vector2 subtitle_position;
		private static Vector2 body_position;
		private static Vector2 but_buy_position;
		private static Vector2 but_exit_position;
		private static Vector2 but_exit_txt_position;
		private static Vector2 but_buy_txt_position;
		private Vector2 buy_origin;
		private Vector2 exit_origin;
		
		// Text
		private static string but_a_txt = "Buy";
		private static string but_b_txt = "Cancel";
		#endregion
        #region Unit to Sell Variables
        /// <summary>
        /// The unit (NPC, Enemy, etc.) we will be offering to sell the player.
        /// </summary>
        public BoardPiece unit_ref;
        #endregion
        #region Pickup to Sell Variables
        /// <summary>
        /// The pickup (Item) we will be offering to sell the player.
        /// </summary>
        public Pickup item_ref;
        #endregion
		/// <summary>
		/// has_buy and has_exit decide whether the Buy and Cancel prompts are drawn. Either ref may
		/// be null; update skips a null one.
		/// </summary>
		public ShopNote(DrawFont header, DrawFont subtitle, DrawFont body,bool has_buy, bool has_exit, BoardPiece unit_ref, Pickup item_ref) : base((int)BASE_NOTE_ID_VALUES.SHOP_NOTE) {
            this.unit_ref = unit_ref;
            this.item_ref = item_ref;

			this.header = header;

			this.sub_title = subtitle;

			this.body = body;
			
			this.but_buy = has_buy;
			this.but_exit = has_exit;
			
			// These static layout values are computed again in draw every frame, so any change
			// here also has to be made there.
			ShopNote.header_position.X = DorlaLin.Graphics.ScreenManager.ScreenCenter.X;
			ShopNote.header_position.Y = DorlaLin.Graphics.ScreenManager.TileSafeArea.Top + 100;

			ShopNote.subtitle_position.X = DorlaLin.Graphics.ScreenManager.ScreenCenter.X;
			ShopNote.subtitle_position.Y = DorlaLin.Graphics.ScreenManager.TileSafeArea.Top + 150;
			
			ShopNote.body_position.X = DorlaLin.Graphics.ScreenManager.ScreenCenter.X - 400;
			ShopNote.body_position.Y = DorlaLin.Graphics.ScreenManager.TileSafeArea.Top + 225;
			ShopNote.body_size.X = (int)body_position.X;
			ShopNote.body_size.Y = (int)body_position.Y;
			// The 800 width is the wrap limit that calc_text uses for the body text.
			ShopNote.body_size.Width = 800;
			ShopNote.body_size.Height = 500;
			
			ShopNote.but_buy_position.X = DorlaLin.Graphics.ScreenManager.ScreenCenter.X - 400;
			ShopNote.but_buy_position.Y = DorlaLin.Graphics.ScreenManager.TileSafeArea.Bottom + 100;
			but_buy_txt_position = but_buy_position;
			but_buy_txt_position.X += 45;
			
			ShopNote.but_exit_position.X = DorlaLin.Graphics.ScreenManager.ScreenCenter.X + 250;
			ShopNote.but_exit_position.Y = DorlaLin.Graphics.ScreenManager.TileSafeArea.Bottom + 100;
			but_exit_txt_position = but_exit_position;
			but_exit_position.X += 45;

			ShopNote.but_a = HUD.action_button_a.copySprite();
			ShopNote.but_b = HUD.button_b.copySprite();
			
			but_a.color = Color.White;
			but_b.color = Color.White;
			// Half the measured size with X set to zero makes the label start at its position and
			// sit centred on it vertically.
			buy_origin = body.font.MeasureString(but_a_txt) / 2;
			buy_origin.X = 0;
			exit_origin = body.font.MeasureString(but_b_txt) / 2;
			exit_origin.X = 0;
			this.calc_text(body, body_size);
		}

		/// <summary>
		/// Rewrites font.text in place, breaking each existing line at word boundaries wherever the
		/// scaled word widths would exceed text_box.Width. It returns without changes when font is
		/// null.
		/// </summary>
		private void calc_text(DrawFont font, Rectangle text_box)
		{
			string text;
			float max_width = 0;
			
			// If we don't have a font to check against, just return.
			if (font == null)
				return;
			
			string[] split_lines = font.text.Split('\n');
			
			text = "";
			
			// Check through each line to see if any of them are proper length.
			for (int i = 0; i < split_lines.Length; ++i)
			{
				// Check through each word to see if they are proper length.
				string[] split_words = split_lines[i].Split(' ');
				float width = 0;
				
				for (int j = 0; j < split_words.Length; ++j)
				{
					// Each word is measured with its trailing space and scaled by the font's
					// scale, to match how it is drawn.
					Vector2 word = font.font.MeasureString(split_words[j] + " ") * font.scale;
					
					// If the width is greater than the text box, add a newline.
					if (width + word.X > text_box.Width)
					{
						if (width > max_width)
							max_width = width;
						// The new line starts counting from one space width before the word is
						// added. For example, with a box width of 800 and words 300 wide, the
						// widths run 300, 600, and the third word (900) wraps.
						width = font.font.MeasureString(" ").X;
						text = text + "\n" + split_words[j] + " ";
						width += word.X;
					}
					else
					{
						text = text + split_words[j] + " ";
						width += word.X;
						if (width > max_width) {
							max_width = width;
						}
					}
				}
				// Each original line ends with a newline, so existing line breaks in the text are
				// kept.
				text += "\n";
			}
			
			// This drops the last word's trailing space and the final newline. An empty text
			// becomes " \n" by this point and ends as an empty string.
			text = text.Remove(text.Length - 2);
			font.text = text;
		}
		/// <summary>
		/// Access this Note's data to see if the specific Note is this Note.
		/// </summary>
		/// <param name='location'>
		/// Provide Both X and Y location if it is a Note with one.
		/// </param>
		/// <param name='floor'>
		/// Provide the floor if it is a Note with one.
		/// </param>
		public override bool isThisNote(Point location, int floor) {
			// Always false, so a lookup by location and floor never matches a shop note.
			return false;
		}

		#region Global Methods */
		/// <summary>
		/// Updating the offered unit or item here keeps its sprite animating while the shop screen
		/// is open.
		/// </summary>
		public override void update(GameTime game_time) {
            if (this.unit_ref != null) {
                this.unit_ref.update(game_time);
            }
            if (this.item_ref != null) {
                this.item_ref.update(game_time);
            }
		}
		/// <summary>
		/// paper_top_corner and centered are not used; all layout comes from ScreenManager, so the
		/// note follows screen size changes.
		/// </summary>
		public override void draw(SpriteBatch sb, Vector2 paper_top_corner, float centered) {
			ShopNote.header_position.X = DorlaLin.Graphics.ScreenManager.ScreenCenter.X;
			ShopNote.header_position.Y = DorlaLin.Graphics.ScreenManager.TileSafeArea.Top + 100;

			ShopNote.subtitle_position.X = DorlaLin.Graphics.ScreenManager.ScreenCenter.X;
			ShopNote.subtitle_position.Y = DorlaLin.Graphics.ScreenManager.TileSafeArea.Top + 160;
			
			ShopNote.body_position.X = DorlaLin.Graphics.ScreenManager.ScreenCenter.X - 400;
			ShopNote.body_position.Y = DorlaLin.Graphics.ScreenManager.TileSafeArea.Top + 235;
			ShopNote.body_size.X = (int)body_position.X;
			ShopNote.body_size.Y = (int)body_position.Y;
			
			this.header.drawHud(sb, header_position);
			this.sub_title.drawHud(sb, subtitle_position);
			this.body.drawHud(sb, body_position);
			
			if (this.but_buy) {
				// Button positions are taken from the bottom of the tile safe area, with the label
				// 35 pixels to the right of the button sprite.
				ShopNote.but_buy_position.X = DorlaLin.Graphics.ScreenManager.ScreenCenter.X - 400;
				ShopNote.but_buy_position.Y = DorlaLin.Graphics.ScreenManager.TileSafeArea.Bottom - 100;
				but_buy_txt_position = but_buy_position;
				but_buy_txt_position.X += 35;
				ShopNote.but_a.position = but_buy_position;
				but_a.draw(sb);
				sb.DrawString(body.font, but_a_txt, but_buy_txt_position, Color.White, 0, buy_origin, 1, SpriteEffects.None, 0);
			}
			if (this.but_exit) {
				ShopNote.but_exit_position.X = DorlaLin.Graphics.ScreenManager.ScreenCenter.X + 250;
				ShopNote.but_exit_position.Y = DorlaLin.Graphics.ScreenManager.TileSafeArea.Bottom - 100;
				but_exit_txt_position = but_exit_position;
				but_exit_txt_position.X += 35;
				ShopNote.but_b.position = but_exit_position;
				but_b.draw(sb);
				sb.DrawString(body.font, but_b_txt, but_exit_txt_position, Color.White, 0, exit_origin, 1, SpriteEffects.None, 0);
			}
		}
		#endregion
	}
}
