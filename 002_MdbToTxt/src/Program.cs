/*
 * Reads an Access database path from input.txt beside the executable and exports four tables to
 * semicolon-separated text files in code page 1252. It then writes the paths of those files to
 * output.txt and deletes input.txt. ExportToCSV loads a whole table into a DataSet through the Jet
 * OLE DB provider. It builds a header from the first N column names plus one line per row, then
 * overwrites the target file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;

namespace MdbToTxt
{
    class Program
    {
        static void Main(string[] args)
        {
            // Encoding.GetEncoding(1252) throws on .NET Core unless this provider is registered
            // first.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "input.txt");
            if (File.Exists(path))
            {
                // Only trailing CR and LF characters are removed, so leading or trailing spaces
                // stay part of the path.
                string pathDB = File.ReadAllText(path).TrimEnd('\r', '\n');
                if (File.Exists(pathDB))
                {
                    // The number is how many leading columns get exported; a table with fewer
                    // columns makes Columns[i] throw.
                    ExportToCSV(pathDB, "Patient",
                    16, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Patient.txt"));

                    ExportToCSV(pathDB, "Pathologie",
                    2, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pathologie.txt"));

                    ExportToCSV(pathDB, "Medecin",
                    10, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Doctor.txt"));

                    ExportToCSV(pathDB, "Specialite",
                    2, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Specialite.txt"));

                    List<string> generatedFile = new List<string>()
                    {
                        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Patient.txt"),
                        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pathologie.txt"),
                        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Doctor.txt"),
                        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Specialite.txt"),
                    };

                    StreamWriter output = new StreamWriter(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "output.txt"), false, Encoding.GetEncoding(1252));
                    // Paths are joined with a bare "\n", and WriteLine adds the platform newline
                    // after the last one.
                    output.WriteLine(String.Join("\n", generatedFile.ToArray()));
                    output.Close();
                }

                // Runs whether or not the database path existed, but is skipped if an export
                // throws.
                File.Delete(path);
            }
        }

        public static void ExportToCSV(String MDBPATH, String tableName,
                                    Int32 ColumnNumber, String exportPath)
        {
            //Fonction provisoire permettant d'extraire les données d'un fichier MDB
            //vers un fichier txt à l'aide de Microsoft.Jet.Oledb.4.0

            OleDbConnection MyConnection = new OleDbConnection();
            string sql = null;
            string sqlExport = "";

            Int32 dataCount = 0;
            //On spécifie les instructions de connection,
            String strProvider = "PROVIDER=Microsoft.Jet.OLEDB.4.0;" +
                                    "Data Source = ";

            MyConnection.ConnectionString = strProvider + MDBPATH;
            //Obtention de la source de données
            DataSet MyDataset = new DataSet();
            //Instruction SQL
            sql = "SELECT * FROM [" + tableName.Replace("]", "]]") + "]";
            System.Console.WriteLine("Salut " + sql);
            //Requête

            OleDbDataAdapter MyAdapter = new OleDbDataAdapter(sql, MyConnection);
            MyAdapter.Fill(MyDataset, tableName);

            dataCount = MyDataset.Tables[tableName].Rows.Count;
            MyConnection.Close();

            for (int i = 0; i < ColumnNumber; i++)
            {
                sqlExport = sqlExport + MyDataset.Tables[tableName].Columns[i].ColumnName + ";";
            }

            // Removes the trailing semicolon, e.g. with two columns "Id;Nom;" becomes "Id;Nom\n".
            sqlExport = sqlExport.Substring(0, sqlExport.Length - 1) + "\n";

            //Obtention des données

            for (int jj = 0; jj < dataCount; jj++)
            {
                for (int ii = 0; ii < ColumnNumber; ii++)
                {
                    // Each value is appended through its string form, so DBNull gives an empty
                    // field.
                    sqlExport = sqlExport + MyDataset.Tables[tableName].Rows[jj].ItemArray[ii] + ";";
                }
                sqlExport = sqlExport.Substring(0, sqlExport.Length - 1) + "\n";
            }

            if (File.Exists(exportPath))
            {
                File.Delete(exportPath);
            }
            StreamWriter sqlFile = new StreamWriter(exportPath, false, Encoding.GetEncoding(1252));
            // The text already ends with "\n", so WriteLine leaves an empty last line.
            sqlFile.WriteLine(sqlExport);
            sqlFile.Close();
        }

    }
}
