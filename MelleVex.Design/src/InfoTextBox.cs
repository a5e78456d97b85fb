using System.Windows.Controls;

namespace MelleVex.Design
{
    /// <summary>
    /// The text box used by the login view and the error dialog.
    /// </summary>
    public class InfoTextBox : TextBox
    {
    }
}
