/*
 * Orbits a camera around the world origin in quarter turns. Update reads player one's gamepad
 * triggers and the arrow keys, and starts a turn only when none is running. Each call advances the
 * position by 2 degrees and rebuilds the view matrix; the projection is fixed in the constructor.
 * View holds a zero matrix until Update has run once.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Runic3D
{
    class RuneCamera
    {
        //matrix variables of the camera
        protected Matrix _view;
        protected Matrix _proj;
        protected Vector3 _position;
        protected Vector3 _lookAt;
        protected Vector3 _cameraRef = Vector3.Forward;
        //requirements for camera projection
        protected float VIEW_ANGLE = ((float)Math.PI / 4.0f);
        protected float NEARCLIP = 1f;
        protected float FARCLIP = 3000f;
        //graphicsdevice used with camera
        protected GraphicsDevice _gman;

        /// <summary>
        /// 0 means idle, 1 turns by +2 degrees per update and 2 turns by -2 degrees per update.
        /// </summary>
        private int rotating;
        private int currentrot;

        public RuneCamera(GraphicsDevice gman)
        {
            _gman = gman;
            _position = new Vector3(20, 30, -20);
            _lookAt = new Vector3(0, 0, 0);

            Viewport port = _gman.Viewport;
            float aspectRatio = 1.7741935f;
            _proj = Matrix.CreatePerspectiveFieldOfView(VIEW_ANGLE, aspectRatio, NEARCLIP, FARCLIP);
        }

        //function to update camera
        public void Update()
        {
            GamePadState currentState = GamePad.GetState(GameData.PlayerOne);
            //anounce the keyboard state as a variable
            // named current, using the GetState method
            KeyboardState current = Keyboard.GetState();

            // A turn ends after 45 steps of 2 degrees, 90 degrees in all; this check runs before
            // input is read, so a held trigger starts the next quarter turn at once.
            if (currentrot >= 45)
            {
                rotating = 0; currentrot = 0;
            }

            // Right is tested first, so it wins when both sides are pressed; presses made during a
            // turn are ignored.
            if (currentState.Triggers.Right > 0.8f || current.IsKeyDown(Keys.Right))
            {
                if (rotating == 0)
                {
                    rotating = 1; currentrot = 0;
                }
            }
            else if (currentState.Triggers.Left > 0.8f || current.IsKeyDown(Keys.Left))
            {
                if (rotating == 0)
                {
                    rotating = 2; currentrot = 0;
                }
            }
            if (rotating == 1)
            {
                // Rotating about the world Y axis keeps the start height of 30 and a horizontal
                // radius of about 28.3, so the camera stays on one circle.
                _position = Vector3.Transform(_position, Matrix.CreateRotationY(MathHelper.ToRadians(2)));
                currentrot++;
            }
            if (rotating == 2)
            {
                _position = Vector3.Transform(_position, Matrix.CreateRotationY(MathHelper.ToRadians(-2)));
                currentrot++;
            }
            _view = Matrix.CreateLookAt(_position, _lookAt, new Vector3(0, 1, 0));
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
