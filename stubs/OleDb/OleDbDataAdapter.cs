// Stand-in for the Jet OLE DB provider's OleDbDataAdapter (System.Data.OleDb is not implemented under Mono):
// Fill runs the translated command through a Mono.Data.Sqlite data adapter. A statement that returns no rows,
// such as an UPDATE, fills nothing.
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbDataAdapter
    {
        private readonly OleDbCommand selectCommand;

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            this.selectCommand = selectCommand;
        }

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
            : this(new OleDbCommand(selectCommandText, selectConnection))
        {
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            using (var command = selectCommand.ToSqlite())
            {
                return new SqliteDataAdapter(command).Fill(dataSet, srcTable);
            }
        }

        public int Fill(DataTable dataTable)
        {
            using (var command = selectCommand.ToSqlite())
            {
                return new SqliteDataAdapter(command).Fill(dataTable);
            }
        }
    }
}
