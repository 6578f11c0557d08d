/*
 * A two-entry menu screen for two-player play; constructing it already sets GameData.isTwoPlayer.
 * LoadContent creates a private ContentManager, loads the background and two button textures, and
 * adds one entry per button. HandleInput reads which entry is active when select is pressed and
 * swaps screens through ScreenManager; cancel goes back to the main menu. Base Menu input handling
 * runs after these checks.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Runic3D
{
    class MultiMenu : Menu
    {
        private ContentManager content = null;
        private Texture2D _txCoop;
        private Texture2D _txFlash;
        private Texture2D _txRuneMatch;

        public MultiMenu(string name) : base(name)
        {

            GameData.isTwoPlayer = true;
        }

        public override void LoadContent()
        {
            // The manager is created only on the first load, so later loads reuse it.
            if (content == null) 
                content = new ContentManager(this.ScreenManager.Game.Services, "Content");

            Background = content.Load<Texture2D>("Menu/spmenuQT720");
            _txCoop = content.Load<Texture2D>("Menu/Buttons/Quest");
            _txRuneMatch = content.Load<Texture2D>("Menu/Buttons/Timed");

            MenuEntries.Add(new MenuEntry(567, 264, _txCoop));
            MenuEntries.Add(new MenuEntry(567, 321, _txRuneMatch));
            // The first entry starts active; HandleInput decides what to open only by these
            // IsActive flags.
            MenuEntries[0].IsActive = true;
        }

        public override void UnloadContent()
        {
            // Releases the textures loaded through this screen's own manager before base cleanup.
            content.Unload();
            base.UnloadContent();
        }

        /// <summary>
        /// Receives, through the out parameters, the pad that pressed select or cancel.
        /// </summary>
        PlayerIndex playerIndex;

        public override void HandleInput(InputState input)
        {
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (MenuEntries[0].IsActive)
                {
                    this.ScreenManager.RemoveScreen(this);
                    // The quest menu is handed GameData.PlayerOne as its controlling player, not
                    // the pad that pressed select.
                    this.ScreenManager.AddScreen(new QuestMenu("Quest"), GameData.PlayerOne);
                }

                if (MenuEntries[1].IsActive)
                {
                    GameData.gameType = GameType.TIMED;
                    // Besides itself, this path removes the screen at position 1 of
                    // ScreenManager's list, then starts MainGame for the pad that pressed select.
                    this.ScreenManager.RemoveScreen(this.ScreenManager.GetScreens()[1]);
                    this.ScreenManager.RemoveScreen(this);
                    this.ScreenManager.AddScreen(new MainGame(), playerIndex);
                }
            }
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                this.ScreenManager.RemoveScreen(this);
                this.ScreenManager.AddScreen(new MainMenu("Menu"), GameData.PlayerOne);
            }

            base.HandleInput(input);
        }
    }
}
