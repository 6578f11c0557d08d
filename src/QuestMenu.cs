/*
 * Quest selection screen that lays out five button entries (Loki, Freyja, Thor, Odin, Valhalla)
 * and draws padlocks over the locked ones. On select, the active entry's quest is written into
 * GameData.gameType, and this screen and the screen at index 1 of the manager's list are removed.
 * Depending on the saved level for that quest, either a restart prompt or a new MainGame is then
 * added. In trial mode only Loki can be chosen, and Valhalla needs all four other quests marked
 * finished in StaticGameSave. Cancel returns to the single-player or two-player menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Runic3D
{
    class QuestMenu : Menu 
    {
        ContentManager content;
        Texture2D _txLoki;
        Texture2D _txFreyja;
        Texture2D _txThor;
        Texture2D _txOdin;
        Texture2D _txValhalla;
        Texture2D _Padlock;
        Texture2D _Padlock2;

        PlayerIndex playerIndex;


        public QuestMenu(string name) : base(name)
        {
        }
        public override void LoadContent()
        {
            // The manager is created once per screen instance and reused; UnloadContent releases
            // every texture loaded through it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
                     
            Background = content.Load<Texture2D>("Menu/qmenu720");
            _txLoki = content.Load<Texture2D>("Menu/Buttons/loki");
            _txFreyja = content.Load<Texture2D>("Menu/Buttons/freyja");
            _txThor = content.Load<Texture2D>("Menu/Buttons/thor");
            _txOdin = content.Load<Texture2D>("Menu/Buttons/odin");

            _txValhalla = content.Load<Texture2D>("Menu/Buttons/valhalla");
            _Padlock = content.Load<Texture2D>("padlock");
            _Padlock2 = content.Load<Texture2D>("padlock2");

            // The entries sit in one column at x 496, roughly 57 pixels apart; HandleInput relies
            // on this list order, with 0 for Loki up to 4 for Valhalla.
            MenuEntries.Add(new MenuEntry(496, 215, _txLoki));
            MenuEntries.Add(new MenuEntry(496, 272, _txFreyja));
            MenuEntries.Add(new MenuEntry(496, 330, _txThor));
            MenuEntries.Add(new MenuEntry(496, 387, _txOdin));
            MenuEntries.Add(new MenuEntry(496, 445, _txValhalla));

            // the first quest is active on opening
            MenuEntries[0].IsActive = true;

        }

        public override void UnloadContent()
        {
            content.Unload();
            base.UnloadContent();
        }
        public override void Draw(GameTime gameTime)
        {
            // Padlocks are drawn after base.Draw so they appear over whatever it draws.
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();

            // In trial mode each entry after Loki gets a padlock at x 570, 10 pixels below that
            // entry's y; for example, Freyja at 272 gets one at 282.
            if (Guide.IsTrialMode)
            {
                spriteBatch.Draw(_Padlock, new Vector2(570, 282), Color.White);
                spriteBatch.Draw(_Padlock, new Vector2(570, 340), Color.White);
                spriteBatch.Draw(_Padlock, new Vector2(570, 397), Color.White);
                spriteBatch.Draw(_Padlock, new Vector2(570, 455), Color.White);
            }
            else
            {
                // Outside trial mode only Valhalla can show a lock: padlock2 covers it while any
                // of the four quests is unfinished, which is the same condition HandleInput
                // checks.
                if (!StaticGameSave.odinFinished || !StaticGameSave.freyjaFinished || !StaticGameSave.lokiFinished || !StaticGameSave.thorFinished)            
                    spriteBatch.Draw(_Padlock2, new Vector2(570, 455), Color.White);                               
            }

            spriteBatch.End();
        }
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (MenuEntries[0].IsActive)
                {
                    // The screen at index 1 is removed before this screen, while the list still
                    // holds it at that position; swapping the two calls could change which screen
                    // sits at index 1.
                    ScreenManager.RemoveScreen(ScreenManager.GetScreens()[1]);
                    ScreenManager.RemoveScreen(this);
                    GameData.gameType = GameType.LOKI;
                    
                    // A saved Loki level above zero routes to RestartQuestMenu for PlayerOne; at
                    // zero, MainGame starts directly under the index of the player who pressed
                    // select.
                    if (StaticGameSave.lokiLev > 0)                    
                        ScreenManager.AddScreen(new RestartQuestMenu("Restart"), GameData.PlayerOne);                    
                    else                    
                        ScreenManager.AddScreen(new MainGame(), playerIndex);  
                    
                }
                // Freyja, Thor and Odin can only be reached outside trial mode; in trial their
                // entries do nothing on select.
                if (!Guide.IsTrialMode)
                {
                    if (MenuEntries[1].IsActive)
                    {
                        ScreenManager.RemoveScreen(ScreenManager.GetScreens()[1]);
                        ScreenManager.RemoveScreen(this);
                        GameData.gameType = GameType.FREYJA;

                        if (StaticGameSave.freyjaLev > 0)
                            ScreenManager.AddScreen(new RestartQuestMenu("Restart"), GameData.PlayerOne);
                        else
                            ScreenManager.AddScreen(new MainGame(), playerIndex);

                    }
                    if (MenuEntries[2].IsActive)
                    {
                        ScreenManager.RemoveScreen(ScreenManager.GetScreens()[1]);
                        ScreenManager.RemoveScreen(this);
                        GameData.gameType = GameType.THOR;
                        
                        if (StaticGameSave.thorLev > 0)
                            ScreenManager.AddScreen(new RestartQuestMenu("Restart"), GameData.PlayerOne);
                        else
                            ScreenManager.AddScreen(new MainGame(), playerIndex);

                    }
                    if (MenuEntries[3].IsActive)
                    {
                        ScreenManager.RemoveScreen(ScreenManager.GetScreens()[1]);
                        ScreenManager.RemoveScreen(this);
                        GameData.gameType = GameType.ODIN;

                        if (StaticGameSave.odinLev > 0)
                            ScreenManager.AddScreen(new RestartQuestMenu("Restart"), GameData.PlayerOne);
                        else
                            ScreenManager.AddScreen(new MainGame(), playerIndex);                       
                    }
                }
               
                // Valhalla can be entered only when all four finished flags are set.
                if (StaticGameSave.odinFinished && StaticGameSave.freyjaFinished && StaticGameSave.lokiFinished && StaticGameSave.thorFinished)
                {
                    if (MenuEntries[4].IsActive)
                    {
                        GameData.gameType = GameType.VALHALLA;
                        ScreenManager.RemoveScreen(ScreenManager.GetScreens()[1]);
                        ScreenManager.RemoveScreen(this);

                        if (StaticGameSave.valhallaLev > 0)
                            ScreenManager.AddScreen(new RestartQuestMenu("Restart"), GameData.PlayerOne);
                        else
                            ScreenManager.AddScreen(new MainGame(), playerIndex);

                        
                    }

                }


            }
            // Cancel removes this screen and goes back to the two-player or single-player menu
            // according to GameData.isTwoPlayer, always added for PlayerOne.
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                ScreenManager.RemoveScreen(this);

                if (GameData.isTwoPlayer)
                    ScreenManager.AddScreen(new MultiMenu("MultiMenu"), GameData.PlayerOne);
                else 
                    ScreenManager.AddScreen(new SingleMenu("SingleMenu"), GameData.PlayerOne);
            }

            // Base input handling still runs after either action, even once this screen has been
            // removed.
            base.HandleInput(input);
        }

    }

}
