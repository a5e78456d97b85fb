namespace MelleVex.Data
{
    /// <summary>
    /// Represents a callback method to request a calculation of progress for download.
    /// </summary>
    /// <param name="progress"></param>
    public delegate void RequestProgressHandler (float progress);

    /// <summary>
    /// Represents the delegate of an operation which occurs for multiple levels of recursion.
    /// </summary>
    /// <param name="recurseData">The recursion data.</param>
    public delegate void RecurseOperationDelegate(RecurseData recurseData);
}
