using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace DorlaLin
{
    /// <summary>
    /// The transform component for game objects. Animations, images and sounds are controlled by this class.
    /// </summary>
    class Transform2D {

        /// <summary>
        /// Position of the Component.
        /// </summary>
        public Vector2 position;

        /// <summary>
        /// The scale equals how big the object is. The scale does not change the members with in the component, just how they are visaully represented.
        /// </summary>
        public Vector2 scale;

        /// <summary>
        /// The rotation of the component, that is in relation to rotating all animation frames with in the component in the (Z axis).
        /// </summary>
        public float rotation;

        /// <summary>
        /// Creates a transform 2D object from the x and y values of position.
        /// </summary>
        /// <param name="x_pos">The x value of position in the transform 2D.</param>
        /// <param name="y_pos">The y value of position in the transform 2D.</param>
        public Transform2D(float x_pos, float y_pos) {

            // Constructors that omit them set scale to (1, 1) and rotation to 0.
            this.position = new Vector2();
            // position and scale are public Vector2 fields, not properties, so single components
            // can be set in place as here; turning them into properties would break writes such as
            // position.X = value.
            this.position.X = x_pos;
            this.position.Y = y_pos;
            this.scale = new Vector2();
            this.scale.X = 1;
            this.scale.Y = 1;
            // Transform2D is a class, so every holder of one instance sees the same position,
            // scale and rotation.
            this.rotation = 0;
        }

        /// <summary>
        /// Creates a transform 2D object from another Vector.
        /// </summary>
        /// <param name="position">A vector 2 object that gets assigned to the position member.</param>
        public Transform2D(Vector2 position) {

            // Vector2 is a struct, so this stores a copy; later changes to the caller's vector do
            // not reach the transform.
            this.position = position;
            this.scale = new Vector2();
            this.scale.X = 1;
            this.scale.Y = 1;
            this.rotation = 0;
        }

        /// <summary>
        /// Creates a transform 2D object from another Point.
        /// </summary>
        /// <param name="position">A Point object that gets assigned to the position member.</param>
        public Transform2D(Point position) {

            this.position = new Vector2();
            // Integer Point coordinates convert to float; values above 16,777,216 may lose
            // precision.
            this.position.X = position.X;
            this.position.Y = position.Y;
            this.scale = new Vector2();
            this.scale.X = 1;
            this.scale.Y = 1;
            this.rotation = 0;
        }

        /// <summary>
        /// Creates a transform 2D object from the x and y values of position and a single value for scale.
        /// </summary>
        /// <param name="x_pos">The x value of position in the transform 2D.</param>
        /// <param name="y_pos">The y value of position in the transform 2D.</param>
        /// <param name="scale">A single value to place in the x and y values of scale.</param>
        public Transform2D(float x_pos, float y_pos, float scale) {

            this.position = new Vector2();
            this.position.X = x_pos;
            this.position.Y = y_pos;
            this.scale = new Vector2();
            // One value sets a uniform scale; 2 gives (2, 2).
            this.scale.X = scale;
            this.scale.Y = scale;
            this.rotation = 0;
        }

        /// <summary>
        /// Creates a transform 2D object from the x and y values of position and a different value for scale's x and y respectivly.
        /// </summary>
        /// <param name="x_pos">The x value of position in the transform 2D.</param>
        /// <param name="y_pos">The y value of position in the transform 2D.</param>
        /// <param name="x_scale">A single value to place in the x value of scale.</param>
        /// <param name="y_scale">A single value to place in the y value of scale.</param>
        public Transform2D(float x_pos, float y_pos, float x_scale, float y_scale) {

            this.position = new Vector2();
            this.position.X = x_pos;
            this.position.Y = y_pos;
            this.scale = new Vector2();
            // Scale values are stored as given, with no check for zero or negative.
            this.scale.X = x_scale;
            this.scale.Y = y_scale;
            this.rotation = 0;
        }

        /// <summary>
        /// Creates a transform 2D object from an existing Vector 2 and a single value for scale.
        /// </summary>
        /// <param name="position">A instance of Vector2 to set to position.</param>
        /// <param name="scale">A single value to place in the x and y values of scale.</param>
        public Transform2D(Vector2 position, float scale) {

            this.position = position;
            this.scale = new Vector2();
            this.scale.X = scale;
            this.scale.Y = scale;
            this.rotation = 0;
        }

        /// <summary>
        /// Creates a transform 2D object from an existing Vector 2.
        /// </summary>
        /// <param name="position">A instance of Vector2 to set to position.</param>
        /// <param name="scale">A instance of Vector2 to set to scale.</param>
        public Transform2D(Vector2 position, Vector2 scale) {

            this.position = position;
            // Both vectors are copied, so the caller's scale vector stays independent of this
            // transform.
            this.scale = scale;
            this.rotation = 0;
        }

        /// <summary>
        /// Creates a transform 2D object from the x and y values of position and a different value for scale's x and y respectivly as well as rotation.
        /// </summary>
        /// <param name="x_pos">The x value of position in the transform 2D.</param>
        /// <param name="y_pos">The y value of position in the transform 2D.</param>
        /// <param name="x_scale">A single value to place in the x value of scale.</param>
        /// <param name="y_scale">A single value to place in the y value of scale.</param>
        /// <param name="rotation">A single value to place rotation.</param>
        public Transform2D(float x_pos, float y_pos, float x_scale, float y_scale, float rotation) {

            this.position = new Vector2();
            this.position.X = x_pos;
            this.position.Y = y_pos;
            this.scale = new Vector2();
            this.scale.X = x_scale;
            this.scale.Y = y_scale;
            // Rotation is stored unchanged, with no wrapping to any range.
            this.rotation = rotation;
        }

        /// <summary>
        /// Creates a transform 2D object from an existing Vector 2 and a different values for the x and y respecitivly of the scale Vector 2.
        /// </summary>
        /// <param name="position">A instance of Vector2 to set to position.</param>
        /// <param name="x_scale">A single value to place in the x value of scale.</param>
        /// <param name="y_scale">A single value to place in the y value of scale.</param>
        /// <param name="rotation">A single value to place rotation.</param>
        public Transform2D(Vector2 position, float x_scale, float y_scale, float rotation) {

            this.position = position;
            this.scale = new Vector2();
            this.scale.X = x_scale;
            this.scale.Y = y_scale;
            this.rotation = rotation;
        }

        /// <summary>
        /// Creates a transform 2D object from an existing Vector 2.
        /// </summary>
        /// <param name="position">A instance of Vector2 to set to position.</param>
        /// <param name="scale">A instance of Vector2 to set to scale.</param>
        /// <param name="rotation">A single value to place in the x and y values of scale.</param>
        public Transform2D(Vector2 position, Vector2 scale, float rotation) {

            // Same copy rule as the other Vector2 constructors, with rotation set as well.
            this.position = position;
            this.scale = scale;
            this.rotation = rotation;
        }
    }
}
