/*
 * Holds an animation name, set in the constructor and read-only outside.
 */
namespace MelleVex.Data
{
    public class AnimationData
    {
        public string AnimationName { get; private set; }

        public AnimationData(string animationName)
        {
            AnimationName = animationName;
        }
    }
}
