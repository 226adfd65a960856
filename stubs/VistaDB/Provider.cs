// Stand-in for VistaDB's ADO.NET provider (VistaDB.Provider), written for this project from its callers:
// connection, command, data reader, parameter, data adapter and command builder. A .vdb3 file is an SQLite
// database (through Microsoft.Data.Sqlite); the VistaDB SQL that the callers send is turned into SQLite's dialect,
// and values come back with the .NET types of the declared column types.
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace VistaDB.Provider
{
    public class VistaDBConnection : SqliteConnection
    {
        public VistaDBConnection(string connectionString) : base(ToSqlite(connectionString)) { }

        /// <summary>Keeps only the file of "Data Source=…; Password=…" (the password is not enforced).</summary>
        internal static string ToSqlite(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var file = builder.ContainsKey("Data Source") ? builder["Data Source"].ToString() : "";
            // The program writes Windows paths; SQLite opens the file as the file system spells it.
            return new SqliteConnectionStringBuilder { DataSource = file.Replace('\\', System.IO.Path.DirectorySeparatorChar), Pooling = false }.ConnectionString;
        }

        protected override DbCommand CreateDbCommand()
        {
            return new VistaDBCommand(null, this);
        }

        /// <summary>"ForeignKeys": one row a foreign key of any table.</summary>
        public override DataTable GetSchema(string collectionName)
        {
            if (!string.Equals(collectionName, "ForeignKeys", StringComparison.OrdinalIgnoreCase)) return base.GetSchema(collectionName);
            var table = new DataTable("ForeignKeys");
            table.Columns.Add("TABLE_NAME");
            table.Columns.Add("FKEY_TO_TABLE");
            table.Columns.Add("FKEY_FROM_COLUMN");
            table.Columns.Add("FKEY_TO_COLUMN");
            using (var command = new VistaDBCommand("SELECT m.name, f.[table], f.[from], f.[to] FROM sqlite_master m JOIN pragma_foreign_key_list(m.name) f WHERE m.type = 'table'", this))
            using (var reader = command.ExecuteReader())
                while (reader.Read()) table.Rows.Add(reader[0], reader[1], reader[2], reader[3]);
            return table;
        }
    }

    public class VistaDBCommand : SqliteCommand
    {
        public VistaDBCommand(string commandText, VistaDBConnection connection) : base(null, connection)
        {
            CommandText = commandText;
        }

        public override string CommandText
        {
            get { return base.CommandText; }
            set { base.CommandText = ToSqlite(value); }
        }

        /// <summary>
        /// ENCRYPTED is dropped, TOP n becomes LIMIT n, an identity primary key an SQLite row id, an added primary key a unique index and an IDENTITY column
        /// a trigger that numbers the rows inserted without a value.
        /// </summary>
        internal static string ToSqlite(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            const RegexOptions opt = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            sql = Regex.Replace(sql, @"\s+ENCRYPTED\b", "", opt);
            var top = Regex.Match(sql, @"^\s*SELECT\s+TOP\s*\(?\s*(\d+)\s*\)?\s+(.*?);?\s*$", opt);
            if (top.Success) sql = "SELECT " + top.Groups[2].Value + " LIMIT " + top.Groups[1].Value;
            sql = Regex.Replace(sql, @"\b(BIG)?INT\s+NOT\s+NULL\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)\s+PRIMARY\s+KEY", "INTEGER PRIMARY KEY AUTOINCREMENT", opt);
            sql = Regex.Replace(sql, @"ALTER\s+TABLE\s+\[?(\w+)\]?\s+ADD\s+CONSTRAINT\s+\[?([\w ]+?)\]?\s+PRIMARY\s+KEY\s*\(([^)]*)\)",
                "CREATE UNIQUE INDEX [$1_$2] ON [$1] ($3)", opt);
            sql = Regex.Replace(sql, @"ALTER\s+TABLE\s+\[?(\w+)\]?\s+ALTER\s+COLUMN\s+\[?(\w+)\]?[^;]*?IDENTITY\s*\(\s*(-?\d+)\s*,\s*(-?\d+)\s*\)",
                "CREATE TRIGGER [$1_$2_identity] AFTER INSERT ON [$1] WHEN NEW.[$2] IS NULL BEGIN UPDATE [$1] SET [$2] = IFNULL((SELECT MAX([$2]) FROM [$1]) + $4, $3) WHERE rowid = NEW.rowid; END", opt);
            return sql;
        }

        public new VistaDBDataReader ExecuteReader()
        {
            return (VistaDBDataReader)ExecuteDbDataReader(CommandBehavior.Default);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // The command builder reads key information from SQLite's own schema table.
            if ((behavior & (CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo)) != 0) return base.ExecuteDbDataReader(behavior);
            using (var reader = base.ExecuteDbDataReader(behavior))
                return new VistaDBDataReader(VistaDBDataReader.Load(reader));
        }

        public override object ExecuteScalar()
        {
            using (var reader = ExecuteReader())
                return reader.Read() ? reader[0] : null;
        }
    }

    /// <summary>The rows of the first result, read at once, with the .NET types of the declared column types.</summary>
    public class VistaDBDataReader : DbDataReader
    {
        private readonly DataTableReader r;

        internal VistaDBDataReader(DataTable table) { r = table.CreateDataReader(); }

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
        public override string GetString(int i) => r.GetString(i);
        public override object GetValue(int i) => r.GetValue(i);
        public override int GetValues(object[] values) => r.GetValues(values);
        public override bool IsDBNull(int i) => r.IsDBNull(i);
        public override bool NextResult() => r.NextResult();
        public override bool Read() => r.Read();

        internal static DataTable Load(DbDataReader reader)
        {
            var table = new DataTable { Locale = CultureInfo.InvariantCulture };
            for (var i = 0; i < reader.FieldCount; i++)
                table.Columns.Add(reader.GetName(i), TypeOf(reader.GetDataTypeName(i)));
            while (reader.Read())
            {
                var row = table.NewRow();
                for (var i = 0; i < reader.FieldCount; i++)
                    row[i] = reader.IsDBNull(i) ? DBNull.Value : Convert(reader.GetValue(i), table.Columns[i].DataType);
                table.Rows.Add(row);
            }
            while (reader.NextResult()) { }
            return table;
        }

        private static Type TypeOf(string declared)
        {
            switch (Regex.Replace(declared ?? "", @"\(.*", "").Trim().ToUpperInvariant())
            {
                case "INT": case "INTEGER": return typeof(int);
                case "BIGINT": return typeof(long);
                case "SMALLINT": return typeof(short);
                case "BIT": return typeof(bool);
                case "FLOAT": return typeof(double);
                case "REAL": return typeof(float);
                case "DATETIME": return typeof(DateTime);
                case "": return typeof(object);
                default: return typeof(string);
            }
        }

        private static object Convert(object value, Type type)
        {
            // An expression such as Count(*) has no declared type: integers come back as Int32 where they fit.
            if (type == typeof(object)) return value is long l && l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : value;
            if (type == typeof(DateTime) && value is string s) return DateTime.Parse(s, CultureInfo.InvariantCulture);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }

    public class VistaDBParameter : SqliteParameter
    {
    }

    public class VistaDBDataAdapter : DbDataAdapter
    {
        public VistaDBDataAdapter(string selectCommandText, VistaDBConnection connection)
        {
            SelectCommand = new VistaDBCommand(selectCommandText, connection);
        }
    }

    public class VistaDBCommandBuilder : DbCommandBuilder
    {
        public VistaDBCommandBuilder(VistaDBDataAdapter adapter)
        {
            QuotePrefix = "[";
            QuoteSuffix = "]";
            DataAdapter = adapter;
        }

        public new VistaDBCommand GetUpdateCommand()
        {
            return (VistaDBCommand)base.GetUpdateCommand();
        }

        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause) { }

        protected override string GetParameterName(int parameterOrdinal) { return "@p" + parameterOrdinal; }

        protected override string GetParameterName(string parameterName) { return "@" + parameterName; }

        protected override string GetParameterPlaceholder(int parameterOrdinal) { return "@p" + parameterOrdinal; }

        /// <summary>
        /// Unlike the usual ADO.NET command builders, which hook the adapter's RowUpdating event
        /// here, this stub adds no handler. The adapter's Update therefore gets no generated
        /// commands on its own, and the update command has to be taken from GetUpdateCommand and
        /// set on the adapter.
        /// </summary>
        protected override void SetRowUpdatingHandler(DbDataAdapter adapter) { }
    }
}
