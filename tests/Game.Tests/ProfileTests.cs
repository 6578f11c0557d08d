using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Runic3D;
using Xunit;

namespace Game.Tests
{
    /// <summary>Saves per profile, the trophy room, the trial and sign-in changes.</summary>
    public class ProfileTests
    {
        [Fact]
        public void ALevelCompleteSavesTheProfilesFileWhichTheNextStartLoads()
        {
            string dataHome;
            // The data home path is kept so it can be checked after the game is disposed and
            // reused by a second game.
            using (GameDriver game = new GameDriver())
            {
                dataHome = game.DataHome;
                PlayTests.OpenLoki(game);
                Assert.True(StaticGameSave.gameLoaded);
                game.FreeGod(false);
                game.Updates(130);
            }
            Assert.True(File.Exists(Path.Combine(dataHome, "Runic3DSave", "Player1")));

            // The new driver resets the statics, so the saved level reads 0 until opening Loki
            // loads the file, which offers the restart menu.
            using (GameDriver game = new GameDriver(dataHome))
            {
                Assert.Equal(0, StaticGameSave.lokiLev);
                PlayTests.OpenLoki(game);
                Assert.Equal(1, StaticGameSave.lokiLev);
                game.Top<RestartQuestMenu>();
            }
        }

        [Fact]
        public void TheScoreScreenKeepsAHigherBestAndMarksTheQuestFinished()
        {
            using (GameDriver game = new GameDriver())
            {
                // A best of 5000 is above what this run can score, so the score screen keeps it;
                // the quest is still marked finished.
                StaticGameSave.lokiHigh = 5000;
                StaticGameSave.lokiLev = 1;
                PlayTests.OpenLoki(game);
                game.Press(Buttons.A);
                game.FreeGod(true);
                game.Updates(130);

                game.Top<ScoreMenu>();
                Assert.Equal(5000, StaticGameSave.lokiHigh);
                Assert.True(StaticGameSave.lokiFinished);
            }
        }

        [Fact]
        public void TheTrophyRoomShowsAndReturnsToTheMainMenu()
        {
            using (GameDriver game = new GameDriver())
            {
                StaticGameSave.thorFinished = true;
                StaticGameSave.timedHigh = 1234;
                game.ToMainMenu();
                // Three Downs reach the trophy room. B returns to the main menu, leaving 2
                // screens.
                for (int i = 0; i < 3; i++)
                    game.Press(Buttons.DPadDown);
                game.Press(Buttons.A);
                game.Top<TrophieMenu>();
                game.Press(Buttons.B);
                game.Top<MainMenu>();
                Assert.Equal(2, game.Screens.Length);
            }
        }

        [Fact]
        public void TheTrialLocksFreyjaAndValhallaOpensOnlyOnceTheFourAreFinished()
        {
            using (GameDriver game = new GameDriver())
            {
                // Freyja, quest entry 1, stays on the quest menu while the trial holds.
                PlayTests.OpenQuest(game, 1);
                game.Top<QuestMenu>();
            }
            using (GameDriver game = new GameDriver())
            {
                // With the trial off, Freyja starts.
                Guide.SimulateTrialMode = false;
                PlayTests.OpenQuest(game, 1);
                game.Top<MainGame>();
                Assert.Equal(GameType.FREYJA, GameData.gameType);
            }
            using (GameDriver game = new GameDriver())
            {
                Guide.SimulateTrialMode = false;
                // Valhalla, entry 4, stays shut with three quests finished. Once Odin is marked
                // finished while the menu is open, the same A starts it, so the flags are read
                // when the entry is picked.
                StaticGameSave.lokiFinished = StaticGameSave.freyjaFinished = StaticGameSave.thorFinished = true;
                PlayTests.OpenQuest(game, 4);
                game.Top<QuestMenu>();
                StaticGameSave.odinFinished = true;
                game.Press(Buttons.A);
                game.Top<MainGame>();
                Assert.Equal(GameType.VALHALLA, GameData.gameType);
            }
        }

        [Fact]
        public void YOpensThePurchasePromptWhoseBuyLeadsToTheSignInNoticeAndTheTrialStays()
        {
            TextWriter console = Console.Out;
            StringWriter written = new StringWriter();
            Console.SetOut(written);
            try
            {
                using (GameDriver game = new GameDriver())
                {
                    game.ToMainMenu();
                    Assert.NotNull(GameDriver.Private(game.Top<MainMenu>(), "_trialTexture"));
                    // Y opens the purchase prompt, and four frames let it and the follow-up notice
                    // run. Afterwards both flags are back off, the guide is hidden and the trial
                    // still holds.
                    game.Press(Buttons.Y);
                    game.Frames(4);

                    Assert.Contains("Purchase", written.ToString());
                    Assert.Contains("Sorry", written.ToString());
                    Assert.False((bool)GameDriver.Private(game.Screens[0], "cantBuy"));
                    Assert.False((bool)GameDriver.Private(game.Screens[0], "MessageShowing"));
                    Assert.False(Guide.IsVisible);
                    Assert.True(Guide.IsTrialMode);

                    // Closed without an answer: the prompt goes and no notice follows.
                    Guide.AnswerMessageBox = focus => null;
                    written.GetStringBuilder().Clear();
                    game.Press(Buttons.Y);
                    game.Frames(4);
                    Assert.Contains("closed", written.ToString());
                    Assert.DoesNotContain("Sorry", written.ToString());
                    Assert.False((bool)GameDriver.Private(game.Screens[0], "MessageShowing"));
                }
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void PlayerOneSigningOutReturnsToTheSplashWithProgressClearedAndPlayerTwoFreesTheSeat()
        {
            using (GameDriver game = new GameDriver())
            {
                PlayTests.OpenLoki(game, true);
                game.Press(Buttons.Start, PlayerIndex.Two);
                Assert.True(GameData.PlayerTwoSelected);
                // Player two signing out frees that seat and play goes on.
                SignedInGamer.SignOut(PlayerIndex.Two);
                Assert.False(GameData.PlayerTwoSelected);
                game.Top<MainGame>();

                StaticGameSave.lokiLev = 3;
                // Player one signing out returns to the splash over the background. It clears the
                // chosen player and saved progress and leaves the storage device uninitialised.
                SignedInGamer.SignOut(PlayerIndex.One);
                Assert.IsType<BackgroundScreen>(game.Screens[0]);
                game.Top<PlayerSelectMenu>();
                Assert.Equal(2, game.Screens.Length);
                Assert.False(GameData.PlayerOneSelected);
                Assert.Equal(0, StaticGameSave.lokiLev);
                Assert.False(StaticGameSave.deviceInitialised);
            }
        }
    }
}
