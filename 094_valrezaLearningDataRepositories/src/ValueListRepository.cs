/*
 * Stores value lists and their data in SQL Server through ADO.NET commands created on the
 * repository's shared DBConnection. Each list has a row in ValueLists that holds its
 * ValueListDescription as binary, one row per column in ValueListColumns, and a data table
 * Value_{Id} whose columns are named Value{ColumnIndex}; it may also have a Value_Match_{Id} table
 * and a sp_Create_Value_{Id}_Groups procedure that builds group rows. Lists whose description
 * names an external database are read through that description's own connection. Schema probes are
 * cached, column existence in a static dictionary and IsGroup/GroupId presence per list in an
 * instance dictionary, so later schema changes are not seen by those probes. Most public methods
 * log and rethrow, while the probes return false, -1 or 0 instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.AF.Common.Tools;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Data.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.Repositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Cache;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Ninject;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// Creates every command with Statics.GetCommand against the DBConnection member unless a list
    /// description carries its own connection. Nearly every SQL text first passes through
    /// Database.AdjustSqlCommandForOracle. Each identity-returning insert asks
    /// GetOracleOutputParameter how to read the new id: if a parameter comes back, the id is read
    /// from it after a non-query; otherwise the trailing SELECT scope_Identity() returns it as a
    /// scalar.
    /// </summary>
    public class ValueListRepository : RepositoryBase, IValueListRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValueListRepository));
        /// <summary>
        /// Fallback SQL type for a value column. GetSqlColumnTypeByFieldType returns it when no
        /// field type selects a date or decimal type, and GetSqlColumnNameAndSqlType returns it
        /// when the type lookup throws.
        /// </summary>
        private readonly string _defaultNVarcharType = "nvarchar(1000)";
        /// <summary>
        /// Decimal and datetime types are chosen only when a referenced field type has a ValueType
        /// of decimal or DateTime; no shown path emits the bit type.
        /// </summary>
        private readonly string _defaultDecimalType = "decimal(18, 2)";
        private readonly string _defaultBooleanType = "bit";
        private readonly string _defaultDatetimeType = "datetime";

        /// <summary>
        /// Maps a list id to the names found in Value_{id} among IsGroup and GroupId. Only
        /// LoadGroupColumnInformationIfNecessary writes it, once per id, and nothing here removes
        /// entries. A table that gains the group columns after the first insert or update through
        /// this instance keeps the old answer until a new repository is built.
        /// </summary>
        private readonly Dictionary<int, List<string>> GroupColumnInformation = new Dictionary<int, List<string>>();

        /// <summary>
        /// Shared by all instances and keyed as "[dbo].[table].[column]". Once a result is stored,
        /// later calls for the same table and column return it without querying any server. Only
        /// successful probes are stored.
        /// </summary>
        private static readonly Dictionary<string, bool> _databaseColumnExistsCache = new Dictionary<string, bool>(50);

        #region cTor

        /// <summary>
        /// Only hands the unit of work to the base class; no SQL runs until a method is called.
        /// </summary>
        public ValueListRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion cTor

        /// <summary>
        /// Builds the data table name from the list id, e.g. Id 42 gives "Value_42". The id is not
        /// checked here, so callers that need a stored list validate Id &gt; 0 themselves.
        /// </summary>
        private static string GetSqlTableName(IValueList list)
        {
            return @"Value_" + list.Id;
        }

        #region Value Column

        /// <summary>
        /// Reports whether the data table Value_{Id} exists in the shared database. A null list or
        /// a non-positive Id is rejected before any query runs; lookup failures are logged and
        /// rethrown.
        /// </summary>
        public bool ValueTableExists(IValueList list)
        {
            if (list == null) throw new ArgumentNullException("list");
            if (list.Id <= 0) throw new InvalidOperationException("Eine Werteliste mit dieser Id existiert nicht");
            try
            {
                var sqlTableName = GetSqlTableName(list);
                var result = Database.TableExists(sqlTableName, DBConnection.Connection);
                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Derives the physical name and SQL type of one value column. The name always comes from
        /// ColumnIndex, e.g. index 3 gives "Value3". The type comes from the column description
        /// whose ColumnName matches, so renaming a column in the description without renaming the
        /// ValueListColumn makes the lookup miss and yields nvarchar(1000).
        /// </summary>
        private void GetSqlColumnNameAndSqlType(IValueList valueList, ValueListColumn valueListColumn,
            out string columnName, out string columnType)
        {
            columnName = "Value" + valueListColumn.ColumnIndex;
            try
            {
                // FirstOrDefault returns null when no description has this ColumnName;
                // GetSqlColumnTypeByFieldType then falls back to the nvarchar default.
                var column = valueList.ValueListDescription.ValueListColumnDescriptions.FirstOrDefault(x => x.ColumnName == valueListColumn.ColumnName);
                columnType = GetSqlColumnTypeByFieldType(column);
            }
            catch (Exception ex)
            {
                // Any failure here, such as a null ValueListDescription or a failed field type
                // query, degrades to nvarchar(1000) so the DDL caller still gets a usable type.
                _log.Error(ex);
                columnType = _defaultNVarcharType;
            }
        }

        /// <summary>
        /// Picks the SQL type from the field types a column description references. Only columns of
        /// type FieldTypeIds are examined; every other case, including null, stays nvarchar(1000).
        /// The ids are scanned in order and each DateTime or decimal field type overwrites the
        /// result, while other value types leave it unchanged. For example, ids [5 (decimal), 8
        /// (string)] give "decimal(18, 2)", and ids [5 (decimal), 9 (DateTime)] give "datetime".
        /// </summary>
        public string GetSqlColumnTypeByFieldType(ValueListColumnDescription valueListColumnDescription)
        {
            string columnType = _defaultNVarcharType;
            if (valueListColumnDescription != null
                && valueListColumnDescription.ValueListColumnType == ValueListColumnType.FieldTypeIds)
            {
                // Uses a unit of work of its own rather than the repository's, so the field type
                // reads do not run on the connection this repository may be using for DDL.
                using (IUnitOfWork unitOfWork = new UnitOfWorkHelper().CreateUnitOfWork())
                {
                    var fieldTypeRepo = new FieldTypeRepository(unitOfWork);
                    foreach (var fieldTypeId in valueListColumnDescription.FieldTypeIds)
                    {
                        // Ids of zero or below are skipped without a warning; only a positive id
                        // that resolves to nothing is logged.
                        if (fieldTypeId <= 0) continue;

                        var fieldType = fieldTypeRepo.Get(fieldTypeId);
                        if (fieldType != null)
                        {
                            if (fieldType.ValueType == typeof(DateTime))
                            {
                                columnType = _defaultDatetimeType;
                            }
                            else if (fieldType.ValueType == typeof(decimal))
                            {
                                columnType = _defaultDecimalType;
                            }
                        }
                        else
                        {
                            // A dangling field type id is only logged, so the column keeps
                            // whatever type earlier ids chose, or the nvarchar default.
                            _log.WarnFormat("Bestimmung des SQL Spaltentyps fehltgeschlagen. An der Spalte '{0}' wird auf einen nicht existenten Feldtyp verwiesen!", valueListColumnDescription.ColumnName);
                        }
                    }

                    // Commits the read-only unit of work before it is disposed.
                    unitOfWork.Commit();
                }             
            }

            return columnType;
        }

        /// <summary>
        /// Reads the actual column names and SQL types of Value_{Id} from the system catalog and
        /// returns them keyed by column name. The types are formatted like the constants above, so
        /// the result can be compared with what GetSqlColumnTypeByFieldType would produce.
        /// </summary>
        public Dictionary<string, string> GetSqlColumnTypes(IValueList valueList)
        {

            Dictionary<string, string> result = new Dictionary<string, string>();

            string sqlTableName = GetSqlTableName(valueList);
            // Formats each type as it would appear in DDL. For example, nvarchar with max_length
            // 2000 becomes "nvarchar(1000)" because max_length counts bytes, max_length -1 becomes
            // "nvarchar(max)", decimal with precision 18 and scale 2 becomes "decimal(18, 2)", and
            // a datetime column with scale 3 becomes "datetime(3)". The table is matched by name
            // only, across all schemas.
            string sqlCmd = @"SELECT
        [Name]         = c.[name],
        [Type]         = CASE WHEN tp.[name] IN ('varchar', 'char')  THEN tp.[name] + '(' + IIF(c.max_length = -1, 'max', CAST(c.max_length AS VARCHAR(25))) + ')'
                            WHEN tp.[name] IN ('nvarchar','nchar') THEN tp.[name] + '(' + IIF(c.max_length = -1, 'max', CAST(c.max_length / 2 AS VARCHAR(25)))+ ')'
                            WHEN tp.[name] IN ('decimal', 'numeric') THEN tp.[name] + '(' + CAST(c.[precision] AS VARCHAR(25)) + ', ' + CAST(c.[scale] AS VARCHAR(25)) + ')'
                            WHEN tp.[name] IN ('datetime2', 'datetime') THEN tp.[name] + '(' + CAST(c.[scale] AS VARCHAR(25)) + ')'
                            ELSE tp.[name] 
                        END,
        [RawType]      = tp.[name],
        [MaxLength]    = c.max_length,
        [Precision]    = c.[precision],
        [Scale]        = c.scale
    FROM sys.tables t
        JOIN sys.schemas s ON t.schema_id = s.schema_id
        JOIN sys.columns c ON t.object_id = c.object_id
        JOIN sys.types tp ON c.user_type_id = tp.user_type_id
    WHERE t.[name] = '" + sqlTableName + "'";
            try
            {
                // The catalog query is still routed through the dialect adjustment like every
                // other command in this class.
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            // A null name or type reads as an empty string rather than stopping
                            // the loop.
                            string columnName = reader["Name"]?.ToString() ?? "";
                            string columnType = reader["Type"]?.ToString() ?? "";

                            //Debug
                            if (Environment.UserInteractive)
                            {
                                Console.WriteLine( "Found Column: " + columnName + " with Type: " + columnType + " in " + sqlTableName);
                            }
                            
                            // Dictionary.Add throws on a repeated name, which happens if a table
                            // of the same name exists in more than one schema, because the query
                            // does not filter by schema.
                            result.Add(columnName, columnType);
                        }
                    }
                }
            }
            catch (SqlException ex)
            {
                // Only SqlException is logged with the query text before it is rethrown; other
                // exceptions pass through without logging.
                _log.Error("ERROR " + ex.Message + " at " + sqlCmd);
                throw;
            }

            return result;
        }

        #endregion Value Column

        #region ValueList

        /// <summary>
        /// Overwrites only the serialized description of list listId and reports whether exactly
        /// one row changed. A listId that matches no row returns false rather than throwing.
        /// </summary>
        public bool UpdateValueListDescription(ValueListDescription valueListDescription, int listId)
        {
            if (valueListDescription == null) throw new ArgumentNullException("valueListDescription");
            if (listId <= 0) throw new InvalidOperationException("Eine Werteliste mit dieser Id existiert bereits");

            try
            {
                string sqlCmd = @"UPDATE ValueLists SET ValueListDescription=@valuelistdesc WHERE Id=@id; ";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param;

                    // The description is stored as the byte array produced by ToByteArray.
                    // GetValueListFromReader turns it back with ToObject, so both sides must keep
                    // the same serialized shape.
                    param = Database.GetDbParameter("valuelistdesc", valueListDescription.ToByteArray(),
                        DBConnection.Connection);
                    param.DbType = DbType.Binary;
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("Id", listId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    var rowsAffected = cmd.ExecuteNonQueryWithRetry();

                    // Any row count other than 1 gives false, including 0 for an unknown id.
                    return rowsAffected == 1;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }


        /// <summary>
        /// Inserts a new ValueLists row and writes the generated identity back into list.Id. A list
        /// whose Id is already positive is rejected, so a list object cannot be inserted twice.
        /// </summary>
        public void InsertValueList(ValueList list)
        {
            if (list == null) throw new ArgumentNullException("list");
            if (list.Id > 0) throw new InvalidOperationException("Eine Werteliste mit dieser Id existiert bereits");
            try
            {
                string sqlCmd = GetInsertValueListCommandText();
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    object value;
                    DbParameter param;

                    // Empty or null strings are stored as NULL, so they come back as null rather
                    // than "" when read through GetValueListFromReader.
                    value = string.IsNullOrEmpty(list.Name) ? Convert.DBNull : list.Name;
                    param = Database.GetDbParameter("name", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);


                    value = string.IsNullOrEmpty(list.InternalName) ? Convert.DBNull : list.InternalName;
                    param = Database.GetDbParameter("internalname", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    value = string.IsNullOrEmpty(list.CustomNormalizer) ? Convert.DBNull : list.CustomNormalizer;
                    param = Database.GetDbParameter("cnorm", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // Boolean flags are stored as 0 or 1.
                    value = Convert.ToInt32(list.CacheData);
                    param = Database.GetDbParameter("cache", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    value = Convert.ToInt32(list.AllowNonListValues);
                    param = Database.GetDbParameter("allowNonListValues", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // The groupValueList parameter is added in every case; the command text from
                    // GetInsertValueListCommandText references it only when the IsGroupedValueList
                    // column exists.
                    value = Convert.ToInt32(list.IsGroupedValueList);
                    param = Database.GetDbParameter("groupValueList", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    value = Convert.ToInt32(list.Normalize);
                    param = Database.GetDbParameter("norm", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // Stamped with the local time of insertion. Unlike the update path, the list
                    // object's own LastChangeOn is not changed here.
                    param = Database.GetDbParameter("lastChangeOn", DateTime.Now, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // The list type is stored by its enum name, e.g. "Group".
                    // GetValueListFromReader parses that name back with Enum.Parse, so renaming an
                    // enum member breaks reading existing rows.
                    param = Database.GetDbParameter("valueListType", list.ListType.ToString(), DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // Supplier and related list ids of zero or below become NULL, so 0 is the
                    // "none" value on both the write and the read side.
                    value = list.SupplierId > 0 ? list.SupplierId : Convert.DBNull;
                    param = Database.GetDbParameter("supplieridx", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("valuelistdesc",
                        list.ValueListDescription != null ? list.ValueListDescription.ToByteArray() : Convert.DBNull,
                        DBConnection.Connection);
                    // The DbType is forced to Binary so that a DBNull description is still typed
                    // as binary.
                    param.DbType = DbType.Binary;
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("relatedId",
                        list.RelatedValueListId > 0 ? list.RelatedValueListId : Convert.DBNull, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // Chooses how to obtain the new identity, as described on the class; both
                    // paths convert the result with Convert.ToInt32.
                    param = Database.GetOracleOutputParameter(DBConnection.Connection);
                    int newId;
                    if (param != null)
                    {
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQueryWithRetry();
                        newId = Convert.ToInt32(param.Value);
                    }
                    else
                    {
                        newId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }

                    // The caller's object receives its id here, so a later UpateValueList or
                    // DeleteValueList on the same object passes their Id > 0 checks.
                    list.Id = newId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Builds the insert for ValueLists, adding IsGroupedValueList only if that column exists
        /// in the connected database. Both variants end with SELECT scope_Identity() so the new id
        /// can be read as a scalar.
        /// </summary>
        private string GetInsertValueListCommandText()
        {
            string result = @"INSERT INTO ValueLists (Name,CustomNormalizer,CacheData,Normalize,LastChangeOn,SupplierId,ValueListDescription,RelatedListId,InternalName,ValueListType,AllowNonListValues)
                                    VALUES (@name,@cnorm,@cache,@norm,@lastChangeOn,@supplieridx,@valuelistdesc,@relatedId,@internalname,@valueListType,@allowNonListValues);
                                SELECT scope_Identity(); ";
            // The probe runs on every insert because its result is not cached.
            if (ExistsDatabaseColumn("IsGroupedValueList"))
            {
                result = @"INSERT INTO ValueLists (Name,CustomNormalizer,CacheData,Normalize,LastChangeOn,SupplierId,ValueListDescription,RelatedListId,InternalName,ValueListType,AllowNonListValues,IsGroupedValueList)
                                    VALUES (@name,@cnorm,@cache,@norm,@lastChangeOn,@supplieridx,@valuelistdesc,@relatedId,@internalname,@valueListType,@allowNonListValues,@groupValueList);
                                SELECT scope_Identity(); ";
            }

            return result;
        }

        private string GetUpdateValueListCommandText()
        {
            string result = @"UPDATE ValueLists
                                    SET Name=@name,CustomNormalizer=@cnorm,CacheData=@cache,Normalize=@norm,
                                    LastChangeOn=@lastChangeOn,SupplierId=@supplieridx,ValueListDescription=@valuelistdesc,RelatedListId=@relatedid,
                                InternalName=@internalname,ValueListType=@valueListType,AllowNonListValues=@allowNonListValues WHERE Id=@id; ";
            if (ExistsDatabaseColumn("IsGroupedValueList"))
            {
                result = @"UPDATE ValueLists
                                    SET Name=@name,CustomNormalizer=@cnorm,CacheData=@cache,Normalize=@norm,
                                    LastChangeOn=@lastChangeOn,SupplierId=@supplieridx,ValueListDescription=@valuelistdesc,RelatedListId=@relatedid,
                                InternalName=@internalname,ValueListType=@valueListType,AllowNonListValues=@allowNonListValues,IsGroupedValueList=@groupValueList WHERE Id=@id; ";
            }

            return result;
        }

        /// <summary>
        /// Checks whether the ValueLists table has a column with the given name. The name is placed
        /// directly into the SQL text. The method reads NOLOCK and returns true as soon as a row
        /// comes back.
        /// </summary>
        private bool ExistsDatabaseColumn(string groupValueList)
        {
            string sqlCmd =
"SELECT Column_Name FROM INFORMATION_SCHEMA.Columns WITH (NOLOCK) WHERE TABLE_NAME = 'ValueLists' AND COLUMN_NAME = '" +
groupValueList + "'";

            using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
            {
                // ExecuteScalar returns null when the query yields no row, which here means the
                // column does not exist.
                object result = cmd.ExecuteScalar();
                if (result == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Rewrites every stored attribute of an existing list, identified by list.Id. On machines
        /// where DebugTools.IsDeveloperPC() is true it then refreshes the internal view for the
        /// list; failures there are logged and do not fail the update.
        /// </summary>
        public void UpateValueList(ValueList list)
        {
            if (list == null) throw new ArgumentNullException("list");
            if (list.Id <= 0) throw new InvalidOperationException("Eine Werteliste mit dieser Id existiert nicht");
            try
            {
                string sqlCmd = GetUpdateValueListCommandText();
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param;
                    // The id goes in first, but parameters are matched by name, so the order of
                    // the Add calls does not matter to the SQL.
                    param = Database.GetDbParameter("id", list.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    object value = string.IsNullOrEmpty(list.Name) ? Convert.DBNull : list.Name;
                    param = Database.GetDbParameter("name", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    value = string.IsNullOrEmpty(list.InternalName) ? Convert.DBNull : list.InternalName;
                    param = Database.GetDbParameter("internalname", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    value = string.IsNullOrEmpty(list.CustomNormalizer) ? Convert.DBNull : list.CustomNormalizer;
                    param = Database.GetDbParameter("cnorm", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // Boolean flags are written as 0 or 1, the same as on insert.
                    value = Convert.ToInt32(list.CacheData);
                    param = Database.GetDbParameter("cache", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    value = Convert.ToInt32(list.AllowNonListValues);
                    param = Database.GetDbParameter("allowNonListValues", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // The groupValueList parameter is added in every case, the same as on insert;
                    // the older update text simply does not reference it.
                    value = Convert.ToInt32(list.IsGroupedValueList);
                    param = Database.GetDbParameter("groupValueList", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);


                    value = Convert.ToInt32(list.Normalize);
                    param = Database.GetDbParameter("norm", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // The timestamp is written back to the list object as well, so after the call
                    // the caller holds the same LastChangeOn that was stored; MustReloadValueList
                    // compares against it.
                    list.LastChangeOn = DateTime.Now;
                    param = Database.GetDbParameter("lastChangeOn", list.LastChangeOn, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    list.LastChangeOn = DateTime.Now;
                    param = Database.GetDbParameter("valueListType", list.ListType.ToString(), DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    value = list.SupplierId > 0 ? list.SupplierId : Convert.DBNull;
                    param = Database.GetDbParameter("supplieridx", value, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("relatedId",
                        list.RelatedValueListId > 0 ? list.RelatedValueListId : Convert.DBNull, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("valuelistdesc",
                        list.ValueListDescription != null ? list.ValueListDescription.ToByteArray() : Convert.DBNull,
                        DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    param.DbType = DbType.Binary;

                    // The update does not check the row count, so an Id that no longer exists
                    // passes silently.
                    cmd.ExecuteNonQueryWithRetry();
                }

                // Runs after the update command is disposed, so the view procedure reads the new
                // name.
                if (DebugTools.IsDeveloperPC())
                {
                    try
                    {
                        CreateOrUpdateInternalViewForValuelist(list);
                    }
                    catch (Exception exception)
                    {
                        _log.Error(exception);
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
        /// Benutzt nur in der Entwicklung zum verlinken der externen Datenbankverbinfung als SQL-View
        /// </summary>
        /// <param name="list">Valuelist Instance</param>
        /// <exception cref="ArgumentNullException">Valuelist Instance is Null</exception>
        public void CreateOrUpdateInternalViewForValuelist(IValueList list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            // Runs the stored procedure _CreateInternalViewForValuelist with the list's Name as
            // its only argument.
            using (IDbCommand cmd =
    Statics.GetCommand(@"EXECUTE [dbo].[_CreateInternalViewForValuelist] @ValuelistName", DBConnection))
            {
                DbParameter param;

                param = Database.GetDbParameter("ValuelistName", list.Name, DBConnection.Connection);
                cmd.Parameters.Add(param);

                cmd.ExecuteNonQueryWithRetry();
            }



        }

        /// <summary>
        /// Removes only the ValueLists row. The data table and the match table are dropped
        /// separately with DropValueTable and DropValueMatchTable.
        /// </summary>
        public void DeleteValueList(ValueList list)
        {
            if (list == null) throw new ArgumentNullException("list");
            if (list.Id <= 0) throw new InvalidOperationException("Eine Werteliste mit dieser Id existiert nicht");
            try
            {
                string sqlCmd = @"DELETE FROM ValueLists WHERE Id=@id;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", list.Id, DBConnection.Connection);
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
        /// Loads one list with its deserialized description, or returns null when no row has this
        /// id. A non-positive id throws ArgumentNullException here, not InvalidOperationException.
        /// </summary>
        public IValueList GetValueList(int valueListId)
        {
            if (valueListId <= 0) throw new ArgumentNullException("valueListId");
            ValueList result = null;
            try
            {
                string sqlCmd = @"SELECT * FROM ValueLists WITH (NOLOCK) WHERE Id=@id;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", valueListId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        // Only the first row is read; Id is the key of ValueLists, so at most one
                        // row is expected.
                        if (reader.Read())
                        {
                            result = GetValueListFromReader(reader, true);
                        }
                    }
                }

                // Runs after the reader is disposed, because it may send further queries on the
                // same connection; it also accepts a null result.
                SetValueListDescriptionCanFilterByClient(result);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Fills in CanFilterByClientId only while it is still null, so each description object is
        /// probed at most once. The probe asks whether the list's data table has a ClientId column.
        /// </summary>
        private void SetValueListDescriptionCanFilterByClient(IValueList valueList)
        {
            if (valueList == null || valueList.Id <= 0 || valueList.ValueListDescription == null)
            {
                return;
            }

            if (valueList.ValueListDescription.CanFilterByClientId == null)
            {
                valueList.ValueListDescription.CanFilterByClientId = DatabaseColumnExists(valueList, "ClientId");
            }
        }

        /// <summary>
        /// Decides whether a list's data table has the given column. Value-type lists are checked
        /// in their external table through the description's connection, via the cached static
        /// overload. All other lists are checked in the local Value_{Id} table. Every failure path
        /// ends in false, so false can mean either "column missing" or "could not check".
        /// </summary>
        [SuppressMessage("Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
        private bool DatabaseColumnExists(IValueList valueList, string columnName)
        {
            try
            {
                // Value-type lists keep their data in the table named by DbTableName, reached
                // through the description's DBConnection.
                if (valueList.ListType == ValueListType.Value.Value)
                {

                    // For internal connections the description receives a fresh connection from
                    // the IDBConnectionFactory bound in the kernel, replacing whatever connection
                    // it held before.
                    if (valueList.ValueListDescription.UseInternalConnection)
                    {
                        var dbFactory = Kernel.Instance.Get<IDBConnectionFactory>();
                        IDBConnection connection = dbFactory.Create();
                        valueList.ValueListDescription.DBConnection = connection as DBConnection;
                    }

                    // Without a connection nothing can be probed, so the column is reported as
                    // missing.
                    if (valueList.ValueListDescription.DBConnection == null)
                    {
                        return false;
                    }
                    
                    // On the one development machine named in this DebugTools check, remote
                    // servers are skipped and the column is reported as missing without
                    // connecting.
                    if( DebugTools.IsCurrentPc(DebugTools.CompanyPc.VALREZA_Win7) 
                      && valueList.ValueListDescription.DBConnection.Server.IsLocal() == false)
                    {
                        _log.Warn($"DatabaseColumnExists - " +
                            $"Valuelist:'{valueList.Name}/{valueList.InternalName}'; " +
                            $"ColumnName:'{columnName}' " +
                            $"Ignore-SQL-Server '{valueList.ValueListDescription.DBConnection.Server}'");
                        return false;
                    }

                    // Delegates to the static overload, which caches its answer per table and
                    // column.
                    return DatabaseColumnExists(valueList.ValueListDescription.DbTableName, columnName,
                        valueList.ValueListDescription.DBConnection);
                }
                
                
                

                try
                {
                    // Opens the shared connection if it is closed; the finally block below closes
                    // it again whether or not it was open before this call.
                    if (DBConnection.Connection != null && DBConnection.IsClosed)
                    {
                        DBConnection.Connection.Open();
                    }

                    // The local data table is always looked up in schema dbo as "Value_" + Id.
                    return Database.TableColumnExists("dbo", "Value_" + valueList.Id,
                                                      columnName,
                                                      DBConnection.Connection);
                }
                catch (SqlException sqlEx)
                {
                    // SQL error number 53 is logged as a connection warning and gives false. Any
                    // other SqlException falls out of the inner try and also ends in false through
                    // the final return.
                    if (sqlEx.Number == 53)
                    {
                        _log.Warn($"DatabaseColumnExists - " +
                            $"Valuelist:'{valueList.Name}/{valueList.InternalName}'; " +
                            $"ColumnName:'{columnName}' " +
                            $"Can not connect to server '{DBConnection.Server}'",
                           sqlEx);
                        return false;
                    }
                }
                catch (Exception exception)
                {
                    // Non-SQL failures are logged as warnings only; control then reaches the final
                    // return false.
                    _log.Warn(exception.Message, exception);
                }
                finally
                {
                    // Closes the shared connection, so a caller that had it open finds it closed
                    // after this probe.
                    if (DBConnection.Connection != null && DBConnection.Connection.State != ConnectionState.Closed)
                    {
                        DBConnection.Connection.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the inner exception is logged; when it is null, the message of the outer
                // exception is not written.
                _log.Warn(ex.InnerException);
            }

            // Reached when any check failed or threw, so it means "unknown" as much as "missing".
            return false;
        }

        /// <summary>
        /// Checks a column in dbo.{tableName} on the connection that dbConnection describes,
        /// caching successful answers in _databaseColumnExistsCache. It uses the supplied open or
        /// closed connection when there is one; otherwise it builds a temporary SqlConnection from
        /// the stored server, catalog and credentials. Errors are logged and return false without
        /// being cached, so the next call tries again.
        /// </summary>
        private static bool DatabaseColumnExists(string tableName, string columnName, DBConnection dbConnection)
        {
            bool cResult = false;
            // For example, table "Customers" and column "ClientId" give the key
            // "[dbo].[Customers].[ClientId]".
            string cacheKey = $"[dbo].[{tableName}].[{columnName}]";
            if (_databaseColumnExistsCache.TryGetValue(cacheKey, out cResult))
            {
                return cResult;
            }

            IDbConnection conn = dbConnection.Connection;
            try
            {
                if (conn != null)
                {
                    // Opens the supplied connection when it is closed; the finally block closes it
                    // afterwards in every case.
                    if (conn.State == ConnectionState.Closed)
                    {
                        conn.Open();
                    }

                    cResult = Database.TableColumnExists("dbo", tableName, columnName, conn);
                    _databaseColumnExistsCache[cacheKey] = cResult;
                    return cResult;
                }
                else
                {
                    // With no live connection object, a SqlConnection is built from the stored
                    // fields. UserID is set even when IntegratedSecurity is true, and Password
                    // only when it is not blank.
                    var sqlConnStrBuilder = new SqlConnectionStringBuilder();
                    sqlConnStrBuilder.DataSource = dbConnection.Server;
                    sqlConnStrBuilder.InitialCatalog = dbConnection.Catalog;
                    sqlConnStrBuilder.IntegratedSecurity = dbConnection.IntegratedSecurity;
                    sqlConnStrBuilder.UserID = dbConnection.User;

                    if (!string.IsNullOrWhiteSpace(dbConnection.Password))
                    {
                        sqlConnStrBuilder.Password = dbConnection.Password;
                    }
                    // A 5-second connect timeout keeps an unreachable server from stalling the
                    // caller for the default duration.
                    sqlConnStrBuilder.ConnectTimeout = 5;

                    conn = new SqlConnection(sqlConnStrBuilder.ConnectionString);
                    if (conn.State == ConnectionState.Closed)
                    {
                        conn.Open();
                    }

                    cResult = Database.TableColumnExists("dbo", tableName, columnName, conn);
                    // Only answers obtained from a real query reach the cache; the catch blocks
                    // below return false without storing it.
                    _databaseColumnExistsCache[cacheKey] = cResult;
                    return cResult;
                }
            }
            catch (SqlException sqlEx)
            {
                // Error number 53 gets a message that names the server; all SQL errors then return
                // false.
                if (sqlEx.Number == 53)
                {
                    _log.Warn($"DatabaseColumnExists - " +
                            $"Tabelename:'{tableName}'; " +
                            $"ColumnName:'{columnName}' " +
                            $"Can not connect to server '{dbConnection.Server}'",
                       sqlEx);
                    return false;
                }
                _log.Warn(sqlEx.Message, sqlEx);
                return false;
            }
            catch (Exception exception)
            {
                
                _log.Warn(exception.Message, exception);
                return false;
            }
            finally
            {
                // Closes whichever connection was used, including one the caller passed in already
                // open.
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Maps one ValueLists row to a ValueList. NULL and DBNull fields become null strings,
        /// false flags, or 0 for supplier and related list ids. When loadValueListDescription is
        /// true the binary description is deserialized and adjusted: internal-connection
        /// descriptions get a clone of this repository's connection, and column types are
        /// normalized.
        /// </summary>
        public ValueList GetValueListFromReader(IDataReader readerIn, bool loadValueListDescription)
        {
            var reader = new IDataReaderExtender(readerIn);

            // The id is passed to the constructor and then assigned again by the initializer,
            // which turns a null or DBNull Id into -1. Name, InternalName and CustomNormalizer are
            // trimmed at the end, since fixed-width columns can return trailing blanks.
            ValueList list = new ValueList(Convert.ToInt32(reader["Id"]))
            {
                Id = reader["Id"] != null && reader["Id"] != DBNull.Value ? Convert.ToInt32(reader["Id"]) : -1,
                Name = reader["Name"] != null && reader["Name"] != DBNull.Value ? ((string)reader["Name"]).TrimEnd() : null,
                InternalName = reader["InternalName"] != null && reader["InternalName"] != DBNull.Value ? ((string)reader["InternalName"]).TrimEnd() : null,
                CustomNormalizer = reader["CustomNormalizer"] != null && reader["CustomNormalizer"] != DBNull.Value ? ((string)reader["CustomNormalizer"]).TrimEnd() : null,
                CacheData = reader["CacheData"] != null && reader["CacheData"] != DBNull.Value && Convert.ToBoolean(reader["CacheData"]),
                Normalize = reader["Normalize"] != null && reader["Normalize"] != DBNull.Value && Convert.ToBoolean(reader["Normalize"]),
                SupplierId = reader["SupplierId"] != null && reader["SupplierId"] != DBNull.Value ? Convert.ToInt32(reader["SupplierId"]) : 0,
                RelatedValueListId = reader["RelatedListId"] != null && reader["RelatedListId"] != DBNull.Value ? Convert.ToInt32(reader["RelatedListId"]) : 0,
                LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"], DateTime.MinValue, false)
            };

            // AllowNonListValues reads as false when the column holds NULL.
            object columnValue = reader["AllowNonListValues"];
            list.AllowNonListValues = columnValue != null &&
                                      columnValue != DBNull.Value &&
                                      Convert.ToBoolean(columnValue);

            // Read without a HasColumn check, unlike ValueListType below; NULL or DBNull gives
            // false.
            columnValue = reader["IsGroupedValueList"];
            list.IsGroupedValueList = columnValue != null
                                      && columnValue != DBNull.Value
                                      && Convert.ToBoolean(columnValue);

            // ValueListType is applied only when the reader has that column; otherwise ListType
            // keeps whatever the constructor set.
            if (reader.HasColumn("ValueListType"))
            {
                columnValue = reader["ValueListType"];
                string valueListType = columnValue != null && columnValue != DBNull.Value
                    ? (string)columnValue
                    : null;
                // A blank or NULL type gives SimpleList. Any other text must match an enum member
                // name exactly, or Enum.Parse throws and the whole row fails to load.
                Domain.ValueObjects.Recognition.ValueListType.Value listTypeValue =
                    !string.IsNullOrWhiteSpace(valueListType)
                    ? (Domain.ValueObjects.Recognition.ValueListType.Value)Enum.Parse(
                        typeof(Domain.ValueObjects.Recognition.ValueListType.Value), valueListType)
                    : Domain.ValueObjects.Recognition.ValueListType.Value.SimpleList;
                list.ListType = listTypeValue;
            }

            if (loadValueListDescription)
            {
                columnValue = reader["ValueListDescription"];
                // NULL bytes give a null description; anything else is deserialized with ToObject
                // and cast, so a blob of another type throws an InvalidCastException.
                list.ValueListDescription =
                       columnValue != null && columnValue != DBNull.Value ?
                                      (ValueListDescription)((byte[])columnValue).ToObject() : null;

                if (list.ValueListDescription != null)
                {
                    if (list.ValueListDescription.UseInternalConnection)
                    {
                        // Each loaded list gets its own clone of the repository's connection, so
                        // opening and closing it in GetListValuesFromDatabase does not affect the
                        // shared connection.
                        list.ValueListDescription.DBConnection = DBConnection.Clone() as DBConnection;
                    }

                    // Only Value-type lists may read from an external connection, so the flag is
                    // cleared in memory for every other list type; the stored blob is not
                    // rewritten.
                    if (list.ListType != Domain.ValueObjects.Recognition.ValueListType.Value.Value
                        && list.ValueListDescription.UseDbConnection)
                    {
                        list.ValueListDescription.UseDbConnection = false;
                    }
                }

                if (list.ValueListDescription != null)
                {
                    foreach (var colDesc in list.ValueListDescription.ValueListColumnDescriptions)
                    {
                        if (colDesc != null)
                        {
                            // Column descriptions stored with the DoubleWithSpecialChars type are
                            // loaded as QuickSearch, so callers never see the former type from
                            // this method.
                            if (colDesc.ValueListColumnType == ValueListColumnType.DoubleWithSpecialChars)
                            {
                                colDesc.ValueListColumnType = ValueListColumnType.QuickSearch;
                            }
                        }
                    }
                }
            }




            return list;
        }

        /// <summary>
        /// Loads every list that is referenced from FieldValueLists, with descriptions. Lists not
        /// referenced by any field are not returned.
        /// </summary>
        public List<IValueList> GetValueLists()
        {
            List<IValueList> result = new List<IValueList>();
            try
            {
                string sqlCmd = "SELECT * FROM ValueLists WHERE ID IN (SELECT DISTINCT [ValueListId] FROM [FieldValueLists])";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var list = GetValueListFromReader(reader, true);
                            result.Add(list);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            // The client-filter probe runs only after the reader is disposed, because it can send
            // further commands on the same connection.
            result.ForEach(SetValueListDescriptionCanFilterByClient);
            return result;
        }
        #endregion ValueList

        #region ValueListColumn

        /// <summary>
        /// Inserts the metadata row for one column and writes the new identity into column.Id. The
        /// index is taken from column.ColIndex; the data table column is not created here (see
        /// AddValueColumn).
        /// </summary>
        public void InsertListColumn(int valueListId, ValueListColumn column)
        {
            if (valueListId <= 0) throw new ArgumentNullException("listid");
            if (column == null) throw new ArgumentNullException("column");
            try
            {
                string sqlCmd = @"INSERT INTO ValueListColumns (ColumnName,ListId,ColumnIndex) VALUES(@name,@listid,@colidx);SELECT scope_Identity();";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param;

                    param = Database.GetDbParameter("name", column.ColumnName, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("ListId", valueListId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("colidx", column.ColIndex, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // Holds -1 until the insert returns an id; a failing insert throws before
                    // column.Id is assigned.
                    int newId = -1;

                    param = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (param != null)
                    {
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQueryWithRetry();
                        newId = Convert.ToInt32(param.Value);
                    }
                    else
                        newId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());

                    column.Id = newId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Renames or re-indexes a column's metadata row identified by column.Id. The index written
        /// here comes from column.ColumnIndex. The data table is left untouched, and valueList is
        /// not read.
        /// </summary>
        public void UpdateListColumn(IValueList valueList, ValueListColumn column)
        {
            if (column == null) throw new ArgumentNullException("column");
            if (column.Id <= 0) throw new InvalidOperationException("Diese Listenspalte existiert nicht");
            try
            {
                string sqlCmd = @"UPDATE ValueListColumns SET ColumnName=@namex, ColumnIndex=@indexx WHERE Id=@idx";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param;
                    param = Database.GetDbParameter("namex", column.ColumnName, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("indexx", column.ColumnIndex, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("idx", column.Id, DBConnection.Connection);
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
        /// Removes only the metadata row; the ValueN column in Value_{Id} is dropped separately by
        /// DeleteValueColumn.
        /// </summary>
        public void DeleteListColumn(ValueListColumn column)
        {
            if (column == null) throw new ArgumentNullException("column");
            if (column.Id <= 0) throw new InvalidOperationException("Diese Listenspalte existiert nicht");
            try
            {
                string sqlCmd = @"DELETE FROM ValueListColumns WHERE Id=@id;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", column.Id, DBConnection.Connection);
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
        /// Returns the metadata columns of a list in whatever order the database delivers them;
        /// nothing sorts them, so callers that depend on order must sort by index themselves.
        /// </summary>
        public List<ValueListColumn> GetListColumns(int listId)
        {
            if (listId <= 0) throw new ArgumentNullException("listId");
            List<ValueListColumn> result = new List<ValueListColumn>();
            try
            {
                string sqlCmd =
                    @"SELECT Id, ColumnName, ColumnIndex FROM ValueListColumns WITH (NOLOCK) WHERE ListId=@listid;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("listid", listId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            ValueListColumn col = new ValueListColumn();
                            object columnValue = reader["ColumnName"];
                            col.ColumnName = columnValue != null && columnValue != DBNull.Value
                                ? ((string)columnValue).TrimEnd()
                                : null;

                            columnValue = reader["ColumnIndex"];
                            // A NULL index is read as -1, and GetListValuesFromDatabase skips
                            // columns with a negative index when it fills row values.
                            col.ColIndex = columnValue != null && columnValue != DBNull.Value
                                ? Convert.ToInt32(columnValue)
                                : -1;

                            columnValue = reader["Id"];
                            col.Id = columnValue != null && columnValue != DBNull.Value
                                ? Convert.ToInt32(columnValue)
                                : -1;
                            result.Add(col);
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
        #endregion ValueColumn

        #region ValueTable

        /// <summary>
        /// Adds one ValueN column to an existing Value_{Id} table, typed by
        /// GetSqlColumnNameAndSqlType. For example, list 7 and a decimal column with index 3 run
        /// "ALTER TABLE Value_7 ADD Value3 decimal(18, 2);". No index is created here.
        /// </summary>
        public void AddValueColumn(IValueList valueList, ValueListColumn valueListColumn)
        {
            if (valueList == null || valueList.Id <= 0) throw new ArgumentNullException("valueList");
            if (valueListColumn == null) throw new ArgumentNullException("column");

            try
            {
                string sqlTableName = @"Value_" + valueList.Id;
                string columnName;
                string columnType;


                GetSqlColumnNameAndSqlType(valueList, valueListColumn, out columnName, out columnType);

                string sqlCmd = @"ALTER TABLE " + sqlTableName + " ADD " + columnName + " " + columnType + ";";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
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
        /// Changes the SQL type of an existing ValueN column to the type its description now
        /// implies. The column's index is dropped first and recreated at the end. When SQL Server
        /// refuses the ALTER because existing data cannot be converted, the data is moved through a
        /// temporary column named {column}_TEMP, converted row by row in C# with
        /// ConvertValueByTargetType, and written back after the type change.
        /// </summary>
        public void UpdateValueColumn(IValueList valueList, ValueListColumn valueListColumn)
        {
            if (valueList == null || valueList.Id <= 0) throw new ArgumentNullException("valueList");
            if (valueListColumn == null) throw new ArgumentNullException("column");

            try
            {
                // The column's index is dropped before the ALTER COLUMN; DeleteIndexForColumn logs
                // its own failures instead of throwing.
                DeleteIndexForColumn(valueList, valueListColumn.ColumnIndex);

                string sqlTableName = @"Value_" + valueList.Id;
                string columnName;
                string columnType;

                GetSqlColumnNameAndSqlType(valueList, valueListColumn, out columnName, out columnType);

                string sqlCmd = @"ALTER TABLE " + sqlTableName + " ALTER COLUMN " + columnName + " " + columnType + ";";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                DebugCTTools.WriteLine4Debug($"Update {valueList.Displayname} ({valueList.InternalName}) Column {valueListColumn.ColumnName} SQL: {sqlCmd}", true);
                try
                {
                    using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                    {
                        // A type change rewrites every row, so the timeout is raised to 600
                        // seconds (10 minutes).
                        cmd.CommandTimeout = 600;
                        cmd.ExecuteNonQueryWithRetry();
                    }
                }
                catch (SqlException ex)
                {
                    //try alter with Column type conversion
                    var msgUpper = ex.Message.ToUpper();
                    // Only conversion failures start the data migration. They are recognized by
                    // error number 8114 or 242, or by a message containing "CONVERT" or the German
                    // "KONVERT"; every other SqlException is rethrown.
                    if (ex.Number == 8114 || ex.Number == 242 || msgUpper.Contains("KONVERT") || msgUpper.Contains("CONVERT"))
                    {
                        try
                        {
                            // Drops a {column}_TEMP column left over from an earlier interrupted
                            // migration. When no such column exists the drop fails, and that
                            // failure is logged at debug level and ignored.
                            IDbCommand cmdTempColumnRemove = Statics.GetCommand(@"ALTER TABLE " + sqlTableName + " DROP COLUMN " + columnName + "_TEMP ;", DBConnection);
                            cmdTempColumnRemove.CommandTimeout = 600;
                            _log.Info(cmdTempColumnRemove.CommandText);
                            cmdTempColumnRemove.ExecuteNonQueryWithRetry();
                        }
                        catch (Exception newException)
                        {
                            _log.Debug(newException);
                        }

                        try
                        {
                            // Adds the temporary column with the target type. A failure is only
                            // logged, so if the column cannot be created the per-row UPDATEs below
                            // fail instead.
                            IDbCommand cmdTempColumn = Statics.GetCommand(@"ALTER TABLE " + sqlTableName + " ADD " + columnName + "_TEMP " + columnType + ";", DBConnection);
                            cmdTempColumn.CommandTimeout = 600;
                            _log.Info(cmdTempColumn.CommandText);
                            cmdTempColumn.ExecuteNonQueryWithRetry();
                        }
                        catch (Exception newException)
                        {
                            _log.Warn(newException);
                        }

                        // Every current value is read as a string keyed by the row Id;
                        // DBNull.ToString() yields "", so NULL cells enter the map as empty
                        // strings.
                        Dictionary<string, string> values = new Dictionary<string, string>();
                        using (IDbCommand cmdGetValues = Statics.GetCommand(@"SELECT Id, " + columnName + " FROM " + sqlTableName, DBConnection))
                        {
                            using (IDataReader readerValues = cmdGetValues.ExecuteReaderWithRetry())
                            {
                                var reader = new IDataReaderExtender(readerValues);
                                while (reader.Read())
                                {
                                    // A repeated Id would make Add throw, but Id is the table's
                                    // identity key.
                                    values.Add(reader["Id"]?.ToString() ?? "", reader[columnName]?.ToString() ?? "");
                                }
                            }
                        }

                        // One UPDATE per row, so the duration grows linearly with the table size;
                        // each converted value is sent as a parameter.
                        foreach (var value in values)
                        {
                            using (IDbCommand cmdInsertValues =
                                Statics.GetCommand(@"UPDATE " + sqlTableName + " SET " + columnName +
                                                   "_TEMP = @convertedValue WHERE Id = @rowId", DBConnection))
                            {
                                DbParameter rowIdParam = Database.GetDbParameter("rowId", value.Key, DBConnection.Connection);
                                cmdInsertValues.Parameters.Add(rowIdParam);

                                // Converts from the string form according to the target type;
                                // values that cannot be converted become DBNull in the temporary
                                // column.
                                object inserVal = ConvertValueByTargetType(columnType, value);

                                DbParameter convertedValueParam = Database.GetDbParameter("convertedValue", inserVal, DBConnection.Connection);
                                cmdInsertValues.Parameters.Add(convertedValueParam);

                                cmdInsertValues.CommandTimeout = 600;
                                cmdInsertValues.ExecuteNonQueryWithRetry();
                            }
                        }

                        // Clears the original column so the ALTER COLUMN below has nothing left to
                        // convert and therefore succeeds.
                        IDbCommand cmdValuesToNull = Statics.GetCommand(@"UPDATE " + sqlTableName + " SET " + columnName + " = NULL", DBConnection);
                        cmdValuesToNull.CommandTimeout = 600;
                        _log.Info(cmdValuesToNull.CommandText);
                        cmdValuesToNull.ExecuteNonQueryWithRetry();

                        // Runs the original ALTER COLUMN again, now on a column that holds only
                        // NULLs.
                        using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                        {
                            cmd.CommandTimeout = 600;
                            _log.Info(cmd.CommandText);
                            cmd.ExecuteNonQueryWithRetry();
                        }

                        // Copies the converted values back; the column now has the target type, so
                        // no implicit conversion fails.
                        IDbCommand cmdValuesToTemp = Statics.GetCommand(@"UPDATE " + sqlTableName + " SET " + columnName + " = " + columnName + "_TEMP", DBConnection);
                        cmdValuesToTemp.CommandTimeout = 600;
                        _log.Info(cmdValuesToTemp.CommandText);
                        cmdValuesToTemp.ExecuteNonQueryWithRetry();

                        // Removes the temporary column once the data is back in place. Because
                        // this drop and the steps before it are not wrapped, a failure leaves
                        // {column}_TEMP in the table, and the stale-column drop above removes it
                        // on the next attempt.
                        IDbCommand cmdTempColumnRemoveFinal = Statics.GetCommand(@"ALTER TABLE " + sqlTableName + " DROP COLUMN " + columnName + "_TEMP ;", DBConnection);
                        cmdTempColumnRemoveFinal.CommandTimeout = 600;
                        cmdTempColumnRemoveFinal.ExecuteNonQueryWithRetry();
                    }
                    else
                    {
                        throw;
                    }
                }

                // Recreated only after a successful change; CreateIndexForColumn drops any index
                // of the same name first.
                CreateIndexForColumn(valueList, valueListColumn.ColumnIndex);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reorganizes every index on Value_{Id}, with a 600-second timeout.
        /// </summary>
        public void ReorganizeIndices(ValueList valueList)
        {
            string sqlTableName = GetSqlTableName(valueList);
            IDbCommand cmdIndex = Statics.GetCommand(@"ALTER INDEX ALL ON " + sqlTableName + " Reorganize", DBConnection);
            cmdIndex.CommandTimeout = 600;
            _log.Info(cmdIndex.CommandText);
            cmdIndex.ExecuteNonQueryWithRetry();
        }

        /// <summary>
        /// Turns a stored string into the parameter value for a column of the given SQL type. The
        /// type is matched by substring after upper-casing: DECIMAL goes through DecimalNullParser
        /// and DATETIME through DateTimeConverter, while every other type passes the string through
        /// unchanged. A null result becomes DBNull.Value, so a value the parsers cannot read ends
        /// up as SQL NULL.
        /// </summary>
        private static object ConvertValueByTargetType(string columnType, KeyValuePair<string, string> keyValuePair)
        {
            object result = System.DBNull.Value;
            // Upper-casing lets "decimal(18, 2)" and "DECIMAL(18,2)" match the same branch.
            columnType = columnType.ToUpper();
            if (columnType.Contains(@"DECIMAL"))
            {
                result = DecimalNullParser.Parse(keyValuePair.Value);
            }
            else if (columnType.Contains(@"DATETIME"))
            {
                DateTime? dateTime = DateTimeConverter.ToDateTime(keyValuePair.Value, false);
                // Dates that DateTimeMinMaxHelper considers outside the valid range are dropped to
                // null before they reach SQL.
                if (dateTime.HasValue && !DateTimeMinMaxHelper.IsDateTimeInValidRange(dateTime.Value))
                {
                    dateTime = null;
                }

                result = dateTime;
            }
            else if (columnType.Contains(@"NVARCHAR"))
            {
                // The NVARCHAR branch and the final else both keep the raw string.
                result = keyValuePair.Value;
            }
            else
            {
                result = keyValuePair.Value;
            }

            if (result == null)
            {
                result = System.DBNull.Value;
            }

            return result;
        }

        /// <summary>
        /// Creates Value_{Id} with an identity Id, one typed ValueN column per list column,
        /// SupplierId and ClientId, and for Group lists also IsGroup and GroupId. It then adds
        /// foreign keys to Suppliers and Clients. For Group lists it also adds a self-reference
        /// from GroupId to Id and a unique index. The list must already be saved and have at least
        /// one column.
        /// </summary>
        public void CreateValueTable(IValueList valueList)
        {
            if (valueList == null) throw new ArgumentNullException("valueList");
            if (valueList.Id <= 0) throw new InvalidOperationException(valueList.InternalName + " wurde noch nicht gespeichert (Id <=0)");

            List<ValueListColumn> columns = valueList.Columns;
            // With no columns the table is not created at all; the caller gets
            // OperationCanceledException rather than an empty table.
            if (columns == null || columns.Count <= 0)
            {
                throw new OperationCanceledException($"Es sind noch keine Spalten in {valueList.InternalName} für ValueListId: { valueList.Id } vorhanden");
            }

            try
            {
                string sqlTableName = GetSqlTableName(valueList);
                _log.InfoFormatOrConsole(@"CREATE TABLE: " + sqlTableName);
                // For list 7 with a text column 0 and a decimal column 1 the statement becomes
                // "CREATE TABLE Value_7 (Id INT IDENTITY(1,1) NOT NULL,Value0
                // nvarchar(1000),Value1 decimal(18, 2),SupplierId INT, ClientId INT, CONSTRAINT
                // PK_Value_7 PRIMARY KEY(Id));". Because the identity starts at 1, row ids are
                // always positive.
                string sqlCmd = @"CREATE TABLE " + sqlTableName + " (Id INT IDENTITY(1,1) NOT NULL,";

                for (int i = 0; i < columns.Count; i++)
                {
                    var column = columns[i];
                    string columnName;
                    string columnType;

                    GetSqlColumnNameAndSqlType(valueList, column, out columnName, out columnType);

                    sqlCmd += columnName + " " + columnType + ",";
                }

                sqlCmd += "SupplierId INT, ";
                sqlCmd += "ClientId INT, ";

                // Only Group lists get the IsGroup flag, which defaults to 0 so ordinary value
                // rows need not set it, and the GroupId reference.
                if (valueList.ListType == Domain.ValueObjects.Recognition.ValueListType.Value.Group)
                {
                    sqlCmd += "IsGroup BIT NOT NULL DEFAULT (0), ";
                    sqlCmd += "GroupId INT, ";
                }

                sqlCmd += @"CONSTRAINT PK_" + sqlTableName + @" PRIMARY KEY(Id));";

                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                // Table creation goes through Database.CreateTable with the table name.
                Database.CreateTable(sqlCmd, "Value_" + valueList.Id, DBConnection.Connection);

                // ON DELETE CASCADE means deleting a supplier also deletes its rows in this list.
                sqlCmd = @"ALTER TABLE " + sqlTableName + @" ADD CONSTRAINT FK_Value" + valueList.Id +
                         @" FOREIGN KEY(SupplierId)REFERENCES Suppliers(Id) ON UPDATE NO ACTION ON DELETE CASCADE;";

                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    cmd.ExecuteNonQueryWithRetry();
                }
                
                
                // Same cascade for clients: deleting a client removes that client's rows, while
                // rows with a NULL ClientId are unaffected.
                sqlCmd = @"ALTER TABLE " + sqlTableName + @"
                           ADD CONSTRAINT FK_ValueClient" + valueList.Id +
                           @" FOREIGN KEY(ClientId)REFERENCES Clients(Id) ON UPDATE NO ACTION ON DELETE CASCADE;";

                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    cmd.ExecuteNonQueryWithRetry();
                }

                if (valueList.ListType == Domain.ValueObjects.Recognition.ValueListType.Value.Group)
                {
                    // GroupId must name an existing row of the same table, so group rows have to
                    // be inserted before the values that point at them.
                    sqlCmd = $@"ALTER TABLE {sqlTableName} WITH CHECK ADD CONSTRAINT [FK_IdGroupIdValue_{valueList.Id}] FOREIGN KEY([GroupId])" +
                             $@"REFERENCES {sqlTableName} ([Id])";
                    sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                    using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                    {
                        cmd.ExecuteNonQueryWithRetry();
                    }

                    // Unique over (IsGroup, GroupId, Id); since Id alone is unique, this mainly
                    // serves lookups of a group's members.
                    sqlCmd = @" CREATE UNIQUE NONCLUSTERED INDEX [IX_GroupValue_" + sqlTableName + "] ON " + sqlTableName + "("
                        + @" [IsGroup] ASC,"
                        + @" [GroupId] ASC,"
                        + @" [Id] ASC"
                        + @" ) ON [PRIMARY] ";
                    sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                    using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                    {
                        cmd.ExecuteNonQueryWithRetry();
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void InsertListValue(ValueListRow valueListRow, IValueList valueList)
        {
            if (valueListRow == null) throw new ArgumentNullException("valueListRow");
            if (valueList == null) throw new ArgumentNullException("valueList");
            if (valueListRow.Id > 0) throw new InvalidOperationException("Dieser Wert wurde der Liste bereits hinzugefügt");
            if (valueList.Id <= 0) throw new InvalidOperationException("Die zugehörige Liste ist noch nicht vorhanden");
            if (valueList.Columns == null || valueList.Columns.Count <= 0) throw new ArgumentNullException("Columns");

            try
            {
                bool hasIsGroupColumn = false;
                bool hasGroupIdColumn = false;
                // Uses the cached per-list probe, so group columns are written only where the
                // table really has them.
                SetHasGroupColumnVariables(valueList.Id, ref hasIsGroupColumn, ref hasGroupIdColumn);

                string sqlTableName = GetSqlTableName(valueList);
                // For columns 0 and 2 on a table with group columns the text becomes "INSERT INTO
                // Value_7 (Value0,Value2,ClientId,IsGroup,GroupId) VALUES
                // (@val0,@val2,@clientx,@isGroupx,@groupIdx);SELECT scope_identity();".
                string sqlCmd = @"INSERT INTO " + sqlTableName + " (";
                for (int i = 0; i < valueList.Columns.Count; i++)
                {
                    var column = valueList.Columns[i];
                    sqlCmd += "Value" + column.ColumnIndex + ",";
                }

                sqlCmd += "ClientId";

                if (hasIsGroupColumn)
                {
                    sqlCmd += ",IsGroup";
                }
                if (hasGroupIdColumn)
                {
                    sqlCmd += ",GroupId";
                }

                sqlCmd += @") VALUES (";

                for (int i = 0; i < valueList.Columns.Count; i++)
                {
                    var column = valueList.Columns[i];
                    sqlCmd += @"@val" + column.ColumnIndex + @",";
                }

                sqlCmd += @"@clientx";

                if (hasIsGroupColumn)
                {
                    sqlCmd += @",@isGroupx";
                }

                if (hasGroupIdColumn)
                {
                    sqlCmd += @",@groupIdx";
                }

                sqlCmd += @");SELECT scope_identity();";

                // Opens the shared connection if needed before the command is built.
                if (!DBConnection.IsOpen)
                {
                    DBConnection.Open();
                }

                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    try
                    {
                        object paramVal;
                        DbParameter paramDb;

                        // ClientId zero or below is stored as NULL, which the readers treat as a
                        // row shared by all clients.
                        paramVal = valueListRow.ClientId > 0 ? valueListRow.ClientId : Convert.DBNull;
                        paramDb = Database.GetDbParameter("clientx", paramVal, DBConnection.Connection);
                        cmd.Parameters.Add(paramDb);

                        if (hasIsGroupColumn)
                        {
                            paramDb = Database.GetDbParameter("isGroupx", valueListRow.IsGroup, DBConnection.Connection);
                            cmd.Parameters.Add(paramDb);
                        }
                        if (hasGroupIdColumn)
                        {
                            // GroupId zero or below is stored as NULL, i.e. not assigned to a
                            // group.
                            paramVal = valueListRow.GroupId > 0 ? valueListRow.GroupId : Convert.DBNull;
                            paramDb = Database.GetDbParameter("groupIdx", paramVal, DBConnection.Connection);
                            cmd.Parameters.Add(paramDb);
                        }

                        for (int i = 0; i < valueList.Columns.Count; i++)
                        {
                            var column = valueList.Columns[i];
                            int index = column.ColumnIndex;

                            if (valueListRow.Values.ContainsKey(index))
                            {
                                var resultVal = valueListRow.Values[index];
                                // "", "NULL", "null" and null are all written as SQL NULL; see
                                // ConvertToDBNull.
                                paramVal = ConvertToDBNull(resultVal) ? DBNull.Value : resultVal;
                                bool boolvalue;
                                // Booleans are sent as their strings "True" or "False", so a text
                                // column stores readable values.
                                if (paramVal is bool)
                                {
                                    boolvalue = (bool)paramVal;
                                    paramVal = boolvalue.ToString();
                                }

                                paramDb = Database.GetDbParameter("val" + index, paramVal, DBConnection.Connection);
                                cmd.Parameters.Add(paramDb);
                            }
                            else
                            {
                                // Columns that the row does not supply are still bound, as NULL,
                                // because the INSERT names every list column.
                                paramDb = Database.GetDbParameter("val" + index, DBNull.Value, DBConnection.Connection);
                                cmd.Parameters.Add(paramDb);
                            }
                        }

                        int newId;
                        paramDb = Database.GetOracleOutputParameter(DBConnection.Connection);
                        if (paramDb != null)
                        {
                            cmd.Parameters.Add(paramDb);
                            cmd.ExecuteNonQueryWithRetry();
                            newId = Convert.ToInt32(paramDb.Value);
                        }
                        else
                        {
                            newId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                        }
                        // The caller's row object receives its database id here.
                        valueListRow.Id = newId;
                    }
                    catch (SqlException)
                    {
                        // Logs the command text with its parameter values before rethrowing, so
                        // the failing row can be reproduced.
                        _log.Error("Error at " + cmd.GetCommandTextWithParameters());
                        throw;
                    }
                }
            }
            catch (SqlException sqlEx)
            {
                // An outer SqlException also logs Statics.LastSqlQuery, which is whatever query
                // that helper last recorded.
                _log.Error("ERR: " + sqlEx.Message + " at " + Statics.LastSqlQuery);
                throw;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Rewrites every list column, ClientId and, where present, IsGroup and GroupId of the row
        /// with valueListRow.Id. A value missing from the row is logged as an error and written as
        /// NULL, so the caller must supply the complete row.
        /// </summary>
        public void UpdateListValue(ValueListRow valueListRow, IValueList valueList)
        {
            if (valueListRow == null) throw new ArgumentNullException("valueListRow");
            if (valueList == null) throw new ArgumentNullException("valueList");
            if (valueList.Id <= 0) throw new InvalidOperationException($"Die zugehörige Liste {valueList} ist noch nicht vorhanden");
            // Only an Id of exactly 0 is rejected; the UPDATE is keyed by Id, so any other value
            // that matches no row changes nothing.
            if (valueListRow.Id == 0) throw new InvalidOperationException($"Dieser Wert {valueListRow} ist keiner Liste hinzugefügt");
            if (valueList.Columns == null || valueList.Columns.Count <= 0) throw new ArgumentNullException("Columns");

            try
            {
                bool hasIsGroupColumn = false;
                bool hasGroupIdColumn = false;
                SetHasGroupColumnVariables(valueList.Id, ref hasIsGroupColumn, ref hasGroupIdColumn);

                string sqlTableName = GetSqlTableName(valueList);

                // For columns 0 and 2 the text becomes "UPDATE Value_7 SET
                // Value0=@val0,Value2=@val2,ClientId=@clientx, IsGroup=@isGroupx,
                // GroupId=@groupIdx WHERE ID=@id;".
                string sqlCmd = @"UPDATE " + sqlTableName + " SET ";
                for (int i = 0; i < valueList.Columns.Count; i++)
                {
                    var column = valueList.Columns[i];
                    sqlCmd += "Value" + column.ColumnIndex + "=@val" + column.ColumnIndex + ",";
                }

                var setColumnStatements = new List<string>();
                setColumnStatements.Add("ClientId=@clientx");
                if (hasIsGroupColumn)
                {
                    setColumnStatements.Add("IsGroup=@isGroupx");
                }
                if (hasGroupIdColumn)
                {
                    setColumnStatements.Add("GroupId=@groupIdx");
                }

                // The ValueN assignments each end in a comma, and ClientId always follows them, so
                // the SET list is never left with a trailing comma.
                sqlCmd += string.Join(", ", setColumnStatements);

                sqlCmd += @" WHERE ID=@id;";

                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                try
                {
                    using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                    {
                        object paramVal = null;

                        paramVal = valueListRow.ClientId > 0 ? valueListRow.ClientId : Convert.DBNull;
                        DbParameter paramDb = Database.GetDbParameter("clientx", paramVal, DBConnection.Connection);
                        cmd.Parameters.Add(paramDb);

                        if (hasIsGroupColumn)
                        {
                            paramDb = Database.GetDbParameter("isGroupx", valueListRow.IsGroup, DBConnection.Connection);
                            cmd.Parameters.Add(paramDb);
                        }
                        if (hasGroupIdColumn)
                        {
                            paramVal = valueListRow.GroupId > 0 ? valueListRow.GroupId : Convert.DBNull;
                            paramDb = Database.GetDbParameter("groupIdx", paramVal, DBConnection.Connection);
                            cmd.Parameters.Add(paramDb);
                        }

                        paramDb = Database.GetDbParameter("id", valueListRow.Id, DBConnection.Connection);
                        cmd.Parameters.Add(paramDb);

                        for (int i = 0; i < valueList.Columns.Count; i++)
                        {
                            var column = valueList.Columns[i];

                            int index = column.ColumnIndex;
                            paramVal = null;


                            if (valueListRow.Values.ContainsKey(index))
                            {
                                paramVal = valueListRow.Values[index];
                            }
                            else
                            {
                                _log.ErrorFormat("Spalte Value{0} wurde nicht in der ValueRow gefunden es wird NULL geschrieben!", index);
                            }

                            // The same NULL rules as on insert: null, "", "NULL" and "null" become
                            // DBNull, and booleans become "True" or "False".
                            if (ConvertToDBNull(paramVal))
                            {
                                paramVal = Convert.DBNull;
                            }
                            else
                            {
                                bool boolvalue;
                                if (paramVal is bool)
                                {
                                    boolvalue = (bool)paramVal;
                                    paramVal = boolvalue.ToString();
                                }
                            }

                            if (_log.IsDebugEnabled) _log.DebugFormat("Value{0}={1}", index, paramVal);

                            paramDb = Database.GetDbParameter("val" + index, paramVal, DBConnection.Connection);
                            cmd.Parameters.Add(paramDb);
                        }

                        cmd.ExecuteNonQueryWithRetry();
                    }
                }
                catch (SqlException)
                {
                    _log.Error(sqlCmd);
                    throw;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Assigns groupId to every non-group row whose ValueN columns equal the given values, with
        /// the keys of groupColumnValues as column indexes. A groupId of zero or below writes NULL,
        /// which detaches the matching rows from any group.
        /// </summary>
        public void SetGroupId(IValueList valueList, int groupId, Dictionary<int, object> groupColumnValues)
        {
            if (valueList == null)
            {
                throw new ArgumentNullException(nameof(valueList));
            }
            if (groupColumnValues == null)
            {
                throw new ArgumentNullException(nameof(groupColumnValues));
            }

            string sqlTableName = GetSqlTableName(valueList);

            // Incomplete on purpose: the WHERE conditions are appended after the parameters are
            // bound, and CommandText is replaced just before execution.
            string sqlCmd = @"UPDATE " + sqlTableName + @" SET GroupId=@groupIdx WHERE IsGroup=0 AND ";

            try
            {
                using (var cmd = Statics.GetCommand(sqlCmd, this.DBConnection))
                {
                    object paramVal = null;

                    paramVal = groupId > 0 ? groupId : Convert.DBNull;
                    DbParameter paramDb = Database.GetDbParameter("groupIdx", paramVal, DBConnection.Connection);
                    cmd.Parameters.Add(paramDb);

                    string sqlWhereClause = "";
                    foreach (var groupColumn in groupColumnValues)
                    {
                        if (sqlWhereClause.Length > 0)
                        {
                            sqlWhereClause += " AND ";
                        }

                        // Key 3 produces the condition " Value3=@value3x ", and several keys are
                        // joined with " AND ".
                        string parameterName = string.Format("value{0}x", groupColumn.Key);
                        sqlWhereClause += string.Format(" Value{0}=@{1} ", groupColumn.Key, parameterName);

                        // A null value is bound as DBNull.
                        paramVal = groupColumn.Value ?? Convert.DBNull;
                        paramDb = Database.GetDbParameter(paramName: parameterName, paramValue: paramVal, connection: this.DBConnection.Connection);
                        cmd.Parameters.Add(paramDb);
                    }

                    sqlCmd += sqlWhereClause;
                    // The command was created with the incomplete text; it is swapped here, after
                    // all parameters exist.
                    cmd.CommandText = sqlCmd;

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (SqlException)
            {
                _log.Error(sqlCmd);
                throw;
            }
        }

        /// <summary>
        /// Deletes group rows (IsGroup = 1) that no row references through GroupId. For example,
        /// group Id 10 with no row having GroupId 10 is removed, while a group referenced by even
        /// one row stays.
        /// </summary>
        public void DeleteEmptyGroups(IValueList valueList)
        {
            if (valueList == null)
            {
                throw new ArgumentNullException(nameof(valueList));
            }

            string sqlTableName = GetSqlTableName(valueList);

            string sqlCmd = $"DELETE G FROM {sqlTableName} G LEFT JOIN {sqlTableName} V ON G.Id = V.GroupId WHERE G.IsGroup = 1 AND V.Id IS NULL";

            try
            {
                using (var cmd = Statics.GetCommand(sqlCmd, this.DBConnection))
                {
                    // A 300-second timeout, since the self-join scans the whole table.
                    cmd.CommandTimeout = 300;
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (SqlException)
            {
                _log.Error(sqlCmd);
                throw;
            }
        }

        /// <summary>
        /// Treats null, the empty string and the exact strings "NULL" and "null" as SQL NULL. Other
        /// spellings such as "Null" or " null" are stored as text.
        /// </summary>
        private static bool ConvertToDBNull(object columnValue)
        {
            bool convertToDBNull =
                columnValue == null
                || Equals(columnValue, string.Empty)
                || Equals(columnValue, "NULL")
                || Equals(columnValue, "null");

            return convertToDBNull;
        }

        /// <summary>
        /// Deletes one data row by its Id. Since the identity starts at 1, a row object that was
        /// never inserted (Id 0 or below) deletes nothing.
        /// </summary>
        public void DeleteListValue(ValueListRow val, IValueList list)
        {
            if (val == null) throw new ArgumentNullException("val");
            if (list == null) throw new ArgumentNullException("list");
            try
            {
                string sqlCmd = @"DELETE FROM Value_" + list.Id + @" WHERE Id=@id;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    cmd.CommandTimeout = 900;
                    DbParameter param = Database.GetDbParameter("id", val.Id, DBConnection.Connection);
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
        /// Deletes all rows of list valueListId that belong to clientId. Rows with a NULL ClientId
        /// never match. The command timeout is 900 seconds and the retry limit is 15 * 60 * 1000 =
        /// 900,000 ms, so both allow 15 minutes.
        /// </summary>
        public void DeleteListValuesForClient(int valueListId, int clientId)
        {
            try
            {
                string sqlCmd = @"DELETE FROM Value_" + valueListId + @" WHERE ClientId=@id;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    cmd.CommandTimeout = 900;
                    DbParameter param = Database.GetDbParameter("id", clientId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    int rows = cmd.ExecuteNonQueryWithRetry(new RetryOptions().SetDefaults().SetMaxTimeoutInMS(15 * 60 * 1000));
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Drops the whole data table. SQL error number 3701 returns without an error; every other
        /// SQL error is rethrown after its number has been logged.
        /// </summary>
        public void DropValueTable(ValueList list)
        {
            if (list == null) throw new ArgumentNullException("list");
            try
            {
                string sqlCmd = @"DROP TABLE Value_" + list.Id + ";";
                _log.InfoFormatOrConsole(sqlCmd + @" for " + list.Name);
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (SqlException sqlex)
            {
                _log.WarnFormat("SQL-No: {0}", sqlex.Number);
                if (sqlex.Number == 3701) return;
                throw;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads all rows of a list, optionally only group rows or only value rows and at most
        /// maxRowCount of them; -1 or 0 means no limit.
        /// </summary>
        public List<ValueListRow> GetListValues(ValueList list, ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.NoGroup, int maxRowCount = -1)
        {
            if (list.Id <= 0) throw new ArgumentNullException("listId");
            List<ValueListRow> result = new List<ValueListRow>();
            try
            {
                var listId = list.Id;
                GetListValues(listId, list.Columns, result, groupLoadType: groupLoadType, maxRowCount: maxRowCount);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Same as the overload above, restricted to clientId's rows plus rows with a NULL
        /// ClientId.
        /// </summary>
        public List<ValueListRow> GetListValues(ValueList list, int clientId, ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.NoGroup, int maxRowCount = -1)
        {
            if (list.Id <= 0) throw new ArgumentNullException("listId");
            List<ValueListRow> result = new List<ValueListRow>();
            try
            {
                var listId = list.Id;
                GetListValues(listId, list.Columns, result, clientId, groupLoadType, maxRowCount);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Runs the SELECT for the public GetListValues overloads and appends the mapped rows to
        /// valueListRows. For maxRowCount 10, clientId 4 and OnlyValue on list 12, the text is
        /// "SELECT TOP 10 * FROM Value_12 WITH (NOLOCK) WHERE (ClientId = 4 OR ClientId IS NULL)
        /// AND IsGroup=0". OnlyGroup and OnlyValue need the IsGroup column, so they only work on
        /// Group-type tables.
        /// </summary>
        private void GetListValues(int valueListId, List<ValueListColumn> columns, List<ValueListRow> valueListRows,
            int clientId = -1,
            ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.NoGroup,
            int maxRowCount = -1)
        {
            string whereString = "";

            var sqlCmdBuilder = new StringBuilder();
            sqlCmdBuilder.Append("SELECT ");
            // Without a positive maxRowCount no TOP clause is added and every row is read.
            if (maxRowCount > 0)
            {
                sqlCmdBuilder.Append($"TOP {maxRowCount}");
            }
            sqlCmdBuilder.Append($" * FROM Value_{ valueListId } WITH (NOLOCK)");

            if (clientId > 0)
            {
                // The client id is an int, written straight into the text; rows with a NULL
                // ClientId are included because they are shared by all clients.
                whereString = $" WHERE (ClientId = {clientId} OR ClientId IS NULL)";
            }
            switch (groupLoadType)
            {
                case ValueListRow.ValueListRowGroupLoadType.NoGroup:
                    break;

                case ValueListRow.ValueListRowGroupLoadType.OnlyGroup:
                    // The group condition starts the WHERE clause or extends the client filter
                    // with AND, depending on whether a client filter exists.
                    if (string.IsNullOrWhiteSpace(whereString))
                    {
                        whereString = " WHERE IsGroup=1";
                    }
                    else
                        whereString += " AND IsGroup=1";
                    break;

                case ValueListRow.ValueListRowGroupLoadType.OnlyValue:
                    if (string.IsNullOrWhiteSpace(whereString))
                    {
                        whereString = " WHERE IsGroup=0";
                    }
                    else
                        whereString += " AND IsGroup=0";
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(groupLoadType), groupLoadType, null);
            }
            sqlCmdBuilder.Append(whereString);
            var sqlCmd = sqlCmdBuilder.ToString();
            sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
            using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
            {
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    var dataReader = new IDataReaderExtender(reader);
                    while (dataReader.Read())
                    {
                        // Rows arrive in database order, since the SELECT has no ORDER BY.
                        ValueListRow row = CreateValueListRowByReader(columns, dataReader);
                        valueListRows.Add(row);
                    }
                }
            }

            //Debug
            if (Environment.UserInteractive)
            {
                Console.WriteLine(string.Format("Load ValueList.Id{0} with {1} Rows from Local DB", valueListId,
                    valueListRows.Count));
            }
        }

        /// <summary>
        /// Maps one Value_{Id} row to a ValueListRow. Id, GroupId and ClientId become -1 when they
        /// are NULL. Each list column fills Values[ColumnIndex] with the trimmed value or null, and
        /// a ValueN column missing from the table is logged and stored as null.
        /// </summary>
        private static ValueListRow CreateValueListRowByReader(List<ValueListColumn> columns, IDataReaderExtender reader)
        {
            ValueListRow row = new ValueListRow();
            object columnValue = reader["Id"];
            row.Id = columnValue != null && columnValue != DBNull.Value ? Convert.ToInt32(columnValue) : -1;

            columnValue = reader["GroupId"];
            row.GroupId = columnValue != null && columnValue != DBNull.Value ? Convert.ToInt32(columnValue) : -1;
            columnValue = reader["IsGroup"];
            // Checked only for null, not for DBNull, so the cast assumes IsGroup is a non-NULL bit
            // whenever the reader returns a value.
            if (columnValue != null)
            {
                row.IsGroup = (bool)columnValue;
            }

            columnValue = reader["ClientId"];
            row.ClientId = columnValue != null && columnValue != DBNull.Value ? Convert.ToInt32(columnValue) : -1;
            foreach (var column in columns)
            {
                string columnName = @"Value" + column.ColumnIndex;

                // The columns list may name indexes the table lacks, for example after a column
                // was added to the metadata but not yet to the table.
                if (reader.HasColumn(columnName))
                {
                    columnValue = reader[columnName];
                    if (columnValue != null && columnValue != DBNull.Value)
                    {
                        if (columnValue is string)
                        {
                            // Strings are right-trimmed, so values read back from fixed-width
                            // columns match what was written.
                            columnValue = ((string)columnValue).TrimEnd();
                        }
                    }
                    else
                    {
                        columnValue = null;
                    }
                }
                else
                {
                    _log.WarnFormat("Die Spalte {0} ist nicht vorhanden es wird ein Default verwendet", columnName);
                    columnValue = null;
                }

                row.Values.Add(column.ColumnIndex, columnValue);
            }

            return row;
        }

        #endregion ValueTable

        #region ValueMatchTable

        /// <summary>
        /// Creates Value_Match_{Id} with match counters per supplier and value. Its ValueId foreign
        /// key references Value_{Id}, so the data table must be created first.
        /// </summary>
        public void CreateValueMatchTable(ValueList list)
        {
            if (list == null) throw new ArgumentNullException("list");
            if (list.Id <= 0) throw new InvalidOperationException("Es ist noch keine Liste für Werte vorhanden");
            try
            {
                string sqlCmd = @"CREATE TABLE Value_Match_" + list.Id +
                                @"(Id INT IDENTITY(1,1) NOT NULL,SupplierId INT,Matched INT,MatchedCorrect INT,ValueId INT NOT NULL,";


                sqlCmd += @"CONSTRAINT PK_Value_Match_" + list.Id + " PRIMARY KEY(Id));";

                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                Database.CreateTable(sqlCmd, "Value_Match_" + list.Id, DBConnection.Connection);

                // This supplier reference has no ON DELETE CASCADE, unlike the one on the data
                // table, so a supplier with match rows cannot be deleted until those rows are
                // gone.
                sqlCmd = @"ALTER TABLE Value_Match_" + list.Id + @" ADD CONSTRAINT FK_Value_Match" + list.Id + @"Sup"
                    + @" FOREIGN KEY(SupplierId)REFERENCES Suppliers(Id);";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    cmd.ExecuteNonQueryWithRetry();
                }

                // Ties every match row to an existing data row; deleting a data row that still has
                // matches fails.
                sqlCmd = @"ALTER TABLE Value_Match_" + list.Id + @" ADD CONSTRAINT FK_Value_Match" + list.Id +
                         @"Val FOREIGN KEY(ValueId)REFERENCES Value_" + list.Id + @"(Id);";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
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
        /// Drops the match table; errors are logged and rethrown, including when the table does not
        /// exist.
        /// </summary>
        public void DropValueMatchTable(ValueList list)
        {
            if (list == null) throw new ArgumentNullException("list");
            try
            {
                string sqlCmd = @"DROP TABLE Value_Match_" + list.Id + ";";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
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
        /// Checks the shared database for a table named "Value_Match_" + Id.
        /// </summary>
        public bool ValueMatchTableExists(ValueList list)
        {
            if (list == null) throw new ArgumentNullException("list");
            if (list.Id <= 0) throw new InvalidOperationException("Eine Werteliste mit dieser Id existiert nicht");
            try
            {
                string sqlTableName = @"Value_Match_";
                int id = list.Id;
                return Database.TableExists(sqlTableName + id, DBConnection.Connection);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts one match row for valueId and writes the new identity into match.Id. valueId
        /// itself is not checked here; the foreign key on ValueId rejects ids missing from
        /// Value_{listId}.
        /// </summary>
        public void InsertValueMatch(ValueListValueMatch match, int listId, int valueId)
        {
            if (match == null) throw new ArgumentNullException("match");
            if (listId <= 0) throw new ArgumentNullException("list");

            try
            {
                string sqlCmd = @"INSERT INTO Value_Match_" + listId +
                    @" (SupplierId,Matched,MatchedCorrect,ValueId) VALUES (@supid,@matched,@correct,@valid);SELECT scope_Identity();";

                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("supid", match.SupplierId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("matched", match.Matched, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("correct", match.MatchedCorrect, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("valid", valueId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // Stays -1 only if neither identity path returns a value.
                    int newId = -1;
                    param = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (param != null)
                    {
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQueryWithRetry();
                        newId = Convert.ToInt32(param.Value);
                    }
                    else
                        newId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());

                    match.Id = newId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Rewrites supplier, counters and value of the match row match.Id; all three ids must be
        /// positive.
        /// </summary>
        public void UpdateValueMatch(ValueListValueMatch match, int listId, int valueId)
        {
            if (match == null || match.Id <= 0) throw new ArgumentNullException("match");
            if (valueId <= 0) throw new ArgumentNullException("valueId");
            if (listId <= 0) throw new ArgumentNullException("list");

            try
            {
                string sqlCmd = @"UPDATE Value_Match_" + listId + @" SET SupplierId=@supid,Matched=@matched,"
                                + @"MatchedCorrect=@correct,ValueId=@valid WHERE Id=@id;";

                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("supid", match.SupplierId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("matched", match.Matched, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("correct", match.MatchedCorrect, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("valid", valueId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("id", match.Id, DBConnection.Connection);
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
        /// Deletes the match row with match.Id from Value_Match_{listId}.
        /// </summary>
        public void DeleteValueMatch(ValueListValueMatch match, int listId)
        {
            if (match == null || match.Id <= 0) throw new ArgumentNullException("match");
            if (listId <= 0) throw new ArgumentNullException("list");
            try
            {
                string sqlCmd = @"DELETE FROM Value_Match_" + listId + @" WHERE Id=@id;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", match.Id, DBConnection.Connection);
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
        /// Loads all match rows of one value, keyed by supplier. Each match is marked Cached. A
        /// NULL SupplierId or counter reads as -1, and ValueId is not copied into the match.
        /// </summary>
        public Dictionary<int, ValueListValueMatch> GetValueMatches(int listId, int valueId)
        {
            if (listId <= 0) throw new ArgumentNullException("listId");
            if (valueId <= 0) throw new ArgumentNullException("valueId");
            Dictionary<int, ValueListValueMatch> result = new Dictionary<int, ValueListValueMatch>();
            try
            {
                string sqlCmd = @"SELECT * FROM Value_Match_" + listId + @" WITH (NOLOCK) WHERE ValueId=@valid;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("valid", valueId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            ValueListValueMatch match = new ValueListValueMatch();
                            match.State = ValueListElementDataState.Cached;
                            object columnValue = reader["Id"];
                            match.Id = columnValue != null && columnValue != DBNull.Value
                                ? Convert.ToInt32(columnValue)
                                : -1;

                            columnValue = reader["SupplierId"];
                            match.SupplierId = columnValue != null && columnValue != DBNull.Value
                                ? Convert.ToInt32(columnValue)
                                : -1;

                            columnValue = reader["Matched"];
                            match.Matched = columnValue != null && columnValue != DBNull.Value
                                ? Convert.ToInt32(columnValue)
                                : -1;

                            columnValue = reader["MatchedCorrect"];
                            match.MatchedCorrect = columnValue != null && columnValue != DBNull.Value
                                ? Convert.ToInt32(columnValue)
                                : -1;

                            // Keyed by SupplierId: two rows for the same supplier and value make
                            // Add throw, and so do two rows whose SupplierId is NULL, since both
                            // map to -1.
                            result.Add(match.SupplierId, match);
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

        #endregion ValueMatchTable

        #region Index Helper

        /// <summary>
        /// Drops the index IX_Value_{Id}_Value{columnIndex} if it exists. Errors are logged with
        /// Statics.LastSqlQuery and swallowed, so callers continue even if the index remains.
        /// </summary>
        public void DeleteIndexForColumn(IValueList list, int columnIndex)
        {
            if (list == null || list.Id <= 0) throw new ArgumentNullException("list");
            if (columnIndex < 0) throw new ArgumentNullException("columnIndex");

            try
            {
                // For list 7 and column 2 the name is "IX_Value_7_Value2", the same name that
                // CreateIndexForColumn builds.
                string indexName = string.Format(@"IX_Value_{0}_Value{1}", list.Id, columnIndex);
                string tabelName = string.Format(@"Value_{0}", list.Id);

                string sqlCmd = @"IF EXISTS (SELECT * FROM sys.indexes WHERE name='" + indexName +
                                @"' AND object_id = OBJECT_ID('" + tabelName + @"')) DROP INDEX " + indexName + @" ON " +
                                tabelName + @";";

                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    cmd.CommandTimeout = 600;
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("{0} ERR: {1}", Statics.LastSqlQuery, ex);
            }
        }

        /// <summary>
        /// Rebuilds the single-column index on Value{columnIndex}: it drops an existing index of
        /// the same name, then creates a new nonclustered one. Both commands run without the retry
        /// wrapper and with a 600-second timeout, and failures are not caught here.
        /// </summary>
        public void CreateIndexForColumn(IValueList list, int columnIndex)
        {
            string sqlTableName = GetSqlTableName(list);
            string columnName = string.Format(@"Value{0}", columnIndex);
            string indexName = @"IX_" + sqlTableName + @"_" + columnName;

            // Dropping first lets the CREATE run even when the index already exists.
            string sqlCmd =
                $@"IF EXISTS(SELECT * FROM sys.indexes WHERE name= '{ indexName }' AND object_id = OBJECT_ID('dbo.{ sqlTableName }')) BEGIN DROP INDEX { indexName } ON dbo.{ sqlTableName } END";

            using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
            {
                cmd.CommandTimeout = 600;
                cmd.ExecuteNonQuery();
            }

            sqlCmd =
                $@"CREATE NONCLUSTERED INDEX [{indexName}] ON [dbo].{sqlTableName} ([{columnName}] ASC)";

            using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
            {
                cmd.CommandTimeout = 600;
                cmd.ExecuteNonQuery();
            }
        }
        #endregion Index Helper
        /// <summary>
        /// Drops the ValueN column from the data table. A SqlException whose message contains both
        /// the column name and "exists" is only logged as a warning; every other error is rethrown.
        /// </summary>
        public void DeleteValueColumn(IValueList list, int columnIndex)
        {
            if (list == null || list.Id <= 0) throw new ArgumentNullException("list");
            if (columnIndex < 0) throw new ArgumentNullException("columnIndex");

            string columnName = "Value" + columnIndex;
            try
            {
                string sqlCmd = @"ALTER TABLE Value_" + list.Id + @" DROP COLUMN " + columnName + @";";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (SqlException sqlex)
            {
                if (sqlex.Message.Contains(columnName) && sqlex.Message.Contains(@"exists"))
                {
                    //Ignoriere Fehler
                    _log.Warn(sqlex);
                    return;
                }

                _log.Error(sqlex);
                throw;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void DeleteValueListByName(string name)
        {
            try
            {
                string sqlCmd = @"DELETE FROM ValueLists WHERE Name=@id;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", name, DBConnection.Connection);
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
        /// Decides whether a cached list of rowCount rows must be reloaded. In order: either global
        /// cache switch can veto the reload; a changed LastChangeOn forces it; a description with
        /// CacheData and CheckForCacheUpdate false vetoes it; an unknown count (negative) forces
        /// it; otherwise the cached count is compared with the table's count. For example, cached
        /// 120 rows against 118 in the table gives true, and any count that GetRowCount does not
        /// supply (-1) gives false.
        /// </summary>
        public bool MustReloadValueList(DateTime lastChangeOn, int valueListId,
            ValueListDescription description, int rowCount)
        {
            if (EntityCache.ValueLists.DisableCacheReloading)
            {
                return false;
            }

            // With DisableCacheReloadingIfNotEmpty set, any non-empty cache is kept, even if the
            // list definition changed.
            if (EntityCache.ValueLists.DisableCacheReloadingIfNotEmpty && rowCount > 0)
            {
                return false;
            }
            // A change to the list's own row comes before the description checks, so a changed
            // definition is reloaded even for lists that skip update checks.
            if (LastChangeOnForEntityChanged("ValueLists", valueListId, lastChangeOn))
            {
                return true;
            }

            if (description != null)
            {
                if (description.CacheData)
                {
                    if (description.CheckForCacheUpdate == false)
                    {
                        return false;
                    }
                }
            }

            // A negative rowCount means nothing is cached yet, so loading is always needed.
            if (rowCount < 0)
            {
                return true;
            }

            int tableRowCount = this.GetRowCount(description, valueListId);
            if (tableRowCount < 0)
            {
                // A negative count means the table was not counted (see GetRowCount), which is
                // treated as "keep the cache".
                return false;
            }

            if (rowCount != tableRowCount)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counts the rows behind a list, either Value_{Id} locally or DbTableName on the
        /// description's connection. It returns -1 when counting is skipped: no description, an
        /// external list without a connection, DoNotCacheWhileInUpdate set, or IsCacheCheckRequired
        /// false without force. It returns 0 on any error. A successful count also stamps
        /// LastCacheCheckRun.
        /// </summary>
        public int GetRowCount(ValueListDescription description, int valueListId, bool force = false)
        {
            if (description == null) return -1;
            if (description.UseDbConnection && description.DBConnection == null) return -1;
            if (ValueListDescription.DoNotCacheWhileInUpdate) return -1;
            if (description.IsCacheCheckRequired == false && force == false)
            {
                return -1;
            }

            string tableName;
            if (!description.UseDbConnection)
            {
                tableName = @"Value_" + valueListId.ToString();
            }
            else
            {
                // Semicolons are stripped from the external table name before it is placed in the
                // SQL text, e.g. "Orders;" becomes "Orders".
                tableName = description.DbTableName.Replace(";", "");
            }
            string sqlCmd = @"SELECT Count(*) FROM " + tableName + @" WITH (NOLOCK)";
            try
            {
                IDbConnection conn;
                bool isLocal = false;
                if (!description.UseDbConnection)
                {
                    conn = DBConnection.Connection;
                }
                else
                {
                    // Opens the description's connection when needed and remembers doing so in
                    // isLocal, so the inner finally closes only a connection this call opened.
                    if (!description.DBConnection.IsOpen)
                    {
                        description.DBConnection.Open();
                        isLocal = true;
                    }
                    conn = description.DBConnection.Connection;
                }

                // Checks the Open flag bit, so a connection in any state without that flag is
                // opened here.
                if ((conn.State & ConnectionState.Open) != ConnectionState.Open)
                {
                    conn.Open();
                    isLocal = true;
                }

                try
                {
                    using (IDbCommand cmd = Statics.GetCommand(sqlCmd, conn))
                    {
                        string strRowCount = cmd.ExecuteScalarWithRetry().ToString();
                        // The scalar is converted via its string form and int.Parse, so a count
                        // above int.MaxValue throws and ends in the generic catch.
                        int rowCount = Int32.Parse(strRowCount);
                        // Records the time of this check on the description, e.g. for deciding
                        // when the next one is due.
                        description.LastCacheCheckRun = DateTime.Now;
                        return rowCount;
                    }
                }
                finally
                {
                    if (isLocal && description.UseDbConnection && description.DBConnection != null)
                    {
                        description.DBConnection.Close();
                    }
                }
            }
            catch (SqlException sqlex)
            {
                _log.Error("ERR: " + sqlex.Message + " at " + sqlCmd);

                // Errors return 0, not -1, so MustReloadValueList compares 0 with the cached count
                // and asks for a reload whenever rows are cached.
                return 0;
            }
            catch (InvalidOperationException ioe)
            {
                _log.Error(ioe);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            finally
            {
                // Closes the description's connection in every case, even one that was open before
                // the call.
                if (description != null && description.DBConnection != null)
                {
                    description.DBConnection.Close();
                }
            }
            return 0;
        }

        #region Value List GetListValues

        /// <summary>
        /// Reads the rows of a list from the external table named in its description, through the
        /// description's own connection. It selects the described columns, adds optional group,
        /// client id and client external number conditions, and maps each record into a
        /// ValueListRow keyed by ColumnIndex. On SQL errors on the machines recognized by the
        /// DebugTools check it retries once through an internal connection or returns what it has.
        /// The connection is closed in every case.
        /// </summary>
        public List<ValueListRow> GetListValuesFromDatabase(ValueList valueList,
            ValueListDescription valueListDescription,
            ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.NoGroup,
            string clientExternalNumber = "",
            int clientId = -1)
        {
            if (valueList == null) throw new ArgumentNullException(nameof(valueList));
            if (valueListDescription == null) throw new ArgumentNullException(nameof(valueListDescription));
            if (valueList.Id <= 0) throw new ArgumentNullException("listId");
            if (valueListDescription.DBConnection == null) throw new OperationCanceledException("DBConnection not set!");

            List<ValueListRow> result = new List<ValueListRow>();

            try
            {

                string columns = "";

                List<ValueListColumnDescription> valueListColumnDescriptions = valueListDescription.ValueListColumnDescriptions;
                foreach (var valueListColumnDescription in valueListColumnDescriptions)
                {
                    if (!string.IsNullOrWhiteSpace(columns))
                    {
                        columns += ",";
                    }

                    // Column names containing a space or hyphen are bracketed, e.g. "Order No"
                    // becomes "[Order No]". Other names are used as given.
                    if (valueListColumnDescription.ColumnName.Contains(" ") || valueListColumnDescription.ColumnName.Contains("-"))
                    {
                        columns += "[" + valueListColumnDescription.ColumnName + "]";
                    }
                    else
                    {
                        columns += valueListColumnDescription.ColumnName;
                    }
                }

                // The first description named "ClientId" or typed Client supplies the client id of
                // each row; without one, rows keep the default ClientId.
                var clientIdColumnName = valueListColumnDescriptions
                    .FirstOrDefault(c => c.ColumnName == "ClientId" || c.ValueListColumnType == ValueListColumnType.Client)
                    ?.ColumnName;

                // Likewise, the first description named "Id" or typed Id supplies the row id;
                // otherwise rows keep Id 0.
                var idColumnName = valueListColumnDescriptions
                    .FirstOrDefault(c => c.ColumnName == "Id" || c.ValueListColumnType == ValueListColumnType.Id)
                    ?.ColumnName;

                string sqlCmd = @"SELECT " + columns + @" FROM [" + valueListDescription.DbTableName + @"] WITH (NOLOCK)";

                string whereClause = string.Empty;
                // The group conditions assume the external table has an IsGroup column; for a
                // table without one, OnlyGroup and OnlyValue make the SELECT fail.
                switch (groupLoadType)
                {
                    case ValueListRow.ValueListRowGroupLoadType.NoGroup:
                        break;

                    case ValueListRow.ValueListRowGroupLoadType.OnlyGroup:
                        whereClause += @"WHERE IsGroup=1";
                        break;

                    case ValueListRow.ValueListRowGroupLoadType.OnlyValue:
                        whereClause += @"WHERE IsGroup=0";
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(groupLoadType), groupLoadType, null);
                }

                string clientExternalNumberWhereClause = "";
                // Filters by client external number only when the description says the table
                // cannot be filtered by ClientId (the flag is false, not null) and a column of
                // type ClientExternalNumber exists.
                if (!string.IsNullOrWhiteSpace(clientExternalNumber)
                    && valueList.ValueListDescription.CanFilterByClientId.HasValue
                    && !valueList.ValueListDescription.CanFilterByClientId.Value
                    && !string.IsNullOrEmpty(clientExternalNumber))
                {
                    var descriptionColumn = valueList.ValueListDescription.ValueListColumnDescriptions
                        .FirstOrDefault(desc => desc.ValueListColumnType == ValueListColumnType.ClientExternalNumber);
                    if (descriptionColumn != null)
                    {
                        clientExternalNumberWhereClause = descriptionColumn.ColumnName + " = @clientExternalNumber";
                    }
                }

                var clientIdWhereClause = "";
                if (clientId > 0 && !string.IsNullOrEmpty(clientIdColumnName))
                {
                    // The client id is an int and is written into the text. Without a client id
                    // column no client filter applies, and later every row is stamped with the
                    // requested client id instead.
                    clientIdWhereClause = $"{clientIdColumnName} = {clientId}";
                }

                // Joins the up to three conditions: the first one present opens with " WHERE ",
                // later ones add " AND ". For example, OnlyValue with client 4 on column ClientId
                // gives "WHERE IsGroup=0 AND ClientId = 4 ".
                if (!string.IsNullOrEmpty(whereClause) && !string.IsNullOrEmpty(clientIdWhereClause))
                {
                    whereClause = whereClause + " AND " + clientIdWhereClause + " ";
                }

                if (string.IsNullOrEmpty(whereClause) && !string.IsNullOrEmpty(clientIdWhereClause))
                {
                    whereClause = whereClause + " WHERE " + clientIdWhereClause + " ";
                }

                if (!string.IsNullOrEmpty(whereClause) && !string.IsNullOrEmpty(clientExternalNumberWhereClause))
                {
                    whereClause = whereClause + " AND " + clientExternalNumberWhereClause + " ";
                }

                if (string.IsNullOrEmpty(whereClause) && !string.IsNullOrEmpty(clientExternalNumberWhereClause))
                {
                    whereClause = whereClause + " WHERE " + clientExternalNumberWhereClause + " ";
                }

                sqlCmd += whereClause;

                // Opened unconditionally; the finally below closes it.
                valueListDescription.DBConnection.Open();
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, valueListDescription.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, valueListDescription.DBConnection))
                {
                    if (!string.IsNullOrEmpty(clientExternalNumberWhereClause))
                    {
                        DbParameter param = Database.GetDbParameter("clientExternalNumber", clientExternalNumber,
                            valueListDescription.DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var row = new ValueListRow();
                            // Remote rows start with Id 0, which keeps them apart from local rows,
                            // whose ids are positive.
                            row.Id = 0;
                            foreach (ValueListColumn column in valueList.Columns)
                            {
                                // Reads by ValueListColumn.ColumnName, so the metadata column
                                // names must equal the external column names, or the reader
                                // throws.
                                var columnValue = reader[column.ColumnName];
                                string columnValueStr =
                                    columnValue != null && columnValue != DBNull.Value
                                        ? columnValue.ToString().TrimEnd()
                                        : null;

                                if (column.ColumnName == clientIdColumnName)
                                {
                                    // Client and id columns are parsed as integers; unparsable
                                    // text leaves the default value in place.
                                    var parsedValue = IntegerNullParser.Parse(columnValueStr);
                                    if (parsedValue.HasValue)
                                    {
                                        row.ClientId = parsedValue.Value;
                                    }
                                }
                                else if (column.ColumnName == idColumnName)
                                {
                                    var parsedValue = IntegerNullParser.Parse(columnValueStr);
                                    if (parsedValue.HasValue)
                                    {
                                        row.Id = parsedValue.Value;
                                    }
                                }

                                // Columns with a negative index are read but not stored in Values.
                                if (column.ColumnIndex >= 0)
                                {
                                    row.Values.Add(column.ColumnIndex, columnValueStr);
                                }
                            }

                            // When the table cannot be filtered by ClientId and a row carries no
                            // client, the requested clientId is stamped on it, so the rows count
                            // as that client's data.
                            if (valueList.ValueListDescription.CanFilterByClientId.HasValue
                                && !valueList.ValueListDescription.CanFilterByClientId.Value
                                && row.ClientId <= 0)
                            {
                                row.ClientId = clientId;
                            }

                            result.Add(row);
                        }
                    }
                }

                //Debug
                if (Environment.UserInteractive)
                {
                    if (valueListDescription.UseInternalConnection)
                    {
                        Console.WriteLine(
                            "Load ValueList Rows #{0} ({1}) from internal Database",
                            valueList.Id, valueList.Name
                        );
                    }
                    else
                    {
                        Console.WriteLine(
                            "Load ValueList Rows #{0} ({1}) from remote Database",
                            valueList.Id, valueList.Name
                        );
                    }
                }
            }
            catch (SqlException sqlEx)
            {
                _log.Error(sqlEx);
                // For login failures the user name is logged, never the password.
                if (sqlEx.ErrorCode == 18456 || sqlEx.Number == 18456) //Login Fehler
                {
                    _log.InfoFormat("Used: Username={0}", valueListDescription.DBConnection.User);
                }

                if (DebugTools.IsValrezaPC())
                {
                    // Retries once through an internal connection created by the
                    // IDBConnectionFactory, marking the description as internal. The retry passes
                    // only the default NoGroup, so group and client filters from the first call
                    // are not applied.
                    if (!valueListDescription.UseInternalConnection)
                    {
                        valueListDescription.UseInternalConnection = true;
                        var dbFactory = Kernel.Instance.Get<IDBConnectionFactory>();
                        IDBConnection connection = dbFactory.Create();
                        valueList.ValueListDescription.DBConnection = connection as DBConnection;
                        return GetListValuesFromDatabase(valueList, valueListDescription, ValueListRow.ValueListRowGroupLoadType.NoGroup);
                    }

                    // Error number 53, or a message naming the catalog, returns the rows read so
                    // far instead of throwing, but only on those machines.
                    if (sqlEx.Number == 53)
                    {
                        return result;
                    }

                    if (sqlEx.Message.Contains(valueListDescription.DBConnection.Catalog))
                    {
                        return result;
                    }
                }
                throw;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
                // Closes the description's connection when it is still open, whether the call
                // succeeded, returned early or threw.
                if (valueListDescription.DBConnection.IsClosed == false)
                    valueListDescription.DBConnection.Close();
            }

            return result;
        }

        #endregion Value List GetListValues

        #region Explicitly Value Query

        /// <summary>
        /// Looks up rows of the external table where column equals toCheck, and collects every
        /// non-empty trimmed value of every described column from those rows. It returns true when
        /// anything was collected. The column name is placed in the SQL text, while the value is
        /// bound as a parameter.
        /// </summary>
        public bool ValueListContainsValueInDatabase(string toCheck, ValueListDescription valueListDescription, string column, out List<string> values)
        {
            if (valueListDescription == null) throw new ArgumentNullException("valueListDescription");

            try
            {
                values = new List<string>();

                string columns = "";
                // Opened here and closed in the finally below, so it must not be shared with a
                // reader that is still open.
                valueListDescription.DBConnection.Open();
                foreach (var valueListColumnDescription in valueListDescription.ValueListColumnDescriptions)
                {
                    if (!string.IsNullOrEmpty(columns)) columns += ",";
                    columns += valueListColumnDescription.ColumnName;
                }

                // For columns Code and Name on table Items and column Code the text is "SELECT
                // Code,Name FROM Items WITH (NOLOCK) WHERE Code=@columnVal;".
                string sqlCmd = @"SELECT " + columns + " FROM " + valueListDescription.DbTableName +
                                @" WITH (NOLOCK) WHERE " + column + @"=@columnVal;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, valueListDescription.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, valueListDescription.DBConnection.Connection))
                {
                    DbParameter param = Database.GetDbParameter("columnVal", toCheck, valueListDescription.DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            object resultValue = null;
                            foreach (var valueListColumnDescription in valueListDescription.ValueListColumnDescriptions)
                            {
                                resultValue = reader[valueListColumnDescription.ColumnName];
                                string columnValue = resultValue != null && resultValue != DBNull.Value
                                    ? resultValue.ToString().TrimEnd()
                                    : "";

                                // Empty and NULL cells are skipped, so a matching row whose cells
                                // are all empty still gives false.
                                if (!string.IsNullOrEmpty(columnValue))
                                {
                                    values.Add(columnValue);
                                }
                            }
                        }
                    }
                }

                if (values.Count > 0) return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
                valueListDescription.DBConnection.Close();
            }

            return false;
        }

        #endregion Explicitly Value Query

        #region ValueTable GetListValues

        /// <summary>
        /// Id-based twin of ValueTableExists(IValueList).
        /// </summary>
        public bool ValueTableExists(int listId)
        {
            if (listId <= 0) throw new InvalidOperationException("Eine Werteliste mit dieser Id existiert nicht");
            try
            {
                return Database.TableExists("Value_" + listId, DBConnection.Connection);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads all rows of Value_{listId} for the given columns, without client or group filters
        /// or a row limit.
        /// </summary>
        public List<ValueListRow> GetListValues(int listId, List<ValueListColumn> columns)
        {
            if (listId <= 0) throw new ArgumentNullException("listId");
            List<ValueListRow> result = new List<ValueListRow>();
            try
            {
                var valueListId = listId;
                GetListValues(valueListId, columns, result);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return result;
        }
        #endregion ValueTable GetListValues


        #region Value List Row

        /// <summary>
        /// Finds the first row of Value_{listId} whose key column equals key. Numeric keys also
        /// match stored keys with leading zeros. The search is limited to one client, or to rows
        /// without a client when clientId equals Client.ValbeNorlientId. It is further narrowed by
        /// a master data column or, optionally, by the value column. Returns null when nothing
        /// matches.
        /// </summary>
        public ValueListRow GetValueListRow(
            string key, string masterDataGroup, int clientId, string value,
            string masterDataColumnName, string keyColumnName, string valueColumnName, bool checkKeyAndValueForSelection,
            List<ValueListColumn> columns, int listId, ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.NoGroup)
        {
            if (listId <= 0) throw new ArgumentNullException("listId");
            try
            {
                string sqlCmd = @"SELECT * FROM Value_" + listId +
                                @" WITH (NOLOCK) WHERE ( " + keyColumnName + " = @keyColumnValue ";

                if (MathExtensions.IsNumeric(key))
                {
                    // Strips leading zeros from the stored key before comparing. For a stored
                    // "00123", PATINDEX on "001231" finds position 3, so SUBSTRING yields "123"
                    // and matches key "123". An all-zero stored key such as "000" becomes "",
                    // because the appended '1' is found past the end.
                    sqlCmd += " OR (SUBSTRING(" + keyColumnName + ", PATINDEX('%[^0]%', " + keyColumnName + " + '1'), LEN(" + keyColumnName + ")) = @keyColumnValue) ";
                }

                sqlCmd += " ) AND ";

                // This id selects the rows with a NULL ClientId; any other id must match exactly,
                // so rows shared by all clients are not found for it.
                if (clientId == Client.ValbeNorlientId)
                {
                    sqlCmd += @"ClientId IS NULL";
                }
                else
                {
                    sqlCmd += @"ClientId = @clientIdx";
                }

                if (!string.IsNullOrEmpty(masterDataColumnName))
                {
                    // A null masterDataGroup matches rows whose master data column IS NULL; any
                    // other value is compared through @masterDataValue.
                    if (masterDataGroup == null)
                    {
                        sqlCmd += " AND " + masterDataColumnName + " IS NULL";
                    }
                    else
                    {
                        sqlCmd += " AND " + masterDataColumnName + " = @masterDataValue";
                    }
                }
                else if (checkKeyAndValueForSelection)
                {
                    // Without a master data column, checkKeyAndValueForSelection additionally
                    // requires the value column to equal value.
                    sqlCmd += " AND " + valueColumnName + " = @value";
                }

                switch (groupLoadType)
                {
                    case ValueListRow.ValueListRowGroupLoadType.OnlyGroup:
                        sqlCmd += " AND IsGroup = 1";
                        break;
                    case ValueListRow.ValueListRowGroupLoadType.OnlyValue:
                        sqlCmd += " AND IsGroup = 0";
                        break;
                    case ValueListRow.ValueListRowGroupLoadType.NoGroup:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(groupLoadType), groupLoadType, null);
                }

                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param;

                    // @clientIdx is bound even when the text uses ClientId IS NULL; the unused
                    // parameter has no effect.
                    param = Database.GetDbParameter("clientIdx", clientId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("keyColumnValue", key, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    if (!string.IsNullOrEmpty(masterDataColumnName))
                    {
                        if (masterDataGroup != null)
                        {
                            param = Database.GetDbParameter("masterDataValue", masterDataGroup, DBConnection.Connection);
                            cmd.Parameters.Add(param);
                        }
                    }
                    else
                    {
                        // @value is bound whenever there is no master data column, whether or not
                        // the text refers to it.
                        param = Database.GetDbParameter("value", value, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        var dataReader = new IDataReaderExtender(reader);
                        while (dataReader.Read())
                        {
                            var row = CreateValueListRowByReader(columns, dataReader);

                            // Returns on the first record; without ORDER BY, which row comes first
                            // among several matches is not defined.
                            return row;
                        }
                    }
                }

                //Debug
                if (Environment.UserInteractive)
                {
                    Console.WriteLine("Load ValueList Rows from Local DB #{0}", listId);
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
        /// Delete all values with a non-empty ClientId
        /// </summary>
        public int DeleteNonGlobalRowsForValueList(int valueListId)
        {
            if (valueListId <= 0) throw new ArgumentNullException("listId");
            // Rows with a NULL ClientId are kept, so only client-specific rows are removed; the
            // affected count is returned and logged.
            var sqlCmd = $@"DELETE FROM Value_{ valueListId } WHERE ClientId IS NOT NULL";

            sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
            using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
            {
                cmd.CommandTimeout = 300;
                // Runs without the retry wrapper, with a 300-second timeout.
                int affectedRows = cmd.ExecuteNonQuery();
                if (affectedRows > 0)
                {
                    _log.InfoFormat($"Deleted { affectedRows } non global Rows for ValueListId:{ valueListId }");
                }
                else
                {
                    _log.InfoFormat($"No deleted Rows for ValueListId:{ valueListId } (Non-Global)");
                }

                return affectedRows;
            }
        }

        /// <summary>
        /// Removes grouping from a list in one batch: it clears every GroupId first, so the
        /// self-reference no longer blocks, then deletes the group rows. CommandTimeout 0 means
        /// ADO.NET waits without limit.
        /// </summary>
        public void RemoveGroupFromValueList(int valueListId)
        {
            string sqlCmd = "UPDATE VALUE_" + valueListId + " SET GroupId = NULL;\n" +
                "DELETE VALUE_" + valueListId + " WHERE IsGroup = 1;";
            using (SqlCommand cmd = (SqlCommand)Statics.GetCommand(sqlCmd, DBConnection))
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 0;
                cmd.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Wraps a list of ints in a one-column DataTable ("intValue") for a table-valued
        /// parameter. The matching type dbo.IntTableType must exist in the database.
        /// </summary>
        public static DataTable CreateIntTableType(List<int> list)
        {
            //Create the new DataTable
            DataTable dataTable = new DataTable("IntTableType");

            //Add an int column to the table.
            dataTable.Columns.Add("intValue", typeof(int));

            //Add rows of the objectIds we are looking for into the dataTable.
            list
                .ForEach(i =>
                         dataTable.Rows.Add(i)
                );

            return dataTable;
        }

        /// <summary>
        /// Executes a CREATE PROCEDURE text whose case-insensitive start is "CREATE PROCEDURE
        /// [dbo].[sp_Create_"; any other text throws before anything runs. For example, "create
        /// procedure [dbo].[SP_CREATE_Value_7_Groups] ..." is accepted.
        /// </summary>
        public void CreateValueListGroupStoredProcedure(string commandText)
        {
            if (!commandText.ToLower().StartsWith("CREATE PROCEDURE [dbo].[sp_Create_".ToLower()))
            {
                throw new ArgumentException("Stored procedure create statement incorrect");
            }

            using (SqlCommand cmd = (SqlCommand)Statics.GetCommand(commandText, DBConnection))
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 0;
                cmd.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Reports whether sysobjects holds a procedure (type 'P') named
        /// sp_Create_Value_{id}_Groups; the first returned row is enough.
        /// </summary>
        public bool DoesExistCreateValueListGroupStoredProcedure(int valueListId)
        {
            bool doesExist = false;
            string procedureName = GetNameOfCreateValueListGroupStoredProcedure(valueListId);
            using (SqlCommand cmd = (SqlCommand)Statics.GetCommand(
                "SELECT * FROM sysobjects WHERE type='P' AND name='" + procedureName + "'"
                , this.DBConnection))
            {
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        doesExist = true;
                        break;
                    }
                }
            }

            return doesExist;
        }

        /// <summary>
        /// For list 7 the name is "sp_Create_Value_7_Groups"; all group-procedure methods rely on
        /// this one name.
        /// </summary>
        private string GetNameOfCreateValueListGroupStoredProcedure(int valueListId)
        {
            string procedureName = string.Format("sp_Create_Value_{0}_Groups", valueListId);
            return procedureName;
        }

        public CreateGroupSpProofResult ColumnIdxEqualInCreateValueListGroupStoredProcedure(int valueListId,
            List<int> groupColumnIndices, List<int> valueColumnIndices, int keyColumnIndex)
        {
            CreateGroupSpProofResult result = CreateGroupSpProofResult.ProofNotPerformed;
            string procedureName = GetNameOfCreateValueListGroupStoredProcedure(valueListId);
            var groupColumnIdxTable = CreateIntTableType(groupColumnIndices);
            var valueColumnIdxTable = CreateIntTableType(valueColumnIndices);
            using (SqlCommand cmd = (SqlCommand)Statics.GetCommand(procedureName, this.DBConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 0;

                // @checkIdx switches the procedure from building groups to checking its column
                // indexes.
                cmd.Parameters.AddWithValue("@checkIdx", true);
                cmd.Parameters.AddWithValue("@keyColumnIndex", keyColumnIndex);

                // Table-valued parameters must be marked Structured and name their database type,
                // or SqlClient cannot send the DataTable.
                SqlParameter prm = cmd.Parameters.AddWithValue("@groupColumnIndices", groupColumnIdxTable);
                prm.SqlDbType = SqlDbType.Structured;
                prm.TypeName = "dbo.IntTableType";

                prm = cmd.Parameters.AddWithValue("@valueColumnIndices", valueColumnIdxTable);
                prm.SqlDbType = SqlDbType.Structured;
                prm.TypeName = "dbo.IntTableType";

                // don't use non-querying methods (cmd.ExecuteNonQueryWithRetry(...)) because query is executed but no result (exit code) is returned
                result = (CreateGroupSpProofResult)cmd.ExecuteScalar();
            }

            return result;
        }

        /// <summary>
        /// Runs the list's group procedure without parameters, with no time limit (CommandTimeout
        /// 0).
        /// </summary>
        public void ExecuteCreateValueListGroupStoredProcedure(int valueListId)
        {
            string procedureName = GetNameOfCreateValueListGroupStoredProcedure(valueListId);
            using (SqlCommand

                cmd = (SqlCommand)Statics.GetCommand(procedureName, this.DBConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 0;
                cmd.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Drops the list's group procedure if it exists; a missing procedure is not an error.
        /// </summary>
        public void DropCreateValueListGroupStoredProcedure(int valueListId)
        {
            if (this.DoesExistCreateValueListGroupStoredProcedure(valueListId) == false)
            {
                return;
            }

            string procedureName = GetNameOfCreateValueListGroupStoredProcedure(valueListId);
            using (SqlCommand cmd = (SqlCommand)Statics.GetCommand("DROP PROCEDURE " + procedureName, this.DBConnection))
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 0;
                cmd.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Removes the groups of a list, but only if its group procedure exists; lists without one
        /// are left unchanged. Like RemoveGroupFromValueList, it clears GroupId before deleting the
        /// group rows.
        /// </summary>
        public void DropValueListGroups(int valueListId)
        {
            if (this.DoesExistCreateValueListGroupStoredProcedure(valueListId) == false)
            {
                return;
            }

            string dropSQL = string.Format(@"UPDATE Value_{0} SET GroupId = NULL WHERE IsGroup = 0;
DELETE Value_{1} WHERE IsGroup = 1;", valueListId, valueListId);
            using (SqlCommand
               cmd = (SqlCommand)Statics.GetCommand(dropSQL, this.DBConnection))
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 0;
                cmd.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Keeps, for every combination of primary key value and ClientId, only the row with the
        /// highest Id, and returns the number of deleted rows. For example, rows 3 and 8 with key
        /// "A" and NULL client reduce to row 8. GROUP BY treats NULL keys as one group, so they are
        /// deduplicated as well.
        /// </summary>
        public int DeleteDuplicateKeys(ValueList valueListToSync)
        {
            if (valueListToSync == null) throw new ArgumentNullException(nameof(valueListToSync));
            var valueListId = valueListToSync.Id;
            // The key column comes from the list's PrimaryKey column index, e.g. index 0 makes the
            // grouping use Value0.
            var keyColumnIndex = valueListToSync.GetColumnIndex(ValueListColumnType.PrimaryKey);

            var sqlCmd = $@"DELETE FROM [dbo].[Value_{ valueListId }] WHERE ID NOT IN (SELECT MAX(Id) FROM [dbo].[Value_{ valueListId }] GROUP BY Value{ keyColumnIndex }, ClientId)";
            sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
            using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
            {
                // Runs without the retry wrapper and with the default command timeout.
                int affectedRows = cmd.ExecuteNonQuery();
                if (affectedRows > 0)
                {
                    _log.InfoFormat($"Deleted { affectedRows } Duplicate-Rows for ValueListId:{ valueListId }");
                }
                else
                {
                    _log.InfoFormat($"No deleted Duplicate-Rows for ValueListId:{ valueListId }");
                }

                return affectedRows;
            }
        }

        /// <summary>
        /// Deletes the rows of one client, or the shared rows when clientId is 0 or below, whose
        /// key column is in idsToDelete. Ids are made distinct and deleted in chunks, each chunk
        /// being one DELETE with an IN list. With butNotLastRow, the row with the highest Id
        /// matching a chunk is spared. An empty id in a chunk also deletes rows whose key is NULL.
        /// </summary>
        public void DeleteRowsForValueListByKeysAndClientId(int valueListId, string[] idsToDelete, string keyColumnName, int clientId, bool butNotLastRow = false)
        {
            if (valueListId <= 0) throw new ArgumentNullException("valueListId");

            try
            {
                string[] distinctIds = DistinctIdsToDelete(idsToDelete);

                // Chunks hold 1,000 ids, or 10,000 when there are more than 100,000 distinct ids;
                // for example, 150,000 ids become 15 chunks.
                int chunkLength = 1000;

                if (distinctIds.Length > 100000)
                {
                    chunkLength = 10000;
                }

                var idChunks = distinctIds.Chunk(chunkLength).ToArray();
                int total = 0;

                var taskWatch = new Stopwatch();
                taskWatch.Start();

                DateTime lastReport = DateTime.MinValue;

                bool isExecutableProgram = Environment.UserInteractive;
                if (isExecutableProgram)
                {
                    DebugCTTools.WriteLine4Debug($@"Start Deletion from ValueListId:{valueListId}", true);
                }

                foreach (IEnumerable<string> idChunk in idChunks)
                {
                    var iChnkArray = idChunk.ToArray();
                    if (isExecutableProgram)
                    {
                        DebugCTTools.WriteLine4Debug($"{total}/{distinctIds.Length}", true);
                    }

                    // The ids are inlined as quoted literals (see BuildSqlInText); only the client
                    // id is a parameter.
                    string inText = BuildSqlInText(iChnkArray);
                    string sqlCmd = DeleteRowsForValueListByKeysAndClientIdQuery(valueListId, keyColumnName,
                        clientId, @"DELETE", inText, iChnkArray);

                    if (butNotLastRow)
                    {
                        // Spares one row: the highest Id among all rows matching the whole chunk,
                        // not one row per key.
                        string selectSqlCmd = DeleteRowsForValueListByKeysAndClientIdQuery(valueListId, keyColumnName,
                        clientId, @"SELECT Max(Id)", inText, iChnkArray);
                        sqlCmd = sqlCmd + @" AND Id <> (" + selectSqlCmd + @")";
                    }
                    sqlCmd += ";";
                    try
                    {
                        sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                        using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                        {
                            cmd.CommandTimeout = 900;

                            if (clientId > 0)
                            {
                                // Bound only when positive, matching the query builder, which
                                // writes ClientId IS NULL otherwise.
                                DbParameter param = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
                                cmd.Parameters.Add(param);
                            }

                            var stopWatch = new Stopwatch();
                            stopWatch.Start();
                            int affectedRows = cmd.ExecuteNonQuery();
                            if (affectedRows > 0)
                            {
                                total = total + affectedRows;
                                // The running total counts deleted rows, but it is reported
                                // against the number of distinct ids, so it can exceed that number
                                // when one key has several rows.
                                _log.Info($@"Deleted {affectedRows:N0} Rows ({total:N0}/{distinctIds.Length:N0}) for ValueListId:{valueListId} by Client {clientId} (IDs: {string.Join(Environment.NewLine, iChnkArray)})");

                                if (isExecutableProgram)
                                {
                                    var now = DateTime.Now;

                                    // Progress goes to the console at most every 15 seconds, with
                                    // a time estimate from the average rate. For example, 30 s for
                                    // 3,000 rows with 9,000 ids gives (30 / 3,000) × 6,000 = 60 s
                                    // remaining.
                                    if (lastReport.AddSeconds(15) < now)
                                    {
                                        string rest =
                                            HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(
                                                (taskWatch.Elapsed.TotalSeconds / total) *
                                                (distinctIds.Length - total));
                                        DebugCTTools.WriteLine4Debug(
                                            $@"DELETED ({total:N0}/{distinctIds.Length:N0}) for ValueListId:{valueListId} by Client {clientId} - (Rest:{rest})",
                                            true);
                                        lastReport = now;
                                    }
                                }
                            }
                            else
                            {
                                // A chunk that deletes nothing is logged as an error but does not
                                // stop the loop.
                                _log.ErrorFormat($"No deleted Rows for ValueListId:{valueListId} (CHUNK: {inText})");
                            }

                            stopWatch.Stop();
                            // Chunks slower than 60 seconds log an error, and those slower than 25
                            // seconds a warning, together with the SQL text, as a hint to check
                            // the key column's index.
                            if (stopWatch.Elapsed.TotalSeconds > 60)
                            {
                                if (_log.IsErrorEnabled)
                                {
                                    _log.Error($"Delete takes {stopWatch.Elapsed.TotalSeconds:N} Seconds. Optimize Index for: '{sqlCmd}' ({total:N0}/{distinctIds.Length:N0})");
                                }
                            }
                            else if (stopWatch.Elapsed.TotalSeconds > 25)
                            {
                                if (_log.IsWarnEnabled)
                                {
                                    _log.Warn($"Delete takes {stopWatch.Elapsed.TotalSeconds:N} Seconds. Optimize Index for: '{sqlCmd}' ({total:N0}/{distinctIds.Length:N0})");
                                }
                            }
                        }
                    }
                    catch (SqlException)
                    {
                        _log.ErrorFormat("ERROR IN: {0}", sqlCmd);
                        throw;
                    }
                }

                taskWatch.Stop();

                if (isExecutableProgram)
                {
                    Console.WriteLine($"DeletedRowsForValueListByKeysAndClientId Local DB #{valueListId} in {HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(taskWatch.Elapsed)}");
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        private static List<IEnumerable<string>> CreateChunks(List<string> idsToDelete)
        {
            var idChunks = idsToDelete.Chunk(100).ToList();
            return idChunks;
        }

        /// <summary>
        /// Builds the IN list from ids, quoting each and doubling embedded quotes; for example,
        /// ["a", "o'b"] becomes "'a','o''b'". An empty array yields "", which the caller would turn
        /// into "in ()".
        /// </summary>
        private static string BuildSqlInText(string[] idChunk)
        {
            var sqlBuilder = new StringBuilder();
            for (int i = 0; i < idChunk.Length; i++)
            {
                string value = idChunk[i];
                if (i > 0)
                {
                    sqlBuilder.Append(",");
                }

                sqlBuilder.Append("'" + value.Replace("'", "''") + "'");
            }

            string inText = sqlBuilder.ToString();
            return inText;
        }

        /// <summary>
        /// Removes duplicate ids before chunking, so no chunk repeats an id; the before and after
        /// counts and the time taken are logged.
        /// </summary>
        private static string[] DistinctIdsToDelete(string[] idsToDelete)
        {
            int lengthBefore = idsToDelete.Length;

            var watch = new Stopwatch();
            watch.Start();
            var distinctIds = idsToDelete.Distinct().ToArray();
            watch.Stop();
            string info =
                $@"Distinct {lengthBefore:N0} to {distinctIds.Length:N0} Rows in {HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(watch.Elapsed)}";
            _log.Info(info);
            if (Environment.UserInteractive)
                Console.WriteLine(info);
            return distinctIds;
        }

        /// <summary>
        /// Builds the FROM and WHERE part for one chunk, with action supplying the verb. For list
        /// 5, key column Value1, client 0, and chunk ["A", ""], the DELETE form is "DELETE FROM
        /// Value_5 WHERE (Value1 in ('A','') OR Value1 IS NULL) AND ClientId IS NULL". With action
        /// "SELECT Max(Id)" the same condition finds the row that butNotLastRow spares.
        /// </summary>
        private static string DeleteRowsForValueListByKeysAndClientIdQuery
            (int valueListId, string keyColumnName, int clientId, string action, string inText, IEnumerable<string> idChunk)
        {
            string sqlCmd = action + @" FROM Value_" + valueListId + @" WHERE (" + keyColumnName + @" in (" + inText + @")";

            // An empty id stands for rows whose key is NULL, so they are deleted along with rows
            // holding "".
            if (idChunk.Contains(string.Empty))
            {
                sqlCmd += @" OR " + keyColumnName + @" IS NULL)";
            }
            else
            {
                sqlCmd += @")";
            }

            if (clientId > 0)
            {
                sqlCmd += @" AND ClientId = @clientId";
            }
            else
            {
                sqlCmd += @" AND ClientId IS NULL";
            }

            return sqlCmd;
        }

        #region GetRowsFromDatabase

        /// <summary>
        /// Returns the key column values of one client's rows, or of the rows without a client when
        /// clientId equals Client.ValbeNorlientId, optionally limited to group or value rows. NULL
        /// keys come back as "".
        /// </summary>
        public List<string> GetIdsFromDatabaseForClient(int valueListId,
            int clientId,
            string keyColumnName,
            ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.NoGroup)
        {
            if (valueListId <= 0) throw new ArgumentNullException("listId");

            List<string> result = new List<string>();
            try
            {
                string sqlCmd = @"SELECT " + keyColumnName + @" FROM Value_" + valueListId + @" WITH (NOLOCK) ";

                if (clientId == Client.ValbeNorlientId)
                {
                    sqlCmd += @" WHERE ClientId IS NULL";
                }
                else
                {
                    // @idx is bound in both cases; with the IS NULL filter it has no effect.
                    sqlCmd += @" WHERE ClientId = @idx";
                }

                switch (groupLoadType)
                {
                    case ValueListRow.ValueListRowGroupLoadType.NoGroup:
                        break;

                    case ValueListRow.ValueListRowGroupLoadType.OnlyGroup:
                        sqlCmd += " AND IsGroup = 1";
                        break;

                    case ValueListRow.ValueListRowGroupLoadType.OnlyValue:
                        sqlCmd += " AND IsGroup = 0";
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(groupLoadType), groupLoadType, null);
                }

                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param;

                    param = Database.GetDbParameter("idx", clientId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        var dataReader = new IDataReaderExtender(reader);
                        while (dataReader.Read())
                        {
                            // Reads the first column by position, which is always the key column
                            // named in the SELECT.
                            string key = dataReader[0]?.ToString() ?? "";
                            result.Add(key);
                        }
                    }
                }

                //Debug
                if (Environment.UserInteractive)
                {
                    Console.WriteLine("Load ValueList Ids from Local DB #{0}", valueListId);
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
        /// Loads the row with the given Id from Value_{listId} and maps it with the given columns,
        /// or returns null when no row has that Id.
        /// </summary>
        public ValueListRow GetListValue(int listId, int id, List<ValueListColumn> columns)
        {
            if (listId <= 0) throw new ArgumentNullException("listId");
            try
            {
                string sqlCmd = @"SELECT * FROM Value_" + listId + @" WITH (NOLOCK) where Id = @idx;";

                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param;
                    param = Database.GetDbParameter("idx", id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        var dataReader = new IDataReaderExtender(reader);
                        while (dataReader.Read())
                        {
                            var row = CreateValueListRowByReader(columns, dataReader);

                            return row;
                        }
                    }
                }

                //Debug
                if (Environment.UserInteractive)
                {
                    Console.WriteLine("Load ValueList Rows from Local DB #{0}", listId);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return null;
        }

        #endregion

        #region Value Table

        /// <summary>
        /// Deletes every row of the data table while keeping the table, with a 300-second timeout;
        /// the statement is logged as a warning first.
        /// </summary>
        public void DeleteListValues(IValueList list)
        {
            if (list == null) throw new ArgumentNullException("list");
            try
            {
                string sqlCmd = @"DELETE FROM Value_" + list.Id + @";";
                _log.Warn(sqlCmd ?? "");
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    cmd.CommandTimeout = 300;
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
        /// Checks INFORMATION_SCHEMA.TABLES for Value_{Id}; the table name is bound as a parameter.
        /// Any returned row means the table exists.
        /// </summary>
        public bool ListExists(IValueList list)
        {
            try
            {
                string sqlCmd = @"SELECT TABLE_NAME
                            FROM INFORMATION_SCHEMA.TABLES
                            WHERE TABLE_NAME = @tableName;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param;

                    param = Database.GetDbParameter("tableName", string.Format("Value_{0}", list.Id), DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        bool result = reader.Read();
                        if (result)
                        {
                            return reader.FieldCount >= 1;
                        }
                        return false;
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
        /// Deletes the rows of one client from Value_{Id}. A clientId of 0 or below leaves out the
        /// WHERE clause and empties the whole table; rows with a NULL ClientId are never deleted by
        /// the filtered form. The command timeout is 2,700 seconds and the retry limit is 45 * 60 *
        /// 1000 = 2,700,000 ms, so both allow 45 minutes.
        /// </summary>
        public void DeleteListValuesForClient(IValueList list, int clientId)
        {
            if (list == null) throw new ArgumentNullException("list");
            try
            {
                string sqlCmd = @"DELETE FROM Value_" + list.Id;
                if (clientId > 0)
                {
                    sqlCmd += @" WHERE ClientId = @idx;";
                }

                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    DbParameter param;
                    // @idx is bound even when the statement has no WHERE clause.
                    param = Database.GetDbParameter("idx", clientId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    cmd.CommandTimeout = 2700;
                    int rows = cmd.ExecuteNonQueryWithRetry(new RetryOptions().SetDefaults().SetMaxTimeoutInMS(45 * 60 * 1000));

                    _log.InfoFormat("Deleted {0} Rows", rows);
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
        /// Fills tableCache with a word index over one table. For each row and each mapped column,
        /// the text is split by SplitForFullTextSearch, and every resulting word records the row's
        /// key under tableCache.Columns[cache column name]. The keys of each word are made distinct
        /// afterwards. databaseColumnsByColumnName maps cache column names (keys) to database
        /// column names (values), and tableCache must already hold an entry for every key.
        /// </summary>
        public void FillFullTextCache(string tableName, Dictionary<string, string> databaseColumnsByColumnName,
            string keycolumnNameInDatabase, string keyColumnNameForCache, TableCache tableCache)
        {
            try
            {
                // The key column comes first and is left out of the loop, so it appears only once
                // in the SELECT list even when it is also mapped.
                string columns = keycolumnNameInDatabase;
                foreach (var databaseColumn in databaseColumnsByColumnName)
                {
                    if (databaseColumn.Value == keycolumnNameInDatabase)
                    {
                        continue;
                    }

                    if (!string.IsNullOrEmpty(columns))
                    {
                        columns += ",";
                    }

                    columns += databaseColumn.Value;
                }

                string sqlCmd = @"SELECT " + columns + " FROM " + tableName + " WITH (nolock)";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            // The key is read as text; a NULL key becomes "".
                            string key = reader[keycolumnNameInDatabase]?.ToString() ?? "";
                            foreach (var databaseColumn in databaseColumnsByColumnName)
                            {
                                // The key column is indexed like any other when it is mapped;
                                // empty and NULL cells add no words.
                                string columnValue = reader[databaseColumn.Value]?.ToString() ?? "";
                                if (string.IsNullOrEmpty(columnValue))
                                {
                                    continue;
                                }

                                IList<string> words = FullTextSearchExtensions.SplitForFullTextSearch(columnValue);
                                foreach (string word in words)
                                {
                                    ColumnCache columnCache = tableCache.Columns[databaseColumn.Key];
                                    if (!columnCache.Words.ContainsKey(word))
                                    {
                                        // The first occurrence of a word creates its entry; later
                                        // rows only add their keys.
                                        columnCache.Words.Add(word, new WordCache());
                                    }

                                    columnCache.Words[word].AddKey(key);
                                }
                            }
                        }
                    }
                }

                if (tableCache.Columns.Any())
                {
                    foreach (var column in tableCache.Columns)
                    {
                        foreach (var word in column.Value.Words)
                        {
                            // The same key can be added several times while reading, e.g. when a
                            // word occurs twice in one cell, so duplicates are removed once after
                            // loading.
                            word.Value.Keys = word.Value.Keys.Distinct().ToList();
                        }

                        string info = $"Loaded {tableCache.Name}.{column.Value.Name} with {column.Value.Words.Count} Words";
                        if (Environment.UserInteractive)
                        {
                            DebugCTTools.WriteLine4Debug(info, true);
                        }

                        _log.Info(info);
                    }
                }
            }
            catch (SqlException sqlEx)
            {
                _log.Error(sqlEx.Message);
                // SQL errors come back as OperationCanceledException with the SqlException
                // attached as inner exception; other errors are rethrown unchanged.
                throw new OperationCanceledException("ERROR at SQL: " + sqlEx.Message, sqlEx);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Sets both flags from the cached probe of Value_{valueListId}. Names are compared
        /// ignoring case, so "isgroup" counts as IsGroup. A list whose probe found nothing gets
        /// false for both.
        /// </summary>
        private void SetHasGroupColumnVariables(int valueListId, ref bool hasIsGroupColumn, ref bool hasGroupIdColumn)
        {
            LoadGroupColumnInformationIfNecessary(valueListId);

            hasIsGroupColumn = GroupColumnInformation.ContainsKey(valueListId)
                               && GroupColumnInformation[valueListId].Contains("IsGroup", StringComparer.OrdinalIgnoreCase);

            hasGroupIdColumn = GroupColumnInformation.ContainsKey(valueListId)
                               && GroupColumnInformation[valueListId].Contains("GroupId", StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Runs at most once per list id and repository instance; errors are logged and rethrown,
        /// and nothing is cached, so the next call probes again.
        /// </summary>
        private void LoadGroupColumnInformationIfNecessary(int valueListId)
        {
            if (GroupColumnInformation.ContainsKey(valueListId))
            {
                return;
            }

            try
            {
                List<string> columnNames = new List<string>();
                // Looks only for the two group column names in the table value_{id}; the id is an
                // int placed in the text.
                string sqlCmd = string.Format("select COLUMN_NAME from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = 'value_{0}' AND COLUMN_NAME IN ('IsGroup','GroupId')", valueListId);
                using (IDbCommand cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            columnNames.Add(reader.GetString(0));
                        }
                    }
                }

                // An empty list is cached as well, so tables without group columns are not probed
                // again.
                GroupColumnInformation[valueListId] = columnNames;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #endregion
    }
}
