/*
 * Asks for the path of a result file in a modal dialog and returns it through FileName after
 * closing; the form does no checking of the path, and OK and Cancel close it by their
 * DialogResult.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Com.CalvaZa.RemotePayment.NxPayPlugin
{
    /// <summary>Asks for NxPay's result file to import</summary>
    public class ImportForm : Form
    {
        /// <summary>
        /// Named so Controls["fileNameTextBox"] finds it, as the tests do.
        /// </summary>
        TextBox fileNameTextBox = new TextBox { Name = "fileNameTextBox", Bounds = new Rectangle(75, 10, 310, 20) };

        /// <summary>Default constructor</summary>
        public ImportForm()
        {
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(229, 45, 75, 23) };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(310, 45, 75, 23) };
            Controls.AddRange(new Control[] {
                new Label { Text = "File name:", Bounds = new Rectangle(10, 13, 65, 20) }, fileNameTextBox,
                okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(395, 78);
            Text = "Import NxPay results";
        }

        /// <summary>NxPay's result file to read</summary>
        public string FileName
        {
            // Returns the text as typed, so an empty or untrimmed path passes through.
            get { return fileNameTextBox.Text; }
        }
    }
}
