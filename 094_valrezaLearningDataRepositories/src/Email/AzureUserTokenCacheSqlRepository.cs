/*
 * Stores one binary token-cache blob per configuration GUID in a SQL Server table named
 * AzureUserTokenCache, and creates that table when it is missing. CreatePersistence has to run
 * before the other calls, because they all assume the table exists. InsertOrUpdate chooses a path
 * from the entity's Id: a negative Id is inserted and then read back through Get so that the
 * caller receives the identity value, and any other Id updates the Data column in place. Get
 * returns a placeholder with Id -1 when no row matches, and that placeholder id sends a later
 * InsertOrUpdate down the insert path. Every method logs its failures and rethrows them.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Data;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Email;
using valreza.Learning.Domain.ValueObjects.Mail;
using System;
using System.Data;
using System.Data.SqlClient;

namespace valreza.Learning.Data.Repositories.Email
{
    public class AzureUserTokenCacheSqlRepository : RepositoryBase, IAzureUserTokenCacheRepository
    {
        #region prop und const

        private static readonly ILog Log = LogManager.GetLogger(typeof(ValueListRepository));

        #endregion

        #region ctor

        public AzureUserTokenCacheSqlRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// Schema setup entry point. Any exception from CreateTable, including one that follows a
        /// rolled-back DDL batch, is logged again here and then rethrown unchanged.
        /// </summary>
        public void CreatePersistence()
        {
            try
            {
                CreateTable();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        private void CreateTable()
        {
            // The existence check lets the method be called repeatedly. Once the table exists,
            // later calls return without starting a transaction.
            if (Database.TableExists("AzureUserTokenCache", DBConnection.Connection))
            {
                return;
            }

            SqlTransaction transaction = null;

            try
            {
                // All three DDL statements share one transaction, so a failure part way through
                // rolls back the table and leaves no half-built schema. SQL Server DDL takes part
                // in transactions.
                transaction = (SqlTransaction)DBConnection.Connection.BeginTransaction();

                // Id is an identity column that starts at 1 and steps by 1, so ids generated by
                // the database are always positive. Nothing in this DDL makes ConfigurationGuid
                // unique.
                var sql = "CREATE TABLE dbo.AzureUserTokenCache ( Id int NOT NULL IDENTITY (1, 1), ConfigurationGuid uniqueidentifier NOT NULL, Data varbinary(MAX) NOT NULL ) " +
                " ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";

                using (var cmd = Statics.GetCommand(sql, DBConnection))
                {
                    cmd.CommandType = CommandType.Text;
                    // SqlClient refuses to run a command on a connection that has a pending local
                    // transaction unless the command's Transaction property is set to that
                    // transaction.
                    cmd.Transaction = transaction;
                    cmd.CommandText = "CREATE TABLE dbo.AzureUserTokenCache ( Id int NOT NULL IDENTITY (1, 1), ConfigurationGuid uniqueidentifier NOT NULL, Data varbinary(MAX) NOT NULL ) " +
                    " ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
                    cmd.ExecuteNonQuery();

                    // The primary key is added by a separate statement and is clustered on Id. The
                    // same command object is reused with new text, so it stays enlisted in the
                    // transaction.
                    cmd.CommandText = "ALTER TABLE dbo.AzureUserTokenCache ADD CONSTRAINT " +
                        "PK_AzureUserTokenCache PRIMARY KEY CLUSTERED ( Id ) WITH" +
                        "( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "ALTER TABLE dbo.AzureUserTokenCache SET (LOCK_ESCALATION = TABLE)";
                    cmd.ExecuteNonQuery();
                }

                transaction.Commit();
            }
            catch (Exception ex)
            {
                // transaction is still null when BeginTransaction itself threw, and in that case
                // there is nothing to roll back.
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Insert or Update token cache
        /// </summary>
        public AzureUserTokenCacheEntity InsertOrUpdate(AzureUserTokenCacheEntity azureUserTokenCacheEntity)
        {
            // A negative Id marks an entity that has no row yet, such as the Id -1 placeholder
            // that Get returns for an unknown GUID. Zero and positive ids go to Update, which
            // matches rows by Id only.
            if (azureUserTokenCacheEntity.Id < 0)
            {
                return Insert(azureUserTokenCacheEntity);
            }
            else
                return Update(azureUserTokenCacheEntity);
        }

        /// <summary>
        /// Insert token cache
        /// </summary>
        private AzureUserTokenCacheEntity Insert(AzureUserTokenCacheEntity azureUserTokenCacheEntity)
        {
            try
            {
                // Only the GUID and the MsalV3State bytes are written. The database assigns Id, so
                // the Id on the incoming entity is ignored.
                using (var cmd = Statics.GetCommand("INSERT INTO AzureUserTokenCache (configurationGuid, [Data])" +
                    "\tVALUES (@ConfigurationGuid, @Data);", DBConnection))
                {
                    cmd.CommandType = CommandType.Text;
                    var parameter = Database.GetDbParameter("ConfigurationGuid", azureUserTokenCacheEntity.ConfigurationGuid, DBConnection.Connection);
                    parameter.DbType = DbType.Guid;
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("Data", azureUserTokenCacheEntity.MsalV3State, DBConnection.Connection);
                    parameter.DbType = DbType.Binary;
                    cmd.Parameters.Add(parameter);
                    cmd.ExecuteNonQuery();
                }

                // The row is read back by ConfigurationGuid so the returned entity carries the new
                // identity Id. If several rows share that GUID, Get returns whichever row the
                // reader yields first, because the query has no ORDER BY.
                return Get(azureUserTokenCacheEntity.ConfigurationGuid);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Update token cache
        /// </summary>
        private AzureUserTokenCacheEntity Update(AzureUserTokenCacheEntity azureUserTokenCacheEntity)
        {
            try
            {
                // Only Data is rewritten. ConfigurationGuid stays as stored, and if no row has
                // this Id the statement affects nothing and raises no error.
                using (var cmd = Statics.GetCommand("UPDATE AzureUserTokenCache SET [Data] = @Data WHERE Id = @Id;", DBConnection))
                {
                    cmd.CommandType = CommandType.Text;

                    var parameter = Database.GetDbParameter("Id", azureUserTokenCacheEntity.Id, DBConnection.Connection);
                    parameter.DbType = DbType.Int64;
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("Data", azureUserTokenCacheEntity.MsalV3State, DBConnection.Connection);
                    parameter.DbType = DbType.Binary;
                    cmd.Parameters.Add(parameter);
                    cmd.ExecuteNonQuery();

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }

            // The caller's entity is returned as it came in. It is not re-read from the table.
            return azureUserTokenCacheEntity;
        }

        /// <summary>
        /// Gets the token cache of this configuration
        /// </summary>
        public AzureUserTokenCacheEntity Get(Guid configurationGuid)
        {
            try
            {
                // The reader goes straight to GetAzureUserTokenCacheEntityFromReader, which looks
                // at the first row only.
                using (var cmd = Statics.GetCommand("SELECT Id, ConfigurationGuid, [Data] FROM AzureUserTokenCache WHERE ConfigurationGuid = @ConfigurationGuid", DBConnection))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "SELECT Id, ConfigurationGuid, [Data] FROM AzureUserTokenCache WHERE ConfigurationGuid = @ConfigurationGuid";
                    var parameter = Database.GetDbParameter("ConfigurationGuid", configurationGuid, DBConnection.Connection);
                    parameter.DbType = DbType.Guid;
                    cmd.Parameters.Add(parameter);
                    using (var reader = cmd.ExecuteReader())
                    {
                        return GetAzureUserTokenCacheEntityFromReader(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes all azureUserTokenCache for this configuration
        /// </summary>
        /// <param name="configurationGuid"></param>
        public void Delete(Guid configurationGuid)
        {
            try
            {
                // Every row with this GUID is removed. A GUID with no rows is not an error.
                using (var cmd = Statics.GetCommand("DELETE AzureUserTokenCache WHERE ConfigurationGuid = @ConfigurationGuid", DBConnection))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE AzureUserTokenCache WHERE ConfigurationGuid = @ConfigurationGuid";
                    var parameter = Database.GetDbParameter("ConfigurationGuid", configurationGuid, DBConnection.Connection);
                    parameter.DbType = DbType.Guid;
                    cmd.Parameters.Add(parameter);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        private AzureUserTokenCacheEntity GetAzureUserTokenCacheEntityFromReader(IDataReader reader)
        {
            // With no matching row, the method returns a placeholder: Id -1, Guid.Empty and an
            // empty byte array. It never returns null, so callers detect a miss by the negative
            // Id.
            if (!reader.Read())
            {
                var azureUserTokenCache = new AzureUserTokenCacheEntity(-1, Guid.Empty, new byte[0]);
                return azureUserTokenCache;
            }
            else
            {
                // These casts follow the table definition: Id is int, ConfigurationGuid is
                // uniqueidentifier and Data is varbinary, read by position in the SELECT order.
                var id = (int)reader[0];
                var configurationGuid = (Guid)reader[1];
                var data = (byte[])reader[2];
                var azureUserTokenCache = new AzureUserTokenCacheEntity(id, configurationGuid, data);
                return azureUserTokenCache;

            }

        }
        #endregion
    }
}
