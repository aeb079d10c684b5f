// Stand-in for the Jet OLE DB provider's OleDbConnectionStringBuilder (System.Data.OleDb is not implemented
// under Mono); it builds the connection string that the SQLite-backed OleDbConnection stand-in reads.
using System.Collections;
using System.Data.Common;

namespace System.Data.OleDb
{
    public sealed class OleDbConnectionStringBuilder : DbConnectionStringBuilder
    {
        public string Provider { set { this["Provider"] = value; } }

        public bool PersistSecurityInfo { set { this["Persist Security Info"] = value; } }

        public string DataSource { set { this["Data Source"] = value; } }

        // A copy of the keys, so that a caller may write keys back while enumerating them.
        public override ICollection Keys => new ArrayList(base.Keys);
    }
}
