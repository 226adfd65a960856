/*
 * Stores and reads barcode numbering configurations in the BarcodeConfigs table, one row per
 * configuration, and keeps each row's running counter. Every method writes its SQL in SQL Server
 * syntax, passes it through Database.AdjustSqlCommandForOracle for the current connection, binds
 * named parameters with Database.GetDbParameter and runs the command from Statics.GetCommand on
 * the shared DBConnection. All reads hand each row to CreateFromReader, which turns it into a
 * BarcodeConfig. Counter callers read CurrentValue with GetLastBarcodeNumber and write the next
 * value back with SetLastBarcodeNumber, and these run as two separate commands. Write methods log
 * failures and return false, while read methods log and rethrow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Numerics;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.AF.Data;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Barcode;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// Repository for BarcodeConfig rows. Every command runs on the DBConnection that
    /// RepositoryBase takes from the unit of work passed to the constructor.
    /// </summary>
    public class BarcodeRepository : RepositoryBase, IBarcodeRepository
    {
        public BarcodeRepository(IUnitOfWork unitOfWork) : base(unitOfWork) { }

        /// <summary>
        /// Shared by all instances. Every exception caught in this class is written here before it
        /// is rethrown or turned into false.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(BarcodeRepository));

        /// <summary>
        /// Returns the stored CurrentValue of configuration barcodeConfigId as a BigInteger, so
        /// counters longer than a long still parse. A stored "000123" comes back as 123, with the
        /// leading zeros dropped. Only the first row is read. When no row matches, an
        /// OperationCanceledException with a German message is thrown. That throw sits inside the
        /// try, so it is logged before it reaches the caller, just like database errors and a
        /// FormatException from a non-numeric value.
        /// </summary>
        public BigInteger GetLastBarcodeNumber(int barcodeConfigId)
        {
            var sql = "SELECT CurrentValue, DateOfCurrentValue FROM BarcodeConfigs WHERE Id=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {                
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("id", barcodeConfigId, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        if (reader.Read())
                        {
                           return BigInteger.Parse(reader["CurrentValue"].ToString());
                        }

                         var error = string.Format(@"Zu der Id {0} wurde kein Eintrag gefunden",barcodeConfigId);
                         throw new OperationCanceledException(error);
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
        /// Writes currentValue as the new CurrentValue without changing it, and stamps
        /// DateOfCurrentValue with the local time of the call. Ids of zero or below are rejected
        /// with ArgumentNullException before any SQL is built. The affected row count is not
        /// checked, so an id with no row completes silently. Database errors are logged and
        /// rethrown.
        /// </summary>
        public void SetLastBarcodeNumber(int barcodeConfigId,string currentValue)
        {
            if (barcodeConfigId <= 0) throw new ArgumentNullException("barcodeConfigId");
            string sql = "UPDATE BarcodeConfigs SET CurrentValue=@CurrentValue, DateOfCurrentValue=@dateOfCurrentValue WHERE Id=@idx;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                DbParameter dbParam = null;
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    dbParam = Database.GetDbParameter("idx", barcodeConfigId, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("CurrentValue", currentValue, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("dateOfCurrentValue", DateTime.Now, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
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
        /// Maps the current row of reader to a new BarcodeConfig, so the caller must already have
        /// called Read. Id is parsed from its text and throws if it is missing or not an int. Text
        /// columns become null when the value is null or DBNull and are trimmed otherwise, but not
        /// evenly. Name and Prefix lose only leading blanks. Postfix, Pattern, BarcodeYearPostfix,
        /// ValueFrom, ValueTo and CurrentValue lose only trailing blanks. Scope and
        /// ExternalClientNumber lose both. For example, a Prefix of " AB " becomes "AB ".
        /// </summary>
        private BarcodeConfig CreateFromReader(IDataReader reader)
        {
            IDataReaderExtender extender = new IDataReaderExtender(reader, true);
            BarcodeConfig barcodeConfig = new BarcodeConfig();
            barcodeConfig.Id = int.Parse(extender["Id"].ToString());
            barcodeConfig.Name = extender["Name"] != null && extender["Name"].GetType() != typeof(DBNull) ? extender["Name"].ToString().TrimStart() : null;
            barcodeConfig.BarcodePrefix = extender["Prefix"] != null && extender["Prefix"].GetType() != typeof(DBNull) ? extender["Prefix"].ToString().TrimStart() : null;
            barcodeConfig.BarcodePostfix = extender["Postfix"] != null && extender["Postfix"].GetType() != typeof(DBNull) ? extender["Postfix"].ToString().TrimEnd() : null;
            barcodeConfig.BarcodePattern = extender["Pattern"] != null && extender["Pattern"].GetType() != typeof(DBNull) ? extender["Pattern"].ToString().TrimEnd() : null;
            barcodeConfig.BarcodeYearPostfix = extender["BarcodeYearPostfix"] != null && extender["BarcodeYearPostfix"].GetType() != typeof(DBNull) ? extender["BarcodeYearPostfix"].ToString().TrimEnd() : null;
            barcodeConfig.ValueFrom = extender["ValueFrom"] != null && extender["ValueFrom"].GetType() != typeof(DBNull) ? extender["ValueFrom"].ToString().TrimEnd() : null;
            barcodeConfig.ValueTo = extender["ValueTo"] != null && extender["ValueTo"].GetType() != typeof(DBNull) ? extender["ValueTo"].ToString().TrimEnd() : null;
            barcodeConfig.CurrentValue = extender["CurrentValue"] != null && extender["CurrentValue"].GetType() != typeof(DBNull) ? extender["CurrentValue"].ToString().TrimEnd() : null;
            // Date and flag columns are checked only for null, not for DBNull. A DBNull value is
            // handed on to DateTimeConverter or BooleanConverter, with DateTime.MinValue as the
            // date fallback. A null value leaves the property at the default of a new
            // BarcodeConfig.
            if (extender["LastChangeOn"] != null)
                barcodeConfig.LastChangeOn = DateTimeConverter.ToDateTime(extender["LastChangeOn"], DateTime.MinValue);
            if (extender["WriteYearAfterPrefix"] != null)
                barcodeConfig.WriteYearAfterPrefix = BooleanConverter.ToBoolean(extender["WriteYearAfterPrefix"]);
            if (extender["IsActive"] != null)
                barcodeConfig.IsActive = BooleanConverter.ToBoolean(extender["IsActive"]);
            if (extender["DateOfCurrentValue"] != null)
                barcodeConfig.DateOfCurrentValue = DateTimeConverter.ToDateTime(extender["DateOfCurrentValue"], DateTime.MinValue);
            if (extender["ResetCounterOnYearChange"] != null)
                barcodeConfig.ResetCounterOnYearChange = BooleanConverter.ToBoolean(extender["ResetCounterOnYearChange"]);
            barcodeConfig.Scope = extender["Scope"] != null && extender["Scope"].GetType() != typeof(DBNull) ? extender["Scope"].ToString().Trim() : null;
            barcodeConfig.ExternalClientNumber = extender["ExternalClientNumber"] != null && extender["ExternalClientNumber"].GetType() != typeof(DBNull) ? extender["ExternalClientNumber"].ToString().Trim() : null;
            // IsCounterActive is converted only when the column exists and is not null, with true
            // as the converter's fallback. A missing column or a null value both go to the else
            // branch, so counters count unless a row turns them off.
            if (extender.HasColumn("IsCounterActive") && extender["IsCounterActive"] != null)
            {
                barcodeConfig.IsCounterActive = BooleanConverter.ToBoolean(extender["IsCounterActive"],true);
            }
            else
            {
                //fallback für alte ergbneisse, welche die Spalte nicht hatten
                barcodeConfig.IsCounterActive = true;
            }
            return barcodeConfig;
        }

        /// <summary>
        /// Inserts barcodeConfig as a new row and writes the generated key back into
        /// barcodeConfig.Id. LastChangeOn on the passed object is set to now before the try, so it
        /// changes even when the insert fails. DateOfCurrentValue is stored as the current time
        /// whatever the object holds, and the object's property is left as it was. Any exception is
        /// logged and turns into false. Id is assigned only after the key has been converted, so on
        /// failure it keeps its previous value.
        /// </summary>
        public bool Insert(BarcodeConfig barcodeConfig)
        {
            // The trailing SELECT scope_Identity() returns the new identity value as the scalar
            // result of the batch.
            var sql = "INSERT INTO BarcodeConfigs (Name, ValueFrom,ValueTo,CurrentValue,Scope,ExternalClientNumber,Prefix,WriteYearAfterPrefix,Postfix,Pattern,LastChangeOn,IsActive,BarcodeYearPostfix,DateOfCurrentValue,ResetCounterOnYearChange,IsCounterActive) VALUES (@name, @valueFrom,@valueTo,@currentValue,@scope,@externalClientNumber,@barcodePrefix,@writeYearAfterPrefix,@barcodePostfix,@barcodePattern,@lastChangeOn,@isActive,@barcodeYearPostfix,@dateOfCurrentValue,@resetCounterOnYearChange,@isCounterActive); SELECT scope_Identity();";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            barcodeConfig.LastChangeOn = DateTime.Now;

            try
            {
                DbParameter dbParam = null;
                int idOutput = -1;

                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    dbParam = Database.GetDbParameter("name", barcodeConfig.Name, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("valueFrom", barcodeConfig.ValueFrom, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("valueTo", barcodeConfig.ValueTo, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("currentValue", barcodeConfig.CurrentValue, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("scope", barcodeConfig.Scope, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("externalClientNumber", barcodeConfig.ExternalClientNumber, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("barcodePrefix", barcodeConfig.BarcodePrefix, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("writeYearAfterPrefix", barcodeConfig.WriteYearAfterPrefix, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("barcodePostfix", barcodeConfig.BarcodePostfix, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("barcodePattern", barcodeConfig.BarcodePattern, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("lastChangeOn", barcodeConfig.LastChangeOn, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("isActive", barcodeConfig.IsActive, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("resetCounterOnYearChange", barcodeConfig.ResetCounterOnYearChange, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("barcodeYearPostfix", barcodeConfig.BarcodeYearPostfix, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("dateOfCurrentValue", DateTime.Now, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("isCounterActive", barcodeConfig.IsCounterActive, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    // When Database.GetOracleOutputParameter yields a parameter, the key is read
                    // from its Value after a non-query execution. When it yields null, the key
                    // comes from the scalar result of scope_Identity(). Either way Convert.ToInt32
                    // narrows the value, so a scalar decimal 17 becomes Id 17.
                    dbParam = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (dbParam != null)
                    {
                        cmd.Parameters.Add(dbParam);
                        cmd.ExecuteNonQueryWithRetry();

                        idOutput = Convert.ToInt32(dbParam.Value);
                    }
                    else
                    {
                        idOutput = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }
                    barcodeConfig.Id = idOutput;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Overwrites every column of the row whose Id equals barcodeConfig.Id with the object's
        /// values, including CurrentValue and the object's own DateOfCurrentValue, where Insert
        /// stamps the current time instead. A null object or an Id of zero or below throws before
        /// the try, so these throws are not logged. LastChangeOn is set to now on the object first.
        /// Database errors are logged and give false. A missing row still gives true, because the
        /// affected count is not read.
        /// </summary>
        public bool Update(BarcodeConfig barcodeConfig)
        {
            if (barcodeConfig == null) throw new ArgumentNullException("barcodeConfig");
            if (barcodeConfig.Id <= 0) throw new ArgumentNullException("id");

            var sql = "UPDATE BarcodeConfigs SET Name=@name,ValueFrom=@valueFrom, ValueTo=@valueTo, CurrentValue=@currentValue, Scope=@scope, ExternalClientNumber=@externalClientNumber, Prefix=@barcodePrefix, WriteYearAfterPrefix=@writeYearAfterPrefix, Postfix=@barcodePostfix, Pattern=@barcodePattern, LastChangeOn=@lastChangeOn, IsActive=@isActive,ResetCounterOnYearChange=@resetCounterOnYearChange,IsCounterActive=@isCounterActive,BarcodeYearPostfix=@barcodeYearPostfix,DateOfCurrentValue=@dateOfCurrentValue WHERE Id=@idx;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                barcodeConfig.LastChangeOn = DateTime.Now;
                DbParameter dbParam = null;
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    dbParam = Database.GetDbParameter("idx", barcodeConfig.Id, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("name", barcodeConfig.Name, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("valueFrom", barcodeConfig.ValueFrom, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("valueTo", barcodeConfig.ValueTo, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("currentValue", barcodeConfig.CurrentValue, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("scope", barcodeConfig.Scope, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("externalClientNumber", barcodeConfig.ExternalClientNumber, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("barcodePrefix", barcodeConfig.BarcodePrefix, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("writeYearAfterPrefix", barcodeConfig.WriteYearAfterPrefix, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("barcodePostfix", barcodeConfig.BarcodePostfix, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("barcodePattern", barcodeConfig.BarcodePattern, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("lastChangeOn", barcodeConfig.LastChangeOn, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("isActive", barcodeConfig.IsActive, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("resetCounterOnYearChange", barcodeConfig.ResetCounterOnYearChange, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("barcodeYearPostfix", barcodeConfig.BarcodeYearPostfix, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("dateOfCurrentValue", barcodeConfig.DateOfCurrentValue, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("isCounterActive", barcodeConfig.IsCounterActive, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes the row with barcodeConfigId. Ids of zero or below throw ArgumentNullException
        /// before any SQL runs. Errors during execution are logged and give false, and true is
        /// returned whether or not a row existed.
        /// </summary>
        public bool Delete(int barcodeConfigId)
        {
            if (barcodeConfigId <= 0)
                throw new ArgumentNullException("id");
            var sql = "DELETE FROM BarcodeConfigs WHERE Id=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                DbParameter dbParam = null;
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    dbParam = Database.GetDbParameter("id", barcodeConfigId, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads one configuration by Id and returns the first matching row mapped by
        /// CreateFromReader, or null when none exists. WITH (NOLOCK) lets the read see uncommitted
        /// rows and not wait on locks. Errors are logged and rethrown, unlike the write methods,
        /// which return false.
        /// </summary>
        public BarcodeConfig Get(int id)
        {
            var sql = "SELECT * FROM BarcodeConfigs WITH (NOLOCK) WHERE Id=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("id", id, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        if (reader.Read())
                            return CreateFromReader(reader);
                        return null;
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
        /// Same lookup with onlyActive false, so inactive configurations are returned too.
        /// </summary>
        public BarcodeConfig GetByExternalClientNumberAndScope(string externalClientNumber, string scope) 
        {
            return GetByExternalClientNumberAndScope(externalClientNumber, scope, false);
        }
        
        /// <summary>
        /// Finds the single configuration for a scope and an external client number. A null, empty
        /// or whitespace client number is looked up as "Global", so "  " and null both match the
        /// row whose ExternalClientNumber is Global. With onlyActive, the SQL keeps rows whose
        /// IsActive is 1 or NULL, and rows whose mapped IsActive is false are skipped again in
        /// memory. No match gives null. More than one match throws InvalidOperationException
        /// listing each config's ToString, which the catch logs and rethrows.
        /// </summary>
        public BarcodeConfig GetByExternalClientNumberAndScope(string externalClientNumber, string scope, bool onlyActive)
        {
            var sql = "SELECT * FROM BarcodeConfigs WITH (NOLOCK) WHERE Scope=@scope AND ExternalClientNumber=@externalClientNumber";
            if (onlyActive)
            {
                sql += " AND (IsActive=1 OR IsActive IS NULL)";
            }
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            List<BarcodeConfig> cfgs = new List<BarcodeConfig>();
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("scope", scope, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    if(string.IsNullOrWhiteSpace(externalClientNumber))
                        externalClientNumber = "Global";
                    dbParam = Database.GetDbParameter("externalClientNumber", externalClientNumber, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var cfg = CreateFromReader(reader);
                            if(cfg == null)
                                continue;
                            if(onlyActive && cfg.IsActive == false)
                                continue;
                            cfgs.Add(cfg);
                        }

                        // The count is checked before SingleOrDefault so that the error can name
                        // every duplicate, and SingleOrDefault then only ever sees zero or one
                        // item.
                        if (cfgs.Count > 1)
                        {
                            var err = "More than one Barcodeconfig found: "+string.Join(",",cfgs.Select(x=>x.ToString()));
                            throw new InvalidOperationException(err);
                        }

                        return cfgs.SingleOrDefault();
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
        /// Same query as Get. It returns the first matching row, or null once the reader is closed
        /// when there is none. Errors are logged and rethrown.
        /// </summary>
        public BarcodeConfig GetById(int barcodeConfigId)
        {
            var sql = "SELECT * FROM BarcodeConfigs WITH (NOLOCK) WHERE Id=@id";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("id", barcodeConfigId, DBConnection.Connection);
                    cmd.Parameters.Add(dbParam);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var barcodeConfig = CreateFromReader(reader);
                            return barcodeConfig;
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
        /// Returns every configuration, active or not, mapped row by row. An empty table gives an
        /// empty list, never null. Errors are logged and rethrown.
        /// </summary>
        public List<BarcodeConfig> GetAll()
        {
            var sql = "SELECT * FROM BarcodeConfigs WITH (NOLOCK)";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                List<BarcodeConfig> configs = new List<BarcodeConfig>();
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var barcodeConfig = CreateFromReader(reader);
                            configs.Add(barcodeConfig);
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
    }
}
