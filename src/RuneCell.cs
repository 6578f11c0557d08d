/*
 * Represents one board position: a ground block with a rune model above it, plus two extra models
 * for the placing and destroying animations. Other code sets the rune type, the highlight flags,
 * the destroyed flag and the animation fields. Update, called once per frame, turns that state
 * into models: it picks the rune and block models, steps the placing animation, starts and steps
 * the destroy animation, and spins god runes. A placement needs AnimModel, AnimSteps,
 * FutureRuneType and the firing direction set, with the type set to AWAITING. Update then moves
 * the animation model each frame until the future type is placed and GameData.ShouldUpdate is
 * raised.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Runic3D
{
    class RuneCell
    {
        //The ground block
        RuneModel _block;
        //The rune on top
        RuneModel _rune;
        //when destroyed
        bool _destroyed;
        //Whether this position is active for the awaiting block
        bool _active;
        //Whether this position is active for the awaiting block
        bool _activeTwo;
        //An array of the Models foe the blocks and runes
        Model[] _models;
        //The type of rune at this position
        RuneType _runeType;
        //If this is a god rune
        bool _isGod;
        //The anim sequence variables        
        RuneType _futureRuneType;
        RuneModel _animModel;
        /// <summary>
        /// Frames left in the placing animation. PlayAnimPlace decrements this before moving and
        /// stops once it reaches 2 or below, so a value of 10 gives 8 moves.
        /// </summary>
        int _steps;
        /// <summary>
        /// Raised when an AWAITING rune becomes OCCUPIED, and cleared when the placing animation
        /// ends.
        /// </summary>
        bool _playAnim;
        // The destruction variables
        bool _destroyanim;
        /// <summary>
        /// A copy of the rune taken when it is destroyed, animated on its own so the cell's rune
        /// type can be cleared at once.
        /// </summary>
        RuneModel _destroyModel;
        /// <summary>
        /// Unit vector toward this cell's rune, added to the animation model's position on each
        /// placing step.
        /// </summary>
        Vector3 _firingDir;

        public RuneCell(Vector3 position, ContentManager content)
        {
            //Setup the block and rune objects
            _block = new RuneModel();
            _rune = new RuneModel();
            _destroyModel = new RuneModel();
            _animModel = new RuneModel();
            // The rune sits one unit above its block; SetPosition keeps the same offset.
            _block.position = position;
            _rune.position = new Vector3(position.X, position.Y + 1f, position.Z);
            //Load the models
            _models = new Model[11];
            _models[0] = content.Load<Model>("models/r3dstopper");
            _models[1] = content.Load<Model>("models/r3dredrune");
            _models[2] = content.Load<Model>("models/r3dgreenrune");
            _models[3] = content.Load<Model>("models/r3dbluerune");
            _models[4] = content.Load<Model>("models/r3dpurplerune");
            _models[5] = content.Load<Model>("models/r3dblackrune");
            _models[6] = content.Load<Model>("models/r3dGodrune");
            _models[7] = content.Load<Model>("models/r3dblock");
            _models[8] = content.Load<Model>("models/r3dblockred");
            _models[9] = content.Load<Model>("models/r3dblockBlue");
            _models[10] = content.Load<Model>("models/r3dblockPurple");
            
            _block.model = content.Load<Model>("models/r3dblock");
            _block.scale = 0.05f;
            _rune.scale = 0.05f;
            _runeType = RuneType.NONE;
            _active = false;
            _activeTwo = false;
            _destroyed = false;
            _playAnim = false;
        }

        public virtual void Update()
        {
                // We need to put the correct model together with the rune, depending on what rune is at that position
            switch (_runeType)
            {
                    //These case neh models are empty
                case RuneType.NONE:
                    _rune.model = null;
                    break;
                case RuneType.STOPPER:
                    _rune.model = _models[0];
                    break;
                case RuneType.RED:
                    _rune.model = _models[1];
                    break;
                case RuneType.GREEN:
                    _rune.model = _models[2];
                    break;
                case RuneType.BLUE:
                    _rune.model = _models[3];
                    break;
                case RuneType.PURPLE:
                    _rune.model = _models[4];
                    break;
                case RuneType.BLACK:
                    _rune.model = _models[5];
                    break;
                case RuneType.GOD:
                    _rune.model = _models[6];
                    break;
                    //Awaiting is the state in between an animation sequence happening and the rune being placed
                    //Once the animation sequence is finished placemRuneType.OCCUPIED indiciating it's been placed and saoe animation will play
                case RuneType.AWAITING:
                    // OCCUPIED has no case of its own, so during placement the rune keeps its
                    // previous model until PlayAnimPlace writes the future type. Switching away
                    // from AWAITING here makes this branch run once per placement.
                    _runeType = RuneType.OCCUPIED;
                    _playAnim = true;
                    break;
            }
            //Play any animation play cued  up
            if (_playAnim == true)
            {
                PlayAnimPlace();
            }
            //If it has been hit signal to destroy it next update
            if (_destroyed)
            {
                // The destroy copy is taken before the type is cleared. _isGod records whether it
                // was a god rune so PlayAnimDestroy picks the right path. The rune's own model
                // goes to null on the next Update through the NONE case.
                _destroyed = false;
                DestroyAnim();
                if (_runeType == RuneType.GOD)
                {
                    _isGod = true;
                }
                else
                {
                    _isGod = false;
                }
                _runeType = RuneType.NONE;
            }
            
            //Play any Destroy animation
            if (_destroyanim)
            {
                PlayAnimDestroy();
            }
            //If it's highlighted entirely red or grey with white center
            if (_active == false && _activeTwo == false)
            {
                // Both flags off gives the plain block, both on gives index 10, and one flag alone
                // gives index 8 or 9.
                _block.model = _models[7];
            }
            else
            {
                if (_active == true && _activeTwo == true)
                {
                    _block.model = _models[10];
                }
                else
                {
                    if (_active == true)
                    {
                        _block.model = _models[8];
                    }
                    else
                    {
                        _block.model = _models[9];
                    }
                }
            }
            if (_runeType == RuneType.GOD)
            {
                // Turns a god rune 2 degrees per Update, a full turn every 180 updates.
                _rune.rotation *= Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians(2.0f));
            }
        }

        // accessors for the animation sequence
        public int AnimSteps
        {
            get { return _steps; }
            set { _steps = value; }
        }
        // Setters and Getters
        public void SetRuneType(RuneType type)
        {
            _runeType = type;
        }
        public RuneType GetRuneType
        {
            get { return _runeType; }
        }
        public RuneModel GetRune
        {
            get { return _rune; }
        }
        public RuneModel GetBlock
        {
            get { return _block; }
        }
        public RuneModel GetAnimDestroy
        {
            get { return _destroyModel; }
        }
        public RuneModel AnimModel
        {
            get { return _animModel; }
            set
            {
                // Copies model, position and scale into the cell's own animation model rather than
                // keeping the passed object.
                _animModel.model = value.model;
                _animModel.position = value.position;
                _animModel.scale = value.scale;

            }
        }
        public RuneType FutureRuneType
        {
            get { return _futureRuneType; }
            set { _futureRuneType = value; }
        }
        public Vector3 SetPosition
        {
            set
            {
                _block.position = value;
                _rune.position = new Vector3(value.X, value.Y + 1f,value.Z);
            }
        }

        public void CalculateFiringDirection(Vector3 pos)
        {
            _firingDir = new Vector3();
            Vector3 _direction = new Vector3();
            _direction = _rune.position - pos;
            _firingDir = Vector3.Normalize(_direction);
        }
        public bool SetActive
        {
            set { _active = value; }
        }
        public bool SetActiveTwo
        {
            set { _activeTwo = value; }
        }
        public bool IsDestroyed
        {

            get
            {
                return _destroyed;
            }
            set
            {
                _destroyed = value;
            }
        }





        public void DestroyAnim()
        {
            // Rotation is copied too, so a god rune keeps the spin it had when it was hit.
            _destroyModel.model = _rune.model;
            _destroyModel.position = _rune.position;
            _destroyModel.scale = _rune.scale;
            _destroyModel.rotation = _rune.rotation;
            //Cue the animation
            _destroyanim = true;
        }

        private void PlayAnimDestroy()
        {
            if (!_isGod)
            {
                // An ordinary rune rises 0.2 and shrinks 0.001 per update, so from scale 0.05 it
                // ends after about 50 updates. A god rune rises 0.5 and grows 0.001 per update, so
                // going from 0.05 to 5 takes about 4950 updates.
                _destroyModel.position.Y += 0.2f;

                _destroyModel.scale -= 0.001f;
                if (_destroyModel.scale <= 0)
                {
                    _destroyanim = false;
                    // Resetting the rotation clears any spin the rune built up, and the fresh
                    // model drops the finished copy.
                    _rune.rotation = Quaternion.Identity;
                    _destroyModel = new RuneModel();

                }
            }
            else
            {
                _destroyModel.position.Y += 0.5f;

                _destroyModel.scale += 0.001f;
                if (_destroyModel.scale >= 5)
                {
                    _destroyanim = false;
                    _rune.rotation = Quaternion.Identity;
                    _destroyModel = new RuneModel();

                }
            }

        }

        private void PlayAnimPlace()
        {
            _steps--;
            _animModel.position += _firingDir;
            if (_steps <= 2)
            {
                _playAnim = false;
                // The rune takes its future type only when the steps run out, and the animation
                // model is replaced so the next placement starts clean.
                _runeType = _futureRuneType;
                _animModel = new RuneModel();
                GameData.ShouldUpdate = true;
            }
             
        }

    }
}
