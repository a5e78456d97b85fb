namespace MelleVex.Data
{
    /// <summary>
    /// Represents an interface for creating a physics object.
    /// </summary>
    public interface IPhysicsElement : IVisibleElement
    {
        /// <summary>
        /// Physics-backed visible element exposing a render mode and a call that synchronises its
        /// physics data.
        /// </summary>
        bool IsSynchronising { get; }

        RenderMode RenderMode { get; set; }

        void SynchronisePhysicsData();
    }
}
