/*
 * Shows a captured error report and lets the user send it through a reporting connector. All views
 * live in one window as panels: normal, report view, sending, thanks and error. Click handlers
 * switch between them by collapsing one panel and showing another. The report is held in a
 * dependency property so the XAML can bind to it. The two-argument constructor supplies both the
 * report and the connector that Submit and the manual email button rely on.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelleVex.Design.ErrorReporting
{
    /// <summary>
    /// Interaction logic for ErrorDialog.xaml
    /// </summary>
    public partial class ErrorDialog : Window {
        /// <summary>
        /// Assigned only by the two-argument constructor; the parameterless one leaves it unset.
        /// </summary>
        private IErrorReportingConnector _ReportConnector;

        /// <summary>
        /// Registered with a null default, so Report is null until a report is assigned.
        /// </summary>
        public static readonly DependencyProperty ReportProperty =
        DependencyProperty.Register("Report", typeof(ErrorReport), typeof(ErrorDialog), new UIPropertyMetadata(null));

        public ErrorReport Report {
            get {
                // The as cast yields null instead of throwing if the stored value is not an
                // ErrorReport.
                return GetValue(ReportProperty) as ErrorReport;
            }
            set {
                SetValue(ReportProperty, value);
            }
        }

        /// <summary>
        /// Partial constructor for xaml constructor access
        /// </summary>
        public ErrorDialog() {
            InitializeComponent();
        }

        /// <summary>
        /// Creates a new instance of an error dialog
        /// </summary>
        /// <param name="errorReport"></param>
        /// <param name="reportingConnector"></param>
        public ErrorDialog(ErrorReport errorReport, IErrorReportingConnector reportingConnector)
            : this() {
            _ReportConnector = reportingConnector;
            Report = errorReport;
        }

        #region Events

        /// <summary>
        /// Swaps the normal panel for the report view; Back_Click reverses this.
        /// </summary>
        private void ViewReport_Click(object sender, RoutedEventArgs e) {
            _NormalGrid.Visibility = System.Windows.Visibility.Collapsed;
            _ReportGrid.Visibility = System.Windows.Visibility.Visible;
        }

        private void _Close_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void _Submit_Click(object sender, RoutedEventArgs e) {
            _NormalGrid.Visibility = Visibility.Collapsed;
            _SendingGrid.Visibility = Visibility.Visible;

            // The user's entries are copied into the report before submitting so the connector
            // sends them.
            Report.From = _From.Text;
            Report.Description = _Description.Text;
            
            // Submit runs synchronously on the UI thread, and its result picks the thanks panel or
            // the error panel.
            bool worked = _ReportConnector.Submit(Report);

            if (worked) {
                _SendingGrid.Visibility = Visibility.Collapsed;
                _ThanksGrid.Visibility = Visibility.Visible;
            }
            else {
                _SendingGrid.Visibility = Visibility.Collapsed;
                _ErrorGrid.Visibility = Visibility.Visible;
            }
        }

        #endregion

        private void _ManualEmail_Click(object sender, RoutedEventArgs e) {
            // Opens the default mail handler with a mailto URI whose subject names the application
            // and whose body is the report's text.
            System.Diagnostics.Process.Start("mailto:appsupport@mail.example?subject=Error Report: "
                + Report.ApplicationName + "&body=" + Report.ToString());
        }

        private void Back_Click(object sender, RoutedEventArgs e) {
            _ReportGrid.Visibility = Visibility.Collapsed;
            _NormalGrid.Visibility = Visibility.Visible;
        }
    }
}
