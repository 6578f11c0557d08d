/*
 * Shows a Guide message box that is polled over several frames. The caller calls ShowMessageBox
 * each update with the same arguments. The first call opens the box and returns null, and later
 * calls keep returning null while it is open. Once the callback has stored a choice, the next call
 * returns it one time and clears the state. A box closed without a choice is reported as -1.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace Runic3D
{

    class SimpleMessageBox
    {
        public static Nullable<int> ShowMessageBox(string title, string text,
            IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon)
        {
            // Returns null while any Guide UI is visible, even when a result is already waiting.
            if (Guide.IsVisible)
                return null;

            if (dialogResult != null)
            {
                Nullable<int> result = dialogResult;
                dialogResult = null;
                Showing = false;
                return result;
            }

            if (Showing)
                return null;

            Showing = true;
            Guide.BeginShowMessageBox(GameData.PlayerOne, title, text, buttons, focusButton, icon, MessageBoxEnd, null);

            return null;
        }

        public static bool Showing
        {
            get;
            set;
        }

        /// <summary>
        /// Runs when the asynchronous box completes and stores the result for the next poll.
        /// </summary>
        static void MessageBoxEnd(IAsyncResult result)
        {
            dialogResult = Guide.EndShowMessageBox(result);
            if (dialogResult == null)
                dialogResult = -1;
        }

        static Nullable<int> dialogResult = null;
    }
}
