using DralaTra;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
// mimic the basic particle but include sprite updating
namespace DralaTra
{
    /// <summary>
    /// Lifetime comes from the sprite's animation, not from life: updateParticle reports removal
    /// once sprite.running goes false.
    /// </summary>
    class FairyParticle : Particle
    {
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
        public override void setParticle(Sprite sprite, float life, float scale, float scale_decay, float rotation_change, float rotation, Vector2 pos, Vector2 force, Color color, float color_decay)
        {
            // rotation and rotation_change are not stored, and has_light and lit_sprite keep
            // whatever values they already had.
            this.sprite = sprite;
            this.scale_decay = scale_decay;
            this.color_decay = color_decay;
            this.life = life;
            this.scale = scale;
            this.rel_position = pos;
            this.force = force;
            this.color = color;
            // Starting the sprite here matters because updateParticle ends the particle as soon as
            // sprite.running is false.
            this.sprite.startSprite();
        }
        /// <summary>
        /// Updates the particle
        /// </summary>
        /// <param name="time">Time taken since last update call</param>
        /// <returns>Returns if the particle should be removed</returns>
        public override bool updateParticle(float time)
        {
            
            // Only the sprite advances; life, scale, color, rotation and force are never applied.
            this.sprite.update(time);
            return !(this.sprite.running);
        }
        /// <summary>
        /// Basic draw method for the particle
        /// </summary>
        /// <param name="sb">spritebatch</param>
        public override void draw(SpriteBatch sb)
        {
            // Only the position is pushed; the sprite draws with its own color, scale and
            // rotation.
            sprite.position = Camera.worldToScreenPosition(rel_position);
            sprite.draw(sb);
        }
        /// <summary>
        /// Draws the lit sprite
        /// </summary>
        /// <param name="sb">spritebatch</param>
        public override void drawLight(SpriteBatch sb)
        {
            if (!this.has_light)
                return;
            // The lit sprite gets only a position; light_scale_offset and color are not applied
            // here.
            this.lit_sprite.position = Camera.worldToScreenPosition(this.rel_position);
            this.lit_sprite.draw(sb);
        }
    }
}
