using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Runic3D;
using StandIns;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Runs the game as Program starts it, one frame at a time, and presses the stand-in pads.
    /// Static state is reset first, so each test starts like a fresh start of the program.
    /// </summary>
    sealed class GameDriver : IDisposable
    {
        public readonly GameStateManagementGame Game;

        public GameDriver()
        {
            GameData.gameType = GameType.THOR;
            GameData.ShouldUpdate = false;
            GameData.isTwoPlayer = false;
            GameData.PlayerOneSelected = false;
            GameData.PlayerTwoSelected = false;
            GameData.PlayerOne = PlayerIndex.One;
            GameData.PlayerTwo = PlayerIndex.One;
            StaticGameSave.MasterReset();
            SimpleMessageBox.Showing = false;
            Game = new GameStateManagementGame();
            Game.RunOneFrame();
        }

        public ScreenManager Manager
        {
            get { return (ScreenManager)Private(Game, "screenManager"); }
        }

        public GameScreen[] Screens
        {
            get { return Manager.GetScreens(); }
        }

        public T Top<T>() where T : GameScreen
        {
            return Assert.IsType<T>(Screens.Last());
        }

        public static object Private(object owner, string field)
        {
            return owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public void Frames(int count = 1)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        /// <summary>Holds the button for a frame, then releases it for a frame.</summary>
        public void Press(Buttons button, PlayerIndex pad = PlayerIndex.One)
        {
            StandInPads.SetButtonDown(pad, button, true);
            Frames();
            StandInPads.SetButtonDown(pad, button, false);
            Frames();
        }

        /// <summary>Pad one's A at the splash: player one is chosen and the main menu opens.</summary>
        public void ToMainMenu()
        {
            Press(Buttons.A);
            Top<MainMenu>();
        }

        public void Dispose()
        {
            StandInPads.ReleaseAll();
            Game.Dispose();
        }
    }
}
