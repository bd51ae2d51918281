using Microsoft.Xna.Framework;

namespace DralaTra { public struct Notification { public Vector2 position, origin; public string text; public Color color; public bool finished_moving; public float life; } }
