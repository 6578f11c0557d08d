/*
 * Each Update copies the current state of all four pads into the last-frame array, then reads them
 * fresh, so a press counts as new only in the one frame where a button is down now and was up
 * before. Update must run once per frame before any query. The menu helpers each accept either of
 * two buttons through IsNewButtonPress.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Runic3D
{
    /// <summary>
    /// Reads the four pads once a frame and answers the menus' questions about new presses.
    /// </summary>
    class InputState
    {
        public const int MaxInputs = 4;

        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                // Copied before the new read; calling Update twice in one frame would make Last
                // equal Current and lose every new press.
                LastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        /// <summary>
        /// True when the button went down this frame on the controlling pad, or on any pad when
        /// controllingPlayer is null; playerIndex tells which pad pressed it.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer,
                                                     out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentGamePadStates[i].IsButtonDown(button) &&
                       LastGamePadStates[i].IsButtonUp(button);
            }

            // With no controlling pad, this tries pads One to Four in order, and the first with a
            // new press sets playerIndex and wins.
            for (PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; ++pi)
            {
                if (IsNewButtonPress(button, pi, out playerIndex))
                    return true;
            }
            // The out value must be set even when nothing was pressed; One here carries no
            // meaning, since the result is false.
            playerIndex = PlayerIndex.One;
            return false;
        }

        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // If A is not newly pressed, the Start check runs and overwrites playerIndex, so it
            // always names the pad from the last check made.
            return IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // The pad index is not needed here, so it is thrown away.
            return IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }
    }
}
