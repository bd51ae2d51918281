/*
 * A scene that remembers which controllers are active and, when initialized, makes the current one
 * the main controller; its update and draw stages do nothing.
 */
#region using

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion

namespace DralaTra
{
    class NormalGame : DorlaLin.SceneManager.Scene
    {
        PlayerIndex[] active_controllers;
        int current_player;

        public NormalGame(Game game, ContentManager main, PlayerIndex[] active_indexes)
            : base(game, main)
        {
            // At least one controller is required, since intialize reads the array at index
            // current_player.
            if (active_indexes.Length == 0)
            {
                throw new ArgumentOutOfRangeException("Must have a least one controller");
            }

            // The current player starts at the first entry of active_indexes.
            current_player = 0;
            active_controllers = active_indexes;
        }


        public override void intialize()
        {
            try
            {
                // Any exception from setting the main controller is caught and the scene carries
                // on without it.
                DorlaLin.ControlManager.ControlManagerXbox.setMainController = active_controllers[current_player];
            }
            catch (Exception)
            {
               
            }
        }

        #region Update Procedures

        public override void beginUpdate(GameTime game_time)
        {

        }
        public override void update(GameTime game_time)
        {

        }

        public override void endUpdate(GameTime game_time)
        {
         
        }

        #endregion
        #region Draw Procedures

        public override void draw(GameTime game_time)
        {

        }
       
        public override void endDraw(GameTime game_time)
        {
           
        }
        #endregion
    }
}
