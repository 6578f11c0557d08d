/*
 * A LevelList subtype that adds only an empty constructor.
 */
using System.Xml.Serialization;

namespace Runic3D
{
    class RuneMatchLevs : LevelList
    {
        public RuneMatchLevs()
        {
        }
    }
}
