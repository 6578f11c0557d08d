using System;
using System.IO;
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

        /// <summary>Where this game's saves go: a fresh folder unless a test names one.</summary>
        public readonly string DataHome;

        public GameDriver(string dataHome = null)
        {
            DataHome = dataHome ?? Directory.CreateTempSubdirectory("game-tests").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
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

        /// <summary>Reads a private field of the object's class or of a class it derives from.</summary>
        public static object Private(object owner, string field)
        {
            for (Type type = owner.GetType(); ; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);
                if (info != null)
                    return info.GetValue(owner);
            }
        }

        /// <summary>Whether the screen's own content manager holds nothing that it loaded.</summary>
        public static bool Unloaded(GameScreen screen, string field = "content")
        {
            return ((System.Collections.IDictionary)Private(Private(screen, field), "loadedAssets")).Count == 0;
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

        /// <summary>
        /// Updates the screens without drawing or waiting, each update taking the given game time.
        /// </summary>
        public void Updates(int count, double seconds = 1 / 60.0)
        {
            for (int i = 0; i < count; i++)
                Manager.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds)));
        }

        public MainGame Play
        {
            get { return Top<MainGame>(); }
        }

        public Board Board
        {
            get { return (Board)Private(Play, "board"); }
        }

        /// <summary>Holds the DPad until the launcher stands at the slot, then lets go.</summary>
        public void MoveLauncher(int slot, PlayerIndex pad = PlayerIndex.One)
        {
            string field = pad == GameData.PlayerOne ? "_launcherPos" : "_launcherPosTwo";
            for (int i = 0; i < 400 && (int)Private(Board, field) != slot; i++)
            {
                Buttons button = (int)Private(Board, field) < slot ? Buttons.DPadUp : Buttons.DPadDown;
                StandInPads.SetButtonDown(pad, button, true);
                Updates(1);
                StandInPads.SetButtonDown(pad, button, false);
            }
            Assert.Equal(slot, (int)Private(Board, field));
        }

        /// <summary>Fires the front rune with A and lets it fly and land.</summary>
        public void Fire(PlayerIndex pad = PlayerIndex.One)
        {
            StandInPads.SetButtonDown(pad, Buttons.A, true);
            Updates(1);
            StandInPads.SetButtonDown(pad, Buttons.A, false);
            Updates(30);
        }

        /// <summary>Three runes of a colour arranged on line 10 and landed: they clear and score.</summary>
        public void ScoreAClear(RuneType colour)
        {
            for (int x = 0; x < 3; x++)
                Board.GetBoard[x, 10].SetRuneType(colour);
            GameData.ShouldUpdate = true;
            Updates(1);
        }

        /// <summary>Pulls pad one's right trigger and waits for the launcher's quarter turn.</summary>
        public void TurnRight()
        {
            StandInPads.SetTriggers(PlayerIndex.One, 0, 1);
            Updates(1);
            StandInPads.SetTriggers(PlayerIndex.One, 0, 0);
            Updates(50);
        }

        /// <summary>
        /// Plays a level of the Loki pattern as a player would: the front rune goes to a line
        /// where its colour frees the god, else to the spare line 1, until the level is complete.
        /// </summary>
        public void FreeGod(bool mirrored)
        {
            for (int shot = 0; shot < 40 && Board.GetGod > 0; shot++)
            {
                RuneType next = Board.GetNextRunes()[0].GetRuneType();
                int slot = 0;
                if (next == RuneType.RED || next == RuneType.GREEN)
                    slot = mirrored ? 5 : 4;
                if (next == RuneType.PURPLE)
                    slot = mirrored ? 3 : 6;
                MoveLauncher(slot);
                Fire();
            }
            Assert.Equal(0, Board.GetGod);
        }

        public void Dispose()
        {
            StandInPads.ReleaseAll();
            Game.Dispose();
        }
    }
}
