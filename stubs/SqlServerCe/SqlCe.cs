// Stand-in for SQL Server Compact (System.Data.SqlServerCe), written for this project from its callers:
// connection, command, data reader, parameter, data adapter and engine. The .sdf file is an SQLite database (through
// Microsoft.Data.Sqlite); the T-SQL that LINQ to SQL sends in its SQL CE mode is turned into SQLite's dialect.
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection : SqliteConnection
    {
        public SqlCeConnection(string connectionString) : base(ToSqlite(connectionString)) { }

        /// <summary>Keeps only the file of "Data Source=…; Password=…" (the password is not enforced).</summary>
        internal static string ToSqlite(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var file = builder.ContainsKey("Data Source") ? builder["Data Source"].ToString() : "";
            // The program writes Windows paths; SQLite opens the file as the file system spells it.
            return new SqliteConnectionStringBuilder { DataSource = file.Replace('\\', System.IO.Path.DirectorySeparatorChar) }.ConnectionString;
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlCeCommand(null, this);
        }
    }

    public class SqlCeCommand : SqliteCommand
    {
        public SqlCeCommand(string commandText, SqlCeConnection connection) : base(null, connection)
        {
            CommandText = commandText;
        }

        public override string CommandText
        {
            get { return base.CommandText; }
            set { base.CommandText = ToSqlite(value); }
        }

        /// <summary>TOP (n) becomes LIMIT n, @@IDENTITY and SCOPE_IDENTITY() the last row id, an IDENTITY column an SQLite row id; the NOLOCK table hint is dropped.</summary>
        internal static string ToSqlite(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            var top = Regex.Match(sql, @"^\s*SELECT\s+TOP\s*\(?\s*(\d+)\s*\)?\s+(.*?);?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (top.Success) sql = "SELECT " + top.Groups[2].Value + " LIMIT " + top.Groups[1].Value;
            sql = Regex.Replace(sql, @"\s+WITH\s*\(\s*NOLOCK\s*\)", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"CONVERT\s*\(\s*\w+\s*,\s*(@@IDENTITY|SCOPE_IDENTITY\(\))\s*\)|@@IDENTITY|SCOPE_IDENTITY\(\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
            if (Regex.IsMatch(sql, @"\bIDENTITY\b", RegexOptions.IgnoreCase) && sql.TrimStart().StartsWith("CREATE TABLE", StringComparison.OrdinalIgnoreCase))
            {
                sql = Regex.Replace(sql, @"\bInt\s+NOT\s+NULL\s+IDENTITY(\s*\(\s*\d+\s*,\s*\d+\s*\))?", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
                sql = Regex.Replace(sql, @",\s*CONSTRAINT\s+\[?\w+\]?\s+PRIMARY\s+KEY\s*\([^)]*\)", "", RegexOptions.IgnoreCase);
            }
            return sql;
        }

        public new SqlCeDataReader ExecuteReader()
        {
            return (SqlCeDataReader)ExecuteDbDataReader(CommandBehavior.Default);
        }

        private SqlCeDataReader _reader;
        private bool _disposeWhenReaderCloses;

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return _reader = new SqlCeDataReader(base.ExecuteDbDataReader(behavior), () =>
            {
                if (_disposeWhenReaderCloses) { _disposeWhenReaderCloses = false; base.Dispose(true); }
            });
        }

        /// <summary>SQL CE keeps a reader open after its command is disposed, SQLite closes it: the command waits for its reader.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _reader != null && !_reader.IsClosed) { _disposeWhenReaderCloses = true; return; }
            base.Dispose(disposing);
        }
    }

    /// <summary>LINQ to SQL in its SQL CE mode reads through this type; it passes everything on to SQLite's reader.</summary>
    public class SqlCeDataReader : DbDataReader
    {
        private readonly DbDataReader r;
        private readonly Action closed;

        internal SqlCeDataReader(DbDataReader reader, Action closed = null) { r = reader; this.closed = closed; }

        public override int Depth => r.Depth;
        public override int FieldCount => r.FieldCount;
        public override bool HasRows => r.HasRows;
        public override bool IsClosed => r.IsClosed;
        public override int RecordsAffected => r.RecordsAffected;
        public override object this[int ordinal] => r[ordinal];
        public override object this[string name] => r[name];
        public override bool GetBoolean(int i) => r.GetBoolean(i);
        public override byte GetByte(int i) => r.GetByte(i);
        public override long GetBytes(int i, long o, byte[] b, int bo, int l) => r.GetBytes(i, o, b, bo, l);
        public override char GetChar(int i) => r.GetChar(i);
        public override long GetChars(int i, long o, char[] b, int bo, int l) => r.GetChars(i, o, b, bo, l);
        public override string GetDataTypeName(int i) => r.GetDataTypeName(i);
        public override DateTime GetDateTime(int i) => r.GetDateTime(i);
        public override decimal GetDecimal(int i) => r.GetDecimal(i);
        public override double GetDouble(int i) => r.GetDouble(i);
        public override System.Collections.IEnumerator GetEnumerator() => r.GetEnumerator();
        public override Type GetFieldType(int i) => r.GetFieldType(i);
        public override float GetFloat(int i) => r.GetFloat(i);
        public override Guid GetGuid(int i) => r.GetGuid(i);
        public override short GetInt16(int i) => r.GetInt16(i);
        public override int GetInt32(int i) => r.GetInt32(i);
        public override long GetInt64(int i) => r.GetInt64(i);
        public override string GetName(int i) => r.GetName(i);
        public override int GetOrdinal(string name) => r.GetOrdinal(name);
        public override System.Data.DataTable GetSchemaTable() => r.GetSchemaTable();
        public override string GetString(int i) => r.GetString(i);
        public override object GetValue(int i) => r.GetValue(i);
        public override int GetValues(object[] values) => r.GetValues(values);
        public override bool IsDBNull(int i) => r.IsDBNull(i);
        public override bool NextResult() => r.NextResult();
        public override bool Read() => r.Read();
        public override void Close() { r.Close(); closed?.Invoke(); }
        protected override void Dispose(bool disposing) { if (disposing) { r.Dispose(); closed?.Invoke(); } base.Dispose(disposing); }
    }

    public class SqlCeParameter : SqliteParameter
    {
    }

    public class SqlCeDataAdapter : DbDataAdapter
    {
        public SqlCeDataAdapter(string selectCommandText, SqlCeConnection connection)
        {
            SelectCommand = new SqlCeCommand(selectCommandText, connection);
        }
    }

    /// <summary>Creates the database file; LINQ to SQL calls it by reflection in its SQL CE mode.</summary>
    public class SqlCeEngine : IDisposable
    {
        private readonly string _connectionString;

        public SqlCeEngine(string connectionString)
        {
            _connectionString = connectionString;
        }

        public void CreateDatabase()
        {
            using (var connection = new SqlCeConnection(_connectionString))
            {
                var file = connection.DataSource;
                if (File.Exists(file)) throw new InvalidOperationException("The database file already exists: " + file);
                var dir = Path.GetDirectoryName(Path.GetFullPath(file));
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "PRAGMA user_version = 1";
                    command.ExecuteNonQuery();
                }
            }
        }

        public void Dispose() { }
    }
}
