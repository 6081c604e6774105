/*
 * Drives the plug-in's commands through their real dialogs, with this class as the host. It serves
 * checks read from checks.xml and records each message, loaded ID list, update count and logged
 * exception for the assertions. Drive runs a command and answers its modal dialog with queued
 * steps taken on Application.Idle. Rows and States read back the written Excel file and each
 * check's pay state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Com.CalvaZa.RemotePayment.NxPayPlugin;
using Com.CalvaZa.RemotePayment.NxPayPlugin.Properties;
using Com.CalvaZa.RemotePayment.PluginInterface;
using NPOI.HSSF.UserModel;
using Xunit;

namespace NxPayPlugin.Tests
{
    /// <summary>The plug-in's commands, through its dialogs, with this class as their host</summary>
    public class PluginTests : IPluginHost
    {
        Plugin plugin = new Plugin();
        DataSet checks = new DataSet();
        DataSet selected;
        List<string> messages = new List<string>();
        List<int> loaded;
        int transmitted;
        Exception logged;
        /// <summary>
        /// A fresh temp folder per test instance, ending in a separator so file names can be
        /// appended directly.
        /// </summary>
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName + Path.DirectorySeparatorChar;
        /// <summary>
        /// Expected text for OK with an empty file name, prefixed as ShowWarningMessage records it.
        /// </summary>
        const string invalidName = "warning: Invalid file name. Please select a file name first.";

        /// <summary>Joins the plug-in to this host, which holds the example's checks</summary>
        public PluginTests()
        {
            plugin.Host = this;
            checks.ReadXml("checks.xml");
            selected = checks.Clone();
        }

        [Fact]
        public void LoadGivesFourCommandsWithIconsAndStoresTheVersion()
        {
            // Cleared first so the last assertion shows that building a Plugin writes the assembly
            // version.
            Settings.Default.ApplicationVersion = "";
            plugin = new Plugin();
            Assert.Equal("NxPay Plugin", plugin.Name);
            // Each name is joined with its ImageIndex, so Export and 0 give Export0, which checks
            // order and image index together.
            Assert.Equal("Export0 Import1 Configure2 About3", string.Join(" ", plugin.Commands.Cast<Command>().Select(c => c.Name + c.ImageIndex)));
            Assert.Equal(4, plugin.IconList.Images.Count);
            Assert.Equal(typeof(Plugin).Assembly.GetName().Version.ToString(), Settings.Default.ApplicationVersion);
        }

        [Fact]
        public void AboutShowsTheVersion()
        {
            plugin.About(null, null);
            Assert.Contains("Version:" + typeof(Plugin).Assembly.GetName().Version, messages.Single());
        }

        [Fact]
        public void ConfigureStoresTheAccountOnOkOnly()
        {
            string account = Guid.NewGuid().ToString();
            Drive(plugin.Configure, Type("sourceAccountTextBox", account, true));
            Settings.Default.Reload();
            // Checks that the box is prefilled with the saved account, then types another value
            // and cancels; the setting must keep the first value.
            Drive(plugin.Configure, form => Assert.Equal(account, form.Controls["sourceAccountTextBox"].Text), Type("sourceAccountTextBox", "other", false));
            Assert.Equal(account, Settings.Default.SourceAccount);
        }

        [Fact]
        public void ExportWritesTheUnpaidChecksAndMarksThemExported()
        {
            Settings.Default.SourceAccount = "SRC-1";
            Drive(plugin.Export, Type("fileNameTextBox", folder + "all.xls", true));
            // Rows joins cells A to G with spaces, so the double space is an empty column C; check
            // 2 is not written.
            Assert.Equal(new[] { "1 SRC-1  11 120.50 USD Commisssion 501", "3 SRC-1  11 45.25 USD Commisssion 503" }, Rows("all.xls"));
            Assert.Equal("2 2 2", States());
            Assert.Equal(new[] { "info: Successfully exported 2 commissions." }, messages);
            Assert.Equal(1, transmitted);
        }

        [Fact]
        public void ExportTakesTheSelectedChecksAndWarnsOfNoneOrNoFileName()
        {
            selected.Tables[0].ImportRow(checks.Tables[0].Rows.Find(3));
            Action<Form> chooseSelected = form => ((RadioButton)form.Controls["selectedRadioButton"]).Checked = true;
            Drive(plugin.Export, chooseSelected, Type("fileNameTextBox", folder + "selected.xls", true));
            Assert.StartsWith("3 ", Rows("selected.xls").Single());
            Assert.Equal("1 2 2", States());
            selected.Tables[0].Clear();
            Drive(plugin.Export, chooseSelected, Type("fileNameTextBox", folder + "none.xls", true));
            // OK with an empty name keeps the dialog open with a warning, so a second step must
            // cancel it; Drive fails on leftover steps.
            Drive(plugin.Export, Type("fileNameTextBox", "", true), Type("fileNameTextBox", "", false));
            Assert.Equal(new[] { "info: Successfully exported 1 commissions.", "warning: There is no data to export.", invalidName }, messages);
        }

        [Fact]
        public void ImportMarksTheSuccessfulChecksPaid()
        {
            // Check 1 succeeds with T-77 and check 3 fails; the quotes keep TRANSACTION,T-77 as
            // one field despite its comma.
            File.WriteAllText(folder + "result.csv", "PAY-1,1,SUCCESS,\"TRANSACTION,T-77\"\nPAY-2,3,FAILED,\"TRANSACTION,\"\n");
            Drive(plugin.Import, Type("fileNameTextBox", folder + "result.csv", true));
            Assert.Equal(new[] { 1, 3 }, loaded);
            // Only check 1, whose row says SUCCESS, moves to state 6.
            Assert.Equal("6 2 1", States());
            DataRow paid = checks.Tables[0].Rows.Find(1);
            // The transaction ID is the text after the comma; the date is compared by its date
            // part only.
            Assert.Equal("T-77 " + DateTime.Today, paid["transactionId"] + " " + ((DateTime)paid["transactionDate"]).Date);
            Assert.Equal(new[] { "info: Import has been completed" }, messages);
            Assert.Equal(1, transmitted);
        }

        [Fact]
        public void ImportKeepsTheDialogOpenForNoFileNameAnEmptyFileOrAMissingOne()
        {
            File.WriteAllText(folder + "empty.csv", "");
            // One dialog, four tries: empty name, empty file, missing file, then Cancel; each
            // failure leaves the dialog open for the next step.
            Drive(plugin.Import, Type("fileNameTextBox", "", true), Type("fileNameTextBox", folder + "empty.csv", true),
                Type("fileNameTextBox", folder + "missing.csv", true), Type("fileNameTextBox", "", false));
            string none = "warning: There were no commissions found in the file";
            // Messages are compared by their first line only; the missing file gives the stop
            // message, then a second no-commissions warning.
            Assert.Equal(new[] { invalidName, none, "stop: The was an error reading data from file!", none }, messages.Select(m => m.Split('\n')[0]));
            Assert.IsType<FileNotFoundException>(logged);
            Assert.Equal(0, transmitted);
        }

        /// <summary>A step that types into a dialog's text box, then presses OK or Cancel</summary>
        static Action<Form> Type(string textBox, string text, bool ok)
        {
            return delegate(Form form)
            {
                // PerformClick raises Click as a real press would, so OK handlers run and the
                // button's DialogResult applies.
                form.Controls[textBox].Text = text;
                ((Button)(ok ? form.AcceptButton : form.CancelButton)).PerformClick();
            };
        }

        /// <summary>Runs a command, taking one step on its dialog at each idle time; all steps must run</summary>
        static void Drive(EventHandler command, params Action<Form>[] steps)
        {
            Queue<Action<Form>> queue = new Queue<Action<Form>>(steps);
            Exception failure = null;
            EventHandler idle = delegate
            {
                // The last visible modal form is the command's dialog; host messages go to lists
                // here, so no message box gets in the way.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Modal && form.Visible);
                try
                {
                    // Idle can fire while no modal dialog is visible, so steps run only when one
                    // is open; an empty queue makes Dequeue throw.
                    if (dialog != null)
                        queue.Dequeue()(dialog);
                }
                catch (Exception e)
                {
                    // A failing step or an extra dialog is recorded and the dialog closed with
                    // Abort, so the command returns instead of hanging.
                    failure = e;
                    dialog.DialogResult = DialogResult.Abort;
                }
            };
            Application.Idle += idle;
            command(null, null);
            Application.Idle -= idle;
            Assert.Null(failure);
            // Leftover steps mean the dialog closed sooner than the test expected.
            Assert.Empty(queue);
        }

        /// <summary>The cells A to G of each row of an exported file</summary>
        string[] Rows(string file)
        {
            using (FileStream stream = File.OpenRead(folder + file))
            {
                var sheet = new HSSFWorkbook(stream).GetSheetAt(0);
                // LastRowNum is zero-based, hence the +1; a missing cell comes back null and joins
                // as empty text.
                return Enumerable.Range(0, sheet.LastRowNum + 1).Select(i => string.Join(" ", Enumerable.Range(0, 7).Select(sheet.GetRow(i).GetCell))).ToArray();
            }
        }

        /// <summary>Each check's commissionPayStateID</summary>
        string States()
        {
            return string.Join(" ", checks.Tables[0].Rows.Cast<DataRow>().Select(row => row["commissionPayStateID"]));
        }

        DataSet IPluginHost.GetAllChecks() { return checks; }
        DataSet IPluginHost.GetSelectedChecks() { return selected; }
        void IPluginHost.GetChecks(List<int> ids) { loaded = ids; }
        DataRow IPluginHost.GetOriginalRowById(int id) { return checks.Tables[0].Rows.Find(id); }
        void IPluginHost.TransmitUpdates(bool refresh) { transmitted++; }
        void IPluginHost.ShowInfoMessage(string message, string caption) { messages.Add("info: " + message); }
        void IPluginHost.ShowWarningMessage(string message, string caption) { messages.Add("warning: " + message); }
        void IPluginHost.ShowStopMessage(string message, string caption) { messages.Add("stop: " + message); }
        void IPluginHost.LogError(string message, Exception exception) { logged = exception; }
    }
}
