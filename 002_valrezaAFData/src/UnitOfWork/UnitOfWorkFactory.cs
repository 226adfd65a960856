/*
 * Creates units of work, each on an already opened connection. The connection comes from the
 * injected connection factory, or from a fresh factory when a connection string is given. The
 * requested type picks a unit with or without a transaction, but the static DisableTransactions
 * switch can force the transaction-free kind. A SqlException from the injected factory's
 * connection is rethrown with any password in the connection string masked.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using valreza.AF.Common.Logging;
using valreza.Data;

namespace valreza.AF.Data.UnitOfWork
{
    public class UnitOfWorkFactory : IUnitOfWorkFactory
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UnitOfWorkFactory));

        private readonly IDBConnectionFactory _dbConnectionFactory;
        /// <summary>
        /// Process-wide switch: null and true both turn transactions off, and only an explicit
        /// false lets Transaction units be created.
        /// </summary>
        public static bool? DisableTransactions;

        public UnitOfWorkFactory(IDBConnectionFactory dbConnectionFactory)
        {
            if (dbConnectionFactory == null) throw new ArgumentNullException("dbConnectionFactory");

            // This is only a warning: the factory is still accepted and later Create calls go
            // ahead.
            if (!dbConnectionFactory.IsSetup)
                _log.Warn("dbConnectionFactory is not set up!");

            _dbConnectionFactory = dbConnectionFactory;
        }

        #region Implementation of IUnitOfWorkFactory

        public IUnitOfWork Create()
        {
            return Create(null, UnitOfWorkType.Default);
        }

        /// <summary>
        /// Create a new Unit of Work
        /// </summary>
        /// <param name="unitOfWorkType"></param>
        /// <param name="connectionString"> if this is set then a new connection is created</param>
        /// <returns></returns>
        public IUnitOfWork Create(UnitOfWorkType unitOfWorkType, string connectionString = null)
        {
            return Create(null, unitOfWorkType, connectionString);
        }

        /// <summary>
        /// Create a new Unit of Work
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="connectionString"> if this is set then a new connection is created</param>
        /// <returns></returns>
        public IUnitOfWork Create(IUnitOfWork parent, string connectionString = null)
        {
            return Create(parent, UnitOfWorkType.Default, connectionString);
        }

        /// <summary>
        /// Create a new Unit of Work
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="unitOfWorkType"></param>
        /// <param name="connectionString"> if this is set then a new connection is created</param>
        /// <returns></returns>
        public IUnitOfWork Create(IUnitOfWork parent, UnitOfWorkType unitOfWorkType, string connectionString = null)
        {
            // Example: with DisableTransactions left null, a Transaction request becomes
            // NoTransaction and yields UnitOfWorkWithoutTransaction.
            if (!DisableTransactions.HasValue || DisableTransactions == true)
                unitOfWorkType = UnitOfWorkType.NoTransaction;

            IDBConnection connection;

            if (string.IsNullOrEmpty(connectionString))
                connection = GetNewConnection();
            else
            {
                // A connection string bypasses the injected factory. A new factory is set up for
                // this one call, and its connection is opened here, outside GetNewConnection's
                // error handling.
                IDBConnectionFactory _dbConnectionFactory_ = new DBConnectionFactory();
                connection = _dbConnectionFactory_.Setup(connectionString).Create();
                connection.OpenConnection();
            }

            // A missing underlying connection is only logged; the unit is still created.
            if (connection.Connection == null)
                _log.WarnFormat("connection.Connection == null");

            IUnitOfWork unitOfWork;
            // The aliased names of UnitOfWorkType share the values 0, 2 and 3 and land in these
            // cases. Of the named values, only EntityFramework and Unknown reach the default, and
            // only when transactions are enabled.
            switch (unitOfWorkType)
            {
                // Default gets the transaction-free kind, the same as NoTransaction.
                case UnitOfWorkType.Default:
                    unitOfWork = new UnitOfWorkWithoutTransaction(connection);
                    break;
                case UnitOfWorkType.Transaction:
                    unitOfWork = new UnitOfWorkWithTransaction(connection);
                    break;
                case UnitOfWorkType.NoTransaction:
                    unitOfWork = new UnitOfWorkWithoutTransaction(connection);
                    break;
                default:
                    throw new NotSupportedException(unitOfWorkType.ToString());
            }

            return unitOfWork;
        }

        #endregion

        private IDBConnection GetNewConnection()
        {
            var dbConnection = _dbConnectionFactory.Create();
            // The connection is opened only when it is missing or closed; any other state is
            // returned as it is.
            try
            {
                // #### init connection 
                if (dbConnection.Connection == null || dbConnection.Connection.State == ConnectionState.Closed)
                    dbConnection.OpenConnection();

                return dbConnection;
            }
            catch (SqlException ex)
            {
                // Without an underlying connection there is no string to report, so the
                // SqlException propagates unchanged.
                if (dbConnection.Connection != null)
                {
                    var connStr = dbConnection.Connection.ConnectionString;
                    // Passing the string through SqlConnectionStringBuilder rewrites its keys in
                    // canonical form, so the check below finds the password under Password=. A
                    // string the builder cannot parse is kept as it was.
                    try { connStr = new SqlConnectionStringBuilder(connStr).ConnectionString; }
                    catch (ArgumentException) { }
                    var msg = String.Format("Cann't open connection to:{0}", connStr);

                    if(msg.ToLower().Contains("password="))
                    {
                        msg = ConnectionStringPasswordReplace.ReplacePassword(msg);
                    }

                    // The original SqlException becomes the InnerException, and the masked text is
                    // the message.
                    throw new OperationCanceledException(msg, ex);
                }
                else
                    throw;
            }
        }

    }
}
