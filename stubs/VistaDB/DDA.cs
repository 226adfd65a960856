// Stand-in for VistaDB's direct data access (VistaDB.DDA), its column types and its exception, written for this
// project from its callers: create and open a database file, define and create tables with an identity column and
// indexes, insert rows field by field, find a row through an index. The file is an SQLite database.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VistaDB.Diagnostic;
using VistaDB.Provider;

namespace VistaDB
{
    public enum VistaDBType
    {
        Int, BigInt, SmallInt, Bit, Char, NChar, VarChar, NVarChar, Text, NText, DateTime, Float, Real
    }
}

namespace VistaDB.Diagnostic
{
    public class VistaDBException : Exception
    {
        public VistaDBException(string message, Exception inner = null) : base(message, inner) { }
    }
}

namespace VistaDB.DDA
{
    public enum VistaDBDatabaseOpenMode
    {
        ExclusiveReadWrite, NonexclusiveReadWrite, ExclusiveReadOnly, NonexclusiveReadOnly
    }

    public static class VistaDBEngine
    {
        public static class Connections
        {
            public static IVistaDBDDA OpenDDA() { return new DDA(); }
        }
    }

    public interface IVistaDBDDA
    {
        IVistaDBDatabase CreateDatabase(string fileName, bool stayExclusive, string password, int pageSize, int lcid, bool caseSensitive);
        IVistaDBDatabase OpenDatabase(string fileName, VistaDBDatabaseOpenMode mode, string password);
    }

    public interface IVistaDBDatabase : IDisposable
    {
        IVistaDBTableSchema NewTable(string name);
        void CreateTable(IVistaDBTableSchema schema, bool exclusive, bool readOnly);
        IVistaDBTable OpenTable(string name, bool exclusive, bool readOnly);
    }

    public interface IVistaDBTableSchema
    {
        void AddColumn(string name, VistaDBType type);
        void AddColumn(string name, VistaDBType type, int maxLength);
        void DefineIdentity(string column, string seed, string step);
        void DefineIndex(string name, string keyExpression, bool primary, bool unique);
    }

    public interface IVistaDBTable : IDisposable
    {
        void Insert();
        void PutString(string column, string value);
        void PutInt32(string column, int value);
        void PutInt64(string column, long value);
        void PutInt16(string column, short value);
        void PutDateTime(string column, DateTime value);
        void PutSingle(string column, float value);
        void PutDouble(string column, double value);
        void PutBoolean(string column, bool value);
        void Post();
        bool Find(string keyEvaluationExpression, string indexName, bool partialMatching, bool softPosition);
    }

    internal class DDA : IVistaDBDDA
    {
        /// <summary>
        /// Unlike VistaDB, this stub ignores the password, page size, locale and case sensitivity.
        /// The file is created by the first statement run on it, as a plain SQLite database with no
        /// encryption.
        /// </summary>
        public IVistaDBDatabase CreateDatabase(string fileName, bool stayExclusive, string password, int pageSize, int lcid, bool caseSensitive)
        {
            var db = new Database(fileName);
            if (File.Exists(db.File)) throw new VistaDBException("Database already exists: " + fileName);
            db.Execute("PRAGMA user_version = 1");
            return db;
        }

        /// <summary>
        /// Unlike VistaDB's exclusive and read-only modes, this stub ignores the open mode and the
        /// password. The file is opened for reading and writing by a connection that is not pooled,
        /// and only when the first statement needs it.
        /// </summary>
        public IVistaDBDatabase OpenDatabase(string fileName, VistaDBDatabaseOpenMode mode, string password)
        {
            var db = new Database(fileName);
            if (!File.Exists(db.File)) throw new VistaDBException("Database does not exist: " + fileName);
            return db;
        }
    }

    internal class Database : IVistaDBDatabase
    {
        internal readonly VistaDBConnection Connection;
        internal string File => Connection.DataSource;

        internal Database(string fileName)
        {
            Connection = new VistaDBConnection("Data Source=\"" + fileName + "\"");
        }

        internal int Execute(string sql, IDictionary<string, object> values = null)
        {
            if (Connection.State != System.Data.ConnectionState.Open) Connection.Open();
            using (var command = new VistaDBCommand(sql, Connection))
            {
                if (values != null)
                    foreach (var v in values) command.Parameters.AddWithValue("@p" + command.Parameters.Count, v.Value);
                return command.ExecuteNonQuery();
            }
        }

        public IVistaDBTableSchema NewTable(string name) { return new TableSchema(name); }

