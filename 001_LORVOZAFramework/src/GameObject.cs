using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace DorlaLin
{
    //#####################
    /// <summary>
    /// Main super class for all game objects.
    /// </summary>
    //#####################
    class GameObject {

        public Transform2D transform;

        public GameObject(Transform2D transform) {
            // Transform2D is a class, so this shares the caller's instance rather than copying it.
            this.transform = transform;
        }
    }
}
