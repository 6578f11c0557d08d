using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Runic3D
{
    /// <summary>
    /// Plays one avatar clip at a time. A new clip starts from its beginning and is blended in
    /// from the pose the old clip had, so the avatar does not jump between animations.
    /// </summary>
    class AvatarBlendedAnimation
    {
        #region fields

        AvatarAnimation _animation;
        /// <summary>
        /// The pose when the current clip was started, blended out over _blendTime.
        /// </summary>
        Matrix[] _blendFrom;
        Matrix[] _boneTransforms;
        TimeSpan _blendTime = TimeSpan.FromSeconds(0.25);
        TimeSpan _blendElapsed;

        #endregion

        #region constructor

        public AvatarBlendedAnimation(AvatarAnimation animation)
        {
            _animation = animation;
            _boneTransforms = new Matrix[animation.BoneTransforms.Count];
            animation.BoneTransforms.CopyTo(_boneTransforms, 0);
            _blendElapsed = _blendTime;
        }

        #endregion

        #region public

        /// <summary>
        /// The blended bone matrices of the current frame.
        /// </summary>
        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return new ReadOnlyCollection<Matrix>(_boneTransforms); }
        }

        public AvatarExpression Expression
        {
            get { return _animation.Expression; }
        }

        /// <summary>
        /// Starts the clip from its beginning and blends from the current pose into it.
        /// </summary>
        public void Play(AvatarAnimation animation)
        {
            _blendFrom = (Matrix[])_boneTransforms.Clone();
            _animation = animation;
            _animation.CurrentPosition = TimeSpan.Zero;
            _blendElapsed = TimeSpan.Zero;
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            _animation.Update(elapsedAnimationTime, loop);
            IList<Matrix> target = _animation.BoneTransforms;

            if (_blendElapsed < _blendTime)
            {
                _blendElapsed += elapsedAnimationTime;
                float amount = MathHelper.Clamp((float)(_blendElapsed.TotalSeconds / _blendTime.TotalSeconds), 0, 1);
                for (int i = 0; i < _boneTransforms.Length; i++)
                {
                    _boneTransforms[i] = Blend(_blendFrom[i], target[i], amount);
                }
            }
            else
            {
                target.CopyTo(_boneTransforms, 0);
            }
        }

        #endregion

        /// <summary>
        /// Interpolates scale and translation linearly and rotation spherically.
        /// </summary>
        static Matrix Blend(Matrix from, Matrix to, float amount)
        {
            Vector3 fromScale, toScale, fromTranslation, toTranslation;
            Quaternion fromRotation, toRotation;
            from.Decompose(out fromScale, out fromRotation, out fromTranslation);
            to.Decompose(out toScale, out toRotation, out toTranslation);

            return Matrix.CreateScale(Vector3.Lerp(fromScale, toScale, amount)) *
                   Matrix.CreateFromQuaternion(Quaternion.Slerp(fromRotation, toRotation, amount)) *
                   Matrix.CreateTranslation(Vector3.Lerp(fromTranslation, toTranslation, amount));
        }
    }
}
