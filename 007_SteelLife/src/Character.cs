using Microsoft.Xna.Framework;
using SteelEngine.Core;

namespace SteelLife
{
    public class Character : Entity
    {
        /// <summary>
        /// Both constructors create a StateMachine, so States is non-null unless a caller sets it
        /// to null.
        /// </summary>
        protected StateMachine states;
        /// <summary>
        /// Stats are plain ints with no range checks; nothing here clamps them.
        /// </summary>
        protected int heat;
        protected int health;
        protected int life;
        protected int bomb;
        protected int score;
        protected int money;

        /// <summary>
        /// Data manangement
        /// </summary>
        public Gameplay.GameEntity GameEntity { get; set; }

        /// <summary>
        /// Calculs and effects
        /// </summary>
        public Vector2 LevelPosition { get; set; }
        /// <summary>
        /// Calculs and effects
        /// </summary>
        public Vector2 ScreenPosition { get; set; }  

        public StateMachine States
        {
            get { return states; }
            set { states = value; }
        }

        public int Heat
        {
            get { return heat; }
            set { heat = value; }
        }

        public int Health
        {
            get { return health; }
            set { health = value; }
        }

        public int Life
        {
            get { return life; }
            set { life = value; }
        }

        public int Bomb
        {
            get { return bomb; }
            set { bomb = value; }
        }

        public int Score
        {
            get { return score; }
            set { score = value; }
        }

        public int Money
        {
            get { return money; }
            set { money = value; }
        }
        
        
        public Character()
              
        {
            states = new StateMachine();
        }

        /// <summary>
        /// A named character gets a model carrying that name. The parameterless constructor leaves
        /// Model null.
        /// </summary>
        public Character(string name)
            : base(name)
        {
            states = new StateMachine();
        }

        public void Move(Vector2 direction, float power)
        {
        }

        /// <summary>
        /// Change la position de l'entité vers le haut.
        /// </summary>
        public void MoveUp(float power)
        {
            // Each direction helper passes a unit vector, so power alone carries the magnitude.
            Move(Vector2.UnitY, power);
        }

        /// <summary>
        /// Change la position de l'entité vers le bas.
        /// </summary>
        public void MoveDown(float power)
        {
            Move(-Vector2.UnitY, power);
        }

        /// <summary>
        /// Change la position de l'entité vers la gauche.
        /// </summary>
        public void MoveLeft(float power)
        {
            Move(-Vector2.UnitX, power);
        }

        /// <summary>
        /// Change la position de l'entité vers la droite.
        /// </summary>
        public void MoveRight(float power)
        {
            Move(Vector2.UnitX, power);
        }
    }
}
