/*
 * Reads and writes supplier records and the tables around them: recognition results, training
 * dates, per-profile value lists, bad-company entries, routed suppliers and OCR types. Each text
 * query goes through Database.AdjustSqlCommandForOracle, Statics.GetCommand builds the command,
 * and one of the retrying Execute extensions runs it. Private reader helpers turn rows into
 * objects: list helpers read every row, single helpers return the first row or null, and the
 * Create…FromReader methods map NULL columns to fixed defaults. Inserts get the new key either
 * from a provider output parameter or from a trailing scope_identity() select. The maintenance
 * methods run ordered batches of set-based statements over Suppliers, AddressMappings and
 * Documents, and that order decides which rows survive.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Supplier;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.AF.Data.UnitOfWork;
using System.Data.Common;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// Keeps no instance fields of its own. Each method builds and disposes its own commands, so
    /// calls do not depend on each other's state; only the logger is shared, and it is static.
    /// </summary>
    public class SupplierRepository : RepositoryBase, ISupplierRepository
    {
        /// <summary>
        /// Passes the unit of work to RepositoryBase; nothing else is set up here.
        /// </summary>
        public SupplierRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {

        }

        /// <summary>
        /// liefert für ein bestimmtest zugehöriges Profil die distincSupFullNames (CompletedValue aus den RecognitionResults)
        /// </summary>
        /// <returns>Liste der CustomerSupplierNumbers</returns>
        public virtual List<string> GetCustomerSupplierNumbers(bool useWorkflow, int profileId)
        {
            try
            {
                List<string> numbers = new List<string>();
                // DISTINCT returns each value once, and the IS NOT NULL filter drops missing
                // values on the server. Empty strings are removed in the loop below, so the
                // returned list has no duplicates and no empty entries.
                string query = "SELECT DISTINCT CompletedValue FROM RecognitionResults " +
                    "WHERE Fieldname='SupplierRefId' AND ProfileId=@profileid AND CompletedValue IS NOT NULL;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection.Connection))
                {

                    // Builds the parameter by hand through Statics.GetParameter, setting its name
                    // and value directly, where the other methods use Database.GetDbParameter. The
                    // name "profileid" must match the @profileid placeholder in the query.
                    DbParameter p = Statics.GetParameter(DBConnection.Connection);
                    p.ParameterName = "profileid";
                    p.Value = profileId;
                    cmd.Parameters.Add(p);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var tmpNumber = reader["CompletedValue"];
                            // Filters out null, DBNull and empty strings. For example, rows "A",
                            // "" and "B" yield the list ["A", "B"].
                            if (tmpNumber != null && tmpNumber != DBNull.Value && tmpNumber.ToString() != "")
                                numbers.Add(tmpNumber.ToString());
                        }
                    }
                }
                return numbers;
            }
            catch (Exception ex)
            {
                // Logs the exception and rethrows it with a bare throw, so the caller gets the
                // original exception and stack trace. The other catch blocks in this class follow
                // the same pattern unless noted.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Keeps only the given suppliers whose CustomerSupplierNumber appears as a SupplierRefId
        /// recognition value counted on at least one distinct ArchiveId. The result keeps the input
        /// order, and a supplier listed twice in the input is returned twice. Numbers are sent in
        /// blocks of at most 1000 parameters, one query per block, and the results are merged into
        /// one dictionary before filtering.
        /// </summary>
        public virtual List<Supplier> GetSupplierWithRecognition(List<Supplier> suppliers, bool useWorkflow)
        {
            // A null list throws. An empty list skips the database and returns an empty list.
            if (suppliers == null)
                throw new ArgumentNullException("suppliers");
            try
            {
                List<Supplier> returnSuppliers = new List<Supplier>();

                if (suppliers.Count > 0)
                {
                    // Upper limit on the number of supplier parameters, and so on OR terms, in one
                    // query.
                    const int maxInQryListSize = 1000;
                    //Segmentierung in 1000er Blöcke
                    int mod = suppliers.Count % maxInQryListSize;
                    // dif is the number of blocks, rounded up whenever a remainder exists. For
                    // 2500 suppliers, mod = 500 and dif = 2, so it becomes 3 blocks; for 2000
                    // suppliers, mod = 0 and dif stays 2.
                    int dif = suppliers.Count / maxInQryListSize;
                    if (mod > 0)
                        dif++;

                    // Maps each CompletedValue to whether its DocCount was above zero, accumulated
                    // over all blocks.
                    Dictionary<string, bool> tempDict = new Dictionary<string, bool>();
                    for (int i = 1; i <= dif; i++)
                    {
                        List<DbParameter> parameters = new List<DbParameter>();
                        string query = "SELECT CompletedValue, COUNT(DISTINCT ArchiveId) as DocCount FROM RecognitionResults WHERE Fieldname='SupplierRefId'";

                        // In workflow mode only rows with IsCompleted=1 are counted; otherwise any
                        // row whose CompletedValue is not NULL counts.
                        if (useWorkflow)
                            query += " AND IsCompleted=1";
                        else
                            query += " AND CompletedValue IS NOT NULL";

                        // start and end are 1-based positions into the list. For 2500 suppliers,
                        // block 1 covers 1..1000, block 2 covers 1001..2000, and block 3 covers
                        // 2001..2500 through the mod branch. For 2000 suppliers, block 2 takes the
                        // last branch and ends at 2000.
                        int start = 1;
                        if (dif > 1 && i > 1)
                            start = ((i - 1) * maxInQryListSize) + 1;
                        int end = (i < dif) ? maxInQryListSize * i : (mod > 0) ? ((i - 1) * maxInQryListSize) + mod : maxInQryListSize * i;
                        // Each position adds an equality test with its own parameter @supidN,
                        // where N is the 1-based position. The first test opens a parenthesis so
                        // the OR chain stays inside the AND. A three-item block reads: AND
                        // (CompletedValue=@supid1 OR CompletedValue=@supid2 OR
                        // CompletedValue=@supid3).
                        for (int j = start; j <= end; j++)
                        {
                            if (j == start)
                                query += " AND (CompletedValue=@supid" + j.ToString();
                            else
                                query += " OR CompletedValue=@supid" + j.ToString();

                            // j is 1-based, so j - 1 is the list index. The parameter name repeats
                            // the suffix used in the query text.
                            DbParameter par = Database.GetDbParameter("supid" + j.ToString(), suppliers[j - 1].CustomerSupplierNumber, DBConnection.Connection);
                            parameters.Add(par);
                        }
                        // The closing parenthesis matches the one opened at j == start. Every
                        // block holds at least one position because end is never below start, so
                        // the parenthesis is always opened.
                        query += ") GROUP BY CompletedValue;";
                        query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                        // Each block gets its own command and its own parameter list, built fresh
                        // in the loop.
                        using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                        {
                            if (parameters != null)
                            {
                                foreach (DbParameter par in parameters)
                                {
                                    cmd.Parameters.Add(par);
                                }
                            }

                            using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                            {
                                //Dictionary aller vorhandenen CustomerSupplierNumber und IsCompleted
                                while (reader.Read())
                                {
                                    var tmpName = reader["CompletedValue"];
                                    // DBNull becomes null here, so the IsNullOrEmpty check below
                                    // skips both NULL and empty values.
                                    string name = (tmpName != null && tmpName != DBNull.Value) ? tmpName.ToString() : null;
                                    if (!String.IsNullOrEmpty(name))
                                    {
                                        // The indexer replaces a key that is already present, so
                                        // a CompletedValue returned by more than one block keeps
                                        // a single entry. A number may appear twice in the input
                                        // list across different blocks.
                                        tempDict[name] = (Convert.ToInt32(reader["DocCount"]) > 0);
                                    }
                                }
                            }
                        }
                    }
                    //Erstellen der dem Profil zugehörigen Supplierliste
                    foreach (Supplier s in suppliers)
                    {
                        // ContainsKey guards the indexer, which would throw for a number the query
                        // never returned. Each supplier's CustomerSupplierNumber must be non-null,
                        // because a Dictionary rejects a null key.
                        if (tempDict.ContainsKey(s.CustomerSupplierNumber))
                        {
                            // A value that came back with DocCount 0 is in the dictionary but maps
                            // to false, so the supplier is still dropped.
                            if (tempDict[s.CustomerSupplierNumber])
                            {
                                returnSuppliers.Add(s);
                            }
                        }
                    }
                }
                return returnSuppliers;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// gibt das Datum, zu dem der Supplier das erste mal mit der an den Supplier gebundenen SchemaId verwendet 
        /// wurde, zurück
        /// </summary>
        /// <param name="supplierStatId">der Supplier, bei dem das Datum ermittelt werden soll </param>
        public virtual DateTime GetFirstTrainingDate(string supplierStatId, int profileId)
        {

            // Rejects a missing supplier number and a profile id of zero or less before any SQL
            // runs.
            if (string.IsNullOrEmpty(supplierStatId))
                throw new ArgumentNullException("supplierStatId");
            if (profileId <= 0)
                throw new ArgumentNullException("profileId");
            try
            {
                // Fallback returned when no active training file exists for this supplier and
                // profile. It is also the lowest value the SQL Server datetime type can hold.
                DateTime firstTrainDate = new DateTime(1753, 1, 1);
                // Links Fieldtable_Files to Files to Suppliers by key and takes the earliest
                // TrainingDate among active rows for this supplier number within the given
                // profile.
                String query =
                    " SELECT MIN(ft.TrainingDate) FROM Fieldtable_Files ft, Files f, Suppliers s " +
                    "WHERE ft.FileId=f.Id AND f.SupplierId=s.Id AND ft.Active=1 AND s.CustomerSupplierNumber=@supid AND f.ProfileId=@profid;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    var param = Database.GetDbParameter("supid", supplierStatId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    param = Database.GetDbParameter("profid", profileId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    // MIN over no rows still returns one row holding NULL, so ExecuteScalar gives
                    // DBNull and the fallback date stays.
                    var result = cmd.ExecuteScalarWithRetry();
                    if (result != null && result != DBNull.Value)
                        firstTrainDate = Convert.ToDateTime(result);
                }
                return firstTrainDate;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

        }

        /// <summary>
        /// fügt den übergebenen Supplier in die Datenbank hinzu
        /// </summary>
        /// <param name="supplier">einzufügender Supplier</param>
        public virtual void Insert(Supplier supplier)
        {
            if (supplier == null)
                throw new ArgumentNullException("supplier");
            // Numbers that are empty or whitespace-only are rejected here, even for sender groups,
            // whose number is replaced later.
            if (string.IsNullOrWhiteSpace(supplier.CustomerSupplierNumber))
                throw new ArgumentOutOfRangeException("supplier", "CustomerSupplierNumber is emtpy");

            // A two-statement batch: the INSERT, then SELECT scope_identity(), which returns the
            // key created by that insert in the same scope.
            string query = "INSERT INTO Suppliers " +
                "(CustomerSupplierNumber,Trained,Active,Name,Description, LastChangeOn,IgnoreWarning, DisableFreeFormRecognition, Deleted, IsSenderGroup, ParentSendergroupId, ClientId ) " +
                "VALUES (@externalNumber,@trained,@active,@name,@description,@lastChangeOn,@IgnoreWarningx, @DisableFreeFormRecognition, @Deleted, @IsSenderGroup, @ParentSendergroupId, @ClientId );" +
                "SELECT scope_identity();";

            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            try
            {
                _log.DebugFormat("Insert Supplier {0}", supplier.FullName);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    // Besides adding parameters, this call changes the supplier object before the
                    // insert: for a sender group it sets the number and ClientId, and for every
                    // supplier it sets LastChangeOn.
                    SetInsertOrUpdateParams(supplier, cmd);

                    // When the provider returns an output parameter, the new key comes back
                    // through it after ExecuteNonQuery. Otherwise the scope_identity() result is
                    // read as a scalar.
                    var outputParam = Database.GetOracleOutputParameter(DBConnection.Connection);
                    int id;
                    if (outputParam != null)
                    {
                        cmd.Parameters.Add(outputParam);
                        cmd.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(outputParam.Value);
                    }
                    else
                    {
                        // Convert.ToInt32 is used rather than a cast because scope_identity()
                        // returns a numeric value, not a boxed Int32.
                        id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }
                    supplier.Id = id;
                }
                // When a sender group is inserted, SetInsertOrUpdateParams wrote its pre-insert Id
                // as the number, for example "0". If the database then assigns Id 57, "0" differs
                // from "57", so the number is set to "57" and written by a second statement.
                if (supplier.IsSenderGroup && supplier.CustomerSupplierNumber != (supplier.Id.ToString() ?? ""))
                {
                    _log.Warn("CustomerSupplierNumber != Id for Sendergroup!");
                    supplier.CustomerSupplierNumber = supplier.Id.ToString() ?? "";
                    // UpdateSupplier runs SetInsertOrUpdateParams again, which now writes the new
                    // Id as the sender group's number.
                    UpdateSupplier(supplier);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// aktualisiert den übergebenen Supplier in der der Datenbank
        /// </summary>
        /// <param name="supplier">Supplier dessen Informationen aktualisiert werden sollen </param>
        public virtual void UpdateSupplier(Supplier supplier)
        {
            if (supplier == null)
                throw new ArgumentNullException("supplier");
            // Requires a database key greater than zero; a supplier that was never inserted is
            // rejected.
            if (supplier.Id <= 0)
                throw new ArgumentNullException("id");

            string query = "UPDATE Suppliers SET CustomerSupplierNumber=@externalNumber," +
                "Trained=@trained,Active=@active,Name=@name,Description=@description,LastChangeOn=@lastChangeOn, IgnoreWarning=@IgnoreWarningx, DisableFreeFormRecognition=@DisableFreeFormRecognition, Deleted=@Deleted, IsSenderGroup=@IsSenderGroup, ParentSendergroupId=@ParentSendergroupId, ClientId=@ClientId " +
                " WHERE Id=@id;";

            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    // The id parameter is added first, then the shared column parameters are
                    // appended by SetInsertOrUpdateParams.
                    DbParameter param = Database.GetDbParameter("id", supplier.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    SetInsertOrUpdateParams(supplier, cmd);
                    int affectedRows = cmd.ExecuteNonQueryWithRetry();
                    // Any row count other than one is only logged. The method does not throw, so
                    // the caller is not told.
                    if (affectedRows != 1)
                    {
                        _log.Error(string.Format(
                            "UpdateSupplier {0} updated {1} Rows", supplier.Id, affectedRows));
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
        /// setzt die zum Einfügen bzw. Aktualisieren in der Datenbank benötigten Command Parameter.
        /// </summary>
        /// <param name="supplier"> der einzufügende bzw. zu aktualisierende Supplier </param>
        /// <param name="cmd">der bereits initialisierte InsertCommand bzw. UpdateCommand</param>
        private void SetInsertOrUpdateParams(Supplier supplier, IDbCommand cmd)
        {
            if (supplier == null)
                throw new ArgumentNullException("supplier");

            // Sender groups take their Id as their number and end with ClientId 0, which is
            // written as NULL further down.
            if (supplier.IsSenderGroup)
            {
                supplier.CustomerSupplierNumber = supplier.Id.ToString() ?? "";
                supplier.ClientId = Client.NonClientId;
                supplier.ClientId = 0;
            }
            else
            {
                // Every supplier that is not a sender group must carry a ClientId; zero throws
                // before this method adds any parameter.
                if (supplier.ClientId == 0)
                    throw new ArgumentOutOfRangeException("supplier.ClientId", supplier.ClientId, "ClientId not set!");
            }

            // An empty or null number is stored as database NULL rather than as an empty string.
            object o = (!string.IsNullOrEmpty(supplier.CustomerSupplierNumber)) ?
                supplier.CustomerSupplierNumber : Convert.DBNull;
            DbParameter param = Database.GetDbParameter("externalNumber", o, DBConnection.Connection);
            cmd.Parameters.Add(param);

            // Trained and Active are sent as the integers 0 or 1. IgnoreWarning,
            // DisableFreeFormRecognition, Deleted and IsSenderGroup are passed as bool values.
            param = Database.GetDbParameter("trained", Convert.ToInt32(supplier.Trained),
                DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("active", Convert.ToInt32(supplier.Active),
                DBConnection.Connection);
            cmd.Parameters.Add(param);

            // Trailing spaces are removed before storing. CreateFromReader also trims on read, so
            // the round trip leaves no trailing spaces.
            o = !string.IsNullOrEmpty(supplier.Name) ? supplier.Name.TrimEnd(' ') : Convert.DBNull;
            param = Database.GetDbParameter("name", o, DBConnection.Connection);
            cmd.Parameters.Add(param);

            o = !string.IsNullOrEmpty(supplier.Comment) ? supplier.Comment : Convert.DBNull;
            param = Database.GetDbParameter("description", o, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("IgnoreWarningx", supplier.IgnoreWarning, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("DisableFreeFormRecognition", supplier.DisableFreeFormRecognition, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("Deleted", supplier.Deleted, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("IsSenderGroup", supplier.IsSenderGroup, DBConnection.Connection);
            cmd.Parameters.Add(param);

            // Zero means no parent and is stored as NULL; CreateFromReader maps NULL back to 0.
            // ClientId below uses the same convention.
            param = Database.GetDbParameter("ParentSendergroupId", (supplier.ParentSendergroupId != 0) ? supplier.ParentSendergroupId : System.DBNull.Value, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("ClientId", (supplier.ClientId != 0) ? supplier.ClientId : System.DBNull.Value, DBConnection.Connection);
            cmd.Parameters.Add(param);

            // The timestamp is written to the object as well as to the database, so the caller
            // sees the value that was stored. It is local time from DateTime.Now.
            supplier.LastChangeOn = DateTime.Now;
            param = Database.GetDbParameter("lastChangeOn", supplier.LastChangeOn, DBConnection.Connection);
            cmd.Parameters.Add(param);
        }

        /// <summary>
        /// löscht den übergebenen Supplier aus der DB
        /// </summary>
        /// <param name="supplier">der zu löschenede Supplier</param>
        public virtual void DeleteSupplier(Supplier supplier)
        {
            if (supplier == null)
                throw new ArgumentNullException("supplier");
            if (supplier.Id <= 0)
                throw new ArgumentNullException("id");
            try
            {
                // Validation happens here, and the row is removed through Delete by key.
                Delete(supplier.Id);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// löscht den Supplier mit der übergebenen Id aus der Datenbank
        /// </summary>
        /// <param name="supplierId">die Id des zu löschenden Suppliers</param>
        public virtual void Delete(int supplierId)
        {
            if (supplierId <= 0)
                throw new ArgumentNullException("supplierId");

            // Hard delete by primary key. The affected row count is not checked, so an Id with no
            // row passes silently.
            string query = "DELETE FROM Suppliers WHERE Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", supplierId, DBConnection.Connection);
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
        /// Sets only the Active column to 1; the Active property of the object in memory is not
        /// changed. There is no Id check, so the statement runs with whatever Id the object holds.
        /// </summary>
        public virtual void ActivateSupplier(Supplier supplier)
        {
            if (supplier == null)
                throw new ArgumentNullException("supplier");
            try
            {
                string query = "UPDATE Suppliers SET Active=1 WHERE id=@id;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", supplier.Id, DBConnection.Connection);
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
        /// Sets only the Active column to 0; the object's Active property keeps its previous value.
        /// </summary>
        public virtual void DeactivateSupplier(Supplier supplier)
        {
            if (supplier == null)
                throw new ArgumentNullException("supplier");
            try
            {
                string query = "UPDATE Suppliers SET Active=0 WHERE id=@id;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", supplier.Id, DBConnection.Connection);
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
        /// Writes the supplier object's own Active flag, converted to 0 or 1, to the row with the
        /// matching Id.
        /// </summary>
        private void SetActiveState(bool active, Supplier supplier)
        {
            if (supplier == null)
                throw new ArgumentNullException("supplier");
            try
            {
                string query = "UPDATE Suppliers SET Active=@active WHERE id=@id;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", supplier.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("active", Convert.ToInt32(supplier.Active), DBConnection.Connection);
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
        /// Gibt alle Supplier zurück
        /// </summary>
        /// <returns>eine500 Liste mit allen Suppliern</returns>
        public virtual List<Supplier> GetAllSuppliers(bool onlyNotDeleted = true)
        {
            List<Supplier> suppliers = null;
            // The NOLOCK table hint on SQL Server reads without taking shared locks, so rows that
            // are still being changed by other transactions can appear in the result.
            string query = "SELECT * FROM Suppliers  WITH (NOLOCK)";

            if (onlyNotDeleted)
            {
                // The trailing semicolon is added only together with the filter, so the unfiltered
                // query has none.
                query += " WHERE Deleted = 0;";
            }

            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    // Allows up to 900 seconds for a full table read.
                    cmd.CommandTimeout = 900;

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        // A query with no rows yields an empty list; null is returned only if an
                        // exception interrupts the read, and that exception is rethrown.
                        suppliers = GetSuppliers(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return suppliers;
        }

        /// <summary>
        /// Gibt alle Supplier zurück
        /// </summary>
        /// <returns>eine500 Liste mit allen Suppliern</returns>
        public virtual List<Supplier> GetAllSenderGroups(bool onlyNotDeleted = true)
        {
            List<Supplier> suppliers = null;
            // Same shape as GetAllSuppliers, limited to rows flagged as sender groups.
            string query = "SELECT * FROM Suppliers  WITH (NOLOCK) WHERE IsSenderGroup = 1";

            if (onlyNotDeleted)
            {
                query += " AND Deleted = 0;";
            }

            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    cmd.CommandTimeout = 900;

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        suppliers = GetSuppliers(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return suppliers;
        }

        /// <summary>
        /// Gibt den Supplier mit der auf das übergebene CustomerSupprlierStat gemappeten Id.
        /// </summary>
        /// <param name="supplierCustomerSupplierNumber">die CustomerSupplierNumber des zu bekommenden Suppliers</param>
        /// <returns> der Supplier mit der übergebenen CustomerSupplierNumber</returns>
        public virtual Supplier GetSupplier(string supplierCustomerSupplierNumber, int supplierClientId)
        {
            if (String.IsNullOrWhiteSpace(supplierCustomerSupplierNumber))
                throw new ArgumentNullException("supplierCustomerSupplierNumber");

            // Matches number and client exactly, with no Deleted filter, so a supplier marked as
            // deleted is still returned.
            string query = "SELECT * FROM Suppliers WITH (NOLOCK) WHERE CustomerSupplierNumber=@CustomerSupplierNumber AND ClientId=@clientId";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    cmd.CommandTimeout = 900;

                    DbParameter param = Database.GetDbParameter("CustomerSupplierNumber", supplierCustomerSupplierNumber, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("clientId", supplierClientId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        // Only the first row is used if several suppliers share the same number
                        // and client.
                        Supplier supplier = GetSupplier(reader);
                        if (supplier != null)
                            return supplier;
                    }
                    //Supplier nicht vorhanden
                    return null;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Gibt ein Liste der verwendeten Supplier Nummern Prefixe zurück
        /// </summary>
        /// <returns>Liste (IDs) der verwendeten Supplier Nummern Prefixe</returns>
        public IList<string> GetSupplierPrefixes()
        {
            try
            {
                // The cast to NVARCHAR(1) keeps only the first character of each number, and
                // DISTINCT collapses them. For example, "K100", "K200" and "L5" give "K" and "L".
                // There is no Deleted filter.
                string query = "SELECT DISTINCT CAST(CustomerSupplierNumber AS NVARCHAR(1)) FROM Suppliers";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        List<string> ids = new List<string>();
                        
                        while (reader.Read())
                        {
                            // A NULL number gives DBNull, whose ToString() is an empty string, so
                            // it shows up as "".
                            ids.Add(reader[0].ToString());
                        }
                        return ids;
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
        /// Gibt den Supplier mit der Id zurück
        /// </summary>
        /// <param name="supplierId">die Id des zu bekommenden Suppliers</param>
        /// <returns> der Supplier mit der übergebenen Id</returns>
        public virtual Supplier GetSupplier(int supplierId, bool onlyNotDeleted = true)
        {
            if (supplierId <= 0)
                throw new ArgumentOutOfRangeException("supplierId", supplierId, "supplierId muss größer 0 sein!");

            // With onlyNotDeleted left at its default of true, a supplier marked as deleted is not
            // found and null is returned.
            string query = "SELECT * FROM Suppliers WITH (NOLOCK) WHERE Id=@supplierId";
            if (onlyNotDeleted)
            {
                query += " AND Deleted = 0;";
            }

            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("supplierId", supplierId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        Supplier supplier = GetSupplier(reader);
                        if (supplier != null)
                            return supplier;
                    }
                    //Supplier mit geforderter Id nicht vorhanden
                    return null;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Exact name match among non-deleted sender groups. It returns the first row when several
        /// match and null when none does.
        /// </summary>
        public  Supplier GetSenderGroupSupplierByName(string supplierGroupName)
        {
                        try
            {
                string query = "SELECT * FROM Suppliers WITH(NOLOCK) WHERE Name=@supplierGroupNameX AND Deleted=0 AND IsSenderGroup=1;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("supplierGroupNameX", supplierGroupName, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        Supplier supplier = GetSupplier(reader);
                        if (supplier != null)
                            return supplier;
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
        /// Sender-group numbers equal their Id as text, as set by SetInsertOrUpdateParams, so a
        /// group with Id 57 is found by "57".
        /// </summary>
        public  Supplier GetSenderGroupSupplierByNumber(string supplierGroupNumber)
        {
            try
            {
                string query = "SELECT * FROM Suppliers WITH(NOLOCK) WHERE CustomerSupplierNumber=@supplierGroupNumberX AND Deleted=0 AND IsSenderGroup=1;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("supplierGroupNumberX", supplierGroupNumber, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        Supplier supplier = GetSupplier(reader);
                        if (supplier != null)
                            return supplier;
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
        /// Erzeugt einen Supplier anhand der Werde des DataReaders
        /// </summary>
        /// <param name="dataReader">DataReader mit auf dem Supplier zugeschnittenen Abfrageergebnis</param>
        /// <returns>Supplier zugehörig zum Reader</returns>
        private Supplier CreateFromReader(IDataReader dataReader)
        {
            // All column reads go through the IDataReaderExtender built around the current reader.
            // The defaults below mirror the NULL rules that SetInsertOrUpdateParams uses when
            // writing.
            IDataReaderExtender reader = new IDataReaderExtender(dataReader, true);
            Supplier supplier = new Supplier();
            supplier.IsDummy = false;
            object temp = reader["Id"];
            // A NULL key becomes -1, a value no stored row can have given the Id checks elsewhere
            // in this class.
            supplier.Id = (temp != null && temp != DBNull.Value) ? Convert.ToInt32(temp) : -1;

            temp = reader["Name"];
            // TrimEnd() with no arguments removes all trailing whitespace, not only spaces.
            supplier.Name = (temp != null && temp != DBNull.Value) ? temp.ToString().TrimEnd() : null;

            temp = reader["CustomerSupplierNumber"];
            supplier.CustomerSupplierNumber = (temp != null && temp != DBNull.Value) ? temp.ToString().TrimEnd() : null;

            temp = reader["Active"];
            supplier.Active = temp != null && temp != DBNull.Value && Convert.ToBoolean(temp);

            temp = reader["Description"];
            supplier.Comment = (temp != null && temp != DBNull.Value) ? temp.ToString().TrimEnd() : null;

            temp = reader["Trained"];
            supplier.Trained = temp != null && temp != DBNull.Value && Convert.ToBoolean(temp);

            temp = reader["LastChangeOn"];
            // A NULL timestamp becomes DateTime.MinValue.
            supplier.LastChangeOn = (temp != null && temp != DBNull.Value) ? Convert.ToDateTime(temp) : DateTime.MinValue;

            temp = reader["Deleted"];
            supplier.Deleted = temp != null && temp != DBNull.Value && Convert.ToBoolean(temp);

            temp = reader["IgnoreWarning"];
            // Goes through the string form, where Convert.ToBoolean accepts "True" or "False" in
            // any letter case. A bool column value converts to exactly that text.
            supplier.IgnoreWarning = temp != null && temp != DBNull.Value && Convert.ToBoolean(temp.ToString());

            temp = reader["DisableFreeFormRecognition"];
            supplier.DisableFreeFormRecognition = temp != null && temp != DBNull.Value && Convert.ToBoolean(temp.ToString());

            temp = reader["IsSenderGroup"];
            supplier.IsSenderGroup = temp != null && temp != DBNull.Value && Convert.ToBoolean(temp);

            temp = reader["ParentSendergroupId"];
            // NULL becomes 0, the same value that SetInsertOrUpdateParams writes back as NULL.
            supplier.ParentSendergroupId = (temp != null && temp != DBNull.Value) ? Convert.ToInt32(temp) : 0;

            temp = reader["ClientId"];
            supplier.ClientId = (temp != null && temp != DBNull.Value) ? Convert.ToInt32(temp) : 0;

            return supplier;
        }

        /// <summary>
        /// Liefert alle zum übergebenen DataReader gehörenden Supplier
        /// </summary>
        /// <param name="reader">DataReader im dessen Result-Set Supplier vorhanden sind</param>
        /// <returns>Liste von Suppliern</returns>
        private List<Supplier> GetSuppliers(IDataReader reader)
        {
            // Reads every remaining row; with no rows the list is empty, never null.
            List<Supplier> suppliers = new List<Supplier>();
            while (reader.Read())
            {
                Supplier supplier = CreateFromReader(reader);
                suppliers.Add(supplier);
            }
            return suppliers;
        }

        /// <summary>
        /// Liefert einen Supplier gehörenden zum übergebenen DataReader
        /// </summary>
        /// <param name="reader">DataReader im dessen Result-Set ein Supplier vorhanden ist</param>
        /// <returns>zugehöriger Supplier oder null wenn kein Element im Set vorhanden</returns>
        private Supplier GetSupplier(IDataReader reader)
        {
            // Returns on the first row and leaves any further rows unread. The caller's using
            // block disposes the reader.
            while (reader.Read())
            {
                Supplier supplier = CreateFromReader(reader);
                return supplier;
            }
            return null;
        }

        /// <summary>
        /// Holt den Supplier aus der DB
        /// </summary>
        /// <param name="supplier">zu überschreibender Supplier</param>
        public virtual void GetSupplier(Supplier supplier)
        {
            // Refreshes the given object in place from its stored row. An Id of zero or less
            // throws ArgumentOutOfRangeException from the lookup.
            if (supplier == null)
                throw new ArgumentNullException("supplier");
            // Uses the default onlyNotDeleted = true, so a supplier marked as deleted counts as
            // missing and the exception below is thrown.
            Supplier s = GetSupplier(supplier.Id);
            if (s == null)
            {
                string error = string.Format("Supplier mit der Id {0} existiert nicht mehr in der DB", supplier.Id);
                throw new OperationCanceledException(error);
            }

            // Only these fields are copied. Id, ClientId, Deleted, IgnoreWarning and LastChangeOn
            // keep whatever the caller's object held.
            supplier.Active = s.Active;
            supplier.Comment = s.Comment;
            supplier.CustomerSupplierNumber = s.CustomerSupplierNumber;
            supplier.Name = s.Name;
            supplier.Trained = s.Trained;
            supplier.DisableFreeFormRecognition = s.DisableFreeFormRecognition;

            supplier.IsSenderGroup = s.IsSenderGroup;
            supplier.ParentSendergroupId = s.ParentSendergroupId;

            // CreateFromReader always sets IsDummy to false, so the refreshed object ends with
            // IsDummy false.
            supplier.IsDummy = s.IsDummy;
        }

        #region supplierTableFunctions
        /// <summary>
        /// allgemein Funktion zum Lesen der Normzeichenfkt.-tabellen
        /// </summary>
        /// <param name="profileId">Id des Profils</param>
        /// <param name="tableType">Typ des Supplier-Tab.</param>
        /// <returns>List mit Values</returns>
        public virtual List<string> ReadFromSupplierTable(int profileId, SupplierTableType tableType)
        {
            // An unknown table type throws in GetTableName before any SQL is built. The table name
            // is concatenated into the query, and it only ever comes from the three fixed names in
            // that switch.
            string table = GetTableName(tableType);
            List<string> allValues = new List<string>();
            //Select-Stmt
            String query = "SELECT Value FROM " + table + " WHERE ProfileId=@profid;";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    var param = Database.GetDbParameter("profid", profileId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader dataReader = cmd.ExecuteReaderWithRetry())
                    {
                        while (dataReader.Read())
                        {
                            // A NULL Value gives DBNull, whose ToString() is an empty string, so
                            // such rows appear as "".
                            allValues.Add(dataReader[0].ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
            return allValues;
        }

        /// <summary>
        /// ermittelt den Tabellennamen nu dem übergebenen Typ
        /// </summary>
        private string GetTableName(SupplierTableType tableType)
        {
            string table;
            // Each SupplierTableType member maps to one fixed table name; any other value,
            // including the default, throws InvalidOperationException.
            switch (tableType)
            {
                case SupplierTableType.priorizedSupplier:
                    table = "S_PriorizedSupplierNumbers";
                    break;
                case SupplierTableType.badSupplier:
                    table = "S_BadSupplierNumbers";
                    break;
                case SupplierTableType.badTexts:
                    table = "S_BadTexts";
                    break;
                default:
                    throw new InvalidOperationException("Bitte Typ übergeben");
            }
            return table;
        }

        /// <summary>
        /// allgemeine Funktion zum Schreiben in die Tabellen der Normzeichenfunktion
        /// </summary>
        /// <param name="profileId">Id des aktuellen Profiles</param>
        /// <param name="values">Values für den angegebenen Typ</param>
        /// <param name="tableType">Typ der Supplier-Tabelle</param>
        public virtual void WriteInSupplierTable(int profileId, List<string> values, SupplierTableType tableType)
        {
            string table = GetTableName(tableType);
            try
            {
                //lösche alte Werte
                string update = "Delete from " + table + " where ProfileId=@profid";
                // Replaces the profile's whole list: all existing rows are deleted first, and then
                // the new values are inserted.
                update = Database.AdjustSqlCommandForOracle(update, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(update, DBConnection.Connection))
                {
                    var param = Database.GetDbParameter("profid", profileId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    cmd.ExecuteNonQueryWithRetry();
                }
                //schreibe neue Werte
                string query = "Insert Into " + table + " (Value,ProfileId) VALUES (@supvalue, @profid);";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                // Runs one insert per value with a new command each time; duplicates are inserted
                // as given. An empty list leaves the profile with no rows. A null list throws only
                // after the delete has already run.
                foreach (string newValue in values)
                {
                    using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                    {
                        var param = Database.GetDbParameter("profid", profileId, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                        param = Database.GetDbParameter("supvalue", newValue, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQueryWithRetry();
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Keeps one bad-company row per profile by deleting the existing rows before the insert. A
        /// null company throws at the first property read, after the delete has run.
        /// </summary>
        public virtual void WriteBadCompany(int profileId, BadCompany company)
        {
            try
            {
                //lösche alte Werte
                string update = "Delete from Supplier_BadCompanies where ProfileId=@profid";
                update = Database.AdjustSqlCommandForOracle(update, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(update, DBConnection.Connection))
                {
                    var param = Database.GetDbParameter("profid", profileId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    cmd.ExecuteNonQueryWithRetry();
                }
                //schreibe neue Werte
                string query = "Insert Into Supplier_BadCompanies (Name,Zip,City,HouseNumber,Street,ProfileId) VALUES (@supname, @supzip, @supcity, @subhousenum, @supstreet, @profid);";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                object value = null;
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    var param = Database.GetDbParameter("profid", profileId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    // Only null fields become database NULL; empty strings are stored as empty
                    // strings.
                    value = (company.Name != null) ? company.Name : System.Convert.DBNull;
                    param = Database.GetDbParameter("supname", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    value = (company.Street != null) ? company.Street : System.Convert.DBNull;
                    param = Database.GetDbParameter("supstreet", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    value = (company.Zip != null) ? company.Zip : System.Convert.DBNull;
                    param = Database.GetDbParameter("supzip", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    value = (company.City != null) ? company.City : System.Convert.DBNull;
                    param = Database.GetDbParameter("supcity", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    value = (company.HouseNum != null) ? company.HouseNum : System.Convert.DBNull;
                    param = Database.GetDbParameter("subhousenum", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        public virtual BadCompany GetBadCompany(int profileId)
        {
            try
            {
                // The object is created before the query, but it is returned only when a row
                // exists; otherwise the method returns null.
                var comp = new BadCompany();
                string query = "Select * From Supplier_BadCompanies where ProfileId = @profid;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    var param = Database.GetDbParameter("profid", profileId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader dataReader = cmd.ExecuteReaderWithRetry())
                    {
                        while (dataReader.Read())
                        {
                            // Each NULL column becomes an empty string, so a returned object never
                            // holds null fields.
                            comp.Name = (dataReader["Name"] != null && dataReader["Name"].GetType() != typeof(DBNull)) ? dataReader["Name"].ToString() : "";
                            comp.City = (dataReader["City"] != null && dataReader["City"].GetType() != typeof(DBNull)) ? dataReader["City"].ToString() : "";
                            comp.HouseNum = (dataReader["HouseNumber"] != null && dataReader["HouseNumber"].GetType() != typeof(DBNull)) ? dataReader["HouseNumber"].ToString() : "";
                            comp.Street = (dataReader["Street"] != null && dataReader["Street"].GetType() != typeof(DBNull)) ? dataReader["Street"].ToString() : "";
                            comp.Zip = (dataReader["Zip"] != null && dataReader["Zip"].GetType() != typeof(DBNull)) ? dataReader["Zip"].ToString() : "";
                            // Returns on the first row; any further rows for the same profile are
                            // ignored.
                            return comp;
                        }
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Erstellt eine Liste von RoutedSupplier
        /// </summary>
        /// <param name="reader">der gefüllte DataReader </param>
        /// <returns>Liste von RoutedSupplier</returns>
        private List<RoutedSupplier> GetRoutedSuppliers(IDataReader reader)
        {
            // Reads every remaining row into the list; with no rows the list is empty.
            List<RoutedSupplier> route = new List<RoutedSupplier>();
            while (reader.Read())
            {
                RoutedSupplier current = CreateRoutedSupplierFromReader(reader);
                route.Add(current);
            }

            return route;
        }

        /// <summary>
        /// Returns the first row mapped, or null when the reader has no rows.
        /// </summary>
        private RoutedSupplier GetRoutedSupplier(IDataReader reader)
        {
            while (reader.Read())
            {
                RoutedSupplier current = CreateRoutedSupplierFromReader(reader);
                return current;
            }

            return null;
        }

        private RoutedSupplier CreateRoutedSupplierFromReader(IDataReader reader)
        {
            RoutedSupplier current = new RoutedSupplier();
            var temp = reader["Id"];
            // NULL Id becomes -1; NULL text columns become "", and NULL ProfileId or ReleaseId
            // become 0.
            current.Id = (temp != null && temp != DBNull.Value) ? Convert.ToInt32(temp) : -1;
            current.RouteFrom = (reader["RouteFrom"] != null && reader["RouteFrom"].GetType() != typeof(DBNull)) ? reader["RouteFrom"].ToString() : "";
            current.RouteTo = (reader["RouteTo"] != null && reader["RouteTo"].GetType() != typeof(DBNull)) ? reader["RouteTo"].ToString() : "";
            current.RouteFromName = (reader["RouteFromName"] != null && reader["RouteFromName"].GetType() != typeof(DBNull)) ? reader["RouteFromName"].ToString() : "";
            current.RouteToName = (reader["RouteToName"] != null && reader["RouteToName"].GetType() != typeof(DBNull)) ? reader["RouteToName"].ToString() : "";
            // The value is converted to text and parsed back with Convert.ToInt32, which accepts
            // any provider numeric type whose text form is an integer.
            current.ProfileId = (reader["ProfileId"] != null && reader["ProfileId"].GetType() != typeof(DBNull)) ? Convert.ToInt32(reader["ProfileId"].ToString()) : 0;
            current.Active = (reader["Active"] != null && reader["Active"].GetType() != typeof(DBNull)) && Convert.ToBoolean(reader["Active"]);
            current.ReleaseId = (reader["ReleaseId"] != null && reader["ReleaseId"].GetType() != typeof(DBNull)) ? Convert.ToInt32(reader["ReleaseId"].ToString()) : 0;

            return current;
        }

        /// <summary>
        /// Gibt alle RoutedSupplier zurück
        /// </summary>
        /// <returns>eine500 Liste mit allen RoutedSuppliern</returns>
        public virtual List<RoutedSupplier> GetRoutedSuppliers(int profileId)
        {
            try
            {
                // Returns only active routes for the profile.
                string query = "Select * From S_RoutedSuppliers where ProfileId = @profid and Active=1;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("profid", profileId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        // Returning from inside the using blocks disposes both the reader and the
                        // command after the list is built.
                        return GetRoutedSuppliers(reader);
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
        /// Fügt den übergebenen RoutedSupplier in die Datenbank hinzu
        /// </summary>
        /// <param name="routedSupplier">einzufügender RoutedSupplier</param>
        public virtual void InsertRoutedSupplier(RoutedSupplier routedSupplier)
        {
            // Same two-statement insert pattern as Insert: the row first, then SELECT
            // scope_identity() for the new key.
            string query = "INSERT INTO S_RoutedSuppliers" +
                "(RouteTo,RouteFrom,RouteToName,RouteFromName,Active,ReleaseId,ProfileId)" +
                "VALUES (@routeto,@routefrom,@routetoname,@routefromname,@active,@relid,@profid);" +
                "SELECT scope_identity();";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            // Keeps -1 only if an exception is thrown before the key is read, and that exception
            // is rethrown.
            int id = -1;
            try
            {
                object value = null;
                DbParameter param = null;
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    // Empty or null route strings are stored as database NULL; this applies to all
                    // four text columns.
                    value = (!String.IsNullOrEmpty(routedSupplier.RouteTo)) ?
                            routedSupplier.RouteTo : System.Convert.DBNull;

                    param = Database.GetDbParameter("routeto", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    value = (!String.IsNullOrEmpty(routedSupplier.RouteFrom)) ?
                        routedSupplier.RouteFrom : System.Convert.DBNull;

                    param = Database.GetDbParameter("routefrom", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    value = (!String.IsNullOrEmpty(routedSupplier.RouteFromName)) ?
                        routedSupplier.RouteFromName : System.Convert.DBNull;

                    param = Database.GetDbParameter("routefromname", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    value = (!String.IsNullOrEmpty(routedSupplier.RouteToName)) ?
                            routedSupplier.RouteToName : System.Convert.DBNull;

                    param = Database.GetDbParameter("routetoname", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("active", Convert.ToInt32(routedSupplier.Active),
                        DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    //Id der aktuell isntallierten Core-Version
                    if (routedSupplier.ReleaseId > 0)
                    {
                        // A ReleaseId of zero or less is stored as NULL; the else branch below
                        // writes it.
                        param = Database.GetDbParameter("relid", Convert.ToInt32(routedSupplier.ReleaseId), DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    else
                    {
                        param = Database.GetDbParameter("relid", System.Convert.DBNull, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    //Profil welchem der RoutedSupplier zugeordnet ist
                    param = Database.GetDbParameter("profid", Convert.ToInt32(routedSupplier.ProfileId),
                        DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // Same key retrieval as Insert: an output parameter when the provider supplies
                    // one, otherwise the scalar result.
                    var outputParam = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (outputParam != null)
                    {
                        cmd.Parameters.Add(outputParam);
                        cmd.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(outputParam.Value);
                    }
                    else
                    {
                        id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }
                    routedSupplier.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Aktualisiert den übergebenen RoutedSupplier
        /// </summary>
        /// <param name="routedSupplier">zu aktualisierender RoutedSupplier</param>
        public virtual void UpdateRoutedSupplier(RoutedSupplier routedSupplier)
        {
            // Requires a stored key greater than zero. A null routedSupplier throws
            // NullReferenceException here, before any SQL is built.
            if (routedSupplier.Id <= 0)
                throw new ArgumentNullException("routedSupplier id");

            // Overwrites every column of the row matched by Id, using the same NULL rules as
            // InsertRoutedSupplier.
            string query = "UPDATE S_RoutedSuppliers SET RouteTo=@routeto,RouteFrom=@routefrom,RouteToName=@routetoname,RouteFromName=@routefromname,Active=@active,ReleaseId=@relid,ProfileId=@profid WHERE Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            try
            {
                DbParameter param = null;
                object value = null;

                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    param = Database.GetDbParameter("id", routedSupplier.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    value = (!String.IsNullOrEmpty(routedSupplier.RouteTo)) ?
                    routedSupplier.RouteTo : System.Convert.DBNull;

                    param = Database.GetDbParameter("routeto", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    value = (!String.IsNullOrEmpty(routedSupplier.RouteFrom)) ?
                        routedSupplier.RouteFrom : System.Convert.DBNull;

                    param = Database.GetDbParameter("routefrom", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    value = (!String.IsNullOrEmpty(routedSupplier.RouteFromName)) ?
                        routedSupplier.RouteFromName : System.Convert.DBNull;

                    param = Database.GetDbParameter("routefromname", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    value = (!String.IsNullOrEmpty(routedSupplier.RouteToName)) ?
                            routedSupplier.RouteToName : System.Convert.DBNull;

                    param = Database.GetDbParameter("routetoname", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("active", Convert.ToInt32(routedSupplier.Active),
                        DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    if (routedSupplier.ReleaseId > 0)
                    {
                        param = Database.GetDbParameter("relid", Convert.ToInt32(routedSupplier.ReleaseId), DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    else
                    {
                        param = Database.GetDbParameter("relid", System.Convert.DBNull, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }

                    param = Database.GetDbParameter("profid", Convert.ToInt32(routedSupplier.ProfileId),
                        DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // The affected row count is not checked, so an Id with no row passes silently.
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
        /// Löscht den übergebenen RoutedSupplier aus der Datenbank
        /// </summary>
        /// <param name="routedSupplier">zu löschender RoutedSupplier</param>
        public virtual void DeleteRoutedSupplier(RoutedSupplier routedSupplier)
        {
            // Unlike most methods here, exceptions are rethrown without being logged.
            try
            {
                string query = "Delete From S_RoutedSuppliers where Id=@id;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", routedSupplier.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gibt alle RoutedSupplier zurück zurück, für welcher der übergebene RouteTo verwendet wird
        /// </summary>
        /// <returns>die Liste mit RoutedSuppliern für den übergebenen RouteTo</returns>
        public virtual List<RoutedSupplier> GetRoutedSuppliersByRouteTo(string routeTo, int profileId)
        {
            try
            {
                // Returns active and inactive routes alike for the profile and target.
                string query = "Select * From S_RoutedSuppliers where ProfileId = @profid and RouteTo=@routsupname;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("profid", profileId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("routsupname", routeTo, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetRoutedSuppliers(reader);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gibt den aktiven RoutedSupplier für den übergebenen RouteFrom zurück.
        /// Jeder RouteFrom <-> Profil darf nur einmal vorkommen!
        /// </summary>
        /// <returns> der RoutedSupplier für den übergebenen RouteFrom </returns>
        public virtual RoutedSupplier GetActiveRoutedSupplierByRouteFrom(string routeFrom, int profileId)
        {
            try
            {
                // Only active routes count. If several rows match, GetRoutedSupplier returns the
                // first and ignores the rest.
                string query = "Select * From S_RoutedSuppliers where ProfileId = @profid and RouteFrom=@routsupname and Active = 1;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("profid", profileId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("routsupname", routeFrom, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetRoutedSupplier(reader);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public virtual int GetSupplierIdFromArchiveId(string archiveId, int profileId)
        {
            try
            {
                // Looks up the document only by its Id; profileId is not part of the filter.
                string query = "SELECT SupplierId FROM Documents WITH (NOLOCK)WHERE Id=@archid";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("archid", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            object value = reader[0];
                            // The (int) cast unboxes the value, so the provider must return the
                            // column as a boxed Int32. NULL or no row gives -1.
                            return (value != null && value.GetType() != typeof(DBNull)) ? (int)value : -1;
                        }
                    }
                }
                return -1;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Same insert-then-scope_identity pattern as Insert, writing the new key back to
        /// supplierOcrType.Id.
        /// </summary>
        public virtual void InsertOcrType(SupplierOcrType supplierOcrType)
        {
            string query = "INSERT INTO SupplierOcrTypes" +
                "(SupplierId,OcrType)" +
                "VALUES (@supplierId,@ocrType);" +
                "SELECT scope_identity();";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            int id = -1;
            try
            {
                DbParameter param = null;
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    param = Database.GetDbParameter("supplierId", supplierOcrType.SupplierId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // The enum is stored as its member name. CreateSupplierOcrTypeFromReader
                    // parses that name back with Enum.Parse.
                    param = Database.GetDbParameter("ocrType", supplierOcrType.OcrType.ToString(), DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // Same key retrieval as Insert: an output parameter when the provider supplies
                    // one, otherwise the scalar result.
                    var outputParam = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (outputParam != null)
                    {
                        cmd.Parameters.Add(outputParam);
                        cmd.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(outputParam.Value);
                    }
                    else
                        id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());

                    supplierOcrType.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public virtual void DeleteSupplierOcrType(SupplierOcrType supplierOcrType)
        {
            if (supplierOcrType == null)
                throw new ArgumentNullException("supplierOcrType");

            // Requires a stored key greater than zero before deleting.
            if (supplierOcrType.Id <= 0)
                throw new ArgumentNullException("id");

            string query = "DELETE FROM SupplierOcrTypes WHERE Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", supplierOcrType.Id, DBConnection.Connection);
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

        public virtual void UpdateSupplierOcrType(SupplierOcrType supplierOcrType)
        {
            if (supplierOcrType == null)
                throw new ArgumentNullException("supplierOcrType");

            // Validates SupplierId, while the row itself is matched by Id, which is passed as
            // given.
            if (supplierOcrType.SupplierId <= 0)
                throw new ArgumentNullException("id");

            // Rewrites both the owning supplier and the OCR type of the row with the given Id.
            string query = "UPDATE SupplierOcrTypes SET SupplierId=@supplierId,OcrType=@ocrType WHERE Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

            try
            {
                DbParameter param = null;
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    param = Database.GetDbParameter("id", supplierOcrType.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("supplierId", supplierOcrType.SupplierId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("ocrType", supplierOcrType.OcrType.ToString(), DBConnection.Connection);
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

        public virtual SupplierOcrType GetSupplierOcrType(Supplier supplier)
        {
            if (supplier == null)
                throw new ArgumentNullException("supplier");

            if (supplier.Id <= 0)
                throw new ArgumentNullException("Id");

            // Looks up by the supplier's key; GetSupplierOcrType(reader) returns the first match
            // or null.
            string query = "Select Id,SupplierId,OcrType from SupplierOcrTypes WHERE SupplierId=@id;";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", supplier.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetSupplierOcrType(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        private SupplierOcrType CreateSupplierOcrTypeFromReader(IDataReader reader)
        {
            SupplierOcrType supplierOcrType = new SupplierOcrType();
            supplierOcrType.Id = reader.GetFromReader<int>("Id");
            // Enum.Parse throws ArgumentException when the stored text is not a member name of
            // OcrType, which makes any such row unreadable.
            supplierOcrType.OcrType = (OcrType)Enum.Parse(typeof(OcrType), reader.GetFromReader<string>("OcrType"));
            supplierOcrType.SupplierId = reader.GetFromReader<int>("SupplierId");

            return supplierOcrType;
        }

        /// <summary>
        /// Reads every remaining row into a list; with no rows the list is empty.
        /// </summary>
        private List<SupplierOcrType> GetSupplierOcrTypes(IDataReader reader)
        {
            List<SupplierOcrType> supplierOcrTypes = new List<SupplierOcrType>();
            while (reader.Read())
            {
                SupplierOcrType currentSupplierOct = CreateSupplierOcrTypeFromReader(reader);
                supplierOcrTypes.Add(currentSupplierOct);
            }
            return supplierOcrTypes;
        }

        /// <summary>
        /// Returns the first row mapped, or null when no row exists for the supplier.
        /// </summary>
        private SupplierOcrType GetSupplierOcrType(IDataReader reader)
        {
            while (reader.Read())
            {
                SupplierOcrType supplierOcrType = CreateSupplierOcrTypeFromReader(reader);
                return supplierOcrType;
            }
            return null;
        }

        public virtual void EnableAllSupplierWarnings()
        {
            try
            {
                // Clears the flag on every supplier row, with no filter.
                string query = "Update Suppliers set IgnoreWarning = 0;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    cmd.ExecuteNonQueryWithRetry();
                }

                // Runs as a separate statement. If it fails, the Suppliers update above has
                // already been applied.
                query = "Update TrainingMonitorStatistics set IgnoreSupplierWarning = 0;";
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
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

        public virtual void DeleteEmptySendergroups()
        {
            _log.InfoFormat("DeleteEmptySendergroups");
            // Deletes sender groups that no row names as its parent. The IS NOT NULL filter in the
            // subquery matters: a NULL inside a NOT IN list makes every comparison unknown, and
            // then no row would be deleted.
            string query = "DELETE FROM Suppliers WHERE IsSenderGroup = 1 AND Id NOT IN (SELECT DISTINCT ParentSendergroupId FROM Suppliers WITH (NOLOCK) WHERE ParentSendergroupId IS NOT NULL)";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    // Allows up to 900 seconds for the delete.
                    cmd.CommandTimeout = 900;
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public virtual bool SetParentSendergroupId(int supplierId, int parentSendergroupId)
        {
            // Both ids must be greater than zero.
            if (supplierId <= 0)
                throw new ArgumentNullException("supplierId");
            if (parentSendergroupId <= 0)
                throw new ArgumentNullException("parentSendergroupId");

            string query = "UPDATE Suppliers SET ParentSendergroupId=@parentSendergroupId WHERE Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", supplierId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    param = Database.GetDbParameter("parentSendergroupId", parentSendergroupId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    int affectedRows = cmd.ExecuteNonQueryWithRetry();
                    // Returns true only when exactly one row was updated, so an unknown supplierId
                    // gives false.
                    return (affectedRows == 1);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public virtual int DeleteSuppliersForClient(int clientId)
        {
            if (clientId <= 0)
                throw new ArgumentNullException("clientId");

            // Deletes every supplier of the client in one statement, including sender-group
            // members and deleted rows.
            string query = "DELETE FROM Suppliers WHERE ClientId=@clientId;";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    cmd.CommandTimeout = 900;
                    DbParameter param = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    // Returns the number of rows deleted.
                    return cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<Supplier> GetSuppliersBySenderGroup(int groupId)
        {
            List<Supplier> suppliers = null;
            string query;
            // A positive groupId lists that group's members. Zero or less lists every row without
            // a parent, which includes sender groups themselves; there is no Deleted filter in
            // either case.
            if (groupId > 0)
            {
                query = "SELECT * FROM Suppliers WITH (NOLOCK) WHERE ParentSendergroupId = @idx";
            }
            else
            {
                query = "SELECT * FROM Suppliers WITH (NOLOCK) WHERE ParentSendergroupId IS NULL";
            }
                        
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    // The parameter is added only when the query text contains @idx.
                    if (groupId > 0)
                    {
                        DbParameter param = Database.GetDbParameter("idx", groupId, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }                    

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        suppliers = GetSuppliers(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return suppliers;
        }

        public void CreateSenderGroups(int profileId)
        {
            // Runs a stored procedure by name; procedure calls are not passed through
            // AdjustSqlCommandForOracle.
            using (IDbCommand cmd = Statics.GetCommand("sp_CreateSenderGroupsForExternalNumber", DBConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // A CommandTimeout of 0 lets the command wait without a time limit. This method
                // has no catch, so errors reach the caller unlogged.
                cmd.CommandTimeout = 0;
                DbParameter param = Database.GetDbParameter("profileId", profileId, DBConnection.Connection);
                cmd.Parameters.Add(param);
                cmd.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Runs two phases, each in its own try block. Errors are logged and not rethrown, and a
        /// failure in phase one stops the rest of that phase but still lets phase two run. A
        /// SqlException is logged as a warning together with the text of the statement that failed.
        /// </summary>
        public void CleanupSuppliers()
        {
            // Holds the text of the current statement so the catch blocks can log the one that
            // failed.
            string query = string.Empty;
            try
            {
                // Nun werden die Lieferanten/Adressen, die zu keinen Abfsendergruppenmitgliedern gehören UND keine Clients sind und auch nicht mehr in den AddressMappings auftauchen, gelöscht
                query = "DELETE FROM Suppliers WHERE (IsSenderGroup = 0) AND (ClientId IS NULL OR Clientid < 1) AND Id NOT IN (SELECT DISTINCT Supplierid FROM AddressMappings WITH (NOLOCK) WHERE Supplierid IS NOT NULL);";
                // Step one removes, at once, ordinary suppliers that have no client and no address
                // mapping; they skip the deleted-marking stage that follows.
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    RetryOptions retry = new RetryOptions();
                    // Raises the retry time limit to 300000 ms for this statement; every statement
                    // in this method does the same.
                    retry.SetMaxTimeoutInMS(300000); // 5 min
                    int result = cmd.ExecuteNonQueryWithRetry(retry);
                }

                // Zunächst also alle Clients und Sendergruppenmitglieder inaktiv bzw. gelöscht markieren, die nicht mehr in der AddressMappings auftauchen
                query = "UPDATE Suppliers SET Deleted = 1, Active = 0, Description = 'Der Absender ist nicht mehr in der Buchhaltung vorhanden!', LastChangeOn = GETDATE() WHERE IsSenderGroup = 0 AND (Deleted = 0 OR Active = 1) AND Id NOT IN (SELECT DISTINCT Supplierid FROM AddressMappings WITH (NOLOCK) WHERE Supplierid IS NOT NULL);";
                // Step two marks every remaining unmapped ordinary supplier as deleted and
                // inactive. It also sets LastChangeOn to the server time, which starts the 93-day
                // clock used by step three.
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    RetryOptions retry = new RetryOptions();
                    retry.SetMaxTimeoutInMS(300000); // 5 min
                    int result = cmd.ExecuteNonQueryWithRetry(retry);
                }

                // Nun die nicht mehr benutzen Clients/Sendergruppenmitglieder entfernen
                query = "DELETE FROM Suppliers WHERE IsSenderGroup = 0 AND Deleted=1 AND [LastChangeOn] < @lastChangeOnMax;";
                // Step three deletes ordinary suppliers that were marked as deleted and not
                // changed for 93 days.
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    // Rows older than 93 days before now qualify. A supplier marked on day D is
                    // deleted by a run on day D+94, whose cutoff is D+1, but not by a run on day
                    // D+50.
                    var lastChangeOnMax = DateTime.Now.AddDays(-93);
                    DbParameter param = Database.GetDbParameter("lastChangeOnMax", lastChangeOnMax, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    RetryOptions retry = new RetryOptions();
                    retry.SetMaxTimeoutInMS(300000); // 5 min
                    int result = cmd.ExecuteNonQueryWithRetry(retry);
                }

                // Suppliers to SenderGroups, die schon deleted sind noch auf NULL setzen, damit sie bei den Deletes nacher sicher gelöscht werden können
                query = "UPDATE Suppliers SET ParentSendergroupId = NULL WHERE Deleted = 1 AND ParentSendergroupId IS NOT NULL AND IsSenderGroup = 0";
                // Step four detaches deleted ordinary suppliers from their sender groups. After
                // this, the membership subqueries in phase two no longer see them as members.
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    var lastChangeOnMax = DateTime.Now.AddDays(-93);
                    DbParameter param = Database.GetDbParameter("lastChangeOnMax", lastChangeOnMax, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    RetryOptions retry = new RetryOptions();
                    retry.SetMaxTimeoutInMS(300000); // 5 min
                    int result = cmd.ExecuteNonQueryWithRetry(retry);
                }
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                // Logs the exception together with the failing statement and carries on; the
                // method does not rethrow.
                _log.Warn(e + " " + query);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            // Phase two brings sender-group rows in line with the membership that phase one left
            // behind.
            try
            {
                // Und nun müssen wir uns auch um die SenderGruppen kümmern, die wir irgendwann mal angelegt hatten
                query = "UPDATE [dbo].[Suppliers] SET Deleted = 1 WHERE Deleted = 0 AND IsSenderGroup = 1 AND Id NOT IN(SELECT DISTINCT ParentSendergroupId FROM Suppliers WHERE Deleted = 0 AND IsSenderGroup = 0 AND ParentSendergroupId IS NOT NULL)";
                // Marks as deleted every live sender group with no live ordinary member.
                // LastChangeOn is not touched, so the 93-day check in the last step uses the value
                // the group row already had.
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    RetryOptions retry = new RetryOptions();
                    retry.SetMaxTimeoutInMS(300000); // 5 min
                    int result = cmd.ExecuteNonQueryWithRetry(retry);
                }

                query = "UPDATE [dbo].[Suppliers] SET Deleted = 0 WHERE Deleted = 1 AND IsSenderGroup = 1 AND Id IN(SELECT DISTINCT ParentSendergroupId FROM Suppliers WHERE Deleted = 0 AND IsSenderGroup = 0 AND ParentSendergroupId IS NOT NULL)";
                // Restores sender groups that were marked as deleted but again have a live
                // ordinary member.
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    RetryOptions retry = new RetryOptions();
                    retry.SetMaxTimeoutInMS(300000); // 5 min
                    int result = cmd.ExecuteNonQueryWithRetry(retry);
                }

                // Nun die nicht mehr benutzen Sendergruppen entfernen
                query = "DELETE FROM Suppliers WHERE IsSenderGroup = 1 AND Deleted=1 AND Id NOT IN (SELECT DISTINCT ParentSendergroupId FROM Suppliers WHERE IsSenderGroup = 0 AND ParentSendergroupId IS NOT NULL) AND [LastChangeOn] < @lastChangeOnMax;";
                // Removes deleted sender groups that no ordinary supplier names as its parent and
                // whose LastChangeOn is more than 93 days old.
                query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    var lastChangeOnMax = DateTime.Now.AddDays(-93);
                    DbParameter param = Database.GetDbParameter("lastChangeOnMax", lastChangeOnMax, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    RetryOptions retry = new RetryOptions();
                    retry.SetMaxTimeoutInMS(300000); // 5 min
                    int result = cmd.ExecuteNonQueryWithRetry(retry);
                }
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                _log.Warn(e + " " + query);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Runs three repair statements, then the CreateSuppliers stored procedure. The repair
        /// steps share one try block, and their errors are logged and swallowed so the procedure
        /// always runs; procedure errors reach the caller.
        /// </summary>
        public void CreateSuppliersForAddressMappings(string addressTypesForSender, bool useAddressTypesForSenderParameter = true)
        {
            try
            {
                // Order matters. Mappings are linked to existing suppliers first. Then suppliers
                // that are still mapped are revived, and documents pointing at missing suppliers
                // are cleared. Finally, documents without a supplier are filled from the mappings,
                // including the ones just cleared.
                RefreshRecreatedSuppliers();
                ActivateSuppliers();
                UpdateDocumentsWithMissingSupplierId();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            using (IDbCommand cmd = Statics.GetCommand("CreateSuppliers", DBConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 0;
                // When the flag is false, the procedure is called without the
                // AddressTypesForSender parameter.
                if (useAddressTypesForSenderParameter)
                {
                    DbParameter param = Database.GetDbParameter("AddressTypesForSender", addressTypesForSender, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                }
                cmd.ExecuteNonQueryWithRetry();
            }
        }

        private void UpdateDocumentsWithMissingSupplierId()
        {
            // Fills a missing document supplier from the mapping with the same sender number and
            // client. TOP 1 without ORDER BY means that when several mappings match, which one is
            // used is not specified.
            string query = "UPDATE Documents SET SupplierId = (SELECT TOP 1 SupplierId FROM AddressMappings m WHERE m.ExternalNumber = Documents.SenderNumber AND m.ClientId = Documents.ClientId) WHERE SupplierId IS NULL AND Documents.SenderNumber IS NOT NULL AND Documents.SenderNumber <> '' AND Documents.ClientId IS NOT NULL";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
            {
                RetryOptions retry = new RetryOptions();
                retry.SetMaxTimeoutInMS(300000); // 5 min
                int result = cmd.ExecuteNonQueryWithRetry(retry);
            }
        }

        private void RefreshRecreatedSuppliers()
        {
            // Relinks unlinked mappings to the supplier with the same client and number. When no
            // supplier matches, the subquery yields NULL and the mapping stays unlinked.
            string query = "UPDATE AddressMappings SET SupplierId = (SELECT Id FROM Suppliers s WITH (NOLOCK) WHERE s.ClientId = AddressMappings.ClientId AND AddressMappings.ExternalNumber = s.CustomerSupplierNumber) WHERE AddressMappings.SupplierId IS NULL";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
            {
                RetryOptions retry = new RetryOptions();
                retry.SetMaxTimeoutInMS(300000); // 5 min
                int result = cmd.ExecuteNonQueryWithRetry(retry);
            }
        }

        private void ActivateSuppliers()
        {
            // Revives every supplier that is still referenced by a mapping, clearing Deleted and
            // setting Active. It also overwrites the Description that CleanupSuppliers may have
            // written.
            string query = "UPDATE Suppliers SET Active=1, Deleted=0, Description = 'Der Absender hat noch ein AddressMapping' WHERE (Active=0 OR Deleted=1) AND Id IN (SELECT Distinct SupplierId FROM AddressMappings WITH (NOLOCK) WHERE SupplierId IS NOT NULL)";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
            {
                RetryOptions retry = new RetryOptions();
                retry.SetMaxTimeoutInMS(300000); // 5 min
                cmd.ExecuteNonQueryWithRetry(retry);
            }

            // SR118665. Die Documente, deren Supplier fälschlicherweise gelöscht wurde, müssen wieder auf des Supplier zeigen
            query = "UPDATE Documents SET SupplierId = NULL WHERE SupplierId IS NOT NULL AND SupplierId NOT IN (SELECT Id FROM Suppliers)";
            // Clears document supplier ids that point at suppliers no longer in the table, so
            // UpdateDocumentsWithMissingSupplierId can refill them from the mappings.
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
            {
                RetryOptions retry = new RetryOptions();
                retry.SetMaxTimeoutInMS(300000); // 5 min
                cmd.ExecuteNonQueryWithRetry(retry);
            }
        }

        public void MoveRulesFromGroupMembersToSendergroup()
        {
            // Stored procedure call with no time limit and no catch, so errors reach the caller
            // unlogged.
            using (IDbCommand cmd = Statics.GetCommand("sp_MoveRulesFromGroupMembersToSendergroup", DBConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 0;
                cmd.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// One logger shared by all instances. It is used by every catch block that logs, and also
        /// for the debug, warning and info messages in this class.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SupplierRepository));
    }
}
