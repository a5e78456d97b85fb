/*
 * Visible element that carries Physics settings and tells whether its centre is the default.
 */
namespace MelleVex.Data
{
    public interface IPhysicsAppliable : IVisibleElement
    {
        Physics Physics { get; set; }
        bool IsCentreDefault { get; }
    }
}
