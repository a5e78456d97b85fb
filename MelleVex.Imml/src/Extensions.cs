/*
 * Declares an internal class holding no state, whose constructor does nothing.
 */
namespace MelleVex.Imml
{
    class Extensions
    {
        public Extensions()
        {

        }
    }
}
