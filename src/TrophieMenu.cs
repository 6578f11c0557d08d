#region Using Statements
#if !WINDOWS_PHONE && !XBOX
#endif
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
#endregion
namespace Runic3D
{
    /// <summary>
    /// Trophy room showing earned trophies and high scores.
    /// </summary>
    class TrophieMenu : Menu
    {
        Texture2D lTrophie;
        Texture2D fTrophie;
        Texture2D tTrophie;
        Texture2D oTrophie;
        Texture2D vTrophie;
        Texture2D[] numbers = new Texture2D[10];
        int score;

        ContentManager content;
        PlayerIndex playerIndex;
        SpriteBatch spriteBatch;

        public TrophieMenu(string name)
            : base(name)
        {
        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            Background = content.Load<Texture2D>("TrophieRoom");
            lTrophie = content.Load<Texture2D>("Trophies/LokiT");
            fTrophie = content.Load<Texture2D>("Trophies/freyjaT");
            tTrophie = content.Load<Texture2D>("Trophies/thorT");
            oTrophie = content.Load<Texture2D>("Trophies/odinT");
            vTrophie = content.Load<Texture2D>("Trophies/valhallaT");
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
        }

        public override void UnloadContent()
        {
            content.Unload();
            base.UnloadContent();
        }

        /// <summary>
        /// Returns to the main menu on select or cancel.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                ScreenManager.RemoveScreen(this);
                ScreenManager.AddScreen(new MainMenu("Menu"), GameData.PlayerOne);
            }
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                ScreenManager.RemoveScreen(this);
                ScreenManager.AddScreen(new MainMenu("Menu"), GameData.PlayerOne);
            }
            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            if (StaticGameSave.freyjaFinished) {
                spriteBatch.Draw(fTrophie, new Vector2(982, 156), Color.White);
            }

            if (StaticGameSave.lokiFinished) {
                spriteBatch.Draw(lTrophie, new Vector2(105, 156), Color.White);
            }

            if (StaticGameSave.thorFinished) {
                spriteBatch.Draw(tTrophie, new Vector2(288, 158), Color.White);
            }

            if (StaticGameSave.odinFinished) {
                spriteBatch.Draw(oTrophie, new Vector2(791, 157), Color.White);
            }

            if (StaticGameSave.valhallaFinished) {
            spriteBatch.Draw(vTrophie, new Vector2(543, 160), Color.White);
            }
            score = StaticGameSave.lokiHigh;       
            DrawScore(score, 160, 125);

            score = StaticGameSave.thorHigh;
            DrawScore(score, 360, 125);

            score = StaticGameSave.valhallaHigh;
            DrawScore(score, 595, 125);

            score = StaticGameSave.odinHigh;
            DrawScore(score, 830, 125); 

            score = StaticGameSave.freyjaHigh;
            DrawScore(score, 1030, 125); 

            score = StaticGameSave.timedHigh;
            DrawScore(score, 595, 70);

            spriteBatch.End();
        }
        
        public void DrawScore(int dscore, int x, int y)
        {
            if (dscore > 9999)
            {
                dscore = 0;
            }
            int th;
            int h;
            int ten;
            int u;

            th = dscore / 1000;
            h = (dscore / 100) - (th * 10);
            ten = (dscore / 10) - (h * 10)- (th*100);
            u = dscore - ten*10 - h*100 - th*1000;
                    
            spriteBatch.Draw(numbers[th], new Rectangle(x, y, 20, 30), Color.White);
            spriteBatch.Draw(numbers[h], new Rectangle(x + 20, y, 20, 30), Color.White);
            spriteBatch.Draw(numbers[ten], new Rectangle(x + 40, y, 20, 30), Color.White);
            spriteBatch.Draw(numbers[u], new Rectangle(x+ 60, y, 20, 30), Color.White);
        }
    }
}
