using System;
using Microsoft.Xna.Framework;

namespace Runic3D
{
    /// <summary>
    /// A layer of the game (menu, background, the game itself) run by the ScreenManager. It
    /// holds its transition state and the player whose pad controls it.
    /// </summary>
    abstract class GameScreen
    {
        #region fields

        TimeSpan _transitionOnTime = TimeSpan.Zero;
        TimeSpan _transitionOffTime = TimeSpan.Zero;
        /// <summary>
        /// 1 is fully off screen, 0 fully on.
        /// </summary>
        float _transitionPosition = 1;
        ScreenState _screenState = ScreenState.TransitionOn;
        bool _isExiting;
        PlayerIndex? _controllingPlayer;
        ScreenManager _screenManager;

        #endregion

        #region properties

        public TimeSpan TransitionOnTime
        {
            get { return _transitionOnTime; }
            protected set { _transitionOnTime = value; }
        }

        public TimeSpan TransitionOffTime
        {
            get { return _transitionOffTime; }
            protected set { _transitionOffTime = value; }
        }

        /// <summary>
        /// 255 when fully on, falling to 0 as the screen transitions off.
        /// </summary>
        public byte TransitionAlpha
        {
            get { return (byte)(255 - _transitionPosition * 255); }
        }

        public ScreenState ScreenState
        {
            get { return _screenState; }
            protected set { _screenState = value; }
        }

        /// <summary>
        /// The pad that controls this screen, or null to accept input from any pad.
        /// </summary>
        public PlayerIndex? ControllingPlayer
        {
            get { return _controllingPlayer; }
            internal set { _controllingPlayer = value; }
        }

        public ScreenManager ScreenManager
        {
            get { return _screenManager; }
            internal set { _screenManager = value; }
        }

        #endregion

        #region initialization

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Runs the transition: on while uncovered, off while covered or exiting. An exiting
        /// screen removes itself once it is fully off.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                      bool coveredByOtherScreen)
        {
            if (_isExiting)
            {
                _screenState = ScreenState.TransitionOff;
                if (!UpdateTransition(gameTime, _transitionOffTime, 1))
                {
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                if (UpdateTransition(gameTime, _transitionOffTime, 1))
                    _screenState = ScreenState.TransitionOff;
                else
                    _screenState = ScreenState.Hidden;
            }
            else
            {
                if (UpdateTransition(gameTime, _transitionOnTime, -1))
                    _screenState = ScreenState.TransitionOn;
                else
                    _screenState = ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves the transition position; returns false once it has reached its end.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta;
            if (time == TimeSpan.Zero)
                delta = 1;
            else
                delta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            _transitionPosition += delta * direction;

            if ((direction < 0 && _transitionPosition <= 0) || (direction > 0 && _transitionPosition >= 1))
            {
                _transitionPosition = MathHelper.Clamp(_transitionPosition, 0, 1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only called for the top screen that has the focus.
        /// </summary>
        public virtual void HandleInput(InputState input) { }

        public virtual void Draw(GameTime gameTime) { }

        #endregion

        /// <summary>
        /// Transitions the screen off, then removes it; at once when it has no off time.
        /// </summary>
        public void ExitScreen()
        {
            if (_transitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
            else
                _isExiting = true;
        }
    }
}
