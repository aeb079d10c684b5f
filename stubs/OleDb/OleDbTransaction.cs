// Stand-in for the Jet OLE DB provider's OleDbTransaction (System.Data.OleDb is not implemented under Mono),
// backed by a SQLite transaction through Mono.Data.Sqlite.
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbTransaction : IDisposable
    {
        internal readonly SqliteTransaction Sqlite;

        internal OleDbTransaction(SqliteTransaction sqlite)
        {
            Sqlite = sqlite;
        }

        public void Commit() => Sqlite.Commit();

        public void Rollback() => Sqlite.Rollback();

        public void Dispose() => Sqlite.Dispose();
    }
}
