/*
 * Drives the signed-in player's avatar through a small set of preset animations. The constructor
 * builds the renderer, the preset list and a blended player that starts on the standing pose.
 * ChangeAnim starts a preset and arms a countdown. Update ticks that countdown once per interval,
 * returns to standing when it runs out, and advances the animation every frame. Draw renders the
 * current pose using a fixed world transform and the camera's view and projection. If anything in
 * construction throws, every public method does nothing.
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
    class AnimControl
    {
        #region private 
        private AvatarAnimation[] _animList;
        private AvatarBlendedAnimation _animation;
        private AvatarRenderer _renderer;
        private AvatarCam _avCam;
        /// <summary>
        /// Set only when the constructor finishes; every public method checks it, so a failed
        /// avatar load turns them into no-ops.
        /// </summary>
        private bool _loadSuccess;
        
        //Alarm is tick if we are resetting it after animation count has reach 0
        private bool _alarm;
        /// <summary>
        /// Number of whole intervals a triggered animation keeps playing before it reverts to
        /// standing.
        /// </summary>
        private int _countdown;
        /// <summary>
        /// Milliseconds per countdown step; at 1000, the CRY count of 7 holds for about 7 seconds.
        /// </summary>
        private float _interval;
        private float _timer;
        #endregion

        #region Constructor
        public AnimControl()
        {
            try
            {
                _renderer = new AvatarRenderer(Gamer.SignedInGamers[GameData.PlayerOne].Avatar);

                //Place Avatar Default Animations Here
                _animList = new AvatarAnimation[4];
                _animList[0] = new AvatarAnimation(AvatarAnimationPreset.Stand0);
                _animList[1] = new AvatarAnimation(AvatarAnimationPreset.Celebrate);
                _animList[2] = new AvatarAnimation(AvatarAnimationPreset.Clap);
                _animList[3] = new AvatarAnimation(AvatarAnimationPreset.MaleCry);

                // Starts on the standing preset, which is also the pose Update falls back to.
                _animation = new AvatarBlendedAnimation(_animList[0]);

                _loadSuccess = true;
                _alarm = false;
                _interval = 1000.0f;
                _timer = 0.0f;
                _avCam = new AvatarCam();
            }
            catch
            {
                _loadSuccess = false;
            }
        }
        #endregion

        #region Public Functions
        public void ChangeAnim(AvatarAnims animchange)
        {
            if (_loadSuccess)
            {
                switch (animchange)
                {
                    case AvatarAnims.CELEBRATE:
                        _animation.Play(_animList[1]);
                        _countdown = 3;
                        break;
                    case AvatarAnims.CLAP:
                        _animation.Play(_animList[2]);
                        _countdown = 3;
                        break;
                    case AvatarAnims.CRY:
                        _animation.Play(_animList[3]);
                        _countdown = 7;
                        break;
                    // GENERIC leaves _countdown as it was, yet the alarm is still armed below. If
                    // the count is already 0, the first elapsed interval takes it to -1 and
                    // replays standing.
                    case AvatarAnims.GENERIC:
                        _animation.Play(_animList[0]);
                        break;
                }
                _alarm = true;
            }
        }

        public void Update(GameTime gameTime)
        {
            if (_loadSuccess)
            {
                if (_alarm)
                {
                    _timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    // The timer resets to zero instead of subtracting the interval, so the time
                    // past the threshold is dropped at each step.
                    if (_timer > _interval)
                    {
                        _countdown--;
                        _timer = 0.0f;

                        if (_countdown <= 0)
                        {
                            _animation.Play(_animList[0]);
                            _alarm = false;
                        }
                    }
                }
                // Runs every frame whether or not the alarm is armed, so the animation keeps
                // advancing between changes.
                _animation.Update(gameTime.ElapsedGameTime, true);
            }
        }

        public void Draw()
        {
            if (_loadSuccess)
            {
                var boneTransforms = _animation.BoneTransforms;
                var exp = _animation.Expression;

                // Rotates 45 degrees about Y, then scales by 8; rebuilt on every draw.
                _renderer.World = Matrix.CreateRotationY(MathHelper.ToRadians(45))
                                * Matrix.CreateScale(8.0f);
                _renderer.Projection = _avCam.Projection;
                _renderer.View = _avCam.View;

                _renderer.Draw(boneTransforms, exp);
            }
        }

        #endregion
    }
}
