using System;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;

namespace DorlaLin.ControlManager
{
    /// <summary>
    /// BUTTON STATE is an enumeration to help deteremine the state that the button is in.
    /// </summary>
    public enum BUTTONSTATE { 
        
        /// <summary>  
        /// The button is being open for press.
        /// </summary>
        OPEN, 

        /// <summary>  
        /// The button is cleared from a previous press.
        /// </summary>
        PRESSED, 

        /// <summary>  
        /// The button is has been held for a serval update cycles.
        /// </summary>
        HELD,

        /// <summary>  
        /// The button can be released within the next update cycle.
        /// </summary>
        RELEASED
    };

    /// <summary>  
    ///  Xbox's delegate for playerSignedIn.
    /// </summary>
    public delegate void playerSignedIn(object sender, SignedInEventArgs e);

    /// <summary>  
    /// Xbox's delegate for mainPlayerSignedIn.
    /// </summary>
    public delegate void mainPlayerSignedIn(object sender, SignedInEventArgs e);

    /// <summary>  
    /// Xbox's delegate for playerSignedOut.
    /// </summary>
    public delegate void playerSignedOut(object sender, SignedOutEventArgs e);

    /// <summary>  
    /// Xbox's delegate for mainPlayerSignedOut.
    /// </summary>
    public delegate void mainPlayerSignedOut(object sender, SignedOutEventArgs e);

    /// <summary>  
    /// Xbox's delegate for controllerDisconnect.
    /// </summary>
    public delegate void controllerDisconnect(object sender, EventArgs e);

    /// <summary>  
    /// Xbox's delegate for mainControllerDisconnect.
    /// </summary>
    public delegate void mainControllerDisconnect(object sender, EventArgs e);

    /// <summary>  
    /// Xbox's delegate for controllerReconnect.
    /// </summary>
    public delegate void controllerReconnect(object sender, EventArgs e);

    /// <summary>  
    /// Xbox's delegate for mainControllerReconnect.
    /// </summary>
    public delegate void mainControllerReconnect(object sender, EventArgs e);
}
