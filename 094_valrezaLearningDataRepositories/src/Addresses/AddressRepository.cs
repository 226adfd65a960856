/*
 * Stores and reads address rows, their backups, the mappings that link an address to a client,
 * supplier and external number, the address configurations, and the mappings of those
 * configurations to clients, profiles and address types. Most public methods follow one path:
 * build SQL text, pass it through Database.AdjustSqlCommandForOracle, create a command on the
 * repository's DBConnection with Statics.GetCommand, add named parameters, run it with a retry
 * helper and map rows through the private Create…FromReader helpers. Inserts write the generated
 * Id back into the entity they were given. Updates and deletes report success only when exactly
 * one row changed.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Addresses;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation.Service;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace valreza.Learning.Data.Repositories.Addresses 
{
    /// <summary>
    /// Repository für Adressen
    /// </summary>
    public class AddressRepository : RepositoryBase, IAddressRepository
    {
        #region Fields (1)

        /// <summary>
        /// One logger shared by every instance. It is used in the catch blocks, and it is also
        /// handed to NormalizeAddressForDatabase and Truncate4Datebase so that those helpers can
        /// log through the same channel.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(AddressRepository));

        #endregion Fields


        #region Constructors (1)

        /// <summary>
        /// The unit of work goes to RepositoryBase, which exposes the DBConnection that every
        /// non-external query in this class runs on. The encoding workaround call runs on every
        /// construction, before any method of the instance can be used.
        /// </summary>
        public AddressRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
            // workaround, sonst serialisierung/deserialisierung Fehler
            InitEncodingSerializationWorkaround();
        }

        #endregion


        #region Methods (12)

        // Public Methods (12) 
 
        public bool Insert(Address address)
        {
            // Only a new address may be inserted. A null reference, or an address that already
            // carries a positive Id, stops here before any SQL is built. This keeps a stored row
            // from being inserted a second time under a new identity.
            if (address == null || address.Id > 0)
                throw new ArgumentNullException("address");

            // Normalization changes the caller's object in place, and it runs before the
            // parameters are read. The values written to the table are therefore the normalized
            // ones, and the caller sees them afterwards. Update(Address) makes the same call, so
            // both write paths store data in one shape.
            address.NormalizeAddressForDatabase(_log);

            // Every placeholder ends in x and is bound by name to a parameter that
            // FillAddressParameters adds. The trailing SELECT scope_identity() returns the
            // identity generated by this INSERT in the same batch; the non-Oracle branch below
            // reads that value as the scalar result.
            string sqlCommand = @" INSERT INTO Addresses (Name, Street, Zip, City, Country, Phone, Fax, VatId, TaxNo
                                                        , BankCode, BankCode2, BankCode3, BankCode4, BankCode5
                                                        , AccountNo, AccountNo2, AccountNo3, AccountNo4, AccountNo5
                                                        , BIC, BIC2, BIC3, BIC4, BIC5
                                                        , Iban, Iban2, Iban3, Iban4, Iban5, EMail)
                                                        VALUES (@Namex, @Streetx, @Zipx, @Cityx, @Countryx, @PhoneNox, @Faxx, @VatIdx, @TaxNox
                                                        , @BankCodex, @BankCode2x, @BankCode3x, @BankCode4x, @BankCode5x
                                                        , @AccountNox, @AccountNo2x, @AccountNo3x, @AccountNo4x, @AccountNo5x
                                                        , @BICx, @BIC2x, @BIC3x, @BIC4x, @BIC5x
                                                        , @Ibanx, @Iban2x, @Iban3x, @Iban4x, @Iban5x, @emailx);
                                                        SELECT scope_identity();
                                                        ";
            // The rewrite is chosen from the live connection, so one SQL text serves both database
            // kinds. It must be applied to the final text before the command object is created
            // from it.
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);

            try
            {
                // The command is disposed when the using block ends. The shared connection it runs
                // on belongs to the unit of work and stays open for later calls.
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    FillAddressParameters(address, cmd);

                    // Geändert für Oracle Kompatibiliät
                    var outputValue = Database.GetOracleOutputParameter(DBConnection.Connection);
                    // The new Id comes from one of two sources. When GetOracleOutputParameter
                    // returns a parameter, it is attached, the statement runs as a non-query, and
                    // the Id is read from that parameter's Value. When it returns null, the
                    // scope_identity result is fetched as a scalar.
                    int newID;
                    if (outputValue != null)
                    {
                        cmd.Parameters.Add(outputValue);
                        cmd.ExecuteNonQueryWithRetry();
                        newID = Convert.ToInt32(outputValue.Value);

                    }
                    else
                    {
                        // On SQL Server, scope_identity yields a decimal rather than an int, which
                        // is why Convert.ToInt32 is used instead of a cast. A returned 42m becomes
                        // 42.
                        newID = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }

                    // The generated Id is written into the caller's instance, so a later Update or
                    // Delete called with the same object targets the row that was just created.
                    address.Id = newID;
                    // Reports success only for a positive identity. A result of 0 gives false, and
                    // address.Id is then 0 as well.
                    return newID > 0;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with its details, and the bare throw rethrows it with
                // its original stack trace. Callers therefore still see the failure, and this
                // pattern repeats in most methods below.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Fills the 30 address parameters that are shared by the Address and AddressBackup inserts
        /// and updates and by InsertAddressAndMapping. It takes AddressBase so that both entity
        /// types can use it. The parameters are added in an order that differs from the column
        /// lists; the statements refer to them only by their names.
        /// </summary>
        private void FillAddressParameters(AddressBase address, IDbCommand cmd)
        {
            // Name, City, Country, Street and Zip fall back to an empty string, while every other
            // field falls back to DBNull. These five columns therefore receive '' rather than NULL
            // when unset: an address with Zip == null is stored with Zip = ''.
            object param = address.Name ?? "";
            DbParameter dbparam = Database.GetDbParameter("Namex", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            // Account numbers, bank codes, fax, phone, tax number, VAT id, e-mail, IBANs and BICs
            // become SQL NULL when the property is null. An empty string is still written as ''.
            param = address.Accountno ?? Convert.DBNull;
            dbparam = Database.GetDbParameter("Accountnox", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.Accountno2 ?? Convert.DBNull;
            dbparam = Database.GetDbParameter("Accountno2x", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.Accountno3 ?? Convert.DBNull;
            dbparam = Database.GetDbParameter("Accountno3x", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.Accountno4 ?? Convert.DBNull;
            dbparam = Database.GetDbParameter("Accountno4x", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.Accountno5 ?? Convert.DBNull;
            dbparam = Database.GetDbParameter("Accountno5x", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.BankCode ?? Convert.DBNull;
            dbparam = Database.GetDbParameter("BankCodex", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.BankCode2 ?? Convert.DBNull;
            dbparam = Database.GetDbParameter("BankCode2x", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.BankCode3 ?? Convert.DBNull;
            dbparam = Database.GetDbParameter("BankCode3x", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.BankCode4 ?? Convert.DBNull;
            dbparam = Database.GetDbParameter("BankCode4x", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.BankCode5 ?? Convert.DBNull;
            dbparam = Database.GetDbParameter("BankCode5x", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.City ?? "";
            dbparam = Database.GetDbParameter("Cityx", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.Country ?? "";
            dbparam = Database.GetDbParameter("Countryx", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.FaxNo ?? Convert.DBNull;
            dbparam = Database.GetDbParameter("Faxx", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            // The ternary form has the same effect as the ?? operator used for the other fields: a
            // null IBAN is sent as DBNull.
            param = address.Iban != null ? address.Iban : Convert.DBNull;
            dbparam = Database.GetDbParameter("Ibanx", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.Iban2 != null ? address.Iban2 : Convert.DBNull;
            dbparam = Database.GetDbParameter("Iban2x", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.Iban3 != null ? address.Iban3 : Convert.DBNull;
            dbparam = Database.GetDbParameter("Iban3x", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.Iban4 != null ? address.Iban4 : Convert.DBNull;
            dbparam = Database.GetDbParameter("Iban4x", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.Iban5 != null ? address.Iban5 : Convert.DBNull;
            dbparam = Database.GetDbParameter("Iban5x", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.PhoneNo ?? Convert.DBNull;
            dbparam = Database.GetDbParameter("PhoneNox", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.Street ?? "";
            dbparam = Database.GetDbParameter("Streetx", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.TaxNo ?? Convert.DBNull;
            dbparam = Database.GetDbParameter("TaxNox", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.VatId ?? Convert.DBNull;
            dbparam = Database.GetDbParameter("VatIdx", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.Zip ?? "";
            dbparam = Database.GetDbParameter("Zipx", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            // The parameter is named in lower case to match the @emailx placeholder in the Address
            // statements.
            param = address.EMail ?? Convert.DBNull;
            dbparam = Database.GetDbParameter("emailx", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.BIC != null ? address.BIC : Convert.DBNull;
            dbparam = Database.GetDbParameter("BICx", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.BIC2 != null ? address.BIC2 : Convert.DBNull;
            dbparam = Database.GetDbParameter("BIC2x", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.BIC3 != null ? address.BIC3 : Convert.DBNull;
            dbparam = Database.GetDbParameter("BIC3x", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.BIC4 != null ? address.BIC4 : Convert.DBNull;
            dbparam = Database.GetDbParameter("BIC4x", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);

            param = address.BIC5 != null ? address.BIC5 : Convert.DBNull;
            dbparam = Database.GetDbParameter("BIC5x", param, DBConnection.Connection);
            cmd.Parameters.Add(dbparam);
        }

        /// <summary>
        /// Deletes by primary key only; no other property of the address is consulted. An Id of 0
        /// or an unknown Id matches no row, so the method returns false rather than throwing.
        /// </summary>
        public bool Delete(Address address)
        {
            string sqlCommand = "DELETE FROM Addresses WHERE Id=@id;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter paramID = Database.GetDbParameter("id", address.Id, DBConnection.Connection);
                    cmd.Parameters.Add(paramID);
                    // ExecuteNonQueryWithRetry returns the affected row count, which is cast to
                    // int. Exactly one row counts as success.
                    int result = (int)cmd.ExecuteNonQueryWithRetry();
                    return result == 1;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Overwrites the stored row whose Id matches address.Id. The address is normalized first,
        /// exactly as Insert does, and the same 30 shared parameters are filled, followed by idx.
        /// </summary>
        public bool Update(Address address)
        {
            if (address == null)
                throw new ArgumentNullException("address");

            address.NormalizeAddressForDatabase(_log);

            // All 30 data columns are set on every update, so any property left null clears the
            // stored value: to NULL for most fields and to '' for the five text fields that
            // FillAddressParameters defaults.
            string sqlCommand = @" UPDATE Addresses 
                                                                                                                                   SET Name = @Namex, Street = @Streetx, Zip = @Zipx, City = @Cityx, Country=@Countryx, Phone = @PhoneNox
                                                                                                                                    , Fax = @Faxx, VatId = @VatIdx, TaxNo = @TaxNox    
                                                                                                                                    , BankCode = @BankCodex, BankCode2 = @BankCode2x, BankCode3 = @BankCode3x, BankCode4 = @BankCode4x, BankCode5 = @BankCode5x
                                                                                                                                    , AccountNo = @AccountNox, AccountNo2 = @AccountNo2x, AccountNo3 = @AccountNo3x, AccountNo4 = @AccountNo4x, AccountNo5 = @AccountNo5x
                                                                                                                                    , Iban = @Ibanx, Iban2 = @Iban2x, Iban3 = @Iban3x, Iban4 = @Iban4x, Iban5 = @Iban5x, EMail = @emailx
                                                                                                                                    , BIC = @BICx, BIC2 = @BIC2x, BIC3 = @BIC3x, BIC4 = @BIC4x, BIC5 = @BIC5x
                                                                                                                                WHERE Id = @idx;
                                                                                                                                ";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    FillAddressParameters(address, cmd);
                    // The key parameter is added after the shared ones. Because placeholders are
                    // matched by name, its position in the collection does not matter.
                    DbParameter paramID = Database.GetDbParameter("idx", address.Id, DBConnection.Connection);
                    cmd.Parameters.Add(paramID);


                    int result = (int)cmd.ExecuteNonQueryWithRetry();
                    // An unknown Id updates zero rows and yields false. The caller must check this
                    // result, because no exception signals the miss.
                    return result == 1;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// return null if not found
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Address GetById(int id)
        {
            // WITH (NOLOCK) reads without waiting for locks held by writers, so the result may
            // include changes that are not yet committed. The other lookups in this class that use
            // the hint behave the same way.
            string sqlCommand = "SELECT * FROM Addresses WITH (NOLOCK) WHERE Id=@idx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("idx", id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        // Only the first row is mapped. Since Id is the lookup key, at most one
                        // row is expected. When nothing is found, control falls through to the
                        // null return below.
                        if (reader.Read())
                        {
                            return GetAddress(reader);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return null;
        }

        /// <summary>
        /// A clientId of -1 or less returns every address. Any other value returns only the
        /// addresses that a row in AddressMappings links to that client.
        /// </summary>
        public List<Address> GetAllAddressEntries(int clientId)
        {
            string sql;

            // The same clientId > -1 test selects both the SQL text and whether @clientId is
            // bound, so the placeholder and its parameter are always added together.
            if (clientId > -1)
            {
                sql = "SELECT * FROM Addresses WITH (NOLOCK) where Id in (select AddressId from AddressMappings where ClientId = @clientId)";
            }
            else
            {
                sql = "SELECT * FROM Addresses WITH (NOLOCK)";
            }
            sql = Database.AdjustSqlCommandForOracle(sql, base.DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    if (clientId > -1)
                    {
                        DbParameter param = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    // The timeout is raised to 300 seconds because the unfiltered form reads the
                    // whole Addresses table.
                    cmd.CommandTimeout = 300;
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetAddresses(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                // The statement is logged with the client id substituted for its placeholder, so
                // the failing query can be read directly from the log. With clientId 7 the logged
                // text ends in "ClientId = 7)".
                _log.Error(sql.Replace("@clientId", clientId.ToString()));
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts a backup copy of address data that is tied to an AddressMapping. The backup must
        /// be new (no positive Id) and must name a mapping with an Id above 0. Unlike
        /// Insert(Address), the values are written without being normalized first.
        /// </summary>
        public bool Insert(AddressBackup address)
        {
            if (address == null || address.Id > 0)
                throw new ArgumentNullException("address");
            // The negated test rejects both 0 and negative mapping ids. For example, an
            // AddressMappingId of 0 throws here before any SQL is built.
            if (!(address.AddressMappingId > 0))
                throw new ArgumentOutOfRangeException("address.AddressMappingId", address.AddressMappingId, "AddressMappingId muss größer 0 sein!");

            // This column list carries the address columns without EMail, plus AddressMappingId.
            // The identity is returned through SCOPE_IDENTITY, the same way as for Address.
            string sqlCommand = @" INSERT INTO AddressBackups (Name, Street, Zip, City, Country, Phone, Fax, VatId, TaxNo
                                                        , BankCode, BankCode2, BankCode3, BankCode4, BankCode5
                                                        , AccountNo, AccountNo2, AccountNo3, AccountNo4, AccountNo5
                                                        , Iban, Iban2, Iban3, Iban4, Iban5
                                                        , BIC, BIC2, BIC3, BIC4, BIC5, AddressMappingId)
                                                        VALUES (@Namex, @Streetx, @Zipx, @Cityx, @Countryx, @PhoneNox, @Faxx, @VatIdx, @TaxNox
                                                        , @BankCodex, @BankCode2x, @BankCode3x, @BankCode4x, @BankCode5x
                                                        , @AccountNox, @AccountNo2x, @AccountNo3x, @AccountNo4x, @AccountNo5x
                                                        , @Ibanx, @Iban2x, @Iban3x, @Iban4x, @Iban5x
                                                        , @BICx, @BIC2x, @BIC3x, @BIC4x, @BIC5x, @AddressMappingIdx);
                                                        SELECT SCOPE_IDENTITY();
                                                        ";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    FillAddressParameters(address, cmd);
                    // The mapping link is the only parameter beyond the shared address fields.
                    // Like them, it is bound by name.
                    DbParameter amp = Database.GetDbParameter("AddressMappingIdx", address.AddressMappingId, DBConnection.Connection);
                    cmd.Parameters.Add(amp);

                    // Geändert für Oracle Kompatibiliät
                    var oop = Database.GetOracleOutputParameter(DBConnection.Connection);
                    // The -1 start value is overwritten in both branches. A failed identity read
                    // therefore shows up as an exception or as a non-positive Id, and the method
                    // then returns false.
                    int addressId = -1;
                    if (oop != null)
                    {
                        cmd.Parameters.Add(oop);
                        cmd.ExecuteNonQueryWithRetry();
                        addressId = Convert.ToInt32(oop.Value);
                    }
                    else
                    {
                        addressId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }

                    // The generated Id is written back into the caller's backup so that the same
                    // instance can later be passed to Update or Delete.
                    address.Id = addressId;
                    return addressId > 0;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Rewrites every address column of the backup and also its AddressMappingId, so the same
        /// call can move a backup to another mapping. The target row is selected by address.Id.
        /// </summary>
        public bool Update(AddressBackup address)
        {
            string sqlCommand = @" UPDATE AddressBackups 
                                                                                                                                    SET Name = @Namex, Street = @Streetx, Zip = @Zipx, City = @Cityx, Country = @Countryx, Phone = @PhoneNox
                                                                                                                                        , Fax = @Faxx, VatId = @VatIdx, TaxNo = @TaxNox, BankCode = @BankCodex
                                                                                                                                        , BankCode2 = @BankCode2x, BankCode3 = @BankCode3x, BankCode4 = @BankCode4x, BankCode5 = @BankCode5x
                                                                                                                                        , AccountNo = @AccountNox, AccountNo2 = @AccountNo2x, AccountNo3 = @AccountNo3x, AccountNo4 = @AccountNo4x, AccountNo5 = @AccountNo5x
                                                                                                                                        , Iban = @Ibanx, Iban2 = @Iban2x, Iban3 = @Iban3x, Iban4 = @Iban4x, Iban5 = @Iban5x
                                                                                                                                        , BIC = @BICx, BIC2 = @BIC2x, BIC3 = @BIC3x, BIC4 = @BIC4x, BIC5 = @BIC5x
                                                                                                                                        , AddressMappingId = @AddressMappingIdx
                                                                                                                                    WHERE Id = @idx;
                                                                                                                                    ";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    FillAddressParameters(address, cmd);

                    // The mapping parameter and the key parameter are added after the shared
                    // fields. The UPDATE text refers to both by name.
                    DbParameter amp = Database.GetDbParameter("AddressMappingIdx", address.AddressMappingId, DBConnection.Connection);
                    cmd.Parameters.Add(amp);
                    DbParameter paramID = Database.GetDbParameter("idx", address.Id, DBConnection.Connection);
                    cmd.Parameters.Add(paramID);

                    int result = (int)cmd.ExecuteNonQueryWithRetry();
                    return result == 1;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes one backup row by Id and reports whether exactly one row went away.
        /// </summary>
        public bool Delete(AddressBackup address)
        {
            string sqlCommand = "Delete from AddressBackups where Id=@id;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter paramID = Database.GetDbParameter("id", address.Id, DBConnection.Connection);
                    cmd.Parameters.Add(paramID);
                    int result = (int)cmd.ExecuteNonQueryWithRetry();
                    return result == 1;
                }
            }
            catch (Exception ex)
            {

                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Creates a mapping row that links an address to an external number, a client, a supplier,
        /// an address configuration mapping and the organisational units 2 to 7. The mapping must
        /// be non-null and its Id must be exactly 0, so a negative placeholder Id such as -1 is
        /// rejected as well.
        /// </summary>
        public bool Insert(AddressMapping mapping)
        {
            if (mapping == null)
                throw new ArgumentNullException("mapping");
            if (mapping.Id != 0)
                throw new ArgumentOutOfRangeException("mapping.Id", mapping.Id, "mapping.Id musst be 0");

            // The placeholder names here use a lower-case "unit" (companyOrganizationalunit2x …).
            // The parameters below must keep exactly these names, which differ from the ones in
            // Update(AddressMapping).
            string sqlCommand = "INSERT INTO AddressMappings(AddressId,ExternalNumber,ExternalNumber2,ClientId,AddressConfigMappingId,SupplierId,CompanyOrganizationalUnit2,CompanyOrganizationalUnit3,CompanyOrganizationalUnit4,CompanyOrganizationalUnit5,CompanyOrganizationalUnit6,CompanyOrganizationalUnit7) VALUES (@adridx,@externx,@extern2x,@clientidx,@adrcfgx,@supplierIdx,@companyOrganizationalunit2x,@companyOrganizationalunit3x,@companyOrganizationalunit4x,@companyOrganizationalunit5x,@companyOrganizationalunit6x,@companyOrganizationalunit7x); SELECT scope_identity();";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // Adressen und ExternalNumber wird auf 100 beschnitten, da in der SPLIT nur diese
                    // Länge vorgesehen wird.
                    Trim(mapping);

                    // An AddressId of 0 or less is stored as NULL, so a mapping can be saved
                    // before its address exists.
                    object param = mapping.AddressId;
                    DbParameter dbparam = null;
                    if (mapping.AddressId > 0)
                    {
                        dbparam = Database.GetDbParameter("adridx", mapping.AddressId, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("adridx", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    // Both external numbers have already been cut to 100 characters by
                    // Trim(mapping). A null number is stored as NULL.
                    param = mapping.ExternalNumber ?? Convert.DBNull;
                    dbparam = Database.GetDbParameter("externx", param, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    param = mapping.ExternalNumber2 ?? Convert.DBNull;
                    dbparam = Database.GetDbParameter("extern2x", param, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    // A ClientId of 0 or less is stored as NULL. The lookups below that take
                    // clientId -1, or any value below 1, search with "ClientId is null" to find
                    // these rows again.
                    if (mapping.ClientId > 0)
                    {
                        dbparam = Database.GetDbParameter("clientidx", mapping.ClientId, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("clientidx", Convert.DBNull, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    // For organisational units 2 to 7, both null and the empty string are stored
                    // as NULL, so '' never reaches these columns. A unit of "" becomes NULL.
                    if (string.IsNullOrEmpty(mapping.CompanyOrganizationalUnit2))
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalunit2x", Convert.DBNull, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {

                        dbparam = Database.GetDbParameter("companyOrganizationalunit2x", mapping.CompanyOrganizationalUnit2, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    if (string.IsNullOrEmpty(mapping.CompanyOrganizationalUnit3))
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalunit3x", Convert.DBNull, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalunit3x", mapping.CompanyOrganizationalUnit3, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    if (string.IsNullOrEmpty(mapping.CompanyOrganizationalUnit4))
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalunit4x", Convert.DBNull, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalunit4x", mapping.CompanyOrganizationalUnit4, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    if (string.IsNullOrEmpty(mapping.CompanyOrganizationalUnit5))
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalunit5x", Convert.DBNull, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalunit5x", mapping.CompanyOrganizationalUnit5, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    if (string.IsNullOrEmpty(mapping.CompanyOrganizationalUnit6))
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalunit6x", Convert.DBNull, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalunit6x", mapping.CompanyOrganizationalUnit6, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    if (string.IsNullOrEmpty(mapping.CompanyOrganizationalUnit7))
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalunit7x", Convert.DBNull, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalunit7x", mapping.CompanyOrganizationalUnit7, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    // A SupplierId of 0 or less is stored as NULL, just like the client id.
                    if (mapping.SupplierId > 0)
                    {
                        dbparam = Database.GetDbParameter("supplierIdx", mapping.SupplierId, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("supplierIdx", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }


                    // The configuration mapping id is written as given, without the NULL
                    // substitution used for the other ids, so a value of 0 is stored as 0.
                    dbparam = Database.GetDbParameter("adrcfgx", mapping.AddressConfigMappingId, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    // Geändert für Oracle Kompatibiliät
                    var oop = Database.GetOracleOutputParameter(DBConnection.Connection);
                    int returnId = -1;
                    if (oop != null)
                    {
                        cmd.Parameters.Add(oop);
                        returnId = Convert.ToInt32(oop.Value);
                    }
                    else
                    {
                        // On SQL Server, the scalar result is the value of scope_identity() from
                        // the same batch, converted from decimal to int.
                        returnId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }

                    // Unlike the other inserts, this one treats a non-positive identity as an
                    // error. It throws here, the catch block logs the exception and rethrows it,
                    // so the method never returns false.
                    if (!(returnId > 0))
                        throw new ArgumentOutOfRangeException("returnId", returnId, "returnId musst be greater 0");

                    mapping.Id = returnId;
                    return returnId > 0;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Cuts both external numbers on the caller's mapping in place, to at most 100 characters
        /// each. The logger is passed to the truncation helper. A null mapping throws before
        /// anything is changed.
        /// </summary>
        private void Trim(AddressMapping mapping)
        {
            if (mapping == null)
                throw new ArgumentNullException("mapping");

            mapping.ExternalNumber = mapping.ExternalNumber.Truncate4Datebase(100, _log);
            mapping.ExternalNumber2 = mapping.ExternalNumber2.Truncate4Datebase(100, _log);
        }

        /// <summary>
        /// Overwrites every column of an existing mapping, selected by its Id, which must be
        /// greater than 0. The same NULL rules as in Insert apply to the address, client, supplier
        /// and unit values.
        /// </summary>
        public bool Update(AddressMapping mapping)
        {
            if (mapping == null)
                throw new ArgumentNullException("mapping");
            if (!(mapping.Id > 0))
                throw new ArgumentOutOfRangeException("mapping.Id", mapping.Id, "mapping.id musst be greater 0");

            // The placeholders here are named differently from the ones in Insert (addrId,
            // externalNumber, companyOrganizationalUnit…x with an upper-case U). The parameters
            // below follow these names.
            string sqlCommand = "UPDATE AddressMappings SET AddressId=@addrId,ExternalNumber=@externalNumber,ExternalNumber2=@externalNumber2,ClientId=@clientidx,AddressConfigMappingId=@adrcfgx,SupplierId=@supplierIdx, CompanyOrganizationalUnit2=@companyOrganizationalUnit2x, CompanyOrganizationalUnit3=@companyOrganizationalUnit3x, CompanyOrganizationalUnit4=@companyOrganizationalUnit4x,CompanyOrganizationalUnit5=@companyOrganizationalUnit5x,CompanyOrganizationalUnit6=@companyOrganizationalUnit6x,CompanyOrganizationalUnit7=@companyOrganizationalUnit7x WHERE Id=@idx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            // Adressen und ExternalNumber wird auf 100 beschnitten, da in der SPLIT nur diese
            // Länge vorgesehen wird.
            Trim(mapping);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbparam = null;
                    // The address id follows the same rule as on insert: an AddressId of 0 or less
                    // is written as NULL.
                    object param = mapping.AddressId;
                    if (mapping.AddressId > 0)
                    {
                        dbparam = Database.GetDbParameter("addrId", param, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("addrId", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    dbparam = Database.GetDbParameter("idx", mapping.Id, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    param = mapping.ExternalNumber ?? Convert.DBNull;
                   dbparam = Database.GetDbParameter("externalNumber", param, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    param = mapping.ExternalNumber2 ?? Convert.DBNull;
                    dbparam = Database.GetDbParameter("externalNumber2", param, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    // This is the same ClientId rule as on insert, written as a reassignment: 0 or
                    // less becomes DBNull.
                    param = mapping.ClientId;
                    if (mapping.ClientId <= 0)
                        param = DBNull.Value;
                    dbparam = Database.GetDbParameter("clientidx", param, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    if (string.IsNullOrEmpty(mapping.CompanyOrganizationalUnit2))
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalUnit2x", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalUnit2x", mapping.CompanyOrganizationalUnit2, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    if (string.IsNullOrEmpty(mapping.CompanyOrganizationalUnit3))
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalUnit3x", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalUnit3x", mapping.CompanyOrganizationalUnit3, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    if (string.IsNullOrEmpty(mapping.CompanyOrganizationalUnit4))
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalUnit4x", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalUnit4x", mapping.CompanyOrganizationalUnit4, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    if (string.IsNullOrEmpty(mapping.CompanyOrganizationalUnit5))
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalUnit5x", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalUnit5x", mapping.CompanyOrganizationalUnit5, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    if (string.IsNullOrEmpty(mapping.CompanyOrganizationalUnit6))
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalUnit6x", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalUnit6x", mapping.CompanyOrganizationalUnit6, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    if (string.IsNullOrEmpty(mapping.CompanyOrganizationalUnit7))
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalUnit7x", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("companyOrganizationalUnit7x", mapping.CompanyOrganizationalUnit7, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    if (mapping.SupplierId > 0)
                    {
                        dbparam = Database.GetDbParameter("supplierIdx", mapping.SupplierId, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("supplierIdx", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    dbparam = Database.GetDbParameter("adrcfgx", mapping.AddressConfigMappingId, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    int result = (int)cmd.ExecuteNonQueryWithRetry();
                    // An unknown mapping Id changes nothing and yields false.
                    return result == 1;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes one mapping row by Id. Backups or addresses that refer to it are not touched by
        /// this statement.
        /// </summary>
        public bool Delete(AddressMapping mapping)
        {
            string sqlCommand = "DELETE FROM AddressMappings WHERE Id=@id;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter paramID = Database.GetDbParameter("id", mapping.Id, DBConnection.Connection);
                    cmd.Parameters.Add(paramID);
                    int result = (int)cmd.ExecuteNonQueryWithRetry();
                    return result == 1;
                }
            }
            catch (Exception ex)
            {

                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Stores a new address configuration. Its name must contain non-whitespace text, and its
        /// Id must not be positive.
        /// </summary>
        public bool Insert(AddressConfig config)
        {
            if (config == null || config.Id > 0) throw new ArgumentNullException("client");
            if (string.IsNullOrWhiteSpace(config.Name)) throw new ArgumentOutOfRangeException("config.Name");


            string sqlCommand = "INSERT INTO AddressConfig(Data,Name,AddressConfigurationType)VALUES (@datax,@Namex,@AddressConfigurationTypex);SELECT scope_identity();";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // The connection configuration is serialized with ToByteArray. A null Data is
                    // stored as an empty byte array. CreateAddressConfigFromReader treats a
                    // zero-length array as "no data", so such a config reads back with Data ==
                    // null.
                    byte[] data = config.Data != null ? config.Data.ToByteArray() : new byte[0];
                    DbParameter dbparam = Database.GetDbParameter("datax", data, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    // The configuration type is stored as its enum name string, and
                    // CreateAddressConfigFromReader turns it back with Enum.Parse.
                    dbparam = Database.GetDbParameter("AddressConfigurationTypex", config.AddressConfigurationType.ToString(), DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    // The text "AddressConfig for" is removed wherever it occurs, then the name is
                    // limited to 50 characters. For example, "AddressConfig for Main" is stored as
                    // " Main", keeping the leading space.
                    dbparam = Database.GetDbParameter("Namex", config.Name.Replace("AddressConfig for", "").Truncate(50), DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);


                    // Anpassung Oracle Kompatibiliät
                    var oop = Database.GetOracleOutputParameter(DBConnection.Connection);
                    int newID;
                    if (oop != null)
                    {
                        cmd.Parameters.Add(oop);
                        cmd.ExecuteNonQueryWithRetry();
                        newID = Convert.ToInt32(oop.Value);
                    }
                    else
                    {
                        newID = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }

                    config.Id = newID;
                    return newID > 0;
                }
            }
            catch (Exception ex)
            {
                // The config name is logged together with the exception, so a failure can be tied
                // to a specific configuration.
                _log.ErrorFormat("{0}: {1}", config.Name, ex);
                throw;
            }
        }


        /// <summary>
        /// Rewrites data, name and type of the config, selected by its Id. Here the name is only
        /// limited to 50 characters; the "AddressConfig for" text is not removed as it is on
        /// insert.
        /// </summary>
        public bool Update(AddressConfig config)
        {
            string sqlCommand = "UPDATE AddressConfig SET Data=@datax,Name=@Namex,AddressConfigurationType=@AddressConfigurationTypex WHERE ID=@idx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    byte[] data = config.Data != null ? config.Data.ToByteArray() : new byte[0];
                    DbParameter dbparam = Database.GetDbParameter("datax", data, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    dbparam = Database.GetDbParameter("idx", config.Id, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    dbparam = Database.GetDbParameter("AddressConfigurationTypex", config.AddressConfigurationType.ToString(), DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    dbparam = Database.GetDbParameter("Namex", config.Name.Truncate(50), DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);


                    int result = (int)cmd.ExecuteNonQueryWithRetry();
                    return result == 1;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Deletes one configuration by Id. Rows in AddressConfigMappings that point to it are not
        /// removed by this statement.
        /// </summary>
        public bool Delete(AddressConfig config)
        {
            string sqlCommand = "DELETE FROM AddressConfig where Id=@id;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter paramID = Database.GetDbParameter("id", config.Id, DBConnection.Connection);
                    cmd.Parameters.Add(paramID);
                    int result = (int)cmd.ExecuteNonQueryWithRetry();
                    return result == 1;
                }
            }
            catch (Exception ex)
            {

                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Creates the link from an address configuration to a client, a profile and an address
        /// type. The mapping must be non-null and must not have a positive Id.
        /// </summary>
        public bool Insert(AddressConfigMapping mapping)
        {
            if (mapping == null || mapping.Id > 0) throw new ArgumentNullException("client");

            string sqlCommand = "INSERT INTO AddressConfigMappings(AddressConfigId,ClientId,ProfileId,AddressType)VALUES (@adrcfgx,@clientidx,@profileidx,@adrtypex);SELECT scope_identity();";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbparam = null;
                    // An AddressConfigId of 0 or less is stored as NULL.
                    if (mapping.AddressConfigId > 0)
                    {
                        dbparam = Database.GetDbParameter("adrcfgx", mapping.AddressConfigId, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("adrcfgx", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    // The AddressType enum is handed to GetDbParameter as is. When reading, the
                    // column's text is passed to Enum.Parse, which accepts either a member name or
                    // its numeric value.
                    dbparam = Database.GetDbParameter("adrtypex", mapping.AddressType, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    // ClientId and ProfileId of 0 or less are stored as NULL.
                    // GetAddressConfigMapping(clientId, profileId, addressType) therefore searches
                    // "ClientId IS NULL" when it is given no positive client.
                    if (mapping.ClientId > 0)
                    {
                        dbparam = Database.GetDbParameter("clientidx", mapping.ClientId, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("clientidx", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    if (mapping.ProfileId > 0)
                    {
                        dbparam = Database.GetDbParameter("profileidx", mapping.ProfileId, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("profileidx", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    // Anpassung Oracle Kompatibiliät
                    var oop = Database.GetOracleOutputParameter(DBConnection.Connection);
                    int returnID = -1;
                    if (oop != null)
                    {
                        cmd.Parameters.Add(oop);
                        cmd.ExecuteNonQueryWithRetry();
                        returnID = Convert.ToInt32(oop.Value);
                    }
                    else
                        returnID = Convert.ToInt32(cmd.ExecuteScalarWithRetry());

                    // The identity from either branch is written back into the caller's mapping. A
                    // non-positive value is still assigned and makes the method return false.
                    mapping.Id = returnID;
                    return returnID > 0;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Overwrites the config id, client, profile and type of one config mapping, selected by
        /// its Id, using the same NULL rules as the insert.
        /// </summary>
        public bool Update(AddressConfigMapping mapping)
        {
            string sqlCommand = "UPDATE AddressConfigMappings SET AddressConfigId=@adrcfgx,ClientId=@clientidx,ProfileId=@profileidx,AddressType=@adrtypex WHERE ID = @idx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbparam = null;
                    if (mapping.AddressConfigId > 0)
                    {
                        dbparam = Database.GetDbParameter("adrcfgx", mapping.AddressConfigId, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("adrcfgx", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    dbparam = Database.GetDbParameter("idx", mapping.Id, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);
                    dbparam = Database.GetDbParameter("adrtypex", mapping.AddressType, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    if (mapping.ClientId > 0)
                    {
                        dbparam = Database.GetDbParameter("clientidx", mapping.ClientId, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("clientidx", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }

                    if (mapping.ProfileId > 0)
                    {
                        dbparam = Database.GetDbParameter("profileidx", mapping.ProfileId, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    else
                    {
                        dbparam = Database.GetDbParameter("profileidx", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(dbparam);
                    }
                    int result = (int)cmd.ExecuteNonQueryWithRetry();
                    return result == 1;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes one configuration mapping by Id and reports whether exactly one row was removed.
        /// </summary>
        public bool Delete(AddressConfigMapping mapping)
        {
            string sqlCommand = "DELETE FROM AddressConfigMappings where Id=@id;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter paramID = Database.GetDbParameter("id", mapping.Id, base.DBConnection.Connection);
                    cmd.Parameters.Add(paramID);
                    int result = (int)cmd.ExecuteNonQueryWithRetry();
                    return result == 1;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #endregion


        #region Other Methods (24)

        // Private Methods (24) 

        private Address CreateFromReader(IDataReader reader)
        {
            // The reader must already be positioned on a row. This method does not call Read; the
            // callers do that first.
            if (reader == null)
                throw new ArgumentNullException("reader");

            Address result = new Address();
            this.FillAddressBase(reader, result);
            return result;
        }

        /// <summary>
        /// This wrapper exists so that GetById and GetAddresses share a single mapping path for
        /// Address rows.
        /// </summary>
        private Address GetAddress(IDataReader reader)
        {
            Address result = CreateFromReader(reader);
            return result;
        }

        /// <summary>
        /// Maps a backup row: the shared address columns plus the link to its mapping.
        /// </summary>
        private AddressBackup CreateAddressBackupFromReader(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            AddressBackup result = new AddressBackup();
            this.FillAddressBase(reader, result);
            result.AddressMappingId = reader.GetFromReader<int>("AddressMappingId");
            return result;
        }

        /// <summary>
        /// Copies every shared address column from the current row, looking each one up by name, so
        /// the column order produced by SELECT * does not matter. Wrapping the reader in
        /// IDataReaderExtender only changes the local variable; the caller keeps its own reference.
        /// </summary>
        private void FillAddressBase(IDataReader reader, AddressBase ret)
        {
            reader = new IDataReaderExtender(reader, true);
            // Id is converted through its text form, so an integer-valued column of any numeric
            // type is accepted. For example, a stored 42 becomes the string "42" and then the int
            // 42.
            int tempId = int.Parse(reader["Id"].ToString());
            ret.Id = tempId;
            ret.Accountno = reader.GetFromReader<string>("Accountno");
            ret.Accountno2 = reader.GetFromReader<string>("Accountno2");
            ret.Accountno3 = reader.GetFromReader<string>("Accountno3");
            ret.Accountno4 = reader.GetFromReader<string>("Accountno4");
            ret.Accountno5 = reader.GetFromReader<string>("Accountno5");
            ret.BankCode = reader.GetFromReader<string>("BankCode");
            ret.BankCode2 = reader.GetFromReader<string>("BankCode2");
            ret.BankCode3 = reader.GetFromReader<string>("BankCode3");
            ret.BankCode4 = reader.GetFromReader<string>("BankCode4");
            ret.BankCode5 = reader.GetFromReader<string>("BankCode5");
            ret.City = reader.GetFromReader<string>("City");
            ret.Country = reader.GetFromReader<string>("Country");
            // Several database columns map to properties with different names: Fax to FaxNo, Phone
            // to PhoneNo and Email to EMail.
            ret.FaxNo = reader.GetFromReader<string>("Fax");
            ret.Iban = reader.GetFromReader<string>("Iban");
            ret.Iban2 = reader.GetFromReader<string>("Iban2");
            ret.Iban3 = reader.GetFromReader<string>("Iban3");
            ret.Iban4 = reader.GetFromReader<string>("Iban4");
            ret.Iban5 = reader.GetFromReader<string>("Iban5");
            ret.Name = reader.GetFromReader<string>("Name");
            ret.PhoneNo = reader.GetFromReader<string>("Phone");
            ret.Street = reader.GetFromReader<string>("Street");
            ret.TaxNo = reader.GetFromReader<string>("TaxNo");
            ret.VatId = reader.GetFromReader<string>("VatId");
            ret.Zip = reader.GetFromReader<string>("Zip");
            ret.EMail = reader.GetFromReader<string>("Email");
            ret.BIC = reader.GetFromReader<string>("BIC");
            ret.BIC2 = reader.GetFromReader<string>("BIC2");
            ret.BIC3 = reader.GetFromReader<string>("BIC3");
            ret.BIC4 = reader.GetFromReader<string>("BIC4");
            ret.BIC5 = reader.GetFromReader<string>("BIC5");

        }

        private AddressBackup GetAddressBackup(IDataReader reader)
        {
            // The loop body returns on its first pass, so it acts as a single "if Read". Only the
            // first row is mapped, and an empty result gives null.
            while (reader.Read())
            {
                AddressBackup result = CreateAddressBackupFromReader(reader);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Maps one AddressMappings row, reading each column by name.
        /// </summary>
        private AddressMapping CreateAddressMappingFromReader(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            AddressMapping result = new AddressMapping();
            int tempId = int.Parse(reader["Id"].ToString());
            result.Id = tempId;
            result.AddressId = reader.GetFromReader<int>("AddressId");
            // Both external numbers are trimmed of surrounding whitespace as they are read, and a
            // null value stays null. For example, a stored " 1001 " comes back as "1001".
            result.ExternalNumber = reader.GetFromReader<string>("ExternalNumber")?.Trim();
            result.ClientId = reader.GetFromReader<int>("ClientId");

            result.CompanyOrganizationalUnit2 = reader.GetFromReader<string>("CompanyOrganizationalUnit2");
            result.CompanyOrganizationalUnit3 = reader.GetFromReader<string>("CompanyOrganizationalUnit3");
            result.CompanyOrganizationalUnit4 = reader.GetFromReader<string>("CompanyOrganizationalUnit4");
            result.CompanyOrganizationalUnit5 = reader.GetFromReader<string>("CompanyOrganizationalUnit5");
            result.CompanyOrganizationalUnit6 = reader.GetFromReader<string>("CompanyOrganizationalUnit6");
            result.CompanyOrganizationalUnit7 = reader.GetFromReader<string>("CompanyOrganizationalUnit7");

            result.AddressConfigMappingId = reader.GetFromReader<int>("AddressConfigMappingId");
            result.SupplierId = reader.GetFromReader<int>("SupplierId");
            result.ExternalNumber2 = reader.GetFromReader<string>("ExternalNumber2")?.Trim();
            return result;
        }

        /// <summary>
        /// Reads the remaining rows into a list. An empty result gives an empty list, never null.
        /// </summary>
        private List<AddressMapping> GetAddressMappings(IDataReader reader)
        {
            List<AddressMapping> result = new List<AddressMapping>();
            while (reader.Read())
            {
                AddressMapping mapping = CreateAddressMappingFromReader(reader);
                result.Add(mapping);
            }
            return result;
        }

        /// <summary>
        /// Returns the first row or null. Any further rows are left unread when the caller's using
        /// block disposes the reader.
        /// </summary>
        private AddressMapping GetAddressMapping(IDataReader reader)
        {
            while (reader.Read())
            {
                AddressMapping result = CreateAddressMappingFromReader(reader);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Rebuilds a config from its row. The serialized Data is deserialized only when the column
        /// is not NULL and holds at least one byte; otherwise Data stays null. The result of
        /// ToObject is cast to AddressConnectionConfiguration.
        /// </summary>
        private AddressConfig CreateAddressConfigFromReader(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            AddressConfig result = new AddressConfig();
            int tempId = int.Parse(reader["Id"].ToString());
            result.Id = tempId;
            object dataFromReader = reader["Data"];
            if (dataFromReader != DBNull.Value)
            {
                var data = (byte[])dataFromReader;
                if (data.Length > 0)
                    result.Data = (AddressConnectionConfiguration)data.ToObject();
            }
            result.Name = reader.GetFromReader<string>("Name");
            // The stored type text is converted back to the enum by Enum.Parse. Text that names no
            // member throws here, and the exception reaches the caller's catch block.
            result.AddressConfigurationType = (AddressConfigurationType)Enum.Parse(typeof(AddressConfigurationType), reader["AddressConfigurationType"].ToString());
            return result;
        }

        private List<AddressConfig> GetAddressConfigs(IDataReader reader)
        {
            List<AddressConfig> result = new List<AddressConfig>();
            while (reader.Read())
            {
                AddressConfig config = CreateAddressConfigFromReader(reader);
                result.Add(config);
            }
            return result;
        }

        private AddressConfig GetAddressConfig(IDataReader reader)
        {
            while (reader.Read())
            {
                AddressConfig result = CreateAddressConfigFromReader(reader);
                return result;
            }
            return null;
        }

        private AddressConfigMapping CreateAddressConfigMappingFromReader(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            AddressConfigMapping result = new AddressConfigMapping();
            int tempId = int.Parse(reader["Id"].ToString());
            result.Id = tempId;
            result.AddressConfigId = reader.GetFromReader<int>("AddressConfigId");
            result.ClientId = reader.GetFromReader<int>("ClientId");
            // AddressType is parsed from the column's text form, so both a stored name and a
            // stored number are accepted.
            result.AddressType = (AddressType)Enum.Parse(typeof(AddressType), reader["AddressType"].ToString());
            result.ProfileId = reader.GetFromReader<int>("ProfileId");
            return result;
        }

        private AddressConfigMapping GetAddressConfigMapping(IDataReader reader)
        {
            while (reader.Read())
            {
                AddressConfigMapping result = CreateAddressConfigMappingFromReader(reader);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Builds one Address for each remaining row. The callers pass a freshly executed reader,
        /// so every row of the result is included.
        /// </summary>
        private List<Address> GetAddresses(IDataReader reader)
        {
            List<Address> result = new List<Address>();
            while (reader.Read())
            {
                Address mapping = GetAddress(reader);
                result.Add(mapping);
            }
            return result;
        }

        private List<AddressConfigMapping> GetAddressConfigMappings(IDataReader reader)
        {
            List<AddressConfigMapping> result = new List<AddressConfigMapping>();
            while (reader.Read())
            {
                AddressConfigMapping mapping = CreateAddressConfigMappingFromReader(reader);
                result.Add(mapping);
            }
            return result;
        }

        /// <summary>
        /// Returns the config with the given Id, or null when no row exists.
        /// </summary>
        public AddressConfig GetAddressConfigById(int id)
        {
            string sqlCommand = "SELECT * FROM AddressConfig WITH (NOLOCK) WHERE Id=@idx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("idx", id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetAddressConfig(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public AddressConfigMapping GetAddressConfigMapping(int clientId, int profileId, AddressType addressType)
        {
            string sqlWhereClient = " AddressType=@addressTypeX";
            if (clientId > 0)
            {
                sqlWhereClient += " AND ClientId=@idx";
            }
            else
            {
                // A missing client (0 or less) matches only rows whose ClientId is NULL. This fits
                // the inserts, which store NULL in that case.
                sqlWhereClient += " AND ClientId IS NULL";
            }
            if (profileId > 0)
            {
                sqlWhereClient += " AND ProfileId=@profidx";
            }

            string sqlCommand = "SELECT * FROM AddressConfigMappings WITH (NOLOCK) WHERE " + sqlWhereClient + ";";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("addressTypeX", addressType, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    if (clientId > 0)
                    {
                        param = Database.GetDbParameter("idx", clientId, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    if (profileId > 0)
                    {
                        param = Database.GetDbParameter("profidx", profileId, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        var ret = GetAddressConfigMapping(reader);
                        return ret;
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
        /// Lists the client of every configuration mapping that uses the given address
        /// configuration, one entry per row, duplicates included.
        /// </summary>
        public List<int> GetClientIdsForAddressConfig(int addressConfigId)
        {
            try
            {
                string sqlCommand = "SELECT ClientId FROM AddressConfigMappings WITH (NOLOCK) WHERE AddressConfigId=@idx;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("idx", addressConfigId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        List<int> result = new List<int>();
                        while (reader.Read())
                        {
                            int clientId = Convert.ToInt32(reader[0]);
                            result.Add(clientId);
                        }
                        return result;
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
        /// Loads every stored configuration, deserializing each row's Data.
        /// </summary>
        public List<AddressConfig> GetAddressConfigs()
        {
            try
            {
                string sqlCommand = "SELECT * FROM AddressConfig WITH (NOLOCK);";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetAddressConfigs(reader);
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
        /// Returns the backup of the given mapping, or null. If several backups share the mapping
        /// id, only the first one read is returned.
        /// </summary>
        public AddressBackup GetAddressBackupByMappingId(int mappingId)
        {
            try
            {
                string sqlCommand = "SELECT * FROM AddressBackups WITH (NOLOCK) WHERE AddressMappingId=@mappingIdx;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("mappingIdx", mappingId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetAddressBackup(reader);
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
        /// A clientId of exactly -1 selects mappings without a client (ClientId is null). Any other
        /// value compares ClientId for equality. All variants also require the configuration
        /// mapping id and the external number to match.
        /// </summary>
        public List<AddressMapping> GetAddressMappings(int clientId, int addressConfigId, string externalNumber)
        {
            try
            {
                List<AddressMapping> result;
                string sqlCommand;

                if (clientId == -1)
                {
                    sqlCommand = "SELECT * FROM AddressMappings WITH (NOLOCK) WHERE AddressConfigMappingId=@idx and ClientId is null and ExternalNumber = @externalNumberx;";
                }
                else
                {
                    sqlCommand = "SELECT * FROM AddressMappings WITH (NOLOCK) WHERE ClientId=@clientId AND AddressConfigMappingId=@idx and ExternalNumber = @externalNumberx;";
                }
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("idx", addressConfigId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    if (clientId > -1)
                    {
                        param = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    param = Database.GetDbParameter("externalNumberx", externalNumber, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        result = GetAddressMappings(reader);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// This has the same client rule as the overload above, without the external number filter.
        /// </summary>
        public List<AddressMapping> GetAddressMappings(int clientId, int addressConfigId)
        {
            try
            {
                List<AddressMapping> result;
                string sqlCommand;

                if (clientId == -1)
                {
                    sqlCommand = "SELECT * FROM AddressMappings WITH (NOLOCK) WHERE AddressConfigMappingId=@idx and ClientId is null;";
                }
                else
                {
                    sqlCommand = "SELECT * FROM AddressMappings WITH (NOLOCK) WHERE ClientId=@clientId AND AddressConfigMappingId=@idx;";
                }
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("idx", addressConfigId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    if (clientId > -1)
                    {
                        param = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        result = GetAddressMappings(reader);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// A clientId of -1 or less returns every mapping; otherwise only the mappings of that
        /// client are returned.
        /// </summary>
        public List<AddressMapping> GetAddressMappings(int clientId)
        {
            try
            {
                System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                sw.Start();
                List<AddressMapping> result;

                string sqlCommand = "";

                if (clientId > -1)
                {
                    sqlCommand = "SELECT * FROM AddressMappings WITH (NOLOCK) where ClientId = @clientId;";
                }
                else
                {
                    sqlCommand = "SELECT * FROM AddressMappings WITH (NOLOCK);";
                }
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    if (clientId > -1)
                    {
                        DbParameter param = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        result = GetAddressMappings(reader);
                    }
                }
                sw.Stop();
                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public AddressMapping GetAddressMapping(int clientId, int addressConfigId, string externalNumber)
        {
            try
            {
                // A null external number returns null at once, because comparing a column to a
                // NULL parameter with "=" never matches in SQL.
                if (externalNumber == null)
                    return null;

                string sql = "SELECT * FROM AddressMappings WITH (NOLOCK) WHERE AddressConfigMappingId=@idx AND ExternalNumber=@externalx";
                sql = Database.AdjustSqlCommandForOracle(sql, base.DBConnection.Connection);

                // A clientId below 1 matches rows without a client; a positive clientId is
                // compared for equality.
                if (clientId > 0)
                {
                    sql = sql + " AND ClientId=@clientId";
                }
                else
                {
                    sql = sql + " AND ClientId is null;";
                }

                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("idx", addressConfigId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    if (clientId < 1)
                    {
                        param = Database.GetDbParameter("clientId", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    else
                    {
                        param = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    param = Database.GetDbParameter("externalx", externalNumber, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        var ret = GetAddressMapping(reader);
                        return ret;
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
        /// All three values must match exactly, and the first matching mapping is returned, or null
        /// if there is none.
        /// </summary>
        public AddressMapping GetAddressMapping(int supplierId, string externalNumber, int clientId)
        {
            try
            {
                string sql = "SELECT * FROM AddressMappings WITH (NOLOCK) WHERE ClientId=@clientIdx AND ExternalNumber=@externalNumberx AND SupplierId=@supplierIdx;";
                sql = Database.AdjustSqlCommandForOracle(sql, base.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("clientIdx", clientId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    param = Database.GetDbParameter("externalNumberx", externalNumber, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    param = Database.GetDbParameter("supplierIdx", supplierId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetAddressMapping(reader);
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
        /// Looks up by external number within one configuration mapping, regardless of client. Only
        /// the first match is returned.
        /// </summary>
        public AddressMapping GetAddressMapping(int addressConfigId, string externalNumber)
        {
            try
            {
                string sql = "SELECT * FROM AddressMappings WITH (NOLOCK) WHERE ExternalNumber=@externalx AND AddressConfigMappingId=@idx;";
                sql = Database.AdjustSqlCommandForOracle(sql, base.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("idx", addressConfigId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    param = Database.GetDbParameter("externalx", externalNumber, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetAddressMapping(reader);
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
        /// Searches by external number alone, across all clients and configurations, and returns
        /// the first row the database delivers, or null.
        /// </summary>
        public AddressMapping GetAddressMapping(string externalNumber)
        {
            try
            {
                string sql = "SELECT * FROM AddressMappings WITH (NOLOCK) WHERE ExternalNumber=@externalx";
                sql = Database.AdjustSqlCommandForOracle(sql, base.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("externalx", externalNumber, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetAddressMapping(reader);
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
        /// Returns no data rows. It builds empty value lists, keyed by display column name, for
        /// every column that the configuration maps to a source column and that the profile
        /// settings allow. It also fills columnDisplaySettings with the translated caption, the
        /// order and the source column of each entry.
        /// </summary>
        public Dictionary<string, List<object>> GetAllAddressEntries(AddressConfig addressConfig, Profile profile, out Dictionary<string, ColumnDisplaySettings> columnDisplaySettings)
        {
            if (addressConfig == null)
            {
                throw new ArgumentNullException("addressConfig");
            }
            if (addressConfig.Data == null)
            {
                throw new ArgumentOutOfRangeException("addressConfig", "addressConfig.Data == null");
            }

            // The out dictionary is created before the try block, so it is assigned even when a
            // later step fails.
            columnDisplaySettings = new Dictionary<string, ColumnDisplaySettings>();

            try
            {
                var result = new Dictionary<string, List<object>>();

                var cfg = addressConfig.Data;

                // Each profile setting has a default: IBAN-only display is on, the second number
                // is hidden, the VAT id is shown, and the tax number is shown only when
                // DebugTools.IsDeveloperPC() is true.
                var showOnlyIban = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SHOW_ONLY_IBAN, true);
                var showExternalNumber2 = profile.GetCustomSettingValue(ProfileCustomSettingConstants.AddressesShowExternalNumber2, false);
                var showTaxNo = profile.GetCustomSettingValue(ProfileCustomSettingConstants.AddressesShowTaxNo, DebugTools.IsDeveloperPC());
                var showVatId = profile.GetCustomSettingValue(ProfileCustomSettingConstants.AddressesShowVatId, true);

                // The organisational unit 4 column is shown when the FilterByLocation setting is
                // non-blank and the FilterSenderByCollectionAccount setting is blank, or when the
                // FilterSenderByPrefix setting is non-blank.
                var showCompanyOrganizationvalreZa4 =
                    (
                        !string.IsNullOrWhiteSpace(profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_SenderRecognition_FilterByLocation, ""))
                        &&
                        string.IsNullOrWhiteSpace(profile.GetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_MasterData_FilterSenderByCollectionAccount, ""))
                    )
                    ||
                    !string.IsNullOrWhiteSpace(profile.GetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_MasterData_FilterSenderByPrefix, ""));


                var columnNameCustomerNumber = "Nummer"; // alle Verwenden auch den Spaltennamen "Nummer"
                var columnNameCustomerNumber2 = "Nummer2"; // alle Verwenden auch den Spaltennamen "Nummer2"
                var columnNameCustomerName = "Name";
                var columnNameStreet = "Straße";
                var columnNameZip = "Plz";
                var columnNameCity = "Stadt";
                var columnNameCountry = "Land";
                var columnNameVatId = "Ust.Id";
                var columnNameTaxNo = "Steuernummer";
                var columnNameBankCode = "BLZ";
                var columnNameBankCode2 = "BLZ2";
                var columnNameBankCode3 = "BLZ3";
                var columnNameBankCode4 = "BLZ4";
                var columnNameBankCode5 = "BLZ5";
                var columnNameAccountNo = "Kto";
                var columnNameAccountNo2 = "Kto2";
                var columnNameAccountNo3 = "Kto3";
                var columnNameAccountNo4 = "Kto4";
                var columnNameAccountNo5 = "Kto5";
                var columnNameIban = "Iban";
                var columnNameIban2 = "Iban2";
                var columnNameIban3 = "Iban3";
                var columnNameIban4 = "Iban4";
                var columnNameIban5 = "Iban5";
                var columnNameCompanyOrganizationvalreZa4 = "CompanyOrganizationvalreZa4";
                var columnNameCompanyOrganizationalUnit2 = "CompanyOrganizationalUnit2";
                // The counter starts at 0 and is raised before each use, so the first column added
                // gets index 1.
                var columnIndex = 0;

                // The translation service is resolved from the IoC kernel on each call rather than
                // being injected into the repository.
                var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

                // The order of these blocks fixes the column order: number, number 2, unit 4,
                // name, street, zip, city, country, VAT id, tax number, IBAN 1–5, account 1–5,
                // bank code 1–5, unit 2. For example, a config with only a number and a city
                // column yields "Nummer" with index 1 and "Stadt" with index 2.
                if (!string.IsNullOrWhiteSpace(cfg.ContactNumberColumn))
                {
                    result.Add(columnNameCustomerNumber, new List<object>());
                    AddColumnToColumnDisplaySettings(columnNameCustomerNumber, cfg.ContactNumberColumn, ref columnIndex, translationService, columnDisplaySettings);
                }

                // The second number column needs both the profile switch and a configured source
                // column.
                if (showExternalNumber2)
                {
                    if (!string.IsNullOrWhiteSpace(cfg.ContactNumber2Column))
                    {
                        result.Add(columnNameCustomerNumber2, new List<object>());
                        AddColumnToColumnDisplaySettings(columnNameCustomerNumber2, cfg.ContactNumber2Column, ref columnIndex, translationService, columnDisplaySettings);
                    }
                }

                if (showCompanyOrganizationvalreZa4 && !string.IsNullOrWhiteSpace(cfg.CompanyOrganizationalUnit4Column))
                {
                    result.Add(columnNameCompanyOrganizationvalreZa4, new List<object>());
                    AddColumnToColumnDisplaySettings(columnNameCompanyOrganizationvalreZa4, cfg.CompanyOrganizationalUnit4Column, ref columnIndex, translationService, columnDisplaySettings);
                }

                if (!string.IsNullOrWhiteSpace(cfg.ContactNameColumn))
                {
                    result.Add(columnNameCustomerName, new List<object>());
                    AddColumnToColumnDisplaySettings(columnNameCustomerName, cfg.ContactNameColumn, ref columnIndex, translationService, columnDisplaySettings);
                }

                if (!string.IsNullOrWhiteSpace(cfg.StreetColumn))
                {
                    result.Add(columnNameStreet, new List<object>());
                    AddColumnToColumnDisplaySettings(columnNameStreet, cfg.StreetColumn, ref columnIndex, translationService, columnDisplaySettings);
                }

                if (!string.IsNullOrWhiteSpace(cfg.ZipColumn))
                {
                    result.Add(columnNameZip, new List<object>());
                    AddColumnToColumnDisplaySettings(columnNameZip, cfg.ZipColumn, ref columnIndex, translationService, columnDisplaySettings);
                }

                if (!string.IsNullOrWhiteSpace(cfg.CityColumn))
                {
                    result.Add(columnNameCity, new List<object>());
                    AddColumnToColumnDisplaySettings(columnNameCity, cfg.CityColumn, ref columnIndex, translationService, columnDisplaySettings);
                }

                if (!string.IsNullOrWhiteSpace(cfg.CountryColumn))
                {
                    result.Add(columnNameCountry, new List<object>());
                    AddColumnToColumnDisplaySettings(columnNameCountry, cfg.CountryColumn, ref columnIndex, translationService, columnDisplaySettings);
                }

                // The VAT id and tax number columns each depend on their own profile switch as
                // well as on a configured source column.
                if (showVatId)
                {
                    if (!string.IsNullOrWhiteSpace(cfg.VatIdColumn))
                    {
                        result.Add(columnNameVatId, new List<object>());
                        AddColumnToColumnDisplaySettings(columnNameVatId, cfg.VatIdColumn, ref columnIndex, translationService, columnDisplaySettings);
                    }
                }

                if (showTaxNo)
                {
                    if (!string.IsNullOrWhiteSpace(cfg.TaxNoColumn))
                    {
                        result.Add(columnNameTaxNo, new List<object>());
                        AddColumnToColumnDisplaySettings(columnNameTaxNo, cfg.TaxNoColumn, ref columnIndex, translationService, columnDisplaySettings);
                    }
                }

                if (!string.IsNullOrWhiteSpace(cfg.IbanColumn))
                {
                    result.Add(columnNameIban, new List<object>());
                    AddColumnToColumnDisplaySettings(columnNameIban, cfg.IbanColumn, ref columnIndex, translationService, columnDisplaySettings);
                }

                if (!string.IsNullOrWhiteSpace(cfg.Iban2Column))
                {
                    result.Add(columnNameIban2, new List<object>());
                    AddColumnToColumnDisplaySettings(columnNameIban2, cfg.Iban2Column, ref columnIndex, translationService, columnDisplaySettings);
                }

                if (!string.IsNullOrWhiteSpace(cfg.Iban3Column))
                {
                    result.Add(columnNameIban3, new List<object>());
                    AddColumnToColumnDisplaySettings(columnNameIban3, cfg.Iban3Column, ref columnIndex, translationService, columnDisplaySettings);
                }

                if (!string.IsNullOrWhiteSpace(cfg.Iban4Column))
                {
                    result.Add(columnNameIban4, new List<object>());
                    AddColumnToColumnDisplaySettings(columnNameIban4, cfg.Iban4Column, ref columnIndex, translationService, columnDisplaySettings);
                }

                if (!string.IsNullOrWhiteSpace(cfg.Iban5Column))
                {
                    result.Add(columnNameIban5, new List<object>());
                    AddColumnToColumnDisplaySettings(columnNameIban5, cfg.Iban5Column, ref columnIndex, translationService, columnDisplaySettings);
                }

                // Account numbers and bank codes appear only when the profile turns IBAN-only
                // display off. Under the default of true they are left out entirely.
                if (!showOnlyIban)
                {
                    if (!string.IsNullOrWhiteSpace(cfg.AccountNoColumn))
                    {
                        result.Add(columnNameAccountNo, new List<object>());
                        AddColumnToColumnDisplaySettings(columnNameAccountNo, cfg.AccountNoColumn, ref columnIndex, translationService, columnDisplaySettings);
                    }
                    if (!string.IsNullOrWhiteSpace(cfg.AccountNo2Column))
                    {
                        result.Add(columnNameAccountNo2, new List<object>());
                        AddColumnToColumnDisplaySettings(columnNameAccountNo2, cfg.AccountNo2Column, ref columnIndex, translationService, columnDisplaySettings);
                    }
                    if (!string.IsNullOrWhiteSpace(cfg.AccountNo3Column))
                    {
                        result.Add(columnNameAccountNo3, new List<object>());
                        AddColumnToColumnDisplaySettings(columnNameAccountNo3, cfg.AccountNo3Column, ref columnIndex, translationService, columnDisplaySettings);
                    }

                    if (!string.IsNullOrWhiteSpace(cfg.AccountNo4Column))
                    {
                        result.Add(columnNameAccountNo4, new List<object>());
                        AddColumnToColumnDisplaySettings(columnNameAccountNo4, cfg.AccountNo4Column, ref columnIndex, translationService, columnDisplaySettings);
                    }

                    if (!string.IsNullOrWhiteSpace(cfg.AccountNo5Column))
                    {
                        result.Add(columnNameAccountNo5, new List<object>());
                        AddColumnToColumnDisplaySettings(columnNameAccountNo5, cfg.AccountNo5Column, ref columnIndex, translationService, columnDisplaySettings);
                    }

                    if (!string.IsNullOrWhiteSpace(cfg.BankCodeColumn))
                    {
                        result.Add(columnNameBankCode, new List<object>());
                        AddColumnToColumnDisplaySettings(columnNameBankCode, cfg.BankCodeColumn, ref columnIndex, translationService, columnDisplaySettings);
                    }

                    if (!string.IsNullOrWhiteSpace(cfg.BankCode2Column))
                    {
                        result.Add(columnNameBankCode2, new List<object>());
                        AddColumnToColumnDisplaySettings(columnNameBankCode2, cfg.BankCode2Column, ref columnIndex, translationService, columnDisplaySettings);
                    }

                    if (!string.IsNullOrWhiteSpace(cfg.BankCode3Column))
                    {
                        result.Add(columnNameBankCode3, new List<object>());
                        AddColumnToColumnDisplaySettings(columnNameBankCode3, cfg.BankCode3Column, ref columnIndex, translationService, columnDisplaySettings);
                    }

                    if (!string.IsNullOrWhiteSpace(cfg.BankCode4Column))
                    {
                        result.Add(columnNameBankCode4, new List<object>());
                        AddColumnToColumnDisplaySettings(columnNameBankCode4, cfg.BankCode4Column, ref columnIndex, translationService, columnDisplaySettings);
                    }

                    if (!string.IsNullOrWhiteSpace(cfg.BankCode5Column))
                    {
                        result.Add(columnNameBankCode5, new List<object>());
                        AddColumnToColumnDisplaySettings(columnNameBankCode5, cfg.BankCode5Column, ref columnIndex, translationService, columnDisplaySettings);
                    }
                }

                if (!string.IsNullOrWhiteSpace(cfg.CompanyOrganizationalUnit2Column))
                {
                    result.Add(columnNameCompanyOrganizationalUnit2, new List<object>());
                    AddColumnToColumnDisplaySettings(columnNameCompanyOrganizationalUnit2, cfg.CompanyOrganizationalUnit2Column, ref columnIndex, translationService, columnDisplaySettings);
                }

                return result;
            }
            catch (Exception ex)
            {
                // Errors are logged but not rethrown. The caller then receives an empty
                // dictionary, while columnDisplaySettings keeps only the entries added before the
                // failure.
                _log.Error(ex);
            }

            return new Dictionary<string, List<object>>();
        }

        /// <summary>
        /// Increments the shared counter through ref and registers one display setting. The
        /// internal name serves both as the translation key and as its fallback. Dictionary.Add
        /// throws on a repeated name, which cannot happen within one call above because each name
        /// is added at most once.
        /// </summary>
        private void AddColumnToColumnDisplaySettings(string columnName, string columnNameInDatabase, ref int columnIndex, ITranslationService translationService, Dictionary<string, ColumnDisplaySettings> columnDisplaySettings)
        {
            columnIndex = columnIndex + 1;
            var translatedColumnName = translationService.Translate(columnName, columnName);
            // A column is editable unless its internal name starts with "_". None of the names
            // used in this class do, so every column added here is editable.
            var isEditable = !columnName.StartsWith("_");
            var columnDisplaySettingForColumnName = new ColumnDisplaySettings(columnName, translatedColumnName, isEditable, false, columnIndex, ValueListColumnType.Default, null)
            {
                ColumnNameInValueListTable = columnNameInDatabase
            };
            columnDisplaySettings.Add(columnName, columnDisplaySettingForColumnName);
        }

        /// <summary>
        /// Counts the rows of the external contact table named in the configuration, filtered by
        /// client when clientId is positive, and returns true only when that count differs from
        /// cacheCount. For example, a count of 125 against a cacheCount of 120 gives true. A null
        /// config or Data, any error, or equal counts all give false.
        /// </summary>
        public bool MustReloadAddressCache(AddressConfig config, int clientId, int cacheCount)
        {
            if (config == null || config.Data == null) return false;
            var cfg = config.Data;
            try
            {
                string sql = "SELECT Count(*) FROM " + cfg.ContactTableName + " WITH (NOLOCK)";
                if (clientId > 0)
                {
                    sql = sql + " WHERE ClientId=@clientid";
                }
                // This opens the configuration's own connection, not the repository's. The finally
                // block closes it on every path, including the early return true.
                config.Data.DBConnection.Open();
                using (IDbCommand cmd = Statics.GetCommand(sql, config.Data.DBConnection.Connection))
                {
                    if (clientId > 0)
                    {
                        DbParameter param = Database.GetDbParameter("clientid", clientId, config.Data.DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    string result = cmd.ExecuteScalarWithRetry().ToString();
                    int count = int.Parse(result);
                    if (count != cacheCount)
                        return true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            finally
            {
                if (config.Data != null && config.Data.DBConnection != null)
                {
                    config.Data.DBConnection.Close();
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the highest contact number in the external table as text. Sorting first by
        /// length and then by value makes numeric strings compare as numbers: "100" ranks above
        /// "99", which a plain descending text sort would place first.
        /// </summary>
        public string GetMaxNumber(AddressConnectionConfiguration addressConnectionConfiguration, int clientId)
        {
            if (addressConnectionConfiguration != null)
            {
                var cfg = addressConnectionConfiguration;
                var conn = cfg.DBConnection;
                if (conn != null)
                {
                    try
                    {
                        var where = "";
                        if (clientId > 0)
                        {
                            where += " WHERE ClientId=@clientid";
                        }
                        string cmd = string.Format("SELECT TOP 1 {0} FROM {1} {2} ORDER BY Len({0}) DESC, {0}  DESC", cfg.ContactNumberColumn, cfg.ContactTableName, where);
                        conn.Open();
                        using (var command = Statics.GetCommand(cmd, conn.Connection))
                        {
                            if (clientId > 0)
                            {
                                DbParameter param = Database.GetDbParameter("clientid", clientId, conn.Connection);
                                command.Parameters.Add(param);
                            }

                            var number = command.ExecuteScalarWithRetry();
                            // An empty table gives a null scalar, which becomes an empty string.
                            // The missing-config, missing-connection and error paths also end in
                            // string.Empty.
                            if (number == null) return string.Empty;
                            return number.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Counts the external contacts whose number column equals the given number, narrowed to
        /// the client when clientId is positive. Any count above zero means the number is taken.
        /// Errors are logged and reported as false, and the config's connection is closed in
        /// finally.
        /// </summary>
        public bool ExternalNumberExists(string externalNumber, AddressConnectionConfiguration addressConnectionConfiguration, int clientId)
        {
            if (addressConnectionConfiguration != null)
            {
                var cfg = addressConnectionConfiguration;
                try
                {
                    var cmd = "SELECT Count(" + cfg.ContactNumberColumn + ") from " + cfg.ContactTableName;


                    if (clientId > 0)
                    {
                        cmd = cmd + " where " + cfg.ContactNumberColumn + " =@numberx and ClientId=@clientid";
                    }
                    else
                    {
                        cmd = cmd + " where " + cfg.ContactNumberColumn + " =@numberx";
                    }
                    cfg.DBConnection.Open();
                    using (IDbCommand command = Statics.GetCommand(cmd, cfg.DBConnection.Connection))
                    {
                        DbParameter param = Database.GetDbParameter("numberx", externalNumber, cfg.DBConnection.Connection);
                        command.Parameters.Add(param);

                        if (clientId > 0)
                        {
                            param = Database.GetDbParameter("clientid", clientId, cfg.DBConnection.Connection);
                            command.Parameters.Add(param);
                        }

                        // The count is turned into text and parsed back. For example, a scalar of
                        // 3 becomes "3", then 3, which is greater than 0, so the method returns
                        // true.
                        var number = command.ExecuteScalarWithRetry().ToString();
                        if (number != null && number.GetType() != typeof(DBNull) && int.Parse(number.ToString()) > 0)
                        {
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
                finally
                {
                    if (cfg != null && cfg.DBConnection != null)
                    {
                        cfg.DBConnection.Close();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up a configuration mapping by its own Id and returns it, or null when no row
        /// exists.
        /// </summary>
        public AddressConfigMapping GetAddressConfigMapping(int id)
        {
            string sqlCommand = "SELECT * FROM AddressConfigMappings WHERE Id=@idx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {

                    DbParameter param = Database.GetDbParameter("idx", id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        var ret = GetAddressConfigMapping(reader);

                        return ret;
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
        /// Loads every configuration mapping, for all clients, profiles and address types.
        /// </summary>
        public List<AddressConfigMapping> GetAddressConfigMappings()
        {

            string sqlCommand = "SELECT * FROM AddressConfigMappings";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetAddressConfigMappings(reader);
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
        /// A profileId of 0 or less does not filter by profile, so the mappings of every profile
        /// for the given address type are returned.
        /// </summary>
        public List<AddressConfigMapping> GetAddressConfigMappings(int profileId, AddressType addressType)
        {
            string sqlWhereClient = " AddressType=@addressTypeX";

            if (profileId > 0)
            {
                sqlWhereClient += " AND ProfileId=@profidx";
            }

            string sqlCommand = "SELECT * FROM AddressConfigMappings WITH (NOLOCK) WHERE " + sqlWhereClient + ";";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("addressTypeX", addressType, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    if (profileId > 0)
                    {
                        param = Database.GetDbParameter("profidx", profileId, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetAddressConfigMappings(reader);
                    }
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
        /// Setzt die SupplierId für das Mapping.
        /// </summary>
        /// <param name="addressMappingId"></param>
        /// <param name="addressMappingSupplierId"></param>
        /// <returns></returns>
        public bool SetSupplierIdForMapping(int addressMappingId, int addressMappingSupplierId)
        {
            // Both ids must be greater than 0. Only the SupplierId column changes, and the rest of
            // the mapping is left as stored. The method returns true when exactly one row was
            // updated.
            if (!(addressMappingId > 0))
                throw new ArgumentOutOfRangeException("addressMappingId", addressMappingId, "addressMappingId musst be greater 0");
            if (!(addressMappingSupplierId > 0))
                throw new ArgumentOutOfRangeException("addressMappingSupplierId", addressMappingSupplierId, "addressMappingSupplierId musst be greater 0");

            string sqlCommand = "UPDATE AddressMappings SET SupplierId=@supplierIdx WHERE Id=@idx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbparam = null;

                    dbparam = Database.GetDbParameter("idx", addressMappingId, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    dbparam = Database.GetDbParameter("supplierIdx", addressMappingSupplierId, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);

                    int result = (int)cmd.ExecuteNonQueryWithRetry();
                    return result == 1;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Always returns a new, empty dictionary, so callers get an empty result and never null.
        /// </summary>
        public Dictionary<string, string> GetGeoCoordinates()
        {
            // ist auf der Detereminischen Seite nicht unterstützt
            // nicht löschen, weil es innerhalb des Interface verwendet wird!
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Gibt alle Addressmappings zurück die die externe Nummer haben.
        /// </summary>
        /// <param name="externalNumber"></param>
        /// <param name="addressConfigMappingId"></param>
        /// <returns></returns>
        public List<AddressMapping> GetAddressMappingsByExternalNumber(string externalNumber, int addressConfigMappingId)
        {
            try
            {
                // Returns every mapping with this external number within one configuration
                // mapping, unlike GetAddressMapping, which returns only the first match.
                string sqlCommand = "SELECT * FROM AddressMappings WHERE ExternalNumber=@externalx AND AddressConfigMappingId=@idx;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("idx", addressConfigMappingId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    param = Database.GetDbParameter("externalx", externalNumber, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader dataReader = cmd.ExecuteReader())
                    {
                        return GetAddressMappings(dataReader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<AddressMapping> GetAddressMappingsByExternalNumberPrefix(string prefix)
        {
            try
            {
                string sqlCommand = "SELECT * FROM AddressMappings WHERE ExternalNumber like @prefixx;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // A % is appended, so "10" matches "100", "10A" and "10" itself. Any % or _
                    // inside the prefix still acts as a LIKE wildcard.
                    DbParameter param = Database.GetDbParameter("prefixx", prefix + "%", DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader dataReader = cmd.ExecuteReader())
                    {
                        return GetAddressMappings(dataReader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<Address> GetAddressesByExternalNumberPrefix(string prefix)
        {
            try
            {
                // The inner join yields one address row per matching mapping, so an address with
                // two mappings under the prefix appears twice. Addresses without a mapping are
                // never returned.
                string sqlCommand = "SELECT ta.* FROM AddressMappings tam INNER JOIN Addresses ta ON tam.AddressId = ta.Id WHERE tam.ExternalNumber like @prefixx;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("prefixx", prefix + "%", DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader dataReader = cmd.ExecuteReader())
                    {
                        return GetAddresses(dataReader);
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
        /// Runs the caller's query text and passes the open reader to the callback. The reader is
        /// closed as soon as the callback returns, so the callback must consume all the rows it
        /// needs before then.
        /// </summary>
        public void CopyData(string query, Action<IDataReader> copyData)
        {
            try
            {
                string sqlCommand = query;
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    using (IDataReader dataReader = cmd.ExecuteReader())
                    {
                        copyData(dataReader);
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
        /// Returns the latest LastChangeOn value in Addresses. An empty table, or one whose values
        /// are all NULL, gives DBNull, which becomes DateTime.MinValue. This method has no catch
        /// block, so errors reach the caller without being logged.
        /// </summary>
        public DateTime GetLastChangedOn()
        {
            string sqlCommand = "SELECT MAX(LastChangeOn) FROM Addresses;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
            {
                object result = cmd.ExecuteScalar();
                if (result != null && result.GetType() != typeof(System.DBNull))
                {
                    return ((DateTime)result);
                }
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Counts the rows where id, manufacturer and partner all match, and reports "different"
        /// when that count is zero. For example, a stored manufacturer "A" checked against "B"
        /// gives 0 and therefore true. An unknown id also gives true, as does a stored NULL,
        /// because NULL never compares equal.
        /// </summary>
        public bool ManufacturerOrPartnerDifferent(int addressId, string manufacturer, string partner)
        {
            string sqlCommand = "SELECT Count(*) FROM Addresses where id = @idx and Manufacturer = @manux and PartnerName = @partnerNamex;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
            {
                DbParameter param = Database.GetDbParameter("partnerNamex", partner, DBConnection.Connection);
                cmd.Parameters.Add(param);
                param = Database.GetDbParameter("manux", manufacturer, DBConnection.Connection);
                cmd.Parameters.Add(param);
                param = Database.GetDbParameter("idx", addressId, DBConnection.Connection);
                cmd.Parameters.Add(param);

                object result = cmd.ExecuteScalar();
                return (int)result == 0;
            }
        }

        /// <summary>
        /// Sets manufacturer, partner and type of one address. A null type is stored as ''. The
        /// number of affected rows is not checked, so an unknown id passes silently.
        /// </summary>
        public void UpdateManufacturerAndPartner(int addressId, string manufacturer, string partner, string type)
        {
            string sqlCommand = "Update Addresses SET  Manufacturer = @manux , PartnerName = @partnerNamex, Type = @typex where id = @idx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
            {
                DbParameter param = Database.GetDbParameter("partnerNamex", partner, DBConnection.Connection);
                cmd.Parameters.Add(param);
                param = Database.GetDbParameter("manux", manufacturer, DBConnection.Connection);
                cmd.Parameters.Add(param);
                param = Database.GetDbParameter("idx", addressId, DBConnection.Connection);
                cmd.Parameters.Add(param);
                param = Database.GetDbParameter("typex", type ?? "", DBConnection.Connection);
                cmd.Parameters.Add(param);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads the Type column of one address. A NULL value and a missing row both come back as
        /// an empty string.
        /// </summary>
        public string GetType(int addressId)
        {
            string sqlCommand = "Select [Type] from Addresses where id = @idx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
            {
                DbParameter param = Database.GetDbParameter("idx", addressId, DBConnection.Connection);
                cmd.Parameters.Add(param);
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (reader[0] == null || reader[0] is System.DBNull)
                        {
                            return "";
                        }
                        else
                        {
                            return reader.GetString(0);
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// This follows the same pattern for Manufacturer: the first row's value, or "" when it is
        /// NULL or no row exists.
        /// </summary>
        public string GetManufacturer(int addressId)
        {
            string sqlCommand = "Select Manufacturer from Addresses where id = @idx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
            {
                DbParameter param = Database.GetDbParameter("idx", addressId, DBConnection.Connection);
                cmd.Parameters.Add(param);
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (reader[0] == null || reader[0] is System.DBNull)
                        {
                            return "";
                        }
                        else
                        {
                            return reader.GetString(0);
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// This follows the same pattern for PartnerName: the first row's value, or "" when it is
        /// NULL or no row exists.
        /// </summary>
        public string GetPartners(int addressId)
        {
            string sqlCommand = "Select PartnerName from Addresses where id = @idx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
            {
                DbParameter param = Database.GetDbParameter("idx", addressId, DBConnection.Connection);
                cmd.Parameters.Add(param);
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (reader[0] == null || reader[0] is System.DBNull)
                        {
                            return "";
                        }
                        else
                        {
                            return reader.GetString(0);
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the City value of every row for the zip code, keeping duplicates. An unknown zip
        /// code gives an empty list.
        /// </summary>
        public List<string> GetCitiesForZipCode(string zipCode)
        {
            try
            {
                List<string> cities = new List<string>();
                string sqlCommand = "SELECT * FROM ZipCityCombinations where Zip=@zipCode;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("zipCode", zipCode, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string city = reader.GetFromReader<string>("City");
                            cities.Add(city);
                        }
                    }
                }
                return cities;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public bool IsCity(string city)
        {
            try
            {
                List<string> cities = new List<string>();
                // TOP 1 limits the result to at most one row, so the list only serves to tell
                // whether any row exists.
                string sqlCommand = "SELECT TOP 1 City FROM ZipCityCombinations where City=@city;";
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("city", city, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            cities.Add(reader.GetFromReader<string>("City"));
                        }
                    }
                }
                return cities.Any();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts an address and its mapping through the sp_InsertAddressWithMapping stored
        /// procedure and returns both new ids through output parameters. Only organisational units
        /// 2 to 4 are passed. The external numbers are not trimmed here, and the address is not
        /// normalized first.
        /// </summary>
        public void InsertAddressAndMapping(Address address, AddressMapping mapping)
        {

            using (IDbCommand cmd = Statics.GetCommand("sp_InsertAddressWithMapping", DBConnection))
            {
                // With CommandType.StoredProcedure, the command text is taken as the procedure
                // name, and each parameter is matched to a procedure argument by name.
                cmd.CommandType = CommandType.StoredProcedure;

                FillAddressParameters(address, cmd);

                object param = mapping.AddressId;
                DbParameter dbparam;

                param = mapping.ExternalNumber ?? Convert.DBNull;
                dbparam = Database.GetDbParameter("externx", param, DBConnection.Connection);
                cmd.Parameters.Add(dbparam);

                param = mapping.ExternalNumber2 ?? Convert.DBNull;
                dbparam = Database.GetDbParameter("extern2x", param, DBConnection.Connection);
                cmd.Parameters.Add(dbparam);

                if (mapping.ClientId > 0)
                {
                    dbparam = Database.GetDbParameter("clientidx", mapping.ClientId, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);
                }
                else
                {
                    dbparam = Database.GetDbParameter("clientidx", Convert.DBNull, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);
                }

                if (string.IsNullOrEmpty(mapping.CompanyOrganizationalUnit2))
                {
                    dbparam = Database.GetDbParameter("companyOrganizationalunit2x", Convert.DBNull, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);
                }
                else
                {
                    dbparam = Database.GetDbParameter("companyOrganizationalunit2x", mapping.CompanyOrganizationalUnit2, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);
                }

                if (string.IsNullOrEmpty(mapping.CompanyOrganizationalUnit3))
                {
                    dbparam = Database.GetDbParameter("companyOrganizationalunit3x", Convert.DBNull, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);
                }
                else
                {
                    dbparam = Database.GetDbParameter("companyOrganizationalunit3x", mapping.CompanyOrganizationalUnit3, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);
                }

                if (string.IsNullOrEmpty(mapping.CompanyOrganizationalUnit4))
                {
                    dbparam = Database.GetDbParameter("companyOrganizationalunit4x", Convert.DBNull, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);
                }
                else
                {
                    dbparam = Database.GetDbParameter("companyOrganizationalunit4x", mapping.CompanyOrganizationalUnit4, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);
                }

                if (mapping.SupplierId > 0)
                {
                    dbparam = Database.GetDbParameter("supplierIdx", mapping.SupplierId, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);
                }
                else
                {
                    dbparam = Database.GetDbParameter("supplierIdx", DBNull.Value, DBConnection.Connection);
                    cmd.Parameters.Add(dbparam);
                }


                dbparam = Database.GetDbParameter("adrcfgx", mapping.AddressConfigMappingId, DBConnection.Connection);
                cmd.Parameters.Add(dbparam);

                // Both output parameters start as DBNull, with Direction set to Output and type
                // Int32, so the procedure can fill them and they can be read back after execution.
                dbparam = Database.GetDbParameter("retAddressMappingId", DBNull.Value, DBConnection.Connection);
                dbparam.Direction = ParameterDirection.Output;
                dbparam.DbType = DbType.Int32;
                cmd.Parameters.Add(dbparam);

                dbparam = Database.GetDbParameter("retIdAddress", DBNull.Value, DBConnection.Connection);
                dbparam.Direction = ParameterDirection.Output;
                dbparam.DbType = DbType.Int32;
                cmd.Parameters.Add(dbparam);

                cmd.ExecuteNonQueryWithRetry();

                // Reading the results requires SqlClient parameters named with an "@" prefix. The
                // new address id is written both to address.Id and to mapping.AddressId, so the
                // in-memory pair matches the stored link; the mapping's own new id goes to
                // mapping.Id.
                int idAddress = (int)((System.Data.SqlClient.SqlParameter)(cmd.Parameters["@retIdAddress"])).Value;
                address.Id = idAddress;
                mapping.AddressId = idAddress;

                int addressMappingId = (int)((System.Data.SqlClient.SqlParameter)(cmd.Parameters["@retAddressMappingId"])).Value;
                mapping.Id = addressMappingId;
            }
        }


        /// <summary>
        /// Returns every mapping of the given supplier, or an empty list. This method has no catch
        /// block, so errors propagate without being logged.
        /// </summary>
        public List<AddressMapping> GetAddressMappingsBySupplierId(int supplierId)
        {
            List<AddressMapping> result;
            string sqlCommand = "SELECT * FROM AddressMappings WITH (NOLOCK) where SupplierId = @supplierId;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, base.DBConnection.Connection);
            using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
            {
                DbParameter param = Database.GetDbParameter("supplierId", supplierId, DBConnection.Connection);
                cmd.Parameters.Add(param);
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    result = GetAddressMappings(reader);
                }
            }
            return result;
        }

    }
}
