/*
 * Ends a game by recording and showing its score. LoadContent loads the background and ten digit
 * textures, then calls SaveScores once. SaveScores takes the running score of the mode in
 * GameData.gameType into the field score, raises that mode's high score if it was beaten, resets
 * its progress and writes the save. Draw splits score into four digits each frame, and a select or
 * cancel press returns to a new main menu.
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
    class ScoreMenu:Menu
    {
        ContentManager content;
        /// <summary>
        /// Slot n holds the image for digit n, so a digit value can index it directly.
        /// </summary>
        private Texture2D[] numbers;
        private int score = 0;
        private PlayerIndex playerIndex;

        public ScoreMenu(string name)
            : base(name)
        {

        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            numbers = new Texture2D[10];
            Background = content.Load<Texture2D>("finalScore720");
            numbers[1] = content.Load<Texture2D>("numbers/one");
            numbers[2] = content.Load<Texture2D>("numbers/two");
            numbers[3] = content.Load<Texture2D>("numbers/three");
            numbers[4] = content.Load<Texture2D>("numbers/four");
            numbers[5] = content.Load<Texture2D>("numbers/five");
            numbers[6] = content.Load<Texture2D>("numbers/six");
            numbers[7] = content.Load<Texture2D>("numbers/seven");
            numbers[8] = content.Load<Texture2D>("numbers/eight");
            numbers[9] = content.Load<Texture2D>("numbers/nine");
            numbers[0] = content.Load<Texture2D>("numbers/zero");
            // The save runs during loading, so the score is recorded once per load, before any
            // frame is drawn.
            SaveScores();
        }

        public override void UnloadContent()
        {
            content.Unload();
            base.UnloadContent();
        }

        public override void HandleInput(InputState input)
        {
            // Select and cancel both lead to the same main menu, controlled by GameData.PlayerOne
            // whoever pressed.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                ScreenManager.RemoveScreen(this);
                ScreenManager.AddScreen(new MainMenu("Main"),GameData.PlayerOne);
            }
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                ScreenManager.RemoveScreen(this);
                ScreenManager.AddScreen(new MainMenu("Main"), GameData.PlayerOne);
            }
            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            SpriteBatch sp = ScreenManager.SpriteBatch;
            sp.Begin();
            // A score above 9999 would need a fifth digit, so it shows as 0000, which keeps every
            // index below in 0 to 9.
            if (score > 9999)
                score = 0;
            int tho, hun, ten, unit;
            // Each digit strips off the higher ones: for 4721, tho is 4, hun is 47 - 40 = 7, ten
            // is 472 - 70 - 400 = 2 and unit is 4721 - 20 - 700 - 4000 = 1.
            tho = score / 1000;
            hun = score / 100 - tho * 10;
            ten = score / 10 - hun * 10 - tho * 100;
            unit = score - ten * 10 - hun * 100 - tho * 1000;
            // Digits sit side by side in 40 by 60 cells starting at x 570, with thousands
            // leftmost.
            sp.Draw(numbers[tho], new Rectangle(570, 345, 40, 60), Color.White);
            sp.Draw(numbers[hun], new Rectangle(610, 345, 40, 60), Color.White);
            sp.Draw(numbers[ten], new Rectangle(650, 345, 40, 60), Color.White);
            sp.Draw(numbers[unit], new Rectangle(690, 345, 40, 60), Color.White);
            sp.End();
        }

        public void SaveScores()
        {
            // The five quest modes follow the same steps. TIMED keeps only a score and a high
            // score, with no level reset or finished flag, and an unmatched mode leaves score at 0
            // but still saves.
            switch (GameData.gameType)
            {
                case GameType.ODIN:
                    score = StaticGameSave.odinScore;
                    // The test is strictly greater, so tying the high score leaves it as it was.
                    if (score > StaticGameSave.odinHigh)
                        StaticGameSave.odinHigh = score;
                    // Level and running score go back to 0 so the next run of this mode starts
                    // fresh, and the finished flag is set.
                    StaticGameSave.odinLev = 0;
                    StaticGameSave.odinScore = 0;
                    StaticGameSave.odinFinished = true;
                    break;
                case GameType.THOR:
                    score = StaticGameSave.thorScore;
                    if (score > StaticGameSave.thorHigh)
                        StaticGameSave.thorHigh = score;
                    StaticGameSave.thorLev = 0;
                    StaticGameSave.thorScore = 0;
                    StaticGameSave.thorFinished = true;
                    break;
                case GameType.FREYJA:
                    score = StaticGameSave.freyjaScore;
                    if (score > StaticGameSave.freyjaHigh)
                        StaticGameSave.freyjaHigh = score;
                    StaticGameSave.freyjaLev = 0;
                    StaticGameSave.freyjaScore = 0;
                    StaticGameSave.freyjaFinished = true;
                    break;
                case GameType.LOKI:
                    score = StaticGameSave.lokiScore;
                    if (score > StaticGameSave.lokiHigh)
                        StaticGameSave.lokiHigh = score;
                    StaticGameSave.lokiLev = 0;
                    StaticGameSave.lokiScore = 0;
                    StaticGameSave.lokiFinished = true;
                    break;
                case GameType.VALHALLA:
                    score = StaticGameSave.valhallaScore;
                    if (score > StaticGameSave.valhallaHigh)
                        StaticGameSave.valhallaHigh = score;
                    StaticGameSave.valhallaLev = 0;
                    StaticGameSave.valhallaScore = 0;
                    StaticGameSave.valhallaFinished = true;
                    break;
                case GameType.TIMED:
                    score = StaticGameSave.timedScore;
                    if (score > StaticGameSave.timedHigh)
                        StaticGameSave.timedHigh = score;
                    StaticGameSave.timedScore = 0;
                    break;
                default:
                    break;
            }
            StaticGameSave.DoSaveGame();
        }
    }
}
