/*
 * Shows a purchase prompt over a slideshow of eight screenshots loaded in intialize. Every five
 * seconds update moves the first screenshot to the end of the list, and draw always shows the one
 * at index 1, so the picture changes. A opens the marketplace when purchasing is allowed and B
 * leaves; an exception in update, or coming back after the marketplace, exits the scene.
 */
using DorlaLin;
using DorlaLin.ControlManager;
using DorlaLin.Graphics;
using DorlaLin.SceneManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using System;
using System.Collections.Generic;

namespace DralaTra.Menus
{
	public class BuyScreen : Scene
	{
		private Texture2D buy_screen;
		private SpriteBatch sb;
		private Controller controller;
		private List<Texture2D> screen_shots;
		private Vector2 left_ss = new Vector2(0, 350), center_ss = new Vector2(960, 350), right_ss = new Vector2(1920, 350);
		private Vector2 center;
		private double timer = 0d;
		public static bool act = false;
		private bool purchased_screen = false;
		public BuyScreen(Game game, ContentManager main)
			: base(game, main)
		{
			this.handle_loading_screen = true;
		}
		public override void intialize()
		{
			act = true;
			this.sb = new SpriteBatch(this.game.GraphicsDevice);
			this.buy_screen = this.scene_content.Load<Texture2D>("buyscreen/HUD_CallToAction");
			screen_shots = new List<Texture2D>(9);
			for (int i = 0; i < 8; i++)
			{
				screen_shots.Add(this.scene_content.Load<Texture2D>("buyscreen/ss" + i));
			}
			// The draw origin is the centre of the first screenshot, so each screenshot is centred
			// on center_ss as if it had that same size.
			center = new Vector2(screen_shots[0].Bounds.Center.X, screen_shots[0].Bounds.Center.Y);
			this.controller = ControlManagerXbox.getMainController;
		}
		public override void onExit()
		{
			this.scene_content.Unload();
			act = false;
			GC.Collect();
		}
		public override void update(GameTime game_time)
		{
			try
			{
				// Nothing advances while the system guide is open, so the exit after a purchase
				// waits until the marketplace closes.
				if (Guide.IsVisible) return;
				if (purchased_screen)
				{
					this.game_manager.exitScene();
					return;
				}

				this.timer += game_time.ElapsedGameTime.TotalSeconds;
				if (this.timer > 5.0)
				{
					Texture2D temp = this.screen_shots[0];
					this.screen_shots.RemoveAt(0);
					this.screen_shots.Add(temp);
					// Subtracting keeps the overshoot: a timer of 5.02 becomes 0.02 rather than 0.
					this.timer -= 5.0;
				}

				if (controller.A == BUTTONSTATE.PRESSED && controller.GamerPrivileges.AllowPurchaseContent)
				{
					this.purchased_screen = true;
					Guide.ShowMarketplace(controller.ControllerIndex);
				}
				else if (controller.B == BUTTONSTATE.PRESSED)
				{
					this.game_manager.exitScene();
				}
			}
			catch
			{
				this.game_manager.exitScene();
			}
		}
		public override void draw(GameTime game_time)
		{
			try
			{
				game.GraphicsDevice.Clear(Color.White);
				sb.Begin();
				sb.Draw(this.buy_screen, ScreenManager.Screen, Color.White);
				sb.Draw(this.screen_shots[1], this.center_ss, null, Color.White, 0f, this.center, 1f, SpriteEffects.None, 0f);
				sb.End();
			}
			catch
			{
				// A failed draw sets purchased_screen, which makes the next update exit the scene.
				this.purchased_screen = true;
			}
		}
	}
}
