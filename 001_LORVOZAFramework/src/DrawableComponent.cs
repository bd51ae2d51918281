/*
 * Extends Component so that implementers also draw themselves from a Transform2D.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace DorlaLin {
    interface DrawableComponent : Component {

        void draw(Transform2D transform);
    }
}
