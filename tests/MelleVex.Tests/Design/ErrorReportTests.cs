/*
 * Checks that ErrorReport.ToString includes the application name and the exception as "TypeName:
 * message", along with the sender and description set after construction, so the text must be
 * built when ToString runs rather than fixed in the constructor.
 */
using System;
using MelleVex.Design.ErrorReporting;
using Xunit;

namespace MelleVex.Tests.Design
{
    public class ErrorReportTests
    {
        [Fact]
        public void ReportTextHoldsWhatTheDialogFilledInAndTheError()
        {
            ErrorReport report = new ErrorReport("ImmlPad", new InvalidOperationException("scene failed to load"));
            // ErrorDialog copies these in at submit time, after the report was made.
            report.From = "user@mail.example";
            report.Description = "opened a scene";

            string text = report.ToString();

            Assert.Contains("ImmlPad", text);
            Assert.Contains("user@mail.example", text);
            Assert.Contains("opened a scene", text);
            Assert.Contains("InvalidOperationException: scene failed to load", text);
        }
    }
}
