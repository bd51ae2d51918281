/*
 * Implements DrawableComponent with empty bodies; draw is explicit, so it can be reached only
 * through the interface.
 */
namespace DorlaLin {
    public class test : DrawableComponent{

        void DrawableComponent.draw(Transform2D transform) {
           
        }

        public void update(Microsoft.Xna.Framework.GameTime game_time) {
        }

        public void intialize() {
        }
    }
}