        public void CreateTable(IVistaDBTableSchema schema, bool exclusive, bool readOnly)
        {
            var s = (TableSchema)schema;
            var columns = s.Columns.Select(c => "[" + c.Item1 + "] " + (c.Item1 == s.Identity ? "INTEGER PRIMARY KEY AUTOINCREMENT" : c.Item2));
            Execute("CREATE TABLE [" + s.Name + "] (" + string.Join(", ", columns) + ")");
            foreach (var index in s.Indexes.Where(i => i.Item2 != s.Identity))
                Execute("CREATE " + (index.Item3 ? "UNIQUE " : "") + "INDEX [" + s.Name + "_" + index.Item1 + "] ON [" + s.Name + "] ([" + index.Item2 + "])");
        }

        public IVistaDBTable OpenTable(string name, bool exclusive, bool readOnly)
        {
            using (var command = new VistaDBCommand("SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = @name", Connection))
            {
                if (Connection.State != System.Data.ConnectionState.Open) Connection.Open();
                command.Parameters.AddWithValue("@name", name);
                if ((int)command.ExecuteScalar() == 0) throw new VistaDBException("Table does not exist: " + name);
            }
            return new Table(this, name);
        }

        public void Dispose() { Connection.Dispose(); }
    }

    internal class TableSchema : IVistaDBTableSchema
    {
        internal readonly string Name;
        internal string Identity;
        internal readonly List<Tuple<string, string>> Columns = new List<Tuple<string, string>>();
        internal readonly List<Tuple<string, string, bool>> Indexes = new List<Tuple<string, string, bool>>();

        internal TableSchema(string name) { Name = name; }

        public void AddColumn(string name, VistaDBType type) { AddColumn(name, type, 0); }

        public void AddColumn(string name, VistaDBType type, int maxLength)
        {
            Columns.Add(Tuple.Create(name, type.ToString().ToUpperInvariant() + (maxLength > 0 ? "(" + maxLength + ")" : "")));
        }

        /// <summary>
        /// Unlike VistaDB, this stub ignores seed and step. CreateTable turns the identity column
        /// into an SQLite AUTOINCREMENT key, whose numbering does not follow them.
        /// </summary>
        public void DefineIdentity(string column, string seed, string step) { Identity = column; }

        /// <summary>
        /// Unlike VistaDB key expressions, the key expression here is used as a single column name,
        /// and primary only makes the index unique.
        /// </summary>
        public void DefineIndex(string name, string keyExpression, bool primary, bool unique)
        {
            Indexes.Add(Tuple.Create(name, keyExpression, primary || unique));
        }
    }

    internal class Table : IVistaDBTable
    {
        private readonly Database _db;
        private readonly string _name;
        private Dictionary<string, object> _row;

        internal Table(Database db, string name) { _db = db; _name = name; }

        public void Insert() { _row = new Dictionary<string, object>(); }

        private void Put(string column, object value)
        {
            if (_row == null) throw new VistaDBException("No row to put values into: call Insert first");
            _row[column] = value;
        }

        public void PutString(string column, string value) { Put(column, value); }
        public void PutInt32(string column, int value) { Put(column, value); }
        public void PutInt64(string column, long value) { Put(column, value); }
        public void PutInt16(string column, short value) { Put(column, value); }
        public void PutDateTime(string column, DateTime value) { Put(column, value); }
        public void PutSingle(string column, float value) { Put(column, value); }
        public void PutDouble(string column, double value) { Put(column, value); }
        public void PutBoolean(string column, bool value) { Put(column, value); }

        public void Post()
        {
            if (_row == null) throw new VistaDBException("No row to post: call Insert first");
            var names = string.Join(", ", _row.Keys.Select(k => "[" + k + "]"));
            var marks = string.Join(", ", _row.Keys.Select((k, i) => "@p" + i));
            _db.Execute("INSERT INTO [" + _name + "] (" + names + ") VALUES (" + marks + ")", _row);
            _row = null;
        }

        /// <summary>The key expression is compared with the first column of the named index.</summary>
        public bool Find(string keyEvaluationExpression, string indexName, bool partialMatching, bool softPosition)
        {
            string column;
            using (var command = new VistaDBCommand("SELECT name FROM pragma_index_info(@index)", _db.Connection))
            {
                command.Parameters.AddWithValue("@index", _name + "_" + indexName);
                column = command.ExecuteScalar() as string;
            }
            if (column == null) throw new VistaDBException("Index does not exist: " + indexName);
            using (var command = new VistaDBCommand("SELECT 1 FROM [" + _name + "] WHERE [" + column + "] = " + keyEvaluationExpression + " LIMIT 1", _db.Connection))
                return command.ExecuteScalar() != null;
        }

        public void Dispose() { }
    }
}
