/*
 * Holds one lazily created connection and routes every instance query through the Connection
 * property. That property first makes sure an embedded database file exists, then builds the
 * provider's connection and reopens it whenever it is not open. The static helpers work on any
 * IDbConnection and branch on whether it is an OracleConnection: they prefix parameter names,
 * rewrite SQL for Oracle, and query the schema tables. Dispose releases the connection and clears
 * the connection string, so the instance is not reused afterwards.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using brivaria.VistaDB;
using VistaDB.Provider;

namespace valreza.Data
{
    /// <summary>
    /// One connection to a database of the given provider, opened on first use. An embedded database file
    /// (SQL Server Compact, VistaDB) that does not exist yet is created and filled by the SQL script.
    /// </summary>
    public class Database : IDisposable
    {
        private readonly DatabaseProvider _provider;
        private readonly byte[] _sqlScript;
        /// <summary>
        /// Not readonly because Dispose sets it to null.
        /// </summary>
        private string _connectionString;
        /// <summary>
        /// Null until the first Connection access, and again after Dispose.
        /// </summary>
        private IDbConnection _connection;

        public Database(string connectionString, DatabaseProvider provider, byte[] sqlScript)
        {
            _connectionString = connectionString;
            _provider = provider;
            _sqlScript = sqlScript;
        }

        /// <summary>
        /// Null once disposed, so DatabaseFactory builds a new instance instead of reusing this one.
        /// </summary>
        public string ConnectionString
        {
            get { return _connectionString; }
        }

        public DatabaseProvider Provider
        {
            get { return _provider; }
        }

        public IDbConnection Connection
        {
            get
            {
                // A null connection means first use, so the file check and creation happen once,
                // before the connection that needs the file is built.
                if (_connection == null)
                {
                    CreateDatabaseFile();
                    _connection = CreateConnection(_connectionString, _provider);
                }
                // Every access returns an open connection, also when it was closed in between by a
                // caller holding the reference.
                if (_connection.State != ConnectionState.Open)
                {
                    _connection.Open();
                }
                return _connection;
            }
        }

        internal static IDbConnection CreateConnection(string connectionString, DatabaseProvider provider)
        {
            // The enum aliases share values with the five cases here, so they are accepted too;
            // MsAccess (5) and SqlLite (6) fall to default and throw.
            switch (provider)
            {
                case DatabaseProvider.SqlCompactEdition:
                    return new SqlCeConnection(connectionString);
                case DatabaseProvider.VistaDB:
                    return new VistaDBConnection(connectionString);
                case DatabaseProvider.MsSql:
                    return new SqlConnection(connectionString);
                case DatabaseProvider.Oracle:
                    return new OracleConnection(connectionString);
                case DatabaseProvider.Odbc:
                    return new OdbcConnection(connectionString);
                default:
                    throw new NotSupportedException("DatabaseProvider:" + provider);
            }
        }

        private void CreateDatabaseFile()
        {
            // Server providers keep their database elsewhere, so there is no file to create.
            if (_provider != DatabaseProvider.SqlCompactEdition && _provider != DatabaseProvider.VistaDB)
            {
                return;
            }
            var builder = new DbConnectionStringBuilder { ConnectionString = _connectionString };
            var fileName = builder.ContainsKey("Data Source") ? builder["Data Source"].ToString() : "";
            if (File.Exists(fileName))
            {
                return;
            }
            // When the connection string has no Password key, the file is created with an empty
            // password.
            var password = builder.ContainsKey("Password") ? builder["Password"].ToString() : "";

            if (_provider == DatabaseProvider.VistaDB)
            {
                var creator = new VistaDBCreator { ConnectionString = _connectionString, Password = password };
                if (_sqlScript == null)
                {
                    creator.CreateEmptyDatabase(fileName, password);
                }
                else
                {
                    creator.CreateDatabase(new MemoryStream(_sqlScript), fileName, password);
                }
                // Returning here keeps the SqlCeEngine code below for SqlCompactEdition only.
                return;
            }

            // The engine creates an empty file from the connection string. The script then runs
            // over a separate connection that is disposed at once, so _connection is built
            // afterwards against the finished file.
            using (var engine = new SqlCeEngine(_connectionString))
            {
                engine.CreateDatabase();
            }
            if (_sqlScript != null)
            {
                using (var connection = CreateConnection(_connectionString, _provider))
                {
                    connection.Open();
                    // The whole script is decoded as UTF-8 and sent as one command.
                    using (var command = Statics.GetCommand(Encoding.UTF8.GetString(_sqlScript), connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        public IDataReader ExecuteReader(string sqlQuery)
        {
            // Going through the Connection property opens the connection, and on first use creates
            // the file.
            using (var command = Statics.GetCommand(sqlQuery, Connection))
            {
                return command.ExecuteReader();
            }
        }

        public int ExecuteNonQuery(string sqlQuery)
        {
            using (var command = Statics.GetCommand(sqlQuery, Connection))
            {
                return command.ExecuteNonQuery();
            }
        }

        public object ExecuteScalar(string sqlQuery)
        {
            using (var command = Statics.GetCommand(sqlQuery, Connection))
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// A parameter of the connection's provider; the name is given without prefix, the SQL names it @name.
        /// </summary>
        public static DbParameter GetDbParameter(string paramName, object paramValue, IDbConnection connection)
        {
            var parameter = connection.GetParameter();
            // For example "id" becomes "@id" for SQL Server and stays "id" for Oracle. This
            // matches AdjustSqlCommandForOracle, which turns @id in the SQL into :id.
            parameter.ParameterName = connection is OracleConnection ? paramName : "@" + paramName;
            // A null value becomes DBNull.Value, so the provider sends SQL NULL.
            parameter.Value = paramValue ?? DBNull.Value;
            return parameter;
        }

        /// <summary>
        /// Oracle takes :name parameters and knows no table hints or square brackets; other SQL is returned as it is.
        /// </summary>
        public static string AdjustSqlCommandForOracle(string sql, IDbConnection connection)
        {
            if (!(connection is OracleConnection))
            {
                return sql;
            }
            // The hints are removed first, then parameters are renamed, then brackets are dropped.
            // For example "SELECT [Id] FROM [T] WITH (NOLOCK) WHERE Id=@id" becomes "SELECT Id
            // FROM T WHERE Id=:id". Brackets around names with spaces or other non-word characters
            // stay as they are.
            sql = Regex.Replace(sql, @"\s*WITH\s*\(\s*NOLOCK\s*\)", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"@(\w+)", ":$1");
            return Regex.Replace(sql, @"\[(\w+)\]", "$1");
        }

        /// <summary>
        /// For Oracle the output parameter :newId that carries a new row's key; null for every other
        /// provider, whose key comes back from the statement's scalar result.
        /// </summary>
        public static DbParameter GetOracleOutputParameter(IDbConnection connection)
        {
            if (!(connection is OracleConnection))
            {
                return null;
            }
            var parameter = connection.GetParameter();
            // Oracle parameter names carry no prefix, as in GetDbParameter.
            parameter.ParameterName = "newId";
            parameter.DbType = DbType.Int32;
            parameter.Direction = ParameterDirection.Output;
            return parameter;
        }

        /// <summary>
        /// Whether the table exists in the connection's database (Oracle: in the user's schema).
        /// </summary>
        public static bool TableExists(string tableName, IDbConnection connection)
        {
            // Oracle stores unquoted names in upper case, so the given name is uppercased there.
            // Other providers compare it as given.
            return connection is OracleConnection
                ? CountSchemaRows("SELECT COUNT(*) FROM USER_TABLES WHERE TABLE_NAME=UPPER(:name)", connection, tableName) > 0
                : CountSchemaRows("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME=@name", connection, tableName) > 0;
        }

        /// <summary>
        /// Whether the table has the column (SQL Server: in the given schema, e.g. "dbo").
        /// </summary>
        public static bool TableColumnExists(string schema, string tableName, string columnName, IDbConnection connection)
        {
            // The Oracle query ignores the schema because it looks only at the user's own tables.
            // Only the other query gets the schema parameter.
            return connection is OracleConnection
                ? CountSchemaRows("SELECT COUNT(*) FROM USER_TAB_COLUMNS WHERE TABLE_NAME=UPPER(:name) AND COLUMN_NAME=UPPER(:column)", connection, tableName, columnName) > 0
                : CountSchemaRows("SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA=@schema AND TABLE_NAME=@name AND COLUMN_NAME=@column", connection, tableName, columnName, schema) > 0;
        }

        /// <summary>
        /// Runs the CREATE TABLE statement unless the table already exists.
        /// </summary>
        public static void CreateTable(string createSql, string tableName, IDbConnection connection)
        {
            // This makes the call repeatable: once the table exists, later calls do nothing.
            // tableName must be the table that createSql creates.
            if (TableExists(tableName, connection))
            {
                return;
            }
            using (var command = Statics.GetCommand(createSql, connection))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Parameters are added only for the arguments given, and each SQL text names exactly
        /// those.
        /// </summary>
        private static int CountSchemaRows(string sql, IDbConnection connection, string name, string column = null, string schema = null)
        {
            using (var command = Statics.GetCommand(sql, connection))
            {
                command.Parameters.Add(GetDbParameter("name", name, connection));
                if (column != null) command.Parameters.Add(GetDbParameter("column", column, connection));
                if (schema != null) command.Parameters.Add(GetDbParameter("schema", schema, connection));
                // Convert.ToInt32 accepts the count in whichever numeric type the provider
                // returns, such as decimal for an Oracle NUMBER.
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public void Dispose()
        {
            // The null check and reset make a second Dispose do nothing.
            if (_connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
            _connectionString = null;
        }
    }
}
