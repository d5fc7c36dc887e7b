// Stand-in for the Jet OLE DB provider's OleDbDataAdapter (System.Data.OleDb): it runs
// "SELECT * FROM [table]" by handing on to Debian's mdbtools (mdb-export), and fills a DataTable
// with the table's columns in table order and every row.
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    public class OleDbDataAdapter
    {
        private readonly string _sql;
        private readonly OleDbConnection _connection;

        public OleDbDataAdapter(string sql, OleDbConnection connection)
        {
            _sql = sql;
            _connection = connection;
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            Match select = Regex.Match(_sql, @"^\s*SELECT\s+\*\s+FROM\s+\[((?:[^\]]|\]\])+)\]\s*$", RegexOptions.IgnoreCase);
            if (!select.Success)
                throw new NotSupportedException("Only SELECT * FROM [table] is supported: " + _sql);
            string table = select.Groups[1].Value.Replace("]]", "]");

            ProcessStartInfo info = new ProcessStartInfo("mdb-export")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                UseShellExecute = false
            };
            info.ArgumentList.Add(_connection.DataSource);
            info.ArgumentList.Add(table);
            string csv, error;
            using (Process export = Process.Start(info))
            {
                var errorTask = export.StandardError.ReadToEndAsync();
                csv = export.StandardOutput.ReadToEnd();
                export.WaitForExit();
                error = errorTask.Result;
                if (export.ExitCode != 0)
                    throw new InvalidOperationException("mdb-export failed on table " + table + ": " + error);
            }

            List<List<string>> rows = ParseCsv(csv);
            DataTable dataTable = dataSet.Tables.Contains(srcTable) ? dataSet.Tables[srcTable] : dataSet.Tables.Add(srcTable);
            foreach (string column in rows[0])
                dataTable.Columns.Add(column);
            for (int i = 1; i < rows.Count; i++)
                dataTable.Rows.Add(rows[i].ToArray());
            return rows.Count - 1;
        }

        // mdb-export's CSV: ',' between fields, '\n' between rows, text in double quotes with
        // quotes doubled inside (a quoted field may hold ',' and line breaks).
        private static List<List<string>> ParseCsv(string csv)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < csv.Length; i++)
            {
                char c = csv[i];
                if (quoted)
                {
                    if (c != '"')
                        field.Append(c);
                    else if (i + 1 < csv.Length && csv[i + 1] == '"')
                        field.Append(csv[++i]);
                    else
                        quoted = false;
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\n')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else if (c != '\r')
                    field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
