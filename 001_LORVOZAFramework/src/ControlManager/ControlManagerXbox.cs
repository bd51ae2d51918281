/*
 * Tracks up to four gamepads in a shared static slot array indexed by PlayerIndex, and marks one
 * slot as the main controller. Initialize fills the slots for pads connected at that moment and
 * subscribes to gamer sign-in and sign-out; it must run before any lookup or Update, since the
 * array is null until then. Each Update call refreshes every controller, detects connection
 * changes and raises disconnect or reconnect events, split between the main controller and the
 * rest. Sign-in and sign-out are routed the same way, by comparing the gamer's PlayerIndex with
 * the main controller's.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace DorlaLin.ControlManager
{
    /// <summary>
    /// Only supports Xbox 360 and Xbox One 
    /// </summary>
    public class ControlManagerXbox
    {
        /// <summary>
        /// Dependent on the main controller to be created.
        /// </summary>
        public static Controller[] controllers;
        /// <summary>
        /// Points at an element of controllers; Update reassigns it when the main slot's object is
        /// replaced, so both keep referring to the same instance.
        /// </summary>
        private static Controller main_controller;

        #region events

        /// <summary>
        /// Each event is raised through its protected On helper below, with the manager instance as
        /// sender; the helper's null check skips raising when no handler is attached.
        /// </summary>
        public static event playerSignedIn playerSignedIn;
        public static event mainPlayerSignedIn mainPlayerSignedIn;
        public static event playerSignedOut playerSignedOut;
        public static event mainPlayerSignedOut mainPlayerSignedOut;
        public static event controllerDisconnect controllerDisconnet;
        public static event mainControllerDisconnect mainControllerDisconnect;

        /// <summary>
        /// The reconnect events reuse the disconnect delegate types, which have the same (object,
        /// EventArgs) signature.
        /// </summary>
        public static event controllerDisconnect controllerReconnet;
        public static event mainControllerDisconnect mainControllerReconnect;

        #endregion events

        #region methods

        /// <summary>
        /// Gets the controller based on the controller index (0 - 3).
        /// </summary>
        /// <param name="index">The controller's index.</param>
        /// <returns></returns>
        public static Controller getController(int index)
        {
            // Valid range is 0 to controllers.Length - 1, which is 0 to 3 after Initialize; for
            // example, index 4 or -1 throws. A valid slot can still hold null when no pad was
            // connected there.
            if ( index >= controllers.Length || index < 0 ) {

                throw (new IndexOutOfRangeException("There is a max of four controllers"));
            }

            return controllers[index];
        }
        /// <summary>
        /// Gets the controller based on the controller index (0 - 3). This is an over load method that uses XNA's Enumeration for PlayerIndex.
        /// </summary>
        /// <param name="index">The controller's index.</param>
        /// <returns></returns>
        public static Controller getController(PlayerIndex index)
        {
            // PlayerIndex.One to Four cast to 0 to 3, the same slots as the int overload; an empty
            // slot yields null.
            return controllers[(int)index];
        }

        /// <summary>
        /// Checks to see if the main controller has been set.
        /// </summary>
        public static bool hasMainController
        {
            get
            {
                if ( main_controller != null ) {

                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Gets the main controller.
        /// </summary>
        public static Controller getMainController
        {
            get { return main_controller; }
        }
        /// <summary>
        /// Sets the main controller. The main controller is used for controls that could be in any position in any game. Also used to manage the gamers that connect to the xbox.
        /// </summary>
        public static PlayerIndex setMainController
        {
            set {
                // The slot is read first, so an already-created controller becomes main without
                // any capability check.
                main_controller = controllers[(int)value];

                /// 1. Determine whether a main controller has been created.
                if ( main_controller == null ) {

                    // The slot is empty, so the pad is queried directly; only a connected pad gets
                    // a controller built and stored in both the slot and main_controller.
                    GamePadCapabilities cap = GamePad.GetCapabilities(value);

                    if ( !cap.IsConnected )
                        throw (new Exception("A game cannot require a specific controller to be main"));

                    controllers[(int)value] = createController(cap, value);
                    main_controller = controllers[(int)value];
                }
                /// 2. Update the main controller, if there is one.
                else {

                    // Only this branch assigns Gamer, taken from the signed-in gamer at the same
                    // PlayerIndex.
                    controllers[(int)value].Gamer = SignedInGamer.SignedInGamers[value];
                }
            }
        }
        /// <summary>
        /// Clears the main controller.
        /// </summary>
        public static void clearMainController() { main_controller = null; }

        #region event methods

        protected static void OnSignIn(ControlManagerXbox sender, SignedInEventArgs e)
        {
            if ( playerSignedIn != null ) {

                playerSignedIn(sender, e);
            }
        }
        protected static void OnMainSignIn(ControlManagerXbox sender, SignedInEventArgs e)
        {
            if ( mainPlayerSignedIn != null ) {

                mainPlayerSignedIn(sender, e);
            }
        }
        protected static void OnSignOut(ControlManagerXbox sender, SignedOutEventArgs e)
        {
            if ( playerSignedOut != null ) {

                playerSignedOut(sender, e);
            }
        }
        protected static void OnMainSignOut(ControlManagerXbox sender, SignedOutEventArgs e)
        {
            if ( mainPlayerSignedOut != null ) {

                mainPlayerSignedOut(sender, e);
            }
        }
        /// <summary>
        /// Handles the SignedIn event subscribed in Initialize. A gamer whose PlayerIndex matches
        /// the main controller's ControllerIndex raises mainPlayerSignedIn; any other gamer, or any
        /// gamer while no main controller is set, raises playerSignedIn.
        /// </summary>
        private void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            /// 1. Determine which controller is being used.
            if ( main_controller != null ) {

                if ( e.Gamer.PlayerIndex == main_controller.ControllerIndex ) {

                    OnMainSignIn(this, e);
                } else {

                    OnSignIn(this, e);
                }
            } else {

                OnSignIn(this, e);
            }
        }
        /// <summary>
        /// Same routing as SignedInGamer_SignedIn, applied to sign-out and the two sign-out events.
        /// </summary>
        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            if ( main_controller != null ) {

                if ( e.Gamer.PlayerIndex == main_controller.ControllerIndex ) {

                    OnMainSignOut(this, e);
                }
                else {

                    OnSignOut(this, e);
                }
            }
            else {

                OnSignOut(this, e);
            }
        }

        /// <summary>
        /// Update calls these four helpers with EventArgs.Empty, so handlers are not told which
        /// slot changed.
        /// </summary>
        protected static void OnControllerDisconnect(ControlManagerXbox sender, EventArgs e)
        {
            if ( controllerDisconnet != null ) {

                controllerDisconnet(sender, e);
            }
        }
        protected static void OnMainControllerDisconnect(ControlManagerXbox sender, EventArgs e)
        {
            if ( mainControllerDisconnect != null ) {

                mainControllerDisconnect(sender, e);
            }
        }
        protected static void OnControllerReconnect(ControlManagerXbox sender, EventArgs e)
        {
            if ( controllerReconnet != null ) {

                controllerReconnet(sender, e);
            }
        }
        protected static void OnMainControllerReconnect(ControlManagerXbox sender, EventArgs e)
        {
            if ( mainControllerReconnect != null ) {

                mainControllerReconnect(sender, e);
            }
        }

        #endregion event

        /// <summary>
        /// Must run before getController, setMainController or Update, because it creates the
        /// four-slot array they index.
        /// </summary>
        public void Initialize()
        {
            controllers = new Controller[4];
            
            for ( PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++ ) {

                // A pad not connected at this moment leaves its slot null; Update fills that slot
                // later when the pad appears.
                if ( GamePad.GetState(i).IsConnected == false ) {

                    controllers[(int)i] = null;
                    continue;
                }

                GamePadCapabilities cap = GamePad.GetCapabilities(i);
                
                controllers[(int)i] = createController(cap, i);
            }

            // The handlers are instance methods, so the events they raise carry this instance as
            // sender.
            SignedInGamer.SignedIn += SignedInGamer_SignedIn;
            SignedInGamer.SignedOut += SignedInGamer_SignedOut;
        }
        /// <summary>
        /// Walks all four slots and compares each controller's IsConnected before and after its own
        /// update to spot a change.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Any exception thrown during the pass is caught and ignored, which ends the pass, so
            // later slots wait until the next call.
            try {

            for ( int i = 0; i < controllers.Length; i++ ) {

                if ( controllers[i] != null ) {

                    #region connection

                    /// 1. Is the controller still connected
                    bool isConnected = controllers[i].IsConnected;

                    // The controller refreshes its own state here; only a change in IsConnected
                    // across this call counts as a connect or disconnect.
                    controllers[i].update(gameTime);

                    /// 1a. The controller is off or has disconnected.
                    if ( isConnected != controllers[i].IsConnected ) {

                        // With no main controller set, every change goes through the general
                        // events.
                        if (main_controller != null) {

                            // This is the main slot when i equals main_controller.ControllerIndex
                            // cast to int.
                            if ( i == (int)main_controller.ControllerIndex ) {

                                if ( controllers[i].IsConnected ) {
                                    // On reconnect the pad type may differ, so changeController
                                    // can return a new object; main_controller is reassigned so it
                                    // does not keep the old one.
                                    controllers[i] = changeController(controllers[i]);
                                    main_controller = controllers[i];
                                    OnMainControllerReconnect(this, EventArgs.Empty); 
                                }
                                else {

                                    OnMainControllerDisconnect(this, EventArgs.Empty);
                                }
                            }
                            else {

                                if ( controllers[i].IsConnected ) {
                                    
                                    controllers[i] = changeController(controllers[i]);
                                    OnControllerReconnect(this, EventArgs.Empty); 
                                }
                                else {

                                    OnControllerDisconnect(this, EventArgs.Empty);
                                }
                            }
                        }
                        else {

                            if ( controllers[i].IsConnected ) {

                                controllers[i] = changeController(controllers[i]);
                                OnControllerReconnect(this, EventArgs.Empty);
                            }
                            else {

                                OnControllerDisconnect(this, EventArgs.Empty);
                            }
                        }
                    }

                    #endregion connection
                }
                else {

                    /// 2. Try to create a new controller.
                    if ( GamePad.GetState((PlayerIndex)i).IsConnected ) {

                        // A pad that appears in an empty slot gets a controller, but no reconnect
                        // event is raised for it.
                        GamePadCapabilities cap = GamePad.GetCapabilities((PlayerIndex)i);

                        controllers[i] = createController(cap, (PlayerIndex)i);
                    }
                }
            }

            } catch( Exception ) {
            }
        }

        /// <summary>
        /// Keeps the existing instance, with whatever state it holds, when the pad type is
        /// unchanged; otherwise it builds a new controller for the same PlayerIndex.
        /// </summary>
        private static Controller changeController(Controller controller)
        {
            GamePadCapabilities cap = GamePad.GetCapabilities(controller.ControllerIndex);

            /// 1. The controller has not changed type.
            if ( cap.GamePadType == controller.GamePadType )
                return controller;

            return createController(cap, controller.ControllerIndex);
        }
        /// <summary>
        /// Both the GamePad case and the fallback return an XboxController, so every reported
        /// GamePadType yields one for that index.
        /// </summary>
        private static Controller createController(GamePadCapabilities capabilities, PlayerIndex index)
        {
            /// 1. Determine the capabilities of the controller.
            GamePadType tmp = capabilities.GamePadType;

            switch ( tmp ) {

                ///############
                /// XBOX 360
                ///############
                case GamePadType.GamePad:
                return new XboxController(index);

            }

            return new XboxController(index);
        }

        #endregion methods
    }
}
