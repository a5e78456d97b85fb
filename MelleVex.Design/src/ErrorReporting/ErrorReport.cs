using System;
using System.Text;

namespace MelleVex.Design.ErrorReporting
{
    /// <summary>
    /// An error report shown by the ErrorDialog and handed to an IErrorReportingConnector.
    /// From and Description are filled in from the dialog when the report is submitted.
    /// </summary>
    public class ErrorReport
    {
        public string ApplicationName { get; private set; }
        public Exception Error { get; private set; }
        public string From { get; set; }
        public string Description { get; set; }

        public ErrorReport(string applicationName, Exception error)
        {
            ApplicationName = applicationName;
            Error = error;
        }

        /// <summary>
        /// The whole report as plain text, as it is viewed and emailed.
        /// </summary>
        public override string ToString()
        {
            StringBuilder report = new StringBuilder();
            report.AppendLine("Application: " + ApplicationName);
            report.AppendLine("From: " + From);
            report.AppendLine("Description: " + Description);
            report.AppendLine("Error: " + (Error == null ? string.Empty : Error.ToString()));
            return report.ToString();
        }
    }
}
