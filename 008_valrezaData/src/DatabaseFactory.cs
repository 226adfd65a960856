/*
 * Builds Database objects from file paths, server settings or ready connection strings, and caches
 * them per managed thread. The file-based overloads call PrepareDatabase, which derives a file
 * name and connection string and may set the shared static _sqlScript. The private CreateDatabase
 * then hands that script to the core overload, so the two calls must run together. The core
 * overload keeps one dictionary per thread, keyed by connection string, and returns the cached
 * Database when ReuseConnections is on. DisposeAll disposes every recorded instance and empties
 * the cache. The class also contains helpers for SQL Server and Oracle connection strings and an
 * interactive Oracle connection test.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.Data.Properties;
using System.IO;
using System.Threading;

namespace valreza.Data
{
    /// <summary>
    /// static factory class for creating database connection objects.
    /// </summary>
    public static class DatabaseFactory
    {
        /// <summary>
        /// Outer key is the managed thread id; inner key is the exact connection string, so strings
        /// that differ in any character get separate entries. Each inner Dictionary is used only by
        /// its own thread and under thisLock.
        /// </summary>
        private static readonly IDictionary<int, Dictionary<string, Database>> databases = new ConcurrentDictionary<int, Dictionary<string, Database>>();
        /// <summary>
        /// Volatile so a change made on one thread is seen by threads that are calling
        /// CreateDatabase.
        /// </summary>
        private static volatile bool _reuseConnections = false;
        /// <summary>
        /// One lock object guards the whole cache; the server-based CreateDatabase takes it and
        /// then calls the core overload, which takes it again on the same thread, and Monitor
        /// allows this.
        /// </summary>
        private static volatile object thisLock = new object();

        /// <summary>
        /// Script passed to the next Database built through the private CreateDatabase;
        /// PrepareDatabase sets it only in its VistaDB branches, and the connection-string overload
        /// resets it to null.
        /// </summary>
        private static byte[] _sqlScript = null;

        /// <summary>
        /// When false, every CreateDatabase call builds a new Database; when true, a thread gets
        /// back the instance it already created for the same connection string.
        /// </summary>
        public static bool ReuseConnections
        {
            get
            {
                return _reuseConnections;
            }
            set
            {
                _reuseConnections = value;
            }
        }

        public static void CheckOracleConnection(string server, string user, string password, bool integratedSecurity)
        {
            // An empty server only shows a prompt and never tries to connect.
            if (!String.IsNullOrEmpty(server))
            {
                try
                {
                    // Integrated security skips user and password, the same rule as the
                    // OracleConnectionStringBuilder helper below.
                    var oracleConnectionStringBuilder = new OracleConnectionStringBuilder();
                    oracleConnectionStringBuilder.DataSource = server;
                    oracleConnectionStringBuilder.IntegratedSecurity = integratedSecurity;
                    if (!integratedSecurity)
                    {
                        oracleConnectionStringBuilder.UserID = user;
                        oracleConnectionStringBuilder.Password = password;
                    }
                    var connection = new OracleConnection(oracleConnectionStringBuilder.ConnectionString);
                    // A failed Open throws out of this method instead of reaching the "Connection
                    // failed" branch; only ArgumentException is caught and rewrapped below.
                    connection.Open();
                    if (connection.State == System.Data.ConnectionState.Open)
                    {
                        // DefaultDesktopOnly shows the box on the active desktop, so no owner
                        // window is needed.
                        MessageBoxAdapter.Show("Connection succeeded", null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        connection.Close();
                    }
                    else
                    {
                        MessageBoxAdapter.Show("Connection failed", null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    }
                }
                catch (ArgumentException ex)
                {
                    //if a wrong connection string is used
                    throw new ArgumentException("Syntax error in connection string parsing", ex);
                }
                finally
                {
                    // Runs on success and on failure, forcing a garbage collection before the
                    // method returns or rethrows.
                    GC.Collect();
                }
            }
            else
            {
                MessageBoxAdapter.Show("Please specify a database server", null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Strips each leading "..\" from applicationName (passed by ref, so the caller sees the
        /// shortened name) and moves scriptPath up one parent directory for each. For example,
        /// "..\..\Shop" with "C:\a\b\c\" gives applicationName "Shop" and the path "C:\a".
        /// </summary>
        internal static string preparePath(string scriptPath, ref string applicationName)
        {
            var count = 0;
            while (applicationName.StartsWith(@"..\"))
            {
                applicationName = applicationName.Substring(3);
                count++;
            }

            // Trailing backslashes are removed first, so that GetParent moves up one real
            // directory instead of returning the same directory.
            scriptPath = scriptPath.TrimEnd('\\');
            for (var i = 0; i < count; i++)
            {
                var dirInfo = Directory.GetParent(scriptPath);
                if (dirInfo == null)
                {
                    // Returns null if there are more "..\" prefixes than parent directories above
                    // scriptPath.
                    return null;
                }
                scriptPath = dirInfo.FullName;
            }
            return scriptPath;
        }

        /// <summary>
        /// Chooses the file name and connection string from the type and provider pair: Logging or
        /// Masterdata with SqlCompactEdition or VistaDB, and ScriptDB only with VistaDB. Any other
        /// pair returns an empty string. An explicit fileName is used as given; only an empty one
        /// is built under scriptPath.
        /// </summary>
        internal static string PrepareDatabase(DatabaseType type, DatabaseProvider provider, string fileName, string applicationName, string scriptPath)
        {
            var connectionString = "";
            // Must run first, because the file names below use the shortened applicationName and
            // the moved-up scriptPath.
            scriptPath = preparePath(scriptPath, ref applicationName);

            //create new DB
            if ((type == DatabaseType.Logging) && ((provider == DatabaseProvider.SqlCompactEdition)))
            {
                // The folder is created only when this method builds the file name itself; a path
                // the caller supplied is not checked.
                if (string.IsNullOrEmpty(fileName))
                {
                    if (!Directory.Exists(scriptPath + @"\Logging\"))
                    {
                        Directory.CreateDirectory(scriptPath + @"\Logging\");
                    }

                    // For example, scriptPath "C:\app" and applicationName "Shop" give
                    // "C:\app\Logging\valreza_Shop_logging.sdf".
                    fileName = scriptPath + @"\Logging\valreza_" + applicationName + @"_logging.sdf";
                }
                // Every branch passes the same fixed second argument to BuildConnectionString; in
                // the server-based overload that argument position receives the password.
                connectionString = SqlCeDatabase.BuildConnectionString(fileName, "csdata");
            }
            else if ((type == DatabaseType.Logging) && ((provider == DatabaseProvider.VistaDB)))
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    if (!Directory.Exists(scriptPath + @"\Logging\"))
                    {
                        Directory.CreateDirectory(scriptPath + @"\Logging\");
                    }
                    fileName = scriptPath + @"\Logging\valreza_" + applicationName + @"_logging.vdb3";
                }
                connectionString = VistaDBDatabase.BuildConnectionString(fileName, "csdata");
                // VistaDB branches set the shared script that the private CreateDatabase passes to
                // the new Database right after this call.
                _sqlScript = Resources.valreza_invoice_logging;
            }
            else if((provider == DatabaseProvider.SqlCompactEdition) && (type == DatabaseType.Masterdata))
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    if (!Directory.Exists(scriptPath + @"\database\"))
                    {
                        Directory.CreateDirectory(scriptPath + @"\database\");
                    }

                    // Masterdata files go under "database" instead of "Logging", for example
                    // "C:\app\database\valreza_Shop_masterdata.sdf".
                    fileName = scriptPath + @"\database\valreza_" + applicationName + @"_masterdata.sdf";
                }
                connectionString = SqlCeDatabase.BuildConnectionString(fileName, "csdata");
            }
            else if ((provider == DatabaseProvider.VistaDB) && (type == DatabaseType.Masterdata))
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    if (!Directory.Exists(scriptPath + @"\database\"))
                    {
                        Directory.CreateDirectory(scriptPath + @"\database\");
                    }

                    fileName = scriptPath + @"\database\valreza_" + applicationName + @"_masterdata.vdb3";
                }
                connectionString = VistaDBDatabase.BuildConnectionString(fileName, "csdata");
                // Masterdata and ScriptDB each get their own resource script; only the file name
                // suffix and the resource differ between these VistaDB branches.
                _sqlScript = Resources.valreza_Invoice_masterdata;
            }
            else if ((provider == DatabaseProvider.VistaDB) && (type == DatabaseType.ScriptDB))
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    if (!Directory.Exists(scriptPath + @"\database\"))
                    {
                        Directory.CreateDirectory(scriptPath + @"\database\");
                    }

                    fileName = scriptPath + @"\database\valreza_" + applicationName + @"_scriptDB.vdb3";
                }
                connectionString = VistaDBDatabase.BuildConnectionString(fileName, "csdata");
                _sqlScript = Resources.valreza_invoice_scriptDB;
            }

            // Empty when no branch matched, for example for MsSql with Logging; that empty string
            // then becomes the cache key.
            return connectionString;
        }

        /// <summary>
        /// Instantiate a new Database instance based on the connection String passed.
        /// </summary>
        /// <param name="fileName">the path to the database</param>
        /// <param name="type"></param>
        /// <param name="provider">The database provider  to use</param>
        public static Database CreateDatabase(string fileName, DatabaseType type, DatabaseProvider provider)
        {
            // Only the file name is required here; application name and script path are passed as
            // empty strings, so preparePath leaves them unchanged.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException(nameof(fileName));
            }
            var connectionString = PrepareDatabase(type, provider, fileName, "", "");
            return CreateDatabase(provider, connectionString);
        }

        /// <summary>
        /// Reads _sqlScript, which PrepareDatabase has just set, so callers must call this directly
        /// after PrepareDatabase.
        /// </summary>
        private static Database CreateDatabase(DatabaseProvider provider, string connectionString)
        {
            return CreateDatabase(connectionString, provider, _sqlScript);
        }

        /// <summary>
        /// Instantiate a new Database instance based on the connection String passed.
        /// </summary>
        /// <param name="applicationName">the name of the application and the name of the database</param>
        /// <param name="scriptPath">the path to the application</param>
        /// <param name="type"></param>
        /// <param name="provider">The database provider  to use</param>
        public static Database CreateDatabase(string applicationName, string scriptPath, DatabaseType type, DatabaseProvider provider)
        {
            // All three checks run before PrepareDatabase, so no folder is created for a missing
            // scriptPath.
            if (string.IsNullOrEmpty(applicationName))
            {
                throw new ArgumentNullException(nameof(applicationName));
            }
            if (string.IsNullOrEmpty(scriptPath))
            {
                throw new ArgumentNullException(nameof(scriptPath));
            }
            if (!Directory.Exists(scriptPath))
            {
                throw new DirectoryNotFoundException(scriptPath);
            }
            // An empty fileName makes PrepareDatabase build the file name from applicationName and
            // scriptPath and create the folder if needed.
            var connectionString = PrepareDatabase(type, provider, "", applicationName,scriptPath);

            return CreateDatabase(provider, connectionString);
        }

        /// <summary>
        /// The VistaDB master-data database of the application, created from its script on first use.
        /// </summary>
        public static Database CreateDatabase(string applicationName, string scriptPath)
        {
            return CreateDatabase(applicationName, scriptPath, DatabaseType.Masterdata, DatabaseProvider.VistaDB);
        }

        /// <summary>
        /// Instantiate a new Database instance based on the connection String passed.
        /// </summary>
        /// <param name="connectionString">a connection string</param>
        /// <param name="provider">The database provider  to use</param>
        public static Database CreateDatabase(string connectionString, DatabaseProvider provider)
        {
            // Clears the shared script first, so a script left over from an earlier file-based
            // call is not passed to this database.
            _sqlScript = null;
            return CreateDatabase(connectionString, provider, _sqlScript);
        }

        /// <summary>
        /// Instantiate a new Database instance based on the connection String passed.
        /// </summary>
        /// <param name="connectionString">a connection string</param>
        /// <param name="provider">The database provider  to use</param>
        public static Database CreateDatabase(string connectionString, DatabaseProvider provider, byte[] sqlScript)
        {
            // The whole lookup-or-create step runs under thisLock, so two threads cannot add an
            // entry at the same time.
            lock (thisLock)
            {
                // Cache entries are separate per thread: two threads with the same connection
                // string get different Database instances even when reuse is on.
                var tid = Thread.CurrentThread.ManagedThreadId;
                if (!databases.ContainsKey(tid))
                {
                    databases.Add(tid, new Dictionary<string, Database>());
                }
                var localDatabases = databases[tid];

                Database db;
                // With reuse off, a new Database is built every time, but only the first one per
                // connection string is recorded, so only that one is later reached by DisposeAll.
                if (ReuseConnections == false || localDatabases.ContainsKey(connectionString) == false)
                {
                    db = new Database(connectionString, provider, sqlScript);

                    if (!localDatabases.ContainsKey(connectionString))
                    {
                        localDatabases.Add(connectionString, db);
                    }
                }
                else
                {
                    db = localDatabases[connectionString];
                    // A cached entry that is null or has an empty ConnectionString is replaced by
                    // a new instance, which then overwrites the entry.
                    if (db == null || string.IsNullOrEmpty(db.ConnectionString))
                    {
                        db = new Database(connectionString, provider, sqlScript);
                        localDatabases[connectionString] = db;
                    }
                }

                return db;
            }
        }

        [Obsolete("use CreateDatabase(DatabaseProvider provider, string server, string user, string password, string catalog, int timeout, bool integratedSecurity, string applicationName = null)")]
        public static Database CreateDatabase(string server, string user, string password, string catalog, int timeout, bool integratedSecurity, DatabaseProvider provider)
        {
            // Forwards with a null application name, so the SQL Server connection string gets
            // EnvironmentTools.ApplicationFileName.
            return CreateDatabase(
                provider: provider,
                server: server,
                user: user,
                password: password,
                catalog: catalog,
                timeout: timeout,
                integratedSecurity: integratedSecurity,
                applicationName: null);
        }

        /// <summary>
        /// Turns server settings into a connection string for the chosen provider and then goes
        /// through the per-thread cache with no script.
        /// </summary>
        public static Database CreateDatabase(
            DatabaseProvider provider, 
            string server, 
            string user, 
            string password, 
            string catalog, 
            int timeout, 
            bool integratedSecurity, 
            string applicationName = null)
        {
            lock (thisLock)
            {
                var newConnectionString = "";
                switch (provider)
                {
                    case DatabaseProvider.SqlCompactEdition:
                        // For the file-based providers, server is the database file path and
                        // password is the second argument; user, catalog, timeout and
                        // integratedSecurity are not used.
                        newConnectionString = SqlCeDatabase.BuildConnectionString(server, password);
                        break;
                    case DatabaseProvider.VistaDB:
                        newConnectionString = VistaDBDatabase.BuildConnectionString(server, password);
                        break;
                    case DatabaseProvider.MsSql:
                        newConnectionString = SqlConnectionStringBuilder(server, user, password, catalog, timeout, integratedSecurity, applicationName).ConnectionString;
                        break;
                    case DatabaseProvider.Oracle:
                        // Oracle ignores catalog, timeout and applicationName.
                        newConnectionString = OracleConnectionStringBuilder(server, user, password, integratedSecurity).ConnectionString;
                        break;
                    case DatabaseProvider.Odbc:
                        // For ODBC, server is taken as the complete connection string without
                        // changes.
                        newConnectionString = server;
                        break;
                    default:
                        // Any other provider value is rejected before anything is cached.
                        throw new NotSupportedException("DatabaseProvider:" + provider);
                }

                // Passes null explicitly instead of _sqlScript, so no resource script reaches
                // server-based databases.
                return CreateDatabase(newConnectionString, provider, null);
            }
        }

        /// <summary>
        /// User and password are set only without integrated security; with integrated security
        /// they are left out of the string.
        /// </summary>
        public static OracleConnectionStringBuilder OracleConnectionStringBuilder(string server, string user, string password, bool integratedSecurity)
        {
            //Create new database connection with specified login information
            var oracleConnectionStringBuilder = new OracleConnectionStringBuilder();
            oracleConnectionStringBuilder.DataSource = server;
            if (!integratedSecurity)
            {
                oracleConnectionStringBuilder.IntegratedSecurity = false;
                oracleConnectionStringBuilder.UserID = user;
                oracleConnectionStringBuilder.Password = password;
            }
            else
            {
                oracleConnectionStringBuilder.IntegratedSecurity = true;
            }
            return oracleConnectionStringBuilder;
        }

        /// <summary>
        /// Same credential rule as the Oracle helper, plus catalog, multiple active result sets,
        /// timeout and an application name.
        /// </summary>
        public static SqlConnectionStringBuilder SqlConnectionStringBuilder(string server, string user, string password, string catalog, int timeout, bool integratedSecurity, string applicationName = null)
        {
            //Create new database connection with specified login information
            var sqlStringConnection = new SqlConnectionStringBuilder();
            sqlStringConnection.DataSource = server;
            sqlStringConnection.InitialCatalog = catalog;
            
            if (!integratedSecurity)
            {
                sqlStringConnection.IntegratedSecurity = false;
                sqlStringConnection.UserID = user;
                sqlStringConnection.Password = password;
            }
            else
            {
                sqlStringConnection.IntegratedSecurity = true;
            }
            // Always enabled, so several readers can be open on one connection at the same time.
            sqlStringConnection.MultipleActiveResultSets = true;
            // ConnectTimeout is in seconds and is passed through unchanged.
            sqlStringConnection.ConnectTimeout = timeout;
            // A null or blank name falls back to the running program's file name, so the
            // connection string always names an application.
            if (string.IsNullOrWhiteSpace(applicationName))
            {
                applicationName = EnvironmentTools.ApplicationFileName;
            }
            sqlStringConnection.ApplicationName = applicationName;
            return sqlStringConnection;
        }

        /// <summary>
        /// Disposes every recorded Database of every thread and then empties the cache, so later
        /// CreateDatabase calls build new instances.
        /// </summary>
        public static void DisposeAll()
        {
            if (databases != null)
            {
                foreach (var kvp1 in databases)
                {
                    foreach (var kvp2 in kvp1.Value)
                    {
                        // Only the instances stored in the cache are disposed; extra instances
                        // created while ReuseConnections was false are not reached.
                        kvp2.Value.Dispose();
                    }
                }
                databases.Clear();
            }
        }
    }
}
