#region Using Statements
#if !WINDOWS_PHONE && !XBOX
#endif
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace Runic3D
{
    /// <summary>
    /// Help screen showing the scoring rules.
    /// </summary>
    class Help3 : Menu
    {
        #region Initialization

        ContentManager content;
        PlayerIndex playerIndex;

        public Help3(string name)
            : base(name)
        {
        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            Background = content.Load<Texture2D>("menu/helpscoringmenu720");
        }

        public override void UnloadContent()
        {
            content.Unload();
            base.UnloadContent();
        }

        #endregion

        #region Handle Input
        /// <summary>
        /// Returns to the main menu when the player selects.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                ScreenManager.RemoveScreen(this);
                ScreenManager.AddScreen(new MainMenu("MainMenu"), GameData.PlayerOne);
            }
            base.HandleInput(input);
        }
        #endregion    
    }
}
