/*
 * Plays through the running game. OpenQuest and OpenLoki walk the menus to a quest, and the tests
 * often set saved progress in StaticGameSave first. The tests then move and fire the launcher,
 * pass game time with long updates, and read private fields of MainGame and the board by
 * reflection. They cover level completion and saving, restarting, camera turns, pausing, the timed
 * game, two players and the avatar's clips.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Runic3D;
using StandIns;
using Xunit;

namespace Game.Tests
{
    /// <summary>Playing quests, the timed game and two players through the running game.</summary>
    public class PlayTests
    {
        /// <summary>Main menu, single player (or multiplayer), quests, then down to the entry and select.</summary>
        internal static void OpenQuest(GameDriver game, int entry, bool twoPlayers = false)
        {
            // Down picks multiplayer instead of single player. The first A opens that menu, the
            // second picks its first entry, quests, and each further Down moves one quest down.
            game.ToMainMenu();
            if (twoPlayers)
                game.Press(Buttons.DPadDown);
            game.Press(Buttons.A);
            game.Press(Buttons.A);
            game.Top<QuestMenu>();
            for (int i = 0; i < entry; i++)
                game.Press(Buttons.DPadDown);
            game.Press(Buttons.A);
        }

        /// <summary>Main menu, single player (or multiplayer), quests, Loki.</summary>
        internal static void OpenLoki(GameDriver game, bool twoPlayers = false)
        {
            // Loki is the first quest entry.
            OpenQuest(game, 0, twoPlayers);
        }

        internal static GameState State(GameDriver game)
        {
            // The game state is read from MainGame's private field and cast to GameState.
            return (GameState)GameDriver.Private(game.Play, "gameState");
        }

        [Fact]
        public void QuestMenuStartsLokiAtOnceOrOffersTheRestartMenuForASavedLevel()
        {
            using (GameDriver game = new GameDriver())
            {
                // With no saved level, Loki starts at once on top of the background.
                OpenLoki(game);
                Assert.Equal(GameType.LOKI, GameData.gameType);
                Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainGame) }, game.Screens.Select(s => s.GetType()));
            }
            using (GameDriver game = new GameDriver())
            {
                // A saved level makes the same path stop at the restart menu instead.
                StaticGameSave.lokiLev = 1;
                OpenLoki(game);
                game.Top<RestartQuestMenu>();
            }
        }

        [Fact]
        public void RestartMenuBGoesBackAndBackClearsTheSavedLevelThenPlays()
        {
            using (GameDriver game = new GameDriver())
            {
                StaticGameSave.lokiLev = 1;
                StaticGameSave.lokiScore = 12;
                OpenLoki(game);
                // B leaves the restart menu and keeps the saved level at 1.
                game.Press(Buttons.B);
                game.Top<QuestMenu>();
                Assert.Equal(1, StaticGameSave.lokiLev);

                game.Press(Buttons.A);
                game.Top<RestartQuestMenu>();
                // Back clears the saved level and score and then plays from the first level, whose
                // god is at 4,6.
                game.Press(Buttons.Back);
                Assert.Equal(0, StaticGameSave.lokiLev);
                Assert.Equal(0, StaticGameSave.lokiScore);
                Assert.Equal(RuneType.GOD, game.Board.GetBoard[4, 6].GetRuneType);
            }
        }

        [Fact]
        public void FreeingTheGodCompletesTheLevelSavesProgressAndLoadsTheNextLevel()
        {
            using (GameDriver game = new GameDriver())
            {
                OpenLoki(game);
                // One update lets the board mark the cell the front rune would land in.
                game.Updates(1);
                RuneCell[,] cells = game.Board.GetBoard;
                // Slot 5 fires along line 6, which the green pair at x 5 and 6 blocks.
                Assert.True((bool)GameDriver.Private(cells[7, 6], "_active"));
                Assert.False((bool)GameDriver.Private(cells[6, 6], "_active"));
                game.MoveLauncher(4);
                Assert.True((bool)GameDriver.Private(cells[11, 5], "_active"));
                Assert.False((bool)GameDriver.Private(cells[11, 6], "_active"));

                // The level ends in CHANGING, and 130 frames reach the next level. The save then
                // holds level 1 and at least 8 points, a three-rune clear plus 5 for the god.
                // MainGame's score matches the save, and the god sits at 5,5.
                game.FreeGod(false);
                Assert.Equal(GameState.CHANGING, State(game));
                game.Updates(130);

                Assert.Equal(GameState.PLAYING, State(game));
                Assert.Equal(1, StaticGameSave.lokiLev);
                Assert.True(StaticGameSave.lokiScore >= 8);
                Assert.Equal(StaticGameSave.lokiScore, (int)GameDriver.Private(game.Play, "score"));
                Assert.Equal(RuneType.GOD, game.Board.GetBoard[5, 5].GetRuneType);
            }
        }

        [Fact]
        public void TriggersTurnTheLauncherAndTheCameraToTheNextSide()
        {
            using (GameDriver game = new GameDriver())
            {
                OpenLoki(game);
                // The camera's view is kept before the turn so the two can be compared.
                RuneCamera camera = (RuneCamera)GameDriver.Private(game.Play, "camera");
                Matrix view = camera.View;
                game.TurnRight();

                // One right trigger turns to side 2 and changes the view.
                Assert.Equal(2, (int)GameDriver.Private(game.Board, "_currentAngle"));
                Assert.NotEqual(view, camera.View);
                // From side 2 slot 5 fires along column 6 from the far end.
                Assert.True((bool)GameDriver.Private(game.Board.GetBoard[6, 0], "_active"));
            }
        }

        [Fact]
        public void StartPausesAndResumesAndBackWhilePausedGoesToTheMainMenu()
        {
            using (GameDriver game = new GameDriver())
            {
                OpenLoki(game);
                // While paused, three 1.1 s updates leave timeLeft unchanged; Start resumes play.
                game.Press(Buttons.Start);
                Assert.Equal(GameState.PAUSED, State(game));
                int timeLeft = (int)GameDriver.Private(game.Play, "timeLeft");
                game.Updates(3, 1.1);
                Assert.Equal(timeLeft, (int)GameDriver.Private(game.Play, "timeLeft"));
                game.Press(Buttons.Start);
                Assert.Equal(GameState.PLAYING, State(game));

                MainGame play = game.Play;
                // Back while paused returns to the main menu over the background, and MainGame's
                // field named Content has unloaded.
                game.Press(Buttons.Start);
                game.Press(Buttons.Back);
                game.Top<MainMenu>();
                Assert.Equal(2, game.Screens.Length);
                Assert.True(GameDriver.Unloaded(play, "Content"));
            }
        }

        [Fact]
        public void TimedGamePlaysUntilTimeUpThenShowsTheScoreAndKeepsTheBest()
        {
            using (GameDriver game = new GameDriver())
            {
                // Single player, Down, A picks the timed game, which loads a level between 0 and
                // 2.
                StaticGameSave.timedScore = 0;
                game.ToMainMenu();
                game.Press(Buttons.A);
                game.Press(Buttons.DPadDown);
                game.Press(Buttons.A);
                Assert.Equal(GameType.TIMED, GameData.gameType);
                int level = ((LevelList)GameDriver.Private(game.Board, "_levels")).GetCurrentLev();
                Assert.InRange(level, 0, 2);

                // The clear scores 3, so the best timed score must reach at least 3.
                game.ScoreAClear(RuneType.BLACK);

                // 100 updates of 1.1 s make 110 s, enough to run out the time, and 130 frames
                // bring the score screen. The best is kept, the running score is reset to 0, and A
                // returns to the main menu.
                game.Updates(100, 1.1);
                game.Updates(130);
                game.Top<ScoreMenu>();
                Assert.True(StaticGameSave.timedHigh >= 3);
                Assert.Equal(0, StaticGameSave.timedScore);
                game.Press(Buttons.A);
                game.Top<MainMenu>();
            }
        }

        [Fact]
        public void FinishingTheLastLevelShowsTheScoreScreenWhichFinishesTheQuest()
        {
            using (GameDriver game = new GameDriver())
            {
                // The saved level 1 and score 20 are restored through the restart menu's A.
                StaticGameSave.lokiLev = 1;
                StaticGameSave.lokiScore = 20;
                OpenLoki(game);
                game.Top<RestartQuestMenu>();
                game.Press(Buttons.A);
                Assert.Equal(20, (int)GameDriver.Private(game.Play, "score"));

                // The second level's layout is mirrored, hence true.
                game.FreeGod(true);
                game.Updates(130);

                game.Top<ScoreMenu>();
                Assert.True(StaticGameSave.lokiFinished);
                // The best must reach 20 + 8 = 28. The quest is marked finished, its saved level
                // and score are cleared, and B goes back to the main menu.
                Assert.True(StaticGameSave.lokiHigh >= 28);
                Assert.Equal(0, StaticGameSave.lokiLev);
                Assert.Equal(0, StaticGameSave.lokiScore);
                game.Press(Buttons.B);
                game.Top<MainMenu>();
            }
        }

        [Fact]
        public void SecondPlayerJoinsWithStartAndFiresBesideTheFirst()
        {
            using (GameDriver game = new GameDriver())
            {
                OpenLoki(game, true);
                Assert.True(GameData.isTwoPlayer);
                // Two frames pass without pad two joining; only Start on pad two selects player
                // two.
                game.Frames(2);
                Assert.False(GameData.PlayerTwoSelected);
                game.Press(Buttons.Start, PlayerIndex.Two);
                Assert.True(GameData.PlayerTwoSelected);
                Assert.Equal(PlayerIndex.Two, GameData.PlayerTwo);

                // Player two's slot 0 marks 11,1 as its landing cell.
                game.MoveLauncher(0, PlayerIndex.Two);
                Assert.True((bool)GameDriver.Private(game.Board.GetBoard[11, 1], "_activeTwo"));
                // A pair of the second player's colour waits on line 1: the shot makes three.
                RuneType two = game.Board.GetNextRunesTwo()[0].GetRuneType();
                game.Board.GetBoard[0, 1].SetRuneType(two);
                game.Board.GetBoard[1, 1].SetRuneType(two);
                // One update lets the board take in the placed pair before the shot; the three
                // then score 3.
                game.Updates(1);
                game.Fire(PlayerIndex.Two);
                Assert.Equal(3, (int)GameDriver.Private(game.Play, "score"));

                // A stopper in front of the first player's shot, so its colour makes no match.
                game.Board.GetBoard[6, 6].SetRuneType(RuneType.STOPPER);
                game.Updates(1);
                RuneType one = game.Board.GetNextRunes()[0].GetRuneType();
                game.Fire();
                // The first player's rune lands at 7,6, in front of the stopper at 6,6.
                Assert.Equal(one, game.Board.GetBoard[7, 6].GetRuneType);
            }
        }

        [Fact]
        public void AvatarIdlesClapsCelebratesCriesAndReturnsToIdle()
        {
            using (GameDriver game = new GameDriver())
            {
                OpenLoki(game);
                // The tests expect clip 0 at rest and clip 2 after a clear, back to clip 0 after
                // 4.4 s. They expect clip 1 once the god is freed, and clip 3 when little time is
                // left.
                AnimControl avatar = (AnimControl)GameDriver.Private(game.Play, "AvatarControl");
                Assert.True((bool)GameDriver.Private(avatar, "_loadSuccess"));
                AvatarAnimation[] clips = (AvatarAnimation[])GameDriver.Private(avatar, "_animList");
                // The playing clip sits two levels down: AnimControl's _animation holds an object
                // whose own _animation field is the clip.
                Func<AvatarAnimation> playing = () => (AvatarAnimation)GameDriver.Private(GameDriver.Private(avatar, "_animation"), "_animation");
                Assert.Same(clips[0], playing());

                game.ScoreAClear(RuneType.BLUE);
                Assert.Same(clips[2], playing());
                game.Updates(4, 1.1);
                Assert.Same(clips[0], playing());

                game.FreeGod(false);
                Assert.Same(clips[1], playing());
            }
            using (GameDriver game = new GameDriver())
            {
                OpenLoki(game);
                AnimControl avatar = (AnimControl)GameDriver.Private(game.Play, "AvatarControl");
                AvatarAnimation[] clips = (AvatarAnimation[])GameDriver.Private(avatar, "_animList");
                // 85 updates of 1.001 s make 85.085 s, so the 90 s timer shows 5 and clip 3 plays.
                game.Updates(85, 1.001);
                Assert.Equal(5, (int)GameDriver.Private(game.Play, "timeLeft"));
                Assert.Same(clips[3], GameDriver.Private(GameDriver.Private(avatar, "_animation"), "_animation"));
            }
        }
    }
}
