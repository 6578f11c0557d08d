using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Runic3D;
using StandIns;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules the board rests on: clears, gods, the multiplier, shots and levels.</summary>
    public class BoardRulesTests
    {
        /// <summary>The board of a Loki game on its first level, stepped by the test alone.</summary>
        static Board LokiBoard(GameDriver game)
        {
            // The menu walk leaves MainGame on top with its first level loaded, and game.Board
            // reads that screen's private board field, so the order matters.
            PlayTests.OpenLoki(game);
            return game.Board;
        }

        /// <summary>
        /// xy is a flat list of x,y pairs, so its length must be even; with an odd length the last
        /// xy[i + 1] throws. For example, 0, 1, 1, 1, 2, 1 sets cells [0,1], [1,1] and [2,1].
        /// </summary>
        static void Set(Board board, RuneType type, params int[] xy)
        {
            for (int i = 0; i < xy.Length; i += 2)
                board.GetBoard[xy[i], xy[i + 1]].SetRuneType(type);
        }

        /// <summary>One board frame after a rune has landed, as the landing signals it.</summary>
        static void Landed(Board board)
        {
            // Setting the flag before the Update lets this one frame run the clear check that a
            // real landing would start.
            GameData.ShouldUpdate = true;
            board.Update();
        }

        static int LauncherPos(GameDriver game)
        {
            // The private field holds the launcher's slot on its current side; it is unboxed to
            // int.
            return (int)GameDriver.Private(game.Board, "_launcherPos");
        }

        /// <summary>Holds the button until the launcher moves one slot.</summary>
        static int Step(GameDriver game, Buttons button)
        {
            // The button is held for up to 40 updates until the slot changes, so a launcher that
            // never moves cannot hang the test. The pad is then released, so the next Step starts
            // from an unpressed button. It returns the old slot if no move happened.
            int before = LauncherPos(game);
            StandInPads.SetButtonDown(PlayerIndex.One, button, true);
            for (int i = 0; i < 40 && LauncherPos(game) == before; i++)
                game.Updates(1);
            StandInPads.SetButtonDown(PlayerIndex.One, button, false);
            return LauncherPos(game);
        }

        [Fact]
        public void ALineOfThreeClearsAndAPairDoesNot()
        {
            using (GameDriver game = new GameDriver())
            {
                Board board = LokiBoard(game);
                Set(board, RuneType.BLUE, 0, 1, 1, 1, 2, 1);
                Set(board, RuneType.BLACK, 0, 10, 1, 10);
                Landed(board);

                // On the landing frame the score is one point per cleared rune: 3.
                Assert.Equal(3, board.GetScore);
                // A second plain Update is needed before the cleared cell reads NONE; the pair
                // stays untouched.
                board.Update();
                Assert.Equal(RuneType.NONE, board.GetBoard[1, 1].GetRuneType);
                Assert.Equal(RuneType.BLACK, board.GetBoard[0, 10].GetRuneType);
                Assert.Equal(RuneType.BLACK, board.GetBoard[1, 10].GetRuneType);
            }
        }

        [Fact]
        public void AClearGrowsThroughTouchingRunesOfItsColourOnly()
        {
            using (GameDriver game = new GameDriver())
            {
                Board board = LokiBoard(game);
                // The six blue cells form one chain: [0,0]-[0,1], then [1,1], [2,1], [2,2], [3,2].
                // So the clear counts 6, while the black runes touching the chain at [3,1] and
                // [4,2] are not destroyed.
                Set(board, RuneType.BLUE, 0, 1, 1, 1, 2, 1, 2, 2, 3, 2, 0, 0);
                Set(board, RuneType.BLACK, 3, 1, 4, 2);
                Landed(board);

                Assert.Equal(6, board.GetScore);
                Assert.False(board.GetBoard[3, 1].IsDestroyed);
                Assert.False(board.GetBoard[4, 2].IsDestroyed);
            }
        }

        [Fact]
        public void AGodBesideAClearFallsAndScoresFiveAndOneFurtherAwayStays()
        {
            using (GameDriver game = new GameDriver())
            {
                Board board = LokiBoard(game);
                // Neither Set makes three on its own, so the expected 3 + 5 rests on the first
                // level's own layout with the red at 5,5. That is a three-rune clear plus 5 for
                // the god beside it. The god added at 0,11 is not beside the clear and stays.
                Set(board, RuneType.GOD, 0, 11);
                Set(board, RuneType.RED, 5, 5);
                Landed(board);

                Assert.Equal(3 + 5, board.GetScore);
                Assert.True(board.godsdestroyed);
                Assert.Equal(0, board.GetGod);
                Assert.False(board.GetBoard[0, 11].IsDestroyed);
            }
        }

        [Fact]
        public void TheMultiplierRisesOnScoringChecksUpToEightAndDropsToZeroOnAMiss()
        {
            using (GameDriver game = new GameDriver())
            {
                Board board = LokiBoard(game);
                // Each check relands a fresh line of three. The multiplier climbs one per scoring
                // check and stops at 8, and the score is 3 times it, for example check 9:
                // Math.Min(9, 8) = 8, giving 24. So GetScore holds the points of the last check,
                // not a running total.
                for (int check = 1; check <= 9; check++)
                {
                    Set(board, RuneType.BLUE, 0, 1, 1, 1, 2, 1);
                    Landed(board);
                    Assert.Equal(System.Math.Min(check, 8), board.GetMultiplier());
                    Assert.Equal(3 * board.GetMultiplier(), board.GetScore);
                    // This plain Update empties the cleared cells, so the next Set refills empty
                    // cells.
                    board.Update();
                }
                // A landing with nothing to clear drops both the multiplier and the score to 0.
                Landed(board);
                Assert.Equal(0, board.GetMultiplier());
                Assert.Equal(0, board.GetScore);
            }
        }

        [Fact]
        public void NextLevelLoadsTheFollowingLevelAndOnTheLastSetsNoLevelsInstead()
        {
            using (GameDriver game = new GameDriver())
            {
                Board board = LokiBoard(game);
                // The first NextLevel loads the level whose god sits at 5,5. The second, called on
                // that last level, sets NoLevels and leaves the board as it was.
                board.NextLevel();
                Assert.False(board.NoLevels);
                Assert.Equal(RuneType.GOD, board.GetBoard[5, 5].GetRuneType);

                board.NextLevel();
                Assert.True(board.NoLevels);
                Assert.Equal(RuneType.GOD, board.GetBoard[5, 5].GetRuneType);
            }
        }

        [Fact]
        public void AShotStopsBeforeTheFirstOccupiedCellAndALauncherBesideOneCannotFire()
        {
            using (GameDriver game = new GameDriver())
            {
                PlayTests.OpenLoki(game);
                game.MoveLauncher(9);
                Set(game.Board, RuneType.STOPPER, 3, 10);
                // One update lets the board take in the placed stopper before the shot; the front
                // rune is read first so the landing can be compared.
                game.Updates(1);
                RuneType front = game.Board.GetNextRunes()[0].GetRuneType();
                game.Fire();
                Assert.Equal(front, game.Board.GetBoard[4, 10].GetRuneType);

                // A stopper in the cell at the launcher's end leaves no room, so Fire adds nothing
                // to cells 5 to 10.
                Set(game.Board, RuneType.STOPPER, 11, 10);
                game.Updates(1);
                game.Fire();
                for (int x = 5; x < 11; x++)
                    Assert.Equal(RuneType.NONE, game.Board.GetBoard[x, 10].GetRuneType);
            }
        }

        [Fact]
        public void TheLauncherWrapsAtBothEndsOfItsSide()
        {
            using (GameDriver game = new GameDriver())
            {
                PlayTests.OpenLoki(game);
                // Up from slot 9 wraps to 0 and Down from 0 wraps back to 9, so this side's slots
                // run 0 to 9.
                game.MoveLauncher(9);
                Assert.Equal(0, Step(game, Buttons.DPadUp));
                Assert.Equal(9, Step(game, Buttons.DPadDown));
            }
        }

        [Fact]
        public void WithTwoPlayersLeftAndRightFlipOnSidesTwoAndFour()
        {
            using (GameDriver game = new GameDriver())
            {
                // On side one Left raises the slot, taking the start slot to 6. After the quarter
                // turn to side 2, Left lowers it by one and Right brings it back.
                PlayTests.OpenLoki(game, true);
                Assert.Equal(6, Step(game, Buttons.DPadLeft));

                game.TurnRight();
                Assert.Equal(2, (int)GameDriver.Private(game.Board, "_currentAngle"));
                int pos = LauncherPos(game);
                Assert.Equal(pos - 1, Step(game, Buttons.DPadLeft));
                Assert.Equal(pos, Step(game, Buttons.DPadRight));
            }
        }

        [Fact]
        public void ATimeUpRestartsTheLevelWithTheQuestsSavedScore()
        {
            using (GameDriver game = new GameDriver())
            {
                // The saved quest score is 7, and the clear adds 3, making 10.
                StaticGameSave.lokiScore = 7;
                PlayTests.OpenLoki(game);
                game.ScoreAClear(RuneType.BLACK);
                Assert.Equal(10, (int)GameDriver.Private(game.Play, "score"));

                // Ninety updates of 1.1 s each, 99 s of game time, run the 90 s timer out into
                // RESETING. Another 130 frames bring PLAYING back with the saved score of 7, a
                // full 90 s and the level reloaded.
                game.Updates(90, 1.1);
                Assert.Equal(GameState.RESETING, PlayTests.State(game));
                game.Updates(130);
                Assert.Equal(GameState.PLAYING, PlayTests.State(game));
                Assert.Equal(7, (int)GameDriver.Private(game.Play, "score"));
                Assert.Equal(90, (int)GameDriver.Private(game.Play, "timeLeft"));
                Assert.Equal(RuneType.NONE, game.Board.GetBoard[1, 10].GetRuneType);
            }
        }
    }
}
