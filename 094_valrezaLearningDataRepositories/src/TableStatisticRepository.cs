/*
 * Computes per-table recognition counts for a set of documents and stores per-document comparisons
 * between a table column sum and a reference field sum. GetStatisticOverviewDatasForTables groups
 * the archive ids by doctype, loads the table configuration rows for the supplier plus the rows
 * with no supplier, and loads the doctype-to-table assignments. It then filters the tables for
 * each doctype, reads the stored RecognizedLineItemStatistic row for every table and document, and
 * counts a row when its two sums lie within the tolerance. InsertOrUpdateTableResult writes those
 * rows: GetOrCreate loads or builds the row, and InsertOrUpdate picks Insert or Update from its
 * Id. Insert, Update, both deletes and Get log any exception and rethrow it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.ValueObjects.UIClasses;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// All commands are built on the connection that RepositoryBase exposes as DBConnection, which
    /// comes from the unit of work passed to the constructor.
    /// </summary>
    public class TableStatisticRepository : RepositoryBase, ITableStatisticRepository
    {
        #region Public Methods and Operators

        /// <summary>
        /// Shared by every instance; the database methods write an exception here before rethrowing
        /// it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(TableStatisticRepository));
        #region Constructors and Destructors

        public TableStatisticRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        #endregion

        /// <summary>
        /// Returns one entry per table id, merged across doctype groups. Example: archive ids A and
        /// B map to doctype 5, and C has no doctype row, so it goes to group -1. If table 7 passes
        /// the filter for both groups, its single entry gets DocumentCount 3. RecognizedCount is
        /// the number of those three documents whose stored row passes CountAsRecognized with the
        /// tolerance given here. The Recognized flag saved in the database is not read.
        /// </summary>
        public List<StatisticOverviewData> GetStatisticOverviewDatasForTables(
            List<LineItemTable> tablesForStatistic, List<string> archiveIds, int supplierId, decimal tolerance)
        {
            List<StatisticOverviewData> tablesStatisticOverview = new List<StatisticOverviewData>();
            // Archive ids with no doctype row are gathered under key -1, so they are still
            // counted.
            Dictionary<int, List<string>> groupedArchiveIds = GetArchiveIdsGroupedByDoctype(archiveIds);
            Dictionary<int, List<TablesStatisticConfiguration>> ignoredFieldsByFieldId =
                GetLineItemStatistics(supplierId);
            Dictionary<int, List<int>> doctypeTables = GetDoctypeTables();
            foreach (KeyValuePair<int, List<string>> kvp in groupedArchiveIds)
            {

                // The filter runs once per doctype group because both the doctype assignments and
                // the doctype-specific configuration rows can differ between groups.
                List<LineItemTable> filteredTables = SortOutTables(kvp.Key, ignoredFieldsByFieldId, tablesForStatistic, doctypeTables);
                if (!filteredTables.Any())
                {
                    continue;
                }
                List<string> archiveArchiveIds = kvp.Value;
                foreach (LineItemTable lineItemTable in filteredTables)
                {
                    StatisticOverviewData statisticOverviewData = new StatisticOverviewData();
                    // The lookup lets a table reached from several doctype groups add to one entry
                    // instead of producing duplicates.
                    StatisticOverviewData foundCandidate = tablesStatisticOverview.FirstOrDefault(c => c.TableId == lineItemTable.Id);
                    if (foundCandidate != null)
                    {
                        statisticOverviewData = foundCandidate;
                    }
                    else
                    {
                        statisticOverviewData.RecognizedCount = 0;
                    }
                    statisticOverviewData.DisplayName = lineItemTable.DisplayName;
                    statisticOverviewData.InternalName = lineItemTable.InternalName;
                    statisticOverviewData.TableId = lineItemTable.Id;
                    // FieldId and DoctypeId stay 0 because the entry is table-level and can sum
                    // documents from several doctypes.
                    statisticOverviewData.FieldId = 0;
                    statisticOverviewData.DoctypeId = 0;
                    // DocumentCount grows even for documents that have no stored row, so they
                    // count as not recognized.
                    statisticOverviewData.DocumentCount += archiveArchiveIds.Count;
                    foreach (string archiveId in archiveArchiveIds)
                    {
                        // Each table and document costs one query. A missing row gives null, and
                        // CountAsRecognized treats null as not recognized.
                        RecognizedLineItemStatistic lineItemStatistic = Get(lineItemTable.Id, archiveId);
                        bool countRecognized = CountAsRecognized(lineItemStatistic, tolerance);
                        if (countRecognized)
                        {
                            statisticOverviewData.RecognizedCount++;
                        }
                    }
                    // Entries found by the lookup were changed in place and are already in the
                    // list.
                    if (foundCandidate == null)
                    {
                        tablesStatisticOverview.Add(statisticOverviewData);
                    }
                }
            }
            return tablesStatisticOverview;
        }

        /// <summary>
        /// Decides which tables apply to one doctype. If the doctype has assignment rows, only
        /// tables listed for it pass, while a doctype with no rows, such as -1 unless it appears in
        /// DoctypeTables, keeps every table. A table with no configuration rows is kept. Otherwise
        /// four lists are tried in turn, and the first one with exactly one row decides, keeping
        /// the table unless that row has IgnoreForStatistic set. If none decides, the first row of
        /// the list decides.
        /// </summary>
        private List<LineItemTable> SortOutTables(int doctypeId,
            Dictionary<int, List<TablesStatisticConfiguration>> ignoredFieldsByFieldId,
            List<LineItemTable> tablesForStatistic, Dictionary<int, List<int>> doctypeTables)
        {
            List<LineItemTable> ret = new List<LineItemTable>();
            foreach (LineItemTable i in tablesForStatistic)
            {
                // A missing key or an empty list means no restriction for this doctype.
                if (doctypeTables.ContainsKey(doctypeId) && doctypeTables[doctypeId].Count > 0)
                {
                    if (!doctypeTables[doctypeId].Contains(i.Id))
                    {
                        continue;
                    }
                }
                if (!ignoredFieldsByFieldId.ContainsKey(i.Id))
                {
                    ret.Add(i);
                    continue;
                }
                List<TablesStatisticConfiguration> configList = ignoredFieldsByFieldId[i.Id];
                if (configList.Count == 0)
                {
                    ret.Add(i);
                    continue;
                }
                
                List<TablesStatisticConfiguration> lastsupplierFirst = configList;
                // The first list is all rows for the table. A table with exactly one row is
                // decided by it whatever its supplier or doctype.
                if (CheckListForIgnoredField(lastsupplierFirst, ret, i))
                {
                    continue;
                }

                // Supplier-specific row for this doctype. The loaded rows hold either this
                // supplier's id or no supplier, so SupplierId > 0 picks this supplier's rows when
                // its id is positive, and a null SupplierId fails the comparison.
                lastsupplierFirst = configList.Where(c => c.SupplierId > 0 && c.DoctypeId > 0 && c.DoctypeId == doctypeId).ToList();
                if (CheckListForIgnoredField(lastsupplierFirst, ret, i))
                {
                    continue;
                }

                // Supplier-specific row that is tied to no doctype (null or below 1).
                lastsupplierFirst = configList.Where(c => c.SupplierId > 0 && (c.DoctypeId < 1 || !c.DoctypeId.HasValue)).ToList();
                if (CheckListForIgnoredField(lastsupplierFirst, ret, i))
                {
                    continue;
                }

                // Any row for this doctype, including rows with no supplier.
                lastsupplierFirst = configList.Where(c => c.DoctypeId > 0 && c.DoctypeId == doctypeId).ToList();
                if (CheckListForIgnoredField(lastsupplierFirst, ret, i))
                {
                   continue;    
                }

                // This point is reached only when every list held zero or several rows, for
                // example two rows for the same doctype. The first row in read order then decides.
                // The list is never empty here, because an empty list returned earlier.
                if (configList.Count > 0)
		        {
		            if (!configList[0].IgnoreForStatistic)
		            {
		                ret.Add(i);
		            }
		        }
		    }
            return ret;
        }

        /// <summary>
        /// Returns true when the list decides the table, which is when it holds exactly one row.
        /// The table is added to ret only if that row is not ignored. Zero or several rows return
        /// false, so the caller tries the next, broader list.
        /// </summary>
        private static bool CheckListForIgnoredField(List<TablesStatisticConfiguration> listToCheck, List<LineItemTable> ret, LineItemTable i)
        {
            if (listToCheck.Count == 1 && !listToCheck[0].IgnoreForStatistic)
            {
                ret.Add(i);
                return true;
            }
            if (listToCheck.Count == 1 && listToCheck[0].IgnoreForStatistic)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the configuration rows that apply to the supplier, meaning its own rows and the
        /// rows with a null SupplierId, and groups them by TableId. The key is a table id, whatever
        /// the variable name in the caller says.
        /// </summary>
        private Dictionary<int, List<TablesStatisticConfiguration>> GetLineItemStatistics(int supplierId)
        {
            Dictionary<int, List<TablesStatisticConfiguration>> ret = new Dictionary<int, List<TablesStatisticConfiguration>>();

            string sql =
                "SELECT * FROM TablesStatisticConfiguration WHERE SupplierId = @supplierIdx or SupplierId is null";
            using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection.Connection))
            {
                DbParameter param = Database.GetDbParameter("supplierIdx", supplierId, DBConnection.Connection);
                cmd.Parameters.Add(param);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        TablesStatisticConfiguration statisticEntry = TablesStatisticConfigurationRepository.GetTablesStatisticConfigurationFromReader(reader);

                        // A table can have several rows, for example one per doctype and one per
                        // supplier, so each key holds a list.
                        if (!ret.ContainsKey(statisticEntry.TableId)) ret.Add(statisticEntry.TableId, new List<TablesStatisticConfiguration>());
                        ret[statisticEntry.TableId].Add(statisticEntry);
                    }
                }
            }

            return ret;
        }


        /// <summary>
        /// Loads every doctype-to-table assignment, grouped by doctype. SortOutTables treats a
        /// doctype with no key as having no restriction.
        /// </summary>
        private Dictionary<int, List<int>> GetDoctypeTables()
        {
            Dictionary<int, List<int>> ret = new Dictionary<int, List<int>>();

            string sql =
                "SELECT DoctypeId,TableId FROM DoctypeTables;";
            using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection.Connection))
            {

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        int doctypeId = reader.GetFromReader<int>("DoctypeId");
                        int tableId = reader.GetFromReader<int>("TableId");

                        if (!ret.ContainsKey(doctypeId)) ret.Add(doctypeId, new List<int>());
                        ret[doctypeId].Add(tableId);
                    }
                }
            }

            return ret;
        }

        

        /// <summary>
        /// Maps each doctype id to the archive ids that LearningToolDoctypes assigns to it. An
        /// archive id that appears there under two doctypes lands in both groups, and the caller
        /// then counts it twice.
        /// </summary>
        private Dictionary<int, List<string>> GetArchiveIdsGroupedByDoctype(List<string> archiveIds)
        {
            Dictionary<int, List<string>> idsByDoctypes = new Dictionary<int, List<string>>();

            // The ids are written into the IN list as literals rather than parameters. Each single
            // quote is doubled so that a quote inside an id stays within its literal.
            string doctypeSql = "SELECT * FROM LearningToolDoctypes WHERE ArchiveId in ('" + string.Join("','", archiveIds.Select(id => id == null ? null : id.Replace("'", "''"))) + "')";
            using (IDbCommand cmd = Statics.GetCommand(doctypeSql, DBConnection.Connection))
            {
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        int doctypeId = reader.GetFromReader<int>("DoctypeId");
                        if (!idsByDoctypes.ContainsKey(doctypeId)) idsByDoctypes.Add(doctypeId, new List<string>());
                        idsByDoctypes[doctypeId].Add(reader.GetFromReader<string>("ArchiveId"));
                    }
                }
            }

            // Any requested id that the query did not return goes to group -1. Each check scans
            // every group collected so far.
            foreach (string archiveId in archiveIds)
            {
                if (idsByDoctypes.SelectMany(c => c.Value).All(c => c != archiveId))
                {
                    if (!idsByDoctypes.ContainsKey(-1)) idsByDoctypes.Add(-1, new List<string>());
                    idsByDoctypes[-1].Add(archiveId);
                }
            }

            return idsByDoctypes;
        }


        /// <summary>
        /// True only when the row exists, both sums are present, and their absolute difference is
        /// strictly below the tolerance. Example: ColumnSum 100.00, FieldSum 100.004 and tolerance
        /// 0.01 give a difference of 0.004, which counts as recognized. With a tolerance of 0, no
        /// row ever counts.
        /// </summary>
        private static bool CountAsRecognized(RecognizedLineItemStatistic recognizedLineItemStatistic, decimal tolerance)
        {
            bool countRecognized = recognizedLineItemStatistic != null && recognizedLineItemStatistic.ColumnSum.HasValue && recognizedLineItemStatistic.FieldSum.HasValue && Math.Abs(recognizedLineItemStatistic.ColumnSum.Value - recognizedLineItemStatistic.FieldSum.Value) < tolerance;
            return countRecognized;
        }

        /// <summary>
        /// Overwrites the reference ids and both sums on the existing row for this table and
        /// document, or on a new row. It stores Recognized computed with this call's tolerance,
        /// then inserts or updates depending on whether the row was found.
        /// </summary>
        public void InsertOrUpdateTableResult(string archiveId, int tableId, int referenceFieldId, decimal? referenceFieldSum, int refenceColumnId, decimal? tableColumnSum, decimal tolerance)
        {

            RecognizedLineItemStatistic lineItemStatistic = GetOrCreate(tableId, archiveId);
            lineItemStatistic.ReferenceSumFieldId = referenceFieldId;
            lineItemStatistic.FieldSum = referenceFieldSum;
            lineItemStatistic.ReferenceSumColumnId = refenceColumnId;
            lineItemStatistic.ColumnSum = tableColumnSum;
            lineItemStatistic.Recognized = CountAsRecognized(lineItemStatistic, tolerance);
            InsertOrUpdate(lineItemStatistic);
        }
        #region Databases Intercation

        /// <summary>
        /// The parameter names match the placeholders shared by Insert and Update, and Update adds
        /// its id parameter on its own. LastChangeOn is the local time when the parameters are
        /// built.
        /// </summary>
        private IEnumerable<DbParameter> GetFieldInsertOrUpdateParameters(RecognizedLineItemStatistic statisticEntry)
        {
            List<DbParameter> ret = new List<DbParameter>();

            DateTime clientTime = DateTime.Now;
            DbParameter idParameter = Database.GetDbParameter("lastChangeOn", clientTime, DBConnection.Connection);
            ret.Add(idParameter);
            idParameter = Database.GetDbParameter("TableId", statisticEntry.TableId, DBConnection.Connection);
            ret.Add(idParameter);
            idParameter = Database.GetDbParameter("ArchiveId", statisticEntry.ArchiveId, DBConnection.Connection);
            ret.Add(idParameter);
            idParameter = Database.GetDbParameter("ReferenceSumColumnId", statisticEntry.ReferenceSumColumnId, DBConnection.Connection);
            ret.Add(idParameter);
            idParameter = Database.GetDbParameter("ReferenceSumFieldId", statisticEntry.ReferenceSumFieldId, DBConnection.Connection);
            ret.Add(idParameter);
            idParameter = Database.GetDbParameter("FieldSum", statisticEntry.FieldSum, DBConnection.Connection);
            ret.Add(idParameter);
            idParameter = Database.GetDbParameter("ColumnSum", statisticEntry.ColumnSum, DBConnection.Connection);
            ret.Add(idParameter);
            idParameter = Database.GetDbParameter("Recognized", statisticEntry.Recognized, DBConnection.Connection);
            ret.Add(idParameter);
            return ret;
        }


        /// <summary>
        /// Writes a new row and assigns the generated identity to the passed entity. A later
        /// InsertOrUpdate on the same object therefore goes to Update.
        /// </summary>
        public void Insert(RecognizedLineItemStatistic statisticEntry)
        {
            if (statisticEntry == null) throw new ArgumentNullException("statisticEntry");

            int newId = 0;
            string sql = "INSERT INTO RecognizedLineItemStatisic" +
                         "(TableId,ArchiveId,ReferenceSumColumnId,ReferenceSumFieldId,LastChangeOn,FieldSum,ColumnSum,Recognized)" +
                         " VALUES " +
                         "(@TableId,@ArchiveId,@ReferenceSumColumnId,@ReferenceSumFieldId,@lastChangeOn,@FieldSum,@ColumnSum,@Recognized);" +
                         "SELECT scope_Identity();";
            // The statement is run through AdjustSqlCommandForOracle, and the id is then read
            // either from an output parameter or from the scalar that SELECT scope_Identity()
            // returns.
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    IEnumerable<DbParameter> woParams = GetFieldInsertOrUpdateParameters(statisticEntry);
                    foreach (DbParameter param in woParams)
                    {
                        cmd.Parameters.Add(param);
                    }
                    // get return value: MS SQL returns it automatically, for Oracle an output parameter is set
                    DbParameter outputParameter = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (outputParameter != null)
                    {
                        cmd.Parameters.Add(outputParameter);
                        cmd.ExecuteNonQueryWithRetry();
                        newId = Convert.ToInt32(outputParameter.Value);
                    }
                    else
                    {
                        newId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }
                    statisticEntry.Id = newId;
                }
            }
			
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }




        /// <summary>
        /// Overwrites every column of the row with the entity's Id, including TableId and
        /// ArchiveId, so those can be changed as well.
        /// </summary>
        public void Update(RecognizedLineItemStatistic statisticEntry)
        {

            // check id for valid values
            if (statisticEntry == null) throw new ArgumentNullException("statisticEntry");
            // A non-positive Id, such as the 0 that GetOrCreate gives a new entity, is rejected
            // here. Such entities have to go through Insert.
            if (statisticEntry.Id <= 0) throw new ArgumentNullException("id");

            string sql =
                "UPDATE RecognizedLineItemStatisic " +
                "SET TableId=@TableId,ArchiveId=@ArchiveId,ReferenceSumColumnId=@ReferenceSumColumnId,ReferenceSumFieldId=@ReferenceSumFieldId,LastChangeOn=@lastChangeOn,FieldSum=@FieldSum,ColumnSum=@ColumnSum,Recognized=@Recognized " +
                "WHERE Id=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

           

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    IEnumerable<DbParameter> woParams = GetFieldInsertOrUpdateParameters(statisticEntry);
                    foreach (DbParameter param in woParams)
                    {
                        cmd.Parameters.Add(param);
                    }

                    DbParameter idParameter = Database.GetDbParameter("id", statisticEntry.Id, DBConnection.Connection);
                    cmd.Parameters.Add(idParameter);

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
        /// Removes one row by Id and returns the number of rows the database reports as affected.
        /// </summary>
        public int Delete(RecognizedLineItemStatistic recognizedLineItemStatistic)
        {
            // check id for valid values
            if (recognizedLineItemStatistic == null) throw new ArgumentNullException("recognizedLineItemStatistic");
            if (recognizedLineItemStatistic.Id <= 0) throw new ArgumentNullException("id");

            try
            {
                string sql = "DELETE FROM RecognizedLineItemStatisic " + "WHERE Id=@id;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter idParameter = Database.GetDbParameter("id", recognizedLineItemStatistic.Id,DBConnection.Connection);
                    cmd.Parameters.Add(idParameter);

                    return cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Removes the stored results of every table for one document and returns the number of
        /// affected rows. An archive id that is blank or only whitespace is rejected before any
        /// query runs.
        /// </summary>
        public int DeleteResultsForDocument(string archiveId)
        {
            // check id for valid values
            if (string.IsNullOrWhiteSpace(archiveId)) throw new ArgumentNullException("archiveId");

            try
            {
                string sql = "DELETE FROM RecognizedLineItemStatisic " + "WHERE ArchiveId=@archiveId;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter idParameter = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(idParameter);

                    return cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// An Id above 0 means the entity was read from or already written to the database. Any
        /// other Id leads to an insert.
        /// </summary>
        public void InsertOrUpdate(RecognizedLineItemStatistic tablesStatisticConfiguration)
        {
            if (tablesStatisticConfiguration.Id > 0)
            {
                Update(tablesStatisticConfiguration);
            }
            else
            {
                Insert(tablesStatisticConfiguration);
            }
        }

        /// <summary>
        /// Returns the stored row when there is one. Otherwise it returns an unsaved entity with Id
        /// 0 and only TableId and ArchiveId set, so InsertOrUpdate will insert it.
        /// </summary>
        private RecognizedLineItemStatistic GetOrCreate(int tableId, string archiveId)
        {
            RecognizedLineItemStatistic configurationForDB = Get(tableId, archiveId);
            if (configurationForDB == null)
            {
                configurationForDB = new RecognizedLineItemStatistic(0);
                configurationForDB.TableId = tableId;
                configurationForDB.ArchiveId = archiveId;
            }
            return configurationForDB;
        }

        
        /// <summary>
        /// Returns the row for one table and document, or null when there is none. The arguments
        /// are checked before the query runs.
        /// </summary>
        public RecognizedLineItemStatistic Get(int tableId, string archiveId)
        {
            if (tableId <= 0) throw new ArgumentOutOfRangeException("tableId", tableId, "TableId should be greater 0");
            if (string.IsNullOrWhiteSpace(archiveId)) throw new ArgumentNullException("archiveId", "ArchiveId can not be empty");

            string sql =
                "SELECT * FROM RecognizedLineItemStatisic WITH (NOLOCK) WHERE TableId=@tableId AND ArchiveId=@archiveId;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter tableIdParameter = Database.GetDbParameter("tableId", tableId,DBConnection.Connection);
                    cmd.Parameters.Add(tableIdParameter);
                    tableIdParameter = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(tableIdParameter);


                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        // Only the first row is mapped. Any further rows with the same TableId and
                        // ArchiveId are ignored.
                        if (reader.Read())
                        {
                            RecognizedLineItemStatistic fieldStatisticCandidate =
                                 GetRecognizedLineItemStatisticFromReader(reader);
                            return fieldStatisticCandidate;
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

        public RecognizedLineItemStatistic GetRecognizedLineItemStatisticFromReader(IDataReader readerIn)
        {
            // A missing LastChangeOn value would make .GetDateTime throw, so the IDataReaderExtender is used.
            // It would return DateTime.MinValue for a missing value, so blnReturnNull is set to true (last parameter).
            IDataReaderExtender reader = new IDataReaderExtender(readerIn, true);

            RecognizedLineItemStatistic ret = null;
            // Id
            ret = new RecognizedLineItemStatistic(Convert.ToInt32(reader["Id"]));

            ret.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"], DateTime.MinValue);
            object objValue = reader["ArchiveId"];
            // A database null, or a value the extender gives back as null, maps to null for
            // ArchiveId and to 0 for TableId.
            ret.ArchiveId = !(objValue == null || objValue == DBNull.Value)
                                ? objValue.ToString()
                                : null;
            objValue = reader["TableId"];
            ret.TableId = !(objValue == null || objValue == DBNull.Value)
                                ? Convert.ToInt32(objValue.ToString())
                                          : 0;
            objValue = reader["ReferenceSumFieldId"];
            // The nullable id and sum columns keep null for a database null, so CountAsRecognized
            // can tell a missing sum from a sum of zero.
            ret.ReferenceSumFieldId = !(objValue == null || objValue == DBNull.Value)
                                          ? Convert.ToInt32(objValue.ToString())
                                          : (int?)null;
            objValue = reader["FieldSum"];
            ret.FieldSum = !(objValue == null || objValue == DBNull.Value)
                            ? Convert.ToDecimal(objValue.ToString())
                                          : (decimal?)null;
            objValue = reader["ReferenceSumColumnId"];
            ret.ReferenceSumColumnId = !(objValue == null || objValue == DBNull.Value)
                                           ? Convert.ToInt32(objValue.ToString())
                                                      : (int?)null;
            objValue = reader["ColumnSum"];
            ret.ColumnSum = !(objValue == null || objValue == DBNull.Value)
                            ? Convert.ToDecimal(objValue.ToString())
                                          : (decimal?)null;
            objValue = reader["Recognized"];
            // A null Recognized column reads as false.
            ret.Recognized = objValue != null && objValue != DBNull.Value && Convert.ToBoolean(objValue.ToString());
            return ret;
        }

        #endregion
        #endregion
    }
}
