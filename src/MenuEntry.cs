/*
 * Holds one menu entry: a highlight texture, a rectangle at the given position sized to that
 * texture, and an active flag. Menu clears every entry's flag, sets the selected one, and draws
 * only active entries' textures into their rectangles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Runic3D
{
    class MenuEntry
    {
        private Rectangle _sizeAndPos;
        private Texture2D _activeTexture;
        private bool _bIsActive;

        public MenuEntry()
        {
            _bIsActive = false;
            _activeTexture = null;
            // Leaves a zero-size rectangle, which setting ActiveTexture later does not resize.
            _sizeAndPos = new Rectangle(0,0,0,0);
        }
        public MenuEntry(int x, int y, Texture2D tex)
        {
            _bIsActive = false;
            _activeTexture = tex;
            // Taking width and height from the texture draws it at natural size; a null texture
            // throws here.
            _sizeAndPos = new Rectangle(x, y, tex.Width, tex.Height);
        }

        public bool IsActive { get { return _bIsActive; } set { _bIsActive = value; } }
        public Texture2D ActiveTexture
        {
            get { return _activeTexture; }
            set { _activeTexture = value; }
        }
        public Rectangle GetPosition()
        {
            return _sizeAndPos;
        }
    }
}
