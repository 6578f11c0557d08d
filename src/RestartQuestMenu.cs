/*
 * Shown before resuming a quest. It polls player one's pad directly rather than through InputState
 * and acts only on new presses. A starts a new game, and B returns to the quest menu. Back first
 * zeroes the saved score and level for the current GameData.gameType, then starts a new game. Each
 * action removes this screen before adding the next one.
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
    class RestartQuestMenu : Menu
    {
        ContentManager content;

        /// <summary>
        /// Previous and current pad states; a button counts only on the frame it goes from up to
        /// down.
        /// </summary>
        GamePadState oldstate, newstate;

        public RestartQuestMenu(string name)
            : base(name)
        {
        }
        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            Background = content.Load<Texture2D>("Quests");

            // Seeded at load, so a button already held when the screen appears does not trigger on
            // the first Update.
            oldstate = GamePad.GetState(GameData.PlayerOne);
        }

        public override void UnloadContent()
        {
            content.Unload();
            base.UnloadContent();
        }
        public override void HandleInput(InputState input)
        {
           
            base.HandleInput(input);
        }


        /// <summary>
        /// Updates the game play, but prevents player input while the Exit Screen is active.
        /// </summary>
        /// <param name="gameTime">A snapshot of the game timing state.</param>
        /// <param name="otherScreenHasFocus">True if another screen currently has focus, otherwise false.</param>
        /// <param name="coveredByOtherScreen">True if another screen is covering the previous screen, otherwise false.</param>
        public override void Update(GameTime gameTime,
            bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            
            newstate = GamePad.GetState(GameData.PlayerOne);
            // For example, if A was down on the previous frame and is still down, oldstate shows
            // it pressed and nothing happens; only the first frame of a press starts the game.
            if (newstate.IsButtonDown(Buttons.A))
            {
                if (!oldstate.IsButtonDown(Buttons.A))
                {
                    
                    this.ScreenManager.RemoveScreen(this);
                    this.ScreenManager.AddScreen(new MainGame(), GameData.PlayerOne);
                }
            }
            if (newstate.IsButtonDown(Buttons.Back))
            {
                if (!oldstate.IsButtonDown(Buttons.Back))
                {
                    // Only the five quest types are reset. Any other type, such as TIMED, starts
                    // the game with its saved values untouched.
                    switch (GameData.gameType)
                    {
                        case GameType.ODIN:
                            StaticGameSave.odinScore = 0;
                            StaticGameSave.odinLev = 0;
                            break;
                        case GameType.THOR:
                            StaticGameSave.thorScore = 0;
                            StaticGameSave.thorLev = 0;
                            break;
                        case GameType.FREYJA:
                            StaticGameSave.freyjaScore = 0;
                            StaticGameSave.freyjaLev = 0;
                            break;
                        case GameType.LOKI:
                            StaticGameSave.lokiScore = 0;
                            StaticGameSave.lokiLev = 0;
                            break;
                        case GameType.VALHALLA:
                            StaticGameSave.valhallaScore = 0;
                            StaticGameSave.valhallaLev = 0;
                            break;
                    }
                    this.ScreenManager.RemoveScreen(this);
                    this.ScreenManager.AddScreen(new MainGame(), GameData.PlayerOne);
                }
            }
            if (newstate.IsButtonDown(Buttons.B))
            {
                if (!oldstate.IsButtonDown(Buttons.B))
                {
                    this.ScreenManager.RemoveScreen(this);
                    this.ScreenManager.AddScreen(new QuestMenu("QuestMenu"), GameData.PlayerOne);
                }
            }
            
            //store the game pad state for next time round
            oldstate = GamePad.GetState(GameData.PlayerOne); 
            base.Update(gameTime,otherScreenHasFocus,coveredByOtherScreen); 
        }

    }
}
