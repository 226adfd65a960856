/*
 * Stores and loads recognition field definitions and the tables tied to a field by id: field-type
 * links, value-list links, group membership, fixed values per fingerprint and QA levels per
 * profile and supplier. Each method builds a parameterized SQL statement, usually passes it
 * through Database.AdjustSqlCommandForOracle, binds values with Database.GetDbParameter and runs
 * it through the retrying Execute helpers. All field writes share GetInsertOrUpdateParameters, and
 * field reads share GetFieldFromReader. Inserts write the generated id back onto the object, and
 * most link methods reject ids of zero or below, so an object is inserted before it is linked.
 */
using System.Linq;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Data;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Data.IRepositories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using FieldValueType = valreza.Learning.Domain.ValueObjects.Recognition.FieldValueType;

namespace valreza.Learning.Data.Repositories
{
    public class FieldRepository : RepositoryBase, IFieldRepository
    {
        /// <summary>
        /// One logger shared by every instance. The catch blocks below log through it and then use
        /// a bare throw, which keeps the original stack trace, so callers still receive the
        /// provider's own exception. GetFieldFromReader is the one method that logs at Warn level
        /// and returns instead of rethrowing.
        /// </summary>
        static readonly ILog _log = LogManager.GetLogger(typeof(FieldRepository));

        public FieldRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private IEnumerable<DbParameter> GetInsertOrUpdateParameters(Field field)
        {
            List<DbParameter> result = new List<DbParameter>();
            object value;
            if (!string.IsNullOrEmpty(field.Name))
            {
                // The limit is counted with string.Length. Example: a 101-character name throws
                // ArgumentOutOfRangeException carrying 101 as the actual value, and nothing is
                // written.
                if (field.Name.Length > 100)
                    throw new ArgumentOutOfRangeException("field.Name", field.Name.Length, "Fieldname " + field.Name + " exeeds max length of 100");
                value = field.Name;
            }
            else
            {
                // Null and empty names both become DB NULL. GetFieldFromReader turns a NULL
                // Fieldname into an empty Name, because DBNull's ToString returns an empty string.
                value = DBNull.Value;
            }
            DbParameter param = Database.GetDbParameter("name", value, DBConnection.Connection);
            result.Add(param);

            if (!string.IsNullOrEmpty(field.InternalName))
            {
                // Same check as for the name, with a limit of 150 characters.
                if (field.InternalName.Length > 150)
                    throw new ArgumentOutOfRangeException("field.InternalName", field.InternalName.Length, "InternalName " + field.InternalName + " exeeds max length of 150");
                value = field.InternalName;
            }
            else
            {
                // A missing or empty internal name is stored as the literal text Custom, not NULL.
                // A field inserted with InternalName null therefore reloads through
                // GetFieldFromReader with InternalName set to Custom.
                value = "Custom";
            }
            param = Database.GetDbParameter("internalname", value, DBConnection.Connection);
            result.Add(param);

            // Addition and CustomValidator follow one rule: empty text is stored as NULL, and
            // GetFieldFromReader maps NULL back to null. An empty string therefore reloads as
            // null.
            value = !string.IsNullOrEmpty(field.Addition) ? field.Addition : Convert.DBNull;
            param = Database.GetDbParameter("addition", value, DBConnection.Connection);
            result.Add(param);

            value = !string.IsNullOrEmpty(field.CustomValidator) ? field.CustomValidator : Convert.DBNull;
            param = Database.GetDbParameter("cvalid", value, DBConnection.Connection);
            result.Add(param);

            value = field.IsDoctypeField;
            param = Database.GetDbParameter("doctypeField", value, DBConnection.Connection);
            result.Add(param);

            // The timestamp comes from the local clock when the parameters are built. Every insert
            // or update overwrites LastChangeOn this way, and the Field object's own LastChangeOn
            // value is never sent.
            param = Database.GetDbParameter("lastChangeOn", DateTime.Now, DBConnection.Connection);
            result.Add(param);

            param = Database.GetDbParameter("isvirtual", field.IsVirtual, DBConnection.Connection);
            result.Add(param);

            // Only positive doctype ids are stored. Zero or a negative id becomes NULL, which
            // GetFieldFromReader reads back as 0. Example: DoctypeId -1 is saved as NULL and
            // reloads as 0.
            if (field.DoctypeId > 0)
            {
                param = Database.GetDbParameter("doctypeId", field.DoctypeId, DBConnection.Connection);
                result.Add(param);
            }
            else
            {
                param = Database.GetDbParameter("doctypeId", DBNull.Value, DBConnection.Connection);
                result.Add(param);
            }

            param = Database.GetDbParameter("IsFullTextEnabledx", field.IsFullTextSearchEnabled, DBConnection.Connection);
            result.Add(param);

            param = Database.GetDbParameter("AllowOcrSelect", field.AllowOcrSelect, DBConnection.Connection);
            result.Add(param);

            param = Database.GetDbParameter("useForCustomSettings", field.UseForCustomSettings, DBConnection.Connection);
            result.Add(param);

            param = Database.GetDbParameter("useForRecognition", field.UseForRecognition, DBConnection.Connection);
            result.Add(param);

            param = Database.GetDbParameter("isGroupingField", field.IsGroupingField, DBConnection.Connection);
            result.Add(param);

            // Stored as the enum member's name, which GetFieldFromReader parses back with
            // Enum.Parse. Renaming a GroupingAction member would make rows written under the old
            // name fail to parse.
            param = Database.GetDbParameter("groupingAction", field.GroupingAction.ToString(), DBConnection.Connection);
            result.Add(param);

            param = Database.GetDbParameter("fullTextKeyword", field.IsFullTextKeywordSearchEnabled, DBConnection.Connection);
            result.Add(param);

            // Written as the name of the FieldValueType.Value member. On read, the name is parsed
            // and then matched against FieldValueType.GetValueTypes, so the stored text must stay
            // a valid member name.
            param = Database.GetDbParameter("valueType", Enum.GetName(typeof(FieldValueType.Value), field.ValueType.ValueType), DBConnection.Connection);
            result.Add(param);

            param = Database.GetDbParameter("AllowedForInFieldSearchx", field.AllowedForInFieldSearch, DBConnection.Connection);
            result.Add(param);

            param = Database.GetDbParameter("IsInFieldSearchEnabledx", field.IsInFieldSearchEnabled, DBConnection.Connection);
            result.Add(param);

            // A null id list is stored as an empty string instead of NULL. After a round trip, a
            // null InFieldSearchFieldIds reloads as an empty string.
            param = Database.GetDbParameter("InFieldSearchFieldIdsx", field.InFieldSearchFieldIds ?? "", DBConnection.Connection);
            result.Add(param);

            param = Database.GetDbParameter("IgnoreForStatisticx", field.IgnoreForStatistic, DBConnection.Connection);
            result.Add(param);

            param = Database.GetDbParameter("Invisiblex", field.IsInvisible, DBConnection.Connection);
            result.Add(param);

            // Sent as is, including zero. On read, only a NULL column falls back to 100.
            param = Database.GetDbParameter("MaxValueLengthx", field.MaxValueLength, DBConnection.Connection);
            result.Add(param);

            // Zero means no container and is stored as NULL, which reads back as 0. Any other
            // value, including a negative one, is stored unchanged.
            param = Database.GetDbParameter("normalizationContainerId", field.NormalizationContainerId != 0 ? field.NormalizationContainerId : Convert.DBNull, DBConnection.Connection);
            result.Add(param);

            // Translation text and line category go out without a null check. On read, a DBNull
            // value in either column becomes an empty string.
            param = Database.GetDbParameter("TranslationText", field.DisplayNameTranslationCSV, DBConnection.Connection);
            result.Add(param);

            param = Database.GetDbParameter("LineCategory", field.LineCategory, DBConnection.Connection);
            result.Add(param);

            param = Database.GetDbParameter("doNotShowInTraining", field.DoNotShowInTraining, DBConnection.Connection);
            result.Add(param);

            param = Database.GetDbParameter("IgnoreStandardSettingsInUpdater", field.IgnoreStandardSettingsInUpdater, DBConnection.Connection);
            result.Add(param);

            param = Database.GetDbParameter("allowMultiLine", field.AllowMultiLine, DBConnection.Connection);
            result.Add(param);

            return result;
        }

