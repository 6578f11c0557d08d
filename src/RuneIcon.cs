/*
 * Tracks one current rune and the texture that shows it. The constructor loads five textures into
 * an array in a fixed colour order. Both ChangeRune overloads pick a texture from that array by
 * position: one from an int 1 to 5, the other from a RuneType. The getters return the current
 * pair. Before the first ChangeRune call the texture is null and the type is the enum's default
 * value.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Runic3D
{
    class RuneIcon
    {
        private Texture2D _runeTexture;
        private RuneType _runeType;
        private Texture2D[] _runeTextureList;

        public RuneIcon(ContentManager content)
        {
            // The array order red, green, blue, purple, black must match the indices used in both
            // ChangeRune switches.
            _runeTextureList = new Texture2D[]
            {
                content.Load<Texture2D>("textures/rednext"),
                content.Load<Texture2D>("textures/greennext"),
                content.Load<Texture2D>("textures/bluenext"),
                content.Load<Texture2D>("textures/purplenext"),
                content.Load<Texture2D>("textures/blacknext")
            };
        }

        public void ChangeRune(int rt)
        {
            // For example, 3 selects index 2, the blue texture, and RuneType.BLUE. Any value
            // outside 1 to 5 leaves both texture and type unchanged.
            switch (rt)
            {
                case 1:
                    _runeTexture = _runeTextureList[0];
                    _runeType = RuneType.RED;
                    break;
                case 2:
                    _runeTexture = _runeTextureList[1];
                    _runeType = RuneType.GREEN;
                    break;
                case 3:
                    _runeTexture = _runeTextureList[2];
                    _runeType = RuneType.BLUE;
                    break;
                case 4:
                    _runeTexture = _runeTextureList[3];
                    _runeType = RuneType.PURPLE;
                    break;
                case 5:
                    _runeTexture = _runeTextureList[4];
                    _runeType = RuneType.BLACK;
                    break;
            }
        }

        public void ChangeRune(RuneType rt)
        {
            // A RuneType outside these five cases leaves the texture as it was.
            switch (rt)
            {
                case RuneType.RED:
                    _runeTexture = _runeTextureList[0];
                    break;
                case RuneType.GREEN:
                    _runeTexture = _runeTextureList[1];
                    break;
                case RuneType.BLUE:
                    _runeTexture = _runeTextureList[2];
                    break;
                case RuneType.PURPLE:
                    _runeTexture = _runeTextureList[3];
                    break;
                case RuneType.BLACK:
                    _runeTexture = _runeTextureList[4];
                    break;
            }

            // The type is stored unconditionally, even when no case matched above.
            _runeType = rt;
        }

        public Texture2D GetTexture()
        {
            return _runeTexture;
        }

        public RuneType GetRuneType()
        {
            return _runeType;
        }
    }
}
