using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using Com.CalvaZa.RemotePayment.PluginInterface;
using Syncfusion.XlsIO;
using System.Data;
using System.Data.OleDb;

namespace Com.CalvaZa.RemotePayment.NxPayPlugin
{
    /// <summary>
    /// Plugin for generating NxPay payments file
    /// </summary>
    public class Plugin : IPlugin
    {
        ArrayList commands;
        IPluginHost host;

        ExportForm expForm;
        ImportForm impForm;
        IconHolder iconHolder;
        ConfigureForm configForm;

        /// <summary>
        /// Default constructor
        /// </summary>
        public Plugin()
        {
            // create commands
            commands = new ArrayList();
            // export command
            Command command = new Command("Export", new EventHandler(Export), true, true, false, 0);
            // Command order matches the image indexes 0 to 3 in iconHolder's list, as the IconList
            // contract requires.
            commands.Add(command);
            // import command
            command = new Command("Import", new EventHandler(Import), true, true, false, 1);
            commands.Add(command);
            // configure command
            command = new Command("Configure", new EventHandler(Configure), true, false, false, 2);
            commands.Add(command);
            // about command
            command = new Command("About", new EventHandler(About), true, false, false, 3);
            commands.Add(command);
            // create the icons
            iconHolder = new IconHolder();
            // check version and update settings if necessary
            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // Upgrade copies user settings from the previous version's store once per version
            // change. The stored version is then updated so the upgrade does not run again on the
            // next start.
            if (Properties.Settings.Default.ApplicationVersion != version)
            {
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.ApplicationVersion = version;
                Properties.Settings.Default.Save();
            }
        }

        #region IPlugin Members

        /// <summary>
        /// Get plugin's name
        /// </summary>
        public string Name
        {
            get { return "NxPay Plugin"; }
        }

        /// <summary>
        /// Get list of commands that the plugin wants to register
        /// </summary>
        public ArrayList Commands
        {
            get { return commands; }
        }

        /// <summary>
        /// Store away the IPluginHost interface that may be queried for services later on.
        /// </summary>
        public IPluginHost Host
        {
            get { return host; }
            set { host = value; }
        }

        /// <summary>
        /// The list of icons to use with this plugin's commands.
        /// The icons should be ordered in the same order as the commands
        /// they represent in the Command property.
        /// </summary>
        public ImageList IconList
        {
            // This is null only if iconHolder was never created. The constructor always creates
            // it.
            get { if (iconHolder != null) return iconHolder.imageList; else return null; }
        }
        
        #endregion

        /// <summary>
        /// Command handler for the Export command.
        /// </summary>
        /// <param name="sender">command as sender</param>
        /// <param name="e">event argument</param>
        public void Export(object sender, EventArgs e)
        {

            expForm = new ExportForm();
            // listen to closing event
            expForm.Closing += new CancelEventHandler(expForm_Closing);
            expForm.ShowDialog();
            // The handler is detached and the form disposed after ShowDialog returns. Each Export
            // call creates a new form, so handlers do not pile up on one instance.
            expForm.Closing -= new CancelEventHandler(expForm_Closing);
            expForm.Dispose();
        }

        /// <summary>
        /// Command handler for the Import command
        /// </summary>
        /// <param name="sender">command as sender</param>
        /// <param name="e">event argument</param>
        public void Import(object sender, EventArgs e)
        {
            impForm = new ImportForm();
            // listen to closing event
            impForm.Closing+=new CancelEventHandler(impForm_Closing);
            impForm.ShowDialog();
            // Mirrors Export: a fresh form for each Import call, and the handler is detached
            // before Dispose.
            impForm.Closing -= new CancelEventHandler(impForm_Closing);
            impForm.Dispose();
        }

        /// <summary>
        /// Command handler for the Configure command.
        /// </summary>
        /// <param name="sender">command as sender</param>
        /// <param name="e">event argument</param>
        public void Configure(object sender, EventArgs e)
        {
            configForm = new ConfigureForm();
            configForm.ShowDialog();
            configForm.Dispose();
        }

