// Stand-in for the Jet OLE DB provider's OleDbCommand and its parameters (System.Data.OleDb is not implemented
// under Mono), backed by SQLite through Mono.Data.Sqlite. The Jet SQL the program sends is translated to SQLite
// before it runs; parameters bind by position, as in OLE DB.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbCommand
    {
        // Text literals (with Jet's ' + Chr(39) + ' joins) come first, so nothing inside a literal is rewritten.
        private static readonly Regex JetSql = new Regex(
            @"'(?<part>(?:[^']|'')*)'(?: \+ Chr\(39\) \+ '(?<part>(?:[^']|'')*)')*" +
            @"|#(?<date>\d{4}\D\d\d\D\d\d)(?: (?<time>\d\d\D\d\d\D\d\d))?#" +
            @"|Format\((?<column>[\w.]+), *'yyyy/mm/dd hh:nn:ss'\)" +
            @"|(?<having>\bHAVING\b)|(?<identity>@@IDENTITY)|(?<parameter>@\w+)|(?<set>\bSET\s+)\w+\.",
            RegexOptions.IgnoreCase);

        private readonly OleDbConnection connection;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            this.connection = connection;
        }

        public string CommandText { get; set; }

        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public OleDbTransaction Transaction { get; set; }

        public int ExecuteNonQuery()
        {
            using (var command = ToSqlite())
            {
                return command.ExecuteNonQuery();
            }
        }

        // Jet has no 64-bit integers: COUNT, @@IDENTITY and AutoNumber values are Int32 there.
        public object ExecuteScalar()
        {
            using (var command = ToSqlite())
            {
                object value = command.ExecuteScalar();
                return value is long number ? Convert.ToInt32(number) : value;
            }
        }

        public OleDbDataReader ExecuteReader() => new OleDbDataReader(ToSqlite().ExecuteReader());

        internal SqliteCommand ToSqlite()
        {
            // No check is made that Transaction is set while the connection has a transaction
            // open, unlike the OleDb provider, which then throws InvalidOperationException.
            var command = new SqliteCommand(ToSqliteSql(CommandText), connection.Sqlite, Transaction?.Sqlite);
            foreach (var parameter in Parameters.Items)
            {
                command.Parameters.Add(new SqliteParameter { Value = parameter.Value });
            }
            return command;
        }

        internal static string ToSqliteSql(string jet)
        {
            bool grouped = jet.IndexOf("GROUP BY", StringComparison.OrdinalIgnoreCase) >= 0;
            return JetSql.Replace(jet, m =>
            {
                if (m.Groups["part"].Success)
                    return "'" + string.Join("''", m.Groups["part"].Captures.Cast<Capture>().Select(c => c.Value)) + "'";
                if (m.Groups["date"].Success)
                    return "'" + Regex.Replace(m.Groups["date"].Value, @"\D", "-")
                        + (m.Groups["time"].Success ? " " + Regex.Replace(m.Groups["time"].Value, @"\D", ":") : "") + "'";
                if (m.Groups["column"].Success)
                    return "strftime('%Y/%m/%d %H:%M:%S', " + m.Groups["column"].Value + ")";
                if (m.Groups["having"].Success)
                    return grouped ? m.Value : "WHERE";
                if (m.Groups["identity"].Success)
                    return "last_insert_rowid()";
                if (m.Groups["parameter"].Success)
                    return "?";
                return m.Groups["set"].Value;
            });
        }
    }

    public sealed class OleDbParameterCollection
    {
        internal readonly List<OleDbParameter> Items = new List<OleDbParameter>();

        public OleDbParameter Add(string parameterName, OleDbType oleDbType) => Add(parameterName, oleDbType, 0);

        /// <summary>
        /// The name, type and size are ignored in this stub and the parameter keeps none of them,
        /// unlike the OleDb provider, which sets ParameterName, OleDbType and Size; only the order
        /// of adding counts.
        /// </summary>
        public OleDbParameter Add(string parameterName, OleDbType oleDbType, int size)
        {
            var parameter = new OleDbParameter();
            Items.Add(parameter);
            return parameter;
        }

        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            var parameter = new OleDbParameter { Value = value };
            Items.Add(parameter);
            return parameter;
        }
    }

    public sealed class OleDbParameter
    {
        public object Value { get; set; }
    }
}
