/*
 * Returns a value looked up by an arbitrary index object.
 */
namespace MelleVex.Data
{
    public interface IReflectionHelper
    {
        object GetValue(object index);
    }
}
