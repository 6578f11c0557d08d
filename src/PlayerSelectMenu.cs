/*
 * Start screen that waits for a select press. The first press while no player one is chosen calls
 * GameData.GetPlayerOne and replaces this screen with the main menu, controlled by
 * GameData.PlayerOne.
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
    class PlayerSelectMenu : Menu
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PlayerSelectMenu(string name) : base(name)
        {
        }


        /// <summary>
        /// A per-screen manager, so UnloadContent frees the splash texture without touching other
        /// screens' assets.
        /// </summary>
        ContentManager content;

        PlayerIndex playerIndex;

        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            Background = content.Load<Texture2D>("splashbit");
            

        }

        public override void UnloadContent()
        {
            content.Unload();
            base.UnloadContent();
        }
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex) )
            {
                // Once player one is already selected, select presses reach only the base menu
                // handling below.
                if ((!GameData.PlayerOneSelected))
                {
                    GameData.GetPlayerOne();
                    this.ScreenManager.RemoveScreen(this);
                    this.ScreenManager.AddScreen(new MainMenu("MainMenu"), GameData.PlayerOne);
                    
                }
            }

            // Pass input through to the base clas, which will fire the relevant
            // events if it recognizes any of these presses.
            base.HandleInput(input);
        }
    }
}
