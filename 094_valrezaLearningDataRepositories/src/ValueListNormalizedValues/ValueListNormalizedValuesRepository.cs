/*
 * Stores normalized and sound-alike forms of value-list cells in one database table per value
 * list, named Value_{id}_NormalizedValues, and answers lookups and match searches against it.
 * Insert and update create the table and its indexes on first use through CreateTableIfNotExist.
 * Deletes and selects first call TableExists and, when the table is missing, do nothing or return
 * null. TableExists, CreateTable and DropTable share the ExistingTables cache of value-list ids
 * known to have a table, so repeated checks skip the database. Match searches build one UNION ALL
 * query per search item that joins the normalized rows to the value list's Value_{id} table, and
 * GetValueListNormalizedValuesFromReader maps every result set by column position.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.ValueListNormalizedValues;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.ValueListNormalizedValues;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Data.Repositories.ValueListNormalizedValues
{
    /// <summary>
    /// Every statement runs on the DBConnection inherited from RepositoryBase. Each instance keeps
    /// its own table cache, so separate instances each ask the database once per value list before
    /// caching a positive answer.
    /// </summary>
    public class ValueListNormalizedValuesRepository : RepositoryBase, IValueListNormalizedValuesRepository
    {
        /// <summary>
        /// Shared by all instances. The catch blocks below log the exception and then rethrow it,
        /// so callers still receive the original exception with its stack.
        /// </summary>
        protected static readonly ILog Log = LogManager.GetLogger(typeof (ValueListNormalizedValuesRepository));

        /// <summary>
        /// Value-list ids whose table this instance has seen or created. Only positive results are
        /// stored, and DropTable removes its id again. TableExists with ignoreLocalInfo set to true
        /// skips this list and asks the database directly.
        /// </summary>
        private List<int> ExistingTables { get; set; } = new List<int>();

        public ValueListNormalizedValuesRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// The entity must be new, meaning its Id is 0 or less, and valueListId must be positive.
        /// On success the generated identity is written back into the entity's Id.
        /// </summary>
        public void InsertValueListNormalizedValue(ValueListNormalizedValue valueListNormalizedValue, int valueListId)
        {
            if (valueListId <= 0) throw new InvalidOperationException("Parameter valueListId muss größer 0 sein.");
            if (valueListNormalizedValue == null) throw new ArgumentNullException("valueListNormalizedValue");
            if (valueListNormalizedValue.Id > 0) throw new InvalidOperationException("Ein NormalizedValue mit dieser Id existiert bereits");

            // Must run before the INSERT, because the first insert for a value list is what
            // creates its table and indexes.
            CreateTableIfNotExist(valueListId);

            try
            {
                // The batch ends with SELECT SCOPE_IDENTITY(), which returns the identity
                // generated in this scope. ExecuteScalar reads that value as the command's result.
                string queryString =
                    " INSERT " + GetTableName(valueListId) + " (ValueId, ColumnIdx, NormalizedValue, SoundExValue) " +
                    " VALUES (@ValueId, @ColumnIdx, @NormalizedValue, @SoundExValue); " +
                    " SELECT SCOPE_IDENTITY(); ";
                using (IDbCommand command = Statics.GetCommand(queryString, DBConnection))
                {
                    DbParameter idbParam = Database.GetDbParameter("ValueId", valueListNormalizedValue.ValueId, DBConnection.Connection);
                    command.Parameters.Add(idbParam);
                    idbParam = Database.GetDbParameter("ColumnIdx", valueListNormalizedValue.ColumnIdx, DBConnection.Connection);
                    command.Parameters.Add(idbParam);
                    idbParam = Database.GetDbParameter("NormalizedValue", valueListNormalizedValue.NormalizedValue, DBConnection.Connection);
                    command.Parameters.Add(idbParam);
                    idbParam = Database.GetDbParameter("SoundExValue", valueListNormalizedValue.SoundExValues, DBConnection.Connection);
                    command.Parameters.Add(idbParam);

                    // When the helper returns a parameter (the Oracle path), the new id arrives
                    // through that output parameter after a non-query execute. When it returns
                    // null, the id is read from the scalar result of the batch.
                    var oracleIdParam = Database.GetOracleOutputParameter(DBConnection.Connection);
                    int id;
                    if (oracleIdParam != null)
                    {
                        command.Parameters.Add(oracleIdParam);
                        command.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(oracleIdParam.Value);
                    }
                    else
                    {
                        id = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    }
                    // Set only after the insert succeeded, so a failed insert leaves the entity's
                    // Id at its previous value.
                    valueListNormalizedValue.Id = id;
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Inserts the items one by one in enumeration order, each through the single-item overload
        /// with its own checks. An exception stops the loop, and items before the failing one have
        /// already been sent to the database.
        /// </summary>
        public void InsertValueListNormalizedValue(IEnumerable<ValueListNormalizedValue> valueListNormalizedValueList, int valueListId)
        {
            foreach (var valueListNormalizedValue in valueListNormalizedValueList)
            {
                InsertValueListNormalizedValue(valueListNormalizedValue, valueListId);
            }
        }

        /// <summary>
        /// Overwrites all four data columns of the row whose Id matches the entity. The Id must be
        /// positive. If no row has that Id, the UPDATE affects zero rows and no error is raised.
        /// </summary>
        public void UpdateValueListNormalizedValue(ValueListNormalizedValue valueListNormalizedValue, int valueListId)
        {
            if (valueListId <= 0) throw new InvalidOperationException("Parameter valueListId muss größer 0 sein.");
            if (valueListNormalizedValue == null) throw new ArgumentNullException("valueListNormalizedValue");
            if (valueListNormalizedValue.Id <= 0) throw new InvalidOperationException("Ein NormalizedValue mit dieser Id existiert nicht");

            // Makes sure the table exists so the UPDATE does not fail on a value list that has no
            // table yet. On a freshly created table the statement simply matches nothing.
            CreateTableIfNotExist(valueListId);

            string queryString =
                " UPDATE " + GetTableName(valueListId) + " " +
                " SET ValueId = @ValueId , ColumnIdx = @ColumnIdx , NormalizedValue = @NormalizedValue , SoundExValue = @SoundExValue " +
                " WHERE Id = @Id; ";
            try
            {
                using (IDbCommand command = Statics.GetCommand(queryString, DBConnection))
                {
                    DbParameter idbParam = Database.GetDbParameter("ValueId", valueListNormalizedValue.ValueId, DBConnection.Connection);
                    command.Parameters.Add(idbParam);
                    idbParam = Database.GetDbParameter("ColumnIdx", valueListNormalizedValue.ColumnIdx, DBConnection.Connection);
                    command.Parameters.Add(idbParam);
                    idbParam = Database.GetDbParameter("NormalizedValue", valueListNormalizedValue.NormalizedValue, DBConnection.Connection);
                    command.Parameters.Add(idbParam);
                    idbParam = Database.GetDbParameter("SoundExValue", valueListNormalizedValue.SoundExValues, DBConnection.Connection);
                    command.Parameters.Add(idbParam);
                    idbParam = Database.GetDbParameter("Id", valueListNormalizedValue.Id, DBConnection.Connection);
                    command.Parameters.Add(idbParam);

                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Applies the single-item update to each item in order. The first exception ends the loop,
        /// and items already processed keep their changes.
        /// </summary>
        public void UpdateValueListNormalizedValue(IEnumerable<ValueListNormalizedValue> valueListNormalizedValueList, int valueListId)
        {
            foreach (var valueListNormalizedValue in valueListNormalizedValueList)
            {
                UpdateValueListNormalizedValue(valueListNormalizedValue, valueListId);
            }
        }

        /// <summary>
        /// Removes the normalized rows of every Value_{id} entry whose keyColumnName column matches
        /// one of keysToDelete for the given client. GetValueRowIds resolves each chunk of keys to
        /// value row ids, and the valueId overload deletes the normalized rows of each id. A
        /// missing table logs a warning and returns.
        /// </summary>
        public void DeleteValueListNormalizedValue(int clientId, int valueListId, string keyColumnName, string[] keysToDelete)
        {
            if (!TableExists(valueListId))
            {
                Log.Warn(string.Format("Table for ValueListId:{0} does not exist", valueListId));
                return;
            }

            // Keeps each IN list to at most 100 key parameters. For example, 250 keys give chunks
            // of 100, 100 and 50, so there are three lookup queries.
            var chunks = keysToDelete.Chunk(100).ToList();

            var total = 0;

            // Starting at MinValue makes the first deleted value print a progress line at once.
            // After that, lines are printed at most every 15 seconds.
            DateTime lastDbg = DateTime.MinValue;
            var watchDelete = new Stopwatch();
            watchDelete.Start();

            foreach (var chunk in chunks)
            {
                var chunkList = chunk.ToList();
                var toDelete = GetValueRowIds(clientId, valueListId, keyColumnName, chunkList);
                foreach (var valueToDelete in toDelete)
                {
                    // Returns the rows removed by the DELETE. One value row can own several
                    // normalized rows, one per column index, so total counts normalized rows.
                    var deletedCnt = DeleteValueListNormalizedValue(valueToDelete, valueListId);
                    
                    total += deletedCnt;

                    // Progress is printed to the console only in interactive sessions.
                    // Non-interactive processes skip this whole block.
                    if (Environment.UserInteractive)
                    {
                        try
                        {
                            DateTime now = DateTime.Now;
                            if (lastDbg.AddSeconds(15) < now)
                            {
                                // Remaining-time estimate: elapsed seconds per counted row,
                                // multiplied by the key count minus total. For example, 30 s
                                // elapsed, total 300 and 1000 keys give 30/300*700 = 70 s.
                                var avg = watchDelete.Elapsed.TotalSeconds/total*(keysToDelete.Length-total);
                                // An estimate that is not positive, for instance once total
                                // reaches the key count, is shown as "?".
                                var resttimestring = avg > 0 ? HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(avg) : "?";
                                Console.WriteLine($"DELETED ({total:N0}/{keysToDelete.Length:N0}) for ValueListId:{valueListId} by Client {clientId} - (Rest:{resttimestring})");
                                lastDbg = now;
                            }
                        }
                        catch (Exception e)
                        {
                            // Errors from progress output are logged and swallowed, so reporting
                            // never interrupts the delete loop.
                            Log.Error(e);
                        }
                    }
                }
                
                
            }            

            watchDelete.Stop();

        }

        /// <summary>
        /// Deletes every normalized row of one value row, across all column indexes, and returns
        /// the affected row count. Both ids must be positive. A missing table logs a warning and
        /// returns 0.
        /// </summary>
        public int DeleteValueListNormalizedValue(int valueId, int valueListId)
        {
            if (valueListId <= 0) throw new InvalidOperationException("Parameter valueListId muss größer 0 sein.");
            if (valueId <= 0) throw new InvalidOperationException("Parameter valueId muss größer 0 sein.");

            if (!TableExists(valueListId))
            {
                Log.Warn(string.Format("Table for ValueListId:{0} does not exist", valueListId));
                return 0;
            }
                

            string queryString =
                " DELETE " + GetTableName(valueListId) + " " +
                " WHERE ValueId = @ValueId; ";
            try
            {
                using (IDbCommand command = Statics.GetCommand(queryString, DBConnection))
                {
                    DbParameter idbParam = Database.GetDbParameter("ValueId", valueId, DBConnection.Connection);
                    command.Parameters.Add(idbParam);

                    var cnt = command.ExecuteNonQueryWithRetry();
                    return cnt;
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Deletes the single row with the entity's Id. Unlike the valueId overload, it returns
        /// without logging when the table is missing and reports no count.
        /// </summary>
        public void DeleteValueListNormalizedValue(ValueListNormalizedValue valueListNormalizedValue, int valueListId)
        {
            if (valueListId <= 0) throw new InvalidOperationException("Parameter valueListId muss größer 0 sein.");
            if (valueListNormalizedValue == null) throw new ArgumentNullException("valueListNormalizedValue");
            if (valueListNormalizedValue.Id <= 0) throw new InvalidOperationException("Ein NormalizedValue mit dieser Id existiert nicht");

            if (!TableExists(valueListId))
                return;

            string queryString =
                " DELETE " + GetTableName(valueListId) + " " +
                " WHERE Id = @Id; ";
            try
            {
                using (IDbCommand command = Statics.GetCommand(queryString, DBConnection))
                {
                    DbParameter idbParam = Database.GetDbParameter("Id", valueListNormalizedValue.Id, DBConnection.Connection);
                    command.Parameters.Add(idbParam);

                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Applies the single-item delete to each item in order, and the first exception stops the
        /// loop.
        /// </summary>
        public void DeleteValueListNormalizedValue(IEnumerable<ValueListNormalizedValue> valueListNormalizedValueList, int valueListId)
        {
            foreach (var valueListNormalizedValue in valueListNormalizedValueList)
            {
                DeleteValueListNormalizedValue(valueListNormalizedValue, valueListId);
            }
        }

        /// <summary>
        /// Returns the row with the given Id. The result is null both when the table is missing and
        /// when no row matches.
        /// </summary>
        public ValueListNormalizedValue SelectById(int id, int valueListId)
        {
            if (valueListId <= 0) throw new InvalidOperationException("Parameter valueListId muss größer 0 sein.");
            if (id <= 0) throw new InvalidOperationException("Parameter id muss größer 0 sein.");

            if (!TableExists(valueListId))
                return null;

            string queryString =
                " SELECT Id, ValueId, ColumnIdx, NormalizedValue, SoundExValue FROM " + GetTableName(valueListId) +
                "                             WHERE Id = @id                                               ";
            try
            {
                using (IDbCommand command = Statics.GetCommand(queryString, DBConnection))
                {
                    DbParameter idbParam = Database.GetDbParameter("Id", id, DBConnection.Connection);
                    command.Parameters.Add(idbParam);
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        // FirstOrDefault turns an empty result into null. Because Id is the
                        // identity primary key, at most one row can come back.
                        return GetValueListNormalizedValuesFromReader(reader).FirstOrDefault();
                    }
                }

            }
            catch (Exception exception)
            {
                Log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Returns the rows of one column index across all values. A columnIdx of 0 is valid. The
        /// result is null when the table is missing and an empty list when nothing matches.
        /// </summary>
        public ValueListNormalizedValueList SelectByColumnIdx(int columnIdx, int valueListId)
        {
            if (valueListId <= 0) throw new InvalidOperationException("Parameter valueListId muss größer 0 sein.");
            if (columnIdx < 0) throw new InvalidOperationException("Parameter columnIdx muss größer/gleich 0 sein.");

            if (!TableExists(valueListId))
                return null;

            string queryString =
                " SELECT Id, ValueId, ColumnIdx, NormalizedValue, SoundExValue " +
                " FROM " + GetTableName(valueListId) +
                "  WHERE ColumnIdx=@ColumnIdx ";
            try
            {
                using (IDbCommand command = Statics.GetCommand(queryString, DBConnection))
                {
                    DbParameter idbParam = Database.GetDbParameter("ColumnIdx", columnIdx, DBConnection.Connection);
                    command.Parameters.Add(idbParam);
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        return GetValueListNormalizedValuesFromReader(reader);
                    }
                }

            }
            catch (Exception exception)
            {
                Log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Returns the normalized rows of one value in one column, as a list. The result is null
        /// when the table is missing.
        /// </summary>
        public ValueListNormalizedValueList SelectByValueIdAndColumnIdx(int valueId, int columnIdx, int valueListId)
        {
            if (valueListId <= 0) throw new InvalidOperationException("Parameter valueListId muss größer 0 sein.");
            if (valueId <= 0) throw new InvalidOperationException("Parameter valueId muss größer 0 sein.");
            if (columnIdx < 0) throw new InvalidOperationException("Parameter columnIdx muss größer/gleich 0 sein.");

            if (!TableExists(valueListId))
                return null;

            string queryString =
                " SELECT Id, ValueId, ColumnIdx, NormalizedValue, SoundExValue " +
                " FROM " + GetTableName(valueListId) +
                "                               WHERE ValueId=@ValueId AND ColumnIdx=@ColumnIdx              ";

            try
            {
                using (IDbCommand command = Statics.GetCommand(queryString, DBConnection))
                {
                    DbParameter idbParam = Database.GetDbParameter("ValueId", valueId, DBConnection.Connection);
                    command.Parameters.Add(idbParam);
                    idbParam = Database.GetDbParameter("ColumnIdx", columnIdx, DBConnection.Connection);
                    command.Parameters.Add(idbParam);
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        return GetValueListNormalizedValuesFromReader(reader);
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Returns every normalized row of one value, across all its column indexes, or null when
        /// the table is missing.
        /// </summary>
        public ValueListNormalizedValueList SelectByValueId(int valueId, int valueListId)
        {
            if (valueListId <= 0) throw new InvalidOperationException("Parameter valueListId muss größer 0 sein.");
            if (valueId <= 0) throw new InvalidOperationException("Parameter valueId muss größer 0 sein.");

            if (!TableExists(valueListId))
                return null;

            string queryString =
                " SELECT Id, ValueId, ColumnIdx, NormalizedValue, SoundExValue " +
                " FROM " + GetTableName(valueListId) +
                "                               WHERE ValueId=@ValueId ";
            try
            {
                using (IDbCommand command = Statics.GetCommand(queryString, DBConnection))
                {
                    DbParameter idbParam = Database.GetDbParameter("ValueId", valueId, DBConnection.Connection);
                    command.Parameters.Add(idbParam);
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        return GetValueListNormalizedValuesFromReader(reader);
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Runs one query per search item and appends all the rows to a single list. Each row
        /// carries the SearchValueId of the text it matched and six organizational unit values.
        /// Items that match nothing add no rows. The result is null when the table is missing.
        /// </summary>
        public ValueListNormalizedValueList SelectMatchResults(ValueListNormalizedValueSearchValueList searchValues, IValueList valueList, OrganizationvalreZaRecognitionTarget recognitionTarget, int clientId)
        {
            if (valueList == null) throw new ArgumentNullException("valueList");
            if (searchValues == null) throw new ArgumentNullException("searchValues");

            if (!TableExists(valueList.Id))
                return null;

            var returnValue = new ValueListNormalizedValueList();

            try
            {

                foreach (var searchValueItem in searchValues)
                {
                    string queryString = GetSelectMatchResultCommand(searchValueItem, valueList, recognitionTarget, clientId);

                    using (IDbCommand command = Statics.GetCommand(queryString, DBConnection))
                    {
                        // Allows 60 seconds, because each query joins the normalized table with
                        // the value table once per search text.
                        command.CommandTimeout = 60;

                        // Parameter names NormalizedValue0, NormalizedValue1 and so on must follow
                        // the same enumeration of SearchValues that GetSelectMatchResultCommand
                        // uses for its placeholders. For example, two texts bind NormalizedValue0
                        // and NormalizedValue1.
                        var valueIndex = 0;
                        foreach (var searchValueText in searchValueItem.SearchValues)
                        {
                            // A null text is bound as an empty string, so it can only match rows
                            // whose normalized value is empty.
                            DbParameter idbParam = Database.GetDbParameter("NormalizedValue" + valueIndex, searchValueText.Text ?? string.Empty, DBConnection.Connection);
                            command.Parameters.Add(idbParam);
                            valueIndex++;
                        }

                        using (var reader = command.ExecuteReaderWithRetry())
                        {
                            // Both flags are set because the generated SELECT returns
                            // SearchValueId and then six organizational unit columns after the
                            // five base columns.
                            returnValue.AddRange(GetValueListNormalizedValuesFromReader(reader, true, true));
                        }
                    }
                }

            }
            catch (Exception exception)
            {
                Log.Error(exception);
                throw;
            }

            return returnValue;
        }

        private string GetSelectMatchResultCommand(ValueListNormalizedValueSearchValue searchValueItem, IValueList valueList, OrganizationvalreZaRecognitionTarget recognitionTarget, int clientId)
        {

            // Each result is the column's position in the value list, used below as the suffix of
            // a ValueN column. A negative result means the value list has no such column.
            int orgIndex2 = valueList.GetColumnIndex("ReceiverOrganizationalUnit2", true);
            int orgIndex3 = valueList.GetColumnIndex("ReceiverOrganizationalUnit3", true);
            int orgIndex4 = valueList.GetColumnIndex("ReceiverOrganizationalUnit4", true);
            int orgIndex5 = valueList.GetColumnIndex("ReceiverOrganizationalUnit5", true);
            int orgIndex6 = valueList.GetColumnIndex("ReceiverOrganizationalUnit6", true);
            int orgIndex7 = valueList.GetColumnIndex("ReceiverOrganizationalUnit7", true);


            // For these three targets, the third organizational unit slot is taken from the column
            // of type OrganizationalDisplayname instead of ReceiverOrganizationalUnit3.
            if (recognitionTarget == OrganizationvalreZaRecognitionTarget.Department ||
               recognitionTarget == OrganizationvalreZaRecognitionTarget.Position ||
               recognitionTarget == OrganizationvalreZaRecognitionTarget.Contact
              )
            {
                orgIndex3 = valueList.GetColumnIndex(Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.OrganizationalDisplayname);
            }
           

            // A missing column becomes the literal 0, so every branch keeps the same eleven
            // columns that UNION ALL and the reader need. For example, index 4 gives v.Value4 and
            // index -1 gives 0.
            string o2 = orgIndex2 >= 0 ? "v.Value" + orgIndex2 : "0";
            string o3 = orgIndex3 >= 0 ? "v.Value" + orgIndex3 : "0";
            string o4 = orgIndex4 >= 0 ? "v.Value" + orgIndex4 : "0";
            string o5 = orgIndex5 >= 0 ? "v.Value" + orgIndex5 : "0";
            string o6 = orgIndex6 >= 0 ? "v.Value" + orgIndex6 : "0";
            string o7 = orgIndex7 >= 0 ? "v.Value" + orgIndex7 : "0";


            var returnValue = new StringBuilder();
            var valueIndex = 0;

            foreach (var searchValueText in searchValueItem.SearchValues)
            {
                // The separator goes only between branches, so the first SELECT has nothing before
                // it.
                if (returnValue.Length > 0)
                {
                    returnValue.AppendLine(" UNION ALL ");
                }

                // The search text's Id is written into the SQL as a quoted literal, so each row
                // reports which text matched it. GetValueListNormalizedValuesFromReader parses
                // this column with Guid.Parse.
                returnValue.Append(string.Format(" SELECT vn.Id, vn.ValueId, vn.ColumnIdx, vn.NormalizedValue, vn.SoundExValue, SearchValueId = '{0}', ", searchValueText.Id));
                returnValue.Append(" OrganizationalUnit2 = " + o2 + ", OrganizationalUnit3 = " + o3 + ", OrganizationalUnit4 = " + o4 + ",");
                returnValue.Append(" OrganizationalUnit5 = " + o5 + ", OrganizationalUnit6 = " + o6 + ", OrganizationalUnit7 = " + o7 + " ");
                returnValue.Append(" FROM " + GetTableName(valueList.Id) + " vn ");
                // The join reaches the value list's own Value_{id} table. Its ValueN columns
                // supply the organizational units, and its ClientId column is used by the client
                // filter.
                returnValue.Append(string.Format(" JOIN Value_{0} v ON vn.ValueId = v.Id ", valueList.Id));
                returnValue.Append(" WHERE ");
                returnValue.Append(string.Format(" vn.ColumnIdx = {0} AND vn.NormalizedValue = @NormalizedValue{1}", searchValueItem.ColumnIdx, valueIndex));
                // Incremented together with each branch, so branch N refers to @NormalizedValueN,
                // which SelectMatchResults binds in the same order.
                valueIndex++;
                // A negative clientId leaves out the client filter. Otherwise, rows with no client
                // are returned for every client, together with that client's own rows.
                if (clientId >= 0)
                {
                    returnValue.Append(string.Format(" AND (v.[ClientId] IS NULL OR v.[ClientId] = '{0}')", clientId));
                }
            }

            return returnValue.ToString();
        }

         /// <summary>
         /// Doubles each single quote for use inside a T-SQL string literal, so it's becomes it''s.
         /// A null input is returned as null.
         /// </summary>
         static string MsSqlEscape(string input)
        {
            return input == null ? null : input.Replace("'", "''");
        }

        /// <summary>
        /// Maps rows by ordinal, so the query must select Id, ValueId, ColumnIdx, NormalizedValue
        /// and SoundExValue at positions 0 to 4. The optional columns follow from position 5:
        /// SearchValueId first, then six organizational units.
        /// </summary>
        protected ValueListNormalizedValueList GetValueListNormalizedValuesFromReader(IDataReader reader, bool readSearchValueId = false, bool readOrganizationalUnits = false)
        {
            var valuesList = new ValueListNormalizedValueList();
            while (reader.Read())
            {
                var valueNormalized = new ValueListNormalizedValue
                {
                    Id = reader.GetInt32(0),
                    ValueId = reader.GetInt32(1),
                    ColumnIdx = reader.GetInt32(2),
                    NormalizedValue = reader.GetString(3),
                    SoundExValues = reader.GetString(4),
                };

                // idx moves forward once per optional column read. With both flags set, position 5
                // is SearchValueId and positions 6 to 11 are the units. With only
                // readOrganizationalUnits set, the units start at 5.
                int idx = 5;

                if (readSearchValueId)
                {
                    // Guid.Parse throws FormatException for text that is not a GUID, and that
                    // exception ends the whole read.
                    valueNormalized.SearchValueId = Guid.Parse(reader.GetString(idx++));
                }

                if (readOrganizationalUnits)
                {
                    // The indexer plus ToString turns DBNull into an empty string and the literal
                    // 0 placeholder into "0". So an absent column shows as "0", while a NULL cell
                    // shows as "".
                    valueNormalized.OrgnisationalUnitCollection.OrgansiationalUnit2 = reader[idx++].ToString();
                    valueNormalized.OrgnisationalUnitCollection.OrgansiationalUnit3 = reader[idx++].ToString();
                    valueNormalized.OrgnisationalUnitCollection.OrgansiationalUnit4 = reader[idx++].ToString();
                    valueNormalized.OrgnisationalUnitCollection.OrgansiationalUnit5 = reader[idx++].ToString();
                    valueNormalized.OrgnisationalUnitCollection.OrgansiationalUnit6 = reader[idx++].ToString();
                    valueNormalized.OrgnisationalUnitCollection.OrgansiationalUnit7 = reader[idx++].ToString();
                }
               

                valuesList.Add(valueNormalized);
            }

            return valuesList;
        }

        /// <summary>
        /// Runs the synchronous check on the thread pool through Task.Run. It uses the same
        /// connection and table cache as the synchronous methods.
        /// </summary>
        public async Task<bool> TableExistsAsync(int valueListId)
        {
            bool exist = await Task.Run(() => TableExists(valueListId));
            return exist;
        }

        /// <summary>
        /// Thread-pool wrapper around CreateTable, with the same connection and cache.
        /// </summary>
        public async Task CreateTableAsync(int valueListId)
        {
            await Task.Run(() => CreateTable(valueListId));
        }

        /// <summary>
        /// Thread-pool wrapper around DropTable, with the same connection and cache.
        /// </summary>
        public async Task DropTableAsync(int valueListId)
        {
            await Task.Run(() => DropTable(valueListId));
        }

        /// <summary>
        /// Used by the insert and update paths. CreateTable repeats the existence check itself, so
        /// calling it directly also skips existing tables.
        /// </summary>
        public void CreateTableIfNotExist(int valueListId)
        {
            if (!TableExists(valueListId))
            {
                CreateTable(valueListId);
            }
        }

        /// <summary>
        /// Same as the id overload, using the Id of the given value list.
        /// </summary>
        public void CreateTableIfNotExist(IValueList valueList)
        {
            var valueListId = valueList.Id;
            if (!TableExists(valueListId))
            {
                CreateTable(valueListId);
            }
        }

        /// <summary>
        /// Checks the cache first unless ignoreLocalInfo is true. A negative answer is never
        /// cached, so a table created elsewhere is found on the next call.
        /// </summary>
        public bool TableExists(int valueListId, bool ignoreLocalInfo = false)
        {
            var tableName = string.Format("Value_{0}_NormalizedValues", valueListId);
            if (!ignoreLocalInfo && ExistingTables.Contains(valueListId))
            {
                return true;
            }

            var exist = Database.TableExists(tableName, DBConnection.Connection);
            if (exist)
            {
                AddToExistingTables(valueListId);
            }

            return exist;
        }

        /// <summary>
        /// Keeps the cache free of duplicate ids.
        /// </summary>
        private void AddToExistingTables(int valueListId)
        {
            if (ExistingTables.Contains(valueListId))
                return;

            ExistingTables.Add(valueListId);
        }

        private void RemoveFromExistingTables(int valueListId)
        {
            if (!ExistingTables.Contains(valueListId))
                return;

            ExistingTables.Remove(valueListId);
        }

        /// <summary>
        /// Queues the CREATE TABLE first, because the four index statements after it refer to the
        /// table. Each index statement is guarded by an IF NOT EXISTS check on sys.indexes.
        /// </summary>
        public void CreateTable(int valueListId)
        {
            if (TableExists(valueListId)) return;

            var commandText = new Queue<string>();

            commandText.Enqueue(GetCreateTableCommandText(valueListId));
            commandText.Enqueue(GetCreateNonClusteredIndexForColumnIfNotExistCommandText(string.Format("IX_Value_{0}_NormalizedValues_ColumnIdxNormalizedValueSoundEx", valueListId), "dbo", GetTableName(valueListId), new[] { "ColumnIdx", "NormalizedValue", "SoundExValue" }));
            commandText.Enqueue(GetCreateNonClusteredIndexForColumnIfNotExistCommandText(string.Format("IX_Value_{0}_NormalizedValues_NormalizedValue", valueListId), "dbo", GetTableName(valueListId), new[] { "NormalizedValue" }));
            commandText.Enqueue(GetCreateNonClusteredIndexForColumnIfNotExistCommandText(string.Format("IX_Value_{0}_NormalizedValues_SoundExValue", valueListId), "dbo", GetTableName(valueListId), new[] { "SoundExValue" }));
            commandText.Enqueue(GetCreateNonClusteredIndexForColumnIfNotExistCommandText(string.Format("IX_Value_{0}_NormalizedValues_ValueIdColumnIdx", valueListId), "dbo", GetTableName(valueListId), new[] { "ValueId", "ColumnIdx" }));

            // The cache is updated only after every queued statement has run. An exception from
            // any statement propagates and leaves the cache unchanged.
            ExecuteCommandTextsAsNonQuery(commandText);
            AddToExistingTables(valueListId);
        }

        /// <summary>
        /// Drops the named indexes first and then the table, and removes the id from the cache once
        /// all statements have run. Each index drop is guarded by IF EXISTS, so names that are not
        /// present are skipped.
        /// </summary>
        public void DropTable(int valueListId)
        {
            if (!TableExists(valueListId))
                return;

            Queue<string> commandText = new Queue<string>();

            commandText.Enqueue(GetDropIndexIfExistCommandText(string.Format("IX_Value_{0}_NormalizedValues_NormalizedValue", valueListId), "dbo", GetTableName(valueListId)));
            commandText.Enqueue(GetDropIndexIfExistCommandText(string.Format("IX_Value_{0}_NormalizedValues_SoundEx", valueListId), "dbo", GetTableName(valueListId)));
            commandText.Enqueue(GetDropIndexIfExistCommandText(string.Format("IX_Value_{0}_NormalizedValues_ValueIdColumnIdx", valueListId), "dbo", GetTableName(valueListId)));

            commandText.Enqueue(GetDropTableCommandText(valueListId));

            ExecuteCommandTextsAsNonQuery(commandText);
            RemoveFromExistingTables(valueListId);
        }

        #region Static CommandText members

        /// <summary>
        /// The single naming scheme for the per-value-list table. TableExists formats the same name
        /// inline.
        /// </summary>
        protected static string GetTableName(int valueListId)
        {
            return string.Format("Value_{0}_NormalizedValues", valueListId);
        }

        protected static string GetDropTableCommandText(int valueListId)
        {
            return "DROP TABLE [dbo].[" + GetTableName(valueListId) + "]";
        }

        /// <summary>
        /// Builds a T-SQL CREATE TABLE statement. NormalizedValue and SoundExValue are limited to
        /// 200 characters and may not be NULL. Id is an identity starting at 1 and is the clustered
        /// primary key.
        /// </summary>
        protected static string GetCreateTableCommandText(int valueListId)
        {
            string createTableCommand = "CREATE TABLE [dbo].[" + GetTableName(valueListId) + "](  \n" +
                                        "[Id] [int] IDENTITY(1,1) NOT NULL,  \n" +
                                        "[ValueId] [int] NOT NULL,  \n" +
                                        "[ColumnIdx] [int] NOT NULL,  \n" +
                                        "[NormalizedValue] [nvarchar](200) NOT NULL,  \n" +
                                        "[SoundExValue] [nvarchar](200) NOT NULL, " +
                                        string.Format(" \nCONSTRAINT [PK_Value_{0}_NormalizedValues] PRIMARY KEY CLUSTERED ", valueListId) +
                                        " \n([Id] ASC) WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF,  \n" +
                                        "ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]) ON [PRIMARY]; ";
            return createTableCommand;
        }

        public List<int> GetValueRowIds(int clientId, int valueListId, string keyColumnName, List<string> keysToDelete)
        {
            StringBuilder q = new StringBuilder();
            var ids = new List<int>();

            // WITH (NOLOCK) reads without taking shared locks, so the lookup does not wait for
            // concurrent writers to Value_{id}.
            q.AppendLine(string.Format("SELECT Id FROM Value_{0} WITH (NOLOCK)", valueListId));

            // Doubling a closing bracket escapes it inside the bracketed name. For example, a]b
            // becomes [a]]b].
            q.AppendLine("WHERE [" + keyColumnName.Replace("]", "]]") + "] IN (");

            for (var index = 0; index < keysToDelete.Count; index++)
            {
                if (index > 0)
                {
                    q.Append(",");
                }

                q.Append("@key" + index);
            }

            q.AppendLine(") AND ");

            // For this client id, rows are matched by ClientId IS NULL. Every other id is compared
            // through the @idx parameter.
            if (clientId == Client.ValbeNorlientId)
            {
                q.AppendLine(" ClientId IS NULL ");
            }
            else
            {
                q.AppendLine(" ClientId = @idx ");
            }

            // The SQL is adjusted for Oracle only after it is fully assembled, so the parameter
            // markers written above are converted together with the rest of the text.
            var queryString = Database.AdjustSqlCommandForOracle(q.ToString(), DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(queryString, DBConnection))
                {

                    DbParameter idbParam = Database.GetDbParameter("idx", clientId, DBConnection.Connection);
                    command.Parameters.Add(idbParam);

                    for (var index = 0; index < keysToDelete.Count; index++)
                    {
                        // Each value binds to its @keyN placeholder by the same index. A null key
                        // is bound as an empty string.
                        idbParam = Database.GetDbParameter("key" + index, keysToDelete[index] ?? string.Empty, DBConnection.Connection);
                        command.Parameters.Add(idbParam);
                    }

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var id = reader.GetInt32(0);
                            ids.Add(id);
                        }
                    }
                }
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                // Only SqlException is caught here. It is logged together with the full query text
                // and then rethrown, while other exceptions propagate without this log entry.
                Log.Error("Error " + ex.Message + " at " + queryString + " -- (" + ex.ToString() + ")");
                throw;
            }


            return ids;
        }

        /// <summary>
        /// Runs the queued statements in first-in, first-out order, each adjusted for Oracle and
        /// executed with retry. The queue empties as it goes, so after an exception it still holds
        /// the statements that did not run.
        /// </summary>
        protected void ExecuteCommandTextsAsNonQuery(Queue<string> commandTexts)
        {
            while (commandTexts.Count > 0)
            {
                var cmd = commandTexts.Dequeue();
                var commandText = Database.AdjustSqlCommandForOracle(cmd, this.DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(commandText, DBConnection))
                {
                    command.ExecuteNonQueryWithRetry();
                }
            }
        }

        /// <summary>
        /// Builds a T-SQL batch that drops the index only when sys.indexes lists that name for the
        /// table's OBJECT_ID.
        /// </summary>
        protected static string GetDropIndexIfExistCommandText(string indexName, string schemaName, string tableName)
        {
            return " \n" +
                   "IF EXISTS (SELECT                                                   \n" +
                   "            *                                                       \n" +
                   "        FROM sys.indexes                                            \n" +
                   "        WHERE name = '" + indexName + "'                                  \n" +
                   "        AND object_id = OBJECT_ID('[" + schemaName + "].[" + tableName + "]'))  \n" +
                   "BEGIN                                                               \n" +
                   "    DROP INDEX [" + indexName + "] ON [" + schemaName + "].[" + tableName + "];       \n" +
                   "END                                                                ";
        }

        /// <summary>
        /// Builds a guarded CREATE NONCLUSTERED INDEX with the columns in the given order. For
        /// example, ValueId and ColumnIdx become ValueId, ColumnIdx inside the parentheses, with a
        /// line break after the comma.
        /// </summary>
        protected static string GetCreateNonClusteredIndexForColumnIfNotExistCommandText(string indexName,
            string schemaName, string tableName,
            string[] idxColumnNames,
            string[] includeColumnNames = null)
        {
            const string defaultSettings = " STATISTICS_NORECOMPUTE = OFF," +
                                           " IGNORE_DUP_KEY = OFF," +
                                           " ALLOW_ROW_LOCKS = ON," +
                                           " ALLOW_PAGE_LOCKS = ON";

            var result = new StringBuilder();

            result.AppendLine(" IF NOT EXISTS (SELECT                                                  ");
            result.AppendLine("             *                                                      ");
            result.AppendLine("         FROM sys.indexes                                           ");
            result.AppendLine("         WHERE name = '" + indexName + "'                                 ");
            result.AppendLine("         AND object_id = OBJECT_ID('[" + schemaName + "].[" + tableName + "]')) ");
            result.AppendLine(" BEGIN                                                              ");
            result.AppendLine(" CREATE NONCLUSTERED INDEX  " + indexName + " ON " + schemaName + "." + tableName + " ");
            result.AppendLine(" ( ");
            for (int i = 0; i < idxColumnNames.Length; i++)
            {
                if (i > 0)
                {
                    result.AppendLine(",");
                }

                result.Append(idxColumnNames[i]);
            }

            // Ends the last column's line before the closing parenthesis and the WITH options.
            result.AppendLine("");

            result.AppendLine(" ) WITH(" + defaultSettings + ") " + "ON [PRIMARY]; ");

            result.AppendLine(" END                                                                ");

            return result.ToString();
        }
        #endregion
    }
}
