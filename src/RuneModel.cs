using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Runic3D
{
    /// <summary>
    /// Plain holder for a model and its placement, with no behaviour of its own.
    /// </summary>
    class RuneModel
    {
        //creating our data variables
        public Model model;
        public Vector3 position;
        public Quaternion rotation;
        public float scale;
        //creating our constructor method that intializes the data
        // variables
        public RuneModel()
        {
            //set modeln to null;
            model = null;
            //set positionn to 0,0,0
            position = Vector3.Zero;
            //set rotation to i,j,k=0 and w=1
            rotation = Quaternion.Identity;
            //set scale to 100%
            scale = 1.0f;
        }
    }
}
