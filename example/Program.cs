// Host example: does the host program's part, which is not to be had, and no more. It loads the
// plug-in, shows its commands, and serves it the checks of an XML file.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Com.CalvaZa.RemotePayment.NxPayPlugin;
using Com.CalvaZa.RemotePayment.PluginInterface;

namespace HostExample
{
    /// <summary>Host window: the checks in a grid, the plug-in's commands in a tool bar</summary>
    public class HostForm : Form, IPluginHost
    {
        string fileName;
        DataSet checks = new DataSet();
        DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };

        /// <summary>Loads the checks of the XML file and the plug-in</summary>
        public HostForm(string fileName)
        {
            this.fileName = fileName;
            checks.ReadXml(fileName);
            grid.DataSource = checks.Tables[0];
            Plugin plugin = new Plugin();
            plugin.Host = this;
            ToolStrip toolStrip = new ToolStrip();
            foreach (Command command in plugin.Commands)
                toolStrip.Items.Add(new ToolStripButton(command.Name, plugin.IconList.Images[command.ImageIndex], command.Handler));
            Controls.Add(grid);
            Controls.Add(toolStrip);
            Text = plugin.Name + " host example";
            Width = 800;
        }

        /// <summary>Starts the host on the XML file named on the command line</summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new HostForm(args[0]));
        }

        /// <summary>All loaded checks, the host's own DataSet</summary>
        public DataSet GetAllChecks()
        {
            return checks;
        }

        /// <summary>A copy of the checks selected in the grid</summary>
        public DataSet GetSelectedChecks()
        {
            DataSet selected = checks.Clone();
            foreach (DataGridViewRow row in grid.SelectedRows)
                selected.Tables[0].ImportRow(((DataRowView)row.DataBoundItem).Row);
            return selected;
        }

        /// <summary>Narrows the loaded checks to these IDs</summary>
        public void GetChecks(List<int> ids)
        {
            checks.Tables[0].DefaultView.RowFilter = "comstatusId IN (" + string.Join(",", ids) + ")";
        }

        /// <summary>The check with this comstatusId, or null</summary>
        public DataRow GetOriginalRowById(int id)
        {
            return checks.Tables[0].Rows.Find(id);
        }

        /// <summary>Writes the checks back to the XML file</summary>
        public void TransmitUpdates(bool refresh)
        {
            checks.WriteXml(fileName, XmlWriteMode.WriteSchema);
        }

        /// <summary>Shows an information message</summary>
        public void ShowInfoMessage(string message, string caption)
        {
            MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>Shows a warning message</summary>
        public void ShowWarningMessage(string message, string caption)
        {
            MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>Shows an error message</summary>
        public void ShowStopMessage(string message, string caption)
        {
            MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }

        /// <summary>Writes an error to standard error</summary>
        public void LogError(string message, Exception exception)
        {
            Console.Error.WriteLine(message + ": " + exception);
        }
    }
}
