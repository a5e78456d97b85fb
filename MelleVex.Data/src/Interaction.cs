namespace MelleVex.Data
{
    public class Interaction : ImmlElement
    {
        /// <summary>
        /// Gets or sets the ID of the input event being reacted to.
        /// </summary>
        public string Element { get; set; }

        public float StaticFriction { get; set; }
        public float DynamicFriction { get; set; }
        public float Elasticity { get; set; }
        public float Softness { get; set; }

        /// <summary>
        /// Default surface values: static friction 0.9 sits above dynamic friction 0.5, with
        /// elasticity 0.4 and softness 0.1.
        /// </summary>
        public Interaction() : base()
        {
            StaticFriction = 0.9f;
            DynamicFriction = 0.5f;
            Elasticity = 0.4f;
            Softness = 0.1f;
        }
    }
}
