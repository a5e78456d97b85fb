/*
 * Object with an Update step and an Enabled switch.
 */
namespace MelleVex.Data
{
    public interface IUpdatable
    {
        bool Enabled { get; set; }
        void Update();
    }
}
