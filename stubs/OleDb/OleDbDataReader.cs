// Stand-in for the Jet OLE DB provider's OleDbDataReader (System.Data.OleDb is not implemented under Mono),
// reading through a Mono.Data.Sqlite data reader.
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbDataReader : IDisposable
    {
        private readonly SqliteDataReader reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public bool Read() => reader.Read();

        public bool IsDBNull(int ordinal) => reader.IsDBNull(ordinal);

        // SQLite gives Int64 for AutoNumber (INTEGER PRIMARY KEY) columns and computed integers; Jet gives Int32.
        public int GetInt32(int ordinal)
        {
            object value = reader.GetValue(ordinal);
            return value is long number ? Convert.ToInt32(number) : (int)value;
        }

        public string GetString(int ordinal) => reader.GetString(ordinal);

        public bool GetBoolean(int ordinal) => reader.GetBoolean(ordinal);

        public DateTime GetDateTime(int ordinal) => reader.GetDateTime(ordinal);

        public void Close() => reader.Close();

        public void Dispose() => reader.Dispose();
    }
}
