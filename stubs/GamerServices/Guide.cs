// A plain stand-in for the Xbox 360's Guide (Microsoft.Xna.Framework.GamerServices), which MonoGame lacks.
// IsTrialMode answers unpaid; only a test's own call may change it. The marketplace buys nothing.
// A message box prints itself to the console and is answered from the pads: the d-pad or left stick moves
// the choice, A picks it, B cancels with null.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.Xna.Framework.Input;

[assembly: InternalsVisibleTo("DralaTra.Tests")]

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon { None, Error, Warning, Alert }

    public static class Guide
    {
        private class MessageBoxResult : IAsyncResult
        {
            public string[] buttons;
            public int choice;
            public int? answer;
            public AsyncCallback callback;
            public GamePadState[] previous = new GamePadState[4];
            private readonly ManualResetEvent wait_handle = new ManualResetEvent(false);

            public object AsyncState { get; set; }
            public WaitHandle AsyncWaitHandle { get { return wait_handle; } }
            public bool CompletedSynchronously { get { return false; } }
            public bool IsCompleted { get; private set; }

            public void complete(int? answer)
            {
                this.answer = answer;
                IsCompleted = true;
                wait_handle.Set();
                Console.WriteLine("Guide: message box answered " + (answer.HasValue ? buttons[answer.Value] : "(cancelled)"));
                if (callback != null)
                    callback(this);
            }
        }

        private static MessageBoxResult message_box;

        /// <summary>
        /// Starts true, and only the internal setter changes it, unlike XNA, which reports the
        /// title's actual license.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        public static bool IsVisible { get { return message_box != null; } }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton,
            MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            // The stub does not check the button list, while XNA requires one to three buttons.
            // XNA also throws GuideAlreadyVisibleException, not InvalidOperationException, when
            // the Guide is already showing.
            if (message_box != null)
                throw new InvalidOperationException("A message box is already showing");

            MessageBoxResult result = new MessageBoxResult();
            result.buttons = new List<string>(buttons).ToArray();
            result.choice = focusButton;
            result.callback = callback;
            result.AsyncState = state;
            for (int i = 0; i < 4; i++)
                result.previous[i] = GamePad.GetState((PlayerIndex)i);

            Console.WriteLine("Guide: message box [" + icon + "] " + title + ": " + text + " {" + string.Join(" | ", result.buttons) + "} focus " + result.buttons[focusButton]);
            message_box = result;
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            MessageBoxResult box = (MessageBoxResult)result;
            box.AsyncWaitHandle.WaitOne();
            return box.answer;
        }

        /// <summary>
        /// The stub only logs the call, whereas XNA opens the marketplace.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Guide: marketplace opened for " + player + "; nothing is bought here");
        }

        /// <summary>
        /// Reads the pads for the showing message box (called by GamerServicesComponent.Update).
        /// </summary>
        internal static void updateMessageBox()
        {
            MessageBoxResult box = message_box;
            if (box == null)
                return;

            for (int i = 0; i < 4; i++)
            {
                GamePadState now = GamePad.GetState((PlayerIndex)i);
                GamePadState before = box.previous[i];
                box.previous[i] = now;
                if (!now.IsConnected)
                    continue;

                bool down = (now.DPad.Down == ButtonState.Pressed || now.ThumbSticks.Left.Y < -0.5f) &&
                    !(before.DPad.Down == ButtonState.Pressed || before.ThumbSticks.Left.Y < -0.5f);
                bool up = (now.DPad.Up == ButtonState.Pressed || now.ThumbSticks.Left.Y > 0.5f) &&
                    !(before.DPad.Up == ButtonState.Pressed || before.ThumbSticks.Left.Y > 0.5f);
                if (down)
                    box.choice = (box.choice + 1) % box.buttons.Length;
                if (up)
                    box.choice = (box.choice + box.buttons.Length - 1) % box.buttons.Length;

                if (now.Buttons.A == ButtonState.Pressed && before.Buttons.A == ButtonState.Released)
                {
                    message_box = null;
                    box.complete(box.choice);
                    return;
                }
                if (now.Buttons.B == ButtonState.Pressed && before.Buttons.B == ButtonState.Released)
                {
                    message_box = null;
                    box.complete(null);
                    return;
                }
            }
        }
    }
}