        /// <summary>
        /// Command handler for the About command.
        /// </summary>
        /// <param name="sender">command as sender</param>
        /// <param name="e">event argument</param>
        public void About(object sender, EventArgs e)
        {
            // get the assembly version
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyName = assembly.GetName();
            // show message
            host.ShowInfoMessage("NxPay Plugin for Remote Payment." +
                "Version:" + assemblyName.Version.ToString() + "\r\n" +
                "Copyright © CalvaZa 2009", "About NxPay Plugin");
        }

        /// <summary>
        /// Handler for export form closing event
        /// </summary>
        /// <param name="sender">export form as sender</param>
        /// <param name="e">event argument</param>
        private void expForm_Closing(object sender, CancelEventArgs e)
        {
            // if OK is pressed
            if(expForm.DialogResult == DialogResult.OK)
            {
                // check file name
                if(expForm.FileName != null && expForm.FileName.Length > 0)
                {
                    // data to export
                    DataSet ds;
                    // export all checks or only selected checks
                    if(expForm.ExportAll)
                        ds = host.GetAllChecks();
                    else
                        ds = host.GetSelectedChecks();
                    // check if there's data to export
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count>0)
                    {
                        // hide export form
                        expForm.Hide();
                        // create Excel object
                        ExcelEngine excelEngine = new ExcelEngine();
                        // One engine is created per export and disposed after saving, so nothing
                        // stays alive between exports.
                        IApplication application = excelEngine.Excel;
                        // create a workbook
                        IWorkbook workbook = application.Workbooks.Create(1);
                        // take first sheet
                        IWorksheet worksheet = workbook.Worksheets[0];
                        // Worksheet rows are numbered from 1. Writing starts at the first row
                        // without a header line, and column C is left empty.
                        int row = 1;
                        // export rows one by one
                        foreach (DataRowView rv in ds.Tables[0].DefaultView)
                        {
                            // only export unpaid commissions
                            if ((byte)rv["commissionPayStateID"] == 1)
                            {
                                // first column (A) is the commission ID
                                worksheet.Range[row, 1].Value2 = rv["comstatusId"];
                                // second column (B) is the source account mkt account
                                worksheet.Range[row, 2].Text = Properties.Settings.Default.SourceAccount;
                                // fourth column (D) is the agent ID
                                worksheet.Range[row, 4].Value2 = rv["agentId"];
                                // fifth column (E) is the amount
                                worksheet.Range[row, 5].Text = string.Format("{0:0.00}", rv["amount"]);
                                // sixth column (F) is the currency
                                worksheet.Range[row, 6].Text = "USD";
                                // last column (G) is the description
                                worksheet.Range[row, 7].Text = "Commisssion " + rv["commissionId"].ToString();
                                row++;
                                // update the original row in the commissions table
                                DataRow commissionRow = host.GetOriginalRowById((int)rv["comstatusId"]);
                                if (commissionRow != null)
                                {
                                    commissionRow["commissionPayStateID"] = 2;
                                }
                            }
                        }
                        // autofit columns
                        worksheet.AutofitColumn(1);
                        worksheet.AutofitColumn(2);
                        worksheet.AutofitColumn(4);
                        worksheet.AutofitColumn(5);
                        worksheet.AutofitColumn(6);
                        worksheet.AutofitColumn(7);

                        try
                        {
                            // save workbook to selected file
                            workbook.SaveAs(expForm.FileName);
                        }
                        finally
                        {
                            // Close comes before the engine is disposed so the workbook is
                            // released first.
                            workbook.Close();
                            // do not throw error when engine is destroyed
                            excelEngine.ThrowNotSavedOnDestroy = false;
                            // destroy engine
                            excelEngine.Dispose();
                        }
                        // row starts at 1 and is incremented after every written row, so one less
                        // gives the number exported. For example, three unpaid rows leave row at
                        // 4, and this makes it 3.
                        row--;
                        // test for exported rows
                        if (row > 0)
                        {
                            host.ShowInfoMessage("Successfully exported " + row.ToString() + " commissions.", "Export completed");
                            // transmit updates back to main application
                            host.TransmitUpdates(true);
                        }
                    }
                    else
                    {
                        host.ShowWarningMessage("There is no data to export.", "No data");
                    }
                }
                else
                {
                    host.ShowWarningMessage("Invalid file name. Please select a file name first.", "Invalid file name");
                    // do not close form
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Handler for import form closing event
        /// </summary>
        /// <param name="sender">import form as sender</param>
        /// <param name="e">event argument</param>
        private void impForm_Closing(object sender, CancelEventArgs e)
        {
            // when OK is pressed
            if(impForm.DialogResult == DialogResult.OK)
            {
                // check file name
                if (impForm.FileName != null && impForm.FileName.Length > 0)
                {
                    // read data from file
                    DataTable dt = ReadDataFromFile(impForm.FileName);
                    // check read data
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // commissions IDs to load in Export form
                        List<int> commIDs = new List<int>();
                        int i;
                        for (i = 0; i < dt.Rows.Count; i++)
                        {
                            // load commission (row) ID
                            commIDs.Add(int.Parse(dt.Rows[i][1].ToString()));
                        }
                        // get commissions
                        host.GetChecks(commIDs);
                        // get loaded commissions
                        DataSet ds = host.GetAllChecks();
                        // check data
                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            // Each row of the file is looked up again by its ID. IDs that the host
                            // cannot resolve to a row return null and are skipped.
                            for (int cc = 0; cc < dt.Rows.Count; cc++)
                            {
                                // load commission (row) by ID
                                DataRow dr = host.GetOriginalRowById(int.Parse(dt.Rows[cc][1].ToString()));
                                // check data
                                if (dr != null && dt.Rows[cc][2].ToString() == "SUCCESS")
                                {
                                    // set commission as transmitted
                                    dr["commissionPayStateID"] = 6;
                                    // set transaction
                                    dr["transactionId"] = dt.Rows[cc][3].ToString().Replace("TRANSACTION,", "");
                                    // set transaction date
                                    dr["transactionDate"] = DateTime.Now;
                                }
                            }
                            // transmit updated commissions
                            host.TransmitUpdates(true);
                            host.ShowInfoMessage("Import has been completed", "Import completed");
                        }
                    }
                    else
                    {
                        host.ShowWarningMessage("There were no commissions found in the file", "No commission data");
                        // do not close form
                        e.Cancel = true;
                    }
                }
                else
                {
                    host.ShowWarningMessage("Invalid file name. Please select a file name first.", "Invalid file name");
                    // do not close form
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Read data from csv file, only results are being read
        /// </summary>
        /// <param name="fileName">csv file name</param>
        /// <returns>DataTable</returns>
        private DataTable ReadDataFromFile(string fileName)
        {
            DataTable dt = null;
            string connStr;
            string sql, fmt;
            // split the path and file
            int indx = fileName.LastIndexOf("\\");
            string folder = fileName.Substring(0, indx + 1);
            // Jet's text driver treats the folder as the data source and the file name as the
            // table name.
            string file = fileName.Substring(indx + 1);
            // first line is not column names
            fmt = "NO";
            // no where clause, read all data in file
            sql = @"select * from [";
            // create connection string
            OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
            builder.Provider = "Microsoft.Jet.OLEDB.4.0";
            builder.DataSource = folder;
            builder["Extended Properties"] = "text;FMT=Delimited;HDR=" + fmt;
            connStr = builder.ConnectionString;
            // Closing brackets are removed so that the name cannot end the [ ] quoted table name
            // early.
            sql += file.Replace("]", "") + "]";
            // create connection
            OleDbConnection conn = new OleDbConnection(connStr);
            try
            {
                DataSet ds = null;
                OleDbDataAdapter adapter = new OleDbDataAdapter(sql, conn);
                conn.Open();
                ds = new DataSet();
                adapter.Fill(ds);
                // check data
                if (ds != null && ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                }

            }
            catch (OleDbException ex) when (ex.Errors[0].SQLState == "3051")
            {
                // A file that is locked by another process (Jet's error 3051) is reported with its own
                // message and not logged. Every other failure is logged and shown with the exception text.
                host.ShowStopMessage("File is being used by another process or user.", "File is locked");
            }
            catch (Exception ex)
            {
                host.LogError("Error reading from file", ex);
                host.ShowStopMessage("The was an error reading data from file!\n" + ex.Message, "Error");
            }
            finally
            {
                // The connection is closed whether the fill succeeded or failed, and only when it
                // was actually opened.
                if (conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            // Returns null when opening or filling fails. The caller treats null the same as an
            // empty file.
            return dt;
        }
    }
}
