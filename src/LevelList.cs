using Microsoft.Xna.Framework.GamerServices;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Runic3D
{
    class LevelList
    {
        protected Level[] _levels;
        protected int _currentLev;

        public LevelList()
        {
            // Ten fixed slots; unfilled ones stay null.
            _levels = new Level[10];
            _currentLev = 0;
        }

        public void SetLevel(int lev)
        {
            _currentLev = lev;
        }
        public Level GetNextLevel()
        {
            // Advances before reading, so it returns the slot after the current one, which may be
            // null: an unfilled slot, or none past the last.
            _currentLev++;
            return _currentLev < _levels.Length ? _levels[_currentLev] : null;
        }

        public Level RestartLevel()
        {
            return _levels[_currentLev];
        }
        public int GetCurrentLev()
        {
            return _currentLev;
        }
        /// <summary>
        /// Counts filled slots, not the highest filled index.
        /// </summary>
        public int GetNumLevels()
        {
            int num = 0;
            foreach (Level l in _levels)
            {
                if (l != null)
                {
                    num++;
                }
            }
            return num;
        }
    }
}
