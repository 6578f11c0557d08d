/*
 * Single-player menu with two entries, quest and timed. Select on the first opens the quest menu.
 * Select on the second sets GameData.gameType to TIMED and starts a game. Cancel returns to the
 * main menu, and all input then also passes to the base Menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;


namespace Runic3D
{
    class SingleMenu : Menu
    {
        ContentManager content;
        Texture2D _txCoop, _txFlash, _txRuneMatch;

        public SingleMenu(string name) : base(name)
        {
        }

        PlayerIndex playerIndex;
        
        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            Background = content.Load<Texture2D>("Menu/spmenuQT720");
            _txCoop = content.Load<Texture2D>("Menu/Buttons/Quest");
            
            _txRuneMatch = content.Load<Texture2D>("Menu/Buttons/Timed");
            //Coop
            MenuEntries.Add(new MenuEntry(567, 264, _txCoop));
            //rune match
            MenuEntries.Add(new MenuEntry(567, 321, _txRuneMatch));
          
            // The first entry starts highlighted, so a select press on arrival chooses quest.
            MenuEntries[0].IsActive = true;
        }

        public override void UnloadContent()
        {
            content.Unload();
            base.UnloadContent();
        }
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (MenuEntries[0].IsActive)
                {
                    
                    this.ScreenManager.RemoveScreen(this);
                    this.ScreenManager.AddScreen(new QuestMenu("Quest"), GameData.PlayerOne);
                }
                if (MenuEntries[1].IsActive)
                {
                    GameData.gameType = GameType.TIMED;
                    this.ScreenManager.RemoveScreen(this);
                    // The timed game is handed the pad that pressed select, while the quest menu
                    // and main menu are given GameData.PlayerOne.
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
