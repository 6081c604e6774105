/*
 * Collects an export's target file path and whether to take every check or only the selected ones.
 * The caller reads both back through FileName and ExportAll once the modal dialog closes. OK and
 * Cancel only set the dialog result; the form itself does no checking of the path.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Com.CalvaZa.RemotePayment.NxPayPlugin
{
    /// <summary>Asks for the Excel file to export to and which checks to export</summary>
    public class ExportForm : Form
    {
        TextBox fileNameTextBox = new TextBox { Name = "fileNameTextBox", Bounds = new Rectangle(75, 10, 310, 20) };
        /// <summary>
        /// Both radio buttons sit in this form, so checking one unchecks the other; ExportAll being
        /// false therefore means the selected-checks button is on.
        /// </summary>
        RadioButton allRadioButton = new RadioButton { Text = "All checks", Checked = true, Bounds = new Rectangle(75, 40, 100, 20) };

        /// <summary>Default constructor</summary>
        public ExportForm()
        {
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(229, 75, 75, 23) };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(310, 75, 75, 23) };
            // The selected-checks button is held in no field; code reaches it through its Name, as
            // the tests do.
            Controls.AddRange(new Control[] {
                new Label { Text = "File name:", Bounds = new Rectangle(10, 13, 65, 20) }, fileNameTextBox, allRadioButton,
                new RadioButton { Name = "selectedRadioButton", Text = "Selected checks", Bounds = new Rectangle(180, 40, 125, 20) },
                okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(395, 108);
            Text = "Export to NxPay";
        }

        /// <summary>Excel file to write</summary>
        public string FileName
        {
            get { return fileNameTextBox.Text; }
        }

        /// <summary>True for all checks, false for the selected ones</summary>
        public bool ExportAll
        {
            get { return allRadioButton.Checked; }
        }
    }
}
