namespace MelleVex.FrameworkBase.ComponentModel
{
    /// <summary>
    /// Event handler carrying one typed value (raised with EventExtensions.Raise).
    /// </summary>
    public delegate void Event<T>(object sender, TypedEventArgs<T> e);

    /// <summary>
    /// Event handler carrying two typed values.
    /// </summary>
    public delegate void Event<T1, T2>(object sender, TypedEventArgs<T1, T2> e);
}
