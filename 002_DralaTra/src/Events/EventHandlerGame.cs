/*
 * Owns the game's scripted events and routes triggers to them by color. Each event sits in one of
 * three 255-slot tables (action, dialog and sound), and the R, G and B channels of a trigger Color
 * are slot numbers into those tables, with 0 meaning no event on that channel. The constructor
 * calls setupEvents to build the tables, and loadEvents restores completion flags from a string
 * written by saveEvents, then calls onCreation on each unfinished event. During play,
 * checkActivation fires the events hit at a map position. Any event that succeeds and carries an
 * activate_events color other than White starts another round through chainActivate, and update,
 * draw and the room, floor and death hooks pass work on to the tables.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using EasyStorage;
using Microsoft.Xna.Framework.GamerServices;

namespace DralaTra.Events {
    /// <summary>
    /// Many loops here stop at the first null slot instead of skipping it, so each table must be
    /// filled without gaps from index 0 for its later events to be updated, drawn or
    /// chain-activated.
    /// </summary>
    public class EventHandlerGame
    {
        /// <summary>
        /// Addressed by the R channel of a trigger color. Slot 0 can never be picked by position,
        /// because R = 0 means no action event, but chain, update and draw loops still visit it.
        /// </summary>
        protected BaseEvent[] events_action;
        /// <summary>
        /// Addressed by the G channel of a trigger color, using the same rules as events_action.
        /// </summary>
        protected BaseEvent[] events_dialog;
        /// <summary>
        /// Addressed by the B channel. setupEvents assigns no entries here, so every slot stays
        /// null and saveEvents writes False for each one.
        /// </summary>
        protected BaseEvent[] events_sound;

        /// <summary>
        /// Shared with every event built in setupEvents and queried in update to detect floor
        /// changes.
        /// </summary>
        Dungeon dungeon;
        /// <summary>
        /// Kept so loadEvents can pass it to each unfinished event's onCreation.
        /// </summary>
        ContentManager content;

        /// <summary>
        /// Snapshot of Camera.cur_room from the last update, compared each frame to detect a room
        /// change.
        /// </summary>
        byte cur_room;
        /// <summary>
        /// Snapshot of dungeon.current_floor from the last update, paired with cur_room for the
        /// same check.
        /// </summary>
        int cur_floor;

        /// <summary>
        /// The snapshots are taken before any update runs, so the first update sees no change
        /// unless the room or floor moves in between.
        /// </summary>
        public EventHandlerGame(Dungeon dungeon, ContentManager content){
            this.dungeon = dungeon;
            this.content = content;
            cur_room = Camera.cur_room;
            cur_floor = dungeon.current_floor;

            // setupEvents only constructs the events; onCreation is invoked later by loadEvents,
            // and only for events not marked completed.
            setupEvents(content);
        }

        /// <summary>
        /// Replaces all three arrays outright, so calling it again throws away the existing events
        /// and their completion state.
        /// </summary>
        public void setupEvents(ContentManager content)
        {
            // A length of 255 gives indexes 0 to 254, so a channel value of 255 lies past the end
            // of each table.
            events_action = new BaseEvent[255];
            events_dialog = new BaseEvent[255];
            events_sound = new BaseEvent[255];

#region events_action
            // The slot number is the R value that selects the event. For example, a trigger color
            // of (5, 0, 0) reaches EventGasChamber in slot 5. This event and the gas chamber also
            // receive this handler.
            events_action[0] = new EventOnOpenChest(dungeon, this); //Event_Enter_Chest_Room
            events_action[1] = new EventGiantBoulder(dungeon); //Event_Boulder_w_Axe
            // The Color arguments use the same channel encoding as trigger colors. new Color(0, 2,
            // 0) has only G set, which matches dialog slot 2.
            events_action[2] = new EventFindTheSwitch(dungeon, new Color(0, 2, 0), true); //Event_Switch_Counter_Weight
            events_action[3] = new EventFindTheSwitch(dungeon, new Color(0, 3, 0), true); //Event_Switch_Counter_Weight2
            events_action[4] = new EventFindTheSwitch(dungeon, new Color(0, 4, 0), true); //Event_Switch_Counter_Weight3
            events_action[5] = new EventGasChamber(dungeon, this); //Event_Gas_Room
            events_action[6] = new EventFindTheSwitch(dungeon, new Color(1, 0, 0), false); //Event_Blade_Axe_Door
            events_action[7] = new EventFindTheSwitch(dungeon, new Color(0, 6, 0), true); //Event_Switch_Counter_Weight4
            events_action[8] = new EventFindTheSwitch(dungeon, new Color(0, 7, 0), true); //Event_Switch_Counter_Weight5
            // Color.White is the value checkActivation treats as no follow-up when it appears in
            // an event's activate_events.
            events_action[9] = new EventFindTheSwitch(dungeon, Color.White, false); //Event_Blade_Prison_Boulder_Chest
            events_action[10] = new EventSwitchCannons(dungeon); //Event_Blade_Occupied_Room
            events_action[11] = new EventFindTheSwitch(dungeon, Color.White, false); //Event_Blade_Hallway_Door
            events_action[12] = new EventFindTheSwitch(dungeon, Color.White, false); //Event_Blade_Weak_Boulder
            events_action[13] = new EventFindTheSwitch(dungeon, Color.White, false); //Event_Window_Break_Room_Unlocked
            // Each entry of the three-color array follows the channel encoding. For example, new
            // Color(11, 0, 0) has only R set, which matches action slot 11.
            events_action[14] = new EventActivatePillar(dungeon, new Color[] { new Color(11, 0, 0), new Color(12, 0, 0), new Color(13, 0, 0) }); //Event_Torch_Hole_Pillars
            events_action[15] = new EventFindTheSwitch(dungeon, new Color(0, 13, 0), false); //Event_Blade_Needle_Idol
            events_action[16] = new CreateToken(dungeon); //Event_Enter_Boss
            events_action[17] = new EndGameEvent(dungeon); //Event_Door_End_Game
            // new Color(0, 0, 0) equals Color.Black, because the alpha defaults to 255. All its
            // channels are zero, so as a trigger it selects no event in any table.
            events_action[18] = new EventActivatePillar(dungeon, new Color[] { new Color(0, 0, 0), new Color(0, 0, 0), new Color(0, 0, 0) }, new Color(0, 27, 0), new Color(0, 0, 0)); //Event_Activate_Wall_Stones
            events_action[19] = new EventActivatePillar(dungeon, new Color[] { new Color(7, 0, 0), new Color(5, 0, 0), new Color(0, 0, 0) }); //Event_Activate_Wall_Stones_W_Beam
            events_action[20] = new EventActivatePillar(dungeon, new Color[] { new Color(0, 0, 0), new Color(4, 0, 0), new Color(0, 0, 0) }); //Event_Activate_Wall_Stone_Stairs_Just_Beam
            events_action[21] = new EventActivatePillar(dungeon, new Color[] { Color.White, Color.White, Color.Black });//Event_Cutscene_In_Memory_Of
            events_action[22] = new EventActivatePillar(dungeon, new Color[] { Color.Black, Color.White, Color.White }); //Event_Cutscene_This_Is_A_Story_Of_Us
            events_action[23] = new EventBossBlueFlame(dungeon); //Event_Boss_Blue_flame
            events_action[24] = new EventActivatePillar(dungeon, new Color[] { Color.White, Color.White, new Color(7, 0, 0) }); //Event_Activate_Wall_Stone_Just_Beam
            events_action[25] = new EventActivatePillar(dungeon, new Color[] { Color.White, new Color(4, 0, 0), Color.White }); //Event_Activate_Wall_Idol_Stone_Just_Beam
            events_action[26] = new EventActivatePillar(dungeon, new Color[] { new Color(5, 0, 0), Color.White, Color.White }); //Event_Activate_Wall_Stone_Just_Stone
            events_action[27] = new EventOpening(dungeon);//Event_Opening
            events_action[28] = new EventBanter(dungeon);//Event_Banter
            events_action[29] = new EventActivatePillar(dungeon, new Color[] { Color.Black, Color.Black, Color.Black }, new Color(0, 100, 0), new Color(2, 0, 0)); //Event_Activate_Wall_Wing
#endregion

#region events_dialog
            // Slots 0 and 1 hold plain BaseEvent objects, so the loops that stop at the first null
            // continue past them to the dialogs from slot 2 up. A G value of 0 never selects slot
            // 0 by position.
            events_dialog[0] = new BaseEvent(dungeon);
            events_dialog[1] = new BaseEvent(dungeon);
            // The string argument is independent of the slot; G = 2 reaches this event because it
            // is stored at index 2. new Color(0, 19, 0) has only G set and matches dialog slot 19.
            events_dialog[2] = new EventDialog(dungeon, "D2", true, false, false, true, false, true, Color.Black, new Color(0, 19, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[3] = new EventDialog(dungeon, "D3", true, false, true, true, false, true, Color.Black, Color.Black,
                Vector2.Zero, new Vector2(6960, 4620), FOLLOW_TECHNIQUE.SMOOTH_LERP, 2,
                2, 0, true, false, false, false, 0, 2.5f, 2); 
            events_dialog[4] = new EventDialog(dungeon, "D4", true, false, true, true, true, true, Color.Black, Color.Black,
                new Vector2(6420, 4620), new Vector2(6420, 4620), FOLLOW_TECHNIQUE.SMOOTH_LERP, 1,
                0, 2, true, false, true, false, 0, 2f, 0.1f);
            events_dialog[5] = new EventDialog(dungeon, "D5", true, false, true, true, false, true, Color.Black, Color.Black,
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, true, false, 0, 2.5f, 0);
            events_dialog[6] = new EventDialog(dungeon, "D6", true, false, true, false, false, true, Color.Black, new Color(0, 1, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[7] = new EventDialog(dungeon, "D7", true, false, true, false, false, true, Color.Black, Color.Black,
                new Vector2(5340, 7020), new Vector2(5340, 7140), FOLLOW_TECHNIQUE.SMOOTH_LERP, 3,
                3, 0, true, true, false, false, 2.5, 1f, 1f);
            events_dialog[8] = new EventDialog(dungeon, "D8", true, false, true, true, false, true, Color.Black, Color.Black,
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, true, false, 0, 2.5f, 0);
            events_dialog[9] = new EventDialog(dungeon, "D9", true, false, false, true, true, true, Color.Black, Color.Black,
                new Vector2(5340, 4980), new Vector2 (5340, 4920), FOLLOW_TECHNIQUE.SMOOTH_LERP, 5,
                3, 10, true, false, true, false, 5, 2f, 1f);
            events_dialog[10] = new EventDialog(dungeon, "D10", true, false, true, false, false, false, Color.Black, new Color(0, 3, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 0f, 0f);
            events_dialog[11] = new EventDialog(dungeon, "D11", true, false, true, false, false, true, Color.Black, Color.Black,
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[12] = new EventDialog(dungeon, "D12", true, false, true, true, false, true, Color.Black, Color.Black,
                Vector2.Zero, new Vector2(5340, 7860), FOLLOW_TECHNIQUE.SMOOTH_LERP, 4,
                1, 0.5, false, true, false, false, 0, 2.5f, 4);
            events_dialog[13] = new EventDialog(dungeon, "D13", true, false, true, false, false, true, Color.Black, Color.Black,
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[14] = new EventDialog(dungeon, "D14", true, false, true, false, false, true, Color.Black, Color.Black,
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[15] = new EventDialog(dungeon, "D15", true, false, true, true, false, true, Color.Black, Color.Black,
                Vector2.Zero, new Vector2(4680, 7500), FOLLOW_TECHNIQUE.SMOOTH_LERP, 2,
                0, 2, false, false, false, false, 0, 2.5f, 2);
            events_dialog[16] = new EventDialog(dungeon, "D16", true, false, true, true, false, false, Color.Black, new Color(0, 4, 0),
                Vector2.Zero, new Vector2(6540, 6540), FOLLOW_TECHNIQUE.SMOOTH_LERP, 6,
                1, 5, false, true, false, false, 0, 2.5f, 6);
            events_dialog[17] = new EventDialog(dungeon, "D17", true, false, true, false, false, true, Color.Black, Color.Black,
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[18] = new EventDialog(dungeon, "D18", true, false, true, false, false, true, Color.Black, Color.Black,
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[19] = new EventDialog(dungeon, "D19", true, false, false, true, false, true, Color.Black, Color.Black,
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[20] = new EventDialog(dungeon, "D20", true, false, false, true, true, true, Color.Black, Color.Black,
                Vector2.Zero, new Vector2(9300, 2700), FOLLOW_TECHNIQUE.SMOOTH_LERP, 3,
                0, 3, false, false, false, false, 0, 2.5f, 3);
            events_dialog[21] = new EventDialog(dungeon, "D21", true, false, true, false, false, true, Color.Black, new Color(0, 5, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, true, false, false, 0, 2.5f, 0);
            events_dialog[22] = new EventDialog(dungeon, "D22", true, false, true, true, false, true, Color.Black, new Color(0, 16, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[23] = new EventDialog(dungeon, "D23", true, false, false, true, true, true, Color.Black, new Color(0, 7, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 3, false, false, false, false, 0, 2.5f, 0);
            events_dialog[24] = new EventDialog(dungeon, "D24", true, false, true, true, false, true, Color.Black, new Color(0, 20, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[25] = new EventDialog(dungeon, "D25", true, false, true, true, false, true, Color.Black, Color.Black,
                Vector2.Zero, new Vector2(2580, 5400), FOLLOW_TECHNIQUE.SMOOTH_LERP, 2,
                0, 1, false, true, true, false, 0, 2.5f, 2);
            events_dialog[26] = new EventDialog(dungeon, "D26", true, false, true, true, false, true, Color.Black, Color.Black,
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[27] = new EventDialog(dungeon, "D27", true, false, true, false, false, true, Color.Black, new Color(0, 9, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[28] = new EventDialog(dungeon, "D28", true, false, true, true, false, true, Color.Black, new Color(0, 17, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, true, true, false, 0, 2.5f, 0);
            events_dialog[29] = new EventDialog(dungeon, "D29", true, false, false, true, false, true, Color.Black, new Color(0, 18, 0),
                Vector2.Zero, new Vector2(7980, 960), FOLLOW_TECHNIQUE.SMOOTH_LERP, 3,
                0, 3, false, true, true, false, 0, 2.5f, 3);
            events_dialog[30] = new EventDialog(dungeon, "D30", true, false, false, true, true, true, Color.Black, new Color(0, 11, 0),
                Vector2.Zero, new Vector2(4020, 2220), FOLLOW_TECHNIQUE.SMOOTH_LERP, 5,
                0, 5, false, true, false, false, 0, 2.5f, 5);
            events_dialog[31] = new EventDialog(dungeon, "D31", true, false, true, false, false, true, Color.Black, new Color(0, 12, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[32] = new EventDialog(dungeon, "D32", true, false, true, false, false, true, Color.Black, new Color(0, 13, 0),
                Vector2.Zero, new Vector2(6360, 9120), FOLLOW_TECHNIQUE.SMOOTH_LERP, 3,
                0, 2, false, false, false, false, 0, 2.5f, 3);
            events_dialog[33] = new EventDialog(dungeon, "D33", true, false, false, true, true, true, Color.Black, Color.Black,
                new Vector2(4020, 3180), new Vector2(4020, 2520), FOLLOW_TECHNIQUE.LINEAR_LERP, 5,
                2, 5, true, true, false, false, 0, 2.5f, 3);
            // new Vector2(0, 0) is the same value as Vector2.Zero.
            events_dialog[34] = new EventDialog(dungeon, "D34", true, false, false, false, false, true, Color.Black, new Color(0, 32, 0),
                Vector2.Zero, new Vector2(0, 0), FOLLOW_TECHNIQUE.NONE, 0,
                0, 3, false, true, false, false, 0, 2.5f, 0);
            events_dialog[35] = new EventDialog(dungeon, "D35", true, false, false, true, true, true, Color.Black, new Color(0, 33, 0),
                Vector2.Zero, new Vector2(4020, 2520), FOLLOW_TECHNIQUE.SMOOTH_LERP, 3,
                0, 5, false, true, false, false, 0, 2.5f, 3);
            events_dialog[36] = new EventDialog(dungeon, "D36", true, false, true, false, false, true, Color.Black, new Color(0, 34, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, true, false, false, 0, 2.5f, 0);
            events_dialog[37] = new EventDialog(dungeon, "D37", true, false, false, true, false, true, Color.Black, new Color(0, 35, 0),
                Vector2.Zero, new Vector2(4020, 2520), FOLLOW_TECHNIQUE.SMOOTH_LERP, 3,
                0, 7, false, true, true, false, 0, 2.5f, 3);
            events_dialog[38] = new EventDialog(dungeon, "D38", true, false, true, true, false, true, Color.Black, new Color(0, 21, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            // new Color(0, 100, 0) names a G value with no dialog slot assigned. In chaining mode
            // a channel value is never used as an index, though, so such a color still reaches
            // every dialog event's onChainActivate.
            events_dialog[39] = new EventDialog(dungeon, "D39", true, false, false, true, false, true, Color.Black, new Color(0, 100, 0),
                new Vector2(4020, 120), new Vector2(4020, 120), FOLLOW_TECHNIQUE.LINEAR_LERP, 3.5f,
                34.5, 2.5, true, true, false, false, 34.5, 2, 1);
            events_dialog[40] = new EventDialog(dungeon, "D40", true, true, true, false, false, true, Color.Black, new Color(0, 22, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            // C# has no octal literals, so 041 is decimal 41 and this is slot 41, right after slot
            // 40.
            events_dialog[041] = new EventDialog(dungeon, "D41", true, true, true, false, false, true, Color.Black, new Color(0, 23, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[042] = new EventDialog(dungeon, "D42", true, true, true, false, false, true, Color.Black, new Color(0, 24, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[043] = new EventDialog(dungeon, "D43", true, true, true, false, false, true, Color.Black, new Color(0, 25, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[044] = new EventDialog(dungeon, "D44", true, true, true, false, false, true, Color.Black, new Color(0, 26, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0, 
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[045] = new EventDialog(dungeon, "D45", true, false, true, false, false, false, Color.Black, new Color(0, 27, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[046] = new EventDialog(dungeon, "D46", true, true, true, false, false, true, Color.Black, new Color(0, 28, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[047] = new EventDialog(dungeon, "D47", true, false, true, true, false, false, Color.Black, new Color(0, 29, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 2, false, true, true, false, 0, 2.5f, 0);
            events_dialog[048] = new EventDialog(dungeon, "D48", true, true, true, false, false, false, Color.Black, new Color(0, 30, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            // EventDialogCondition takes a shorter argument list. Its Color has only R set, which
            // matches action slot 7.
            events_dialog[049] = new EventDialogCondition(dungeon, "D49", true, true, new Color (7, 0, 0));
            events_dialog[050] = new EventDialog(dungeon, "D50", true, true, false, true, true, true, Color.Black, new Color(0, 2, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
            events_dialog[051] = new EventDialog(dungeon, "D51", true, true, true, false, false, true, Color.Black, new Color(0, 36, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                                0, 0, false, false, false, false, 0, 2.5f, 0);
            // The G channel reaches this event through its index, 52, not through the "D57" string
            // passed to it.
            events_dialog[052] = new EventDialog(dungeon, "D57", true, false, true, false, false, false, Color.Black, new Color(0, 37, 0),
                Vector2.Zero, Vector2.Zero, FOLLOW_TECHNIQUE.NONE, 0,
                0, 0, false, false, false, false, 0, 2.5f, 0);
#endregion

        }

        /// <summary>
        /// Writes the three tables in order, action then dialog then sound. Each slot becomes one
        /// "True" or "False" token followed by a space, and a "~" ends the action and dialog
        /// sections. With three tables of 255 slots the result has 765 tokens, shaped like "True
        /// False ... False ~False ... ~False ... False ".
        /// </summary>
        public string saveEvents()
        {
            string result = "";
            // Empty slots still emit a token, using this False, so each section always has exactly
            // 255 tokens and token i lines up with slot i when loadEvents reads them back.
            bool def = false;

            for (int i = 0; i < events_action.Length; i++)
            {
                if (events_action[i] == null)
                {
                    result += def.ToString() + " ";
                }
                else
                {
                    // bool.ToString yields "True" or "False", which bool.Parse in loadEvents
                    // accepts.
                    result += events_action[i].EventCompleted.ToString() + " ";
                }
            }
            // Tokens end with a space, so splitting a section on ' ' gives 256 entries whose last
            // is empty. The load loops stop at index 254 and never read it.
            result += "~";
            
            for (int i = 0; i < events_dialog.Length; i++)
            {
                if (events_dialog[i] == null)
                {
                    result += def.ToString() + " ";
                }
                else
                {
                    result += events_dialog[i].EventCompleted.ToString() + " ";
                }
            }
            // No "~" follows the sound section, so splitting the whole string on '~' yields
            // exactly three parts.
            result += "~";

            for (int i = 0; i < events_sound.Length; i++)
            {
                if (events_sound[i] == null)
                {
                    result += def.ToString() + " ";
                }
                else
                {
                    result += events_sound[i].EventCompleted.ToString() + " ";
                }
            }
            return result;
        }

        /// <summary>
        /// Expects a string produced by saveEvents for the same table layout. A token that is not
        /// "True" or "False" makes bool.Parse throw FormatException, and a section with too few
        /// tokens throws IndexOutOfRangeException.
        /// </summary>
        public void loadEvents(string data) 
        {
            string[] split = data.Split(new char[]{'~'});
            // Token i belongs to slot i, because saveEvents also wrote a token for every empty
            // slot.
            string[] actions = split[0].Split(new char[]{' '});

            for (int i = 0; i < events_action.Length; i++) {
                // Null slots skip their token without shifting the index, so the remaining tokens
                // stay aligned.
                if (events_action[i] != null) {
                    events_action[i].EventCompleted = bool.Parse(actions[i]);
                }
            }
            // Runs only after every action flag is restored, so an onCreation that queries this
            // handler sees the loaded action state rather than a partly updated one.
            for (int i = 0; i < events_action.Length; i++) {
                if (events_action[i] != null && !events_action[i].EventCompleted) {
                    // Only unfinished events are created. A completed event keeps its flag and
                    // gets no onCreation call.
                    events_action[i].onCreation(content);
                }
            }

            // The dialog section is restored the same way: all flags first, then onCreation for
            // each unfinished dialog.
            string[] dialogs = split[1].Split(new char[]{' '});
            for (int i = 0; i < events_dialog.Length; i++)
            {
                if (events_dialog[i] != null)
                {
                    events_dialog[i].EventCompleted = bool.Parse(dialogs[i]);
                }
            }
            for (int i = 0; i < events_dialog.Length; i++)
            {
                if (events_dialog[i] != null && !events_dialog[i].EventCompleted)
                {
                    events_dialog[i].onCreation(content);
                }
            }

            string[] sounds = split[2].Split(new char[]{' '});
            for (int i = 0; i < events_sound.Length; i++)
            {
                // This loop ends at the first null slot instead of skipping it. With the sound
                // table empty, no token is read.
                if (events_sound[i] == null) break;
                events_sound[i].EventCompleted = bool.Parse(sounds[i]);
            }
            for (int i = 0; i < events_sound.Length; i++)
            {
                // Ends at the first slot that is null or already completed, and no later sound
                // event is created after that point.
                if (events_sound[i] == null || events_sound[i].EventCompleted) break;
                events_sound[i].onCreation(content);
            }
        }

        /// <summary>
        /// Works in two modes. In position mode (chaining false), each nonzero channel of event_col
        /// is used directly as a slot index and that one event gets onPositionActivate. In chaining
        /// mode, each nonzero channel makes every event in its table, up to the first null, receive
        /// onChainActivate with the whole color, and each event decides for itself whether it
        /// responds.
        /// </summary>
        public void checkActivation(GameTime game_time, Point position, Color event_col, Room room, bool chaining)
        {
            // Chaining mode: the channel values only choose which tables are broadcast to and are
            // never used as indexes.
            if (chaining)
            {
                if (event_col.R != 0)
                {
                    for (int i = 0; i < events_action.Length; i++)
                    {
                        if (events_action[i] == null) break;
                        // Worked trace: if an action event returns true here with activate_events
                        // (0, 5, 0), chainActivate calls back into this method with chaining true.
                        // Only the G block runs, and every dialog event up to the first null gets
                        // onChainActivate with (0, 5, 0). The recursion goes as deep as the chain
                        // of follow-up colors.
                        if (events_action[i].onChainActivate(game_time, room, event_col) && events_action[i].activate_events != Color.White)
                            chainActivate(game_time, position, events_action[i].activate_events, room);
                    }
                }
                if (event_col.G != 0)
                {
                    for (int i = 0; i < events_dialog.Length; i++)
                    {
                        if (events_dialog[i] == null) break;
                        if (events_dialog[i].onChainActivate(game_time, room, event_col) && events_dialog[i].activate_events != Color.White)
                            chainActivate(game_time, position, events_dialog[i].activate_events, room);
                    }
                }
                if (event_col.B != 0)
                {
                    for (int i = 0; i < events_sound.Length; i++)
                    {
                        if (events_sound[i] == null) break;
                        if (events_sound[i].onChainActivate(game_time, room, event_col) && events_sound[i].activate_events != Color.White)
                            chainActivate(game_time, position, events_sound[i].activate_events, room);
                    }
                }
            }
            else
            {
                // Position mode: a channel value is the slot index of exactly one event.
                int event_index;

                if (event_col.R != 0)
                {
                    // For example, a trigger color of (5, 0, 0) gives event_index 5, which is
                    // EventGasChamber.
                    event_index = event_col.R;
                    // An R value with no event stored throws, reporting the color and position so
                    // the map data can be traced. A value of 255 exceeds the table and throws
                    // IndexOutOfRangeException before this check.
                    if (events_action[event_index] == null) throw new ArgumentException("There is no events_action with the event color of: " + event_col.ToString() + " at position: " + position.ToString());
                    // If the event accepts the position and names a follow-up color other than
                    // White, that color is broadcast in chaining mode.
                    if (events_action[event_index].onPositionActivate(game_time, position, room) && events_action[event_index].activate_events != Color.White)
                        chainActivate(game_time, position, events_action[event_index].activate_events, room);
                }

                // The channels are handled independently and in order R, G, B. A color such as (2,
                // 19, 0) fires action slot 2 first, then dialog slot 19.
                if (event_col.G != 0)
                {
                    event_index = event_col.G;
                    if (events_dialog[event_index] == null) throw new ArgumentException("There is no events_dialog with the event color of: " + event_col.ToString() + " at position: " + position.ToString());
                    if (events_dialog[event_index].onPositionActivate(game_time, position, room) && events_dialog[event_index].activate_events != Color.White)
                        chainActivate(game_time, position, events_dialog[event_index].activate_events, room);

                }
                // The sound table holds no events from setupEvents, so any trigger color with B
                // set throws here.
                if (event_col.B != 0)
                {
                    event_index = event_col.B;
                    if (events_sound[event_index] == null) throw new ArgumentException("There is no events_sound with the event color of: " + event_col.ToString() + " at position: " + position.ToString());
                    if (events_sound[event_index].onPositionActivate(game_time, position, room) && events_sound[event_index].activate_events != Color.White)
                        chainActivate(game_time, position, events_sound[event_index].activate_events, room);
                }
            }
        }

        /// <summary>
        /// Forwards the position unchanged and forces chaining mode, so the follow-up color is
        /// broadcast rather than used as slot indexes.
        /// </summary>
        public void chainActivate(GameTime game_time, Point position, Color event_col, Room room)
        {
            checkActivation(game_time, position, event_col, room, true);
        }

        /// <summary>
        /// Looks only at the G channel. A G of 0 reads slot 0, which holds a plain BaseEvent.
        /// </summary>
        public bool checkDialogCompleted(Color event_col)
        {
            int event_index = event_col.G;
            
            // Throws for a G value whose slot is empty; a G of 255 throws IndexOutOfRangeException
            // instead.
            if (events_dialog[event_index] == null) throw new ArgumentException("There is no event with the event color of: " + event_col.ToString());

            return events_dialog[event_index].EventCompleted;
        }

        /// <summary>
        /// Looks only at the R channel, through eventIndex; the G and B channels are ignored.
        /// </summary>
        public bool checkEventCompleted(Color event_col)
        {
            int event_index = eventIndex(event_col);
            if (events_action[event_index] == null) throw new ArgumentException("There is no event with the event color of: " + event_col.ToString());
            return events_action[event_index].EventCompleted;
        }

        /// <summary>
        /// Marks each event named by a nonzero channel as completed and inactive, in the order G,
        /// R, B. Clearing Active removes the event from the work done by update, draw and
        /// onPlayerDeath.
        /// </summary>
        public void ForceEventComplete(Color event_col)
        {
            try
            {
                if (event_col.G != 0)
                {
                    events_dialog[event_col.G].EventCompleted = true;
                    events_dialog[event_col.G].Active = false;
                }
                if (event_col.R != 0)
                {
                    events_action[event_col.R].EventCompleted = true;
                    events_action[event_col.R].Active = false;
                }
                if (event_col.B != 0)
                {
                    events_sound[event_col.B].EventCompleted = true;
                    events_sound[event_col.B].Active = false;
                }
            }
            catch { } //it does nothing should the event not be found.
        }

        /// <summary>
        /// Maps a color to its action-table slot, which is simply the R channel.
        /// </summary>
        private int eventIndex(Color event_col)
        {
            return event_col.R;
        }

        /// <summary>
        /// Scans every slot of each table without stopping at nulls and notifies only the events
        /// that are currently Active.
        /// </summary>
        public void onPlayerDeath(bool gameover)
        {
            for (int i = 0; i < events_action.Length; i++)
            {
                if (events_action[i] != null && events_action[i].Active)
                    events_action[i].onPlayerDeath(gameover);
            }
            for (int i = 0; i < events_dialog.Length; i++)
            {
                if (events_dialog[i] != null && events_dialog[i].Active)
                    events_dialog[i].onPlayerDeath(gameover);
            }
            for (int i = 0; i < events_sound.Length; i++)
            {
                if (events_sound[i] != null && events_sound[i].Active)
                    events_sound[i].onPlayerDeath(gameover);
            }
        }

        /// <summary>
        /// Called every frame. It first refreshes the floor when the room or floor has changed
        /// since the last frame. It then advances every active event in each table up to the first
        /// null slot, and deactivates the ones that report they are finished.
        /// </summary>
        public void update(GameTime game_time)
        {
            // Compares the snapshots taken on the previous frame, or in the constructor for the
            // first frame.
            if (cur_room != Camera.cur_room || cur_floor != dungeon.current_floor)
            {
                dungeon.getCurrentFloor();//Need to try this because the floor might have been possibly unloaded by a floorOpening.
            }
            // The snapshots are refreshed on every frame, whether or not a change was seen, so the
            // check reacts only to the frame where the move happens.
            cur_floor = dungeon.current_floor;
            cur_room = Camera.cur_room;

            for (int i = 0; i < events_action.Length; i++)
            {
                int event_index;
                event_index = i;
                
                if (events_action[event_index] == null) break;
                // Active is tested first, so inactive events never get update called. An update
                // that returns true is followed by onDeactivate in the same frame.
                if (events_action[event_index].Active && events_action[event_index].update(game_time))
                {
                    events_action[event_index].onDeactivate(game_time);
                }
            }
            for (int i = 0; i < events_dialog.Length; i++)
            {
                int event_index;
                event_index = i;
                if (events_dialog[event_index] == null) break;
                // Same per-frame pass for the dialog table, which runs through slot 52 because
                // slots 0 and 1 are non-null.
                if (events_dialog[event_index].Active && events_dialog[event_index].update(game_time))
                {
                    events_dialog[event_index].onDeactivate(game_time);
                }
            }
            for (int i = 0; i < events_sound.Length; i++)
            {
                int event_index; event_index = i;
                if (events_sound[event_index] == null) break;
                if (events_sound[event_index].Active && events_sound[event_index].update(game_time))
                {
                    events_sound[event_index].onDeactivate(game_time);
                }
            }
        }

        /// <summary>
        /// Notifies every non-null event, active or not, since none of these loops test Active. The
        /// parameter cur_room hides the field of the same name inside this method.
        /// </summary>
        public void roomChange(Room last_room, Room cur_room)
        {
             for (int i = 0; i < events_action.Length; i++)
             {
                 if (events_action[i] != null)
                     events_action[i].onRoomChange(last_room, cur_room);
             }
             for (int i = 0; i < events_dialog.Length; i++)
             {
                 if (events_dialog[i] != null)
                    events_dialog[i].onRoomChange(last_room, cur_room);
             }
             for (int i = 0; i < events_sound.Length; i++)
             {
                 if (events_sound[i] != null)
                     events_sound[i].onRoomChange(last_room, cur_room);
             }
        }

        /// <summary>
        /// Same broadcast as roomChange for a floor change. It also reaches inactive events and
        /// skips nulls instead of stopping at them.
        /// </summary>
        public void floorChange(Room last_room, Room cur_room)
        {
             for (int i = 0; i < events_action.Length; i++)
             {
                 if (events_action[i] != null)
                    events_action[i].onFloorChange(last_room, cur_room);
             }
             for (int i = 0; i < events_dialog.Length; i++)
             {
                 if (events_dialog[i] != null)
                    events_dialog[i].onFloorChange(last_room, cur_room);
             }
             for (int i = 0; i < events_sound.Length; i++)
             {
                 if (events_sound[i] != null)
                    events_sound[i].onFloorChange(last_room, cur_room);
             }
        }

        /// <summary>
        /// Draws only from the action table, stopping at the first null slot; dialog and sound
        /// events are never drawn here.
        /// </summary>
        public void draw(GameTime game_time)
        {
            for (int i = 0; i < events_action.Length; i++)
            {
                int event_index;
                event_index = i;
                if (events_action[i] == null) break;
                if (events_action[i].Active) events_action[i].draw(game_time);
            }
        }
    }
}
