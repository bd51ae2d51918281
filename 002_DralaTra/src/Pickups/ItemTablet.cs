/*
 * Tablet shard pickup: the constructor picks its sprite from the dungeon type and piece. When the
 * player stands on an uncollected shard, update marks it collected and records that piece for that
 * dungeon type on the player.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DralaTra.BoardPieces;

namespace DralaTra.Pickups {
    /// <summary>
    /// A shard of a tablet. Collecting it gives the player that piece of the tablet.
    /// </summary>
    class ItemTablet : Pickup {

        public TABLET_PIECE piece;
        public DUNGEON_TYPE dungeon_type;

        public ItemTablet(Dungeon dungeon, Point position, int id, DUNGEON_TYPE dungeon_type, TABLET_PIECE piece, int floor) : base(dungeon, position, id, floor) {
            this.piece = piece;
            this.dungeon_type = dungeon_type;
            draw_pickup = new DrawData();
            draw_pickup.sprite = SpriteHolder.tabletShard(dungeon_type, piece);
        }

        /// <summary>
        /// Returns true only on the collecting frame. Unlike the coin, this pickup plays no sound,
        /// adds no gold and does not advance its sprite.
        /// </summary>
        public override bool update(GameTime game_time) {
            if (!collected && playerOnTop()) {
                hasBeenCollected(game_time);
                dungeon.findNote(note_unlocked);
                Player player = dungeon.player;
                player.setTablet(dungeon_type, piece);
                return true;
            }
            return false;
        }

        public override void draw(List<DrawData> layer) {
            // Recomputed on each call from the tile position, so the shard follows the camera.
            draw_pickup.draw_position = Camera.DrawPosition(Point.Zero, position, Point.Zero, 0f);
            layer.Add(draw_pickup);
        }
    }
}
