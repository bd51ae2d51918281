/*
 * Defines a renderer component with a render flag, a color, a game object field and a draw layer
 * limited to 0 through 29. The Layer setter is the only member with logic. The constructor and the
 * Component and DrawableComponent members have empty bodies, so nothing is stored or drawn yet.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorlaLin.Graphics
{
    class Renderer : DrawableComponent, Component
    {
        public bool render;
        private int layer;
        public int Layer {
            get { return layer;}
            set
            {
                // Only 0 to 29 are accepted: 29 is stored, while 30 or -1 throws before the field
                // changes.
                if (value > 29 || value < 0)
                    throw new ArgumentOutOfRangeException("Layer was out of range. 0 <= layer < 30");

                layer = value;
            }
        }
        public Color color;

        public GameObject game_object;
        public Renderer(GameObject game_object)
        {

        }

        #region Component Members

        void Component.intialize()
        {
            
        }

        void Component.update(GameTime game_time)
        {
            
        }

        #endregion

        #region DrawableComponent Members

        void DrawableComponent.draw(Transform2D transform)
        {
            
        }

        #endregion
    }
}
