/*
 * Reads contact records from an external database whose table and column names all come from an
 * injected IAddressConnectionConfiguration. Each public method opens its own connection through
 * GetDBConnection, builds SQL text from the configured names, runs it through the retrying
 * Execute*WithRetry calls, and then maps the rows. Rows become either number-to-name dictionaries
 * or, through ContainerModelFromReader, ContactContainer objects. BuildSelect and
 * ContainerModelFromReader walk the same optional column list, so a column selected by one is the
 * one read back by the other. The constructor stores the configuration through Setup before any
 * query runs. ContactExists, Load and the filtered GetContacts return false, null or an empty list
 * when the configuration is inactive or has no connection string; GetSupplierNames and
 * GetContacts() log failures and rethrow them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Addresses;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Completion;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.Learning.Data.Repositories.Completion
{
    /// <summary>
    /// Provides the logic to access a configured contact connection via the connection factory
    /// </summary>
    public class ConfiguredContactRepository : IConfiguredContactRepository
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfiguredContactRepository" /> class.
        /// </summary>
        /// <param name="addressConnectionConfiguration">The configured address connection.</param>
        public ConfiguredContactRepository(IAddressConnectionConfiguration addressConnectionConfiguration)
        {
            // Setup throws ArgumentNullException for a null configuration, so a constructed
            // repository always holds one and the query builders can read column names from it
            // directly.
            Setup(addressConnectionConfiguration);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Searches a contact by its id.
        /// </summary>
        /// <param name="clientId">Client id.</param>
        /// <param name="supplierNumber">Supplier number.</param>
        /// <param name="profileId">Profile id.</param>
        /// <returns>Value is true if a contact with the passed contact number exists.</returns>
        public bool ContactExists(int clientId, string supplierNumber, int profileId,
            AddressType addressType)
        {
            // An inactive configuration or a missing connection string answers false without
            // creating or opening a connection.
            if (_addressConnectionConfiguration != null &&
                _addressConnectionConfiguration.ConnectionString != null && _addressConnectionConfiguration.Active)
            {
                using (IDBConnection dbConnection = GetDBConnection())
                {
                    //New db setup. Builds SQl directly
                    string strCommand = BuildExistsQuery(supplierNumber);

                    if (string.IsNullOrEmpty(strCommand))
                    {
                        return false;
                    }

                    // A clientId of zero or less adds no client filter. For clientId 7 the query
                    // gains " AND  ( ClientId = '7') ", so only that client's rows are counted;
                    // the number is written as a quoted literal.
                    if (clientId > 0)
                    {
                        if (strCommand.Length > 0)
                            strCommand += " AND ";

                        strCommand += string.Format(" ( {0} = '{1}') ", ContactClientNoColumn, clientId);
                    }

                    // The connection is opened only after the full query text is built, so a
                    // failure while building the string never leaves an opened connection behind.
                    dbConnection.OpenConnection();

                    int count = 0;
                    using (IDbCommand command = Statics.GetCommand(strCommand, dbConnection))
                    {
                        // The scalar is the COUNT(*) result. A null scalar leaves count at 0, so
                        // that case reads as "no contact".
                        object scalarObject = command.ExecuteScalarWithRetry();

                        // Converting through the string text in base 10 accepts whatever numeric
                        // type the provider returns; a count returned as 3L or 3m becomes 3.
                        if (scalarObject != null)
                            count = Convert.ToInt32(scalarObject.ToString(), 10);
                    }

                    dbConnection.Close();

                    // Any count of one or more answers true, so duplicate rows for the same number
                    // still count as one existing contact.
                    return (count > 0);
                }
            }
            return false;
        }

        /// <summary>
        /// Load supplier address from database
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="supplierNumber">Supplier Number</param>
        /// <returns></returns>
        public ContactContainer Load(int clientId, string supplierNumber, int profileId, AddressType addressType)
        {
            // Same guard as ContactExists: without an active configuration and connection string,
            // Load returns null and touches no database.
            if (_addressConnectionConfiguration != null &&
               _addressConnectionConfiguration.ConnectionString != null && _addressConnectionConfiguration.Active)
            {
                using (IDBConnection dbConnection = GetDBConnection())
                {
                    // BuildSearchQuery matches the supplier number exactly (not with LIKE) and
                    // optionally restricts by ClientId. With neither value given, the query has no
                    // WHERE and selects the whole table.
                    string strCommand = BuildSearchQuery(supplierNumber, clientId);
                    dbConnection.OpenConnection();
                    using (IDbCommand command = Statics.GetCommand(strCommand, dbConnection))
                    {
                        // The reader is read inside the command's using block, so it must be
                        // consumed before the command and connection are disposed.
                        IDataReader reader = command.ExecuteReaderWithRetry();

                        if (reader != null)
                        {
                            // Only the first returned row is mapped. Further rows with the same
                            // number and client are ignored, and their order is whatever the
                            // database returns.
                            if (reader.Read())
                            {
                                return ContainerModelFromReader(reader);
                            }
                            // A query that returns no rows yields null, the same as an inactive
                            // configuration, so callers cannot tell those cases apart.
                            return null;
                        }

                        // Close runs only on the path where the reader came back null; both return
                        // statements above leave through the using blocks, which dispose the
                        // command and the connection.
                        dbConnection.Close();
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Maps supplier numbers to supplier names. clientIds is read as a list parallel to
        /// supplierNumbers: entry k restricts number k to that client, and a missing or
        /// non-positive entry means no restriction.
        /// </summary>
        public Dictionary<string, string> GetSupplierNames(List<string> supplierNumbers, List<int> clientIds,
            int profileId, AddressType addressType)
        {
            // A null list is rejected; an empty list is allowed and yields an empty dictionary
            // without running a query.
            if (supplierNumbers == null)
                throw new ArgumentNullException("supplierNumbers");

            try
            {
                // A null client list is treated as empty, so ElementAtOrDefault below returns 0
                // for every position and no client filter is added.
                if (clientIds == null)
                    clientIds = new List<int>();

                using (IDBConnection dbConnection = GetDBConnection())
                {
                    dbConnection.OpenConnection();
                    var dict = new Dictionary<string, string>();
                    // With no numbers, the opened connection is used for nothing and the empty
                    // dictionary is returned.
                    if (supplierNumbers.Count > 0)
                    {
                        //max number of concatenated supplier queires
                        const int chunkSize = 800;

                        // lastChunkNr is the size of the final partial chunk. For 1,750 numbers it
                        // is 150, numLines starts at 2 and becomes 3, giving chunks of 800, 800
                        // and 150. For exactly 1,600 numbers it is 0, and numLines stays 2.
                        int lastChunkNr = supplierNumbers.Count % chunkSize;

                        int numLines = supplierNumbers.Count / chunkSize;
                        if (lastChunkNr > 0)
                            numLines++;

                        // i is the 1-based chunk index, and every chunk runs as its own SELECT
                        // with its own parameter list.
                        for (int i = 1; i <= numLines; i++)
                        {
                            List<DbParameter> parameters = new List<DbParameter>();
                            string strCommand = "SELECT " + _addressConnectionConfiguration.ContactNameColumn + "," + _addressConnectionConfiguration.ContactNumberColumn + " FROM " + _addressConnectionConfiguration.ContactTableName;
                            // offset is the 1-based position of the chunk's first number: 1 for
                            // chunk 1, 801 for chunk 2 and 1601 for chunk 3 when chunkSize is 800.
                            int offset = 1;

                            if (numLines > 1 && i > 1)
                                offset = ((i - 1) * chunkSize + 1);

                            // chunkEnd is the 1-based position of the chunk's last number. Full
                            // chunks end at 800*i (800, 1600). The last chunk ends at (i-1)*800
                            // plus the remainder, so 1,750 numbers end chunk 3 at 1750; with no
                            // remainder it ends at 800*i.
                            int chunkEnd = (i < numLines) ? (chunkSize * i) : ((lastChunkNr > 0) ? ((i - 1) * chunkSize + lastChunkNr) : (chunkSize * i));
                            // j is a position across the whole list, so supplierNumbers[j - 1] and
                            // clientIds[j - 1] always refer to the same caller entry.
                            for (int j = offset; j <= chunkEnd; j++)
                            {
                                DbParameter parameter;
                                // The chunk's first number opens the WHERE clause with an extra
                                // outer parenthesis, which the ");" appended after the loop
                                // closes.
                                if (j == offset)
                                {
                                    strCommand += " WHERE ( (" + _addressConnectionConfiguration.ContactNumberColumn + "=@supid" + j.ToString();

                                    // ElementAtOrDefault returns 0 when clientIds is shorter than
                                    // supplierNumbers, so trailing numbers are matched for any
                                    // client.
                                    int clientId = clientIds.ElementAtOrDefault(j - 1);

                                    if (clientId > 0)
                                    {
                                        // The client id is an int written straight into the text;
                                        // only the supplier number goes through a parameter.
                                        strCommand += " AND ClientId=" + clientId;
                                    }
                                    strCommand += ")";
                                }
                                else
                                {
                                    // Each later number is OR-ed in its own parentheses, so its
                                    // AND ClientId applies to that number alone and not to the
                                    // whole chunk.
                                    strCommand += " OR (" + _addressConnectionConfiguration.ContactNumberColumn + "=@supid" + j.ToString();

                                    int clientId = clientIds.ElementAtOrDefault(j - 1);

                                    if (clientId > 0)
                                    {
                                        strCommand += " AND ClientId=" + clientId;
                                    }
                                    strCommand += ")";
                                }

                                // Parameter names use the global position (supid801, supid802, …),
                                // so each name is unique within the chunk whose text refers to it.
                                parameter = Database.GetDbParameter("supid" + j.ToString(), supplierNumbers[j - 1], dbConnection.Connection);
                                parameters.Add(parameter);
                            }
                            // For two numbers with client 5 on the first, the text becomes "SELECT
                            // Name,Number FROM T WHERE ( (Number=@supid1 AND ClientId=5) OR
                            // (Number=@supid2));", using the configured names.
                            strCommand += ");";

                            // Unlike ContactExists, Load and the filtered GetContacts, this text
                            // passes through Database.AdjustSqlCommandForOracle with the
                            // underlying connection before execution.
                            strCommand = Database.AdjustSqlCommandForOracle(strCommand, dbConnection.Connection);
                            using (IDbCommand command = Statics.GetCommand(strCommand, dbConnection.Connection))
                            {
                                // The parameters are attached after the command is created from
                                // the adjusted text, in the same order the placeholders were
                                // written.
                                foreach (DbParameter parameter in parameters)
                                {
                                    command.Parameters.Add(parameter);
                                }

                                using (IDataReader reader = command.ExecuteReaderWithRetry())
                                {
                                    while (reader.Read())
                                    {
                                        object idValue = reader[_addressConnectionConfiguration.ContactNumberColumn];
                                        // Rows whose number column is DBNull or empty are skipped,
                                        // so they never produce a dictionary key.
                                        string supplierNumber = (idValue != null && idValue != DBNull.Value) ? idValue.ToString() : null;

                                        if (!String.IsNullOrEmpty(supplierNumber))
                                        {
                                            idValue = reader[_addressConnectionConfiguration.ContactNameColumn];
                                            string supplierName = (idValue != null && idValue != DBNull.Value) ? idValue.ToString() : null;

                                            // Rows with an empty or DBNull name are skipped as
                                            // well, so a number found without a name is absent
                                            // from the result rather than mapped to empty.
                                            if (!String.IsNullOrEmpty(supplierName))
                                            {
                                                // The first name seen for a number wins. Later rows
                                                // with the same number, whether in the same chunk or
                                                // from a duplicate entry in a later chunk, are
                                                // ignored instead of throwing.
                                                if (!dict.ContainsKey(supplierNumber))
                                                {
                                                    dict.Add(supplierNumber, supplierName);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Numbers that matched no row are simply missing from the dictionary, so
                    // callers must use TryGetValue or ContainsKey.
                    return dict;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown with "throw;", which keeps the
                // original stack trace for the caller.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns every number/name pair in the configured contact table. No client or profile
        /// filter applies here.
        /// </summary>
        public Dictionary<string, string> GetContacts()
        {
            try
            {
                using (IDBConnection dbConnection = GetDBConnection())
                {
                    dbConnection.OpenConnection();

                    var dict = new Dictionary<string, string>();

                    // The Active check runs after the connection is already open, so an inactive
                    // configuration still needs a usable connection string to get its empty
                    // result.
                    if (!_addressConnectionConfiguration.Active)
                        return dict;

                    // DISTINCT removes identical pairs only. A number stored with two different
                    // names still yields two rows, and the second Add below throws an
                    // ArgumentException, which is logged and rethrown.
                    string strCommand = "SELECT DISTINCT " + _addressConnectionConfiguration.ContactNumberColumn + "," + _addressConnectionConfiguration.ContactNameColumn + " FROM " + _addressConnectionConfiguration.ContactTableName + ";";

                    // The text is passed through AdjustSqlCommandForOracle with the underlying
                    // connection, as in GetSupplierNames.
                    strCommand = Database.AdjustSqlCommandForOracle(strCommand, dbConnection.Connection);

                    using (IDbCommand command = Statics.GetCommand(strCommand, dbConnection.Connection))
                    {
                        using (IDataReader reader = command.ExecuteReaderWithRetry())
                        {
                            while (reader.Read())
                            {
                                object idValue = reader[_addressConnectionConfiguration.ContactNumberColumn];
                                // DBNull values become empty strings here, so they become empty
                                // keys rather than being skipped; two rows with a null number
                                // therefore collide on the key "".
                                string supplierNumber = (idValue != null && idValue != DBNull.Value) ? idValue.ToString() : "";

                                idValue = reader[_addressConnectionConfiguration.ContactNameColumn];
                                string supplierName = (idValue != null && idValue != DBNull.Value) ? idValue.ToString() : "";

                                // Add, not the indexer, is used, so a repeated number aborts the
                                // whole load instead of silently overwriting the earlier name.
                                dict.Add(supplierNumber, supplierName);
                            }

                        }
                    }

                    return dict;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        #endregion

        /// <summary>
        /// This overload passes a null country, which makes CreateWhere leave out the country
        /// condition.
        /// </summary>
        public List<ContactContainer> GetContacts(int clientId, string supplierNumber, string supplierName, string supplierStreet, string supplierZip, string supplierCity,
            AddressType addressType, int profileId)
        {
            return GetContacts(clientId, supplierNumber, supplierName, supplierStreet, supplierZip, supplierCity, null, addressType, profileId);
        }

        /// <summary>
        /// Searches contacts by any mix of number, name, street, zip, city and country; empty
        /// arguments add no condition, and all given conditions must hold together.
        /// </summary>
        public List<ContactContainer> GetContacts(int clientId, string supplierNumber, string supplierName, string supplierStreet, string supplierZip, string supplierCity, string supplierCountry,
            AddressType addressType, int profileId)
        {
            var result = new List<ContactContainer>();
            // Without an active configuration and connection string, the result is an empty list,
            // not null.
            if (_addressConnectionConfiguration != null &&
               _addressConnectionConfiguration.ConnectionString != null && _addressConnectionConfiguration.Active)
            {
                IDBConnection dbConnection = GetDBConnection();
                dbConnection.OpenConnection();

                //New db setup. builds SQL directly
                StringBuilder strCommand = BuildSelect();
                // The FROM clause follows the column list from BuildSelect, so the selected
                // columns are exactly the ones ContainerModelFromReader later reads by name.
                strCommand.AppendFormat(" FROM {0}", _addressConnectionConfiguration.ContactTableName);
                // DEFAULT_WHERE_OP is " AND ", so the filters narrow each other. Number, name and
                // street match anywhere in the value; zip, city and country match as prefixes.
                string where = CreateWhere(supplierNumber, supplierName, supplierStreet, supplierZip, supplierCity, supplierCountry, DEFAULT_WHERE_OP, clientId);

                // AppendLine adds the WHERE text and a line break to the builder, which yields the
                // final command; with no filters, the WHERE text is empty and every row is
                // returned.
                string strCommand2 = strCommand.AppendLine(where).ToString();

                using (IDbCommand command = Statics.GetCommand(strCommand2, dbConnection))
                {
                    IDataReader reader = command.ExecuteReaderWithRetry();

                    if (reader != null)
                    {
                        // Every returned row is mapped to its own ContactContainer, in the order
                        // the database delivers them, because no ORDER BY is added.
                        while (reader.Read())
                        {
                            var model = ContainerModelFromReader(reader);
                            result.Add(model);
                        }
                    }
                }

                dbConnection.Close();
            }

            return result;
        }

        /// <summary>
        /// Builds an exact-match COUNT(*) query. The number is quoted and has its single quotes
        /// doubled, so O'Neil becomes 'O''Neil'.
        /// </summary>
        private string BuildExistsQuery(string supplierNumber)
        {
            string search = " SELECT COUNT(*) FROM " + _addressConnectionConfiguration.ContactTableName + " WHERE " + _addressConnectionConfiguration.ContactNumberColumn + " = '" + EscapeSqlValue(supplierNumber) + "'";
            return search;
        }

        /// <summary>
        /// Builds the exact-match SELECT used by Load: the full configured column list plus an
        /// optional number condition and an optional ClientId condition.
        /// </summary>
        private string BuildSearchQuery(string supplierNumber, int clientId)
        {
            StringBuilder search = BuildSelect();
            search.AppendFormat(" FROM {0}", _addressConnectionConfiguration.ContactTableName);

            StringBuilder sbWhere = new StringBuilder();

            // The number condition is added only when both the column is configured and a number
            // is given; otherwise Load falls back to the client filter alone.
            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.ContactNumberColumn) && !string.IsNullOrEmpty(supplierNumber))
            {
                if (sbWhere.Length > 0)
                    sbWhere.Append(" OR ");

                sbWhere.AppendFormat(" ( {0} = '{1}') ", _addressConnectionConfiguration.ContactNumberColumn, EscapeSqlValue(supplierNumber));
            }

            // The client condition is joined with AND when a number condition exists, and stands
            // alone otherwise. For number "A1" and client 7 the clause is " WHERE  ( Number =
            // 'A1')  AND  ( ClientId = '7') ".
            if (clientId > 0)
            {
                if (sbWhere.Length > 0)
                    sbWhere.Append(" AND ");

                sbWhere.AppendFormat(" ( {0} = '{1}') ", ContactClientNoColumn, clientId);
            }

            // WHERE is prepended only once at least one condition exists, which keeps the clause
            // builders free of keyword handling.
            if (sbWhere.Length > 0)
                sbWhere.Insert(0, " WHERE ");

            // Concatenating the StringBuilder with a string calls its ToString, so the returned
            // command is a plain string.
            string strCommand = search + sbWhere.ToString();

            return strCommand;
        }

        /// <summary>
        /// Returns the select section without the from
        /// </summary>
        /// <returns></returns>
        private StringBuilder BuildSelect()
        {
            StringBuilder select = new StringBuilder();
            select.Append(" SELECT ");
            select.Append(_addressConnectionConfiguration.ContactNumberColumn);

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.ContactNumber2Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.ContactNumber2Column);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.ContactNameColumn))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.ContactNameColumn);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.StreetColumn))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.StreetColumn);
            }

            // The PO box column is selected when configured, but ContainerModelFromReader does not
            // map it to the model.
            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.PoBoxColumn))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.PoBoxColumn);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.HouseNumberColumn))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.HouseNumberColumn);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.ZipColumn))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.ZipColumn);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.CityColumn))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.CityColumn);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.CountryColumn))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.CountryColumn);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.TaxNoColumn))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.TaxNoColumn);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.VatIdColumn))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.VatIdColumn);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.PhoneColumn))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.PhoneColumn);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.FaxColumn))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.FaxColumn);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.BankCodeColumn))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.BankCodeColumn);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.BankCode2Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.BankCode2Column);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.BankCode3Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.BankCode3Column);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.BankCode4Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.BankCode4Column);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.BankCode5Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.BankCode5Column);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.AccountNoColumn))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.AccountNoColumn);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.AccountNo2Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.AccountNo2Column);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.AccountNo3Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.AccountNo3Column);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.AccountNo4Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.AccountNo4Column);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.AccountNo5Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.AccountNo5Column);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.EmailColumn))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.EmailColumn);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.IbanColumn))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.IbanColumn);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.Iban2Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.Iban2Column);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.Iban3Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.Iban3Column);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.Iban4Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.Iban4Column);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.Iban5Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.Iban5Column);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.BicColumn))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.BicColumn);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.Bic2Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.Bic2Column);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.Bic3Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.Bic3Column);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.Bic4Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.Bic4Column);
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.Bic5Column))
            {
                select.Append(", ");
                select.Append(_addressConnectionConfiguration.Bic5Column);
            }

            // The organizational-unit column is added only when the table name equals this exact
            // literal; the comparison is case-sensitive, and ContainerModelFromReader does not
            // read this column.
            if (_addressConnectionConfiguration.ContactTableName == "V_AddressesSender")
            {
                if (!string.IsNullOrEmpty(_addressConnectionConfiguration.CompanyOrganizationalUnit2Column))
                {
                    select.Append(", ");
                    select.Append(_addressConnectionConfiguration.CompanyOrganizationalUnit2Column);
                }
            }

            return select;
        }

        /// <summary>
        /// A new factory is set up from the connection string on every call, and the returned
        /// connection belongs to the caller, who must open, close and dispose it.
        /// </summary>
        private IDBConnection GetDBConnection()
        {
            var connFactory = new DBConnectionFactory();
            IDBConnectionFactory factory = connFactory.Setup(_addressConnectionConfiguration.ConnectionString);

            return factory.Create();
        }

        /// <summary>
        /// Builds the query WHERE part
        /// </summary>
        /// <param name="supplierNumber">Supplier Number</param>
        /// <param name="supplierName">Supplier Name</param>
        /// <returns>WHERE including the WHERE keyword</returns>
        private string CreateWhere(string supplierNumber, string supplierName, string supplierStreet, string supplierZip, string supplierCity, string supplierCountry, string combiningOp, int clientId)
        {
            StringBuilder sbWhere = new StringBuilder();

            // Number, name and street use '%value%', so "12" matches any number containing 12.
            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.ContactNumberColumn) && !string.IsNullOrEmpty(supplierNumber))
            {
                // The separator goes in only when an earlier condition exists, so the first
                // condition never starts with combiningOp.
                if (sbWhere.Length > 0)
                    sbWhere.Append(combiningOp);

                sbWhere.AppendFormat(" ( {0} LIKE '%{1}%') ", _addressConnectionConfiguration.ContactNumberColumn, EscapeSqlValue(supplierNumber));
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.ContactNameColumn) && !string.IsNullOrEmpty(supplierName))
            {
                if (sbWhere.Length > 0)
                    sbWhere.Append(combiningOp);

                sbWhere.AppendFormat(" ( {0} LIKE '%{1}%' ) ", _addressConnectionConfiguration.ContactNameColumn, EscapeSqlValue(supplierName));
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.StreetColumn) && !string.IsNullOrEmpty(supplierStreet))
            {
                if (sbWhere.Length > 0)
                    sbWhere.Append(combiningOp);

                sbWhere.AppendFormat(" ( {0} LIKE '%{1}%' ) ", _addressConnectionConfiguration.StreetColumn, EscapeSqlValue(supplierStreet));
            }

            // Zip, city and country use 'value%' instead, so "80" matches 80331 but not 18080.
            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.ZipColumn) && !string.IsNullOrEmpty(supplierZip))
            {
                if (sbWhere.Length > 0)
                    sbWhere.Append(combiningOp);

                sbWhere.AppendFormat(" ( {0} LIKE '{1}%' ) ", _addressConnectionConfiguration.ZipColumn, EscapeSqlValue(supplierZip));
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.CityColumn) && !string.IsNullOrEmpty(supplierCity))
            {
                if (sbWhere.Length > 0)
                    sbWhere.Append(combiningOp);

                sbWhere.AppendFormat(" ( {0} LIKE '{1}%' ) ", _addressConnectionConfiguration.CityColumn, EscapeSqlValue(supplierCity));
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.CountryColumn) && !string.IsNullOrEmpty(supplierCountry))
            {
                if (sbWhere.Length > 0)
                    sbWhere.Append(combiningOp);

                sbWhere.AppendFormat(" ( {0} LIKE '{1}%' ) ", _addressConnectionConfiguration.CountryColumn, EscapeSqlValue(supplierCountry));
            }

            // The client condition is always joined with AND, whatever combiningOp is, and its
            // number is written unquoted here.
            if (clientId > 0)
            {
                string strClientId = string.Format(" AND {0} = {1}", ContactClientNoColumn, clientId);
                if (sbWhere.Length > 0)
                {
                    // Wrapping the existing conditions in parentheses makes the client condition
                    // apply to the whole group. For name "Ma" and client 7 the result is " WHERE (
                    // ( Name LIKE '%Ma%' ) ) AND ClientId = 7".
                    sbWhere.Insert(0, "(");
                    sbWhere.Append(")");
                }

                sbWhere.Append(strClientId);
            }

            if (sbWhere.Length > 0)
                sbWhere.Insert(0, " WHERE ");

            return sbWhere.ToString();
        }

        /// <summary>
        /// Doubles single quotes so the value can be placed inside a quoted SQL literal.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // A null value stays null instead of throwing, so callers may pass unset filters
            // directly.
            return value == null ? null : value.Replace("'", "''");
        }

        #region Model handling
        /// <summary>
        /// Builds a model based on the current position of the passed reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private ContactContainer ContainerModelFromReader(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            ContactContainer container = new ContactContainer();
            // All address fields below are written through this reference, so the container's
            // Address must be an Address instance for the mapping to succeed.
            Address model = container.Address as Address;

            int ordinal;
            // Each configured column is looked up by name; a DBNull value becomes string.Empty,
            // and anything else becomes its ToString text.
            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.ContactNumberColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.ContactNumberColumn);
                if (ordinal >= 0)
                    container.ExternalNumber = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.ContactNumber2Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.ContactNumber2Column);
                if (ordinal >= 0)
                    container.ExternalNumber2 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            // Only columns with a configured name are read, matching BuildSelect, so a column left
            // empty in the configuration keeps the model's default value.
            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.ContactNameColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.ContactNameColumn);
                if (ordinal >= 0)
                    model.Name = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.StreetColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.StreetColumn);
                if (ordinal >= 0)
                    model.Street = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.HouseNumberColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.HouseNumberColumn);
                if (ordinal >= 0)
                    model.HouseNo = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.ZipColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.ZipColumn);
                if (ordinal >= 0)
                    model.Zip = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.CityColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.CityColumn);
                if (ordinal >= 0)
                    model.City = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.CountryColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.CountryColumn);
                if (ordinal >= 0)
                    model.Country = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.PhoneColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.PhoneColumn);
                if (ordinal >= 0)
                    model.PhoneNo = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.FaxColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.FaxColumn);
                if (ordinal >= 0)
                    model.FaxNo = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.BankCodeColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.BankCodeColumn);
                if (ordinal >= 0)
                    model.BankCode = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.BankCode2Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.BankCode2Column);
                if (ordinal >= 0)
                    model.BankCode2 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.BankCode3Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.BankCode3Column);
                if (ordinal >= 0)
                    model.BankCode3 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.BankCode4Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.BankCode4Column);
                if (ordinal >= 0)
                    model.BankCode4 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.BankCode5Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.BankCode5Column);
                if (ordinal >= 0)
                    model.BankCode5 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.AccountNoColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.AccountNoColumn);
                if (ordinal >= 0)
                    model.Accountno = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.AccountNo2Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.AccountNo2Column);
                if (ordinal >= 0)
                    model.Accountno2 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.AccountNo3Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.AccountNo3Column);
                if (ordinal >= 0)
                    model.Accountno3 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.AccountNo4Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.AccountNo4Column);
                if (ordinal >= 0)
                    model.Accountno4 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.AccountNo5Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.AccountNo5Column);
                if (ordinal >= 0)
                    model.Accountno5 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.TaxNoColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.TaxNoColumn);
                if (ordinal >= 0)
                    model.TaxNo = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.VatIdColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.VatIdColumn);
                if (ordinal >= 0)
                    model.VatId = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.EmailColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.EmailColumn);
                if (ordinal >= 0)
                    model.EMail = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            // Country is read a second time from the same column, so the value set above is
            // written again unchanged.
            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.CountryColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.CountryColumn);
                if (ordinal >= 0)
                    model.Country = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.IbanColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.IbanColumn);
                if (ordinal >= 0)
                    model.Iban = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.Iban2Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.Iban2Column);
                if (ordinal >= 0)
                    model.Iban2 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.Iban3Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.Iban3Column);
                if (ordinal >= 0)
                    model.Iban3 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.Iban4Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.Iban4Column);
                if (ordinal >= 0)
                    model.Iban4 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.Iban5Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.Iban5Column);
                if (ordinal >= 0)
                    model.Iban5 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.BicColumn))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.BicColumn);
                if (ordinal >= 0)
                    model.BIC = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.Bic2Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.Bic2Column);
                if (ordinal >= 0)
                    model.BIC2 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.Bic3Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.Bic3Column);
                if (ordinal >= 0)
                    model.BIC3 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.Bic4Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.Bic4Column);
                if (ordinal >= 0)
                    model.BIC4 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            if (!string.IsNullOrEmpty(_addressConnectionConfiguration.Bic5Column))
            {
                ordinal = reader.GetOrdinal(_addressConnectionConfiguration.Bic5Column);
                if (ordinal >= 0)
                    model.BIC5 = reader.IsDBNull(ordinal) ? string.Empty : reader.GetValue(ordinal).ToString();
            }

            // The container is returned without a check that any column was present, so a row with
            // only DBNull values yields a container of empty strings.
            return container;
        }
        #endregion

        #region Attributes

        /// <summary>
        /// The client column name is fixed rather than taken from the configuration; ContactExists,
        /// BuildSearchQuery and CreateWhere use this constant, and GetSupplierNames writes the same
        /// name as a literal.
        /// </summary>
        private const string ContactClientNoColumn = "ClientId";

        /// <summary>
        /// Joins the CreateWhere conditions so that every filter supplied to GetContacts must
        /// match.
        /// </summary>
        private const string DEFAULT_WHERE_OP = " AND ";

        /// <summary>
        /// One logger is shared by all instances; only GetSupplierNames and GetContacts() write to
        /// it, just before they rethrow.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ConfiguredContactRepository));

        /// <summary>
        /// Set only through Setup; every query builder reads its table and column names from this
        /// object.
        /// </summary>
        private IAddressConnectionConfiguration _addressConnectionConfiguration;

        #endregion // Attributes
        /// <summary>
        /// Setups the specified address connection configuration.
        /// </summary>
        /// <param name="addressConnectionConfiguration">The address connection configuration.</param>
        /// <exception cref="System.ArgumentNullException">addressConnectionConfiguration</exception>
        internal void Setup(IAddressConnectionConfiguration addressConnectionConfiguration)
        {
            // Rejecting null here lets the constructor fail at once instead of failing at the
            // first query.
            if (addressConnectionConfiguration == null)
                throw new ArgumentNullException("addressConnectionConfiguration");

            _addressConnectionConfiguration = addressConnectionConfiguration;
        }
    }
}
