// Stand-in for the Jet OLE DB provider's OleDbConnection (System.Data.OleDb is not implemented under Mono),
// backed by SQLite through Mono.Data.Sqlite. The connection string's Data Source names the database file,
// which is opened as a SQLite file; the Jet password and Mode are not used.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : IDisposable
    {
        internal readonly SqliteConnection Sqlite;

        public OleDbConnection(string connectionString)
        {
            var jet = new DbConnectionStringBuilder { ConnectionString = connectionString };
            // Like Jet, a missing database file is an error rather than a new empty database.
            Sqlite = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = (string)jet["Data Source"], FailIfMissing = true }.ConnectionString);
        }

        public void Open() => Sqlite.Open();

        public void Close() => Sqlite.Close();

        public void Dispose() => Sqlite.Dispose();

        public OleDbCommand CreateCommand() => new OleDbCommand(null, this);

        public OleDbTransaction BeginTransaction(IsolationLevel isolationLevel) => new OleDbTransaction(Sqlite.BeginTransaction(isolationLevel));
    }
}