        /// <summary>
        /// Inserts a new Fields row and assigns the database-generated id to field.Id; the link
        /// methods below need that id before they accept the field. The statement ends with SELECT
        /// scope_Identity(), the SQL Server function that returns the identity generated in the
        /// same scope, so the new id comes back in the same round trip.
        /// </summary>
        public void InsertField(Field field)
        {
            if (field == null)
                throw new ArgumentNullException("field");

            _log.InfoFormatOrConsole("Insert Field: " + field.InternalName);

            // field.Id is only assigned once the statement has run. If an exception is thrown
            // first, this value is discarded and field.Id keeps whatever it held before the call.
            int outputValue = -1;
            string strInsert = "INSERT INTO Fields (Fieldname,CustomValidator,Addition,DoctypeField,LastChangeOn,IsVirtual,DoctypeId,IsFullTextSearchEnabled,AllowOcrSelect,UseForCustomSettings,IsFullTextKeywordSearchEnabled,ValueType,InternalName,AllowedForInFieldSearch,IsInFieldSearchEnabled,InFieldSearchFieldIds,IgnoreForStatistic,MaxValueLength,NormalizationContainerId,IsGroupingField,GroupingAction,DoNotShowInTraining,AllowMultiLine,TranslationText,Invisible,IgnoreStandardSettingsInUpdater,UseForRecognition) VALUES (@name,@cvalid,@addition,@doctypeField,@lastChangeOn,@isvirtual,@doctypeId,@IsFullTextEnabledx,@AllowOcrSelect,@useForCustomSettings,@fulltextKeyword,@valueType,@internalname,@AllowedForInFieldSearchx,@IsInFieldSearchEnabledx,@InFieldSearchFieldIdsx,@IgnoreForStatisticx,@MaxValueLengthx,@normalizationContainerId,@isGroupingField,@groupingAction,@doNotShowInTraining,@allowMultiLine,@TranslationText,@Invisiblex,@IgnoreStandardSettingsInUpdater,@useForRecognition);SELECT scope_Identity();";

            strInsert = Database.AdjustSqlCommandForOracle(strInsert, DBConnection.Connection);

            try
            {
                // The using block disposes the command even when execution throws; the catch below
                // then logs and rethrows.
                using (IDbCommand command = Statics.GetCommand(strInsert, DBConnection))
                {
                    IEnumerable<DbParameter> parameters = GetInsertOrUpdateParameters(field);
                    foreach (DbParameter dbParameter in parameters)
                    {
                        command.Parameters.Add(dbParameter);
                    }

                    // When the helper returns an output parameter, it is added and the id is read
                    // from its Value after a non-query run. Otherwise ExecuteScalarWithRetry
                    // returns the first column of the first row, which is the scope_Identity
                    // value. Convert.ToInt32 accepts the numeric type that scope_Identity yields
                    // on SQL Server.
                    var prmOutput = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (prmOutput != null)
                    {
                        command.Parameters.Add(prmOutput);
                        command.ExecuteNonQueryWithRetry();
                        outputValue = Convert.ToInt32(prmOutput.Value);
                    }
                    else
                        outputValue = Convert.ToInt32(command.ExecuteScalarWithRetry());

                    field.Id = outputValue;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Overwrites every column the insert sets, for the row whose Id equals field.Id, using the
        /// same parameter list as InsertField plus fieldid. An id of zero or below throws before
        /// any SQL runs. A positive id that matches no row updates nothing and raises no error.
        /// </summary>
        public void UpdateField(Field field)
        {
            if (field == null)
                throw new ArgumentNullException("field");

            if (field.Id <= 0) throw new ArgumentNullException("id");

            _log.InfoFormatOrConsole($"Update Field: {field.InternalName} #{field.Id}");

            string sql = "UPDATE Fields SET Fieldname=@name,CustomValidator=@cvalid,Addition=@addition,DoctypeField=@doctypeField, LastChangeOn=@lastChangeOn,IsVirtual=@isvirtual,DoctypeId=@doctypeId,IsFullTextSearchEnabled=@IsFullTextEnabledx, AllowOcrSelect=@AllowOcrSelect,UseForCustomSettings=@useForCustomSettings,IsGroupingField=@isGroupingField,GroupingAction=@groupingAction,DoNotShowInTraining=@doNotShowInTraining,ValueType=@valueType, IsFullTextKeywordSearchEnabled=@fullTextKeyword, InternalName=@internalname, AllowedForInFieldSearch=@AllowedForInFieldSearchx, IsInFieldSearchEnabled=@IsInFieldSearchEnabledx, InFieldSearchFieldIds=@InFieldSearchFieldIdsx, IgnoreForStatistic=@IgnoreForStatisticx,Invisible=@Invisiblex, MaxValueLength=@MaxValueLengthx, NormalizationContainerId=@normalizationContainerId, AllowMultiLine=@allowMultiLine,TranslationText=@TranslationText, IgnoreStandardSettingsInUpdater=@IgnoreStandardSettingsInUpdater, UseForRecognition=@useForRecognition  WHERE Id=@fieldid;";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    IEnumerable<DbParameter> parameters = GetInsertOrUpdateParameters(field);
                    foreach (DbParameter dbParameter in parameters)
                    {
                        command.Parameters.Add(dbParameter);
                    }

                    // fieldid is bound after the shared set and is used only in the WHERE clause.
                    DbParameter param = Database.GetDbParameter("fieldid", field.Id, DBConnection.Connection);
                    command.Parameters.Add(param);

                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes rows in four tables that refer to the field id: rule conditions, output
        /// mappings, lookup-table field links and lookup-table virtual-field links. The Fields row
        /// itself stays; DeleteField removes it.
        /// </summary>
        public void DeleteFieldFromLookups(int fieldId)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");
            // The four deletes run as separate commands in the order shown. If one fails, the
            // exception is logged and rethrown after the earlier deletes have already executed,
            // and the later ones are not attempted.
            try
            {
                string strSql = "DELETE FROM RuleCondition WHERE FieldId=@fieldid;";
                strSql = Database.AdjustSqlCommandForOracle(strSql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(strSql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }

                // Here the field id is compared with LineItemColumnId, so this clears mappings
                // that use the field as a line-item column.
                strSql = "DELETE FROM OutputMapping WHERE LineItemColumnId=@fieldid;";
                strSql = Database.AdjustSqlCommandForOracle(strSql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(strSql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }

                strSql = "DELETE FROM LookupTable_Field WHERE FieldId=@fieldid;";
                strSql = Database.AdjustSqlCommandForOracle(strSql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(strSql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }

                strSql = "DELETE FROM LookupTable_VirtualField WHERE VirtualFieldId=@fieldid;";
                strSql = Database.AdjustSqlCommandForOracle(strSql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(strSql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes only the Fields row. It does not touch rows cleared by DeleteFieldFromLookups or
        /// the link rows handled elsewhere in this class: type relations, value lists, group links,
        /// fixed values and QA levels.
        /// </summary>
        public void DeleteField(Field field)
        {
            if (field == null)
                throw new ArgumentNullException("field");

            if (field.Id <= 0) throw new ArgumentNullException("id");

            _log.InfoFormatOrConsole($"Delete Field: {field.InternalName} #{field.Id}");

            try
            {
                string sql = "DELETE FROM Fields WHERE Id=@fieldid;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", field.Id, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes each field in list order, each with its own command. Ids are not checked here,
        /// so a field with Id 0 simply matches no row. An exception, including one from a null
        /// element, stops the loop and leaves the earlier fields deleted. An empty list does
        /// nothing.
        /// </summary>
        public void DeleteFields(List<Field> fields)
        {
            if (fields == null)
                throw new ArgumentNullException("fields");

            foreach (Field item in fields)
            {
                try
                {
                    string sql = "DELETE FROM Fields WHERE Id=@fieldid;";
                    sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                    using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                    {
                        DbParameter param = Database.GetDbParameter("fieldid", item.Id, DBConnection.Connection);
                        command.Parameters.Add(param);
                        command.ExecuteNonQueryWithRetry();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns every Fields row mapped through GetFieldFromReader, in whatever order the
        /// database returns them. An empty table gives an empty list, never null. DISTINCT only
        /// merges rows whose every column is equal.
        /// </summary>
        public List<Field> GetFields()
        {
            var result = new List<Field>();

            try
            {
                string strSql = "SELECT DISTINCT * FROM Fields;";
                strSql = Database.AdjustSqlCommandForOracle(strSql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(strSql, DBConnection))
                {
                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            Field field = GetFieldFromReader(reader);
                            result.Add(field);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Delegates to GetFieldData. An id of zero or below therefore throws
        /// ArgumentNullException, and an unknown id yields null.
        /// </summary>
        public Field GetField(int fieldId)
        {
            return GetFieldData(fieldId);
        }

        /// <summary>
        /// Looks up by the stored Fieldname, and the database collation decides case and
        /// trailing-space matching. If several rows share the name, only the first row read is
        /// returned; no match returns null.
        /// </summary>
        public Field GetField(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");

            string strSql = "SELECT DISTINCT * FROM Fields WHERE Fieldname=@name;";

            strSql = Database.AdjustSqlCommandForOracle(strSql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(strSql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("name", name, DBConnection.Connection);
                    command.Parameters.Add(param);
                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        if (reader.Read())
                        {
                            Field field = GetFieldFromReader(reader);
                            return field;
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
        /// Reads only the first row for the id and maps it through GetFieldFromReader. When no row
        /// matches, the method returns null instead of throwing.
        /// </summary>
        public Field GetFieldData(int fieldId)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            try
            {
                string strSql = "SELECT DISTINCT * FROM Fields WHERE Id=@fieldid;";
                strSql = Database.AdjustSqlCommandForOracle(strSql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(strSql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        if (reader.Read())
                        {
                            Field field = GetFieldFromReader(reader);
                            return field;
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns just the names, trimmed of trailing spaces the same way GetFieldFromReader trims
        /// Name. A NULL Fieldname becomes an empty string, because DBNull's ToString is empty, so
        /// the list can contain empty entries.
        /// </summary>
        public List<string> GetAllFieldNames()
        {
            var result = new List<string>();

            try
            {
                string strSql = "SELECT Fieldname FROM Fields;";
                strSql = Database.AdjustSqlCommandForOracle(strSql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(strSql, DBConnection))
                {
                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            result.Add(reader["Fieldname"].ToString().TrimEnd());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Maps the reader's current row to a Field. The core columns in the object initializer are
        /// read outside the try block, so a missing or unconvertible core column throws to the
        /// caller. The remaining columns are read inside the try, where a failure is only logged
        /// and the partly filled field is still returned.
        /// </summary>
        public Field GetFieldFromReader(IDataReader readerIn)
        {
            // The wrapper supplies HasColumn, which the code below uses to skip columns absent
            // from the result set; a skipped property keeps its default.
            var reader = new IDataReaderExtender(readerIn);
            Field field = null;

            // Id must be present and non-null, since Convert.ToInt32 throws on DBNull. Text
            // columns are trimmed at the end to drop padding. NULL flags become false and NULL ids
            // become 0.
            field = new Field(Convert.ToInt32(reader["Id"]))
            {
                Name = reader["Fieldname"].ToString().TrimEnd(),
                CustomValidator = reader["CustomValidator"] is DBNull || reader["CustomValidator"] == null ? null : reader["CustomValidator"].ToString().TrimEnd(),
                Addition = reader["Addition"] is DBNull || reader["Addition"] == null ? null : reader["Addition"].ToString().TrimEnd(),
                IsDoctypeField = reader["DoctypeField"] != null && reader["DoctypeField"] != DBNull.Value && Convert.ToBoolean(reader["DoctypeField"].ToString()),
                IsVirtual = reader["IsVirtual"] != null && reader["IsVirtual"] != DBNull.Value && Convert.ToBoolean(reader["IsVirtual"].ToString()),
                LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"], DateTime.MinValue),
                DoctypeId = reader["DoctypeId"] is DBNull || reader["DoctypeId"] == null ? 0 : Convert.ToInt32(reader["DoctypeId"].ToString()),
                InternalName = (reader["InternalName"] is DBNull || reader["InternalName"] == null) ? null : Convert.ToString(reader["InternalName"]),
                NormalizationContainerId = (reader["NormalizationContainerId"] is DBNull || reader["NormalizationContainerId"] == null) ? 0 : Convert.ToInt32(reader["NormalizationContainerId"])
            };

            try
            {
                if (reader.HasColumn("IsFullTextSearchEnabled"))
                {
                    field.IsFullTextSearchEnabled = reader["IsFullTextSearchEnabled"] is DBNull || reader["IsFullTextSearchEnabled"] == null ? false : Convert.ToBoolean(reader["IsFullTextSearchEnabled"].ToString());
                }
                if (reader.HasColumn("IsFullTextKeywordSearchEnabled"))
                {
                    field.IsFullTextKeywordSearchEnabled = reader["IsFullTextKeywordSearchEnabled"] is DBNull || reader["IsFullTextKeywordSearchEnabled"] == null ? false : Convert.ToBoolean(reader["IsFullTextKeywordSearchEnabled"]);
                }
                if (reader.HasColumn("ValueType"))
                {
                    object value = reader["ValueType"];
                    var types = FieldValueType.GetValueTypes();
                    // A NULL column falls back to SimpleField. A non-null name goes to Enum.Parse,
                    // which throws on a name that is not a member, and First throws if
                    // GetValueTypes has no entry for the parsed member. Either exception lands in
                    // the catch below, so every later property keeps its default.
                    var tmpType = reader["ValueType"] is DBNull || reader["ValueType"] == null ? null : (string)reader["ValueType"];
                    Learning.Domain.ValueObjects.Recognition.FieldValueType.Value tmpVal = (tmpType != null ? (Learning.Domain.ValueObjects.Recognition.FieldValueType.Value)Enum.Parse(typeof(Learning.Domain.ValueObjects.Recognition.FieldValueType.Value), tmpType) : Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.SimpleField);
                    field.ValueType = types.First(v => v.ValueType == tmpVal);
                }
                // Every loaded field gets AllowOcrSelect set to true. The AllowOcrSelect column
                // that GetInsertOrUpdateParameters writes is not read here.
                field.AllowOcrSelect = true;
                
                // The next five columns are read without a HasColumn check. If one of these
                // lookups throws, the catch below logs a warning and skips every assignment after
                // it, including the guarded ones.
                field.IsGroupingField = reader["IsGroupingField"] != null && reader["IsGroupingField"] != DBNull.Value && Convert.ToBoolean(reader["IsGroupingField"].ToString());
                // A NULL GroupingAction reads as GroupingAction.None. Non-null text is parsed back
                // from the member name that GetInsertOrUpdateParameters writes.
                field.GroupingAction = reader["GroupingAction"] != null && reader["GroupingAction"] != DBNull.Value ? (GroupingAction)Enum.Parse(typeof(GroupingAction), reader["GroupingAction"].ToString()) : GroupingAction.None;
                field.DoNotShowInTraining = reader["DoNotShowInTraining"] != null && reader["DoNotShowInTraining"] != DBNull.Value && Convert.ToBoolean(reader["DoNotShowInTraining"].ToString());
                field.UseForCustomSettings = reader["UseForCustomSettings"] != null && reader["UseForCustomSettings"] != DBNull.Value && Convert.ToBoolean(reader["UseForCustomSettings"].ToString());
                field.UseForRecognition = reader["UseForRecognition"] != null && reader["UseForRecognition"] != DBNull.Value && Convert.ToBoolean(reader["UseForRecognition"].ToString());
                
                if (reader.HasColumn("AllowedForInFieldSearch"))
                {
                    field.AllowedForInFieldSearch = reader["AllowedForInFieldSearch"] != null && reader["AllowedForInFieldSearch"] != DBNull.Value && Convert.ToBoolean(reader["AllowedForInFieldSearch"].ToString());
                }

                if (reader.HasColumn("IsInFieldSearchEnabled"))
                {
                    field.IsInFieldSearchEnabled = reader["IsInFieldSearchEnabled"] != null && reader["IsInFieldSearchEnabled"] != DBNull.Value && Convert.ToBoolean(reader["IsInFieldSearchEnabled"].ToString());
                }

                if (reader.HasColumn("InFieldSearchFieldIds"))
                {
                    field.InFieldSearchFieldIds = (reader["InFieldSearchFieldIds"] is DBNull || reader["InFieldSearchFieldIds"] == null) ? null : Convert.ToString(reader["InFieldSearchFieldIds"]);
                }

                if (reader.HasColumn("IgnoreForStatistic"))
                {
                    field.IgnoreForStatistic = reader["IgnoreForStatistic"] != null && reader["IgnoreForStatistic"] != DBNull.Value && Convert.ToBoolean(reader["IgnoreForStatistic"].ToString());
                }

                if (reader.HasColumn("Invisible"))
                {
                    field.IsInvisible = reader["Invisible"] != null && reader["Invisible"] != DBNull.Value && Convert.ToBoolean(reader["Invisible"].ToString());
                }
                if (reader.HasColumn("MaxValueLength"))
                {
                    // A NULL MaxValueLength reads as 100. A non-null value is converted from its
                    // string form, so text that is not an integer throws into the catch below.
                    field.MaxValueLength = reader["MaxValueLength"] is DBNull || reader["MaxValueLength"] == null ? 100 : Convert.ToInt32(reader["MaxValueLength"].ToString());
                }

                if (reader.HasColumn("AllowMultiLine"))
                {
                    field.AllowMultiLine = reader["AllowMultiLine"] != null && reader["AllowMultiLine"] != DBNull.Value && Convert.ToBoolean(reader["AllowMultiLine"].ToString());
                }

                if (reader.HasColumn("IgnoreStandardSettingsInUpdater"))
                {
                    field.IgnoreStandardSettingsInUpdater = reader["IgnoreStandardSettingsInUpdater"] != null && reader["IgnoreStandardSettingsInUpdater"] != DBNull.Value && Convert.ToBoolean(reader["IgnoreStandardSettingsInUpdater"].ToString());
                }

                if (reader.HasColumn("TranslationText"))
                {
                    // A DBNull value passes the null check, and its ToString gives an empty
                    // string. NULL therefore reads as empty text here, unlike CustomValidator or
                    // Addition, which become null.
                    field.DisplayNameTranslationCSV = reader["TranslationText"] != null ? reader["TranslationText"].ToString() : "";
                }

                if (reader.HasColumn("LineCategory"))
                {
                    field.LineCategory = reader["LineCategory"] != null ? reader["LineCategory"].ToString() : "";
                }
            }
            catch (Exception ex)
            {
                // Logs at Warn level without rethrowing. The caller receives the field with
                // whatever properties were assigned before the failure.
                _log.Warn(ex);
            }
            return field;
        }

        #region Fieldtypes
        /// <summary>
        /// Checks both objects and forwards their ids to the id overload, which rejects ids of zero
        /// or below, so both must already be saved.
        /// </summary>
        public void InsertFieldTypeRelation(Field field, FieldType fieldType)
        {
            if (field == null)
                throw new ArgumentNullException("field");

            if (fieldType == null)
                throw new ArgumentNullException("fieldType");

            InsertFieldTypeRelation(field.Id, fieldType.Id);
        }

        /// <summary>
        /// Adds one row linking the field to the field type. No existing link is looked up first,
        /// so calling this twice for the same pair issues two inserts; whether the second succeeds
        /// depends on the table's constraints.
        /// </summary>
        public void InsertFieldTypeRelation(int fieldId, int fieldTypeId)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            if (fieldTypeId <= 0) throw new ArgumentNullException("fieldTypeId");

            try
            {
                using (IDbCommand command = Statics.GetCommand("INSERT INTO FieldtypeFields (FieldId, FieldTypeId) VALUES (@fieldidx, @fieldtypeidx)", DBConnection.Connection))
                {

                    DbParameter param = Database.GetDbParameter("fieldidx", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("fieldtypeidx", fieldTypeId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes every field-type link of the field. A null field, or one whose Id is zero or
        /// below, throws ArgumentNullException before any command is created.
        /// </summary>
        public void DeleteFieldTypeRelations(Field field)
        {
            if (field == null || field.Id <= 0) throw new ArgumentNullException("field");

            // The extra warning is written only on the machine this DebugTools check matches; it
            // does not change the delete.
            if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Tom20))
            {
                _log.Warn("DELETE FieldTypeFields for " + field.InternalName);
            }

            try
            {
                using (IDbCommand command = Statics.GetCommand("DELETE FROM FieldTypeFields WHERE FieldId=@idx;", DBConnection.Connection))
                {
                    DbParameter param = Database.GetDbParameter("idx", field.Id, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the field-type ids linked to the field. WITH (NOLOCK) is a SQL Server table hint
        /// that reads without shared locks, so rows from uncommitted transactions can appear.
        /// </summary>
        public List<int> GetFieldTypeRelations(Field field)
        {
            if (field == null || field.Id <= 0) throw new ArgumentNullException("field");

            List<int> result = new List<int>();

            try
            {
                using (IDbCommand command = Statics.GetCommand("SELECT FieldTypeId FROM FieldTypeFields WITH (NOLOCK) WHERE FieldId=@idx;", DBConnection.Connection))
                {
                    DbParameter param = Database.GetDbParameter("idx", field.Id, DBConnection.Connection);
                    command.Parameters.Add(param);
                    
                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            string typeIdString = reader["FieldTypeId"] != null ? reader["FieldTypeId"].ToString() : "";
                            int typeId;
                            // Values that do not parse as int are skipped rather than thrown.
                            // Example: a DBNull FieldTypeId becomes an empty string, TryParse
                            // fails, and no id is added for that row.
                            if (int.TryParse(typeIdString, out typeId))
                            {
                                result.Add(typeId);
                            }
                        }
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
        #endregion

        #region ValueList

        /// <summary>
        /// Forwards the two objects' ids to the id overload, which refuses ids of zero or below.
        /// </summary>
        public void InsertFieldValueList(Field field, ValueList list)
        {
            if (field == null) throw new ArgumentNullException("field");

            if (list == null) throw new ArgumentNullException("list");

            InsertFieldValueList(field.Id, list.Id);
        }

        /// <summary>
        /// Links a field to a value list. An id of zero or below means the object has no generated
        /// id yet; InsertField is what assigns one to a field. The method then throws
        /// InvalidOperationException instead of writing a row.
        /// </summary>
        public void InsertFieldValueList(int fieldId, int valueListId)
        {
            if (fieldId <= 0) throw new InvalidOperationException("Insert Field first");

            if (valueListId <= 0) throw new InvalidOperationException("Insert ValueList first");

            string sql = "INSERT INTO FieldValueLists (FieldId, ValueListId) VALUES (@fieldid, @listid);";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("listid", valueListId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void DeleteFieldValueList(Field field, ValueList list)
        {
            if (field == null) throw new ArgumentNullException("field");
            if (list == null) throw new ArgumentNullException("list");

            DeleteFieldValueList(field.Id, list.Id);
        }

        /// <summary>
        /// Removes the single link between the given field and list. Two positive ids that are not
        /// linked delete nothing and raise no error.
        /// </summary>
        public void DeleteFieldValueList(int fieldId, int listId)
        {
            if (fieldId <= 0) throw new InvalidOperationException("Insert field first");
            if (listId <= 0) throw new InvalidOperationException("Insert list first");

            string sql = "DELETE FROM FieldValueLists WHERE FieldId=@fieldid AND ValueListId=@listid";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("listid", listId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void DeleteFieldValueLists(Field field)
        {

            if (field == null)
                throw new ArgumentNullException("field");

            DeleteFieldValueLists(field.Id);
        }

        /// <summary>
        /// Removes every value-list link of the field in one statement; the value lists themselves
        /// are not touched.
        /// </summary>
        public void DeleteFieldValueLists(int fieldId)
        {
            if (fieldId <= 0) throw new InvalidOperationException("Insert field first");

            string sql = "DELETE FROM FieldValueLists WHERE FieldId=@fieldid";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<int> GetFieldValueListIds(Field field)
        {
            if (field == null) throw new ArgumentNullException("field");

            return GetFieldValueListIds(field.Id);
        }

        /// <summary>
        /// Reads the list ids linked to the field, in database order. Convert.ToInt32 throws
        /// InvalidCastException on a DBNull ValueListId, which is logged and rethrown.
        /// </summary>
        public List<int> GetFieldValueListIds(int fieldId)
        {
            if (fieldId <= 0) throw new InvalidOperationException("Insert field first");

            List<int> result = new List<int>();

            string sql = "SELECT ValueListId FROM FieldValueLists WITH (NOLOCK) WHERE FieldId=@fieldid";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            result.Add(Convert.ToInt32(reader["ValueListId"]));
                        }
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
        /// Reverse lookup: the ids of every field linked to one value list. A list with no links
        /// gives an empty list.
        /// </summary>
        public List<int> GetFieldIdsByValueListId(int valueListId)
        {
            if (valueListId <= 0)
                throw new InvalidOperationException("valueListId must be greater than 0.");

            var results = new List<int>();

            string sql = "SELECT FieldId FROM FieldValueLists WITH (NOLOCK) WHERE ValueListId=@valueListId";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("valueListId", valueListId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            results.Add(Convert.ToInt32(reader["FieldId"]));
                        }
                    }
                }

                return results;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #endregion

        #region Groups
        /// <summary>
        /// Inserts a group and stores the generated id on fieldGroup.Id, reading the id in the same
        /// two ways as InsertField. An empty or null Name is stored as NULL. There is no null check
        /// on fieldGroup, so a null argument raises NullReferenceException inside the try, which is
        /// logged and rethrown.
        /// </summary>
        public void InsertGroup(FieldGroup fieldGroup)
        {
            string strInsert = "INSERT INTO FieldGroups(Name)VALUES (@name);SELECT scope_identity();";
            strInsert = Database.AdjustSqlCommandForOracle(strInsert, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(strInsert, DBConnection))
                {
                    object value = !string.IsNullOrEmpty(fieldGroup.Name) ? fieldGroup.Name : System.Convert.DBNull;
                    DbParameter param = Database.GetDbParameter("name", value, DBConnection.Connection);
                    command.Parameters.Add(param);

                    param = Database.GetOracleOutputParameter(DBConnection.Connection);
                    int outputValue = 0;
                    if (param != null)
                    {
                        command.Parameters.Add(param);
                        command.ExecuteNonQueryWithRetry();
                        outputValue = Convert.ToInt32(param.Value);
                    }
                    else
                        outputValue = Convert.ToInt32(command.ExecuteScalarWithRetry());

                    fieldGroup.Id = outputValue;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the group row only. Its membership rows in FieldGroupFields are removed
        /// separately, by DeleteLinkedFieldsByGroup.
        /// </summary>
        public void DeleteGroup(FieldGroup fieldGroup)
        {
            if (fieldGroup == null || fieldGroup.Id <= 0) throw new ArgumentNullException("fieldGroup");

            string sql = "DELETE FROM FieldGroups WHERE Id=@groupid;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("groupid", fieldGroup.Id, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Rewrites the group's name. As on insert, an empty or null Name is stored as NULL.
        /// </summary>
        public void UpdateGroup(FieldGroup fieldGroup)
        {
            if (fieldGroup == null || fieldGroup.Id <= 0) throw new ArgumentNullException("fieldGroup");

            string sql = "UPDATE FieldGroups SET Name=@name WHERE Id=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", fieldGroup.Id, DBConnection.Connection);
                    command.Parameters.Add(param);
                    object value = !string.IsNullOrEmpty(fieldGroup.Name) ? fieldGroup.Name : System.Convert.DBNull;
                    param = Database.GetDbParameter("name", value, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads every group. A NULL Id becomes -1 and a NULL name becomes null; other names are
        /// trimmed of trailing spaces.
        /// </summary>
        public List<FieldGroup> GetFieldGroups()
        {
            List<FieldGroup> results = new List<FieldGroup>();

            try
            {
                string strSql = "SELECT * FROM FieldGroups;";
                strSql = Database.AdjustSqlCommandForOracle(strSql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(strSql, DBConnection))
                {
                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            FieldGroup group = new FieldGroup();
                            group.Id = reader["Id"] is DBNull || reader["Id"] == null ? -1 : Convert.ToInt32(reader["Id"]);
                            group.Name = reader["name"] is DBNull || reader["name"] == null ? null : reader["name"].ToString().TrimEnd();
                            results.Add(group);
                        }
                    }
                }

                return results;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<int> GetLinkedFieldIds(int groupId)
        {
            if (groupId <= 0) throw new ArgumentNullException("groupId");

            string command = "Select FieldId from FieldGroupFields where GroupId=@groupid";
            command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);
            try
            {
                List<int> results = new List<int>();
                DbParameter param = null;

                using (IDbCommand dbCommand = Statics.GetCommand(command, DBConnection))
                {
                    param = Database.GetDbParameter("groupid", groupId, DBConnection.Connection);
                    dbCommand.Parameters.Add(param);

                    using (IDataReader reader = dbCommand.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            // int.Parse runs on the text form of the value, so a DBNull FieldId,
                            // whose text is empty, throws FormatException.
                            results.Add(int.Parse(reader["FieldId"].ToString()));
                        }
                    }
                }

                return results;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes every field membership of the group in one statement, without deleting the group
        /// row.
        /// </summary>
        public void DeleteLinkedFieldsByGroup(int groupId)
        {
            if (groupId <= 0) throw new ArgumentNullException("groupId");

            string sql = "DELETE FROM FieldGroupFields WHERE GroupId=@groupid;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("groupid", groupId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes one membership. A pair that is not linked deletes nothing and raises no error.
        /// </summary>
        public void RemoveLinkedFieldFromGroup(int groupId, int fieldId)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");
            if (groupId <= 0) throw new ArgumentNullException("groupId");

            string sql = "DELETE FROM FieldGroupFields WHERE GroupId=@groupid AND FieldId=@fieldid;";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("groupid", groupId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Counts the matching link rows; any count above zero gives true, so duplicate link rows
        /// still read as linked.
        /// </summary>
        public bool IsFieldLinkedToGroup(int groupId, int fieldId)
        {
            if (groupId <= 0) throw new ArgumentNullException("groupId");
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            string sql = "Select Count(*) from FieldGroupFields where GroupId=@groupid AND FieldId=@fieldid";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("groupid", groupId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    int ret = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    if (ret > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Does not call IsFieldLinkedToGroup first, so repeated calls insert repeated rows unless
        /// the table forbids them.
        /// </summary>
        public void AddFieldGroupLink(int groupId, int fieldId)
        {
            if (groupId <= 0) throw new ArgumentNullException("groupId");
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            string sql = "INSERT INTO FieldGroupFields(GroupId,FieldId)VALUES (@groupid,@fieldid);";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("groupid", groupId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Writes the same FieldGroupFields row as AddFieldGroupLink, but takes the field id first
        /// and the group id second and validates neither. Example: InsertFieldIntoGroup(12, 3) and
        /// AddFieldGroupLink(3, 12) insert the same row.
        /// </summary>
        public void InsertFieldIntoGroup(int fieldId, int groupId)
        {
            string sql = "INSERT INTO FieldGroupFields(GroupId,FieldId)VALUES (@guidx,@fidx);";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("guidx", groupId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("fidx", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        #endregion

        #region Fixedvalues
        /// <summary>
        /// Inserts one FixedValues row per dictionary entry; the key is the fingerprint id and the
        /// value is the stored text. A null dictionary does nothing. An exception stops the loop
        /// with the earlier rows already inserted.
        /// </summary>
        public void InsertFixedValues(int fieldId, Dictionary<int, string> fixedValues)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            if (fixedValues != null)
            {
                try
                {
                    foreach (KeyValuePair<int, string> item in fixedValues)
                    {
                        string sql = "INSERT INTO FixedValues(FieldId,FingerprintId,Value) VALUES (@fieldid,@fpid,@value);";
                        sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                        using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                        {
                            DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                            command.Parameters.Add(param);
                            param = Database.GetDbParameter("fpid", item.Key, DBConnection.Connection);
                            command.Parameters.Add(param);
                            param = Database.GetDbParameter("value", item.Value, DBConnection.Connection);
                            command.Parameters.Add(param);
                            command.ExecuteNonQueryWithRetry();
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

        /// <summary>
        /// Inserts a single fixed value taken from the object. Its FieldId and FingerprintId are
        /// bound without any range check.
        /// </summary>
        public void InsertFixedValue(FixedValue fixedValue)
        {
            if (fixedValue == null)
            {
                throw new ArgumentNullException("fixedValue");
            }

            try
            {
                string sql = "INSERT INTO FixedValues(FieldId,FingerprintId,Value) VALUES (@fieldid,@fpid,@value);";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fixedValue.FieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("fpid", fixedValue.FingerprintId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("value", fixedValue.Value, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns a map from fingerprint id to value for one field. A NULL FingerprintId maps to
        /// key -1. Dictionary.Add throws on a repeated key, so two rows with the same fingerprint
        /// id make the whole call fail, and so do two rows with NULL fingerprint ids.
        /// </summary>
        public Dictionary<int, string> GetFixedValues(int fieldId)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            try
            {
                Dictionary<int, string> results = new Dictionary<int, string>();

                string sql = "SELECT FingerprintId,Value FROM FixedValues WHERE FieldId=@fieldid;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            object value = reader["FingerprintId"];
                            int fpId = value is DBNull || value == null ? -1 : Convert.ToInt32(value);
                            value = reader["Value"];
                            string val = value is DBNull || value == null ? null : value.ToString();
                            results.Add(fpId, val);
                        }
                    }
                }

                return results;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Groups all fixed values by field id, then by fingerprint id. Example: rows (4, 10, A),
        /// (4, 11, B) and (7, 10, C) yield 4 → {10: A, 11: B} and 7 → {10: C}. A NULL FieldId is
        /// filed under -1, and a repeated field and fingerprint pair throws as in GetFixedValues.
        /// </summary>
        public Dictionary<int, Dictionary<int, string>> GetFixedValuesForAllFields()
        {
            try
            {
                Dictionary<int, Dictionary<int, string>> results = new Dictionary<int, Dictionary<int, string>>();
                string sql = "SELECT * FROM FixedValues;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            object value = reader["FieldId"];
                            int fieldId = value is DBNull || value == null ? -1 : Convert.ToInt32(value);
                            // The inner dictionary for a field is created the first time one of
                            // that field's rows is read.
                            if (!results.Keys.Contains(fieldId)) results.Add(fieldId, new Dictionary<int, string>());

                            value = reader["Fingerprintid"];
                            int fpId = value is DBNull || value == null ? -1 : Convert.ToInt32(value);
                            value = reader["Value"];
                            string val = value is DBNull || value == null ? null : value.ToString();
                            results[fieldId].Add(fpId, val);
                        }
                    }
                }

                return results;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the fixed values of every field for one fingerprint. A list is used instead of a
        /// dictionary, so duplicate rows all come back. The fingerprint id is not range-checked.
        /// </summary>
        public List<FixedValue> GetFixedValuesByFingerprintId(int fingerprintId)
        {
            try
            {
                List<FixedValue> results = new List<FixedValue>();

                string sql = "SELECT * FROM FixedValues WHERE FingerprintId=@fpid;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fpid", fingerprintId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            FixedValue fixedValue = new FixedValue();

                            object value = reader["FieldId"];
                            fixedValue.FieldId = value is DBNull || value == null ? -1 : Convert.ToInt32(value);
                            value = reader["Fingerprintid"];
                            fixedValue.FingerprintId = value is DBNull || value == null ? -1 : Convert.ToInt32(value);
                            value = reader["Value"];
                            fixedValue.Value = value is DBNull || value == null ? null : value.ToString();

                            results.Add(fixedValue);
                        }
                    }
                }

                return results;
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Updates the value of existing rows only. An entry whose field and fingerprint pair has
        /// no row matches nothing and is not inserted; new pairs go through InsertFixedValues.
        /// </summary>
        public void UpdateFixedValues(int fieldId, Dictionary<int, string> fixedValues)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            if (fixedValues != null)
            {
                try
                {
                    foreach (KeyValuePair<int, string> item in fixedValues)
                    {
                        string sql = "UPDATE FixedValues SET Value=@value WHERE FieldId=@fieldid AND FingerprintId=@fpid;";
                        sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                        using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                        {
                            DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                            command.Parameters.Add(param);
                            param = Database.GetDbParameter("fpid", item.Key, DBConnection.Connection);
                            command.Parameters.Add(param);
                            param = Database.GetDbParameter("value", item.Value, DBConnection.Connection);
                            command.Parameters.Add(param);
                            command.ExecuteNonQueryWithRetry();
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

        /// <summary>
        /// Clears every fixed value of the field, across all fingerprints.
        /// </summary>
        public void DeleteFixedValuesByField(int fieldId)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            try
            {
                string sql = "DELETE FROM FixedValues WHERE FieldId=@fieldid;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the field's fixed values for the listed fingerprints in one statement, with one
        /// numbered parameter per id. A null or empty list deletes nothing, rather than everything
        /// for the field.
        /// </summary>
        public void DeleteFixedValues(int fieldId, List<int> fingerprintIds)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            if (fingerprintIds != null && fingerprintIds.Count > 0)
            {
                try
                {
                    // Example with three ids: the text ends with AND (FingerprintId=@fpid1 OR
                    // FingerprintId=@fpid2 OR FingerprintId=@fpid3);. The loop starts at 2 because
                    // @fpid1 is already in the opening clause.
                    string sql = "DELETE FROM FixedValues WHERE FieldId=@fieldid AND (FingerprintId=@fpid1";
                    for (int i = 2; i <= fingerprintIds.Count; i++)
                    {
                        sql += " OR FingerprintId=@fpid" + i.ToString();
                    }
                    sql += ");";

                    using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                    {
                        DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                        command.Parameters.Add(param);
                        // Parameter fpid i is bound to list element i - 1, which lines the 1-based
                        // names up with the 0-based list.
                        for (int i = 1; i <= fingerprintIds.Count; i++)
                        {
                            param = Database.GetDbParameter("fpid" + i.ToString(), fingerprintIds[i - 1], DBConnection.Connection);
                            command.Parameters.Add(param);
                        }
                        command.ExecuteNonQueryWithRetry();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes the fixed values of every field for this fingerprint.
        /// </summary>
        public void DeleteFixedValues(int fingerprintId)
        {
            if (fingerprintId <= 0) throw new ArgumentNullException("fingerprintId");

            try
            {
                string sql = "DELETE FROM FixedValues WHERE FingerprintId=@fpid";

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fpid", fingerprintId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        #endregion

        #region QALevels
        /// <summary>
        /// Inserts one QA level row for a field, scoped by profile and supplier. A profile or
        /// supplier id of zero or below is stored as NULL, which GetQALevel and the Unset methods
        /// treat as not tied to that dimension. Percent and counts of zero or below are also stored
        /// as NULL, and GetQALevel reads those back as 0.
        /// </summary>
        public void Insert(int fieldId, int profileId, int supplierId, QALevel level)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            if (level == null) throw new ArgumentNullException("level");

            try
            {
                string sql = "INSERT INTO QALevels (QALevel,QAPercent,ProfileId,SupplierId,FieldId,QACount,QAMustBeCorrectCount,QALvl2Count,DarkStatus) VALUES (@qalevel,@qapercent,@profileid,@supid,@fieldid,@QACountx,@QAMustBeCorrectCountx,@lvl2count,@darkstatus);";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    object value = level.Level;
                    DbParameter param = Database.GetDbParameter("qalevel", value, DBConnection.Connection);
                    command.Parameters.Add(param);

                    value = level.MinPercent > 0 ? level.MinPercent : System.Convert.DBNull;
                    param = Database.GetDbParameter("qapercent", value, DBConnection.Connection);
                    command.Parameters.Add(param);

                    value = profileId > 0 ? profileId : System.Convert.DBNull;
                    param = Database.GetDbParameter("profileid", value, DBConnection.Connection);
                    command.Parameters.Add(param);

                    value = supplierId > 0 ? supplierId : System.Convert.DBNull;
                    param = Database.GetDbParameter("supid", value, DBConnection.Connection);
                    command.Parameters.Add(param);

                    // fieldId has already passed the check above, so this always binds the id
                    // itself.
                    value = fieldId > 0 ? fieldId : System.Convert.DBNull;
                    param = Database.GetDbParameter("fieldid", value, DBConnection.Connection);
                    command.Parameters.Add(param);

                    value = level.QACount > 0 ? level.QACount : System.Convert.DBNull;
                    param = Database.GetDbParameter("QACountx", value, DBConnection.Connection);
                    command.Parameters.Add(param);

                    value = level.QaMustBeCorrectCount > 0 ? level.QaMustBeCorrectCount : System.Convert.DBNull;
                    param = Database.GetDbParameter("QAMustBeCorrectCountx", value, DBConnection.Connection);
                    command.Parameters.Add(param);

                    value = level.QACountLvl2 > 0 ? level.QACountLvl2 : System.Convert.DBNull;
                    param = Database.GetDbParameter("lvl2count", value, DBConnection.Connection);
                    command.Parameters.Add(param);

                    // The dark status is stored by member name. GetQALevel parses it back and maps
                    // NULL to DarkStatus.Unkown.
                    value = Enum.GetName(typeof(DarkStatus), level.StatusDark);
                    param = Database.GetDbParameter("darkstatus", value, DBConnection.Connection);
                    command.Parameters.Add(param);

                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Unlike GetQALevel, a profile or supplier id of zero or below drops that filter instead
        /// of requiring NULL. Example: IsQALevelSet(5, 0, 0) is true if field 5 has any QA row at
        /// all, while GetQALevel(5, 0, 0) matches only a row whose ProfileId and SupplierId are
        /// both NULL.
        /// </summary>
        public bool IsQALevelSet(int fieldId, int profileId, int supplierId)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            try
            {
                string sql = "SELECT COUNT(Id) FROM QALevels WITH (NOLOCK) WHERE FieldId=@fieldId";
                if (profileId > 0) sql += " AND ProfileId=@profileid";
                if (supplierId > 0) sql += " AND SupplierId=@supplierid";
                sql += ";";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    if (profileId > 0)
                    {
                        param = Database.GetDbParameter("profileid", profileId, DBConnection.Connection);
                        command.Parameters.Add(param);
                    }
                    if (supplierId > 0)
                    {
                        param = Database.GetDbParameter("supplierid", supplierId, DBConnection.Connection);
                        command.Parameters.Add(param);
                    }

                    object obj = command.ExecuteScalarWithRetry();
                    // A null or DBNull scalar counts as zero rows.
                    int count = (obj is DBNull || obj == null ? 0 : Convert.ToInt32(obj));
                    return count > 0;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the QA level for exactly this scope: a profile or supplier id of zero or below
        /// requires that column to be NULL. Only the first row read is used, and null is returned
        /// when no row matches.
        /// </summary>
        public QALevel GetQALevel(int fieldId, int profileId, int supplierId)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            try
            {
                QALevel qaLevel = null;
                string sql = "SELECT QALevel,QAPercent,QAMustBeCorrectCount,QACount,QALvl2Count,DarkStatus FROM QALevels WITH (NOLOCK) WHERE FieldId=@fieldid";
                if (profileId > 0) sql += " AND ProfileId=@profileid"; else sql += " AND ProfileId IS NULL";
                if (supplierId > 0) sql += " AND SupplierId=@supplierid"; else sql += " AND SupplierId IS NULL";
                sql += ";";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    if (profileId > 0)
                    {
                        param = Database.GetDbParameter("profileid", profileId, DBConnection.Connection);
                        command.Parameters.Add(param);
                    }
                    if (supplierId > 0)
                    {
                        param = Database.GetDbParameter("supplierid", supplierId, DBConnection.Connection);
                        command.Parameters.Add(param);
                    }

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        if (reader.Read())
                        {
                            qaLevel = new QALevel();
                            object value = reader["QAPercent"];
                            qaLevel.MinPercent = value is DBNull || value == null ? 0 : Convert.ToInt32(value);
                            value = reader["QACount"];
                            qaLevel.QACount = value is DBNull || value == null ? 0 : Convert.ToInt32(value);
                            value = reader["QAMustBeCorrectCount"];
                            qaLevel.QaMustBeCorrectCount = value is DBNull || value == null ? 0 : Convert.ToInt32(value);
                            // QALevel is converted without a NULL check, so a NULL level throws
                            // InvalidCastException, which is logged and rethrown.
                            qaLevel.Level = Convert.ToInt32(reader["QALevel"]);
                            value = reader["QALvl2Count"];
                            qaLevel.QACountLvl2 = value is DBNull || value == null ? 0 : Convert.ToInt32(value);
                            value = reader["DarkStatus"];
                            qaLevel.StatusDark = value is DBNull || value == null ? DarkStatus.Unkown : (DarkStatus)Enum.Parse(typeof(DarkStatus), value.ToString());
                        }
                    }
                }

                return qaLevel;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// The WHERE clause filters ProfileId and SupplierId only when they are positive, so a zero
        /// id widens the update. Example: UpdateQALevel(5, 0, 7, level) rewrites every row of field
        /// 5 with SupplierId 7, whatever its ProfileId, including rows tied to a profile.
        /// </summary>
        public void UpdateQALevel(int fieldId, int profileId, int supplierId, QALevel level)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            if (level == null) throw new ArgumentNullException("level");

            try
            {
                string sql = "UPDATE QALevels SET QALevel=@qalevel,QAPercent=@qapercent,QAMustBeCorrectCount=@mustcorrect,QACount=@qacount,QALvl2Count=@lvl2count,DarkStatus=@darkstatus WHERE FieldId=@fieldid";
                if (profileId > 0) sql += " AND ProfileId=@profileid";
                if (supplierId > 0) sql += " AND SupplierId=@supplierid";
                sql += ";";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    if (profileId > 0)
                    {
                        param = Database.GetDbParameter("profileid", profileId, DBConnection.Connection);
                        command.Parameters.Add(param);
                    }
                    if (supplierId > 0)
                    {
                        param = Database.GetDbParameter("supplierid", supplierId, DBConnection.Connection);
                        command.Parameters.Add(param);
                    }

                    param = Database.GetDbParameter("qalevel", level.Level, DBConnection.Connection);
                    command.Parameters.Add(param);

                    object value = level.MinPercent > 0 ? level.MinPercent : System.Convert.DBNull;
                    param = Database.GetDbParameter("qapercent", value, DBConnection.Connection);
                    command.Parameters.Add(param);

                    value = level.QACount > 0 ? level.QACount : System.Convert.DBNull;
                    param = Database.GetDbParameter("qacount", value, DBConnection.Connection);
                    command.Parameters.Add(param);

                    value = level.QaMustBeCorrectCount > 0 ? level.QaMustBeCorrectCount : System.Convert.DBNull;
                    param = Database.GetDbParameter("mustcorrect", value, DBConnection.Connection);
                    command.Parameters.Add(param);

                    value = level.QACountLvl2 > 0 ? level.QACountLvl2 : System.Convert.DBNull;
                    param = Database.GetDbParameter("lvl2count", value, DBConnection.Connection);
                    command.Parameters.Add(param);

                    value = Enum.GetName(typeof(DarkStatus), level.StatusDark);
                    param = Database.GetDbParameter("darkstatus", value, DBConnection.Connection);
                    command.Parameters.Add(param);

                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes only the supplier-wide row, the one whose ProfileId is NULL; rows for the same
        /// supplier and a specific profile stay.
        /// </summary>
        public void UnsetQALevelForSupplier(int fieldId, int supplierId)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");
            if (supplierId <= 0) throw new ArgumentNullException("supplierId");

            try
            {
                string sql = "DELETE FROM QALevels WHERE FieldId=@fieldid AND SupplierId=@supplierid AND ProfileId IS NULL;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("supplierid", supplierId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes every QA level of the field, whatever its profile and supplier.
        /// </summary>
        public void UnsetQALevel(int fieldId)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");

            try
            {
                string sql = "DELETE FROM QALevels WHERE FieldId=@fieldid;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes only the profile-wide row, the one whose SupplierId is NULL; rows for the same
        /// profile and a specific supplier stay.
        /// </summary>
        public void UnsetQALevelForProfile(int fieldId, int profileId)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");
            if (profileId <= 0) throw new ArgumentNullException("profileId");

            try
            {
                string sql = "DELETE FROM QALevels WHERE FieldId=@fieldid AND ProfileId=@profileid AND SupplierId IS NULL;";

                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("profileid", profileId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes the row tied to both this profile and this supplier, leaving the profile-wide
        /// and supplier-wide rows alone.
        /// </summary>
        public void UnsetQALevelForProfileAndSuplier(int fieldId, int profileId, int supplierId)
        {
            if (fieldId <= 0) throw new ArgumentNullException("fieldId");
            if (profileId <= 0) throw new ArgumentNullException("profileId");
            if (supplierId <= 0) throw new ArgumentNullException("supplierId");

            try
            {
                string sql = "DELETE FROM QALevels WHERE FieldId=@fieldid AND ProfileId=@profileid AND SupplierId=@supplierid;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("profileid", profileId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("supplierid", supplierId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        #endregion

        #region GetFieldIdsByLineItemTypeId
        /// <summary>
        /// Returns the field ids linked to a line-item type, sorted by the link table's Order
        /// column and then by Id. The id is not validated and there is no catch here, so exceptions
        /// reach the caller without being logged by this class.
        /// </summary>
        public List<int> GetFieldIdsByLineItemTypeId(int lineItemTypeId)
        {
            // Order is bracket-quoted because ORDER is a reserved word in SQL.
            string sqlGetRecords = Database.AdjustSqlCommandForOracle("SELECT FieldId FROM LineItemTypes_Fields WHERE LineItemTypeId=@LineItemTypeIdX ORDER BY [Order], Id;", DBConnection.Connection);

            using (IDbCommand cmd = Statics.GetCommand(sqlGetRecords, DBConnection))

            {

                DbParameter param = Database.GetDbParameter("LineItemTypeIdX", lineItemTypeId, DBConnection.Connection);
                cmd.Parameters.Add(param);
                var result = new List<int>();
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        int id = Convert.ToInt32(reader["FieldId"]);
                        result.Add(id);
                    }
                }

                return result;
            }
        }
        #endregion GetFieldIdsByLineItemTypeId
    }
}
