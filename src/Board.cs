/*
 * Runs one rune-shooting puzzle board: a 12 by 12 grid of RuneCell objects plus one launcher, or
 * two when GameData.isTwoPlayer is set, that slides along ten slots beside the grid and turns
 * around it in quarter steps. Each Update reads the pads, then moves or turns each launcher.
 * Predict then walks the aimed lane and highlights its free cells. A fresh A press shoots into the
 * farthest free cell. CheckGrid flags matched runes and the god runes beside them and totals a raw
 * score, which Update scales by a multiplier that grows on consecutive scoring checks. NextLevel
 * and RestartLevel copy a level's numeric grid into the cells.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Runic3D
{
    /// <summary>
    /// Player one and player two have parallel fields and methods, the ones ending in Two. They
    /// differ only in which pad, launcher, highlight flag, lane fields and queue they use, so a
    /// change to one side usually needs the same change on the other.
    /// </summary>
    class Board
    {
        /// <summary>
        /// Shared source for queued rune colours and for the random TIMED start level; Next(1, 6)
        /// yields 1 to 5 because its upper bound is exclusive.
        /// </summary>
        Random rnd;

        /// <summary>
        /// Indexed [x, y]; cell (x, y) sits at world (2x - 11, 0, 2y - 11), so the grid spans -11
        /// to 11 on both axes with two units between cells.
        /// </summary>
        RuneCell[,] _runeGrid;
        /// <summary>
        /// Level set chosen by GameData.gameType; it supplies the time, god-rune count and numeric
        /// grid of each level.
        /// </summary>
        LevelList _levels;

        /// <summary>
        /// Player two's launcher is built only in two-player games and stays null otherwise, so
        /// code that touches it has to sit behind GameData.isTwoPlayer.
        /// </summary>
        RuneCell _launcher;
        RuneCell _launcherTwo;

        /// <summary>
        /// Ten slots at x = 13 with z from -9 to 9 in steps of 2. Slot p lines up with grid row p +
        /// 1: for p = 5, z is 1, and row 6 is at 2 * 6 - 11 = 1. Rows 0 and 11 are therefore never
        /// aimed at. Turning rotates these points in place, so the arrays always hold current world
        /// positions, and each player has their own array so they can turn independently.
        /// </summary>
        Vector3[] _launchPositions;
        Vector3[] _launchPositionsTwo;
        /// <summary>
        /// Slot index 0 to 9, wrapping at both ends. Every step, wrap and swap keeps
        /// _invLauncherPos equal to 9 - _launcherPos, so swapping the two mirrors the slot: 5
        /// becomes 4.
        /// </summary>
        int _launcherPos = 5;
        int _invLauncherPos = 4;
        /// <summary>
        /// Side of the board the launcher faces, cycling 1 to 4. Each step is one 90 degree turn of
        /// the launch slots; the right trigger counts up and the left trigger counts down.
        /// </summary>
        int _currentAngle = 1;

        /// <summary>
        /// Player two's slot, mirror and angle, with the same ranges and the same sum-to-9 rule.
        /// </summary>
        int _launcherPosTwo = 5;
        int _invLauncherPosTwo = 4;
        int _currentAngleTwo = 1;

        /// <summary>
        /// Three-entry queue of upcoming runes; after construction and after each shot, entry 0 is
        /// the type loaded into the launcher.
        /// </summary>
        RuneIcon[] _nextRunes;
        RuneIcon[] _nextRunesTwo;

        /// <summary>
        /// Taken from the level whenever one is loaded; nothing in this class changes it
        /// afterwards.
        /// </summary>
        int _time;
        /// <summary>
        /// Raw count from the latest CheckGrid: 1 per destroyed rune and 5 per destroyed god rune.
        /// It is reset at the start of each Update and each CheckGrid.
        /// </summary>
        int _score;
        int _godRunes;
        /// <summary>
        /// Consecutive-scoring bonus from 0 to 8; GetScore multiplies _score by it.
        /// </summary>
        int _multiplier;

        /// <summary>
        /// Set when CheckGrid destroys a god rune and cleared at the start of the next Update, so
        /// it reports only the latest frame.
        /// </summary>
        public bool godsdestroyed ;

        int _LevelNum;
        /// <summary>
        /// Set by NextLevel when asked to advance past the last level.
        /// </summary>
        bool _noLevelsLeft;

        /// <summary>
        /// Updates since each player's last slot step. A step needs more than 15, so held input
        /// moves a launcher at most once every 16 updates.
        /// </summary>
        int _timer;
        int _timerTwo;

        /// <summary>
        /// 0 when idle, 1 while turning +2 degrees per frame, 2 while turning -2 degrees.
        /// _currentrot counts the frames of the current turn, and reaching 45 frames (90 degrees)
        /// ends it.
        /// </summary>
        int _rotating;
        int _currentrot;

        int _rotatingTwo;
        int _currentrotTwo;

        /// <summary>
        /// Farthest empty cell on the aimed lane from the last Predict. It is null when the lane's
        /// first cell is filled, and Fire does nothing while it is null.
        /// </summary>
        RuneCell _selectedRune;
        RuneCell _selectedRuneTwo;

        /// <summary>
        /// The old states hold each pad as read at the end of the previous launcher update, so A
        /// fires once per press rather than every frame it is held.
        /// </summary>
        GamePadState _padState;
        GamePadState _padStateTwo;
        GamePadState _oldpadStateTwo;
        GamePadState _oldpadState;
        
        KeyboardState _keysState;
        KeyboardState _oldkeysState;

        /// <summary>
        /// Number of lane cells the last Predict looked at, counting the blocking one; Fire doubles
        /// it for the shot's animation length.
        /// </summary>
        int steps;
        int stepsTwo;

        /// <summary>
        /// Builds the cells and launchers and picks the level set. Only the chosen level's time is
        /// read here; its grid is not copied into the cells, and that happens only in NextLevel and
        /// RestartLevel.
        /// </summary>
        public Board(ContentManager content)
        {
            rnd = new Random();

            _runeGrid = new RuneCell[12, 12];
            for (int x = 0; x < 12; x++)
                for (int y = 0; y < 12; y++)
                    _runeGrid[x, y] = new RuneCell(new Vector3(x * 2 - 11, 0, y * 2 - 11), content);

            _launchPositions = new Vector3[]{ new Vector3(13, -0.25f, -9),
                                            new Vector3(13, -0.25f, -7),
                                            new Vector3(13, -0.25f, -5),
                                            new Vector3(13, -0.25f, -3),
                                            new Vector3(13, -0.25f, -1),
                                            new Vector3(13, -0.25f, 1),
                                            new Vector3(13, -0.25f, 3),
                                            new Vector3(13, -0.25f, 5),
                                            new Vector3(13, -0.25f, 7),
                                            new Vector3(13, -0.25f, 9)};

            _launchPositionsTwo = new Vector3[]{ new Vector3(13, -0.25f, -9),
                                            new Vector3(13, -0.25f, -7),
                                            new Vector3(13, -0.25f, -5),
                                            new Vector3(13, -0.25f, -3),
                                            new Vector3(13, -0.25f, -1),
                                            new Vector3(13, -0.25f, 1),
                                            new Vector3(13, -0.25f, 3),
                                            new Vector3(13, -0.25f, 5),
                                            new Vector3(13, -0.25f, 7),
                                            new Vector3(13, -0.25f, 9)};

            // Starts at slot 5 to match the initial _launcherPos.
            _launcher = new RuneCell(_launchPositions[5], content);
            _launcher.SetActive = true;
            _launcher.Update();

            _nextRunes = new RuneIcon[] { new RuneIcon(content), new RuneIcon(content), new RuneIcon(content) };
            foreach (RuneIcon r in _nextRunes)
                r.ChangeRune(rnd.Next(1, 6));

            _launcher.SetRuneType(_nextRunes[0].GetRuneType());
            _launcher.Update();
            // Player two starts at slot 5 too, with its own three random queue entries.
            if (GameData.isTwoPlayer)
            {
                _launcherTwo = new RuneCell(_launchPositionsTwo[5], content);
                _launcherTwo.SetActiveTwo = true;
                _launcherTwo.Update();

                _nextRunesTwo = new RuneIcon[] { new RuneIcon(content), new RuneIcon(content), new RuneIcon(content) };
                foreach (RuneIcon r in _nextRunesTwo)
                    r.ChangeRune(rnd.Next(1, 6));

                _launcherTwo.SetRuneType(_nextRunesTwo[0].GetRuneType());
                _launcherTwo.Update();
            }

            // TIMED picks level 0, 1 or 2 at random, VERSUS leaves _LevelNum at 0, and the other
            // modes resume from the saved level index.
            switch (GameData.gameType)
            {
                case GameType.ODIN:
                    _levels = new OdinLevs();
                    _LevelNum = StaticGameSave.odinLev;
                    break;
                case GameType.THOR:
                    _levels = new ThorLevs();
                    _LevelNum = StaticGameSave.thorLev;
                    break;
                case GameType.FREYJA:
                    _levels = new FreyjaLevs();
                    _LevelNum = StaticGameSave.freyjaLev;
                    break;
                case GameType.LOKI:
                    _levels = new LokiLevs();
                    _LevelNum = StaticGameSave.lokiLev;
                    break;
                case GameType.VALHALLA:
                    _levels = new ValhallaLevs();
                    _LevelNum = StaticGameSave.valhallaLev;
                    break;
                case GameType.TIMED:
                    _levels = new TimedLevs();
                    _LevelNum = rnd.Next(0, 3);
                    break;
                case GameType.VERSUS:
                    _levels = new RuneMatchLevs();
                    break;
                default:
                    break;
            }

            _levels.SetLevel(_LevelNum);
            _time = _levels.RestartLevel().Time;
            _multiplier = 0;

        }

        /// <summary>
        /// Per-frame step. _score is zeroed first, so GetScore only reflects CheckGrid runs from
        /// this frame, whether they came from a shot or from the ShouldUpdate check. The launchers
        /// are handled before the cells update.
        /// </summary>
        public void Update()
        {
            _score = 0;
            _timer++;
            _timerTwo++;
            godsdestroyed = false;

            UpdateLauncher();
            // When player two is not selected, their lane highlights are cleared so stale
            // SetActiveTwo flags do not stay lit.
            if (GameData.isTwoPlayer && GameData.PlayerTwoSelected)
                UpdateLauncherTwo();
            else if (GameData.isTwoPlayer && !GameData.PlayerTwoSelected)
                foreach (RuneCell r in _runeGrid)
                    r.SetActiveTwo = false;

            foreach (RuneCell r in _runeGrid)
                r.Update();

            if (GameData.ShouldUpdate)
            {
                CheckGrid();
                // A scoring check raises the multiplier by one up to 8, and a non-scoring check
                // resets it. Scores of 3 then 4 on consecutive checks read through GetScore as 3 *
                // 1 = 3 and then 4 * 2 = 8.
                if (_score > 0)
                {
                    if (_multiplier < 8)
                        _multiplier++;
                }
                else
                    _multiplier = 0;
            }
            // Cleared so each ShouldUpdate request triggers one grid check.
            GameData.ShouldUpdate = false;
        }

        /// <summary>
        /// Moves to the next level if one exists and writes its grid into the cells. With 5 levels,
        /// index 3 moves to 4, while index 4 only sets _noLevelsLeft and leaves the board as it is.
        /// Codes 0 to 7 map to NONE, STOPPER, the five colours and GOD; any other code leaves that
        /// cell's previous rune in place.
        /// </summary>
        public void NextLevel()
        {
            if (_LevelNum < _levels.GetNumLevels() - 1)
            {
                _LevelNum++;
                Level l = _levels.GetNextLevel();
                _time = l.Time;
                _godRunes = l.GodRunes;

                for (int x = 0; x < 12; x++)
                    for (int y = 0; y < 12; y++)
                        switch (l.Grid[x, y])
                        {
                            case 0:
                                _runeGrid[x, y].SetRuneType(RuneType.NONE);
                                break;
                            case 1:
                                _runeGrid[x, y].SetRuneType(RuneType.STOPPER);
                                break;
                            case 2:
                                _runeGrid[x, y].SetRuneType(RuneType.RED);
                                break;
                            case 3:
                                _runeGrid[x, y].SetRuneType(RuneType.GREEN);
                                break;
                            case 4:
                                _runeGrid[x, y].SetRuneType(RuneType.BLUE);
                                break;
                            case 5:
                                _runeGrid[x, y].SetRuneType(RuneType.PURPLE);
                                break;
                            case 6:
                                _runeGrid[x, y].SetRuneType(RuneType.BLACK);
                                break;
                            case 7:
                                _runeGrid[x, y].SetRuneType(RuneType.GOD);
                                break;
                            default:
                                break;
                        }
            }
            else
                _noLevelsLeft = true;
        }

        /// <summary>
        /// Reloads the current level using the same code mapping as NextLevel, so any change to the
        /// mapping belongs in both switches.
        /// </summary>
        public void RestartLevel()
        {
            Level l = _levels.RestartLevel();
            _time = l.Time;
            _godRunes = l.GodRunes;

            for (int x = 0; x < 12; x++)
                for (int y = 0; y < 12; y++)
                    switch (l.Grid[x, y])
                    {
                        case 0:
                            _runeGrid[x, y].SetRuneType(RuneType.NONE);
                            break;
                        case 1:
                            _runeGrid[x, y].SetRuneType(RuneType.STOPPER);
                            break;
                        case 2:
                            _runeGrid[x, y].SetRuneType(RuneType.RED);
                            break;
                        case 3:
                            _runeGrid[x, y].SetRuneType(RuneType.GREEN);
                            break;
                        case 4:
                            _runeGrid[x, y].SetRuneType(RuneType.BLUE);
                            break;
                        case 5:
                            _runeGrid[x, y].SetRuneType(RuneType.PURPLE);
                            break;
                        case 6:
                            _runeGrid[x, y].SetRuneType(RuneType.BLACK);
                            break;
                        case 7:
                            _runeGrid[x, y].SetRuneType(RuneType.GOD);
                            break;
                        default:
                            break;
                    }
        }

        /// <summary>
        /// Returns the live array rather than a copy, so callers that write into it change this
        /// board.
        /// </summary>
        public RuneCell[,] GetBoard
        {
            get { return _runeGrid; }
        }
        public RuneCell GetLauncher
        {
            get { return _launcher; }
        }
        /// <summary>
        /// Null in single-player games.
        /// </summary>
        public RuneCell GetLauncherTwo
        {
            get { return _launcherTwo; }
        }

        public RuneIcon[] GetNextRunes()
        {
            return _nextRunes;
        }

        public int GetMultiplier()
        {
            return _multiplier;
        }

        public RuneIcon[] GetNextRunesTwo()
        {
            return _nextRunesTwo;
        }

        public int GetTime
        {
            get { return _time; }
        }

        /// <summary>
        /// Zero whenever the multiplier is 0. That includes a shot that scores while no
        /// ShouldUpdate check has yet raised the multiplier.
        /// </summary>
        public int GetScore
        {
            get { return _score * _multiplier; }
        }

        public int GetGod
        {
            get { return _godRunes; }
        }

        public bool NoLevels
        {
            get { return _noLevelsLeft; }
        }

        /// <summary>
        /// Reads player one's pad and, in order, steps the slot, starts a turn, advances a running
        /// turn, places the launcher and fires on a new A press. Predict runs again at the end of
        /// every frame, so the highlight follows cells that change without any input.
        /// </summary>
        void UpdateLauncher()
        {
            _padState = GamePad.GetState(GameData.PlayerOne);
            _keysState = Keyboard.GetState();
       
            // Up or left normally steps to the next slot; only in two-player games at angles 2 and
            // 4 does left step back instead. Both direction blocks share _timer, so whichever
            // moves first resets it and the other cannot also move in the same frame.
            if (_padState.ThumbSticks.Left.Y >= 0.8f || _padState.ThumbSticks.Left.X <= -0.8f || _padState.IsButtonDown(Buttons.DPadLeft) || _padState.IsButtonDown(Buttons.DPadUp))
                if (_timer > 15)
                {
                    if ((_padState.ThumbSticks.Left.X <= -0.8f || _padState.IsButtonDown(Buttons.DPadLeft)) && (_currentAngle == 2 || _currentAngle == 4) && GameData.isTwoPlayer)
                        if (_launcherPos > 0)
                        {
                            _launcherPos--;
                            _invLauncherPos++;
                        }
                        else
                        {
                            // Wrapping resets the mirror as well, keeping the pair summing to 9.
                            _launcherPos = 9;
                            _invLauncherPos = 0;
                        }
                    else
                        if (_launcherPos < 9)
                        {
                            _launcherPos++;
                            _invLauncherPos--;
                        }
                        else
                        {
                            _launcherPos = 0;
                            _invLauncherPos = 9;
                        }

                    Predict();
                    _timer = 0;
                }
            // Down or right is the reverse of the block above: it normally steps back, and right
            // steps forward only in two-player games at angles 2 and 4.
            if (_padState.ThumbSticks.Left.Y <= -0.8f || _padState.ThumbSticks.Left.X >= 0.8f || _padState.IsButtonDown(Buttons.DPadRight) || _padState.IsButtonDown(Buttons.DPadDown))
                if (_timer > 15)
                {
                    if ((_padState.ThumbSticks.Left.X >= 0.8f || _padState.IsButtonDown(Buttons.DPadRight)) && (_currentAngle == 2 || _currentAngle == 4) && GameData.isTwoPlayer)
                        if (_launcherPos < 9)
                        {
                            _launcherPos++;
                            _invLauncherPos--;
                        }
                        else
                        {
                            _launcherPos = 0;
                            _invLauncherPos = 9;
                        }
                    else
                        if (_launcherPos > 0)
                        {
                            _launcherPos--;
                            _invLauncherPos++;
                        }
                        else
                        {
                            _launcherPos = 9;
                            _invLauncherPos = 0;
                        }

                    Predict();
                    _timer = 0;
                }

            // Ends a turn once 45 two-degree steps (90 degrees) are done. This runs before the
            // trigger checks, so the frame that ends one turn can also start the next.
            if (_currentrot >= 45)
            {
                _rotating = 0;
                _currentrot = 0;
            }

            // In two-player or fixed-camera play, turning right from angle 1 or 3 also swaps slot
            // and mirror, so the index p becomes 9 - p. The else branch handles right-trigger
            // turns from angles 2 and 4 and every free-camera turn, none of which swap.
            if ((_currentAngle == 3 || _currentAngle == 1) && (GameData.isTwoPlayer || StaticGameSave.fixedCamera))
            {
                if (_padState.Triggers.Right > 0.8f && _rotating == 0)
                {
                    _rotating = 1;
                    _currentrot = 0;
                    int store = _invLauncherPos;
                    _invLauncherPos = _launcherPos;
                    _launcherPos = store;
                    if (_currentAngle < 4)
                        _currentAngle++;
                    else
                        _currentAngle = 1;

                    Predict();
                }
            }
            else if (_padState.Triggers.Right > 0.8f && _rotating == 0)
            {
                _rotating = 1;
                _currentrot = 0;
                if (_currentAngle < 4)
                    _currentAngle++;
                else
                    _currentAngle = 1;

                Predict();
            }

            // Same for the left trigger, counting down and swapping when leaving angle 4 or 2. The
            // right-trigger check runs first and sets _rotating, so pulling both triggers together
            // turns right only.
            if ((_currentAngle == 4 || _currentAngle == 2) && (GameData.isTwoPlayer || StaticGameSave.fixedCamera))
            {
                if (_padState.Triggers.Left > 0.8f && _rotating == 0)
                {
                    int store = _invLauncherPos;
                    _invLauncherPos = _launcherPos;
                    _launcherPos = store;
                    _rotating = 2;
                    _currentrot = 0;
                    if (_currentAngle > 1)
                        _currentAngle--;
                    else
                        _currentAngle = 4;

                    Predict();
                }
            }
            else if (_padState.Triggers.Left > 0.8f && _rotating == 0)
            {
                _rotating = 2;
                _currentrot = 0;
                if (_currentAngle > 1)
                    _currentAngle--;
                else
                    _currentAngle = 4;

                Predict();
            }

            // Each frame of a turn rotates every slot 2 degrees about the vertical axis, starting
            // on the frame the turn begins. After a full right turn from angle 1, slot p sits at
            // about (-9 + 2p, -0.25, -13), facing grid column p + 1 from the low-y side.
            if (_rotating == 1)
            {
                for (int x = 0; x < 10; x++)
                    _launchPositions[x] = Vector3.Transform(_launchPositions[x], Matrix.CreateRotationY(MathHelper.ToRadians(2)));

                _currentrot++;
            }
            if (_rotating == 2)
            {
                for (int x = 0; x < 10; x++)
                    _launchPositions[x] = Vector3.Transform(_launchPositions[x], Matrix.CreateRotationY(MathHelper.ToRadians(-2)));

                _currentrot++;
            }

            // Both branches put the launcher in line with the lane Predict aims at. For example,
            // at angle 3 slot i has been turned to about z = 9 - 2i, which is grid row 10 - i, so
            // the fixed-camera choice of slot 9 - p lines up with row p + 1.
            if (GameData.isTwoPlayer == false && StaticGameSave.fixedCamera == false)
                _launcher.SetPosition = _launchPositions[_launcherPos];
            else
            {
                if (_currentAngle == 2 || _currentAngle == 3)
                    _launcher.SetPosition = _launchPositions[_invLauncherPos];

                if (_currentAngle == 4 || _currentAngle == 1)
                    _launcher.SetPosition = _launchPositions[_launcherPos];
            }

            // Fires only on the frame A goes down. The pad is read again below to become next
            // frame's previous state.
            if (_padState.Buttons.A == ButtonState.Pressed)
                if (_oldpadState.Buttons.A == ButtonState.Released)
                    Fire();

            _oldpadState = GamePad.GetState(GameData.PlayerOne);
            _oldkeysState = Keyboard.GetState();
            Predict();
        }

        /// <summary>
        /// Player two's copy of UpdateLauncher. It reads GameData.PlayerTwo and drives only the Two
        /// fields, PredictTwo and FireTwo, with the same thresholds, wrap rules, turn swaps and
        /// slot choice.
        /// </summary>
        void UpdateLauncherTwo()
        {
            _padStateTwo = GamePad.GetState(GameData.PlayerTwo);
            _keysState = Keyboard.GetState();

            if (_padStateTwo.ThumbSticks.Left.Y >= 0.8f || _padStateTwo.ThumbSticks.Left.X <= -0.8f || _padStateTwo.IsButtonDown(Buttons.DPadLeft) || _padStateTwo.IsButtonDown(Buttons.DPadUp))
                if (_timerTwo > 15)
                {
                    if ((_padStateTwo.ThumbSticks.Left.X <= -0.8f || _padStateTwo.IsButtonDown(Buttons.DPadLeft)) && (_currentAngleTwo == 2 || _currentAngleTwo == 4) && GameData.isTwoPlayer)
                        if (_launcherPosTwo > 0)
                        {
                            _launcherPosTwo--;
                            _invLauncherPosTwo++;
                        }
                        else
                        {
                            _launcherPosTwo = 9;
                            _invLauncherPosTwo = 0;
                        }
                    else
                        if (_launcherPosTwo < 9)
                        {
                            _launcherPosTwo++;
                            _invLauncherPosTwo--;
                        }
                        else
                        {
                            _launcherPosTwo = 0;
                            _invLauncherPosTwo = 9;
                        }

                    PredictTwo();
                    _timerTwo = 0;
                }
            if (_padStateTwo.ThumbSticks.Left.Y <= -0.8f || _padStateTwo.ThumbSticks.Left.X >= 0.8f || _padStateTwo.IsButtonDown(Buttons.DPadRight) || _padStateTwo.IsButtonDown(Buttons.DPadDown))
                if (_timerTwo > 15)
                {
                    if ((_padStateTwo.ThumbSticks.Left.X >= 0.8f || _padStateTwo.IsButtonDown(Buttons.DPadRight)) && (_currentAngleTwo == 2 || _currentAngleTwo == 4) && GameData.isTwoPlayer)
                        if (_launcherPosTwo < 9)
                        {
                            _launcherPosTwo++;
                            _invLauncherPosTwo--;
                        }
                        else
                        {
                            _launcherPosTwo = 0;
                            _invLauncherPosTwo = 9;
                        }
                    else
                        if (_launcherPosTwo > 0)
                        {
                            _launcherPosTwo--;
                            _invLauncherPosTwo++;
                        }
                        else
                        {
                            _launcherPosTwo = 9;
                            _invLauncherPosTwo = 0;
                        }

                    PredictTwo();
                    _timerTwo = 0;
                }

            if (_currentrotTwo >= 45)
            {
                _rotatingTwo = 0;
                _currentrotTwo = 0;
            }

            if ((_currentAngleTwo == 3 || _currentAngleTwo == 1) && (GameData.isTwoPlayer || StaticGameSave.fixedCamera))
            {
                if (_padStateTwo.Triggers.Right > 0.8f && _rotatingTwo == 0)
                {
                    _rotatingTwo = 1;
                    _currentrotTwo = 0;
                    int store = _invLauncherPosTwo;
                    _invLauncherPosTwo = _launcherPosTwo;
                    _launcherPosTwo = store;
                    if (_currentAngleTwo < 4)
                        _currentAngleTwo++;
                    else
                        _currentAngleTwo = 1;

                    PredictTwo();
                }
            }
            else if (_padStateTwo.Triggers.Right > 0.8f && _rotatingTwo == 0)
            {
                _rotatingTwo = 1;
                _currentrotTwo = 0;
                if (_currentAngleTwo < 4)
                    _currentAngleTwo++;
                else
                    _currentAngleTwo = 1;

                PredictTwo();
            }

            if ((_currentAngleTwo == 4 || _currentAngleTwo == 2) && (GameData.isTwoPlayer || StaticGameSave.fixedCamera))
            {
                if (_padStateTwo.Triggers.Left > 0.8f && _rotatingTwo == 0)
                {
                    int store = _invLauncherPosTwo;
                    _invLauncherPosTwo = _launcherPosTwo;
                    _launcherPosTwo = store;
                    _rotatingTwo = 2;
                    _currentrotTwo = 0;
                    if (_currentAngleTwo > 1)
                        _currentAngleTwo--;
                    else
                        _currentAngleTwo = 4;

                    PredictTwo();
                }
            }
            else if (_padStateTwo.Triggers.Left > 0.8f && _rotatingTwo == 0)
            {
                _rotatingTwo = 2;
                _currentrotTwo = 0;
                if (_currentAngleTwo > 1)
                    _currentAngleTwo--;
                else
                    _currentAngleTwo = 4;

                PredictTwo();
            }

            if (_rotatingTwo == 1)
            {
                for (int x = 0; x < 10; x++)
                    _launchPositionsTwo[x] = Vector3.Transform(_launchPositionsTwo[x], Matrix.CreateRotationY(MathHelper.ToRadians(2)));

                _currentrotTwo++;
            }
            if (_rotatingTwo == 2)
            {
                for (int x = 0; x < 10; x++)
                    _launchPositionsTwo[x] = Vector3.Transform(_launchPositionsTwo[x], Matrix.CreateRotationY(MathHelper.ToRadians(-2)));

                _currentrotTwo++;
            }

            if (GameData.isTwoPlayer == false && StaticGameSave.fixedCamera == false)
                _launcherTwo.SetPosition = _launchPositionsTwo[_launcherPosTwo];
            else
            {
                if (_currentAngleTwo == 2 || _currentAngleTwo == 3)
                    _launcherTwo.SetPosition = _launchPositionsTwo[_invLauncherPosTwo];

                if (_currentAngleTwo == 4 || _currentAngleTwo == 1)
                    _launcherTwo.SetPosition = _launchPositionsTwo[_launcherPosTwo];
            }

            if (_padStateTwo.Buttons.A == ButtonState.Pressed)
                if (_oldpadStateTwo.Buttons.A == ButtonState.Released)
                    FireTwo();

            _oldpadStateTwo = GamePad.GetState(GameData.PlayerTwo);
            _oldkeysState = Keyboard.GetState();
            PredictTwo();
        }

        /// <summary>
        /// Works out where player one's shot would land. All SetActive flags are cleared first. The
        /// lane in front of the launcher is then walked from the launcher's edge inward: each empty
        /// cell is highlighted and becomes the candidate, and the first non-NONE cell stops the
        /// walk. At angle 1 with slot 5 (row 6), if columns 11 to 8 are empty and column 7 holds a
        /// rune, cells 11 to 8 light up, _selectedRune is (8, 6) and steps is 5. An empty lane
        /// selects the far edge with steps at 12.
        /// </summary>
        void Predict()
        {
            steps = 0;
            bool found = false;
            _selectedRune = null;
            foreach (RuneCell r in _runeGrid)
                r.SetActive = false;

            // Angle 1: the launcher is on the high-x side, so the walk runs x from 11 down to 0
            // along row _launcherPos + 1. The inner loop reaches only rows 1 to 11 because it
            // indexes ymult + 1.
            if (_currentAngle == 1)
            {
                for (int xmult = 11; xmult >= 0; xmult--)
                {
                    steps++;
                    for (int ymult = 10; ymult >= 0; ymult--)
                        if (ymult == _launcherPos)
                        {
                            if (_runeGrid[xmult, ymult + 1].GetRuneType != RuneType.NONE)
                            {
                                found = true;
                                break;
                            }
                            _runeGrid[xmult, ymult + 1].SetActive = true;
                            _selectedRune = _runeGrid[xmult, ymult + 1];
                        }
                        else
                            _runeGrid[xmult, ymult + 1].SetActive = false;

                    if (found)
                        break;
                }
            }

            // Angle 2: walks y up from 0 along column p + 1. Here p is the slot in free-camera
            // single-player play and the mirror slot otherwise, matching where UpdateLauncher
            // placed the launcher.
            if (_currentAngle == 2)
            {
                for (int ymult = 0; ymult <= 11; ymult++)
                {
                    steps++;
                    for (int xmult = 10; xmult >= 0; xmult--)
                    {
                        if (!GameData.isTwoPlayer && StaticGameSave.fixedCamera == false)
                        {
                            if (xmult == _launcherPos)
                            {
                                if (_runeGrid[xmult + 1, ymult].GetRuneType != RuneType.NONE)
                                {
                                    found = true;
                                    break;
                                }
                                _runeGrid[xmult + 1, ymult].SetActive = true;
                                _selectedRune = _runeGrid[xmult + 1, ymult];
                            }
                            else
                                _runeGrid[xmult + 1, ymult].SetActive = false;
                        }
                        else
                            if (xmult == _invLauncherPos)
                            {
                                if (_runeGrid[xmult + 1, ymult].GetRuneType != RuneType.NONE)
                                {
                                    found = true;
                                    break;
                                }
                                _runeGrid[xmult + 1, ymult].SetActive = true;
                                _selectedRune = _runeGrid[xmult + 1, ymult];
                            }
                            else
                                _runeGrid[xmult + 1, ymult].SetActive = false;
                    }
                    if (found)
                        break;
                }
            }

            // Angle 3: walks x up from 0 along a row. The free-camera and fixed cases swap whether
            // the slot or the mirror picks the row, because the launcher's slot choice swaps the
            // same way.
            if (_currentAngle == 3)
            {
                for (int xmult = 0; xmult <= 11; xmult++)
                {
                    steps++;
                    for (int ymult = 10; ymult >= 0; ymult--)
                    {
                        if (!GameData.isTwoPlayer && StaticGameSave.fixedCamera == false)
                        {
                            if (ymult == _invLauncherPos)
                            {
                                if (_runeGrid[xmult, ymult + 1].GetRuneType != RuneType.NONE)
                                {
                                    found = true;
                                    break;
                                }
                                _runeGrid[xmult, ymult + 1].SetActive = true;
                                _selectedRune = _runeGrid[xmult, ymult + 1];
                            }
                            else
                                _runeGrid[xmult, ymult + 1].SetActive = false;
                        }
                        else
                            if (ymult == _launcherPos)
                            {
                                if (_runeGrid[xmult, ymult + 1].GetRuneType != RuneType.NONE)
                                {
                                    found = true;
                                    break;
                                }
                                _runeGrid[xmult, ymult + 1].SetActive = true;
                                _selectedRune = _runeGrid[xmult, ymult + 1];
                            }
                            else
                                _runeGrid[xmult, ymult + 1].SetActive = false;
                    }
                    if (found)
                        break;
                }
            }

            // Angle 4: walks y down from 11 along column _invLauncherPos + 1 in every mode. Return
            // has the same effect as break here, since nothing follows.
            if (_currentAngle == 4)
            {
                for (int ymult = 11; ymult >= 0; ymult--)
                {
                    steps++;
                    for (int xmult = 10; xmult >= 0; xmult--)
                        if (xmult == _invLauncherPos)
                        {
                            if (_runeGrid[xmult + 1, ymult].GetRuneType != RuneType.NONE)
                            {
                                found = true;
                                break;
                            }
                            _runeGrid[xmult + 1, ymult].SetActive = true;
                            _selectedRune = _runeGrid[xmult + 1, ymult];
                        }
                        else
                            _runeGrid[xmult + 1, ymult].SetActive = false;

                    if (found)
                        return;
                }
            }
        }
        /// <summary>
        /// Player two's walk, using SetActiveTwo and the Two fields. Each player clears only their
        /// own flag, so both highlights can share cells without erasing each other.
        /// </summary>
        void PredictTwo()
        {
            stepsTwo = 0;
            bool found = false;
            _selectedRuneTwo = null;
            foreach (RuneCell r in _runeGrid)
                r.SetActiveTwo = false;

            if (_currentAngleTwo == 1)
            {
                for (int xmult = 11; xmult >= 0; xmult--)
                {
                    stepsTwo++;
                    for (int ymult = 10; ymult >= 0; ymult--)
                        if (ymult == _launcherPosTwo)
                        {
                            if (_runeGrid[xmult, ymult + 1].GetRuneType != RuneType.NONE)
                            {
                                found = true;
                                break;
                            }
                            _runeGrid[xmult, ymult + 1].SetActiveTwo = true;
                            _selectedRuneTwo = _runeGrid[xmult, ymult + 1];
                        }
                        else
                            _runeGrid[xmult, ymult + 1].SetActiveTwo = false;

                    if (found)
                        break;
                }
            }

            if (_currentAngleTwo == 2)
            {
                for (int ymult = 0; ymult <= 11; ymult++)
                {
                    stepsTwo++;
                    for (int xmult = 10; xmult >= 0; xmult--)
                    {
                        if (!GameData.isTwoPlayer && StaticGameSave.fixedCamera == false)
                        {
                            if (xmult == _launcherPosTwo)
                            {
                                if (_runeGrid[xmult + 1, ymult].GetRuneType != RuneType.NONE)
                                {
                                    found = true;
                                    break;
                                }
                                _runeGrid[xmult + 1, ymult].SetActiveTwo = true;
                                _selectedRuneTwo = _runeGrid[xmult + 1, ymult];
                            }
                            else
                                _runeGrid[xmult + 1, ymult].SetActiveTwo = false;
                        }
                        else
                            if (xmult == _invLauncherPosTwo)
                            {
                                if (_runeGrid[xmult + 1, ymult].GetRuneType != RuneType.NONE)
                                {
                                    found = true;
                                    break;
                                }
                                _runeGrid[xmult + 1, ymult].SetActiveTwo = true;
                                _selectedRuneTwo = _runeGrid[xmult + 1, ymult];
                            }
                            else
                                _runeGrid[xmult + 1, ymult].SetActiveTwo = false;
                    }
                    if (found)
                        break;
                }
            }

            if (_currentAngleTwo == 3)
            {
                for (int xmult = 0; xmult <= 11; xmult++)
                {
                    stepsTwo++;
                    for (int ymult = 10; ymult >= 0; ymult--)
                    {
                        if (!GameData.isTwoPlayer && StaticGameSave.fixedCamera == false)
                        {
                            if (ymult == _invLauncherPosTwo)
                            {
                                if (_runeGrid[xmult, ymult + 1].GetRuneType != RuneType.NONE)
                                {
                                    found = true;
                                    break;
                                }
                                _runeGrid[xmult, ymult + 1].SetActiveTwo = true;
                                _selectedRuneTwo = _runeGrid[xmult, ymult + 1];
                            }
                            else
                                _runeGrid[xmult, ymult + 1].SetActiveTwo = false;
                        }
                        else
                            if (ymult == _launcherPosTwo)
                            {
                                if (_runeGrid[xmult, ymult + 1].GetRuneType != RuneType.NONE)
                                {
                                    found = true;
                                    break;
                                }
                                _runeGrid[xmult, ymult + 1].SetActiveTwo = true;
                                _selectedRuneTwo = _runeGrid[xmult, ymult + 1];
                            }
                            else
                                _runeGrid[xmult, ymult + 1].SetActiveTwo = false;
                    }
                    if (found)
                        break;
                }
            }

            if (_currentAngleTwo == 4)
            {
                for (int ymult = 11; ymult >= 0; ymult--)
                {
                    stepsTwo++;
                    for (int xmult = 10; xmult >= 0; xmult--)
                        if (xmult == _invLauncherPosTwo)
                        {
                            if (_runeGrid[xmult + 1, ymult].GetRuneType != RuneType.NONE)
                            {
                                found = true;
                                break;
                            }
                            _runeGrid[xmult + 1, ymult].SetActiveTwo = true;
                            _selectedRuneTwo = _runeGrid[xmult + 1, ymult];
                        }
                        else
                            _runeGrid[xmult + 1, ymult].SetActiveTwo = false;

                    if (found)
                        return;
                }
            }
        }

        /// <summary>
        /// Shoots only when a landing cell exists and no turn is running. The target cell takes the
        /// launcher's type as its future type and becomes AWAITING, so the Predict below treats it
        /// as filled and the lane now stops in front of it. Steps is doubled in place for the
        /// animation length, but Predict zeroes and recounts it right after, so the doubling does
        /// not build up.
        /// </summary>
        void Fire()
        {
            if (_selectedRune != null && _rotating == 0)
            {
                Sound.Play("p2fire");

                _selectedRune.FutureRuneType = _launcher.GetRuneType;
                _selectedRune.SetRuneType(RuneType.AWAITING);
                _selectedRune.CalculateFiringDirection(_launcher.GetRune.position);
                _selectedRune.AnimModel = _launcher.GetRune;
                steps *= 2;
                _selectedRune.AnimSteps = steps;

                CheckGrid();
                Predict();

                // The queue advances only after the launcher's type has been copied into the
                // target, so the shot uses the old head of the queue.
                NextRune();
                _launcher.Update();
            }
        }
        void FireTwo()
        {
            // Identical to Fire but uses player two's launcher, lane and queue. It calls the
            // shared CheckGrid, so either player's shot scores into the same _score.
            if (_selectedRuneTwo != null && _rotatingTwo == 0)
            {
                Sound.Play("p2fire");

                _selectedRuneTwo.FutureRuneType = _launcherTwo.GetRuneType;
                _selectedRuneTwo.SetRuneType(RuneType.AWAITING);
                _selectedRuneTwo.CalculateFiringDirection(_launcherTwo.GetRune.position);
                _selectedRuneTwo.AnimModel = _launcherTwo.GetRune;
                stepsTwo *= 2;
                _selectedRuneTwo.AnimSteps = stepsTwo;

                CheckGrid();
                PredictTwo();

                NextRuneTwo();
                _launcherTwo.Update();
            }
        }

        /// <summary>
        /// Shifts the queue forward one place, draws a new colour from 1 to 5 for the last entry
        /// and loads the new head into the launcher; a queue of A, B, C becomes B, C and a random
        /// value.
        /// </summary>
        void NextRune()
        {
            _nextRunes[0].ChangeRune(_nextRunes[1].GetRuneType());
            _nextRunes[1].ChangeRune(_nextRunes[2].GetRuneType());
            _nextRunes[2].ChangeRune(rnd.Next(1, 6));
            _launcher.SetRuneType(_nextRunes[0].GetRuneType());
        }
        void NextRuneTwo()
        {
            _nextRunesTwo[0].ChangeRune(_nextRunesTwo[1].GetRuneType());
            _nextRunesTwo[1].ChangeRune(_nextRunesTwo[2].GetRuneType());
            _nextRunesTwo[2].ChangeRune(rnd.Next(1, 6));
            _launcherTwo.SetRuneType(_nextRunesTwo[0].GetRuneType());
        }

        /// <summary>
        /// Flags matches in three passes, then totals the score from the flags. Only the four
        /// orthogonal neighbours count. In the first two passes, a cell whose type is GOD, NONE,
        /// OCCUPIED or the enum's zero value is never flagged.
        /// </summary>
        void CheckGrid()
        {
            _score = 0;
            // Pass 1 flags a cell with at least two neighbours of its own type. In a straight line
            // of three reds, only the middle one qualifies here.
            for (int x = 0; x < 12; x++)
                for (int y = 0; y < 12; y++)
                {
                    int neighboursdestroyed = 0;
                    if (_runeGrid[x, y].GetRuneType != RuneType.GOD && _runeGrid[x, y].GetRuneType != 0 && _runeGrid[x, y].GetRuneType != RuneType.OCCUPIED && _runeGrid[x, y].GetRuneType != RuneType.NONE)
                    {
                        if (y > 0 && _runeGrid[x, y - 1].GetRuneType == _runeGrid[x, y].GetRuneType)
                            neighboursdestroyed++;
                        if (y < 11 && _runeGrid[x, y + 1].GetRuneType == _runeGrid[x, y].GetRuneType)
                            neighboursdestroyed++;
                        if (x < 11 && _runeGrid[x + 1, y].GetRuneType == _runeGrid[x, y].GetRuneType)
                            neighboursdestroyed++;
                        if (x > 0 && _runeGrid[x - 1, y].GetRuneType == _runeGrid[x, y].GetRuneType)
                            neighboursdestroyed++;
                    }

                    if (neighboursdestroyed > 1)
                        _runeGrid[x, y].IsDestroyed = true;
                }

            // Pass 2 flags a cell next to a flagged cell of its own type, which adds the two ends
            // of that line of three. Flags set earlier in this scan count for later cells, so a
            // chain can run on through several cells toward higher x and y in one pass. Cells at
            // lower indices are caught only if a neighbour was already flagged when they were
            // scanned.
            for (int x = 0; x < 12; x++)
                for (int y = 0; y < 12; y++)
                {
                    int neighboursdestroyed = 0;
                    if (_runeGrid[x, y].GetRuneType != 0 && _runeGrid[x, y].GetRuneType != RuneType.GOD && _runeGrid[x, y].GetRuneType != RuneType.OCCUPIED && _runeGrid[x, y].GetRuneType != RuneType.NONE)
                    {
                        if (y > 0 && _runeGrid[x, y - 1].GetRuneType == _runeGrid[x, y].GetRuneType && _runeGrid[x, y - 1].IsDestroyed == true)
                            neighboursdestroyed++;
                        if (y < 11 && _runeGrid[x, y + 1].GetRuneType == _runeGrid[x, y].GetRuneType && _runeGrid[x, y + 1].IsDestroyed == true)
                            neighboursdestroyed++;
                        if (x < 11 && _runeGrid[x + 1, y].GetRuneType == _runeGrid[x, y].GetRuneType && _runeGrid[x + 1, y].IsDestroyed == true)
                            neighboursdestroyed++;
                        if (x > 0 && _runeGrid[x - 1, y].GetRuneType == _runeGrid[x, y].GetRuneType && _runeGrid[x - 1, y].IsDestroyed == true)
                            neighboursdestroyed++;
                    }

                    if (neighboursdestroyed > 0)
                        _runeGrid[x, y].IsDestroyed = true;
                }

            // Pass 3 flags a god rune that touches any flagged cell, whatever that cell's type,
            // and each such god lowers _godRunes by one. A god flagged here also counts for god
            // runes scanned after it, so a touching god later in the scan goes with it.
            for (int x = 0; x < 12; x++)
                for (int y = 0; y < 12; y++)
                    if (_runeGrid[x, y].GetRuneType == RuneType.GOD)
                    {
                        int neighboursdestroyed = 0;
                        if (y > 0 && _runeGrid[x, y - 1].IsDestroyed == true)
                            neighboursdestroyed++;
                        if (y < 11 && _runeGrid[x, y + 1].IsDestroyed == true)
                            neighboursdestroyed++;
                        if (x < 11 && _runeGrid[x + 1, y].IsDestroyed == true)
                            neighboursdestroyed++;
                        if (x > 0 && _runeGrid[x - 1, y].IsDestroyed == true)
                            neighboursdestroyed++;

                        if (neighboursdestroyed > 0)
                        {
                            _runeGrid[x, y].IsDestroyed = true;
                            godsdestroyed = true;
                            _godRunes--;
                        }
                    }
            
            // Each flagged non-god cell scores 1 and each flagged god scores 5, so a line of three
            // reds with one god beside it scores 3 + 5 = 8. When both kinds are destroyed, the god
            // sound plays instead of the plain one.
            bool destroyed = false;
            bool god = false;
            foreach (RuneCell r in _runeGrid)
            {
                if (r.IsDestroyed && r.GetRuneType != RuneType.GOD)
                {
                    _score++;
                    destroyed = true;
                }
                if (r.IsDestroyed && r.GetRuneType == RuneType.GOD)
                {
                    _score += 5;
                    god = true;
                }
            }

            if (destroyed && !god)
                Sound.Play("destroyed");
            else if (god)
                Sound.Play("GodRune");
        }
    }
}
