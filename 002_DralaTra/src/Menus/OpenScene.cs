/*
 * Scene that runs the opening as a small state machine. Update hands control to the story scene
 * while in OPENING and to a fresh intro dialog while in DIALOG. Each activation of this scene
 * advances the state, so the sequence is story, then dialog, then exit. Sign-in and sign-out
 * events both set the same flag and rebind the main controller to the event's gamer.
 */
namespace DralaTra.Menus
{
    public class OpenScene : DorlaLin.SceneManager.Scene
    {
        enum STATE
        {
            OPENING,
            DIALOG,
            BLACK,
        }

        /// <summary>
        /// Starts at OPENING, the enum's first value and the field default. BLACK is handled by no
        /// switch, so update and onActivation do nothing in it.
        /// </summary>
        STATE cur_state;

        StoryScene story_scene;
        DralaTra.Menus.Opening.IntroDialog dig_scene;

        public OpenScene(Microsoft.Xna.Framework.Game game, Microsoft.Xna.Framework.Content.ContentManager main)
            : base(game, main)
        { }

        public override void intialize()
        {
            // story_scene must exist before the first update, which passes it to changeScene.
            story_scene = new StoryScene(game, main_content);
        }

        public override void onActivation()
        {
            switch (cur_state)
            {
                case STATE.OPENING:
                    // Moves to the next enum member, DIALOG.
                    cur_state ++;
                    break;
                case STATE.DIALOG:
                    game_manager.exitScene();
                    break;
            }
        }

        public override void onMainPlayerSignIn(object sender, Microsoft.Xna.Framework.GamerServices.SignedInEventArgs e)
        {
            MainGame.PLAYER_SIGNGED_OUT = true;
            DorlaLin.ControlManager.ControlManagerXbox.setMainController = e.Gamer.PlayerIndex;
        }

        public override void onMainPlayerSignOut(object sender, Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs e)
        {
            MainGame.PLAYER_SIGNGED_OUT = true;
            DorlaLin.ControlManager.ControlManagerXbox.setMainController = e.Gamer.PlayerIndex;
        }
        
        public override void update(Microsoft.Xna.Framework.GameTime game_time)
        {
            switch (cur_state)
            {
                case STATE.OPENING:
                game_manager.changeScene(story_scene, false);
                break;
                case STATE.DIALOG:
                    // A new dialog is built on each update spent in DIALOG.
                    dig_scene =
                  new Menus.Opening.IntroDialog(game,main_content);
                    game_manager.changeScene(dig_scene, false);
                break;
            }
        }
        void updateOpening(Microsoft.Xna.Framework.GameTime game_time)
        {
        }

        void updateLORVOZA(Microsoft.Xna.Framework.GameTime game_time)
        {
        }

        void updateSelnetor(Microsoft.Xna.Framework.GameTime game_time)
        {
        }

        void updateDialog(Microsoft.Xna.Framework.GameTime game_time)
        {
            
        }

    }
}
