/*
 * Holds one level's grid and time value. At construction it counts how many grid cells hold the
 * value 7 and exposes that count through the read-only GodRunes.
 */
namespace Runic3D
{
    class Level
    {
        int[,] _levelGrid;
        int _time;
        int _godRunes;
        public Level(int[,] lGrid,int time)
        {
            _levelGrid = new int[11, 11];
            _levelGrid = lGrid;
            _time = time;
            _godRunes = 0;
            // Counted once, so assigning a new Grid later does not change GodRunes.
            foreach (int i in _levelGrid)
            {
                if (i == 7)
                {
                    _godRunes++;
                }
            }
        }

        public int[,] Grid
        {
            get { return _levelGrid; }
            set { _levelGrid = value; }
        }

        public int Time
        {
            get { return _time; }
            set { _time = value; }
        }

        public int GodRunes
        {
            get { return _godRunes; }
        }
    }
}
