/*
 * Process-wide holder of one NHibernate session factory, built lazily from the standard NHibernate
 * configuration with the connection string overridden. Setting ConnectionString, directly or
 * through SetupFromDBConnection, rebuilds the factory. OpenSession hands out sessions that flush
 * only on commit. SchemaExport and SetUpSchemaForUnitTest reuse the same configuration to script
 * or create the schema. All state is static, so every caller in the process shares it.
 */
using System.Data.SqlClient;
using System.IO;
using System.Text;
using valreza.Data;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Tool.hbm2ddl;
using System.Collections.Concurrent;

namespace valreza.AF.Data.NHibernate
{
    public class NHibernateHelper
    {
        #region Member

        private static ISessionFactory _sessionFactory;
        private static string _connectionString;
        private static readonly object _locker = new object();
        private static volatile Configuration _currentConfiguration;

        #endregion

        private static ISessionFactory SessionFactory
        {
            get
            {
                // This null test runs outside the lock; Init checks again under the lock before it
                // builds anything.
                if (_sessionFactory == null)
                    Init();

                return _sessionFactory;
            }
        }

        public static string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                // Assigning the same string again skips the rebuild; any change rebuilds the
                // factory at once.
                if (_connectionString != value)
                {
                    _connectionString = value;
                    Init();
                }
            }
        }

        private static void Init()
        {
            lock (_locker)
            {
                if (_currentConfiguration == null || _sessionFactory == null || _currentConfiguration.Properties["connection.connection_string"] != ConnectionString)
                {
                    _currentConfiguration = new Configuration();

                    // Configure() reads the standard NHibernate configuration, and the two
                    // assignments below then override its SQL echo and connection string settings.
                    _currentConfiguration.Configure();
                    
                    _currentConfiguration.Properties["show_sql"] = "false";
                    _currentConfiguration.Properties["connection.connection_string"] = ConnectionString.AppendApplicationNameToConnectionString();

                    _sessionFactory = _currentConfiguration.BuildSessionFactory();
                }
            }
        }

        public static ISession OpenSession()
        {
            var session = SessionFactory.OpenSession();
            // With FlushMode.Commit, changes stay in memory until a transaction commits or
            // NHUnitOfWork.Commit calls Flush explicitly.
            session.FlushMode = FlushMode.Commit;

            return session;
        }

        public static void SetSessionFactory(ISessionFactory sessionFactory)
        {
            // This replaces only the factory, not the configuration, so a later ConnectionString
            // change or schema call can rebuild the factory and overwrite it.
            _sessionFactory = sessionFactory;
        }


        public static string SchemaExport()
        {
            Init();

            SchemaExport export = new SchemaExport(_currentConfiguration);

            StringBuilder builder = new StringBuilder();
            TextWriter tr = new StringWriter(builder);
            // These arguments tell NHibernate to write the DDL script into the StringWriter
            // without running it against the database.
            export.Execute(true, false, false, null, tr);

            return builder.ToString();
        }

        public static void SetUpSchemaForUnitTest()
        {
            Init();

            SchemaExport export = new SchemaExport(_currentConfiguration);

            // Here the generated schema is run against the configured database and is not echoed.
            export.Execute(false, true, false);
        }

        public static void SetupFromDBConnection(IDBConnection connection)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = connection.Server;
            builder.InitialCatalog = connection.Catalog;

            if (!connection.IntegratedSecurity)
            {
                builder.IntegratedSecurity = false;
                builder.UserID = connection.User;
                builder.Password = connection.Password;
            }
            else
            {
                builder.IntegratedSecurity = true;
            }

            // MultipleActiveResultSets is always switched on, whatever the connection object
            // holds.
            builder.MultipleActiveResultSets = true;

            builder.ConnectTimeout = connection.Timeout;
            builder.ApplicationName = connection.ApplicationName;

            // This goes through the property setter, so a changed string rebuilds the session
            // factory.
            ConnectionString = builder.ConnectionString;
        }
    }
}
