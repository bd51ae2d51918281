/*
 * Enumerates three screen types as plain values: LETTERBOX, CLIP and SQUISH.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DorlaLin.ControlManager;


namespace DorlaLin {
    public enum SCREEN_TYPE { LETTERBOX, CLIP, SQUISH };
    
}
