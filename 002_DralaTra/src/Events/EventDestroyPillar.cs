/*
 * An event whose dependency number is stored in the green channel of dependant_events and mapped
 * to a pillar index counting down from 3; activation defers entirely to BaseEvent.
 */
using DorlaLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DralaTra.BoardPieces;

namespace DralaTra.Events
{
    class EventDestroyPillar : BaseEvent
    {
        private int pillar_index;
        private Room room_ref;

        public EventDestroyPillar(Dungeon dungeon, int depending_on, int floor, int room)
            :base(dungeon)
        {
            this.dependant_events = new Color(0, depending_on, 0);
            depending_on -= 2;
            // For example, depending_on 2 gives index 3, and 5 gives index 0.
            pillar_index = 3 - depending_on;
        }

        public override bool onPositionActivate(GameTime game_time, Point position, Room room)
        {
            return base.onPositionActivate(game_time, position, room);
        }
    }
}
