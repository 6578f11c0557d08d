/*
 * Shows the first help page as a full-screen background and, when the controlling player presses
 * select, swaps itself for the second help page. The page texture comes from this screen's own
 * content manager, which is made on first load and unloaded with the screen. Up and down handling
 * is left to the base menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Runic3D
{
    class Help1 : Menu
    {
        ContentManager content;
        PlayerIndex playerIndex;

        public Help1(string name): base(name)
        {

        }

        public override void LoadContent()
        {
            // The null check lets LoadContent run again without making a second content manager.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            Background = content.Load<Texture2D>("menu/helpbasicsmenu720");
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
                // Removing before adding makes Help2 take this page's place rather than stack on
                // top of it.
                ScreenManager.RemoveScreen(this);
                ScreenManager.AddScreen(new Help2("Help2"), GameData.PlayerOne);
            }
            base.HandleInput(input);
        }


    }



}
