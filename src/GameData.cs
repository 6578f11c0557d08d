/*
 * Holds global state that screens share: the chosen game type, the two-player flag, and which
 * controller index belongs to each player. GetPlayerOne and GetPlayerTwo each poll all four
 * gamepads once per call and record any pad that matches. The Selected flags show callers when a
 * pad has been claimed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Runic3D
{
    internal static class GameData
    {
        public static GameType gameType;
        public static bool ShouldUpdate = false;
        public static bool isTwoPlayer = false;
        public static bool PlayerOneSelected = false;
        public static bool PlayerTwoSelected = false;
        public static PlayerIndex PlayerOne;
        public static PlayerIndex PlayerTwo;

        public static void GetPlayerOne()
        {
            // The loop never breaks, so if several pads hold A or Start in the same call, the
            // highest index wins.
            for (PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; ++pi)
            {
                GamePadState state = GamePad.GetState(pi);

                if (state.IsButtonDown(Buttons.A) || state.IsButtonDown(Buttons.Start))
                {
                    PlayerOne = pi;
                    PlayerOneSelected = true;
                    // Player two is set to pad Two as a default whenever player one is picked,
                    // until GetPlayerTwo finds a pad.
                    PlayerTwo = PlayerIndex.Two;
                }
            }
        }

        public static void GetPlayerTwo()
        {
            for (PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; ++pi)
            {
                // Only Start counts here, and player one's pad is skipped so both players cannot
                // claim the same controller.
                if (GamePad.GetState(pi).IsButtonDown(Buttons.Start) && pi != PlayerOne)
                {
                    PlayerTwo = pi;
                    PlayerTwoSelected = true;
                }
            }
        }
    }
}
