/*
 * Stands in for the Access / SQL Server engine that TreeDB (002) writes its SQL for (through OleDb by default),
 * which can't be had here: an ADO.NET provider factory that hands everything on to SQLite (Mono's Mono.Data.Sqlite
 * provider) and accepts the two pieces of TreeDB's dialect that SQLite lacks: "SELECT TOP n ..." is run as
 * "SELECT ... LIMIT n", and N'...' literals as '...'. Registered in DbProviderFactories (system.data) under the
 * invariant name TreeDBProvider: in the site's web.config and in the tests' App.config.
 */
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace TreeDBProvider
{
    public sealed class Factory : DbProviderFactory
    {
        public static readonly Factory Instance = new Factory();
        static readonly DbProviderFactory Sqlite = DbProviderFactories.GetFactory("Mono.Data.Sqlite");

        public override DbConnection CreateConnection() { return Sqlite.CreateConnection(); }
        public override DbCommand CreateCommand() { return new Command(Sqlite.CreateCommand()); }
    }

    /// <summary>A SQLite command whose text is taken in TreeDB's dialect.</summary>
    sealed class Command : DbCommand
    {
        // a string literal (kept as it is), an N before a literal, or TOP n after SELECT
        static readonly Regex Dialect = new Regex(@"'(?:[^']|'')*'|\bN(?=')|(?<=\bSELECT\s+)TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);
        readonly DbCommand inner;

        public Command(DbCommand inner) { this.inner = inner; }

        public override string CommandText
        {
            get { return inner.CommandText; }
            set
            {
                string limit = "";
                string sql = Dialect.Replace(value ?? "", m =>
                {
                    if (m.Groups[1].Success) limit = " LIMIT " + m.Groups[1].Value;
                    return m.Value[0] == '\'' ? m.Value : "";
                });
                inner.CommandText = sql + limit;
            }
        }

        public override int CommandTimeout { get { return inner.CommandTimeout; } set { inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return inner.CommandType; } set { inner.CommandType = value; } }
        public override bool DesignTimeVisible { get { return inner.DesignTimeVisible; } set { inner.DesignTimeVisible = value; } }
        public override UpdateRowSource UpdatedRowSource { get { return inner.UpdatedRowSource; } set { inner.UpdatedRowSource = value; } }
        protected override DbConnection DbConnection { get { return inner.Connection; } set { inner.Connection = value; } }
        protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }
        protected override DbTransaction DbTransaction { get { return inner.Transaction; } set { inner.Transaction = value; } }
        public override void Cancel() { inner.Cancel(); }
        public override void Prepare() { inner.Prepare(); }
        protected override DbParameter CreateDbParameter() { return inner.CreateParameter(); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return inner.ExecuteReader(behavior); }
        public override int ExecuteNonQuery() { return inner.ExecuteNonQuery(); }
        public override object ExecuteScalar() { return inner.ExecuteScalar(); }
    }
}
