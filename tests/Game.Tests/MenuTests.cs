using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Runic3D;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        [Fact]
        public void StartOnPadTwoMakesItPlayerOneAndOpensTheMainMenuWithMusic()
        {
            using (GameDriver game = new GameDriver())
            {
                PlayerSelectMenu splash = game.Top<PlayerSelectMenu>();
                // Start on pad two at the splash makes that pad PlayerOne. The splash unloads,
                // leaving the background below the main menu, 2 screens, with music playing.
                game.Press(Buttons.Start, PlayerIndex.Two);
                Assert.True(GameDriver.Unloaded(splash));

                Assert.True(GameData.PlayerOneSelected);
                Assert.Equal(PlayerIndex.Two, GameData.PlayerOne);
                Assert.IsType<BackgroundScreen>(game.Screens[0]);
                Assert.Equal(PlayerIndex.Two, game.Top<MainMenu>().ControllingPlayer);
                Assert.Equal(2, game.Screens.Length);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }

        [Fact]
        public void MainMenuHighlightWrapsBothWaysAndTheLastEntryQuits()
        {
            using (GameDriver game = new GameDriver())
            {
                game.ToMainMenu();
                bool exiting = false;
                game.Game.Exiting += (s, e) => exiting = true;

                // Five Downs and one Up from the first entry are expected to end on the last entry
                // by wrapping; A there raises Exiting.
                for (int i = 0; i < 5; i++)
                    game.Press(Buttons.DPadDown);
                game.Press(Buttons.DPadUp);
                game.Press(Buttons.A);

                Assert.True(exiting);
            }
        }

        [Fact]
        public void HelpPagesStepThroughAndBackToTheMainMenu()
        {
            using (GameDriver game = new GameDriver())
            {
                game.ToMainMenu();
                // Two Downs reach help. Each A steps Help1, Help2, Help3 and then returns to the
                // main menu, with the stack back at 2 screens and every page unloaded.
                game.Press(Buttons.DPadDown);
                game.Press(Buttons.DPadDown);
                game.Press(Buttons.A);
                Help1 basics = game.Top<Help1>();
                game.Press(Buttons.A);
                Help2 controls = game.Top<Help2>();
                game.Press(Buttons.A);
                Help3 scoring = game.Top<Help3>();
                game.Press(Buttons.A);
                game.Top<MainMenu>();
                Assert.Equal(2, game.Screens.Length);
                Assert.All(new GameScreen[] { basics, controls, scoring }, page => Assert.True(GameDriver.Unloaded(page)));
            }
        }

        [Fact]
        public void SinglePlayerMenuOpensQuestsAndCancelsBack()
        {
            using (GameDriver game = new GameDriver())
            {
                game.ToMainMenu();
                // A opens the single-player menu, and B replaces it with a new MainMenu. A then A
                // opens quests, still at 2 screens, so each menu replaces the one before it.
                game.Press(Buttons.A);
                SingleMenu single = game.Top<SingleMenu>();
                game.Press(Buttons.B);
                MainMenu second = game.Top<MainMenu>();
                game.Press(Buttons.A);
                game.Press(Buttons.A);
                QuestMenu quests = game.Top<QuestMenu>();
                Assert.Equal(2, game.Screens.Length);

                // Each menu left lets its content go, but the theme that plays on stays loaded.
                game.Press(Buttons.B);
                // After B leaves quests, all three menus have unloaded their content, while the
                // playing song is not disposed.
                Assert.All(new GameScreen[] { single, second, quests }, menu => Assert.True(GameDriver.Unloaded(menu)));
                Assert.False(MediaPlayer.Queue.ActiveSong.IsDisposed);
            }
        }
    }
}
