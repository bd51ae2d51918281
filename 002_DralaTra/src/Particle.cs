using DralaTra;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace DralaTra
{
    /// <summary>
    /// This class is the particle that will be updated for all items in the particle_container in the DungeonParticle manager class 
    /// </summary>
    class Particle
    {
        /// <summary>
        /// Sprite used for drawing
        /// </summary>
        public Sprite sprite;
        /// <summary>
        ///  Lit version of the sprite for drawing.
        /// </summary>
        public Sprite lit_sprite;
        /// <summary>
        ///  Does this particle have a light?
        /// </summary>
        public bool has_light;
        /// <summary>
        /// The current rotation of the sprite
        /// </summary>
        public float rotation;
        /// <summary>
        /// The change in rotation over time that will be added to the particles rotation
        /// </summary>
        public float rotation_decay;
        /// <summary>
        /// Current scale of the sprite
        /// </summary>
        public float scale;
        /// <summary>
        /// Optional scale offset i.e. if the sprite is 20 X 20 and the light is 40 X 40, i.e. scale is 1.0 then the light scale if the offset is 2X the sprite scale size
        /// </summary>
        public float light_scale_offset;
        /// <summary>
        /// The change in scale over time that will be added to the particles scale
        /// </summary>
        public float scale_decay;
        /// <summary>
        /// Total life time for this particle
        /// </summary>
        public float life;
        /// <summary>
        /// The position of the sprite relative to the world
        /// </summary>
        public Vector2 rel_position;
        /// <summary>
        /// The color of the sprite
        /// </summary>
        public Color color;
        /// <summary>
        /// The change in the color over time that will be applied to the particles total
        /// </summary>
        public float color_decay;
        /// <summary>
        /// If the particle is a dust or projectile then they can have a force applied to them
        /// </summary>
        public Vector2 force;
        /// <summary>
        /// Sets the particle for normal use
        /// </summary>
        /// <param name="sprite">Sprite being used</param>
        /// <param name="life">Life of the particle in seconds</param>
        /// <param name="scale">Scale on which it will be drawn</param>
        /// <param name="scale_decay">How much the scale will decay over time</param>
        /// <param name="rotation_change">Amount of rotation in radians to apply over time</param>
        /// <param name="rotation">Positive or negative rotation being applied</param>
        /// <param name="pos">Position relative to the world</param>
        /// <param name="force">Force to apply to the particle</param>
        /// <param name="color">color to use on the sprite</param>
        /// <param name="color_decay">Amount to decay the total color over time</param>
        public virtual void setParticle(Sprite sprite, float life,float scale, float scale_decay, float rotation_change,float rotation, Vector2 pos,Vector2 force, Color color, float color_decay)
        {
            this.rotation = rotation;
            this.rotation_decay = rotation_change;
            // This clears the light flag so a reused particle doesn't draw its old light;
            // lit_sprite is left as is and drawLight ignores it. Neither overload sets
            // light_scale_offset, so it keeps its last assigned value (0 for a new instance).
            this.has_light = false;
            this.sprite = sprite;
            this.scale_decay = scale_decay;
            this.color_decay = color_decay;
            this.life = life;
            this.scale = scale;
            this.rel_position = pos;
            this.force = force;
            this.color = color;
        }
        /// <summary>
        /// Sets the particle for normal use
        /// </summary>
        /// <param name="sprite">Sprite being used</param>
        /// <param name="light">light sprite being used</param>
        /// <param name="life">Life of the particle in seconds</param>
        /// <param name="scale">Scale on which it will be drawn</param>
        /// <param name="scale_decay">How much the scale will decay over time</param>
        /// <param name="rotation_change">Amount of rotation in radians to apply over time</param>
        /// <param name="rotation">Positive or negative rotation being applied</param>
        /// <param name="pos">Position relative to the world</param>
        /// <param name="force">Force to apply to the particle</param>
        /// <param name="color">color to use on the sprite</param>
        /// <param name="color_decay">Amount to decay the total color over time</param>
        public virtual void setParticle(Sprite sprite, Sprite light, float life, float scale, float scale_decay, float rotation_change, float rotation, Vector2 pos, Vector2 force, Color color, float color_decay)
        {
            this.rotation = rotation;
            this.rotation_decay = rotation_change;
            this.lit_sprite = light;
            this.has_light = true;
            this.sprite = sprite;
            this.scale_decay = scale_decay;
            this.color_decay = color_decay;
            this.life = life;
            this.scale = scale;
            this.rel_position = pos;
            this.force = force;
            this.color = color;
        }
        /// <summary>
        /// Updates the particle
        /// </summary>
        /// <param name="time">Total time</param>
        /// <returns>Returns if the particle needs to be removed</returns>
        public virtual bool updateParticle(float time)
        {
            // Scale shrinks linearly and is held within 0..10. For example, 1.0 with decay 0.5
            // over 0.1 s gives 0.95.
            scale = MathHelper.Clamp(scale-scale_decay*time,0,10);
            // color_decay is the fraction of full alpha lost per second. With decay 1 and time
            // 0.016, A goes 255 -> 250.92 -> 250 after the byte cast truncates. Clamping before
            // the cast keeps the value from wrapping around as a byte.
            color.A = (byte)MathHelper.Clamp(color.A - color_decay * time * 255, 0, 255);
            // R, G and B are forced equal to A, keeping the color premultiplied for XNA's default
            // blending. Any tint passed to setParticle becomes grey after the first update.
            color.B = color.A;
            color.R = color.A;
            color.G = color.A;
            // rotation_decay is added each update, as radians per second.
            rotation += time*rotation_decay;
            // life counts down in seconds, and removal happens at zero or below, so a life of 0 is
            // removed on the first update.
            life -= time;
            // force is used as a velocity in world units per second, not as an acceleration.
            rel_position += force*time;
            if (life <= 0)
                return true;
            return false;
        }
        /// <summary>
        /// Basic draw method for the particle
        /// </summary>
        /// <param name="sb">spritebatch</param>
        public virtual void draw(SpriteBatch sb)
        {
            // The particle owns color, scale and rotation and writes them onto the sprite on every
            // draw.
            sprite.color = color;
            sprite.Scale = scale;
            sprite.rotation = rotation;
            // rel_position stays in world coordinates; the conversion happens at draw time so
            // camera movement is respected.
            sprite.position = Camera.worldToScreenPosition(rel_position);
            sprite.draw(sb);
        }
        /// <summary>
        /// Draws the lit sprite
        /// </summary>
        /// <param name="sb">spritebatch</param>
        public virtual void drawLight(SpriteBatch sb)
        {
            if (!has_light)
                return;
            lit_sprite.color = color;
            // Light scale is the particle scale times the offset. For example, 1.0 * 2 draws the
            // light at 2.0.
            lit_sprite.Scale = scale*light_scale_offset;
            lit_sprite.rotation = rotation;
            lit_sprite.position = Camera.worldToScreenPosition(rel_position);
            lit_sprite.draw(sb);
        }
    }
}
