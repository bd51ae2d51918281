/*
 * Base for notes: an index into the dungeon's notes_unlocked table, a topic name, and virtual
 * draw, update and match hooks that do nothing, with isThisNote never matching unless overridden.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DralaTra
{
    public class BaseNote
    {
        public string topic_name;
        public int note_index;
        public BaseNote(int note_index)
        {
            this.note_index = note_index;
        }
        public virtual void draw(SpriteBatch sb, Vector2 paper_top_corner,float paper_width)
        {

        }

        public virtual void update(GameTime game_time) 
        {

        }

        public virtual bool isThisNote(Point position, int floor) 
        {
            return false;
        }
    }
}
