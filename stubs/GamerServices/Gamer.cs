// A plain stand-in for the Xbox 360's sign-in service (Microsoft.Xna.Framework.GamerServices), which MonoGame lacks:
// one local gamer per pad index, signed in from the start.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerZone { Unknown, Pro, Family, Recreation, Underground }

    public class GamerPrivileges
    {
        /// <summary>
        /// Always true in this stub, whereas XNA reports the signed-in account's own purchase
        /// privilege.
        /// </summary>
        public bool AllowPurchaseContent { get { return true; } }
    }

    public class GamerProfile
    {
        public GamerZone GamerZone { get { return GamerZone.Recreation; } }
    }

    public abstract class Gamer
    {
        public string Gamertag { get; protected set; }
    }

    public class SignedInGamerCollection
    {
        private readonly Dictionary<PlayerIndex, SignedInGamer> gamers = new Dictionary<PlayerIndex, SignedInGamer>();

        /// <summary>
        /// Any index yields a signed-in gamer, created on the first request and reused after that,
        /// whereas XNA gives null for a pad with no one signed in.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                lock (gamers)
                {
                    if (!gamers.ContainsKey(index))
                        gamers[index] = new SignedInGamer(index);
                    return gamers[index];
                }
            }
        }
    }

    public class SignedInGamer : Gamer
    {
        public static readonly SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();

        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        private readonly GamerPrivileges privileges = new GamerPrivileges();
        private readonly GamerProfile profile = new GamerProfile();

        internal SignedInGamer(PlayerIndex index)
        {
            PlayerIndex = index;
            Gamertag = "Player" + ((int)index + 1);
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public GamerPrivileges Privileges { get { return privileges; } }
        public GamerProfile GetProfile() { return profile; }

        internal static void raiseSignedIn(SignedInGamer gamer)
        {
            if (SignedIn != null)
                SignedIn(null, new SignedInEventArgs(gamer));
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; private set; }
    }
}
