// Stand-in for Jet's text driver (Microsoft.Jet.OLEDB.4.0), which is Windows only: compiled into
// the plug-in off Windows, in place of System.Data's classes. Only the members the plug-in calls;
// the first line is data (HDR=NO, as the plug-in asks) and the columns are F1, F2, ...
using System.Data.Common;
using System.IO;
using Microsoft.VisualBasic.FileIO;

namespace System.Data.OleDb
{
    /// <summary>Builds a connection string: provider, data source folder and extended properties</summary>
    internal class OleDbConnectionStringBuilder : DbConnectionStringBuilder
    {
        /// <summary>Driver's name</summary>
        public string Provider
        {
            set { this["Provider"] = value; }
        }

        /// <summary>Folder whose files are the tables</summary>
        public string DataSource
        {
            set { this["Data Source"] = value; }
        }
    }

    /// <summary>Connection to a folder of text files</summary>
    internal class OleDbConnection
    {
        /// <summary>Creates a connection from its connection string</summary>
        public OleDbConnection(string connectionString)
        {
            object folder;
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            // an empty folder, as for a path without backslashes, is left out of the string
            builder.TryGetValue("Data Source", out folder);
            DataSource = (string)folder ?? "";
        }

        /// <summary>Folder whose files are the tables</summary>
        public string DataSource { get; private set; }

        /// <summary>Open or closed</summary>
        public ConnectionState State { get; private set; }

        /// <summary>Opens the connection</summary>
        public void Open()
        {
            State = ConnectionState.Open;
        }

        /// <summary>Closes the connection</summary>
        public void Close()
        {
            State = ConnectionState.Closed;
        }
    }

    /// <summary>Reads the file that a select names into a DataSet</summary>
    internal class OleDbDataAdapter
    {
        string sql;
        OleDbConnection connection;

        /// <summary>Creates an adapter for "select * from [file]" on a connection</summary>
        public OleDbDataAdapter(string sql, OleDbConnection connection)
        {
            this.sql = sql;
            this.connection = connection;
        }

        /// <summary>Adds the file's rows to a new table of the DataSet and returns their count</summary>
        public int Fill(DataSet dataSet)
        {
            // the table is the file named between the brackets, in the data source folder
            int start = sql.IndexOf('[') + 1;
            string path = Path.Combine(connection.DataSource, sql.Substring(start, sql.LastIndexOf(']') - start));
            DataTable table = dataSet.Tables.Add("Table");
            using (TextFieldParser parser = new TextFieldParser(path))
            {
                // comma-delimited, double quotes around a field that holds commas
                parser.SetDelimiters(",");
                while (!parser.EndOfData)
                {
                    string[] fields = parser.ReadFields();
                    while (table.Columns.Count < fields.Length)
                        table.Columns.Add("F" + (table.Columns.Count + 1));
                    table.Rows.Add(fields);
                }
            }
            return table.Rows.Count;
        }
    }
}
