/*
 * An internal enum for the phases of an event dialog, plus a public enum for an event's scope:
 * room, floor or all.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra.Events
{
    internal enum EVENT_DIALOG_STATE
    {
        INITIAL_PAUSE,
        PLAYING,
        MOVE_BACK,
        FINISHED
    }

    public enum EVENT_SIZE
    {
        ROOM,
        FLOOR,
        ALL
    }
}
