/*
 * A help screen that shows one controls image as its menu background. When the controlling player
 * presses select, it replaces itself with the next help screen, Help3.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;


namespace Runic3D
{
    class Help2 : Menu  
    {
        ContentManager content;
        PlayerIndex playerIndex;

        public Help2(string name) : base(name)
        {
        }
        public override void LoadContent()
        {
            // The content manager is created on first load and then reused, so UnloadContent
            // releases everything this screen loaded.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            Background = content.Load<Texture2D>("menu/helpcontrolsmenu720");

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
                ScreenManager.RemoveScreen(this);
                // Help3 is always added for GameData.PlayerOne, whichever player pressed select.
                ScreenManager.AddScreen(new Help3("Help"), GameData.PlayerOne);
            }
            base.HandleInput(input);
        }
    }
}
