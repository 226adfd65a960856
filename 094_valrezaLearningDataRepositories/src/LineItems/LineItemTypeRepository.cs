/*
 * Stores and reads line item types and their links to fields, using parameterized ADO.NET commands
 * on the repository's connection. Most statements go through Database.AdjustSqlCommandForOracle
 * and run with the retry helpers, and all reads are mapped to LineItemType objects by one shared
 * row mapper. LineItemTypes holds the types, and LineItemTypes_Fields links a type to field ids
 * with an optional Order. Insert writes the type, reads back the generated Id and then adds one
 * link per field; update rewrites the links only when the entity says its columns are filled. A
 * cleanup pass deletes the types whose usage check against tables and trained data comes back as
 * zero.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.Data;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Learning.Data.Repositories.LineItems
{
    /// <summary>
    /// Every command below is built on DBConnection, which this class does not declare; the unit of
    /// work given to the constructor is passed straight to RepositoryBase.
    /// </summary>
    public class LineItemTypeRepository : RepositoryBase, ILineItemTypeRepository
    {
        #region Constants
        /// <summary>
        /// One logger shared by all instances. Error paths log the exception and rethrow it, and
        /// the cleanup pass logs each deletion and each unreadable count.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger (typeof (LineItemTypeRepository));

        #endregion

        #region ctor

        public LineItemTypeRepository (IUnitOfWork unitOfWork)
            : base (unitOfWork)
        {

        }
        #endregion

        public void CheckAndCreateDefaultRow ()
        {
            
        }
        /// <summary>
        /// Repoints every link row that uses sourceFieldId to targetFieldId, across all line item
        /// types in one statement.
        /// </summary>
        public void ChangeFieldOnAllLineItemTypesFields(int sourceFieldId, int targetFieldId)
        {
            // Equal ids would make the update do nothing, and zero or negative ids count as
            // invalid, so the method returns quietly instead of throwing. Example: (5, 5) and (0,
            // 7) both change nothing.
            if (sourceFieldId == targetFieldId || sourceFieldId <= 0 || targetFieldId <= 0)
            {
                // don't do anything
                return;
            }

            // If a type is already linked to both fields, it ends up with two rows for
            // targetFieldId, and GetLineItemTypeFieldsOrder would then meet that FieldId twice.
            var strSQL = @"UPDATE LineItemTypes_Fields SET FieldId = @targetFieldId WHERE FieldId = @sourceFieldId";
             
            using (IDbCommand cmd = Statics.GetCommand(strSQL, DBConnection))
            {
                DbParameter param = Database.GetDbParameter("sourceFieldId", sourceFieldId, DBConnection.Connection);
                cmd.Parameters.Add(param);

                param = Database.GetDbParameter("targetFieldId", targetFieldId, DBConnection.Connection);
                cmd.Parameters.Add(param);
                cmd.ExecuteScalarWithRetry(null);
            }
        }
        #region order for filled columns

        /// <summary>
        /// Returns the order value of each field. When an entry's Order is null, the order falls back to the running count.
        /// The first Key Entry is 0.
        /// Key: FieldId
        /// Value: Order
        /// </summary>
        /// <param name="lineItemTypeId"></param>
        /// <returns> </returns>
        public Dictionary<int, int> GetLineItemTypeFieldsOrder(int lineItemTypeId)
        {
            // Sorting by Order and then Id makes rows with equal or missing Order come back in id
            // order, and the running count below depends on that sequence.
            var strSQL = "SELECT FieldId, [Order], Id FROM LineItemTypes_Fields WHERE LineItemTypeId = @lineItemTypeId ORDER BY [Order], Id;";
            using (IDbCommand cmd = Statics.GetCommand(strSQL, DBConnection))
            {
                DbParameter param = Database.GetDbParameter("lineItemTypeId", lineItemTypeId, DBConnection.Connection);
                cmd.Parameters.Add(param);

                using (var reader = cmd.ExecuteReaderWithRetry(null))
                {
                    // count holds the next fallback order, which is one past the last order seen.
                    var count = 0;
                    var dic = new Dictionary<int, int>();
                    while (reader.Read())
                    {
                        var fieldId = Convert.ToInt32(reader["FieldId"]);

                        var orderObject = reader["Order"];
                        // Both null and DBNull are treated as having no order. Example: Order
                        // values null, null, 5, null give 0, 1, 5, 6.
                        var order = orderObject != null && orderObject != DBNull.Value
                            ? Convert.ToInt32(orderObject)
                            : count;

                        // Dictionary.Add throws ArgumentException if the same FieldId appears
                        // twice for this type.
                        dic.Add(fieldId, order);
                        // The counter resumes from the stored order, not from the row position, so
                        // a later missing Order continues after it.
                        count = order;
                        count++;
                    }

                    return dic;
                }
            }
        }

        /// <summary>
        /// This update sets the general order for a field in an lineitem type.
        /// The entry is identified by the field id and the line item type.
        /// </summary>
        /// <param name="lineItemTypeId"></param>
        /// <param name="fieldId"></param>
        /// <param name="order"></param>
        public void UpdateLineItemTypeOrder(int lineItemTypeId, int fieldId, int order)
        {
            // Both ids must be positive; zero or negative values throw before any SQL runs. The
            // order value itself is not range checked.
            if (lineItemTypeId <= 0)
                throw new ArgumentNullException("lineItemTypeId darf nicht kleiner als 0 sein");
            if (fieldId <= 0)
                throw new ArgumentNullException("fieldId darf nicht kleiner als 0 sein");
            try
            {
                DbParameter param = null;
                //row ist vorhanden -> update
                var strSQL = "UPDATE LineItemTypes_Fields SET [Order]=@order WHERE LineItemTypeId=@lineItemTypeId AND FieldId=@fieldId;";
                // Only an existing link row is updated. When the type is not linked to the field,
                // no row matches and nothing changes, and no error is raised.
                using (IDbCommand cmd = Statics.GetCommand(strSQL, DBConnection))
                {
                    param = Database.GetDbParameter("lineItemTypeId", lineItemTypeId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("fieldId", fieldId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("order", order, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    cmd.ExecuteNonQueryWithRetry(null);
                }

            }
            catch (Exception ex)
            {
                // The exception is logged here and rethrown with throw;, so callers still see the
                // original exception and its stack.
                _log.Error(ex);
                throw;
            }
        }


        #endregion

        /// <summary>
        /// Deletes each line item type that has no reference from Tables_LineItemTypes,
        /// TrainedLineItemData or TrainedLineItemPropositionData, running one check query per type.
        /// </summary>
        public void RemoveNotConnectedLienItemTyps ()
        {
            var logHost = "RemoveNotConnectedLienItemTyps";
            // All types are loaded into memory first. With no types at all, the method returns
            // before building the check query.
            var lineItemTypes = GetLineItemTypes();
            if (lineItemTypes.Count == 0)
                return;

            // UNION drops duplicate rows, so the inner set is either {0} or {0, 1}. The constant
            // SELECT 0 branch guarantees at least one row for SUM. The sum is therefore 0 for an
            // unused type and 1 for a used one, however many references it has.
            var sqlStr = @" SELECT SUM(DataExistsCheck.DataExists) DataExists
                            FROM (
                                    SELECT 1 AS DataExists FROM LineItemTypes LIT
                                               JOIN Tables_LineItemTypes TLIT ON LIT.Id = TLIT.LineItemTypeId
                                 where LIT.id = @Id                                                           UNION

                                    SELECT 1 AS DataExists FROM LineItemTypes LIT
                                               JOIN TrainedLineItemData TLID ON LIT.Id = TLID.LineItemType
                                 where LIT.id = @Id                                                           UNION

                                    SELECT 1 AS DataExists FROM LineItemTypes LIT
                                               JOIN TrainedLineItemPropositionData TLIPD ON LIT.Id = TLIPD.LineItemType
                                 where LIT.id = @Id                                                           UNION

                                    SELECT 0 AS DataExists                                                      ) DataExistsCheck
                                                                                                                ";

            // The statement is adjusted once, before the loop, and the same text is reused for
            // every type.
            sqlStr = Database.AdjustSqlCommandForOracle (sqlStr, DBConnection.Connection);
            foreach (LineItemType lineItemType in lineItemTypes)
            {
                // check if there is data connected to the line item type
                using (IDbCommand cmd = Statics.GetCommand (sqlStr, DBConnection))
                {
                    // Only the id differs between iterations, so each type gets a fresh command
                    // with the same text and its own parameter.
                    DbParameter param = Database.GetDbParameter ("id", lineItemType.Id, DBConnection.Connection);
                    cmd.Parameters.Add (param);

                    var queryResult = cmd.ExecuteScalar ();
                    int dataExists;
                    // A null result becomes a null string, so TryParse fails; the type is then
                    // skipped and kept rather than deleted.
                    if (!Int32.TryParse (queryResult?.ToString(), out dataExists))
                    {
                        _log.Warn ($"Queryresult on lineItemType Id:{lineItemType.Id}, Name: {lineItemType.Name} by {logHost} could not be converted to an integer.");
                        continue;
                    }

                    if (dataExists != 0)
                        // at least one line item type is assigned to some other data.
                        continue;
                    _log.Info ($"Delete lineItemType Id:{lineItemType.Id}, Name: {lineItemType.Name} by {logHost}");
                    // The list was read completely before the loop, so deleting rows here does not
                    // disturb the iteration. DeleteLineItemType removes only the LineItemTypes
                    // row.
                    DeleteLineItemType (lineItemType);
                }
            }
        }

        #region ADO.NET

        /// <summary>
        /// Adds the five parameters shared by insert and update. Name, InternalName and
        /// InternalNameOfTable become DBNull when null or empty, so an empty string is stored as
        /// NULL. TranslationText is passed as given.
        /// </summary>
        private void CreateInsertUpdateParameters (IDbCommand cmd, LineItemType lineItemType)
        {
            var param = Database.GetDbParameter ("name", !String.IsNullOrEmpty (lineItemType.Name) ? lineItemType.Name : (object) DBNull.Value, DBConnection.Connection);
            cmd.Parameters.Add (param);

            param = Database.GetDbParameter ("internalName", !String.IsNullOrEmpty (lineItemType.InternalName) ? lineItemType.InternalName : (object) DBNull.Value, DBConnection.Connection);
            cmd.Parameters.Add (param);
            
            param = Database.GetDbParameter ("internalNameOfTable", !String.IsNullOrEmpty (lineItemType.InternalNameOfTable) ? lineItemType.InternalNameOfTable : (object) DBNull.Value, DBConnection.Connection);
            cmd.Parameters.Add (param);

            param = Database.GetDbParameter ("TranslationText", lineItemType.DisplayNameTranslationCSV, DBConnection.Connection);
            cmd.Parameters.Add (param);

            // LastChangeOn is stamped with the local time of this call, and any value already on
            // the entity is ignored.
            param = Database.GetDbParameter ("lastChangeOn", DateTime.Now, DBConnection.Connection);
            cmd.Parameters.Add (param);
        }

        /// <summary>
        /// Writes a new type and its field links, and stores the generated Id on the passed object.
        /// </summary>
        public void InsertLineItemType (LineItemType lineItemType)
        {
            if (lineItemType == null)
                throw new ArgumentNullException ("lineItemType");

            var sqlStr = "INSERT INTO LineItemTypes(Name,TranslationText,LastChangeOn,InternalName,InternalNameOfTable)" +
                         "VALUES (@name,@TranslationText,@lastChangeOn,@internalName,@internalNameOfTable);" +
                         "SELECT scope_identity();";
            sqlStr = Database.AdjustSqlCommandForOracle (sqlStr, DBConnection.Connection);

            try
            {
                DbParameter param = null;
                int newId = 0;
                using (IDbCommand cmd = Statics.GetCommand (sqlStr, DBConnection))
                {
                    CreateInsertUpdateParameters (cmd, lineItemType);

                    // When GetOracleOutputParameter returns a parameter, the new id is read from
                    // it after execution. Otherwise the trailing SELECT scope_identity() returns
                    // the id as the scalar result.
                    param = Database.GetOracleOutputParameter (DBConnection.Connection);
                    if (param != null)
                    {
                        cmd.Parameters.Add (param);

                        cmd.ExecuteNonQueryWithRetry ();

                        newId = Convert.ToInt32 (param.Value);
                    }

                    else newId = Convert.ToInt32 (cmd.ExecuteScalarWithRetry ());

                    // The Id must be set before the loop below, because each link row is written
                    // with lineItemType.Id.
                    lineItemType.Id = newId;
                }
                // Links are taken from the keys of the Fields dictionary here, while
                // UpdateLineItemType uses the Id of each dictionary value.
                foreach (int columnId in lineItemType.Fields.Keys)
                {
                    AddLineItemTypeToTable (columnId, lineItemType.Id);
                }
            }
            catch (Exception ex)
            {
                _log.Error (ex);
                throw;
            }
        }
        public void UpdateLineItemType (LineItemType lineItemType)
        {
            if (lineItemType == null)
                throw new ArgumentNullException ("lineItemType");
            // Only 0 is rejected; any other value, negative included, goes to the UPDATE.
            if (lineItemType.Id == 0)
                throw new ArgumentOutOfRangeException ("lineItemType.Id", lineItemType.Id, "Muss ungleich 0 sein");

            var sqlStr = "UPDATE LineItemTypes " +
                         "SET Name=@name,TranslationText=@TranslationText,LastChangeOn=@lastChangeOn,InternalName=@internalName,InternalNameOfTable=@internalNameOfTable WHERE Id=@id;";
            sqlStr = Database.AdjustSqlCommandForOracle (sqlStr, DBConnection.Connection);

            try
            {
                DbParameter param = null;
                using (IDbCommand cmd = Statics.GetCommand (sqlStr, DBConnection))
                {
                    // id is added before the shared parameters, and the statement refers to all of
                    // them by name.
                    param = Database.GetDbParameter ("id", lineItemType.Id, DBConnection.Connection);
                    cmd.Parameters.Add (param);
                    CreateInsertUpdateParameters (cmd, lineItemType);

                    cmd.ExecuteNonQueryWithRetry ();
                }

                if (lineItemType.AreColumnsFilled)
                {
                    // Example: stored links {3, 4} and new field ids {4, 5}. Rows for 3 and 4 are
                    // deleted, then rows for 4 and 5 are inserted, so link 4 gets a new row
                    // without its stored Order.
                    var oldTypes = GetAssigndLineItemColumnIdsForLineItemType (lineItemType.Id);
                    var newTypes = lineItemType.Fields.Values.Select (x => x.Id).ToList();
                    // The type's Id is passed as the tableId argument, and the helper forwards it
                    // as the line item type id.
                    AssignLineItemColumnsToLineItemTypes (lineItemType.Id, oldTypes, newTypes);
                }
                else
                {
                    // no columns for save is given.
                    // the line item type is saved by an external service and the columns are not relevant for exchangedata.
                    // the column might be created by an external service and the column might be deleted by every change of the columns, so that line items deleted after an import.
                    // in this case no delete of columns can be done.
                }
            }
            catch (Exception ex)
            {
                _log.Error (ex);
                throw;
            }
        }

        /// <summary>
        /// Removes only the LineItemTypes row; no statement here touches LineItemTypes_Fields or
        /// Tables_LineItemTypes.
        /// </summary>
        public void DeleteLineItemType (LineItemType lineItemType)
        {
            if (lineItemType == null)
                throw new ArgumentNullException ("lineItemType");
            if (lineItemType.Id == 0)
                throw new ArgumentOutOfRangeException ("lineItemType.Id", lineItemType.Id, "Muss ungleich 0 sein");

            var sqlStr = "DELETE FROM LineItemTypes WHERE Id=@id;";
            sqlStr = Database.AdjustSqlCommandForOracle (sqlStr, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand (sqlStr, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter ("id", lineItemType.Id, DBConnection.Connection);
                    cmd.Parameters.Add (param);

                    cmd.ExecuteNonQueryWithRetry ();
                }
            }
            catch (Exception ex)
            {
                _log.Error (ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the first row whose Name equals typename, or null when none matches. When
        /// several rows match, the query does not fix which one comes first.
        /// </summary>
        public LineItemType GetLineItemType (string typename)
        {
            var sqlStr = Database.AdjustSqlCommandForOracle("SELECT * FROM LineItemTypes where Name=@name;", DBConnection.Connection);
            using (IDbCommand cmd = Statics.GetCommand(sqlStr, DBConnection))
            {
                DbParameter param = Database.GetDbParameter("name", typename, DBConnection.Connection);
                cmd.Parameters.Add(param);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    return GetLineItemType(reader);
                }
            }
        }

        /// <summary>
        /// Returns null when no row has this Id.
        /// </summary>
        public LineItemType GetLineItemTypeById (int lineItemTypeId)
        {
            var sqlStr = Database.AdjustSqlCommandForOracle("SELECT * FROM LineItemTypes WHERE Id=@lineItemTypeId;", DBConnection.Connection);
            using (IDbCommand cmd = Statics.GetCommand (sqlStr, DBConnection))
            {
                DbParameter param = Database.GetDbParameter ("lineItemTypeId", lineItemTypeId, DBConnection.Connection);
                cmd.Parameters.Add (param);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry ())
                {
                    return GetLineItemType (reader);
                }
            }
        }

        public List<LineItemType> GetLineItemTypes ()
        {
            var sqlStr = Database.AdjustSqlCommandForOracle ("SELECT * FROM LineItemTypes;", DBConnection.Connection);
            using (IDbCommand cmd = Statics.GetCommand (sqlStr, DBConnection))
            {
                using (IDataReader reader = cmd.ExecuteReaderWithRetry ())
                {
                    return GetLineItemTypes (reader);
                }
            }
        }

        /// <summary>
        /// Selects every column of both joined tables and maps each row by column name. A type
        /// linked to the table twice appears twice in the list.
        /// </summary>
        public List<LineItemType> GetLineItemTypesByTableId (int tableId)
        {
            var sqlStr = Database.AdjustSqlCommandForOracle (@"SELECT * FROM LineItemTypes a 
                                                            INNER JOIN Tables_LineItemTypes b 
                                                            ON b.LineItemTypeId = a.Id
                                                            where b.TableId=@tableIdX;", DBConnection.Connection);
            using (IDbCommand cmd = Statics.GetCommand (sqlStr, DBConnection))
            {
                DbParameter param = Database.GetDbParameter ("tableIdX", tableId, DBConnection.Connection);
                cmd.Parameters.Add (param);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry ())
                {
                    return GetLineItemTypes (reader);
                }
            }
        }
        /// <summary>
        /// Replaces links in two passes: every old field id is deleted, then every new one is
        /// inserted, without comparing the lists. Deleting first matters, because for an id in both
        /// lists the reverse order would insert a row and then delete it along with the old one.
        /// </summary>
        private void AssignLineItemColumnsToLineItemTypes(int tableId, IList<int> oldTypes, IList<int> newTypes)
        {

            var deleteColumns = oldTypes;
            var addColumns = newTypes;
            foreach (var columnIdToDelete in deleteColumns)
            {
                DeleteAssignedLineItemTypesToTable(columnIdToDelete, tableId);
            }

            foreach (var columnIdToAdd in addColumns)
            {
                AddLineItemTypeToTable(columnIdToAdd, tableId);
            }
        }

        /// <summary>
        /// Returns the field ids currently linked to the type, as read from LineItemTypes_Fields.
        /// </summary>
        private IList<int> GetAssigndLineItemColumnIdsForLineItemType(int lineItemTypeId)
        {
            IList<int> assigndLineItemColumnIds = new List<int>();
            var sql = @"SELECT FieldId FROM LineItemTypes_Fields WHERE LineItemTypeId = @LineItemTypeId ";

            // No column names are passed, so AddOrderByClause returns before it builds any ORDER
            // BY.
            AddOrderByClause(sql);

            using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
            {
                DbParameter param = Database.GetDbParameter("LineItemTypeId", lineItemTypeId, DBConnection.Connection);
                cmd.Parameters.Add(param);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        // The value is parsed from its text, so a NULL FieldId gives an empty
                        // string and int.Parse throws.
                        var columnId = int.Parse(reader["FieldId"].ToString());
                        assigndLineItemColumnIds.Add(columnId);
                    }
                }
            }

            return assigndLineItemColumnIds;
        }

        /// <summary>
        /// For each given column name that Database.TableColumnExists finds in
        /// dbo.LineItemTypes_Fields, an entry is collected. An ORDER BY is appended to commandText
        /// only if at least one entry was found.
        /// </summary>
        private void AddOrderByClause(string commandText, params string[] columnNames)
        {
            var orderDefinitionsFound = false;
            var columnNamesFound = new List<string>();

            for (var i = 0; i < columnNames.Length; i++)
            {
                var exists = Database.TableColumnExists("dbo", "LineItemTypes_Fields", columnNames[i],
                    DBConnection.Connection);

                if (!exists)
                    continue;

                orderDefinitionsFound = true;
                columnNamesFound.Add("[Order]");
            }

            if (!orderDefinitionsFound)
                return;

            commandText += " ORDER BY ";

            for (var i = 0; i < columnNamesFound.Count; i++)
            {
                if (i > 0)
                {
                    commandText += ", ";
                }
                if(i >= 0 && i < columnNamesFound.Count)
                commandText += columnNamesFound[i];

            }
        }

        /// <summary>
        /// Asks INFORMATION_SCHEMA.COLUMNS whether the column exists. COALESCE turns the no-match
        /// case into 0, so the outer SELECT returns one row.
        /// </summary>
        private bool TableColumnExists(string schema, string tableName, string columnName)
        {

            var strSql = Database.AdjustSqlCommandForOracle("SELECT COALESCE((SELECT CAST(1 AS BIT) Result FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = @schema AND TABLE_NAME = @tableName AND COLUMN_NAME = @columnName),CAST(0 AS BIT)) Result;", DBConnection.Connection);

            using (IDbCommand cmd = Statics.GetCommand(strSql, DBConnection))
            {
                var param = Database.GetDbParameter("schema", schema, DBConnection.Connection);
                cmd.Parameters.Add(param);
                param = Database.GetDbParameter("tableName", tableName, DBConnection.Connection);
                cmd.Parameters.Add(param);
                param = Database.GetDbParameter("columnName", columnName, DBConnection.Connection);
                cmd.Parameters.Add(param);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    try
                    {
                        // A missing row is treated as the column not existing.
                        if (reader.Read() == false)
                        {
                            return false;
                        }

                        // Expects the text True or False, which is what a BIT value read as a bool
                        // gives; any other text makes bool.Parse throw.
                        var result = bool.Parse(reader["Result"].ToString());
                        return result;
                    }
                    finally
                    {
                        // Always call Close when done reading.
                        reader.Close();
                    }


                }
            }

        }

        /// <summary>
        /// Writes one link row for a field and a type without an Order value. If Order ends up
        /// NULL, GetLineItemTypeFieldsOrder numbers this field from its running count.
        /// </summary>
        private void AddLineItemTypeToTable (int columnId, int lineItemTypeId)
        {
           
            var sqlStr = @"INSERT INTO LineItemTypes_Fields (FieldId, LineItemTypeId) VALUES (@columnId, @lineItemTypeId); SELECT scope_identity();";
            int newId;
            DbParameter param = null;
            using (IDbCommand cmd = Statics.GetCommand(sqlStr, DBConnection))
            {
                param = Database.GetDbParameter("columnId", columnId, DBConnection.Connection);
                cmd.Parameters.Add(param);

                param = Database.GetDbParameter("lineItemTypeId", lineItemTypeId, DBConnection.Connection);
                cmd.Parameters.Add(param);

                // The generated id is read in the same two ways as in InsertLineItemType.
                param = Database.GetOracleOutputParameter(DBConnection.Connection);
                if (param != null)
                {
                    cmd.Parameters.Add(param);

                    cmd.ExecuteNonQueryWithRetry();

                    newId = Convert.ToInt32(param.Value);
                }

                else newId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
            }
        }

        /// <summary>
        /// Deletes the link for exactly one field and type pair. A pair with no row deletes nothing
        /// and raises no error.
        /// </summary>
        private void DeleteAssignedLineItemTypesToTable (int columnId, int lineItemTypeId)
        {
            var sqlStr = @"DELETE FROM LineItemTypes_Fields WHERE FieldId=@columnId AND LineItemTypeId=@lineItemTypeId;";
            sqlStr = Database.AdjustSqlCommandForOracle (sqlStr, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand (sqlStr, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter ("columnId", columnId, DBConnection.Connection);
                    cmd.Parameters.Add (param);
                    param = Database.GetDbParameter ("lineItemTypeId", lineItemTypeId, DBConnection.Connection);
                    cmd.Parameters.Add (param);

                    cmd.ExecuteNonQueryWithRetry ();
                }
            }
            catch (Exception ex)
            {
                _log.Error (ex);
                throw;
            }
        }

        /// <summary>
        /// Maps every row of the result. An empty result gives an empty list, never null.
        /// </summary>
        private List<LineItemType> GetLineItemTypes (IDataReader reader)
        {
            reader = new IDataReaderExtender (reader, true);
            var lineItemTypes = new List<LineItemType> ();
            while (reader.Read ())
            {
                LineItemType lineItemType = CreateLineItemTypeFromReader (reader);

                lineItemTypes.Add (lineItemType);
            }
            return lineItemTypes;
        }

        /// <summary>
        /// Maps only the first row and returns at once, leaving any remaining rows unread; an empty
        /// result gives null.
        /// </summary>
        private LineItemType GetLineItemType (IDataReader reader)
        {
            reader = new IDataReaderExtender(reader, true);
            while (reader.Read ())
            {
                LineItemType lineItemType = CreateLineItemTypeFromReader (reader);

                return lineItemType;
            }

            return null;
        }

        private LineItemType CreateLineItemTypeFromReader (IDataReader reader)
        {
            LineItemType lineItemType = new LineItemType ();
            // Id is parsed from its text, so a NULL Id throws. The other text columns fall back to
            // an empty string instead.
            lineItemType.Id = int.Parse (reader["Id"].ToString ());
            // A NULL column comes back as DBNull rather than null, and DBNull.ToString() is an
            // empty string, so NULL maps to "" either way.
            lineItemType.Name = reader["Name"]?.ToString() ?? "";
            lineItemType.DisplayNameTranslationCSV = reader["TranslationText"]?.ToString() ?? "";
            lineItemType.InternalName = reader["InternalName"] ?.ToString() ?? "";
            lineItemType.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"], DateTime.MinValue, false);
            lineItemType.InternalNameOfTable = reader["InternalNameOfTable"]?.ToString() ?? "";

            return lineItemType;
        }
        #endregion
    }
}
