/*
 * Stores and loads a client's email configurations as one serialized value in the
 * ClientEmailConfigurations table. Save replaces a client's rows: it deletes them and then inserts
 * the whole list as a single Data value. GetConfigs reads one client's rows and List reads all
 * rows; both turn the Data column back into objects through CreateClientEmailConfigFromReader.
 * Each SQL text is passed through AdjustSqlCommandForOracle with the current connection before a
 * command is built. Each public method logs a failure and rethrows it with throw, keeping the
 * stack trace.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Email;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace valreza.Learning.Data.Repositories.Addresses.Clients
{
    public class ClientEmailRepository : RepositoryBase, IClientEmailRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ClientRepository));

        public ClientEmailRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// The delete runs before the insert so that the new row replaces earlier rows of the
        /// client instead of being added beside them. The list is written as one row, not one row
        /// per configuration.
        /// </summary>
        public void Save(List<IEmailConfiguration> configs, int clientId)
        {
            try
            {
                string sql = "Delete FROM ClientEmailConfigurations where ClientId=@clientId;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    var param = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    cmd.ExecuteNonQueryWithRetry();
                }

                sql = "Insert into ClientEmailConfigurations (ClientId, Data) values (@clientId,@datax);";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    var param = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    // ToByteArray turns the whole list into bytes, which go into the single Data
                    // column.
                    param = Database.GetDbParameter("datax", configs.ToByteArray(), DBConnection.Connection);

                    cmd.Parameters.Add(param);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the configurations stored for one client, or an empty list when the client has
        /// no row.
        /// </summary>
        public List<IEmailConfiguration> GetConfigs(int clientId)
        {
            try
            {
                string sql = "SELECT * FROM ClientEmailConfigurations where ClientId=@clientId;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    var param = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);

                    cmd.Parameters.Add(param);
                    
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                                return GetClientEmailConfigs(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Returns the configurations of every client in one flat list, concatenated row by row.
        /// The ClientId column is not read here.
        /// </summary>
        public List<IEmailConfiguration> List()
        {
            try
            {
                string sql = "SELECT * FROM ClientEmailConfigurations;";

                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var configs = new List<IEmailConfiguration>();
                        while (reader.Read())
                        {
                            configs.AddRange(CreateClientEmailConfigFromReader(reader));
                        }
                        return configs;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        private List<IEmailConfiguration> GetClientEmailConfigs(IDataReader reader)
        {
            List <IEmailConfiguration> configs = new List<IEmailConfiguration>();

            while (reader.Read())
            {
                // The loop body returns on the first row, so at most one row is read and any
                // further rows are ignored. With no row, the empty list below is returned.
                return CreateClientEmailConfigFromReader(reader);
            }

            return configs;
        }

        /// <summary>
        /// ToObject turns Data back into an object, which is first cast to
        /// List&lt;IEmailConfiguration&gt;. If the stored object is a
        /// List&lt;EmailConfigurationBase&gt; instead, the InvalidCastException is logged as a
        /// warning and that list is upcast element by element. If neither cast fits, the second
        /// InvalidCastException reaches the calling method, which logs and rethrows it.
        /// </summary>
        private List<IEmailConfiguration> CreateClientEmailConfigFromReader(IDataReader reader)
        {
            var data = reader["Data"].ToObject();
            try
            {
                var configs = (List<IEmailConfiguration>)data;
                // ToList returns a new list rather than the deserialized instance itself.
                return configs.ToList();
            }
            catch (InvalidCastException ex)
            {
                _log.Warn(ex);
                var temp= (List<EmailConfigurationBase>)data;
                return temp.Cast<IEmailConfiguration>().ToList();
            }
        }
    }
}
