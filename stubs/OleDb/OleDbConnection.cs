// Stand-in for the Jet OLE DB provider's OleDbConnection (System.Data.OleDb): it only keeps the
// connection string; OleDbDataAdapter reads the file named by its "Data Source" with mdbtools.
using System.Data.Common;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        public string ConnectionString { get; set; }

        public string DataSource
        {
            get { return new DbConnectionStringBuilder { ConnectionString = ConnectionString }["Data Source"].ToString().Trim(); }
        }

        public void Close()
        {
        }
    }
}
