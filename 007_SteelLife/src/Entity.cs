using SteelLifeScene;
using SteelLifeScene.Renderable;
using Microsoft.Xna.Framework;
using SteelLife.Event;
using SteelEngine.Core;

namespace SteelLife
{
    public class Entity : EventCapable
    {
        private uint id;
        private float orientation;
        /// <summary>
        /// Model 3D de l'entité
        /// </summary>
        public SLModel Model { get; set; }

        /// <summary>
        /// Identifiant unique de l'entité
        /// </summary>
        public uint ID
        {
            get { return id; }
        }

        /// <summary>
        /// Nom de l'Entity
        /// </summary>
        public string Name
        {
            // Throws while Model is null, as it is after the parameterless constructor, until a
            // Model is assigned.
            get { return Model.Name; }
        }

        /// <summary>
        /// Obtient ou défini l'angle (en radians) pour l'orientation de l'entité.
        /// </summary>
        public float Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }

        /// <summary>
        /// Gets a fresh id but no Model.
        /// </summary>
        public Entity()
        {
            this.id = IDGenerator.GenerateID();
            this.orientation = 0.0f;
        }

        /// <summary>
        /// Créer une nouvelle instance d'Entity
        /// </summary>
        public Entity(string name)
        {
            // The name is stored on the model, so the model must exist before the name is set.
            this.Model = new SLModel();
            this.Model.Name = name;
            this.orientation = 0.0f;
            this.id = IDGenerator.GenerateID();
        }
    }
}
