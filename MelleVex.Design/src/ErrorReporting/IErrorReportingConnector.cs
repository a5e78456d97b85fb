namespace MelleVex.Design.ErrorReporting
{
    /// <summary>
    /// Determines the interface required to exchange data with online
    /// error reporting services.
    /// </summary>
    public interface IErrorReportingConnector
    {
        /// <summary>
        /// Submits an new entry to the error reporting service.
        /// </summary>
        /// <param name="report">The report to submit.</param>
        /// <returns>Whether the task was successfully completed.</returns>
        bool Submit(ErrorReport report);
    }
}
