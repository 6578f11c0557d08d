 using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace Runic3D
{
    /// <summary>
    /// Keeps at most one entry highlighted: each up or down press clears every entry, then
    /// highlights the one at the new index.
    /// </summary>
    abstract class Menu : GameScreen
    {
        /// <summary>
        /// Menus are handled in a list. The menu makes sure that no more than 1
        /// entry is highlighted at once. In other words, if I go on menu item 2 then the others become de-selected
        /// </summary>
       /// One Im just going to have a title which will let me know which menu this is. 
        private Texture2D _bgTexture;
        private Texture2D _trialTexture;

        /// <summary>
        /// Content Manager to handle the background assets and other varied assets my menus may need
        /// </summary>
        ContentManager content;
        private List<MenuEntry> _menuEntries = new List<MenuEntry>();
        /// <summary>
        /// Starts at 0 with nothing highlighted, so the first down press highlights entry 1 when
        /// there are two or more.
        /// </summary>
        private int _selectedEntry;
        string _menuTitle;

        protected IList<MenuEntry> MenuEntries { get { return _menuEntries; } }
        protected Texture2D Background {get{return _bgTexture;} set{_bgTexture = value;}}

        public Menu(string menuTitle)
        {
            _menuTitle = menuTitle;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void HandleInput(InputState input)
        {
            if (input.IsMenuUp(ControllingPlayer))
            {
                _selectedEntry--;
                // Wraps from the top to the last entry; on an empty list this leaves -1, which the
                // count check never indexes.
                if (_selectedEntry < 0)
                {
                    _selectedEntry = _menuEntries.Count - 1;
                }


                foreach (MenuEntry m in _menuEntries)
                {
                    m.IsActive = false;
                }
                if (_menuEntries.Count != 0)
                {
                    MenuEntries[_selectedEntry].IsActive = true;
                }
            }
            if (input.IsMenuDown(ControllingPlayer))
            {
                _selectedEntry++;
                if (_selectedEntry >= _menuEntries.Count)
                    _selectedEntry = 0;
                foreach (MenuEntry m in _menuEntries)
                {
                    m.IsActive = false;
                }
                if (_menuEntries.Count != 0)
                {
                    MenuEntries[_selectedEntry].IsActive = true;
                }

            }

        }
        protected virtual void OnCancel(PlayerIndex playerIndex)
            {
                ExitScreen();
            
            }
            /// <summary>
            /// Adapts the event handler signature so subclasses override only the PlayerIndex
            /// overload.
            /// </summary>
            protected void OnCancel(object sender, PlayerIndexEventArgs e)
            {
                OnCancel(e.PlayerIndex);
            }

        /// <summary>
        /// Frees the trial notice, whose content manager exists only once a draw has made it.
        /// </summary>
        public override void UnloadContent()
        {
            if (content != null)
                content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
        }

        public override void Draw(GameTime gameTime)
        {
            // Loads the trial notice once, on the first draw in trial mode, creating the content
            // manager if needed.
            if (Guide.IsTrialMode && _trialTexture == null)
            {
                if (content == null)
                {
                    content = new ContentManager(ScreenManager.Game.Services, "Content");
                }
                _trialTexture = content.Load<Texture2D>("Menu/trial");
            }

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            if (_bgTexture != null)
            {
                spriteBatch.Draw(_bgTexture, Vector2.Zero, Color.White);
            }
            foreach (MenuEntry m in _menuEntries)
            {
                // Inactive entries draw nothing here.
                if (m.IsActive)
                {
                    spriteBatch.Draw(m.ActiveTexture, m.GetPosition(), Color.White);
                }
            }
            // Fixed screen position, shown only in trial mode once player one is selected.
            if (Guide.IsTrialMode && GameData.PlayerOneSelected)
            {
                spriteBatch.Draw(_trialTexture, new Vector2(440, 550), Color.White);
            }
            spriteBatch.End();
        }
    }
}
