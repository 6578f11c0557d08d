/*
 * Builds the game object with a 1280×720 back buffer, the screen manager and gamer-services
 * components, and two opening screens: a background and the player-select menu. It listens for
 * profile sign-in and sign-out. Whenever player one's profile changes either way, every screen is
 * removed, the same two opening screens are added back and saved progress is reset through
 * StaticGameSave, so play restarts from player selection.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;


namespace Runic3D
{
    public class GameStateManagementGame : Microsoft.Xna.Framework.Game
    {
        

        GraphicsDeviceManager graphics;

        ScreenManager screenManager;

        

       
       

        public GameStateManagementGame()
        {
            Content.RootDirectory = "Content";
            
            graphics = new GraphicsDeviceManager(this);
            // These are requests to the graphics device manager, applied when the device is
            // created.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            
            // Create the screen manager component.
            screenManager = new ScreenManager(this);

            Components.Add(screenManager);
            // The gamer-services component has to be registered before SignedInGamers, Guide and
            // the sign-in events used across the game can work.
            Components.Add(new GamerServicesComponent(this));

            

            // Activate the first screens.
            screenManager.AddScreen(new BackgroundScreen(), null);
            screenManager.AddScreen(new PlayerSelectMenu("PlayerSelect"), null);

            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
        }
        
        
        /// <summary>
        /// Draws the game from background to foreground.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);
            
            // The real drawing happens inside the screen manager component.
            base.Draw(gameTime);
        }

        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            // Player one signing out clears both player selections. Player two signing out clears
            // only their own selection and leaves the screens as they are.
            if (e.Gamer.PlayerIndex == GameData.PlayerOne)
            {
                GameData.PlayerOneSelected = false;
                GameData.PlayerTwoSelected = false;
                foreach (GameScreen gs in screenManager.GetScreens())
                {
                    screenManager.RemoveScreen(gs);
                }
                screenManager.AddScreen(new BackgroundScreen(), null);
                screenManager.AddScreen(new PlayerSelectMenu("PlayerSelect"), null);
                
                StaticGameSave.MasterReset();
                
            }
            if (e.Gamer.PlayerIndex == GameData.PlayerTwo)
            {
                GameData.PlayerTwoSelected = false;
            }

        }
        private void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            // Handled the same way as player one signing out, so a new profile starts at player
            // selection with reset saves; a sign-in on any other controller changes nothing.
            if (e.Gamer.PlayerIndex == GameData.PlayerOne)
            {
                GameData.PlayerOneSelected = false;
                GameData.PlayerTwoSelected = false;
                foreach (GameScreen gs in screenManager.GetScreens())
                {
                    screenManager.RemoveScreen(gs);
                }
                screenManager.AddScreen(new BackgroundScreen(), null);
                screenManager.AddScreen(new PlayerSelectMenu("PlayerSelect"), null);

                StaticGameSave.MasterReset();

            }
        }
    }
}
