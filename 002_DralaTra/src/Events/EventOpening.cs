/*
 * A full-screen black overlay that fades out after the event is first triggered by position.
 * onCreation builds the overlay sprite and camera controls. onPositionActivate makes it opaque
 * once. update lowers its alpha and reports true once the 31.5 s timer is spent, and onDeactivate
 * marks the event completed so it can't start again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace DralaTra.Events
{
    public class EventOpening : BaseEvent
    {
        DrawData pixel;
        CameraControls cc;
        float val;
        /// <summary>
        /// Seconds counted down by update; nothing shown resets it.
        /// </summary>
        double time = 31.5;
        public EventOpening(Dungeon dungeon)
            : base(dungeon)
        {
            this.activate_events = new Color(0, 19, 0);
        }

        public override void onCreation(ContentManager content)
        {
            this.cc = new CameraControls(this);
            this.cc.camrea_darkness = 255;
            // 255/16 = 15.9375.
            this.cc.camera_speed = 255f / 16f;

            //pixel sprite
            this.pixel = new DrawData();
            this.pixel.draw_position = Vector2.Zero;
            // A single black pixel stretched over the screen rectangle.
            this.pixel.sprite = new Sprite(Game1.pixel, 1, 1f, new Rectangle[] { DorlaLin.Graphics.ScreenManager.Screen }, new Vector2[] { Vector2.Zero }, false, 0f, 1f, 00, Color.Black, "pixle");
        }

        /// <summary>
        /// Refuses while running or after completion. It starts the fade fully opaque and re-reads
        /// the screen rectangle, which may differ from the one taken at creation.
        /// </summary>
        public override bool onPositionActivate(GameTime game_time, Point position, Room room)
        {
            if (this.Active || this.event_completed)
            {
                return false;
            }
            this.val = 255f;
            this.Active = true;

            this.pixel.sprite.setFrames(new Rectangle[] { DorlaLin.Graphics.ScreenManager.Screen });
            return true;
        }

        public override bool update(GameTime game_time)
        {
            time -= game_time.ElapsedGameTime.TotalSeconds;
            // Alpha falls 20 per second, so 255 reaches 0 after 12.75 s; the overlay stays clear
            // for the rest of the timer.
            val = MathHelper.Clamp(val - (float)game_time.ElapsedGameTime.TotalSeconds * 20f, 0f, 255f);
            this.pixel.sprite.color.A = (byte)val;
            return time < 0;
        }

        /// <summary>
        /// Setting completed is what blocks onPositionActivate from re-triggering.
        /// </summary>
        public override void onDeactivate(GameTime game_time)
        {
            this.Active = false;
            this.event_completed = true;
        }

        public override void draw(GameTime game_time)
        {
            // Adds the overlay to the dungeon's death layer every draw call.
            this.dungeon.layer_deaths.Add(pixel);
        }
    }
}
