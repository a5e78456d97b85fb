/*
 * A named clip covers the frame range StartFrame to EndFrame and keeps a current Position.
 */
namespace MelleVex.Data
{
    /// <summary>
    /// Animation is a clip of animation.
    /// </summary>
    public class Animation
    {
        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public float Length
        {
            // For example, frames 10 to 40 give 30, and swapped bounds give a negative length.
            get { return EndFrame - StartFrame; }
        }

        public float StartFrame { get; set; }

        public float EndFrame { get; set; }

        public float Position { get; set; }
    }
}
