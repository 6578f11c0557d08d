// Stand-in for the console's avatar system. The console's avatar renderer is not rebuilt: the
// renderer here draws nothing. The clips are small procedural animations, so the game's own
// animation control (which clip plays, blending, timing) runs for real.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarAnimationPreset { Stand0, Celebrate, Clap, MaleCry }

    public struct AvatarExpression
    {
    }

    /// <summary>A profile's avatar; the stand-in profiles all have a plain one.</summary>
    public class AvatarDescription
    {
    }

    /// <summary>
    /// A looping clip of 71 bones: each bone swings about X with the clip's own amplitude.
    /// </summary>
    public class AvatarAnimation
    {
        public const int BoneCount = 71;

        readonly float amplitude;
        readonly Matrix[] bones = new Matrix[BoneCount];
        TimeSpan position;

        public AvatarAnimation(AvatarAnimationPreset preset)
        {
            switch (preset)
            {
                case AvatarAnimationPreset.Celebrate: Length = TimeSpan.FromSeconds(2); amplitude = 0.8f; break;
                case AvatarAnimationPreset.Clap: Length = TimeSpan.FromSeconds(1.5); amplitude = 0.5f; break;
                case AvatarAnimationPreset.MaleCry: Length = TimeSpan.FromSeconds(3); amplitude = 0.3f; break;
                default: Length = TimeSpan.FromSeconds(4); amplitude = 0.05f; break;
            }
            Pose();
        }

        public TimeSpan Length { get; private set; }
        public AvatarExpression Expression { get { return new AvatarExpression(); } }

        public TimeSpan CurrentPosition
        {
            get { return position; }
            set { position = value; Pose(); }
        }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return new ReadOnlyCollection<Matrix>(bones); }
        }

        /// <summary>Advances the clip, wrapping when looping and stopping at its end otherwise.</summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan next = position + elapsedAnimationTime;
            if (next >= Length)
                next = loop ? TimeSpan.FromTicks(next.Ticks % Length.Ticks) : Length;
            CurrentPosition = next;
        }

        void Pose()
        {
            double phase = 2 * Math.PI * position.TotalSeconds / Length.TotalSeconds;
            for (int i = 0; i < BoneCount; i++)
                bones[i] = Matrix.CreateRotationX(amplitude * (float)Math.Sin(phase + i * 0.1));
        }
    }

    /// <summary>Takes the avatar's matrices and draws nothing.</summary>
    public class AvatarRenderer
    {
        public AvatarRenderer(AvatarDescription avatarDescription)
        {
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }

        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }
    }
}
