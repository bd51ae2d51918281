/*
 * Runs a stack of game scenes and routes each frame and every controller or sign-in event to the
 * active scene once its loadingFinished is true, or otherwise to a shared loading scene if that
 * one has finished. The expected order is the constructor, then intialize, then loadContent, and
 * after that update followed by beginDraw, draw and endDraw each frame. changeScene either retires
 * the active scene or makes it dormant and pushes it, then starts the next scene loading.
 * exitScene pops back to the last pushed scene, or unloads content and exits the game when the
 * stack is empty.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using DorlaLin.ControlManager;
using Microsoft.Xna.Framework.GamerServices;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using DorlaLin.Graphics;

namespace DorlaLin.SceneManager
{
    public class GameManager
    {
        /// <summary>
        /// Suspended scenes, pushed by changeScene when the current scene is kept and popped by
        /// exitScene; being static, it is shared by every GameManager instance and is recreated
        /// each time loadContent runs.
        /// </summary>
        static Stack<Scene> scenes;
        /// <summary>
        /// Receives updates, draws and input events once its loadingFinished is true; also static,
        /// and null after exitScene closes the last scene.
        /// </summary>
        static Scene active_scene;

        public ContentManager main_content;
        private Game game;
        /// <summary>
        /// Used in place of the active scene while that scene is still loading; it is set up once
        /// and reused for every scene change.
        /// </summary>
        private Scene loading_scene;
        private ControlManagerXbox control_manager;
        private ScreenManager screen_manager;
        private GraphicsDeviceManager graphics;

        /// <summary>
        /// Counter behind getNewKey; it is incremented before being returned, so the first key
        /// handed out is 1.
        /// </summary>
        private int scene_key = 0;
        /// <summary>
        /// A scene whose loadingFinished is already true is used as is; otherwise it is bound to
        /// this manager, loadThread is called and then intialize. Unlike loadContent, no new key is
        /// assigned here.
        /// </summary>
        public void setLoadingScene(Scene loading)
        {
            if(loading == null)
                throw new ArgumentException("loading cannot be null");

            loading_scene = loading;

            if (loading_scene.loadingFinished == false)
            {
                loading_scene.setGameManager(this);
                loading_scene.loadThread();
                loading_scene.intialize();
            }
        }

        /// <summary>
        /// Passes straight through to the screen manager in both directions.
        /// </summary>
        public SCREEN_TYPE ScreenType
        {
            get
            {
                return screen_manager.ScreenType;
            }
            set
            {
                screen_manager.ScreenType = value;
            }
        }

        /// <summary>
        /// After loadContent the start scene holds key 1 and the loading scene key 2, so the first
        /// scene passed to changeScene gets 3.
        /// </summary>
        private int getNewKey() { scene_key++; return scene_key; }
        /// <summary>
        /// Both game and graphics are required; any failure here, including these checks, is
        /// written to the console and rethrown. The input and screen managers are created here, but
        /// the input events are only hooked up in intialize.
        /// </summary>
        public GameManager(Game game, int prefered_screen_width, int prefered_screen_height, GraphicsDeviceManager graphics, Color back_color)
        {
            try
            {
                if (game == null)
                    throw new Exception("game cannot equal null");

                if (graphics == null)
                    throw new Exception("graphics cannot equal null");

                this.graphics = graphics;
                this.game = game;

                control_manager = new ControlManagerXbox();
                control_manager.Initialize();

                screen_manager = new ScreenManager(game, graphics, prefered_screen_width, prefered_screen_height, back_color);
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
                throw;
            }

            
        }

        /// <summary>
        /// Needs screen_manager from the constructor. Failures are written to the console and
        /// swallowed, so the manager keeps running even if some handlers were never attached.
        /// </summary>
        public void intialize(SCREEN_TYPE screen_type)
        {
            try
            {
                screen_manager.initialize(screen_type);

                // These events are static on ControlManagerXbox, so the handlers are attached to
                // the class rather than to the control_manager instance.
                ControlManagerXbox.controllerDisconnet += new controllerDisconnect(ControlManagerXbox_controllerDisconnet);
                ControlManagerXbox.controllerReconnet += new controllerDisconnect(ControlManagerXbox_controllerReconnet);
                ControlManagerXbox.mainControllerDisconnect += new mainControllerDisconnect(ControlManagerXbox_mainControllerDisconnect);
                ControlManagerXbox.mainControllerReconnect += new mainControllerDisconnect(ControlManagerXbox_mainControllerReconnect);

                ControlManagerXbox.mainPlayerSignedIn += new mainPlayerSignedIn(ControlManagerXbox_mainPlayerSignedIn);
                ControlManagerXbox.mainPlayerSignedOut += new mainPlayerSignedOut(ControlManagerXbox_mainPlayerSignedOut);

                ControlManagerXbox.playerSignedIn += new playerSignedIn(ControlManagerXbox_playerSignedIn);
                ControlManagerXbox.playerSignedOut += new playerSignedOut(ControlManagerXbox_playerSignedOut);
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
        }

        #region Control Event Handlers
        /// <summary>
        /// Each handler in this region follows the same rule as update: the active scene gets the
        /// event only when it has finished loading, otherwise the loading scene gets it if that one
        /// has finished, and the event is dropped when neither is ready or no scene is active.
        /// </summary>
        void ControlManagerXbox_playerSignedOut(object sender, SignedOutEventArgs e)
        {
            if (active_scene != null)
            {
                if (active_scene.loadingFinished)
                    active_scene.onPlayerSignOut(sender, e);
                else if (loading_scene.loadingFinished)
                    loading_scene.onPlayerSignOut(sender, e);
            }
        }

        void ControlManagerXbox_playerSignedIn(object sender, SignedInEventArgs e)
        {
            if (active_scene != null)
            {
                if (active_scene.loadingFinished)
                    active_scene.onPlayerSignIn(sender, e);
                else if (loading_scene.loadingFinished)
                    loading_scene.onPlayerSignIn(sender, e); ;
            }
        }

        void ControlManagerXbox_mainPlayerSignedOut(object sender, SignedOutEventArgs e)
        {
            if (active_scene != null)
            {
                if (active_scene.loadingFinished)
                    active_scene.onMainPlayerSignOut(sender, e);
                else if (loading_scene.loadingFinished)
                    loading_scene.onMainPlayerSignOut(sender, e);
            }
        }

        void ControlManagerXbox_mainPlayerSignedIn(object sender, SignedInEventArgs e)
        {
            if (active_scene != null)
            {
                if (active_scene.loadingFinished)
                    active_scene.onMainPlayerSignIn(sender, e);
                else if (loading_scene.loadingFinished)
                    loading_scene.onMainPlayerSignIn(sender, e); ;
            }
        }

        void ControlManagerXbox_mainControllerReconnect(object sender, EventArgs e)
        {
            if (active_scene != null)
            {
                if (active_scene.loadingFinished)
                    active_scene.onMainControllerReconnect(sender, e);
                else if (loading_scene.loadingFinished)
                    loading_scene.onMainControllerReconnect(sender, e); ;
            }
        }

        void ControlManagerXbox_mainControllerDisconnect(object sender, EventArgs e)
        {
            if (active_scene != null)
            {
                if (active_scene.loadingFinished)
                    active_scene.onMainControllerDisconnect(sender, e);
                else if (loading_scene.loadingFinished)
                    loading_scene.onMainControllerDisconnect(sender, e); ;
            }
        }

        void ControlManagerXbox_controllerReconnet(object sender, EventArgs e)
        {
            if (active_scene != null)
            {
                if (active_scene.loadingFinished)
                    active_scene.onControllerReconnect(sender, e);
                else if(loading_scene.loadingFinished)
                    loading_scene.onControllerReconnect(sender, e);
            }
        }

        void ControlManagerXbox_controllerDisconnet(object sender, EventArgs e)
        {
            if (active_scene != null)
            {
                if (active_scene.loadingFinished)
                    active_scene.onControllerDisconnect(sender, e);
                else if (loading_scene.loadingFinished)
                    loading_scene.onControllerDisconnect(sender, e); ;
            }
        }

        #endregion

        /// <summary>
        /// Must run before the first update, because update and the draw methods do nothing until
        /// active_scene and loading_scene are set.
        /// </summary>
        public void loadContent(Scene loading_scene, Scene start_scene, ContentManager main)
        {
            try
            {
                // Do not attempt to load anything while the graphics card is reseting
                while (screen_manager.GraphicsCardReseting)
                {
                    // Blocks the calling thread in 100 ms steps for as long as the screen manager
                    // reports a graphics reset.
                    Thread.Sleep(100);
                }

                if (loading_scene == null)
                    throw new Exception("loading_scene cannot equal null");

                if (start_scene == null)
                    throw new Exception("start_scene cannot equal null");

                if (main == null)
                    throw new Exception("main cannot equal null");

                main_content = main;

                // Any scenes pushed before this call are discarded.
                scenes = new Stack<Scene>();
                active_scene = start_scene;
                this.loading_scene = loading_scene;

                // Keys are assigned before either scene is set up, so each scene already has its
                // key when setGameManager and loadThread run.
                active_scene.Key = getNewKey();
                this.loading_scene.Key = getNewKey();

                // The loading scene is prepared before the start scene; update shows it only while
                // the start scene's loadingFinished is false and its own is true.
                this.loading_scene.setGameManager(this);
                this.loading_scene.loadThread();
                this.loading_scene.intialize();

                active_scene.setGameManager(this);
                active_scene.loadThread();
                active_scene.intialize();
            }
            catch(Exception e)
            {
                Console.Write(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Copy of active_scene.loadingFinished taken in update; the three draw methods read this
        /// copy, so a frame is drawn by the same scene that was updated even if loading finishes in
        /// between.
        /// </summary>
        bool active_screen_finished_loading = false;

        /// <summary>
        /// Sets the loading screen to be the current scene and the next screen to load in the background
        /// </summary>
        public void changeScene(Scene next_scene, bool exit_current_scene = false)
        {
            // Cleared here so the draw methods stop drawing the old scene before the next update
            // samples the new one.
            active_screen_finished_loading = false;

            // With exit_current_scene the old scene is dropped; otherwise it goes dormant and is
            // pushed, so a later exitScene returns to it.
            if (exit_current_scene)
            {
                active_scene.onExit();
                active_scene = next_scene;
            }
            else
            {
                active_scene.onDormant();
                scenes.Push(active_scene);
                active_scene = next_scene;
            }
            

            // The loading scene is activated because it stands in for the new scene until that
            // scene's loadingFinished becomes true.
            loading_scene.onActivation();

            // A fresh key on every call, so the same scene object passed to changeScene twice gets
            // two different keys; loading starts through startLoading rather than loadThread.
            active_scene.Key = getNewKey();
            active_scene.setGameManager(this);
            active_scene.startLoading(); // start loading the next scene
            active_scene.intialize();
        }

        /// <summary>
        /// Compares references, so only the exact object held as active_scene counts.
        /// </summary>
        public bool isActiveScene(Scene scene)
        {
            if(scene == active_scene)
                return true;

            return false;
        }

        /// <summary>
        /// A resumed scene is not reloaded, only sent onActivation, so it is updated and drawn at
        /// once if its loadingFinished is still true.
        /// </summary>
        public void exitScene()
        {
            active_scene.onExit();
            active_scene = null;

            if (scenes.Count == 0)
            {
                // Exit the game
                main_content.Unload();
                game.Exit();
            }
            else
            {
                active_scene = scenes.Pop();
                active_scene.onActivation();
            }
        }

        /// <summary>
        /// Does nothing until loadContent has set both scenes. Input is polled before the scene
        /// runs, so the scene sees this frame's state; exceptions are written to the console and
        /// the frame continues.
        /// </summary>
        public void update(GameTime game_time)
        {
            if (active_scene == null || loading_scene == null)
                return;

            active_screen_finished_loading = active_scene.loadingFinished;

            try
            {
                control_manager.Update(game_time);

                // Right after changeScene the new scene reports loadingFinished false, so the
                // loading scene's begin, update and end steps run until that flag turns true.
                if (active_screen_finished_loading)
                {
                    active_scene.beginUpdate(game_time);
                    active_scene.update(game_time);
                    active_scene.endUpdate(game_time);
                }
                else if (loading_scene.loadingFinished)
                {
                    loading_scene.beginUpdate(game_time);
                    loading_scene.update(game_time);
                    loading_scene.endUpdate(game_time);
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }

            
        }

        /// <summary>
        /// screen_manager.beginDraw runs even when no scene is active, and any exception in this
        /// method is silently dropped.
        /// </summary>
        public void beginDraw(GameTime game_time)
        {
            try
            {
                screen_manager.beginDraw(game_time);

                if (active_scene == null)
                    return;

                if (active_screen_finished_loading)
                {
                    active_scene.beginDraw(game_time);
                }
                else if(loading_scene != null && loading_scene.loadingFinished)
                {
                    loading_scene.beginDraw(game_time);
                }
            }
            catch
            {
                ;
            }
        }

        /// <summary>
        /// Draws whichever scene update last chose; when neither scene is ready nothing is drawn
        /// here and endDraw clears the screen.
        /// </summary>
        public void draw(GameTime game_time)
        {
            try
            {
                if (active_scene == null)
                    return;

                if (active_screen_finished_loading)
                {
                    active_scene.draw(game_time);
                }
                else if (loading_scene != null && loading_scene.loadingFinished)
                {
                    loading_scene.draw(game_time);
                }
            }
            catch
            {
                ;
            }
        }

        public void endDraw(GameTime game_time)
        {
            try
            {
                if (active_scene != null)
                {
                    if (active_screen_finished_loading)
                    {
                        active_scene.endDraw(game_time);
                    }
                    else if (loading_scene != null && loading_scene.loadingFinished)
                    {
                        loading_scene.endDraw(game_time);
                    }
                    else
                    {
                        // Neither scene is ready, so the frame is cleared to plain black.
                        graphics.GraphicsDevice.Clear(Color.Black);
                    }
                }

                // Runs whether or not a scene is active, pairing with the screen_manager.beginDraw
                // call made at the start of the frame.
                screen_manager.endDraw(game_time);
            }
            catch
            {
                ;
            }
        }
    }
}
