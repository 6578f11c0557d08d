/*
 * Draws a full-screen background behind the other screens and, each frame, drives shared state: it
 * starts the save system through StaticGameSave once player one is chosen, and in trial mode runs
 * a purchase prompt. The prompt is a small state machine over three flags. MessageShowing shows
 * the purchase question, buyGame asks for the marketplace and cantBuy shows a sign-in notice. Each
 * Update reads the flags, shows the matching box and sets the next flag from the answer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;



namespace Runic3D
{
    class BackgroundScreen : GameScreen
    {
        #region fields

        /// <summary>
        /// Owned by this screen alone, so unloading it frees only the background texture and leaves
        /// assets loaded through other managers in place.
        /// </summary>
        ContentManager content;
        Texture2D backgroundTexture;
        /// <summary>
        /// While true, the purchase question is requested on every Update until an answer clears
        /// it.
        /// </summary>
        bool MessageShowing = false;
        bool buyGame = false;
        /// <summary>
        /// Set whenever a purchase cannot go ahead; while true, the sign-in notice is requested on
        /// every Update.
        /// </summary>
        bool cantBuy = false;

        #endregion

        #region constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public BackgroundScreen()
        {
            // Draw turns the transition progress from these half-second fades into the
            // background's brightness.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region initialization

        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            // Created on the first load only, so a later LoadContent reuses the same manager.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            backgroundTexture = content.Load<Texture2D>("background");
        }


        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the background screen. Unlike most screens, this should not
        /// transition off even if it has been covered by another screen: it is
        /// supposed to be covered, after all! This overload forces the
        /// coveredByOtherScreen parameter to false in order to stop the base
        /// Update method wanting to transition off.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);
            // The save system starts in two steps across frames: InitDevice is tried only once
            // player one has been selected, and InitLoad only once the device reports it is
            // initialised, so loading never runs first. Both run outside the trial check, in full
            // and trial games alike.
            if ((!StaticGameSave.deviceInitialised) && (GameData.PlayerOneSelected))
            {
                StaticGameSave.InitDevice();
            }
            
            
            if ((!StaticGameSave.gameLoaded) && (StaticGameSave.deviceInitialised))
            {
                StaticGameSave.InitLoad();
                
            }
            
            // Everything below concerns buying the full game and runs only while the game is in
            // trial mode.
            if (Guide.IsTrialMode)
            {
                // Read as a held state rather than a new press, so holding Y sets the flag again
                // on every frame.
                if (GamePad.GetState(GameData.PlayerOne).IsButtonDown(Buttons.Y))
                {
                    MessageShowing = true;
                }
                
                if (cantBuy)
                {
                    // A result of -1 or 0 clears both flags. Any other value, including null,
                    // leaves them set, so the request repeats on the next Update.
                    int? cantBuyMessage = SimpleMessageBox.ShowMessageBox("Sorry",
                            "You need to be signed in with an Xbox live account with no restrictions to purchase this content. If you have a full live account please sign into it and try again",
                            new string[] {"Ok" }, 0, MessageBoxIcon.None);
                    switch (cantBuyMessage)
                    {
                        case -1:
                            cantBuy = false;
                            MessageShowing = false;
                            break;
                        case 0:
                            cantBuy = false;
                            MessageShowing = false;
                            break;
                        default:
                            break;
                    }
                }
                if (MessageShowing)
                {
                    // Index 0 is "Buy" and 1 is "No Thankyou". On -1 or 1 the prompt simply
                    // closes. On 0 it closes and either raises buyGame for a signed-in player one
                    // or switches to the sign-in notice. Any other value keeps the prompt up.
                    int? buyMessage = SimpleMessageBox.ShowMessageBox("Purchase Runic 3D",
                        "Please purchase Runic 3D for only 80MSP. 48 Levels with high scores and unlockable trophies. Do you have what it takes to enter Valhalla?",
                        new string[] { "Buy", "No Thankyou" }, 0, MessageBoxIcon.None);
                    switch (buyMessage)
                    {
                        case -1:
                            MessageShowing = false;
                            break;
                        case 0:
                            MessageShowing = false;
                            if (Gamer.SignedInGamers[GameData.PlayerOne]!=null)
                            {
                                buyGame = true;
                            }
                            else
                            {
                                cantBuy = true;
                            }

                            break;
                        case 1:
                            MessageShowing = false;
                            break;
                        default:
                            break;
                    }
                }
                // The marketplace opens only for a player signed in to Live whose privileges allow
                // purchases. Every other path sets cantBuy. buyGame is cleared when the marketplace
                // opens, or when the player cannot buy, so the notice is not raised again.
                if ((Gamer.SignedInGamers[GameData.PlayerOne]!=null && buyGame))
                {
                    if (Gamer.SignedInGamers[GameData.PlayerOne].IsSignedInToLive &&
                        Gamer.SignedInGamers[GameData.PlayerOne].Privileges.AllowPurchaseContent)
                    {
                        // If the Guide is already on screen, the notice is raised instead and
                        // buyGame stays set, so the marketplace is tried again on a later frame.
                        if (!Guide.IsVisible)
                        {
                            Guide.ShowMarketplace(GameData.PlayerOne);
                            buyGame = false;
                        }
                        else
                        {
                            cantBuy = true;
                        }
                    }
                    else
                    {
                        cantBuy = true;
                        buyGame = false;
                    }
                }
            }
        }


        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            // TransitionAlpha is used as an equal grey for all three channels, which tints the
            // texture toward black: 255 draws it at full brightness, 128 at about half, and 0
            // draws black.
            byte fade = TransitionAlpha;

            // Opaque blending ignores alpha, so the fade comes only from the darkening tint.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);

            spriteBatch.Draw(backgroundTexture, fullscreen,
                             new Color(fade, fade, fade));

            spriteBatch.End();
        }

        #endregion
    }
}
