/*
 * Stores and loads attached formats in the FormatsAttached table. Each row holds a name, an active
 * flag, a related format id and the capture-intelligence identifiers of a CiDbContentContainer.
 * Writes join the parameters from GetFormatParameters and GetCiContainerParams; CreateCiParameter
 * turns ints of 0 or less and empty strings into database nulls. Reads reverse this in
 * CreateFormatFromReader and CreateCiContainerFromReader, which map nulls back to -1 or null.
 * Statements pass through Database.AdjustSqlCommandForOracle and run through the retry helper;
 * errors are logged and rethrown, except in GetFormat. InsertFormat must run before UpdateFormat,
 * because only it sets the Id.
 */
using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Data;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace valreza.Learning.Data.Repositories.CaptureIntelligence
{
    public class AttachedFormatRepository : RepositoryBase, IAttachedFormatRepository
    {
        const string CidbContainerInsertValues = "CiType,FieldId,GroupId,SupplierId,VariantFingerprintId,FingerprintId,DoctypeId,ProfileId,TableId,Lcid,FieldType,FieldTableSupplierId,FieldTableCloudId,TrainedLineItemId,LineItemTypeId,ArchiveId,ReceiverExternalNumber,SupplierExternalNumber,ClientExternalNumber,TrainedLineItemProposalId";

        const string CidbContainerInsertParams = "@ciType,@fieldId,@groupId,@supplierId,@variantFingerprintId,@fingerprintId,@doctypeId,@profileId,@tableId,@lcidx,@fieldTypex,@fieldTableSupplierId,@fieldTableCloudId,@trainedLineItemId,@lineItemTypeId,@archiveIdx,@receiverExtIdx,@supplierExtIdx,@clientExtIdx,@trainedLineItemProposalId";

        /// <summary>
        /// Column-to-placeholder pairs for the SET clause of UpdateFormat. The placeholders are
        /// filled from GetCiContainerParams, so a rename on one side needs the same rename on the
        /// other.
        /// </summary>
        const string CidbContainerUpdateParams = "CiType=@ciType,FieldId=@fieldId,GroupId=@groupId,SupplierId=@supplierId,VariantFingerprintId=@variantFingerprintId,FingerprintId=@fingerprintId,DoctypeId=@doctypeId,ProfileId=@profileId,TableId=@tableId,Lcid=@lcidx,FieldTableSupplierId=@fieldTableSupplierId,FieldTableCloudId=@fieldTableCloudId,FieldType=@fieldtypex,TrainedLineItemId=@trainedLineItemId,LineItemTypeId=@lineItemTypeId,ArchiveId=@archiveIdx,ReceiverExternalNumber=@receiverExtIdx,SupplierExternalNumber=@supplierExtIdx,ClientExternalNumber=@clientExtIdx,TrainedLineItemProposalId=@trainedLineItemProposalId";

        /// <summary>
        /// One logger for the class; every catch block here writes the exception to it before
        /// rethrowing, or before returning null in GetFormat.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(AttachedFormatRepository));

        /// <summary>
        /// Column list shared by every SELECT. CreateFormatFromReader and
        /// CreateCiContainerFromReader look values up by these names, so a column dropped here
        /// makes their reader lookups fail.
        /// </summary>
        const string FormatsAttachedColumns = "Id, Active, FormatId, LastChangeOn, CiType, FieldId, "
            + "FieldType, GroupId, SupplierId, VariantFingerprintId, FingerprintId, DoctypeId, "
            + "ProfileId, TableId, Lcid, FieldTableCloudId, FieldTableSupplierId, LineItemTypeId, "
            + "TrainedLineItemProposalId, TrainedLineItemId, ClientExternalNumber, ReceiverExternalNumber, SupplierExternalNumber";

        /// <summary>
        /// Hands the unit of work to RepositoryBase; this class keeps no instance state of its own.
        /// </summary>
        public AttachedFormatRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        /// <summary>
        /// Builds the namex, activex and formatidx parameters that InsertFormat and UpdateFormat
        /// add to the CI parameters.
        /// </summary>
        private List<DbParameter> GetFormatParameters(FormatAttached formatAttached)
        {
            List<DbParameter> lst = new List<DbParameter>();

            DbParameter param = Database.GetDbParameter("namex", formatAttached.Name, DBConnection.Connection);
            lst.Add(param);

            param = Database.GetDbParameter("activex", formatAttached.Active, DBConnection.Connection);
            lst.Add(param);
            // A RelatedFormatId of 0 or less throws InvalidOperationException, so no format is
            // ever written without a positive FormatId. The list is only returned on success, so
            // nothing reaches the command first.
            if (!(formatAttached.RelatedFormatId > 0))
                throw new InvalidOperationException("RelatedFormatId is <= 0");
            param = Database.GetDbParameter("formatidx", formatAttached.RelatedFormatId, DBConnection.Connection);
            lst.Add(param);

            return lst;
        }

        /// <summary>
        /// Builds one parameter per CI column from the container, plus LastChangeOnx set to local
        /// DateTime.Now. Each insert or update therefore refreshes LastChangeOn, the column that
        /// GetFormats(DateTime) filters on. The container must not be null, or reading its first
        /// property throws NullReferenceException.
        /// </summary>
        private IEnumerable<DbParameter> GetCiContainerParams(CiDbContentContainer validityContainer)
        {
            var lst = new List<DbParameter>()
            {
                CreateCiParameter((int)validityContainer.CiType, "ciType"),
                CreateCiParameter(validityContainer.DoctypeId, "doctypeId"),
                CreateCiParameter(validityContainer.FieldId, "fieldId"),
                CreateCiParameter(validityContainer.FingerprintId, "fingerprintId"),
                CreateCiParameter(validityContainer.GroupId, "groupId"),
                CreateCiParameter(validityContainer.ProfileId, "profileId"),
                CreateCiParameter(validityContainer.SupplierId, "supplierId"),
                CreateCiParameter(validityContainer.TableId, "tableId"),
                CreateCiParameter(validityContainer.VariantFingerprintId, "variantFingerprintId"),
                CreateCiParameter(validityContainer.Lcid, "lcidx"),
                CreateCiParameter(validityContainer.FieldTableSupplierId, "fieldTableSupplierId"),
                CreateCiParameter(validityContainer.FieldTableCloudId, "fieldTableCloudId"),                
                CreateCiParameter(validityContainer.FieldTypeId, "fieldTypex"),
                CreateCiParameter(validityContainer.TrainedLineItemId, "trainedLineItemId"),
                CreateCiParameter(validityContainer.LineItemTypeId, "lineItemTypeId"),
                CreateCiParameter(validityContainer.ArchiveId, "archiveIdx"),
                CreateCiParameter(validityContainer.ReceiverExternalNumber, "receiverExtIdx"),
                CreateCiParameter(validityContainer.SupplierExternalNumber, "supplierExtIdx"),
                CreateCiParameter(validityContainer.ClientExternalNumber, "clientExtIdx"),
                CreateCiParameter(validityContainer.TrainedLineItemProposalId, "trainedLineItemProposalId"),
                CreateCiParameter(DateTime.Now, "LastChangeOnx"),
            };
            return lst;
        }

        /// <summary>
        /// Returns a parameter named paramValue that holds the value only when it counts as set;
        /// otherwise it holds DBNull.Value. Example: SupplierId 17 gives 17, while SupplierId 0 or
        /// -1 gives NULL, and so does an empty ClientExternalNumber. Because the readers turn NULL
        /// into -1, a loaded container written back keeps its unset fields as NULL. CiType arrives
        /// cast to int, so an enum value of 0 is stored as NULL too.
        /// </summary>
        private DbParameter CreateCiParameter(object value, string paramValue)
        {
            bool isNull = true;
            if (value != null)
            {
                // Only a boxed int gets the positive test. Any other type, including DateTime,
                // counts as set whenever its ToString() is not empty.
                if (value is int)
                {
                    if ((int)value > 0)
                        isNull = false;
                }
                else if (!string.IsNullOrEmpty(value.ToString()))
                    isNull = false;
            }
            if (!isNull)
                return Database.GetDbParameter(paramValue, value, DBConnection.Connection);
            else
                return Database.GetDbParameter(paramValue, DBNull.Value, DBConnection.Connection);
        }

        private string BuildCiWhere(CiDbContentContainer container, bool searchExact, List<DbParameter> parameters)
        {
            string query = "";
            AddWhere(ref query, searchExact, container.FieldTableSupplierId, "FieldTableSupplierId", parameters);
            AddWhere(ref query, searchExact, container.FieldTableCloudId, "FieldTableCloudId", parameters);
            AddWhere(ref query, searchExact, container.TrainedLineItemId, "TrainedLineItemId", parameters);
            AddWhere(ref query, searchExact, container.VariantFingerprintId, "VariantFingerprintId", parameters);
            AddWhere(ref query, searchExact, container.TableId, "TableId", parameters);
            AddWhere(ref query, searchExact, container.FingerprintId, "FingerprintId", parameters);
            AddWhere(ref query, searchExact, container.SupplierId, "SupplierId", parameters);
            // The enum goes in as int, so AddWhere's positive-int test applies to CiType as well.
            AddWhere(ref query, searchExact, (int)container.CiType, "CiType", parameters);
            AddWhere(ref query, searchExact, container.DoctypeId, "DoctypeId", parameters);
            AddWhere(ref query, searchExact, container.FieldId, "FieldId", parameters);
            AddWhere(ref query, searchExact, container.GroupId, "GroupId", parameters);
            AddWhere(ref query, searchExact, container.ProfileId, "ProfileId", parameters);
            AddWhere(ref query, searchExact, container.Lcid, "Lcid", parameters);
            // The container's FieldTypeId is compared with the FieldType column.
            AddWhere(ref query, searchExact, container.FieldTypeId, "FieldType", parameters);
            AddWhere(ref query, searchExact, container.LineItemTypeId, "LineItemTypeId", parameters);
            AddWhere(ref query, searchExact, container.ArchiveId, "ArchiveId", parameters);
            AddWhere(ref query, searchExact, container.ReceiverExternalNumber, "ReceiverExternalNumber", parameters);
            AddWhere(ref query, searchExact, container.SupplierExternalNumber, "SupplierExternalNumber", parameters);
            AddWhere(ref query, searchExact, container.ClientExternalNumber, "ClientExternalNumber", parameters);
            AddWhere(ref query, searchExact, container.TrainedLineItemProposalId, "TrainedLineItemProposalId", parameters);
            return query;
        }

        /// <summary>
        /// Adds one condition for a column to the query string it is given. The set/unset test is
        /// the same one CreateCiParameter uses, so set fields become equality matches. Unset fields
        /// are skipped, or become "is null" when fillNonUsed (searchExact at the call site) is
        /// true.
        /// </summary>
        private void AddWhere(ref string query, bool fillNonUsed, object value, string paramValue, List<DbParameter> parameters)
        {
            bool isNull = true;
            if (value != null)
            {
                if (value is int)
                {
                    if ((int)value > 0)
                    {
                        isNull = false;
                    }
                }
                else if (!string.IsNullOrEmpty(value.ToString()))
                {
                    isNull = false;
                }
            }
            if (!isNull)
            {
                // AND is inserted only between conditions, so the clause never begins with it.
                if (!string.IsNullOrEmpty(query))
                    query += " AND ";
                // The parameter name is the column name with a "w" prefix, e.g. @wSupplierId.
                // BuildCiWhere names each column once, so the names in one clause never repeat.
                string parameterName = "w" + paramValue;
                query += paramValue + "=@" + parameterName + " ";
                parameters.Add(Database.GetDbParameter(parameterName, value, DBConnection.Connection));
            }
            else
            {
                if (fillNonUsed)
                {
                    if (!string.IsNullOrEmpty(query))
                        query += " AND ";
                    // A null test needs no parameter, so nothing is added to the list in this
                    // branch.
                    query += paramValue + " is null";
                }
            }
        }

        /// <summary>
        /// Insert a new Format
        /// </summary>
        public void InsertFormat(FormatAttached formatAttached)
        {
            // A null format, or one whose Id is already above 0, is rejected. A format object can
            // therefore only be inserted while its Id is 0 or negative.
            if (formatAttached == null)
                throw new ArgumentNullException("formatAttached");
            if (formatAttached.Id > 0)
                throw new InvalidOperationException("Format already in database? Id is not 0");
            // Lists Name, the 20 CI columns, FormatId, Active and LastChangeOn, with placeholders
            // named as in GetFormatParameters and GetCiContainerParams. The trailing SELECT
            // scope_identity() returns the new identity value on SQL Server.
            string sql = "INSERT INTO FormatsAttached (Name, CiType,FieldId,GroupId,SupplierId,VariantFingerprintId,FingerprintId,DoctypeId,ProfileId,TableId,Lcid,FieldType,FieldTableSupplierId,FieldTableCloudId,TrainedLineItemId,LineItemTypeId,ArchiveId,ReceiverExternalNumber,SupplierExternalNumber,ClientExternalNumber,TrainedLineItemProposalId, FormatId, Active, LastChangeOn)"
                        + "VALUES (@namex, @ciType,@fieldId,@groupId,@supplierId,@variantFingerprintId,@fingerprintId,@doctypeId,@profileId,@tableId,@lcidx,@fieldTypex,@fieldTableSupplierId,@fieldTableCloudId,@trainedLineItemId,@lineItemTypeId,@archiveIdx,@receiverExtIdx,@supplierExtIdx,@clientExtIdx,@trainedLineItemProposalId, @formatidx, @activex,@LastChangeOnx); SELECT scope_identity();";
            // Every statement in this class goes through the same Oracle adjustment before a
            // command is built.
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    var lst = GetFormatParameters(formatAttached);
                    // Reads formatAttached.CiContentContainer, so a format without a container
                    // fails here.
                    var ciParams = GetCiContainerParams(formatAttached.CiContentContainer);
                    lst.AddRange(ciParams);
                    foreach (var param in lst)
                    {
                        cmd.Parameters.Add(param);
                    }

                    int formatId = 0;
                    // When the helper returns an output parameter, the new Id is read from it
                    // after a non-query execution. Otherwise it comes from the scalar result of
                    // scope_identity(), and Convert.ToInt32 handles the numeric type that comes
                    // back.
                    DbParameter oraPar = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (oraPar != null)
                    {
                        cmd.Parameters.Add(oraPar);
                        IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);
                        formatId = Convert.ToInt32(oraPar.Value);
                    }
                    else
                        formatId = Convert.ToInt32(IDbCommandRetryHelper.ExecuteScalarWithRetry(cmd));

                    // The Id is written back only after execution succeeds. UpdateFormat and
                    // DeleteFormat later use it to find the row.
                    formatAttached.Id = formatId;
                }
            }
            catch (Exception ex)
            {
                // Logged and rethrown with the bare throw, which keeps the original stack trace
                // for the caller.
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// update an existing Format
        /// </summary>
        public void UpdateFormat(FormatAttached format)
        {
            if (format == null)
                throw new ArgumentNullException("format");
            // Id must be positive, i.e. the format came from InsertFormat or was read from the
            // database.
            if (!(format.Id > 0))
                throw new InvalidOperationException("Inser format first");

            // Rewrites every CI column plus Name, Active, FormatId and LastChangeOn of the single
            // row with this Id.
            string sql = "UPDATE FormatsAttached SET " + CidbContainerUpdateParams + ", Name=@namex, Active=@activex, FormatId=@formatidx, LastChangeOn=@LastChangeOnx WHERE Id=@idx;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter identityPar = Database.GetDbParameter("idx", format.Id, DBConnection.Connection);
                    cmd.Parameters.Add(identityPar);
                    var lst = GetFormatParameters(format);
                    lst.AddRange(GetCiContainerParams(format.CiContentContainer));
                    foreach (var param in lst)
                    {
                        cmd.Parameters.Add(param);
                    }
                    // The affected row count is not read. An Id that matches no row leaves the
                    // table unchanged without an exception.
                    IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// delete the passed format that was saved in db
        /// </summary>
        public void DeleteFormat(FormatAttached format)
        {
            // Only null is rejected; the Id is used as given, and the delete removes the row with
            // that Id if one exists.
            if (format == null)
                throw new ArgumentNullException("format");
            string sql = "DELETE FROM FormatsAttached WHERE Id=@idx;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter identityPar = Database.GetDbParameter("idx", format.Id, DBConnection.Connection);
                    cmd.Parameters.Add(identityPar);
                    IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes every row matching the container as BuildCiWhere interprets it. With searchExact
        /// true, columns the container leaves unset must be NULL in the row. With searchExact
        /// false, unset columns are ignored, so an all-unset container gives an empty WHERE and the
        /// statement deletes every row in FormatsAttached.
        /// </summary>
        public void DeleteFormats(CiDbContentContainer ciContainer, bool searchExact)
        {
            if (ciContainer == null)
                throw new ArgumentNullException("ciContainer");
            string sql = "DELETE FROM FormatsAttached";
            var whereParams = new List<DbParameter>();
            string where = BuildCiWhere(ciContainer, searchExact, whereParams);
            if (!string.IsNullOrWhiteSpace(where))
            {
                sql += " WHERE " + where;
            }

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    foreach (var param in whereParams)
                    {
                        cmd.Parameters.Add(param);
                    }
                    IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        public void DeleteFormats(int relatedFormatId)
        {
            // A relatedFormatId of 0 or less throws ArgumentNullException before any SQL runs.
            if (!(relatedFormatId > 0))
                throw new ArgumentNullException("relatedFormatId");
            // Removes all attached formats pointing at the given related format, however many
            // there are.
            string sql = "DELETE FROM FormatsAttached WHERE FormatId=@idx;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter identityPar = Database.GetDbParameter("idx", relatedFormatId, DBConnection.Connection);
                    cmd.Parameters.Add(identityPar);
                    IDbCommandRetryHelper.ExecuteNonQueryWithRetry(cmd);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// get all formats that were saved in db
        /// </summary>
        public List<FormatAttached> GetFormats()
        {
            // Reads the whole table into a new list; an empty table gives an empty list, not null.
            List<FormatAttached> formats = new List<FormatAttached>();
            // WITH (NOLOCK) is the SQL Server hint that reads without shared locks, so rows from
            // uncommitted transactions can appear.
            string sql = "SELECT " + FormatsAttachedColumns + " FROM FormatsAttached WITH (NOLOCK)";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(cmd))
                    {
                        // A null reader is treated like an empty result.
                        while (reader != null && reader.Read())
                        {
                            FormatAttached format = CreateFormatFromReader(reader);
                            // CreateFormatFromReader returns null only for a closed reader, so in
                            // practice every row read is added.
                            if (format != null)
                            {
                                formats.Add(format);
                            }
                        }
                    }
                }
                return formats;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// get all formats that were changed after the passed date
        /// </summary>
        public List<FormatAttached> GetFormats(DateTime lastChangeOn)
        {
            // Returns only rows whose LastChangeOn is strictly later than the argument, so a row
            // stamped exactly at lastChangeOn is left out. The stamps come from local DateTime.Now
            // in GetCiContainerParams, so the comparison is against local time.
            List<FormatAttached> formats = new List<FormatAttached>();
            string sql = "SELECT " + FormatsAttachedColumns + " FROM FormatsAttached WITH (NOLOCK) WHERE LastChangeOn > @lastChangeOn";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    var par = Database.GetDbParameter("lastChangeOn", lastChangeOn, DBConnection.Connection);
                    cmd.Parameters.Add(par);
                    using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(cmd))
                    {
                        while (reader != null && reader.Read())
                        {
                            FormatAttached format = CreateFormatFromReader(reader);
                            if (format != null)
                            {
                                formats.Add(format);
                            }
                        }
                    }
                }
                return formats;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        public FormatAttached GetFormat(int formatId)
        {
            // An id of 0 or less throws ArgumentNullException outside the try, so this exception
            // reaches the caller.
            if (!(formatId > 0))
                throw new ArgumentNullException("formatId");
            string sql = "SELECT " + FormatsAttachedColumns + " FROM FormatsAttached WITH (NOLOCK) WHERE Id=@idx;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    var param = Database.GetDbParameter("idx", formatId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(cmd))
                    {
                        // Only the first row is read; Id is the table's key, so at most one is
                        // expected.
                        if (reader != null && reader.Read())
                        {
                            var format = CreateFormatFromReader(reader);
                            return format;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods, the exception is logged but not rethrown, so a failed
                // query and a missing row both return null.
                Log.Error(ex);
            }
            return null;
        }

        /// <summary>
        /// build a new Format from passed datareader
        /// </summary>
        private FormatAttached CreateFormatFromReader(IDataReader reader)
        {
            // Returns null for a null or closed reader; otherwise it maps the current row.
            if (reader != null && !reader.IsClosed)
            {
                FormatAttached format = new FormatAttached();

                var dbValue = reader["Id"];
                // NULL in Id or FormatId becomes -1, which UpdateFormat and GetFormatParameters
                // would reject as not positive.
                format.Id = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["Active"];
                format.Active = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToBoolean(dbValue) : false;

                dbValue = reader["FormatId"];
                format.RelatedFormatId = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["LastChangeOn"];
                // A NULL LastChangeOn, or one DateTimeConverter cannot convert, ends up as
                // DateTime.MinValue.
                format.LastChangeOn = (dbValue != null && dbValue != DBNull.Value) ? DateTimeConverter.ToDateTime(dbValue, DateTime.MinValue, false) : DateTime.MinValue;

                format.CiContentContainer = CreateCiContainerFromReader(reader);
                return format;
            }
            return null;
        }

        /// <summary>
        /// Always returns a container, even for a null or closed reader, in which case it keeps the
        /// default values of a new CiDbContentContainer. NULL int columns become -1 and NULL string
        /// columns become null. Those are the values CreateCiParameter and AddWhere treat as unset,
        /// so a loaded container keeps its meaning when written back or used as a delete key.
        /// </summary>
        private CiDbContentContainer CreateCiContainerFromReader(IDataReader reader)
        {
            CiDbContentContainer container = new CiDbContentContainer();
            if (reader != null && !reader.IsClosed)
            {
                var dbValue = reader["CiType"];
                // A NULL CiType leaves the container's default CiType in place.
                if (dbValue != null && dbValue.GetType() != typeof(DBNull))
                {
                    // The stored value is parsed as a number string, e.g. 3 becomes "3" and then
                    // CiType value 3. Enum.Parse accepts such numeric strings even when no named
                    // member has that value.
                    container.CiType = (CiType)Enum.Parse(typeof(CiType), dbValue.ToString());
                }

                dbValue = reader["FieldId"];
                container.FieldId = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["FieldType"];
                // The FieldType column fills the container's FieldTypeId, mirroring the column
                // mapping in the insert and update statements.
                container.FieldTypeId = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["GroupId"];
                container.GroupId = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["SupplierId"];
                container.SupplierId = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["VariantFingerprintId"];
                container.VariantFingerprintId = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["FingerprintId"];
                container.FingerprintId = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["DoctypeId"];
                container.DoctypeId = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["ProfileId"];
                container.ProfileId = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["TableId"];
                container.TableId = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["Lcid"];
                container.Lcid = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["FieldTableCloudId"];
                container.FieldTableCloudId = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["FieldTableSupplierId"];
                container.FieldTableSupplierId = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["LineItemTypeId"];
                container.LineItemTypeId = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["TrainedLineItemProposalId"];
                container.TrainedLineItemProposalId = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["TrainedLineItemId"];
                container.TrainedLineItemId = (dbValue != null && dbValue != DBNull.Value) ? Convert.ToInt32(dbValue) : -1;

                dbValue = reader["ClientExternalNumber"];
                // The three external numbers are strings, so NULL maps to null rather than -1. An
                // empty string read here would still be written back as NULL by CreateCiParameter.
                container.ClientExternalNumber = (dbValue != null && dbValue != DBNull.Value) ? dbValue.ToString() : null;

                dbValue = reader["ReceiverExternalNumber"];
                container.ReceiverExternalNumber = (dbValue != null && dbValue != DBNull.Value) ? dbValue.ToString() : null;

                dbValue = reader["SupplierExternalNumber"];
                container.SupplierExternalNumber = (dbValue != null && dbValue != DBNull.Value) ? dbValue.ToString() : null;
            }

            return container;
        }
    }
}
