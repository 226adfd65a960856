/*
 * Reads and writes client records in the Clients table and in several client-keyed tables:
 * ClientAddresses, AddressMappings, AddressConfigMappings, ClientMessages and
 * FieldsToIgnoreForClient. Each method builds an @-parameterised SQL text and passes it through
 * AdjustSqlCommandForOracle with the current connection. It then adds parameters from
 * Database.GetDbParameter and runs the command with the retrying execute helpers; the two
 * dictionary builders are the exception and call ExecuteReader directly. Row mapping is shared
 * through CreateFromReader: GetClients collects every row and GetClient takes only the first.
 * Insert and Update share SetInsertUpdateParams for the column values.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using System;
using System.Collections.Generic;
using System.Data;

namespace valreza.Learning.Data.Repositories.Addresses.Clients
{
    public class ClientRepository : RepositoryBase, IClientRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ClientRepository));
        public ClientRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }


        /// <summary>
        /// A new client must have no id yet (Id 0 or less), a positive ProfileId and a non-blank
        /// ExternalNumber. On success, the generated id is written back into client.Id and true is
        /// returned.
        /// </summary>
        public bool Insert(Client client)
        {
            if (client == null)
                throw new ArgumentNullException("client");
            if (client.Id > 0)
                throw new ArgumentOutOfRangeException("client");
            if (client.ProfileId <= 0)
                throw new ArgumentOutOfRangeException("client.ProfileId ist kleiner oder gleich 0");
            if (string.IsNullOrWhiteSpace(client.ExternalNumber))
                throw new NullReferenceException("Die externe Mandantennummer ist nicht gesetzt:\nclient.ExternalNumert is null");
            _log.InfoFormat("Mandant " + client.FullName + " wird angelegt von " + Environment.UserName);

            // The batch inserts the row and then selects scope_identity(), the SQL Server identity
            // value created in the current scope, so the batch's scalar result is the new Id.
            string sql =
                "INSERT INTO Clients(Name,ProfileId,ExternalNumber,ExternalNumber2,SynonymesForName,AdditionalInformation,ChangedBy)" +
                "VALUES (@namex,@profidx,@externx,@extern2x,@synonymesForName,@additionx,@changedBy);" +
                "SELECT scope_identity();";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    SetInsertUpdateParams(client, cmd);
                    // When GetOracleOutputParameter yields a parameter, the id is read from that
                    // output parameter after a non-query run. When it yields null, the id is the
                    // scalar result of the batch.
                    var scopeId = Database.GetOracleOutputParameter(DBConnection.Connection);

                    int insertedID = -1;
                    if (scopeId != null)
                    {
                        cmd.Parameters.Add(scopeId);
                        cmd.ExecuteNonQueryWithRetry();

                        insertedID = Convert.ToInt32(scopeId.Value);
                    }
                    else
                    {
                        // scope_identity() returns a numeric value that reaches .NET as a decimal,
                        // so Convert.ToInt32 is used instead of a cast; for example, 42m becomes
                        // 42.
                        insertedID = Convert.ToInt32(cmd.ExecuteScalarWithRetry());

                    }

                    client.Id = insertedID;

                    return true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// No argument checks are made here, and a null client fails on the FullName read before
        /// any SQL runs. The method returns true only when exactly one row was deleted, so an
        /// unknown Id gives false.
        /// </summary>
        public bool Delete(Client client)
        {
            _log.InfoFormat("Mandant " + client.FullName + " wird gelöscht von " + Environment.UserName);
            string sql =
                "DELETE FROM Clients WHERE Id=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    // CommandTimeout is in seconds, so this delete may run up to 15 minutes before
                    // the provider gives up.
                    cmd.CommandTimeout = 900;
                    var param = Database.GetDbParameter("id", client.Id, DBConnection.Connection);

                    cmd.Parameters.Add(param);

                    return cmd.ExecuteNonQueryWithRetry() == 1;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }


        }

        /// <summary>
        /// Update requires an existing Id of 1 or more, a positive ProfileId and a non-blank
        /// ExternalNumber. It returns true only when exactly one row matched the Id.
        /// </summary>
        public bool Update(Client client)
        {
            if (client == null)
                throw new ArgumentNullException("client");
            if (client.Id < 1)
                throw new ArgumentOutOfRangeException("client");
            if (client.ProfileId <= 0)
                throw new ArgumentOutOfRangeException("client.ProfileId ist kleiner oder gleich 0");
            if (string.IsNullOrWhiteSpace(client.ExternalNumber))
                throw new ArgumentNullException("client.ExternalNumber");


            _log.InfoFormat("Mandant " + client.FullName + " wird aktualisiert von " + Environment.UserName);

            string sql =
                "Update Clients SET Name=@namex,ProfileId=@profidx,ExternalNumber=@externx,ExternalNumber2=@extern2x," +
                "SynonymesForName=@synonymesForName,AdditionalInformation=@additionx,LastChangeOn=@lastChangeOnx,ChangedBy=@changedBy WHERE Id=@idx;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    var param = Database.GetDbParameter("idx", client.Id, DBConnection.Connection);

                    cmd.Parameters.Add(param);

                    SetInsertUpdateParams(client, cmd);

                    return cmd.ExecuteNonQueryWithRetry() == 1;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }


        }

        /// <summary>
        /// Adds the eight column parameters shared by Insert and Update. The Update statement
        /// references all eight; the Insert statement references all of them except lastChangeOnx.
        /// </summary>
        private void SetInsertUpdateParams(Client client, IDbCommand cmd)
        {
            // A null Name is replaced by a generated one; for example, ExternalNumber "4711" gives
            // "Mandant 4711". An empty Name is not null and is kept as it is.
            object paramValue = client.Name ?? (String.Format("Mandant {0}", client.ExternalNumber));
            var param = Database.GetDbParameter("namex", paramValue, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("externx", client.ExternalNumber, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("extern2x", client.ExternalNumber2, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("synonymesForName", client.SynonymesForName, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("profidx", client.ProfileId, DBConnection.Connection);
            cmd.Parameters.Add(param);

            // A null AdditionalInformation is sent as DBNull.Value so that the column receives SQL
            // NULL. The other string values are passed unchanged.
            paramValue = client.AdditionalInformation ?? Convert.DBNull;
            param = Database.GetDbParameter("additionx", paramValue, DBConnection.Connection);
            cmd.Parameters.Add(param);

            // LastChangeOn is taken from DateTime.Now, the local time of the machine running this
            // code, not a database time.
            param = Database.GetDbParameter("lastChangeOnx", DateTime.Now, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("changedBy", client.ChangedBy, DBConnection.Connection);
            cmd.Parameters.Add(param);
        }





        /// <summary>
        /// Returns every client, or an empty list when the table is empty. The reader is wrapped in
        /// IDataReaderExtender before the rows are mapped.
        /// </summary>
        public List<Client> GetClients()
        {
            List<Client> clients = new List<Client>();

            try
            {
                string sql =
                    "SELECT * FROM Clients";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        IDataReaderExtender extDr = new IDataReaderExtender(reader, true);
                        clients = GetClients(extDr);
                    }
                }


            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }


            return clients;
        }


        /// <summary>
        /// Only 0 is rejected; a negative id passes through and simply finds no row. Returns null
        /// when no client has the id.
        /// </summary>
        public Client GetById(int clientId)
        {
            if (clientId == 0)
                throw new ArgumentOutOfRangeException("clientId");
            Client client;
            try
            {
                string sql =
                    "SELECT * FROM Clients WHERE Id=@idx;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    var param = Database.GetDbParameter("idx", clientId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        client = GetClient(reader);
                    }
                }

            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return client;
        }
        /// <summary>
        /// Returns the first row whose Name matches as the database compares it, or null when none
        /// matches.
        /// </summary>
        public Client GetByName(string name)
        {

            Client client = null;
            try
            {
                string sql =
                    "SELECT * FROM Clients WHERE Name=@namex;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    var param = Database.GetDbParameter("namex", name, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        client = GetClient(reader);
                    }
                }


            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return client;

        }

        /// <summary>
        /// Both ids must be positive. The link row is inserted without first looking for an
        /// existing row with the same pair.
        /// </summary>
        public void AddAddressToClient(int addressId, int clientId)
        {
            if (addressId <= 0)
                throw new ArgumentOutOfRangeException("addressId");
            if (clientId <= 0)
                throw new ArgumentOutOfRangeException("clientId");

            try
            {
                string sql =
                    "INSERT INTO ClientAddresses (ClientId,AddressId) values (@clientId,@addressId);";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    var param = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    param = Database.GetDbParameter("addressId", addressId, DBConnection.Connection);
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
        /// clientId is not checked; an unknown id gives an empty list.
        /// </summary>
        public List<ClientAddress> GetAddressesForClient(int clientId)
        {
            try
            {
                string sql =
                    "SELECT * FROM ClientAddresses where ClientId=@clientId;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    var param = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);

                    cmd.Parameters.Add(param);

                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetClientAddresses(reader);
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
        /// Works like GetClients but filtered by ProfileId; returns an empty list when no client
        /// has that profile.
        /// </summary>
        public List<Client> GetClientsByProfile(int profileId)

        {
            try
            {
                string sql =
                  "SELECT * FROM Clients WHERE ProfileId=@idx;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sql, DBConnection))
                {
                    var param = Database.GetDbParameter("idx", profileId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var extDr = new IDataReaderExtender(reader, true);
                        return GetClients(extDr);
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
        /// Id is read through ToString and int.Parse, so a DBNull Id becomes "" and throws
        /// FormatException. The other columns come through GetFromReader.
        /// </summary>
        private Client CreateFromReader(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            Client client = new Client();
            int id = int.Parse(reader["Id"].ToString());
            client.Id = id;
            client.ExternalNumber = reader.GetFromReader<string>("ExternalNumber");
            client.Name = reader.GetFromReader<string>("Name");
            client.ProfileId = reader.GetFromReader<int>("ProfileId");
            var add = reader.GetFromReader<string>("AdditionalInformation");
            client.AdditionalInformation = add != null ? add.ToString() : null;

            // The last four columns are read inside one try. If one of them fails, the warning is
            // logged, the columns read before it keep their values, the rest keep their defaults,
            // and the client is still returned. For example, a failure on LastChangeOn leaves
            // ExternalNumber2, ChangedBy and SynonymesForName unset.
            try
            {

                client.LastChangeOn = reader.GetFromReader<DateTime>("LastChangeOn");
                client.ExternalNumber2 = reader.GetFromReader<string>("ExternalNumber2");
                client.ChangedBy = reader.GetFromReader<string>("ChangedBy");
                client.SynonymesForName = reader.GetFromReader<string>("SynonymesForName");
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }





            return client;


        }

        /// <summary>
        /// Reads the reader to its end and maps every row, giving an empty list when there is none.
        /// </summary>
        private List<Client> GetClients(IDataReader reader)
        {
            List<Client> clients = new List<Client>();

            while (reader.Read())
            {
                Client client = CreateFromReader(reader);
                clients.Add(client);
            }
            return clients;
        }

        /// <summary>
        /// The loop body returns on the first row, so further rows are ignored. Returns null when
        /// the reader has no row.
        /// </summary>
        private Client GetClient(IDataReader reader)
        {

            while (reader.Read())
            {
                Client client = CreateFromReader(reader);
                return client;
            }
            return null;
        }


        /// <summary>
        /// Maps one ClientAddresses row, parsing Id from its text form as CreateFromReader does.
        /// </summary>
        private ClientAddress CreateClientAddressFromReader(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            ClientAddress ca = new ClientAddress();
            int id = int.Parse(reader["Id"].ToString());
            ca.Id = id;

            ca.ClientId = reader.GetFromReader<int>("ClientId");
            ca.AddressId = reader.GetFromReader<int>("AddressId");
            return ca;


        }

        private List<ClientAddress> GetClientAddresses(IDataReader reader)
        {
            List<ClientAddress> clientAddrs = new List<ClientAddress>();

            while (reader.Read())
            {
                ClientAddress clientAddr = CreateClientAddressFromReader(reader);
                clientAddrs.Add(clientAddr);
            }
            return clientAddrs;
        }

        /// <summary>
        /// Returns the first mapped row, or null when the reader is empty.
        /// </summary>
        private ClientAddress GetClientAddress(IDataReader reader)
        {

            while (reader.Read())
            {
                var clientAddr = CreateClientAddressFromReader(reader);
                return clientAddr;
            }
            return null;
        }
        /// <summary>
        /// Both sides are converted with TRY_CAST to INT, so leading zeros do not matter: a stored
        /// "0042" matches the argument "42". Values that are not whole numbers become NULL and
        /// match nothing, and a non-numeric argument therefore finds no client.
        /// </summary>
        public Client GetByExternalNumber(string number)
        {
            Client client = null;
            try
            {
                string sql =
                    "SELECT * FROM Clients WHERE TRY_CAST(ExternalNumber AS INT) = TRY_CAST(@namex AS INT);";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    var param = Database.GetDbParameter("namex", number, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        client = GetClient(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return client;
        }
        /// <summary>
        /// True when at least one AddressMappings row links the supplier to the client.
        /// </summary>
        public bool IsSupplierAttachedToClient(int supplierId, int clientId)
        {
            try
            {
                string sql =
                    "SELECT Count(*) FROM AddressMappings WHERE ClientId=@clientIdx and SupplierId=@supplierIdx;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    var param = Database.GetDbParameter("supplierIdx", supplierId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    param = Database.GetDbParameter("clientIdx", clientId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    // COUNT(*) may come back as int or decimal depending on the provider, so it is converted.
                    var result = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    return result > 0 ? true : false;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Builds a map of client id text to headline to texts from ClientMessages, where the
        /// Clients column holds ids separated by ';'. For a row with Clients "3;5", Headline "H"
        /// and Text "T", both "3" and "5" get "H" mapped to a list holding "T". A trailing ';' adds
        /// an entry under the empty key.
        /// </summary>
        [Obsolete]
        public Dictionary<string, Dictionary<string, List<string>>> GetClientMessages()
        {
            Dictionary<string, Dictionary<string, List<string>>> messages = new Dictionary<string, Dictionary<string, List<string>>>(); ;
            try
            {
                // with (nolock) is a SQL Server table hint that reads without waiting for locks,
                // so rows not yet committed can be included.
                string sql =
                    "SELECT * FROM ClientMessages with (nolock);";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    // The while loop is the body of the using, so the reader is disposed after the
                    // last row. ExecuteReader is called here without the retry wrapper.
                    using (var reader = cmd.ExecuteReader())

                        while (reader.Read())
                        {
                            string clients = reader["Clients"].ToString();
                            string headline = reader["Headline"].ToString();
                            string text = reader["Text"].ToString();

                            // Keys are kept as raw text with no trimming or number check, so " 3"
                            // and "3" are different keys.
                            foreach (var clientId_string in clients.Split(';'))
                            {
                                if (!messages.ContainsKey(clientId_string))
                                {
                                    messages.Add(clientId_string,
                                        new Dictionary<string, List<string>>());
                                }

                                var messageDict = messages[clientId_string];

                                if (!messageDict.ContainsKey(headline))
                                    messageDict.Add(headline, new List<string>());

                                messageDict[headline].Add(text);
                            }
                        }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return messages;
        }

        /// <summary>
        /// Groups FieldId values by ClientId. A field listed twice for the same client appears
        /// twice in that client's list.
        /// </summary>
        public Dictionary<int, List<int>> GetFieldsToIgnoreForClients()
        {
            Dictionary<int, List<int>> fieldsToIgnore = new Dictionary<int, List<int>>();

            // Build Data
            try
            {
                string sql =
                    "SELECT * FROM FieldsToIgnoreForClient with (nolock);";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    using (var reader = cmd.ExecuteReader())

                        while (reader.Read())
                        {
                            // These unboxing casts need both columns to arrive as 32-bit integers.
                            // Any other stored type, or DBNull, throws InvalidCastException, which
                            // is logged and rethrown.
                            int clientId = (int)reader["ClientId"];
                            int fieldId = (int)reader["FieldId"];



                            if (!fieldsToIgnore.ContainsKey(clientId))
                            {
                                fieldsToIgnore.Add(clientId, new List<int>());
                            }

                            List<int> thisClientsIgnoredFieldIDs = fieldsToIgnore[clientId];

                            thisClientsIgnoredFieldIDs.Add(fieldId);
                        }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }






            return fieldsToIgnore;
        }

        /// <summary>
        /// Removes all AddressMappings rows of client p.
        /// </summary>
        public void DeleteAddressMappingsForClient(int p)
        {
            DeleteRowsOfClient("AddressMappings", p);
        }

        /// <summary>
        /// Removes all AddressConfigMappings rows of client p.
        /// </summary>
        public void DeleteAddressConfigMappingsForClient(int p)
        {
            DeleteRowsOfClient("AddressConfigMappings", p);
        }

        /// <summary>
        /// Deletes every row of the client in one of the two mapping tables named above.
        /// </summary>
        private void DeleteRowsOfClient(string tableName, int clientId)
        {
            // The table name is placed into the SQL text directly because a parameter cannot name
            // a table. Only the two fixed names from the methods above are passed in.
            string sql = Database.AdjustSqlCommandForOracle("DELETE FROM " + tableName + " WHERE ClientId=@clientId;", DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    cmd.Parameters.Add(Database.GetDbParameter("clientId", clientId, DBConnection.Connection));
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
    }
}
