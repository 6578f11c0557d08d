/*
 * Carries the PlayerIndex of the controller behind an event; the value is set once in the
 * constructor and only read afterwards.
 */
using System;
using Microsoft.Xna.Framework;

namespace Runic3D
{
    class PlayerIndexEventArgs : EventArgs
    {
        private PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
