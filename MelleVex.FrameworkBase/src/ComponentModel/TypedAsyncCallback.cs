namespace MelleVex.FrameworkBase.ComponentModel
{
    /// <summary>
    /// Represents the method that is called when resource loading is finished.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="result"></param>
    public delegate void TypedAsyncCallback<T>(T result);

    /// <summary>
    /// Represents the method that is called when resource loading is finished.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="result1"></param>
    /// <param name="result2"></param>
    public delegate void TypedAsyncCallback<T, U>(T result1, U result2);
}
