/*
 * Drives a real game loop in which each frame updates the controller manager and, once a main
 * controller is set, records pad 0's A button and left-stick-up states, while scripted steps
 * press, release, unplug and replug the virtual pad. FrameworkGame calls on_update before the
 * frame's step, so each recorded state shows what the previous frame's step did. The finally block
 * unsubscribes, clears the main controller and reattaches the pad so the static manager state does
 * not carry into later tests.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DorlaLin.ControlManager;
using VirtualGamepad;
using Xunit;

namespace LORVOZAFramework.Tests
{
    /// <summary>
    /// The controller manager on a real MonoGame game pad: the virtual controller of stubs/VirtualGamepad, in this process.
    /// </summary>
    public class ControllerTests
    {
        [Fact]
        public void buttonsGoOpenPressedHeldReleasedAndTheMainPadReportsDisconnectAndReconnect()
        {
            FrameworkGame game = new FrameworkGame(640, 480);
            ControlManagerXbox control_manager = new ControlManagerXbox();
            List<string> events = new List<string>();
            mainControllerDisconnect on_disconnect = (s, e) => events.Add("disconnect");
            mainControllerDisconnect on_reconnect = (s, e) => events.Add("reconnect");
            List<BUTTONSTATE> a = new List<BUTTONSTATE>();
            List<BUTTONSTATE> stick_up = new List<BUTTONSTATE>();
            Controller pad = null;
            VirtualPad.attach();
            control_manager.Initialize();

            game.on_update = gt =>
            {
                control_manager.Update(gt);
                pad = ControlManagerXbox.getController(0);
                // Nothing is recorded until the main controller is set, so the first entry comes
                // from the frame after the step that sets it.
                if (pad != null && ControlManagerXbox.hasMainController)
                {
                    a.Add(pad.A);
                    stick_up.Add(pad.StickLeftUp);
                }
            };
            // Waits, up to FrameworkGame's 600-frame limit, until the pad has shown up as
            // connected.
            game.waitFor(() => pad != null && pad.IsConnected);
            game.step(() =>
            {
                ControlManagerXbox.setMainController = PlayerIndex.One;
                ControlManagerXbox.mainControllerDisconnect += on_disconnect;
                ControlManagerXbox.mainControllerReconnect += on_reconnect;
            });
            game.step(() =>
            {
                VirtualPad.setButton("A", true);
                VirtualPad.setStick("left", 0, 1);
            });
            // The empty step keeps the press for one more frame so that HELD is seen.
            game.step(() => { });
            game.step(() => { VirtualPad.setButton("A", false); VirtualPad.setStick("left", 0, 0); });
            game.step(() => { });
            game.step(() => VirtualPad.detach());
            game.waitFor(() => events.Contains("disconnect"));
            game.step(() => VirtualPad.attach());
            game.waitFor(() => events.Contains("reconnect"));
            try
            {
                game.run();
            }
            finally
            {
                ControlManagerXbox.mainControllerDisconnect -= on_disconnect;
                ControlManagerXbox.mainControllerReconnect -= on_reconnect;
                ControlManagerXbox.clearMainController();
                VirtualPad.attach();
            }

            // Traced frame by frame: the first record comes before the press (OPEN), then PRESSED,
            // HELD after the empty step, RELEASED after the release, OPEN after the second empty
            // step; later records, taken while the pad is unplugged, are not compared.
            BUTTONSTATE[] expected = { BUTTONSTATE.OPEN, BUTTONSTATE.PRESSED, BUTTONSTATE.HELD, BUTTONSTATE.RELEASED, BUTTONSTATE.OPEN };
            Assert.Equal(expected, a.GetRange(0, 5));
            Assert.Equal(expected, stick_up.GetRange(0, 5));
            Assert.Equal(new[] { "disconnect", "reconnect" }, events);
            Assert.True(ControlManagerXbox.getController(0).IsConnected);
        }
    }
}
