namespace MelleVex.Data
{
    /// <summary>
    /// The events a Trigger can fire on.
    /// </summary>
    public enum EventType
    {
        PhysicsDetection,
        NetworkConnectionRejected
    }
}
