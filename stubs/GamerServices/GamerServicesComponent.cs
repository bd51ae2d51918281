// A plain stand-in for the Xbox 360's GamerServicesComponent, which MonoGame lacks: it raises SignedIn once for a pad index
// when it first sees that gamepad connected, and lets the Guide's message box read its answer from the pads.
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        private readonly bool[] signed_in = new bool[4];

        public GamerServicesComponent(Game game) : base(game) { }

        public override void Update(GameTime gameTime)
        {
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                if (!signed_in[(int)i] && GamePad.GetState(i).IsConnected)
                {
                    signed_in[(int)i] = true;
                    SignedInGamer.raiseSignedIn(SignedInGamer.SignedInGamers[i]);
                }
            }

            Guide.updateMessageBox();

            base.Update(gameTime);
        }
    }
}
