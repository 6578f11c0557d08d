/*
 * Shows the title menu of five image buttons and sends the chosen one to its screen. LoadContent
 * builds the entries in the same order that HandleInput tests by index, starts the looping theme
 * when nothing is playing, and highlights the first entry. Picking an entry replaces this screen
 * with the target screen, which is handed the player who pressed select, or exits the game.
 * UnloadContent keeps the theme's content loaded while it is still the song playing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Runic3D
{
    class MainMenu : Menu
    {
        ContentManager content;

        Texture2D _txQuest;
        Texture2D _txMulti;
        Texture2D _txOptions;
        Texture2D _txTrophies;
        Texture2D _txExit;
        Song bgm;
        PlayerIndex playerIndex;

        public MainMenu(string name)
            : base(name)
        {
            // Entering the main menu always clears the two-player flags, so a later single-player
            // start does not inherit them.
            GameData.isTwoPlayer = false;
            GameData.PlayerTwoSelected = false;
        }

        public override void LoadContent()
        {
            // The manager is created once and reused if content is loaded again.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            Background = content.Load<Texture2D>("Menu/menu720");
            _txQuest = content.Load<Texture2D>("Menu/Buttons/singleplayer");
            _txMulti = content.Load<Texture2D>("Menu/Buttons/multiplayer");
            _txOptions = content.Load<Texture2D>("Menu/Buttons/help");
            _txTrophies = content.Load<Texture2D>("Menu/Buttons/trophies");
            _txExit = content.Load<Texture2D>("Menu/Buttons/exit");
            bgm = content.Load<Song>("Sounds/runic3dtheme");
            // Entry order fixes the indices that HandleInput checks: 0 quest, 1 multiplayer, 2
            // help, 3 trophies, 4 exit.
            MenuEntries.Add(new MenuEntry(495, 221, _txQuest));
            MenuEntries.Add(new MenuEntry(495, 278, _txMulti));
            MenuEntries.Add(new MenuEntry(568, 338, _txOptions));
            MenuEntries.Add(new MenuEntry(495, 393, _txTrophies));
            MenuEntries.Add(new MenuEntry(495, 450, _txExit));

            //start the music
            if (MediaPlayer.State == MediaState.Stopped)
            {
                // The theme only starts from a stopped player, so coming back to this menu from
                // another screen leaves a running theme playing instead of restarting it.
                MediaPlayer.Play(bgm);
                MediaPlayer.IsRepeating = true;
            }

            // The first entry starts highlighted.
            MenuEntries[0].IsActive = true;
        }

        /// <summary>
        /// The theme plays on after the menu is gone, so the content holding the song that is
        /// playing stays loaded.
        /// </summary>
        public override void UnloadContent()
        {
            // The song is compared by reference with this screen's own song instance; if any other
            // song or none is active, every asset this manager loaded is released.
            if (!object.ReferenceEquals(MediaPlayer.Queue.ActiveSong, bgm))
                content.Unload();
            base.UnloadContent();
        }


        public override void HandleInput(InputState input)
        {
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                //Quest
                if (MenuEntries[0].IsActive)
                {
                    ScreenManager.RemoveScreen(this);
                    
                    // The index reported by the select press becomes the controlling player of the
                    // next screen.
                    ScreenManager.AddScreen(new SingleMenu("SingleMenu"),playerIndex);
                }
                //Multiplayer
                if (MenuEntries[1].IsActive)
                {
                    ScreenManager.RemoveScreen(this);
                    ScreenManager.AddScreen(new MultiMenu("MultiMenu"),playerIndex);
                }
                //Options
                if (MenuEntries[2].IsActive)
                {
                    ScreenManager.RemoveScreen(this);
                    ScreenManager.AddScreen(new Help1("HelpMenu"),playerIndex);
                }
                //Trophies
                if (MenuEntries[3].IsActive)
                {
                    ScreenManager.RemoveScreen(this);
                    ScreenManager.AddScreen(new TrophieMenu("Trophies"),playerIndex);
                }
                //Quit
                if (MenuEntries[4].IsActive)
                {
                    ScreenManager.Game.Exit();
                }
            }
            base.HandleInput(input);
        }
    }
}
