/*
 * Runs one play session of the rune board: LoadContent builds the board, camera, viewports and HUD
 * textures and restores the saved score for the chosen mode. Update reads the first player's pad
 * and dispatches on gameState, which moves from PLAYING to PAUSED and back, to CHANGING when every
 * god is cleared, or to RESETING when the countdown runs out. CHANGING and RESETING fade the
 * splash image in, then save progress and load the next level, restart the level or leave for the
 * score screen. Draw renders the 3D board in a centred viewport, then the avatar and a sprite HUD
 * with digit textures over the full screen.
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
    /// The game screen that runs and draws the main part of the game.
    /// </summary>
    class MainGame : GameScreen
    {
        /// <summary>
        /// Picks which Update* method runs each frame and which overlay Draw adds on top of the
        /// HUD.
        /// </summary>
        GameState gameState;

        #region GUI Textures
        Texture2D splash;
        Texture2D pause;
        Texture2D gui;

        Texture2D txSelectPlayer;
        Texture2D txMultiGrid;
        Texture2D txMultiJoin;

        Texture2D trialMode;
        Texture2D txGameType;

        Texture2D txMultiType;
        Texture2D txMultiX;

        /// <summary>
        /// Indexed by digit value, so numbers[d] is the texture for the digit d; filled in
        /// LoadContent.
        /// </summary>
        Texture2D[] numbers = new Texture2D[10];

        Texture2D LevelComplete;
        Texture2D LevelTimeUp;
        #endregion

        #region viewports
        Viewport viewFull;
        Viewport viewBoard;
        Viewport viewAvatar;
        #endregion

        #region data
        /// <summary>
        /// Milliseconds gathered since the countdown last ticked; compared with interval.
        /// </summary>
        private float timer;
        /// <summary>
        /// Opacity of the splash image, 0 to 254: it fades out while playing and back in before a
        /// level change or reset.
        /// </summary>
        private int splashAlpha = 254;
        /// <summary>
        /// Opacity of the multiplier display, moved in steps of 10 by Draw toward 250 or 0.
        /// </summary>
        private int multiAlpha = 250;
        private float interval = 1000;
        /// <summary>
        /// Countdown in seconds, reloaded from board.GetTime whenever a level starts or restarts.
        /// </summary>
        private int timeLeft = 10;
        /// <summary>
        /// Running total for the session, seeded from the saved score of the current mode by
        /// LoadScores.
        /// </summary>
        private int score;
        #endregion

        #region Objects
        RuneCamera camera;
        AvatarCam avCam;
        Board board;
        Song bgm;
        #endregion

        private AnimControl AvatarControl;

        private ContentManager Content;

        #region GamePad
        /// <summary>
        /// Pad state read at the start of Update; compared with oldstate to catch the frame a
        /// button is first pressed.
        /// </summary>
        private GamePadState newstate;
        private GamePadState oldstate;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new MainGame object which is used to run and draw the 
        /// main part of the game.
        /// </summary>
        public MainGame()
        {

        }
        #endregion

        /// <summary>
        /// Loads the content needed for this screen aswell as initialising
        /// the game state.
        /// </summary>
        public override void LoadContent()
        {
            // The manager is made once and kept, so a later call reuses it rather than making a
            // second one.
            if (Content == null)
                Content = new ContentManager(ScreenManager.Game.Services, "Content");

            LoadScores();

            camera = new RuneCamera(ScreenManager.GraphicsDevice);
            avCam = new AvatarCam();

            board = new Board(Content);
            timeLeft = board.GetTime;
            board.RestartLevel();

            // The full viewport covers the whole 1280x720 HUD layout.
            viewFull = ScreenManager.GraphicsDevice.Viewport;
            viewFull.Width = 1280;
            viewFull.Height = 720;

            viewBoard = ScreenManager.GraphicsDevice.Viewport;
            viewBoard.Width = 1100;
            viewBoard.Height = 620;
            // Centres the board horizontally; on a 1280 wide screen X is 640 - 550 = 90.
            viewBoard.X = (ScreenManager.GraphicsDevice.Viewport.Width / 2) - (viewBoard.Width / 2);
            viewBoard.Y = 0;

            splash = Content.Load<Texture2D>("background");
            gui = Content.Load<Texture2D>("textures/gui720sp");
            pause = Content.Load<Texture2D>("paused720");

            numbers[1] = Content.Load<Texture2D>("numbers/one");
            numbers[2] = Content.Load<Texture2D>("numbers/two");
            numbers[3] = Content.Load<Texture2D>("numbers/three");
            numbers[4] = Content.Load<Texture2D>("numbers/four");
            numbers[5] = Content.Load<Texture2D>("numbers/five");
            numbers[6] = Content.Load<Texture2D>("numbers/six");
            numbers[7] = Content.Load<Texture2D>("numbers/seven");
            numbers[8] = Content.Load<Texture2D>("numbers/eight");
            numbers[9] = Content.Load<Texture2D>("numbers/nine");
            numbers[0] = Content.Load<Texture2D>("numbers/zero");

            bgm = Content.Load<Song>("Sounds/runic3dtheme");

            txSelectPlayer = Content.Load<Texture2D>("paused720");
            txMultiGrid = Content.Load<Texture2D>("P2Bit");
            txMultiJoin = Content.Load<Texture2D>("player2");

            trialMode = Content.Load<Texture2D>("menu/trial");

            txMultiType = Content.Load<Texture2D>("MultiplierGUI");
            txMultiX = Content.Load<Texture2D>("XGUI");

            // Picks the mode banner drawn at the top left of the HUD.
            switch (GameData.gameType)
            {
                case GameType.THOR: txGameType = Content.Load<Texture2D>("textures/ThorGUI"); break;
                case GameType.ODIN: txGameType = Content.Load<Texture2D>("textures/OdinGUI"); break;
                case GameType.FREYJA: txGameType = Content.Load<Texture2D>("textures/FreyjaGUI"); break;
                case GameType.LOKI: txGameType = Content.Load<Texture2D>("textures/LokiGUI"); break;
                case GameType.VALHALLA: txGameType = Content.Load<Texture2D>("textures/ValhallaGUI"); break;
                case GameType.TIMED: txGameType = Content.Load<Texture2D>("textures/TimedGUI"); break;
            }

            LevelComplete = Content.Load<Texture2D>("textures/levelComplete");
            LevelTimeUp = Content.Load<Texture2D>("textures/timeup");

            // Set up here so the tick and level sounds played from the update methods have their
            // sounds ready.
            Sound.Initialize();

            gameState = GameState.PLAYING;
            timeLeft = board.GetTime;
            // Run once so the camera has valid view and projection matrices even when it is fixed
            // or in two player play and is never updated again.
            camera.Update();

            AvatarControl = new AnimControl();

            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Read before the state update and again after it, so a press is seen as new in
            // exactly one frame.
            newstate = GamePad.GetState(GameData.PlayerOne);
            // While the system guide is open the game state is frozen, but the avatar below keeps
            // animating.
            if (!Guide.IsVisible)
            {
                switch (gameState)
                {
                    case GameState.PAUSED: UpdatePaused(); break;
                    case GameState.PLAYING: UpdatePlaying(gameTime); break;
                    case GameState.CHANGING: UpdateChanging(); break;
                    case GameState.RESETING: UpdateReseting(); break;
                }
            }
            oldstate = GamePad.GetState(GameData.PlayerOne);
            AvatarControl.Update(gameTime);
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        #region UpdateMethods

        private void UpdatePaused()
        {
            // Start toggles pause only on the frame it goes down, so holding it does not flip the
            // state every frame.
            if ((newstate.IsButtonDown(Buttons.Start) && !oldstate.IsButtonDown(Buttons.Start)))
            {
                gameState = GameState.PLAYING;
            }

            // Back is checked as held rather than newly pressed; it drops this screen and returns
            // to the main menu.
            if (GamePad.GetState(GameData.PlayerOne).IsButtonDown(Buttons.Back))
            {
                ScreenManager.RemoveScreen(this);
                ScreenManager.AddScreen(new MainMenu("Main Menu"), GameData.PlayerOne);
            }
        }

        private void UpdatePlaying(GameTime gameTime)
        {
            if ((newstate.IsButtonDown(Buttons.Start) && !oldstate.IsButtonDown(Buttons.Start)))
            {
                gameState = GameState.PAUSED;
            }

            // Whenever more than 1000 ms have gathered, one second comes off the clock and the
            // timer restarts from zero, dropping any excess.
            timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (timer > interval)
            {
                timeLeft--;
                Sound.Update();
                // In the last ten seconds a tick plays every second, and at exactly five the
                // avatar switches to crying.
                if (timeLeft <= 10)
                {
                    if (timeLeft == 5)
                        AvatarControl.ChangeAnim(AvatarAnims.CRY);
                    Sound.Play("tick");
                }
                timer = 0;
            }

            // Takes 2 off per update, so from 254 the splash is gone after 127 updates; it stops
            // once below zero.
            if (splashAlpha >= 0) splashAlpha -= 2;

            board.Update();
            // The board reports points won this update, which are added to the session total.
            score += board.GetScore;
            // Clapping is shown only when points come with more than five seconds left, so it does
            // not replace the crying animation near the end; clearing gods upgrades it to a
            // celebration.
            if (board.GetScore > 0 && timeLeft > 5)
            {
                AvatarControl.ChangeAnim(AvatarAnims.CLAP);
                if (board.godsdestroyed)
                {
                    AvatarControl.ChangeAnim(AvatarAnims.CELEBRATE);
                }
            }

            // A fixed camera setting or two player play keeps the view still.
            if (!StaticGameSave.fixedCamera && !GameData.isTwoPlayer)
                camera.Update();

            if (timeLeft <= 0)
            {
                Sound.Play("TimeUp");
                gameState = GameState.RESETING;
            }

            // Timed and versus games have no level to finish and end only when time runs out;
            // because this check follows the time check, clearing the last god in the same update
            // that time runs out gives CHANGING.
            if (board.GetGod <= 0 && GameData.gameType != GameType.TIMED && GameData.gameType != GameType.VERSUS)
            {
                Sound.Play("levelComplete");
                gameState = GameState.CHANGING;

                RuneCell[,] cell = board.GetBoard;
                int width = cell.GetUpperBound(0);
                int height = cell.GetUpperBound(1);
                // Marks every cell destroyed so the whole board plays out its destruction while
                // UpdateChanging fades the splash in.
                for (int x = cell.GetLowerBound(0); x <= width; x++)
                {
                    for (int y = cell.GetLowerBound(1); y <= height; y++)
                    {
                        RuneCell rb = cell[x, y];
                        rb.IsDestroyed = true;
                    }
                }
            }
        }

        private void UpdateChanging()
        {
            // Until the splash is fully opaque, each cell is still updated so its destruction
            // animation keeps running under the fade.
            if (splashAlpha < 254)
            {
                splashAlpha += 2;
                RuneCell[,] cell = board.GetBoard;
                int width = cell.GetUpperBound(0);
                int height = cell.GetUpperBound(1);
                for (int x = cell.GetLowerBound(0); x <= width; x++)
                {
                    for (int y = cell.GetLowerBound(1); y <= height; y++)
                    {
                        RuneCell rb = cell[x, y];
                        rb.Update();
                    }
                }
            }
            else
            {
                // Saves the session score as the mode's score and moves its level counter on by
                // one before writing the save.
                switch (GameData.gameType)
                {
                    case GameType.ODIN: StaticGameSave.odinScore = score; StaticGameSave.odinLev += 1; break;
                    case GameType.THOR: StaticGameSave.thorScore = score; StaticGameSave.thorLev += 1; break;
                    case GameType.FREYJA: StaticGameSave.freyjaScore = score; StaticGameSave.freyjaLev += 1; break;
                    case GameType.LOKI: StaticGameSave.lokiScore = score; StaticGameSave.lokiLev += 1; break;
                    case GameType.VALHALLA: StaticGameSave.valhallaScore = score; StaticGameSave.valhallaLev += 1; break;
                }

                StaticGameSave.DoSaveGame();
                board.NextLevel();
                // NoLevels is tested after NextLevel, so past the final level the player goes to
                // the score screen instead of playing on.
                if (!board.NoLevels)
                {
                    Sound.Play("levelfin");
                    timeLeft = board.GetTime;
                    gameState = GameState.PLAYING;
                }
                else
                {
                    ScreenManager.RemoveScreen(this);
                    ScreenManager.AddScreen(new ScoreMenu("Scores"), GameData.PlayerOne);
                }
            }
        }

        private void UpdateReseting()
        {
            // Fades the splash in with the time up banner over it before anything is reset.
            if (splashAlpha < 254)
                splashAlpha += 2;
            else
            {
                // Timed and versus runs keep their score as timedScore and hand over to the score
                // screen.
                if (GameData.gameType == GameType.TIMED || GameData.gameType == GameType.VERSUS)
                {
                    StaticGameSave.timedScore = score;
                    ScreenManager.RemoveScreen(this);
                    ScreenManager.AddScreen(new ScoreMenu("Scores"), GameData.PlayerOne);
                }
                board.RestartLevel();
                timeLeft = board.GetTime;
                // In level modes the score goes back to the saved value, so points won in the
                // failed attempt are dropped.
                if (GameData.gameType != GameType.TIMED) LoadScores();
                gameState = GameState.PLAYING;
            }
        }
        #endregion

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
        }

        public override void UnloadContent()
        {
            Content.Unload();
            base.UnloadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sprite = ScreenManager.SpriteBatch;

            ScreenManager.GraphicsDevice.Viewport = viewBoard;

            // SpriteBatch changes these device states, so depth testing and opaque blending are
            // set again each frame before the models are drawn.
            ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;

            RuneCell[,] cell = board.GetBoard;
            int width = cell.GetUpperBound(0);
            int height = cell.GetUpperBound(1);
            // Each cell draws its block, then its rune, its destruction effect and its extra
            // animation, the last three only when they have a model.
            for (int x = cell.GetLowerBound(0); x <= width; x++)
            {
                for (int y = cell.GetLowerBound(1); y <= height; y++)
                {
                    RuneCell rb = cell[x, y];
                    DrawGameObject(rb.GetBlock);
                    if (rb.GetRune.model != null)
                    {
                        DrawGameObject(rb.GetRune);
                    }
                    if (rb.GetAnimDestroy.model != null)
                    {
                        DrawGameObject(rb.GetAnimDestroy);
                    }
                    if (rb.AnimModel.model != null)
                    {
                        DrawGameObject(rb.AnimModel);
                    }
                }
            }
            DrawGameObject(board.GetLauncher.GetBlock);
            DrawGameObject(board.GetLauncher.GetRune);

            if (GameData.isTwoPlayer && GameData.PlayerTwoSelected)
            {
                DrawGameObject(board.GetLauncherTwo.GetRune);
                DrawGameObject(board.GetLauncherTwo.GetBlock);
            }

            // The avatar and HUD use the whole screen, not the board viewport.
            ScreenManager.GraphicsDevice.Viewport = viewFull;

            AvatarControl.Draw();

            sprite.Begin();
            sprite.Draw(gui, new Rectangle(0, 0, gui.Width, gui.Height),
                new Color(255, 255, 255, 255));
            // The three upcoming runes for player one; player two's row sits 113 pixels lower.
            RuneIcon[] iconRunes = board.GetNextRunes();
            sprite.Draw(iconRunes[0].GetTexture(), new Vector2(880, 444), Color.White);
            sprite.Draw(iconRunes[1].GetTexture(), new Vector2(981, 444), Color.White);
            sprite.Draw(iconRunes[2].GetTexture(), new Vector2(1066, 444), Color.White);

            if (GameData.isTwoPlayer && GameData.PlayerTwoSelected)
            {
                RuneIcon[] nextRunes2 = board.GetNextRunesTwo();
                sprite.Draw(nextRunes2[0].GetTexture(), new Vector2(880, 557), Color.White);
                sprite.Draw(nextRunes2[1].GetTexture(), new Vector2(981, 557), Color.White);
                sprite.Draw(nextRunes2[2].GetTexture(), new Vector2(1066, 557), Color.White);

                sprite.Draw(txMultiGrid, new Vector2(862, 540), Color.White);
            }

            if (timeLeft < 0)
                timeLeft = 0;
            // Splits the clock into decimal digits, of which the hundreds, tens and units are
            // drawn; for 125 seconds time1 = 1, time0 = 12 - 10 = 2 and timelast = 125 - 20 - 100
            // = 5.
            int time3 = timeLeft / 10000;
            int time2 = (timeLeft / 1000) - (time3 * 10);
            int time1 = (timeLeft / 100) - (time2 * 10) - (time3 * 100);
            int time0 = (timeLeft / 10) - (time1 * 10) - (time2 * 100) - (time3 * 1000);
            int timelast = (timeLeft / 1) - (time0 * 10) - (time1 * 100) - (time2 * 1000) - ((time3 / 10000));

            sprite.Draw(numbers[time1], new Rectangle(1040, 300, 20, 30), Color.White);
            sprite.Draw(numbers[time0], new Rectangle(1060, 300, 20, 30), Color.White);
            sprite.Draw(numbers[timelast], new Rectangle(1080, 300, 20, 30), Color.White);

            // Only four digits fit, so the running score goes back to zero once past 9999.
            if (score > 9999)
                score = 0;
            // For score 1234: life3 = 1, life2 = 12 - 10 = 2, life1 = 123 - 20 - 100 = 3, life0 =
            // 1234 - 30 - 200 - 1000 = 4.
            int life3 = score / 1000;
            int life2 = (score / 100) - (life3 * 10);
            int life1 = (score / 10) - (life2 * 10) - (life3 * 100);
            int life0 = (score) - (life1 * 10) - (life2 * 100) - (life3 * 1000);

            sprite.Draw(numbers[life3], new Rectangle(1020, 160, 20, 30), Color.White);
            sprite.Draw(numbers[life2], new Rectangle(1040, 160, 20, 30), Color.White);
            sprite.Draw(numbers[life1], new Rectangle(1060, 160, 20, 30), Color.White);
            sprite.Draw(numbers[life0], new Rectangle(1080, 160, 20, 30), Color.White);

            sprite.Draw(txGameType, new Vector2(100, 55), Color.White);

            // The multiplier fades in while the board reports one above zero and fades out
            // otherwise, 10 steps per frame.
            if (board.GetMultiplier() > 0 && multiAlpha < 250) multiAlpha += 10;
            if (board.GetMultiplier() <= 0 && multiAlpha > 0) multiAlpha -= 10;
            sprite.Draw(txMultiX, new Vector2(700, 72), Color.White * ((byte)multiAlpha / 255f));
            // The digit drawn is one more than the board's multiplier value, so a value of 1 shows
            // 2.
            sprite.Draw(numbers[board.GetMultiplier() + 1], new Rectangle(810, 80, 40, 60), Color.White * ((byte)multiAlpha / 255f));


            // Saved level counters begin at zero, so one is added to show a level number starting
            // from 1; for level 12 the digits are 12 / 10 = 1 and 12 - 10 = 2.
            int level = 0;
            switch (GameData.gameType)
            {
                case GameType.THOR: level = StaticGameSave.thorLev + 1; break;
                case GameType.ODIN: level = StaticGameSave.odinLev + 1; break;
                case GameType.FREYJA: level = StaticGameSave.freyjaLev + 1; break;
                case GameType.LOKI: level = StaticGameSave.lokiLev + 1; break;
                case GameType.VALHALLA: level = StaticGameSave.valhallaLev + 1; break;
            }

            if (GameData.gameType != GameType.TIMED)
            {
                int level10 = level / 10;
                int level1 = level - (level10 * 10);
                sprite.Draw(numbers[level10], new Rectangle(190, 160, 20, 30), Color.White);
                sprite.Draw(numbers[level1], new Rectangle(210, 160, 20, 30), Color.White);
            }

            if (Guide.IsTrialMode)
            {
                sprite.Draw(trialMode, new Vector2(100, 550), Color.White);
            }

            // Until a second player joins, each frame asks GameData to look for one and shows the
            // join prompt.
            if (!GameData.PlayerTwoSelected && GameData.isTwoPlayer)
            {
                GameData.GetPlayerTwo();
                sprite.Draw(txMultiJoin, Vector2.Zero, Color.White);
            }

            // Overlays come last so the splash, pause screen and level banners lie over the rest
            // of the HUD.
            if (splashAlpha > 0)
                sprite.Draw(splash, new Rectangle(0, 0, splash.Width, splash.Height),
                    Color.White * ((byte)splashAlpha / 255f));

            if (gameState == GameState.PAUSED)
                sprite.Draw(pause, Vector2.Zero, Color.White);
            if (gameState == GameState.CHANGING)
                sprite.Draw(LevelComplete, new Vector2(0, 300), Color.White);
            if (gameState == GameState.RESETING)
                sprite.Draw(LevelTimeUp, new Vector2(0, 300), Color.White);

            sprite.End();

            base.Draw(gameTime);
        }

        private void DrawGameObject(RuneModel gameObject)
        {

            if (gameObject.model != null)
            {

                // Absolute bone transforms place each mesh relative to the model root before the
                // object's own transform is applied.
                Matrix[] transforms = new Matrix[gameObject.model.Bones.Count];
                gameObject.model.CopyAbsoluteBoneTransformsTo(transforms);
                Matrix rotation = Matrix.CreateFromQuaternion(gameObject.rotation);
                Matrix translation = Matrix.CreateTranslation(gameObject.position);

                foreach (ModelMesh mesh in gameObject.model.Meshes)
                {
                    // The loop casts each effect to BasicEffect, so a mesh with any other effect
                    // type throws here.
                    foreach (BasicEffect effect in mesh.Effects)
                    {

                        effect.EnableDefaultLighting();
                        effect.DirectionalLight0.DiffuseColor = new Vector3(1, 1, 1);
                        // A white key light pointing mostly downward and slightly toward negative
                        // X and Z, with red highlights.
                        effect.DirectionalLight0.Direction = new Vector3(-0.25f, -1, -0.25f);
                        effect.DirectionalLight0.SpecularColor = new Vector3(1, 0, 0);


                        effect.PreferPerPixelLighting = true;

                        effect.Projection = camera.Projection;
                        effect.View = camera.View;
                        // With XNA's row vectors this scales first, then rotates, then moves the
                        // mesh to the object's position.
                        effect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(gameObject.scale)
                            * rotation * translation;
                    }
                    mesh.Draw();
                }
            }
        }

        /// <summary>
        /// Score modes resume from their saved totals; timed and versus games have no case here and
        /// keep the score as it is.
        /// </summary>
        public void LoadScores()
        {
            switch (GameData.gameType)
            {
                case GameType.ODIN: score = StaticGameSave.odinScore; break;
                case GameType.THOR: score = StaticGameSave.thorScore; break;
                case GameType.FREYJA: score = StaticGameSave.freyjaScore; break;
                case GameType.LOKI: score = StaticGameSave.lokiScore; break;
                case GameType.VALHALLA: score = StaticGameSave.valhallaScore; break;
            }
        }
    }
}
