/*
 * Reads and writes capture intelligence rules, cultures, OCR normalizations and custom settings,
 * and deletes recognition results, all through the connection held by the unit of work. Each
 * public method follows the same path. It builds SQL text, passes it through
 * Database.AdjustSqlCommandForOracle for the current connection, creates a command with
 * Statics.GetCommand and binds parameters. It then runs the command with the retry helpers, maps
 * rows back through the private reader methods, and logs and rethrows any exception. The nineteen
 * scope columns of CiDbContentContainer are written by FillValidityContainerParams, matched by
 * BuildCiWhere and read back by FillValidityContainer, so those helpers and every SQL column list
 * must stay aligned. Inserts return the new identity either through an Oracle output parameter or
 * through a trailing scope_identity select.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;


namespace valreza.Learning.Data.Repositories.CaptureIntelligence
{
    /// <summary>
    /// Repository for capture intelligence data
    /// </summary>
    public class CiRepository : RepositoryBase, IRepositories.CaptureIntelligence.ICiRepository
    {
        #region private fields

        /// <summary>
        /// Single static logger shared by every instance; each catch block below logs the exception
        /// here and then uses a bare throw so callers still receive the original exception with its
        /// stack trace.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CiRepository));
        private const string cidbContainerInsertParams = "@ciType,@fieldId,@groupId,@supplierId,@variantFingerprintId,@fingerprintId,@doctypeId,@profileId,@tableId,@lcidx,@fieldTypex,@fieldTableSupplierId,@fieldTableCloudId,@trainedLineItemId,@lineItemTypeId,@archiveIdx,@receiverExtIdx,@supplierExtIdx,@clientExtIdx";
        private const string cidbContainerInsertValues = "CiType,FieldId,GroupId,SupplierId,VariantFingerprintId,FingerprintId,DoctypeId,ProfileId,TableId,Lcid,FieldType,FieldTableSupplierId,FieldTableCloudId,TrainedLineItemId,LineItemTypeId,ArchiveId,ReceiverExternalNumber,SupplierExternalNumber,ClientExternalNumber";
        private const string cidbContainerUpdateParams = "CiType=@ciType,FieldId=@fieldId,GroupId=@groupId,SupplierId=@supplierId,VariantFingerprintId=@variantFingerprintId,FingerprintId=@fingerprintId,DoctypeId=@doctypeId,ProfileId=@profileId,TableId=@tableId,Lcid=@lcidx,FieldTableSupplierId=@fieldTableSupplierId,FieldTableCloudId=@fieldTableCloudId,FieldType=@fieldtypex,TrainedLineItemId=@trainedLineItemId,LineItemTypeId=@lineItemTypeId,ArchiveId=@archiveIdx,ReceiverExternalNumber=@receiverExtIdx,SupplierExternalNumber=@supplierExtIdx,ClientExternalNumber=@clientExtIdx";   
        #endregion
        #region constructor

        /// <summary>
        /// DBConnection, used by every method below, comes from the RepositoryBase this constructor
        /// hands the unit of work to; the repository keeps no other state of its own.
        /// </summary>
        public CiRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }
        #endregion

        #region interface implementation

        /// <summary>
        /// Inserts a rule into CiRules with RuleId, the nineteen scope columns and Formula.
        /// FillCiParams runs with fillNonUsed true so that every placeholder in the VALUES list
        /// gets a parameter, using DBNull for empty values. The generated key is then copied into
        /// obj.Id.
        /// </summary>
        public void InsertCiObject(Learning.Domain.Entities.CI.CiRule obj)
        {
            String query = "INSERT INTO CiRules(RuleId,CiType,FieldId,GroupId,SupplierId,VariantFingerprintId,FingerprintId,DoctypeId,ProfileId,TableId,Lcid,FieldType,FieldTableSupplierId,FieldTableCloudId,TrainedLineItemId,LineItemTypeId,ArchiveId,ReceiverExternalNumber,SupplierExternalNumber,ClientExternalNumber,Formula)" +
                            "VALUES (@ruleId,@ciType,@fieldId,@groupId,@supplierId,@variantFingerprintId,@fingerprintId,@doctypeId,@profileId,@tableId,@lcidx,@fieldTypex,@fieldTableSupplierId,@fieldTableCloudId,@trainedLineItemId,@lineItemTypeId,@archiveIdx,@receiverExtIdx,@supplierExtIdx,@clientExtIdx,@formulax);SELECT scope_identity();";
            // The statement text is adjusted for the connection before the command is created, so
            // the command always carries the final text.
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                DbParameter oraParam = null;
                int retValue = 0;
                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    // Data parameters are bound first; the output parameter, when one exists, is
                    // appended after all of them.
                    this.FillCiParams(obj, cmd, true);
                    // When GetOracleOutputParameter returns a parameter, the new id comes back
                    // through its Value after a non-query execute; when it returns null,
                    // ExecuteScalar returns the result of the trailing SELECT scope_identity()
                    // instead.
                    oraParam = this.DBConnection.Connection.GetOracleOutputParameter();
                    if (oraParam != null)
                    {
                        cmd.Parameters.Add(oraParam);
                        cmd.ExecuteNonQueryWithRetry();
                        // Convert.ToInt32 accepts the provider's numeric type here; a null or
                        // DBNull value in the output parameter would give 0 or throw, depending on
                        // what Convert receives.
                        retValue = Convert.ToInt32(oraParam.Value);
                    }
                    else
                        retValue = Convert.ToInt32(cmd.ExecuteScalarWithRetry());

                    // Id is assigned only after the command succeeded; if execution throws, obj
                    // keeps whatever Id it had before the call.
                    obj.Id = retValue;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Removes exactly one rule by its primary key Id. Every other field of obj is ignored, and
        /// when no row has that Id the statement simply affects nothing without raising an error
        /// here.
        /// </summary>
        public void DeleteCiObject(Learning.Domain.Entities.CI.CiRule obj)
        {
            String query = "DELETE FROM CiRules WHERE Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", obj.Id, DBConnection.Connection);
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
        /// Rewrites every column of the CiRules row identified by obj.Id. Because FillCiParams runs
        /// with fillNonUsed true, empty values overwrite stored data with NULL. For example, a rule
        /// whose ValidityContainer.SupplierId is -1 clears SupplierId in the row, and a RuleId of 0
        /// clears RuleId.
        /// </summary>
        public void UpdateCiObject(Learning.Domain.Entities.CI.CiRule obj)
        {
            String query = "UPDATE CiRules SET RuleId=@ruleId,CiType=@ciType,FieldId=@fieldId,GroupId=@groupId,SupplierId=@supplierId,VariantFingerprintId=@variantFingerprintId,FingerprintId=@fingerprintId,DoctypeId=@doctypeId,ProfileId=@profileId,TableId=@tableId,Lcid=@lcidx,FieldTableSupplierId=@fieldTableSupplierId,FieldTableCloudId=@fieldTableCloudId,FieldType=@fieldtypex,TrainedLineItemId=@trainedLineItemId,LineItemTypeId=@lineItemTypeId,ArchiveId=@archiveIdx,ReceiverExternalNumber=@receiverExtIdx,SupplierExternalNumber=@supplierExtIdx,ClientExternalNumber=@clientExtIdx,Formula=@formulax WHERE Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);

            try
            {
                DbParameter param = null;

                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    // The key parameter is bound from obj.Id, so the row to change must already
                    // have been loaded or inserted; an Id of -1 or 0 matches no row and the update
                    // changes nothing.
                    param = Database.GetDbParameter("id", obj.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    FillCiParams(obj, cmd, true);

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
        /// Loads every rule without a filter. The select uses *, and CreateFromReader reads 22
        /// columns by name, so the table must keep all of them.
        /// </summary>
        public List<CiRule> GetCaptureIntelligenceBase()
        {
            String query = "Select *  FROM CiRules;";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query,this.DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return this.GetCiRules(reader);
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
        /// Loads one rule by primary key. GetCiRule maps only the first row and returns null when
        /// the reader is empty, so callers must check the result.
        /// </summary>
        public Learning.Domain.Entities.CI.CiRule GetCaptureIntelligenceBase(int id)
        {
            String query = "Select *  FROM CiRules where Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query,this.DBConnection))
                {

                    DbParameter param = Database.GetDbParameter("id", id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return this.GetCiRule(reader);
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
        /// Deletes every rule whose scope matches ci. The condition comes from BuildCiWhere and has
        /// the values written into the SQL text as quoted literals rather than as parameters. With
        /// searchExact false, only the set fields restrict the delete; for example, a container
        /// with only SupplierId 7 and a positive CiType removes every rule of that type for
        /// supplier 7, whatever its other columns hold.
        /// </summary>
        public void DeleteCiObjects(CiDbContentContainer ci, bool searchExcat)
        {
            var query = "Delete  FROM CiRules where " + BuildCiWhere(ci, searchExcat) + ";";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query,this.DBConnection))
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
        /// Exact form: every field that is not set in ci must be NULL in the row, so only rules
        /// scoped exactly like ci are removed.
        /// </summary>
        public void DeleteCiObjects(CiDbContentContainer ci)
        {
            DeleteCiObjects(ci, true);            
        }
        /// <summary>
        /// Returns the rules whose scope matches container under the same exact or loose rule as
        /// DeleteCiObjects. The explicit column list names exactly the 22 columns CreateFromReader
        /// and FillValidityContainer read, so a column dropped from this list makes the mapping
        /// fail on the missing name.
        /// </summary>
        public List<CiRule> GetCiRules(CiDbContentContainer container, bool searchExact)
        {
            String query = "Select " +
                        "Id, " +
                        "RuleId, " +
                        "CiType, " +
                        "FieldId, " +
                        "FieldType, " +
                        "GroupId, " +
                        "SupplierId, " +
                        "VariantFingerprintId, " +
                        "FingerprintId, " +
                        "DoctypeId, " +
                        "ProfileId, " +
                        "TableId, " +
                        "Lcid, " +
                        "FieldTableCloudId, " +
                        "FieldTableSupplierId, " +
                        "LineItemTypeId, " +
                        "TrainedLineItemId, " +
                        "Formula, " +
                        "ArchiveId, " +
                        "ClientExternalNumber, " +
                        "SupplierExternalNumber, " +
                        "ReceiverExternalNumber " +
                        "FROM CiRules where " + BuildCiWhere(container, searchExact) + ";";
            // Adjustment happens after the where clause has been appended, so the literals built
            // by AddWhere are part of the text being adjusted.
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return this.GetCiRules(reader);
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
        /// Deletes every CultureInfos row with this Lcid. Only culture.Lcid is used, so Name and
        /// IsDefault need not match.
        /// </summary>
        public void DeleteCulture(Culture culture)
        {

            String query = "DELETE FROM CultureInfos WHERE Lcid=@lcidx;"; 
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query,this.DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("lcidx", culture.Lcid, DBConnection.Connection);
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
        /// Writes Lcid, Name and IsDefault. The command runs as a non-query, so the value of the
        /// trailing select is not read and nothing is written back into culture.
        /// </summary>
        public void InsertCulture(Culture culture)
        {
            String query = "INSERT INTO CultureInfos (Lcid,Name,IsDefault)" +
                "VALUES (@lcidx,@namex,@isdefault);SELECT scope_identity();";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                DbParameter param = null;

                using (IDbCommand cmd = Statics.GetCommand(query,this.DBConnection))
                {
                    param = Database.GetDbParameter("namex", culture.Name, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("lcidx", culture.Lcid, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("isdefault", culture.IsDefault, DBConnection.Connection);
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
        public void UpdateCulture(Culture culture)
        {
            String query = "UPDATE CultureInfos SET Name=@namex,Lcid=@lcidx,IsDefault=@isdefault WHERE Lcid=@id;";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);

            try
            {
                DbParameter param = null;

                using (IDbCommand cmd = Statics.GetCommand(query,this.DBConnection))
                {
                    param = Database.GetDbParameter("id", culture.Lcid, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("namex", culture.Name, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("lcidx", culture.Lcid, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("isdefault", culture.IsDefault, DBConnection.Connection);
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
        /// Updates one normalization row by Id in the table chosen by ocrNormalizationTable:
        /// Composite maps to OcrNormalizations and Attached maps to OcrNormalizationsAttached. The
        /// nineteen scope columns follow the NULL-on-empty rule of AddParam. NormalizationProvider
        /// is written as a byte array, or as NULL when the provider is null.
        /// </summary>
        public void UpdateOcrNormalization(OcrNormalization ocrNormalization, OcrNormalizationTable ocrNormalizationTable)
        {
            string normalizationTableName = GetNormalizationTableName(ocrNormalizationTable);
            String query = "UPDATE " + normalizationTableName +
                " SET CiType=@ciType,FieldId=@fieldId,GroupId=@groupId,SupplierId=@supplierId,VariantFingerprintId=@variantFingerprintId,FingerprintId=@fingerprintId,DoctypeId=@doctypeId,ProfileId=@profileId,TableId=@tableId,Lcid=@lcidx,FieldTableSupplierId=@fieldTableSupplierId,FieldTableCloudId=@fieldTableCloudId,FieldType=@fieldtypex,TrainedLineItemId=@trainedLineItemId,LineItemTypeId=@lineItemTypeId,ArchiveId=@archiveIdx,ReceiverExternalNumber=@receiverExtIdx,SupplierExternalNumber=@supplierExtIdx,ClientExternalNumber=@clientExtIdx,NormalizationProvider=@normproviderx WHERE Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);

            try
            {
                DbParameter param = null;

                using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
                {
                    // Id is bound before the scope parameters; FillCiParamsForNormalization then
                    // adds the remaining twenty values the SET list names.
                    param = Database.GetDbParameter("id", ocrNormalization.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                   
                    FillCiParamsForNormalization(ocrNormalization, cmd, true);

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
        /// Deletes a single normalization by Id from the table selected by ocrNormalizationTable;
        /// the scope and provider of the object are not consulted.
        /// </summary>
        public void DeleteOcrNormalization(OcrNormalization ocrNormalization, OcrNormalizationTable ocrNormalizationTable)
        {
            string normalizationTableName = GetNormalizationTableName(ocrNormalizationTable);
            String query = "DELETE FROM " + normalizationTableName + " WHERE Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query,this.DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", ocrNormalization.Id, DBConnection.Connection);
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
        /// Inserts a normalization into the chosen table and stores the generated key in
        /// ocrNormalization.Id. It uses the same output-parameter-or-scalar identity path as
        /// InsertCiObject.
        /// </summary>
        public void InsertOcrNormalization(OcrNormalization ocrNormalization, OcrNormalizationTable ocrNormalizationTable)
        {
            string normalizationTableName = GetNormalizationTableName(ocrNormalizationTable);
            String query = "INSERT INTO " + normalizationTableName +
                " (CiType,FieldId,GroupId,SupplierId,VariantFingerprintId,FingerprintId,DoctypeId,ProfileId,TableId,Lcid,FieldType,FieldTableSupplierId,FieldTableCloudId,TrainedLineItemId,LineItemTypeId,ArchiveId,ReceiverExternalNumber,SupplierExternalNumber,ClientExternalNumber,NormalizationProvider)" +
                "VALUES (@ciType,@fieldId,@groupId,@supplierId,@variantFingerprintId,@fingerprintId,@doctypeId,@profileId,@tableId,@lcidx,@fieldTypex,@fieldTableSupplierId,@fieldTableCloudId,@trainedLineItemId,@lineItemTypeId,@archiveIdx,@receiverExtIdx,@supplierExtIdx,@clientExtIdx,@normproviderx);SELECT scope_identity();";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);

            try
            {
                DbParameter param = null;
                int retValue = 0;

                using (IDbCommand cmd = Statics.GetCommand(query,this.DBConnection))
                {                    
                    FillCiParamsForNormalization(ocrNormalization, cmd, true);
                    param = DBConnection.Connection.GetOracleOutputParameter();
                    if (param != null)
                    {
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQueryWithRetry();
                        retValue = Convert.ToInt32(param.Value);
                    }
                    else
                        retValue = Convert.ToInt32(cmd.ExecuteScalarWithRetry());

                    ocrNormalization.Id = retValue;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Loads normalizations from the chosen table whose scope matches container. The select
        /// uses *, so the table must provide Id, the nineteen scope columns and
        /// NormalizationProvider for CreateNormalizationFromReader.
        /// </summary>
        public List<OcrNormalization> GetOcrNormalizations(CiDbContentContainer container, OcrNormalizationTable tableType, bool searchExact)
        {
            string normalizationTableName = GetNormalizationTableName(tableType);
            String query = "Select * FROM " + normalizationTableName + " WHERE " + BuildCiWhere(container, searchExact) + ";";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query,this.DBConnection))
                {

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return this.GetNormalizations(reader);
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
        /// Loads every culture; CreateCultureFromReader maps only Lcid and IsDefault from each row.
        /// </summary>
        public List<Culture> GetCultures()
        {
            String query = "Select * FROM CultureInfos;";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query,this.DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return this.GetCultures(reader);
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
        /// Deletes one RecognitionResults row by Id. The statement adjustment sits inside the try
        /// here, so a failure while adjusting the text is logged as well.
        /// </summary>
        public void DeleteFinalResult(int id)
        {
            var query = "DELETE FROM RecognitionResults where Id=@id;";
            try
            {
                query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(query,this.DBConnection))
                {
                    var param = Database.GetDbParameter("id", id, DBConnection.Connection);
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
        /// Deletes one RecognitionFieldResults row by Id, with the same structure and logging as
        /// DeleteFinalResult.
        /// </summary>
        public void DeleteResult(int id)
        {
            var query = "DELETE FROM RecognitionFieldResults where Id=@id;";
            try
            {
                query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(query,this.DBConnection))
                {
                    var param = Database.GetDbParameter("id", id, DBConnection.Connection);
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

        #endregion

        #region private methods
        /// <summary>
        /// Binds value to the parameter named paramValue unless it counts as empty. An Int32 is
        /// empty when it is 0 or negative; any other type is empty when it is null or its ToString
        /// is empty. Empty values become DBNull when fillNonUsed is true and are left out entirely
        /// when it is false. For example, FieldId -1 binds DBNull, while FieldId 5 binds 5.
        /// </summary>
        private void AddParam(IDbCommand cmd, bool fillNonUsed, object value, string paramValue, bool toByteArray = false)
        {
            DbParameter param = null;

            bool isEmpty = true;

            if (value != null)
            {
                // A non-null value on the byte-array path is converted with ToByteArray and bound
                // without the emptiness test; a null value skips this branch and ends up as DBNull
                // or absent like any empty value.
                if (toByteArray)
                {
                    param = Database.GetDbParameter(paramValue, value.ToByteArray(), DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    return;
                }
                else
                {
                    // Only boxed Int32 values get the positive check, which is why enums are cast
                    // to int before the call. Decimal, bool and DateTime values always have
                    // non-empty text, so a Prio of -1 or an IsActive of false is still bound as a
                    // real value.
                    if (value is Int32)
                    {
                        if (((int)value) > 0)
                        {
                            isEmpty = false;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(value.ToString()))
                        {
                            isEmpty = false;
                        }
                    }
                }
            }

            if (!isEmpty)
            {
                param = Database.GetDbParameter(paramValue, value, DBConnection.Connection);
                cmd.Parameters.Add(param);
            }
            else
            {
                // With fillNonUsed false, no parameter is created for an empty value, so any SQL
                // that names this placeholder must only be used with fillNonUsed true; every
                // caller in this class passes true.
                if (fillNonUsed)
                {
                    param = Database.GetDbParameter(paramValue, DBNull.Value, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                }
            }
        }
        /// <summary>
        /// Appends one condition to query, using the same emptiness test as AddParam. Set values
        /// become Column='value' joined with AND. Empty values become Column is null only when
        /// fillNonUsed is true and are otherwise skipped, so with fillNonUsed false the result can
        /// stay an empty string.
        /// </summary>
        private void AddWhere(ref string query, bool fillNonUsed, object value, string paramValue)
        {
            bool isEmpty = true;

            if (value != null)
            {
                if (value is Int32)
                {
                    if (((int)value) > 0)
                    {
                        isEmpty = false;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(value.ToString()))
                    {
                        isEmpty = false;
                    }
                }
            }

            if (!isEmpty)
            {
                if (!string.IsNullOrEmpty(query)) query += " AND ";
                // The value is always written as a quoted string literal with each single quote
                // doubled, so an int 12 becomes FieldId='12' and an ArchiveId of A'1 becomes
                // ArchiveId='A''1'. Each condition ends with a space before the next AND is added.
                query += paramValue + "='" + value.ToString().Replace("'", "''") + "' ";
            }
            else
            {
                if (fillNonUsed)
                {
                    if (!string.IsNullOrEmpty(query)) query += " AND ";
                    // Exact matching: a field the container leaves unset must be NULL in the row,
                    // which pairs with AddParam storing unset fields as NULL on write.
                    query += paramValue + " is null";
                }
            }
        }
        /// <summary>
        /// Binds the nineteen scope values under the placeholder names the insert and update
        /// statements use; renaming either side breaks the binding. CiType is cast to int so that
        /// it passes the Int32 test, and an enum whose numeric value is 0 or less is therefore
        /// stored as NULL.
        /// </summary>
        private void FillValidityContainerParams(IDbCommand cmd, bool fillNonUsed, CiDbContentContainer validityContainer)
        {
            AddParam(cmd, fillNonUsed, (int)validityContainer.CiType, "ciType");
            AddParam(cmd, fillNonUsed, validityContainer.DoctypeId, "doctypeId");
            AddParam(cmd, fillNonUsed, validityContainer.FieldId, "fieldId");
            AddParam(cmd, fillNonUsed, validityContainer.FingerprintId, "fingerprintId");
            AddParam(cmd, fillNonUsed, validityContainer.GroupId, "groupId");
            AddParam(cmd, fillNonUsed, validityContainer.ProfileId, "profileId");
            AddParam(cmd, fillNonUsed, validityContainer.SupplierId, "supplierId");
            AddParam(cmd, fillNonUsed, validityContainer.TableId, "tableId");
            AddParam(cmd, fillNonUsed, validityContainer.VariantFingerprintId, "variantFingerprintId");
            AddParam(cmd, fillNonUsed, validityContainer.Lcid, "lcidx");
            AddParam(cmd, fillNonUsed, validityContainer.FieldTableSupplierId, "fieldTableSupplierId");
            AddParam(cmd, fillNonUsed, validityContainer.FieldTableCloudId, "fieldTableCloudId");
            AddParam(cmd, fillNonUsed, validityContainer.FieldTypeId, "fieldTypex");
            AddParam(cmd, fillNonUsed, validityContainer.TrainedLineItemId, "trainedLineItemId");
            AddParam(cmd, fillNonUsed, validityContainer.LineItemTypeId, "lineItemTypeId");
            AddParam(cmd, fillNonUsed, validityContainer.ArchiveId, "archiveIdx");
            AddParam(cmd, fillNonUsed, validityContainer.ReceiverExternalNumber, "receiverExtIdx");
            AddParam(cmd, fillNonUsed, validityContainer.SupplierExternalNumber, "supplierExtIdx");
            AddParam(cmd, fillNonUsed, validityContainer.ClientExternalNumber, "clientExtIdx");
        }
        /// <summary>
        /// Rule values: RuleId goes through the emptiness test, so 0 or -1 is stored as NULL,
        /// followed by the shared scope values and the formula.
        /// </summary>
        private void FillCiParams(Learning.Domain.Entities.CI.CiRule ciRule, IDbCommand cmd, bool fillNonUsed)
        {
            DbParameter param = null;

            AddParam(cmd, fillNonUsed, ciRule.RuleId, "ruleId");
            FillValidityContainerParams(cmd, fillNonUsed, ciRule.ValidityContainer);

            // Formula is bound directly without the emptiness test, so an empty string is passed
            // as is rather than turned into DBNull.
            param = Database.GetDbParameter("formulax", ciRule.Formula, DBConnection.Connection);
            cmd.Parameters.Add(param);
        }
        /// <summary>
        /// Custom setting values for both InsertCustomSetting and UpdateCustomSetting. LastChangeOn
        /// is stamped with the local DateTime.Now on every write, which is the value the
        /// LastChangeOn queries near the end of the class compare against. ProcessingStepId 0 or
        /// less is stored as NULL, while Prio and IsActive are always bound.
        /// </summary>
        private void FillCiParams(CustomSetting customSetting, IDbCommand cmd, bool fillNonUsed)
        {
            AddParam(cmd, fillNonUsed, DateTime.Now, "lastChangeOn");
            AddParam(cmd, fillNonUsed, customSetting.ChangedBy, "changedByx");
            AddParam(cmd, fillNonUsed, customSetting.Prio, "priox");
            AddParam(cmd, fillNonUsed, customSetting.IsActive, "isActivex");
            AddParam(cmd, fillNonUsed, customSetting.ProcessingStepId, "processingStepIdx");
            AddParam(cmd, fillNonUsed, customSetting.EventName, "eventnamex");
            AddParam(cmd, fillNonUsed, customSetting.Description, "descriptionx");
            AddParam(cmd, fillNonUsed, customSetting.ActionConfig, "actionConfigx");
            AddParam(cmd, fillNonUsed, customSetting.ActionTypeName, "actionTypeNamex");
            AddParam(cmd, fillNonUsed, customSetting.ConditionConfig, "conditionConfigx");
            AddParam(cmd, fillNonUsed, customSetting.ConditionTypeName, "conditionTypeNamex");
            // Actions and Conditions take the byte-array path. CreateCustomSettingFromReader turns
            // the stored column back through ToObject and casts the result to the matching list
            // type.
            AddParam(cmd, fillNonUsed, customSetting.Actions, "actionsx", true);
            AddParam(cmd, fillNonUsed, customSetting.Conditions, "conditionsx", true);
            FillValidityContainerParams(cmd, fillNonUsed, customSetting.ValidityContainer);
        }
        /// <summary>
        /// Normalization values: the shared scope values plus the provider. A non-null
        /// NormalizationProvider is bound as a byte array under normproviderx, which
        /// CreateNormalizationFromReader turns back with ToObject.
        /// </summary>
        private void FillCiParamsForNormalization(OcrNormalization normalization, IDbCommand cmd, bool fillNonUsed)
        {
            DbParameter param = null;

            FillValidityContainerParams(cmd, fillNonUsed, normalization.ValidityContainer);
            if (normalization.NormalizationProvider != null)
            {
                param = Database.GetDbParameter("normproviderx", normalization.NormalizationProvider.ToByteArray(), DBConnection.Connection);
                cmd.Parameters.Add(param);
            }
            else
            {
                if (fillNonUsed)
                {
                    param = Database.GetDbParameter("normproviderx", DBNull.Value, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                }
            }
        }
        private void FillCiParamsForAttachedRegex(RegexListAttached normalization, IDbCommand cmd, bool fillNonUsed)
        {
            DbParameter param = null;

            param = Database.GetDbParameter("RegexListId", normalization.RegexListId, DBConnection.Connection);
            cmd.Parameters.Add(param);

            normalization.ContentContainer.CiType = CaptureThis.Common.CaptureIntelligence.CiType.CustomSetting;

            FillValidityContainerParams(cmd, fillNonUsed, normalization.ContentContainer);           
        }
        /// <summary>
        /// Builds the WHERE text shared by every container-based select and delete. The nineteen
        /// fields are checked in a fixed order. For example, with only SupplierId 7 and ArchiveId X
        /// set and searchExact false, the result is SupplierId='7'  AND ArchiveId='X' (assuming
        /// CiType is 0 or less). With searchExact true, all nineteen columns appear, the unset ones
        /// as is null.
        /// </summary>
        private string BuildCiWhere(CiDbContentContainer container, bool searchExact)
        {
            var queryWhere = "";

            AddWhere(ref queryWhere, searchExact, container.FieldTableSupplierId, "FieldTableSupplierId");
            AddWhere(ref queryWhere, searchExact, container.FieldTableCloudId, "FieldTableCloudId");
            AddWhere(ref queryWhere, searchExact, container.TrainedLineItemId, "TrainedLineItemId");
            AddWhere(ref queryWhere, searchExact, container.VariantFingerprintId, "VariantFingerprintId");
            AddWhere(ref queryWhere, searchExact, container.TableId, "TableId");
            AddWhere(ref queryWhere, searchExact, container.FingerprintId, "FingerprintId");
            AddWhere(ref queryWhere, searchExact, container.SupplierId, "SupplierId");
            // CiType is cast to int so that AddWhere compares its numeric value, and the column is
            // matched against that number as text.
            AddWhere(ref queryWhere, searchExact, ((int)container.CiType), "CiType");
            AddWhere(ref queryWhere, searchExact, container.DoctypeId, "DoctypeId");
            AddWhere(ref queryWhere, searchExact, container.FieldId, "FieldId");
            AddWhere(ref queryWhere, searchExact, container.GroupId, "GroupId");
            AddWhere(ref queryWhere, searchExact, container.ProfileId, "ProfileId");
            AddWhere(ref queryWhere, searchExact, container.Lcid, "Lcid");
            AddWhere(ref queryWhere, searchExact, container.FieldTypeId, "FieldType");
            AddWhere(ref queryWhere, searchExact, container.LineItemTypeId, "LineItemTypeId");
            AddWhere(ref queryWhere, searchExact, container.ArchiveId, "ArchiveId");
            AddWhere(ref queryWhere, searchExact, container.ReceiverExternalNumber, "ReceiverExternalNumber");
            AddWhere(ref queryWhere, searchExact, container.SupplierExternalNumber, "SupplierExternalNumber");
            AddWhere(ref queryWhere, searchExact, container.ClientExternalNumber, "ClientExternalNumber");
            return queryWhere;
        }
        /// <summary>
        /// Reads the nineteen scope columns of the current row into validityContainer. Integer
        /// columns holding NULL become -1 and text columns holding NULL become null. A scope
        /// written with FieldId 0 is stored as NULL and therefore comes back as -1.
        /// </summary>
        private void FillValidityContainer(IDataReader reader, CiDbContentContainer validityContainer)
        {
            object obj = null;

            obj = reader["CiType"];
            // CiType keeps whatever the container already held when the column is NULL; Enum.Parse
            // accepts the stored number as text as well as a member name, and throws for text that
            // matches neither.
            if (obj != null && obj.GetType() != typeof(DBNull))
            {
                validityContainer.CiType = (CaptureThis.Common.CaptureIntelligence.CiType)System.Enum.Parse(typeof(CaptureThis.Common.CaptureIntelligence.CiType), obj.ToString());
            }

            obj = reader["FieldId"];
            validityContainer.FieldId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["FieldType"];
            validityContainer.FieldTypeId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["GroupId"];
            validityContainer.GroupId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["SupplierId"];
            validityContainer.SupplierId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["VariantFingerprintId"];
            validityContainer.VariantFingerprintId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["FingerprintId"];
            validityContainer.FingerprintId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["DoctypeId"];
            validityContainer.DoctypeId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["ProfileId"];
            validityContainer.ProfileId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["TableId"];
            validityContainer.TableId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["Lcid"];
            validityContainer.Lcid = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["FieldTableCloudId"];
            validityContainer.FieldTableCloudId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["FieldTableSupplierId"];
            validityContainer.FieldTableSupplierId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["LineItemTypeId"];
            validityContainer.LineItemTypeId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["TrainedLineItemId"];
            validityContainer.TrainedLineItemId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["ArchiveId"];
            // The four text scope columns keep an empty string if one is stored, and only NULL
            // maps to null.
            validityContainer.ArchiveId = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

            obj = reader["ClientExternalNumber"];
            validityContainer.ClientExternalNumber = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

            obj = reader["ReceiverExternalNumber"];
            validityContainer.ReceiverExternalNumber = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

            obj = reader["SupplierExternalNumber"];
            validityContainer.SupplierExternalNumber = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;
        }
        /// <summary>
        /// Maps the current row to a new CiRule. The rule's own ValidityContainer object, not a new
        /// one, is filled, so the row must expose Id, RuleId, Formula and all nineteen scope
        /// columns.
        /// </summary>
        private CiRule CreateFromReader(IDataReader reader)
        {
            CiRule ciRule = new CiRule();

            object obj = null;

            obj = reader["Id"];
            ciRule.Id = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["RuleId"];
            ciRule.RuleId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;
            FillValidityContainer(reader, ciRule.ValidityContainer);
            
            obj = reader["Formula"];
            ciRule.Formula = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

            return ciRule;
        }
        /// <summary>
        /// Maps the current row of a CustomSettings select to a new CustomSetting. Missing numbers
        /// become -1, missing text becomes null and a missing IsActive becomes true. Actions and
        /// Conditions are restored through ToObject, and the scope columns are read last into the
        /// setting's own ValidityContainer.
        /// </summary>
        private CustomSetting CreateCustomSettingFromReader(IDataReader readerIn)
        {
            // All column reads in this method go through the IDataReaderExtender wrapper rather
            // than the raw reader, including the FillValidityContainer call at the end.
            var reader = new valreza.Data.IDataReaderExtender(readerIn);
            var ret = new CustomSetting();

            object obj = null;

            obj = reader["Id"];
            ret.Id = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["Description"];
            ret.Description = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

            obj = reader["ActionTypeName"];
            ret.ActionTypeName = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

            obj = reader["ActionConfig"];
            ret.ActionConfig = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

            obj = reader["ConditionTypeName"];
            ret.ConditionTypeName = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

            obj = reader["ConditionConfig"];
            ret.ConditionConfig = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

            obj = reader["ProcessingStepId"];
            ret.ProcessingStepId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["EventName"];
            ret.EventName = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

            obj = reader["ChangedBy"];
            // ChangedBy becomes the column text when present and null when the column is NULL.
            ret.ChangedBy = (obj != null && obj != DBNull.Value) ? (obj.ToString() ?? "") : null;

            ret.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"]).Value;
            obj = reader["Actions"];
            // Actions is replaced by the stored list or set to null, while Conditions are added
            // one by one into the collection the new object already holds, so Conditions stays a
            // collection even when the column is NULL.
            ret.Actions = (obj != null && obj != DBNull.Value) ? (System.Collections.Generic.List<CustomSettingAction>)(obj.ToObject()) : null;
            obj = reader["Conditions"];
            var condList = (obj != null && obj != DBNull.Value) ? (System.Collections.Generic.List<CustomSettingCondition>)(obj.ToObject()) : null;
            if (condList != null)
            {
                foreach (var element in condList)
                {
                    ret.Conditions.Add(element);
                }
            }
            obj = reader["Prio"];
            // Prio is read as decimal, with -1 when NULL; AddParam later writes a -1 back as a
            // real value because decimals skip the positive check.
            ret.Prio = (obj != null && obj != DBNull.Value) ? Convert.ToDecimal(obj) : -1;

            obj = reader["IsActive"];
            // A NULL IsActive is read as true, so rows without a stored flag behave as active.
            ret.IsActive = (obj == null || obj == DBNull.Value) ? true : Convert.ToBoolean(obj);

            FillValidityContainer(reader, ret.ValidityContainer);

            return ret;
        }
        /// <summary>
        /// Reads every remaining row into a list, returning an empty list when the reader has no
        /// rows.
        /// </summary>
        private List<CustomSetting> GetCustomSettings(IDataReader reader)
        {
            List<CustomSetting> list = new List<CustomSetting>();

            while (reader.Read())
            {
                var item = CreateCustomSettingFromReader(reader);

                list.Add(item);
            }

            return list;
        }
        /// <summary>
        /// Reads every remaining rule row into a list; an empty result gives an empty list, never
        /// null.
        /// </summary>
        private List<CiRule> GetCiRules(IDataReader reader)
        {
            List<CiRule> list = new List<CiRule>();

            while (reader.Read())
            {
                var item = CreateFromReader(reader);

                list.Add(item);
            }

            return list;
        }
        /// <summary>
        /// Maps the first row only and returns it at once; any further rows are left unread, and an
        /// empty reader gives null.
        /// </summary>
        private CiRule GetCiRule(IDataReader reader)
        {
            while (reader.Read())
            {
                var item = CreateFromReader(reader);

                return item;
            }
            return null;
        }      
        /// <summary>
        /// Maps a normalization row. A fresh CiDbContentContainer replaces whatever
        /// ValidityContainer the new object had, and a NULL NormalizationProvider becomes null,
        /// otherwise the stored bytes are turned back with ToObject and cast to
        /// OcrNormalizationBase.
        /// </summary>
        private OcrNormalization CreateNormalizationFromReader(IDataReader reader)
        {
            OcrNormalization normalization = new OcrNormalization();

            object obj = null;

            obj = reader["Id"];
            normalization.Id = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            normalization.ValidityContainer = new CiDbContentContainer();

            FillValidityContainer(reader, normalization.ValidityContainer);

            obj = reader["NormalizationProvider"];
            normalization.NormalizationProvider = (obj != null && obj != DBNull.Value) ? (OcrNormalizationBase)(obj.ToObject()) : null;
            
            return normalization;
        }
        private List<OcrNormalization> GetNormalizations(IDataReader reader)
        {
            List<OcrNormalization> list = new List<OcrNormalization>();

            while (reader.Read())
            {
                var item = CreateNormalizationFromReader(reader);

                list.Add(item);
            }

            return list;
        }
        /// <summary>
        /// Maps a culture row: Lcid becomes -1 when NULL, and IsDefault becomes false when NULL.
        /// </summary>
        private Culture CreateCultureFromReader(IDataReader reader)
        {
            Culture culture = new Culture();

            object obj = null;

            obj = reader["Lcid"];
            culture.Lcid = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["IsDefault"];
            // IsDefault is converted through its text, so the column value must read as True or
            // False in any case; other text makes Convert.ToBoolean throw a FormatException.
            culture.IsDefault = (obj != null && obj != DBNull.Value) ? Convert.ToBoolean(obj.ToString()) : false;
            
            return culture;
        }
        private List<Culture> GetCultures(IDataReader reader)
        {
            List<Culture> list = new List<Culture>();

            while (reader.Read())
            {
                var item = CreateCultureFromReader(reader);

                list.Add(item);
            }

            return list;
        }
        private RegexList CreateRegexListFromReader(IDataReader reader)
        {
            RegexList regexList = new RegexList();

            object obj = null;

            obj = reader["Id"];
            regexList.Id = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            obj = reader["Name"];
            regexList.Name = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;
            
            regexList.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"]).Value;

            return regexList;
        }
        private List<RegexList> GetRegexLists(IDataReader reader)
        {
            List<RegexList> list = new List<RegexList>();

            while (reader.Read())
            {
                var item = CreateRegexListFromReader(reader);

                list.Add(item);
            }

            return list;
        }
        private RegexList GetRegexList(IDataReader reader)
        {
            while (reader.Read())
            {
                var item = CreateRegexListFromReader(reader);

                return item;
            }
            return null;
        }
        private RegexListAttached CreateAttachedRegexListFromReader(IDataReader reader)
        {
            RegexListAttached regexList = new RegexListAttached();

            object obj = null;

            obj = reader["Id"];
            regexList.Id = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

            regexList.ContentContainer = new CiDbContentContainer();
            FillValidityContainer(reader, regexList.ContentContainer);
            
            obj = reader["RegexListId"];
            regexList.RegexListId = (obj != null && obj != DBNull.Value) ? int.Parse(obj.ToString()) : 0;

            return regexList;
        }
        private List<RegexListAttached> GetAttachedRegexLists(IDataReader reader)
        {
            List<RegexListAttached> list = new List<RegexListAttached>();

            while (reader.Read())
            {
                var item = CreateAttachedRegexListFromReader(reader);

                list.Add(item);
            }

            return list;
        }
        private RegexListAttached GetAttachedRegexList(IDataReader reader)
        {
            while (reader.Read())
            {
                var item = CreateAttachedRegexListFromReader(reader);

                return item;
            }
            return null;
        }
        private string GetFormatTableName(FormatTable tableType)
        {
            switch (tableType)
            {
                case FormatTable.Attached:
                    return "FormatsAttached";
            }

            throw new NotSupportedException(tableType.ToString());
        }

        /// <summary>
        /// Maps the table kind to the table name that gets concatenated into the normalization
        /// statements; any other enum value returns an empty string.
        /// </summary>
        private string GetNormalizationTableName(OcrNormalizationTable tableType)
        {
            switch (tableType)
            {
                case OcrNormalizationTable.Composite:
                    return "OcrNormalizations";
                case OcrNormalizationTable.Attached:
                    return "OcrNormalizationsAttached";
            }

            return "";
        }
        #endregion

        /// <summary>
        /// Passes the RegexLists table name, the list id and the date to
        /// LastChangeOnForEntityChanged and returns its answer unchanged.
        /// </summary>
        public bool LastChangeOnChangedForRegexList(DateTime lastChangeOn, int regexListId)
        {
            return this.LastChangeOnForEntityChanged("RegexLists", regexListId, lastChangeOn);
        }

        #region customSettings
        /// <summary>
        /// Reads all custom settings
        /// </summary>
        /// <returns></returns>
        public List<CustomSetting> GetCustomSettings(CiDbContentContainer container, bool searchExact, int processingStep, string eventName)
        {
            // Selects custom settings by scope through BuildCiWhere; the NOLOCK table hint lets
            // SQL Server read without taking shared locks, so uncommitted rows can be returned.
            // The select uses *, so the table must supply every column
            // CreateCustomSettingFromReader reads.
            var query = "SELECT * FROM CustomSettings WITH (NOLOCK) WHERE " + BuildCiWhere(container, searchExact) + ";";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return this.GetCustomSettings(reader);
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
        /// Deletes custom settings which fit the container
        /// </summary>
        /// <param name="ci"></param>
        /// <param name="searchExact"></param>
        public void DeleteCustomSettings(CiDbContentContainer ci, bool searchExact)
        {
            // Deletes every custom setting whose scope matches ci, exact or loose as in
            // DeleteCiObjects; values are embedded as quoted literals by BuildCiWhere.
            var query = "Delete FROM CustomSettings where " + BuildCiWhere(ci, searchExact) + ";";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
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
        /// Deletes custom settings which do match the searchCriteria exact
        /// </summary>
        /// <param name="ci"></param>
        public void DeleteCustomSettings(CiDbContentContainer ci)
        {
            // Exact form, so only settings whose unset scope columns are NULL are removed.
            this.DeleteCustomSettings(ci, true);
        }
        /// <summary>
        /// Deletes a custom setting from the database
        /// </summary>
        /// <param name="obj"></param>
        public void DeleteCustomSetting(CustomSetting obj)
        {
            //delete a spezial entry
            String query = "DELETE FROM CustomSettings WHERE Id=@id;";
            // Deletes one custom setting by primary key; only obj.Id is used.
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", obj.Id, DBConnection.Connection);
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
        /// Insert a custom setting to the database.
        /// </summary>
        /// <param name="obj"></param>
        public void InsertCustomSetting(CustomSetting obj)
        {
            // When the object carries a web container, SetContainer runs before any parameter is
            // built, so the values it transfers are the ones written to the row.
            if (obj.CiDbContentContainerForWeb != null)
            {
                //transfer container
                obj.SetContainer();
            }

            String query = "INSERT INTO CustomSettings(" +
                "CiType,FieldId,GroupId,SupplierId,VariantFingerprintId,FingerprintId,DoctypeId,ProfileId,TableId,Lcid,FieldType," +
                "FieldTableSupplierId,FieldTableCloudId,TrainedLineItemId,LineItemTypeId,ArchiveId,ReceiverExternalNumber,SupplierExternalNumber,ClientExternalNumber," +
                "ProcessingStepId,EventName,Description,ConditionConfig,ConditionTypeName,ActionTypeName,ActionConfig,LastChangeOn,Actions,Conditions,IsActive,Prio,ChangedBy)VALUES (" +
                "@ciType,@fieldId,@groupId,@supplierId,@variantFingerprintId,@fingerprintId,@doctypeId,@profileId,@tableId,@lcidx,@fieldTypex," +
                "@fieldTableSupplierId,@fieldTableCloudId,@trainedLineItemId,@lineItemTypeId,@archiveIdx,@receiverExtIdx,@supplierExtIdx,@clientExtIdx," +
                "@processingStepIdx,@eventNamex,@descriptionx,@conditionConfigx,@conditionTypeNamex,@actionTypeNamex,@actionConfigx,@lastChangeOn,@actionsx,@conditionsx,@isActivex,@priox,@changedByx);SELECT scope_identity();";
            // CiType is forced to CustomSetting on the caller's own ValidityContainer before
            // FillCiParams reads it, so every inserted setting is stored with that type and the
            // caller sees the change.
            obj.ValidityContainer.CiType = CaptureThis.Common.CaptureIntelligence.CiType.CustomSetting;
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);

            try
            {
                DbParameter param = null;
                int retValue = 0;

                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    // All thirty-two data parameters are bound first: the nineteen scope values,
                    // twelve setting values and the LastChangeOn stamp; the identity then comes
                    // back through the Oracle output parameter or the scalar select, as in
                    // InsertCiObject.
                    FillCiParams(obj, cmd, true);
                    param = this.DBConnection.Connection.GetOracleOutputParameter();
                    if (param != null)
                    {
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQueryWithRetry();
                        retValue = Convert.ToInt32(param.Value);
                    }
                    else
                        retValue = Convert.ToInt32(cmd.ExecuteScalarWithRetry());

                    // The generated key is written into obj.Id only after execution succeeded.
                    obj.Id = retValue;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Update a custom setting.
        /// Updates only the CustomSetting member not the List of CustomSettings.
        /// </summary>
        /// <param name="obj"></param>
        public void UpdateCustomSetting(CustomSetting obj)
        {
            // Same container transfer as on insert. CiType is not forced here, so the row receives
            // whatever CiType the container currently holds.
            if (obj.CiDbContentContainerForWeb != null)
            {
                //transfer container
                obj.SetContainer();
            }

            String query = "UPDATE CustomSettings SET " +
                "CiType=@ciType,FieldId=@fieldId,GroupId=@groupId,SupplierId=@supplierId,VariantFingerprintId=@variantFingerprintId," +
                "FingerprintId=@fingerprintId,DoctypeId=@doctypeId,ProfileId=@profileId,TableId=@tableId,Lcid=@lcidx,FieldTableSupplierId=@fieldTableSupplierId,"+
                "FieldTableCloudId=@fieldTableCloudId,FieldType=@fieldtypex,TrainedLineItemId=@trainedLineItemId,LineItemTypeId=@lineItemTypeId,"+
                "ArchiveId=@archiveIdx,ReceiverExternalNumber=@receiverExtIdx,SupplierExternalNumber=@supplierExtIdx,ClientExternalNumber=@clientExtIdx,"+
                "ProcessingStepId=@processingStepIdx,EventName=@eventNamex,Description=@descriptionx,ConditionConfig=@conditionConfigx,"+
                "ConditionTypeName=@conditionTypeNamex,ActionTypeName=@actionTypeNamex,"+
                "ActionConfig=@actionConfigx,LastChangeOn=@lastChangeOn,Actions=@actionsx,Conditions=@conditionsx,IsActive=@isActivex,Prio=@priox,ChangedBy=@changedByx " + 
                " WHERE Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);

            try
            {
                DbParameter param = null;

                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    // The key comes from obj.Id, and FillCiParams also restamps LastChangeOn with
                    // the current time, so every update moves the setting's change date forward.
                    param = Database.GetDbParameter("id", obj.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    FillCiParams(obj, cmd, true);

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
        /// Read all custom settings which doesnt map to an archiveId
        /// </summary>
        /// <returns></returns>
        public List<CustomSetting> GetCustomSettingsWithoutArchiveIdSet()
        {
            // Matches both NULL and empty-string ArchiveId values, so settings stored either way
            // count as not mapped to an archive.
            String query = "Select * FROM CustomSettings where ArchiveId is null or ArchiveId = '';";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        var retValue = this.GetCustomSettings(reader);
                        return retValue;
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
        /// Read all custom settings which doesnt map to an archiveId
        /// and wherer last change is greater then the given min date
        /// </summary>
        /// <returns></returns>
        public List<CustomSetting> GetCustomSettingsWithoutArchiveIdSet(DateTime minDate)
        {
            // Only settings changed strictly after minDate are returned; a setting stamped exactly
            // at minDate is excluded. The comparison is against the local-time stamp FillCiParams
            // writes.
            String query = "Select * FROM CustomSettings where (ArchiveId is null or ArchiveId = '') and LastChangeOn > @lastChangeOn;";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    cmd.Parameters.Add(Database.GetDbParameter("lastChangeOn", minDate, DBConnection.Connection));                    

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return this.GetCustomSettings(reader);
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
        /// Returns the count of custom settings which doesnt map to an archive entry
        /// </summary>
        /// <returns></returns>
        public int GetCustomSettingsCountWithoutArchiveIdSet()
        {
            // Same archive filter as the list methods; ExecuteScalar returns the single count
            // value, which Convert.ToInt32 turns into the result.
            String query = "Select Count(*) FROM CustomSettings where (ArchiveId is null or ArchiveId = '');";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    var retValue = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    return retValue;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Returns true if the latest change is later than the given date
        /// </summary>
        /// <param name="lastChangeOn"></param>
        /// <returns></returns>
        public bool LastChangeOnChangedForCustomSettings(DateTime lastChangeOn)
        {
            // Compares the newest LastChangeOn among unmapped settings with the given date. For
            // example, a stored maximum of 10:00 against a given 09:00 returns true, and against
            // 10:00 it returns false.
            String query = "Select MAX(LastChangeOn) FROM CustomSettings where ArchiveId is null or ArchiveId = '';";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    var retValue = cmd.ExecuteScalarWithRetry();
                    // MAX over no matching rows returns DBNull, which is reported as no change;
                    // otherwise the scalar is cast directly to DateTime, so the column must come
                    // back as a date value.
                    if (retValue.GetType() == typeof(DBNull))
                    {
                        return false;
                    }
                    else
                    {
                        return (DateTime)retValue > lastChangeOn;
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
        /// refresh the customSetting base on the id
        /// </summary>
        /// <param name="customSetting"></param>
        public void Refresh(CustomSetting customSetting)
        {
            // A null argument throws, and an Id of 0 returns at once without a query, leaving the
            // object untouched.
            if (customSetting == null) throw new ArgumentNullException("customSetting");
            if (customSetting.Id == 0) return;

            var query = "Select * FROM CustomSettings where Id = @idx;";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    cmd.Parameters.Add(Database.GetDbParameter("idx", customSetting.Id, DBConnection.Connection));                    

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        var list = GetCustomSettings(reader);

                        // SingleOrDefault throws if more than one row shares the Id. When no row
                        // matches, the caller's object is left unchanged instead of being cleared.
                        var fromDb = list.SingleOrDefault();
                        if (fromDb != null)
                        {
                            // The loaded copy passes its data to the caller's instance through
                            // WriteDataTo, so references held elsewhere to customSetting see the
                            // refreshed values.
                            fromDb.WriteDataTo(customSetting);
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

        /// <summary>
        /// return customSetting by id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CustomSetting GetCustomSettingById(int id)
        {
            // Never returns null: when the id is 0 or matches no row, the result is a new
            // CustomSetting whose only assigned value is that Id.
            var retValue = new CustomSetting();
            retValue.Id = id;
            this.Refresh(retValue);
            return retValue;
        }
        /// <summary>
        /// Updates priority field
        /// </summary>
        /// <param name="rule"></param>
        public void UpdatePriority(CustomSetting rule)
        {
            // Changes only Prio for the given id and leaves LastChangeOn untouched. There is no
            // try block here, so failures reach the caller without being logged by this class.
            String query = "Update CustomSettings set Prio = @priox where id = @idx;";
            query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
            using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
            {               
                // Prio is bound directly, so a value of -1 read from a NULL column is stored as -1
                // rather than as NULL.
                DbParameter param = Database.GetDbParameter("priox", rule.Prio, DBConnection.Connection);
                cmd.Parameters.Add(param);
                param = Database.GetDbParameter("idx", rule.Id, DBConnection.Connection);
                cmd.Parameters.Add(param);
                cmd.ExecuteNonQueryWithRetry();
            }
        }
        #endregion
    }
}
