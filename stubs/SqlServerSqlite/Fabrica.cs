// Stand-in for SQL Server, which can't be had here: an ADO.NET provider that runs each statement
// on SQLite (Mono.Data.Sqlite), after rewriting the T-SQL forms that this project sends.
// The configuration names it as the connection strings' providerName.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerSqlite
{
    public sealed class Fabrica : DbProviderFactory
    {
        public static readonly Fabrica Instance = new Fabrica();

        public override DbConnection CreateConnection() { return new SqliteConnection(); }

        public override DbCommand CreateCommand() { return new Comando(); }

        public override DbDataAdapter CreateDataAdapter() { return new Adaptador(); }
    }

    sealed class Adaptador : DbDataAdapter
    {
    }

    sealed class Comando : DbCommand
    {
        private readonly SqliteCommand interno = new SqliteCommand();

        public override string CommandText { get; set; }
        public override int CommandTimeout { get { return interno.CommandTimeout; } set { interno.CommandTimeout = value; } }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get { return interno.Connection; } set { interno.Connection = (SqliteConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return interno.Parameters; } }
        protected override DbTransaction DbTransaction { get { return interno.Transaction; } set { interno.Transaction = (SqliteTransaction)value; } }

        public override void Cancel() { interno.Cancel(); }
        /// <summary>
        /// Prepare does nothing here, whereas SqlCommand.Prepare creates a prepared statement on
        /// the server.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return interno.CreateParameter(); }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior comportamiento)
        {
            interno.CommandText = Traducir(CommandText);
            return interno.ExecuteReader(comportamiento);
        }

        public override int ExecuteNonQuery()
        {
            interno.CommandText = Traducir(CommandText);
            return interno.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            interno.CommandText = Traducir(CommandText);
            return interno.ExecuteScalar();
        }

        /// <summary>
        /// Rewrites WITH(NOLOCK), the db.dbo. and dbo. prefixes, CONVERT(nvarchar,x,111),
        /// SELECT [DISTINCT] TOP n and + next to a string literal into their SQLite forms.
        /// </summary>
        private static string Traducir(string sql)
        {
            sql = Regex.Replace(sql, @"\s*\bwith\s*\(\s*nolock\s*\)", " ", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\b(\w+\.)?dbo\.", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bconvert\s*\(\s*nvarchar\s*,\s*([\w.]+)\s*,\s*111\s*\)", "strftime('%Y/%m/%d',$1)", RegexOptions.IgnoreCase);
            Match top = Regex.Match(sql, @"^\s*select\s+(distinct\s+)?top\s+(\d+)\s", RegexOptions.IgnoreCase);
            if (top.Success)
                sql = "SELECT " + top.Groups[1].Value + sql.Substring(top.Length) + " LIMIT " + top.Groups[2].Value;
            // SQL Server joins strings with +, and SQLite with ||. A bare + becomes || only next
            // to a string literal, so + between two text columns stays numeric addition here,
            // unlike in SQL Server.
            return Regex.Replace(sql, @"'(?:[^']|'')*'|\+", m => m.Value != "+" ? m.Value
                : sql.Substring(0, m.Index).TrimEnd().EndsWith("'") || sql.Substring(m.Index + 1).TrimStart().StartsWith("'") ? "||" : "+");
        }
    }
}
