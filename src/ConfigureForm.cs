/*
 * Edits one user setting, SourceAccount, in a fixed-size modal dialog. The box is filled from the
 * stored value when the form is built, OK copies the box back and saves it, and Cancel only
 * closes. Both buttons close a ShowDialog call through their DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Com.CalvaZa.RemotePayment.NxPayPlugin
{
    /// <summary>Edits the NxPay source account that Export writes</summary>
    public class ConfigureForm : Form
    {
        /// <summary>
        /// The Name lets Controls["sourceAccountTextBox"] find the box, as the tests do.
        /// </summary>
        TextBox sourceAccountTextBox = new TextBox { Name = "sourceAccountTextBox", Bounds = new Rectangle(100, 10, 205, 20) };

        /// <summary>Default constructor</summary>
        public ConfigureForm()
        {
            sourceAccountTextBox.Text = Properties.Settings.Default.SourceAccount;
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(149, 45, 75, 23) };
            okButton.Click += new EventHandler(okButton_Click);
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(230, 45, 75, 23) };
            Controls.AddRange(new Control[] {
                new Label { Text = "Source account:", Bounds = new Rectangle(10, 13, 90, 20) }, sourceAccountTextBox,
                okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(315, 78);
            Text = "Configure NxPay";
        }

        /// <summary>Stores the source account</summary>
        void okButton_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.SourceAccount = sourceAccountTextBox.Text;
            // Without Save the new value would last only for this process; Save writes the
            // user-scoped setting to storage.
            Properties.Settings.Default.Save();
        }
    }
}
