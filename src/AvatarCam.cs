/*
 * Builds a fixed camera: the constructor computes a perspective projection and a look-at view
 * matrix once, from a hard-coded position, target and aspect ratio. The two properties only return
 * these matrices, and nothing in the class changes them afterwards.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
namespace Runic3D
{
    class AvatarCam
    {
        protected Matrix _view;
        protected Matrix _proj;
        protected Vector3 _position;
        protected Vector3 _lookAt;

        /// <summary>
        /// A 45-degree vertical field of view; geometry nearer than 1 or farther than 3000 units is
        /// clipped.
        /// </summary>
        protected float VIEW_ANGLE = (float)Math.PI / 4f;
        protected float NEARCLIP = 1f;
        protected float FARCLIP = 3000f;

        protected Vector3 _cameraRef = Vector3.Forward;

        public AvatarCam()
        {
            _position = new Vector3(-12, 8, -20);
            _lookAt = new Vector3(-9, 7, 20);

            var viewPort = new Viewport();
            viewPort.Width = 1280;
            viewPort.Height = 720;
            float ratio = 1.7741935f;
            _proj = Matrix.CreatePerspectiveFieldOfView(VIEW_ANGLE, ratio, NEARCLIP, FARCLIP);
            // With Vector3.Up as the up vector, the camera at (-12, 8, -20) looks toward (-9, 7,
            // 20), almost straight along +Z.
            _view = Matrix.CreateLookAt(_position, _lookAt, Vector3.Up);
        }

        public Matrix View
        {
            get { return _view; }
        }

        public Matrix Projection
        {
            get { return _proj; }
        }
    }
}
