/*
 * Stores and reads licensing rows in LciAssemblyManagement, feature rows in LciFeatureAccounts and
 * the database identity row in LciData. Each method builds SQL text, passes it through
 * Database.AdjustSqlCommandForOracle for the current connection, binds named parameters and runs
 * it with the retrying execute helpers. Most methods use the unit of work's DBConnection; a few
 * open it when it is closed and close it again afterwards. Feature reads decrypt each row with the
 * database GUID, and an empty feature table gets a default validation row, so
 * GetOrCreateValidationLine normally finds exactly one such entry. Failures inside the try blocks
 * are logged and rethrown unchanged.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Licensing;
using valreza.Learning.Domain.Entities.Licensing;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;

namespace valreza.Learning.Data.Repositories
{
    public class LicensingRepository : RepositoryBase, ILicensingRepository
    {
        /// <summary>
        /// Hands the unit of work to the base class; nothing else is stored here.
        /// </summary>
        public LicensingRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        /// <summary>
        /// Instance overload that inserts through the repository's DBConnection.Connection; the
        /// static overload below does the work.
        /// </summary>
        public void InsertLicensingData(LicensingData licensingData)
        {
            InsertLicensingData(licensingData, DBConnection.Connection);
        }

        /// <summary>
        /// Static so it can run on any given connection without a repository instance. On success
        /// the new row id is written into licensingData.Id. The parameter names in the SQL must
        /// match the names passed to GetDbParameter.
        /// </summary>
        public static void InsertLicensingData(LicensingData licensingData, IDbConnection iDbConnection)
        {
            if (licensingData == null) throw new ArgumentNullException("licensingData");

            // Placeholder; both execution branches below overwrite it before it is copied into Id.
            int insertedId = -1;
            // The trailing SELECT scope_Identity() returns the identity of the new row in the same
            // batch, which is what ExecuteScalarWithRetry reads below.
            string strSqlInsertLicensingData = "" +
                 "INSERT INTO LciAssemblyManagement" +
                    "(dbLCIVerification,dbLCIToken,dbLCIPublicKey,AssemblyRef,ScriptRef,dbAssemblyVersions,dbScriptVersions,dbClient,ClientId)" +
                 " VALUES " +
                    "(@dbLCIVerification,@dbLCIToken,@dbLCIPublicKey,@assemblyRef,@scriptRef,@dbAssemblyVersions,@dbScriptVersions,@dbClient,@clientId);" +
                 "SELECT scope_Identity();";
            // The returned text replaces the original, so GetCommand runs whatever
            // AdjustSqlCommandForOracle produces for this connection.
            strSqlInsertLicensingData = Database.AdjustSqlCommandForOracle(strSqlInsertLicensingData, iDbConnection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(strSqlInsertLicensingData, iDbConnection))
                {
                    object parameterObject;
                    // Entity properties map to columns crosswise: CryCount to dbLCIVerification,
                    // CryDat to dbLCIToken, SecurityKey to dbLCIPublicKey, IVCount to AssemblyRef,
                    // IVDat to ScriptRef, KeyCount to dbAssemblyVersions and KeyDat to
                    // dbScriptVersions. The read methods rely on the same mapping in reverse.
                    parameterObject = licensingData.CryCount;
                    cmd.Parameters.Add(Database.GetDbParameter("dbLCIVerification", parameterObject, iDbConnection));

                    parameterObject = licensingData.CryDat;
                    cmd.Parameters.Add(Database.GetDbParameter("dbLCIToken", parameterObject, iDbConnection));

                    parameterObject = licensingData.SecurityKey;
                    cmd.Parameters.Add(Database.GetDbParameter("dbLCIPublicKey", parameterObject, iDbConnection));

                    parameterObject = licensingData.IVCount;
                    cmd.Parameters.Add(Database.GetDbParameter("assemblyRef", parameterObject, iDbConnection));

                    parameterObject = licensingData.IVDat;
                    cmd.Parameters.Add(Database.GetDbParameter("scriptRef", parameterObject, iDbConnection));

                    parameterObject = licensingData.KeyCount;
                    cmd.Parameters.Add(Database.GetDbParameter("dbAssemblyVersions", parameterObject, iDbConnection));

                    parameterObject = licensingData.KeyDat;
                    cmd.Parameters.Add(Database.GetDbParameter("dbScriptVersions", parameterObject, iDbConnection));

                    // dbClient gets a fresh random GUID string on every insert, independent of the
                    // entity, so two inserts of the same entity differ in this column.
                    parameterObject = Guid.NewGuid().ToString();
                    cmd.Parameters.Add(Database.GetDbParameter("dbClient", parameterObject, iDbConnection));

                    // ClientId is stored as its string form and parsed back with new Guid(...) on
                    // read.
                    parameterObject = licensingData.ClientId.ToString();
                    cmd.Parameters.Add(Database.GetDbParameter("clientId", parameterObject, iDbConnection));

                    // When the helper returns an output parameter, the id comes back through it
                    // after a non-query execution. When it returns null, the identity is taken
                    // from the scalar of the scope_Identity() tail.
                    var parGetId = Database.GetOracleOutputParameter(iDbConnection);
                    if (parGetId != null)
                    {
                        cmd.Parameters.Add(parGetId);
                        cmd.ExecuteNonQueryWithRetry();

                        insertedId = Convert.ToInt32(parGetId.Value);
                    }
                    else
                    {
                        // Convert.ToInt32 converts the boxed identity value, for example a decimal
                        // 42 becomes 42.
                        insertedId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }
                    // Reached only after a successful execution, so a failed insert leaves Id
                    // unchanged.
                    licensingData.Id = insertedId;
                }
            }
            catch (Exception ex)
            {
                // The bare throw keeps the original stack trace for the caller after logging.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Rewrites every data column of the row identified by licensingData.Id. The affected-row
        /// count is not checked, so an id with no matching row completes without error.
        /// </summary>
        public void UpdateLicensingData(LicensingData licensingData)
        {
            if (licensingData == null) throw new ArgumentNullException("licensingData");
            // Ids of zero or below are rejected with an ArgumentNullException naming id, before
            // any SQL runs.
            if (licensingData.Id <= 0) throw new ArgumentNullException("id");

            // Unlike the insert, this writes the client id string into the dbClient column and
            // does not touch the ClientId column.
            string strSqlUpdateLicensingData = "" +
                "UPDATE LciAssemblyManagement SET " +
                  "AssemblyRef=@assemblyRef," +
                  "ScriptRef=@scriptRef," +
                  "dbAssemblyVersions=@dbAssemblyVersions," +
                  "dbScriptVersions=@dbScriptVersions," +
                  "dbLCIVerification=@dbLCIVerification," +
                  "dbLCIToken=@dbLCIToken," +
                  "dbLCIPublicKey=@dbLCIPublicKey," +
                  "dbClient=@clientId" +
                  " WHERE Id=@licensingDataid;";
            strSqlUpdateLicensingData = Database.AdjustSqlCommandForOracle(strSqlUpdateLicensingData, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(strSqlUpdateLicensingData, DBConnection))
                {
                    object parameterObject;
                    parameterObject = licensingData.CryCount;
                    cmd.Parameters.Add(Database.GetDbParameter("dbLCIVerification", parameterObject, DBConnection.Connection));

                    parameterObject = licensingData.CryDat;
                    cmd.Parameters.Add(Database.GetDbParameter("dbLCIToken", parameterObject, DBConnection.Connection));

                    parameterObject = licensingData.IVCount;
                    cmd.Parameters.Add(Database.GetDbParameter("assemblyRef", parameterObject, DBConnection.Connection));

                    parameterObject = licensingData.IVDat;
                    cmd.Parameters.Add(Database.GetDbParameter("scriptRef", parameterObject, DBConnection.Connection));

                    parameterObject = licensingData.KeyCount;
                    cmd.Parameters.Add(Database.GetDbParameter("dbAssemblyVersions", parameterObject, DBConnection.Connection));

                    parameterObject = licensingData.KeyDat;
                    cmd.Parameters.Add(Database.GetDbParameter("dbScriptVersions", parameterObject, DBConnection.Connection));

                    parameterObject = licensingData.SecurityKey;
                    cmd.Parameters.Add(Database.GetDbParameter("dbLCIPublicKey", parameterObject, DBConnection.Connection));

                    parameterObject = licensingData.Id;
                    cmd.Parameters.Add(Database.GetDbParameter("licensingDataid", parameterObject, DBConnection.Connection));

                    parameterObject = licensingData.ClientId.ToString();
                    cmd.Parameters.Add(Database.GetDbParameter("clientId", parameterObject, DBConnection.Connection));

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
        /// Removes the row with the entity's id; the entity object itself, including its Id, is
        /// left as is.
        /// </summary>
        public void DeleteLicensingData(LicensingData licensingData)
        {
            if (licensingData == null) throw new ArgumentNullException("licensingData");
            if (licensingData.Id <= 0) throw new ArgumentNullException("id");

            try
            {
                string strSqlDeleteLicensingData =
                    "DELETE FROM LciAssemblyManagement WHERE Id=@licensingDataid;";
                strSqlDeleteLicensingData = Database.AdjustSqlCommandForOracle(strSqlDeleteLicensingData, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(strSqlDeleteLicensingData, DBConnection))
                {
                    var parameterObject = Database.GetDbParameter("licensingDataid", licensingData.Id, DBConnection.Connection);

                    cmd.Parameters.Add(parameterObject);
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
        /// Returns the row whose ClientId matches, or null when none does. It opens the connection
        /// if it is closed, and after reading closes it again when it was the one that opened it.
        /// </summary>
        public LicensingData GetLicensingData(Guid clientId)
        {
            var wasClosed = false;
            if ((DBConnection.Connection.State != ConnectionState.Open))
            {
                DBConnection.Connection.Open();
                wasClosed = true;
            }

            LicensingData licensingData = null;

            // Only the first row from the reader is used, even if several rows share the client
            // id.
            string strSqlGetLicensingData = "SELECT DISTINCT * FROM LciAssemblyManagement WHERE ClientId=@clientId;";
            strSqlGetLicensingData = Database.AdjustSqlCommandForOracle(strSqlGetLicensingData, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(strSqlGetLicensingData, DBConnection))
                {
                    var parameterObject = Database.GetDbParameter("clientId", clientId.ToString(), DBConnection.Connection);
                    cmd.Parameters.Add(parameterObject);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        if (reader.Read())
                        {
                            // Arguments follow the constructor order: dbScriptVersions, ScriptRef,
                            // dbAssemblyVersions, AssemblyRef, dbLCIToken, dbLCIVerification,
                            // dbLCIPublicKey, then Id and ClientId. A (byte[]) cast throws
                            // InvalidCastException if its column holds DBNull.
                            licensingData = new LicensingData((byte[])reader["dbScriptVersions"],
                                (byte[])reader["ScriptRef"],
                                (byte[])reader["dbAssemblyVersions"],
                                (byte[])reader["AssemblyRef"],
                                (byte[])reader["dbLCIToken"],
                                (byte[])reader["dbLCIVerification"],
                                (byte[])reader["dbLCIPublicKey"],
                                (int)reader["Id"],
                                new Guid(Convert.ToString(reader["ClientId"])));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            if (wasClosed)
                DBConnection.Close();

            return licensingData;
        }

        /// <summary>
        /// Reads every row of LciAssemblyManagement into a new list and returns an empty list for
        /// an empty table. Unlike GetLicensingData, it does not open a closed connection itself.
        /// </summary>
        public List<LicensingData> GetAllLicensingData()
        {
            var returnList = new List<LicensingData>();
            LicensingData licensingData;

            string strSqlGetAllLicensingData = "SELECT * FROM LciAssemblyManagement";
            strSqlGetAllLicensingData = Database.AdjustSqlCommandForOracle(strSqlGetAllLicensingData, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(strSqlGetAllLicensingData, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            // Uses the same column-to-argument order as GetLicensingData; keep the
                            // two in step if the constructor changes.
                            licensingData = new LicensingData((byte[])reader["dbScriptVersions"],
                                 (byte[])reader["ScriptRef"],
                                 (byte[])reader["dbAssemblyVersions"],
                                 (byte[])reader["AssemblyRef"],
                                 (byte[])reader["dbLCIToken"],
                                 (byte[])reader["dbLCIVerification"],
                                 (byte[])reader["dbLCIPublicKey"],
                                 (int)reader["Id"],
                                 new Guid(Convert.ToString(reader["ClientId"])));
                            returnList.Add(licensingData);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return returnList;
        }
        #region Features

        /// <summary>
        /// Inserts one feature row from the entity's current byte fields and stores the new
        /// identity in featureData.Id. CreateInitialFeatureValidationEntry calls Encrypt before
        /// calling this.
        /// </summary>
        public void InsertFeatureData(FeatureData featureData)
        {
            if (featureData == null) throw new ArgumentNullException("featureData");

            int insertedId = -1;

            string strSqlInsertFeatureData =
                   "INSERT INTO LciFeatureAccounts(RefFile, VFile, Chunk, dbClient) " +
                   " VALUES (@refFile,@vFile,@chunk,@library);" +
                   "SELECT scope_Identity();";
            strSqlInsertFeatureData = Database.AdjustSqlCommandForOracle(strSqlInsertFeatureData, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(strSqlInsertFeatureData, DBConnection))
                {
                    object parameterObject;
                    // Key, IV and CryDat go to RefFile, VFile and Chunk, and Dummy goes to
                    // dbClient. GetAllFeatureData reads the same four columns back.
                    parameterObject = featureData.Key;
                    cmd.Parameters.Add(Database.GetDbParameter("refFile", parameterObject, DBConnection.Connection));

                    parameterObject = featureData.IV;
                    cmd.Parameters.Add(Database.GetDbParameter("vFile", parameterObject, DBConnection.Connection));

                    parameterObject = featureData.CryDat;
                    cmd.Parameters.Add(Database.GetDbParameter("chunk", parameterObject, DBConnection.Connection));

                    parameterObject = featureData.Dummy;
                    cmd.Parameters.Add(Database.GetDbParameter("library", parameterObject, DBConnection.Connection));

                    // Retrieves the id the same way as InsertLicensingData: through the output
                    // parameter when the helper supplies one, otherwise from the scalar of the
                    // scope_Identity() tail.
                    var parGetId = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (parGetId != null)
                    {
                        cmd.Parameters.Add(parGetId);
                        cmd.ExecuteNonQueryWithRetry();

                        insertedId = Convert.ToInt32(parGetId.Value);
                    }
                    else
                    {
                        insertedId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }
                    featureData.Id = insertedId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Rewrites the four data columns of one row and returns true only when exactly one row was
        /// affected; an id that no longer exists, for example, gives false.
        /// </summary>
        public bool UpdateFeatureData(FeatureData featureData)
        {
            if (featureData == null)
                throw new ArgumentNullException("featureData");
            if (featureData.Id <= 0)
                throw new ArgumentNullException("id");

            string strSqlUpdateFeatureData = "" +
                "UPDATE LciFeatureAccounts SET " +
                  "RefFile=@refFile," +
                  "VFile=@vFile," +
                  "Chunk=@chunk," +
                  "dbClient=@dbClient" +
                  " WHERE Id=@featureDataid;";
            strSqlUpdateFeatureData = Database.AdjustSqlCommandForOracle(strSqlUpdateFeatureData, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(strSqlUpdateFeatureData, DBConnection))
                {
                    object parameterObject;
                    parameterObject = featureData.Key;
                    cmd.Parameters.Add(Database.GetDbParameter("refFile", parameterObject, DBConnection.Connection));

                    parameterObject = featureData.IV;
                    cmd.Parameters.Add(Database.GetDbParameter("vFile", parameterObject, DBConnection.Connection));

                    parameterObject = featureData.CryDat;
                    cmd.Parameters.Add(Database.GetDbParameter("chunk", parameterObject, DBConnection.Connection));

                    parameterObject = featureData.Dummy;
                    cmd.Parameters.Add(Database.GetDbParameter("dbClient", parameterObject, DBConnection.Connection));

                    parameterObject = featureData.Id;
                    cmd.Parameters.Add(Database.GetDbParameter("featureDataid", parameterObject, DBConnection.Connection));
                    // Logs the command object's ToString at debug level before running it.
                    _log.Debug(cmd.ToString());
                    var result = cmd.ExecuteNonQueryWithRetry();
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
        /// Returns true only when exactly one row was deleted; an id with no row yields false
        /// rather than an exception.
        /// </summary>
        public bool DeleteFeatureData(FeatureData featureData)
        {
            if (featureData == null) throw new ArgumentNullException("featureData");
            if (featureData.Id <= 0) throw new ArgumentNullException("id");

            try
            {
                string strSqlDeleteFeatureData =
                    "DELETE FROM LciFeatureAccounts WHERE Id=@featureDataid;";
                strSqlDeleteFeatureData = Database.AdjustSqlCommandForOracle(strSqlDeleteFeatureData, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(strSqlDeleteFeatureData, DBConnection))
                {
                    object parameterObject;
                    parameterObject = featureData.Id;
                    cmd.Parameters.Add(Database.GetDbParameter("featureDataid", parameterObject, DBConnection.Connection));

                    var result = cmd.ExecuteNonQueryWithRetry();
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
        /// DELETE FROM LciFeatureAccounts;
        /// </summary>
        public void DeleteAllFeatureData()
        {
            // Empties LciFeatureAccounts without checking the count. The next GetAllFeatureData
            // call then finds no rows and inserts a fresh default validation entry.
            try
            {
                string strSqlDeleteFeatureData = "DELETE FROM LciFeatureAccounts;";
                strSqlDeleteFeatureData = Database.AdjustSqlCommandForOracle(strSqlDeleteFeatureData, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(strSqlDeleteFeatureData, DBConnection))
                {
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
        /// Returns the single feature entry whose Feature begins with Validierungsdaten. If there
        /// is none it creates a default entry, and afterwards throws SecurityException for any
        /// count other than one. Because GetAllFeatureData already inserts a default row into an
        /// empty table, the creation branch here runs when rows exist but none of them is a
        /// validation row.
        /// </summary>
        public FeatureData GetOrCreateValidationLine(string guid)
        {
            int counted;
            // guid is the database GUID used to decrypt rows; new Guid(guid) below throws
            // FormatException if the text is not a GUID.
            FeatureData validierungsdatenEintrag = CountValidierungsdaten(guid, out counted);

            //Falls noch keine Eintraege da sind, einen Standard-Eintrag setzen (sonst klappt auch der erste Login nicht)
            if (counted == 0)
            {
                _log.Info("Es wurden noch keine Lizenzen aktiviert");
                CreateInitialFeatureValidationEntry(new Guid(guid));

                //Jetzt aber noch einmal abfuegen, weil wir sehen wollen ob die Umsetzung funktioniert h
                validierungsdatenEintrag = CountValidierungsdaten(guid, out counted);
            }

            // Two or more validation entries fail here, just as zero entries would after the
            // retry.
            if (counted != 1)
                throw new SecurityException("Aktivierungsschlüssel konnten nicht validiert werden.");
            return validierungsdatenEintrag;
        }

        /// <summary>
        /// Clears five licensing tables in one unparameterised batch. There is no try block here,
        /// so errors propagate without being logged by this method.
        /// </summary>
        public void DeleteLicenseInfo()
        {
            string sqlCommand =
                              // Reset Lic
                              "DELETE FROM [dbo].[LciMain]; " +
                              "DELETE FROM [dbo].[LciFeatureAccounts]; " +
                              // Delete DB Info
                              "DELETE FROM [dbo].[LciData]; " +
                              "DELETE FROM [dbo].[LciAssemblyManagement]; " +
                              "DELETE FROM [dbo].[LciSystemData];";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
            {
                cmd.ExecuteNonQueryWithRetry();
            }
        }

        #region
        /// <summary>
        /// True when LciSystemData has at least one row. A null scalar gives null &gt; 0, which is
        /// false, so the method then returns false.
        /// </summary>
        public bool IsDatabaseWithExistingLicense()
        {
            string sqlCommand = "SELECT COUNT(*) FROM [dbo].[LciSystemData]; ";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
            {
                var scalar = cmd.ExecuteScalar();
                if (((int?)scalar) > 0) return true;
            }
            return false;
        }

        /// <summary>
        /// Counts decrypted feature entries whose Feature starts with Validierungsdaten and returns
        /// the last match, or null with count 0. For entries A, B and C where A and C match, count
        /// is 2 and C is returned.
        /// </summary>
        private FeatureData CountValidierungsdaten(string guidOfDatabase, out int count)
        {
            List<FeatureData> all = GetAllFeatureData(guidOfDatabase);
            FeatureData validierungsdatenEintrag = null;
            count = 0;
            foreach (FeatureData element in all)
            {
                if (element.Feature.StartsWith("Validierungsdaten"))
                {
                    validierungsdatenEintrag = element;
                    ++count;
                }
            }
            return validierungsdatenEintrag;
        }
        #endregion

        /// <summary>
        /// Loads up to 1000 feature rows, decrypts each with the database GUID, and may write
        /// repaired rows back. If the first read returns nothing, a default validation row is
        /// inserted and the table is read again, so the caller normally receives that row.
        /// </summary>
        public List<FeatureData> GetAllFeatureData(string guidOfDatabase)
        {
            List<FeatureData> returnList = new List<FeatureData>();
            FeatureData featureData;
            bool wasClosed = false;
            if ((DBConnection.Connection.State != ConnectionState.Open))
            {
                DBConnection.Connection.Open();
                wasClosed = true;
            }
            // TOP and WITH (NOLOCK) are SQL Server syntax. The query has no WHERE clause, so every
            // row is read and decrypted with the same GUID.
            string strSqlGetAllFeatureData = "SELECT TOP 1000 * FROM [LciFeatureAccounts] WITH (NOLOCK)";
            strSqlGetAllFeatureData = Database.AdjustSqlCommandForOracle(strSqlGetAllFeatureData, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(strSqlGetAllFeatureData, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        // Passed to AnalyzeFeatureData by ref so the row dump is logged at most
                        // once per call.
                        bool printedFeatureData = false;
                        while (reader.Read())
                        {
                            // Guards against a null indexer result. A DBNull value is not null,
                            // but DBNull.ToString() also yields an empty string.
                            string dbClient = (reader["dbClient"] != null) ? reader["dbClient"].ToString() : "";

                            var id = Convert.ToInt32(reader["Id"]);
                            featureData = new FeatureData(id,
                                (byte[])reader["RefFile"],
                                (byte[])reader["VFile"],
                                (byte[])reader["Chunk"],
                                dbClient);
                            try
                            {
                                // A failure other than the one handled below propagates to the
                                // outer catch.
                                featureData.Decrypt(guidOfDatabase);
                            }
                            catch (OperationCanceledException ex)
                            {
                                // Only an exception whose message is exactly
                                // DbIdentifierIsEmptyBug is repaired. The row gets the database
                                // GUID as DbIdentifier, is re-encrypted, decrypted again, and
                                // written back with UpdateFeatureData; the update's result is
                                // ignored.
                                if (ex.Message == "DbIdentifierIsEmptyBug")
                                {
                                    _log.Error(ex);

                                    featureData.DbIdentifier = new Guid(guidOfDatabase);
                                    featureData.Encrypt();
                                    featureData.Decrypt(guidOfDatabase);

                                    this.UpdateFeatureData(featureData);
                                }
                                else
                                {
                                    throw;
                                }
                            }

                            returnList.Add(featureData);

                            // Checked after each added row. It returns true once the list holds
                            // more than 500 entries, so at most 501 rows come out of this loop.
                            if (AnalyzeFeatureData(returnList, ref printedFeatureData)) break;
                        }
                        _log.Info(string.Format("Found {0} LciFeatureAccounts", returnList.Count));
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            // Closes only when this method opened the connection, restoring the caller's state.
            if (wasClosed)
            {
                DBConnection.Connection.Close();
            }

            // If the loop above found nothing, the default validation row is inserted and the
            // table is read a second time with the same SQL.
            if (returnList.Count == 0)
            {
                CreateInitialFeatureValidationEntry(new Guid(guidOfDatabase));

                try
                {
                    using (IDbCommand cmd = Statics.GetCommand(strSqlGetAllFeatureData, DBConnection))
                    {
                        using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                        {
                            // Any Decrypt failure in this second pass is logged and rethrown by
                            // the catch below, without the repair path used in the first pass.
                            while (reader.Read())
                            {
                                featureData = new FeatureData(Convert.ToInt32(reader["Id"]),
                                    ((byte[])reader["RefFile"]),
                                    ((byte[])reader["VFile"]),
                                    ((byte[])reader["Chunk"]),
                                    reader["dbClient"].ToString());
                                featureData.Decrypt(guidOfDatabase);
                                returnList.Add(featureData);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }

            return returnList;
        }

        /// <summary>
        /// Returns true to stop reading once the list holds more than 500 entries. It logs the
        /// whole list once, at the level of the first threshold crossed. Since rows are added one
        /// at a time, the first crossing is at 16 entries, logged at Info; the Warn, Error and
        /// Fatal branches then find the flag set and log nothing. With 600 rows, for example, there
        /// is one Info dump of 16 entries and a stop at 501.
        /// </summary>
        private bool AnalyzeFeatureData(List<FeatureData> returnList, ref bool printedFeatureData)
        {
            //Falls noch irgendwo aus dem letzten mal eine riesige Tabelle herumgammelt gleich abbrechen
            if (returnList.Count > 500)
            {
                if (!printedFeatureData)
                {
                    this.LogFeatureData(LogLevel.Fatal, returnList);
                    printedFeatureData = true;
                }
                return true;
            }

            //Zum Analysieren falls jemand die Datenbank zuspammt
            if (returnList.Count > 100)
            {
                if (!printedFeatureData)
                {
                    this.LogFeatureData(LogLevel.Error, returnList);
                    printedFeatureData = true;
                }
            }
            else if (returnList.Count > 50)
            {
                if (!printedFeatureData)
                {
                    this.LogFeatureData(LogLevel.Warn, returnList);
                    printedFeatureData = true;
                }
            }
            else if (returnList.Count > 15)
            {
                if (!printedFeatureData)
                {
                    this.LogFeatureData(LogLevel.Info, returnList);
                    printedFeatureData = true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds one message holding the current count and every entry's ToString, one per line,
        /// and logs it at the given level.
        /// </summary>
        private void LogFeatureData(LogLevel logLevel, List<FeatureData> returnList)
        {
            string debugOutput = string.Join(Environment.NewLine, returnList.Select(x => x.ToString()));

            _log.LogFormat(logLevel, string.Format("More than {0} LciFeatureAccounts found! {1}{2}", returnList.Count, Environment.NewLine, debugOutput));
        }

        #endregion Features
        #region
        /// <summary>
        /// Uses the repository's own connection; the overload below does the work.
        /// </summary>
        public Guid GetOrCreateDataBaseID()
        {
            return GetOrCreateDataBaseID(DBConnection.Connection);
        }

        /// <summary>
        /// Returns the GUID in the single LciData row, inserts a new random GUID when the table is
        /// empty, and throws SecurityException when there is more than one row. Opens the
        /// connection when it is closed and closes it again afterwards.
        /// </summary>
        public Guid GetOrCreateDataBaseID(IDbConnection connection)
        {
            Guid retval = Guid.Empty;

            string strSqlGetAllDataBases = "SELECT * FROM LciData";

            bool wasClosed = false;
            if (connection.State != ConnectionState.Open)
            {
                wasClosed = true;
                connection.Open();
            }

            strSqlGetAllDataBases = Database.AdjustSqlCommandForOracle(strSqlGetAllDataBases, connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(strSqlGetAllDataBases, connection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        int count = 0;
                        // Every row overwrites retval, so with exactly one row retval holds its
                        // SystemLink; the count decides below whether that value is used.
                        while (reader.Read())
                        {
                            ++count;
                            retval = new Guid(Convert.ToString(reader["SystemLink"]));
                        }
                        // Closed before the insert so the second command does not run while this
                        // reader is still open on the same connection.
                        reader.Close();

                        if (count > 1)
                            throw new SecurityException("Datenbankidentität konnte nicht festgestellt werden");
                        else if (count == 0)
                        {
                            // Create an unique GUID for this database
                            Guid guid = Guid.NewGuid();

                            string strSqlInsertStatement =
                                "INSERT INTO LciData(SystemLink)  VALUES (@systemLink);" +
                                "SELECT scope_Identity();";

                            strSqlInsertStatement = Database.AdjustSqlCommandForOracle(strSqlInsertStatement, connection);
                            // The inserted identity is executed for but not read; only the
                            // generated GUID is returned.
                            using (IDbCommand cmd2 = Statics.GetCommand(strSqlInsertStatement, connection))
                            {
                                object parameterObject;
                                parameterObject = guid.ToString();
                                cmd2.Parameters.Add(Database.GetDbParameter("systemLink", parameterObject, DBConnection.Connection));

                                var parGetId = Database.GetOracleOutputParameter(connection);
                                if (parGetId != null)
                                {
                                    cmd2.Parameters.Add(parGetId);
                                    cmd2.ExecuteNonQueryWithRetry();
                                }
                                else
                                {
                                    cmd2.ExecuteScalarWithRetry();
                                }
                            }
                            retval = guid;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            if (wasClosed)
                connection.Close();

            // Debug-only check; release builds do not test for an empty GUID here.
            System.Diagnostics.Debug.Assert(retval != Guid.Empty, "DataBaseId darf nicht Empty sein!");

            return retval;
        }

        /// <summary>
        /// Rejects Guid.Empty. It then builds a feature entry whose third constructor argument
        /// starts with Validierungsdaten, the prefix CountValidierungsdaten looks for, encrypts it
        /// and inserts it. Opens the connection if needed and closes it afterwards.
        /// </summary>
        public void CreateInitialFeatureValidationEntry(Guid dbGuid)
        {
            if (dbGuid == Guid.Empty)
                throw new ArgumentNullException("dbGuid");

            bool wasClosed = false;
            if ((DBConnection.Connection.State != ConnectionState.Open))
            {
                wasClosed = true;
                DBConnection.Connection.Open();
            }
            FeatureData featureData = new FeatureData(DateTime.Now, DateTime.MaxValue, "Validierungsdaten;0",
                        true, dbGuid, "none");
            // Encrypt must run before InsertFeatureData, which stores Key, IV, CryDat and Dummy as
            // they are.
            featureData.Encrypt();

            _log.Debug("Standard-Validierungszeile einfügen");
            InsertFeatureData(featureData);

            if (wasClosed)
            {
                DBConnection.Close();
            }
        }

        #endregion

        /// <summary>
        /// Static logger shared by all instances and by the static InsertLicensingData overload.
        /// </summary>
        private static readonly ILog _log =
           LogManager.GetLogger(typeof(LicensingRepository));

    }
}
