/*
 * Reads and writes trained line item rows in the TrainedLineItemData table, plus a parallel
 * proposal table chosen by an isProposal flag, over the connection that RepositoryBase takes from
 * the unit of work. Each method builds its SQL and passes it through
 * Database.AdjustSqlCommandForOracle. It then binds parameters through Database.GetDbParameter and
 * runs the command with the retry helpers. Every read of full rows goes through one private mapper
 * that turns a reader row into a TrainedLineItem and stores NULL foreign keys as -1. Insert and
 * update turn non-positive ids back into NULL, and the serialized Data blob round-trips through
 * ToByteArray and CoreExtensions.ToObject. Insert writes the new identity back onto the caller's
 * object, and Refresh reloads an object's fields from its stored row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.Data;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;

namespace valreza.Learning.Data.Repositories.LineItems
{
    /// <summary>
    /// All commands run on the shared DBConnection from the unit of work, so calls take part in
    /// whatever connection and transaction scope that unit of work holds.
    /// </summary>
    public class TrainedLineItemRepository : RepositoryBase, ITrainedLineItemRepository
    {
        /// <summary>
        /// Static and shared by all instances; it logs warnings from the mapper and errors from the
        /// write methods before they rethrow.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (TrainedLineItemRepository));
        /// <summary>
        /// Per-instance lock taken only by the two count methods, so it serializes those calls on
        /// one repository instance and nothing else.
        /// </summary>
        private readonly object _lock = new object();

        public TrainedLineItemRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        /// <summary>
        /// Will return a dictionary where the key is the TrainedLineItemSetId and the value 
        /// and the value is a list of TrainedLineItems.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private Dictionary<int, List<TrainedLineItem>> GetTrainedLineItemsGroupedBySet(IDataReader reader)
        {
            // Keyed by set id; a line item linked to two sets comes back as two separate
            // TrainedLineItem objects, one in each set's list.
            Dictionary<int, List<TrainedLineItem>> dictionary = new Dictionary<int, List<TrainedLineItem>>();
            while (reader.Read())
            {
                // Holds the TrainedLineItemSetId column from the join, not the line item's own Id.
                int trainedLineItemId = int.Parse(reader["TrainedLineItemSetId"].ToString());
                TrainedLineItem trainedLineItem = CreateTrainedLineItemFromReader(reader);
                // The mapper does not read the set column, so it is copied onto the item here.
                trainedLineItem.TrainedLineItemSetId = trainedLineItemId;
                // The first row for a set creates its list; rows with set ids 7, 7, 9 give key 7
                // with two items and key 9 with one.
                if (!dictionary.ContainsKey(trainedLineItemId))
                    dictionary.Add(trainedLineItemId, new List<TrainedLineItem>());

                dictionary[trainedLineItemId].Add(trainedLineItem);

            }
            return dictionary;
        }

        /// <summary>
        /// Maps every remaining row in reader order; no rows gives an empty list, never null.
        /// </summary>
        private List<TrainedLineItem> GetTrainedLineItems(IDataReader reader)
        {
            List<TrainedLineItem> list = new List<TrainedLineItem>();
            while (reader.Read())
            {
                TrainedLineItem trainedLineItem = CreateTrainedLineItemFromReader(reader);
                list.Add(trainedLineItem);
            }
            return list;
        }

        /// <summary>
        /// Only the first row is mapped; the loop returns on its first pass, and no rows gives
        /// null.
        /// </summary>
        private TrainedLineItem GetTrainedLineItem(IDataReader reader)
        {
            while (reader.Read())
            {
                TrainedLineItem trainedLineItem = CreateTrainedLineItemFromReader(reader);
                return trainedLineItem;
            }
            return null;
        }

        /// <summary>
        /// Id, TableId and FileId are parsed from their string form, so a NULL there becomes an
        /// empty string and int.Parse throws FormatException; these columns must be non-null.
        /// </summary>
        private TrainedLineItem CreateTrainedLineItemFromReader(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            TrainedLineItem trainedLineItem = new TrainedLineItem();
            trainedLineItem.Id = int.Parse(reader["Id"].ToString());
            trainedLineItem.TableId = int.Parse(reader["TableId"].ToString());
            trainedLineItem.FileId = int.Parse(reader["FileId"].ToString());
            // A NULL ReleaseId becomes -1; insert and update send any non-positive ReleaseId as
            // NULL, so -1 round-trips back to NULL.
            trainedLineItem.ReleaseId = (reader["ReleaseId"] != null && reader["ReleaseId"].GetType() != typeof(DBNull)) ? int.Parse(reader["ReleaseId"].ToString()) : -1;

            // The Data blob is deserialized and cast to TrainedLineItemData, the reverse of the
            // ToByteArray call used when writing; a blob of another type fails the cast.
            trainedLineItem.Data = (TrainedLineItemData)CoreExtensions.ToObject(reader["Data"]);
            // A NULL FingerprintId becomes -1, but insert and update send FingerprintId unchanged
            // rather than mapping -1 to NULL.
            trainedLineItem.FingerprintId = (reader["FingerprintId"] != null && reader["FingerprintId"].GetType() != typeof(DBNull)) ? int.Parse(reader["FingerprintId"].ToString()) : -1;
            // The column is named LineItemType while the property is LineItemTypeId; a NULL
            // becomes -1, which insert and update turn back into NULL.
            trainedLineItem.LineItemTypeId = (reader["LineItemType"] != null && reader["LineItemType"].GetType() != typeof(DBNull)) ? int.Parse(reader["LineItemType"].ToString()) : -1;
            // A NULL Active is read as false.
            trainedLineItem.Active = reader["Active"] != null && reader["Active"] != DBNull.Value
                                         ? Convert.ToBoolean(reader["Active"])
                                         : false;
            // If the DeletedRow column is absent from the reader or fails to convert, the
            // exception is only logged as a warning and Deleted keeps its initial value, so the
            // rest of the item is still returned.
            try
            {
                trainedLineItem.Deleted = reader["DeletedRow"] != null && reader["DeletedRow"] != DBNull.Value
                                              ? Convert.ToBoolean(reader["DeletedRow"])
                                              : false;
            }
            catch (Exception e)
            {
                _log.Warn(e);
            }
            return trainedLineItem;
        }

        /// <summary>
        /// Returns every item whose fingerprint belongs to the supplier, active or not; only tld
        /// columns are selected so the mapper sees exactly the table's columns.
        /// </summary>
        public List<TrainedLineItem> GetTrainedLineItemsForSupplier(int supplierId)
        {
            string sql = "SELECT tld.* FROM TrainedLineItemData tld join VariantFingerprints vfp on vfp.FingerprintId = tld.FingerprintId where SupplierId=@idx;";
            // Every query in this class is passed through this adjustment before a command is
            // built from it.
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            using (var readCommand = Statics.GetCommand(sql, this.DBConnection))
            {
                DbParameter readParameter = Database.GetDbParameter("idx", supplierId, this.DBConnection.Connection);
                readCommand.Parameters.Add(readParameter);

                using (IDataReader reader = readCommand.ExecuteReaderWithRetry())
                {
                    // The reader is consumed fully before both using blocks dispose it and the
                    // command.
                    return GetTrainedLineItems(reader);
                }
            }
           
        }

        /// <summary>
        /// Only rows with Active=1 are returned; GetAllTrainedLineItemsForFingerprint returns
        /// inactive rows as well.
        /// </summary>
        public List<TrainedLineItem> GetTrainedLineItemsForFingerprint(int fingerprintId)
        {
            // WITH (NOLOCK) is a SQL Server hint that reads without shared locks, so rows from
            // uncommitted transactions can appear.
            string sql = "SELECT * FROM TrainedLineItemData WITH (NOLOCK) WHERE FingerprintId=@id and Active=1;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            using (var readCommand = Statics.GetCommand(sql, this.DBConnection))
            {
                DbParameter readParameter = Database.GetDbParameter("id", fingerprintId, DBConnection.Connection);
                readCommand.Parameters.Add(readParameter);

                using (IDataReader reader = readCommand.ExecuteReaderWithRetry())
                {
                    return GetTrainedLineItems(reader);
                }
            }
        }

        /// <summary>
        /// Reads the first column by ordinal as Int32, so the Id column must come back as a 32-bit
        /// integer.
        /// </summary>
        public List<int> GetAllTrainedLineItemIds()
        {
            string sql = "SELECT Id FROM TrainedLineItemData WITH (NOLOCK)";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            using (var readCommand = Statics.GetCommand(sql, this.DBConnection))
            {
                using (IDataReader reader = readCommand.ExecuteReaderWithRetry())
                {
                    // The 10000 is only a starting capacity; the list grows past it.
                    var ids = new List<int>(10000);
                    while (reader.Read())
                    {
                        var id = reader.GetInt32(0);
                        ids.Add(id);
                    }
                    return ids;
                }
            }
        }
        /// <summary>
        /// All rows regardless of Active, read with NOLOCK; GetTrainedLineItems() reads the same
        /// rows without the hint.
        /// </summary>
        public List<TrainedLineItem> GetAllTrainedLineItems()
        {
            string sql = "SELECT * FROM TrainedLineItemData WITH (NOLOCK)";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            using (var readCommand = Statics.GetCommand(sql, this.DBConnection))
            {
                using (IDataReader reader = readCommand.ExecuteReaderWithRetry())
                {
                    return GetTrainedLineItems(reader);
                }
            }
        }

        /// <summary>
        /// Unlike GetTrainedLineItemsForFingerprint, this has no Active filter.
        /// </summary>
        public List<TrainedLineItem> GetAllTrainedLineItemsForFingerprint(int fingerprintId)
        {
            string sql = "SELECT * FROM TrainedLineItemData WITH (NOLOCK) WHERE FingerprintId=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            using (var readCommand = Statics.GetCommand(sql, this.DBConnection))
            {
                DbParameter readParameter = Database.GetDbParameter("id", fingerprintId, DBConnection.Connection);
                readCommand.Parameters.Add(readParameter);

                using (IDataReader reader = readCommand.ExecuteReaderWithRetry())
                {
                    return GetTrainedLineItems(reader);
                }
            }
        }

        /// <summary>
        /// isProposal chooses the table; either way all rows for the file come back, active or not.
        /// </summary>
        public List<TrainedLineItem> GetTrainedLineItemsForFile(int fileId, bool isProposal)
        {
            string sql = "SELECT * FROM {0} WITH (NOLOCK) where FileId=@id;";
            // Here the adjustment runs on the template before the table name is formatted in,
            // while the insert and update methods format first.
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            sql = string.Format(sql, GetTableName(isProposal));
            using (var readCommand = Statics.GetCommand(sql, this.DBConnection))
            {
                DbParameter readParameter = Database.GetDbParameter("id", fileId, DBConnection.Connection);
                readCommand.Parameters.Add(readParameter);

                using (IDataReader reader = readCommand.ExecuteReaderWithRetry())
                {
                    return GetTrainedLineItems(reader);
                }
            }
        }

        /// <summary>
        /// The only source of table names formatted into SQL in this class, so just these two fixed
        /// values are ever substituted for {0}.
        /// </summary>
        private string GetTableName(bool isProposal)
        {
            if (isProposal)
                return "TrainedLineItemPropositionData";
            return "TrainedLineItemData";
        }

        /// <summary>
        /// Inserts a new row and overwrites the Id of the passed object with the generated
        /// identity; null input throws ArgumentNullException.
        /// </summary>
        public void InsertTrainedLineItemData(TrainedLineItem trainedLineItem, bool isProposal)
        {
            if (trainedLineItem == null)
                throw new ArgumentNullException("trainedLineItem");

            // The batch ends with SELECT scope_identity(), which on SQL Server returns the
            // identity generated by this INSERT in the same scope.
            const string sqlCommand = @"INSERT INTO {0}(FileId,TableId,FingerprintId,LineItemType,Active,ReleaseId,TrainedHeaderId,Data,DeletedRow,TrainingDate)" +
                                      @"VALUES (@FileIdx,@TableIdx,@FingerprintIdx,@LineItemTypex,@Activex1,@ReleaseIdx,@TrainedHeaderIdx,@Datax,@deletedx,@datex);" +
                                      @"SELECT scope_identity();";
            // The table name is formatted in first, and only then is the finished statement
            // adjusted.
            string sql = string.Format(sqlCommand, GetTableName(isProposal));

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            // Any failure is logged and rethrown with throw; so callers still see the original
            // exception and stack.
            try
            {
                DbParameter parameter = null;
                int id = 0;

                using (IDbCommand command = Statics.GetCommand(sql, this.DBConnection))
                {
                    parameter = Database.GetDbParameter("FileIdx", trainedLineItem.FileId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("TableIdx", trainedLineItem.TableId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("FingerprintIdx", trainedLineItem.FingerprintId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // Non-positive type ids are sent as NULL, so the -1 the mapper uses for NULL
                    // round-trips back to NULL.
                    if (trainedLineItem.LineItemTypeId > 0)
                    {
                        parameter = Database.GetDbParameter("LineItemTypex", trainedLineItem.LineItemTypeId, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }
                    else
                    {
                        parameter = Database.GetDbParameter("LineItemTypex", DBNull.Value, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }

                    // Convert.ToInt32 turns true into 1 and false into 0 for the numeric flag
                    // column.
                    parameter = Database.GetDbParameter("Activex1", Convert.ToInt32(trainedLineItem.Active), DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("deletedx", Convert.ToInt32(trainedLineItem.Deleted), DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // Same rule as the type id: 0 or -1 means no release and is stored as NULL.
                    if (trainedLineItem.ReleaseId > 0)
                    {
                        parameter = Database.GetDbParameter("ReleaseIdx", trainedLineItem.ReleaseId, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }
                    else
                    {
                        parameter = Database.GetDbParameter("ReleaseIdx", DBNull.Value, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }

                    // DateTime.MinValue means no date set and is stored as NULL; the update method
                    // never writes TrainingDate, so it is only set here.
                    if (trainedLineItem.TrainingDate != DateTime.MinValue)
                    {
                        parameter = Database.GetDbParameter("datex", trainedLineItem.TrainingDate, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }
                    else
                    {
                        parameter = Database.GetDbParameter("datex", DBNull.Value, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }

                    // Non-positive header ids are stored as NULL; the mapper does not read
                    // TrainedHeaderId back from rows.
                    if (trainedLineItem.TrainedHeaderId > 0)
                    {
                        parameter = Database.GetDbParameter("TrainedHeaderIdx", trainedLineItem.TrainedHeaderId, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }
                    else
                    {
                        parameter = Database.GetDbParameter("TrainedHeaderIdx", DBNull.Value, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }

                    // Serializes Data to bytes for the blob column; the mapper reverses this with
                    // CoreExtensions.ToObject.
                    parameter = Database.GetDbParameter("Datax", trainedLineItem.Data.ToByteArray(), DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // When the helper supplies an output parameter, the new id is read from it
                    // after a non-query run; otherwise the id is the scalar from the batch's final
                    // SELECT, converted with Convert.ToInt32, which also accepts the decimal
                    // scope_identity returns.
                    parameter = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (parameter != null)
                    {
                        command.Parameters.Add(parameter);
                        command.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(parameter.Value);
                    }
                    else
                        id = Convert.ToInt32(command.ExecuteScalarWithRetry());

                    // The caller's object is updated in place; Id stays unchanged if anything
                    // above throws.
                    trainedLineItem.Id = id;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Overwrites every column except TrainingDate for the row matching Id in the chosen table.
        /// </summary>
        public void UpdateTrainedLineItemData(TrainedLineItem trainedLineItem, bool isProposal)
        {
            if (trainedLineItem == null)
                throw new ArgumentNullException("trainedLineItem");

            // A non-positive Id is rejected with ArgumentNullException named "id" before any SQL
            // is built.
            if (trainedLineItem.Id <= 0)
                throw new ArgumentNullException("id");

            const string sqlCommand = @"UPDATE {0} SET FileId=@FileIdx,TableId=@TableIdx,FingerprintId=@FingerprintIdx,LineItemType=@LineItemTypex,Active=@Activex1,ReleaseId=@ReleaseIdx,TrainedHeaderId=@TrainedHeaderIdx,Data=@Datax,DeletedRow=@deletedx WHERE Id=@id;";
            string sql = string.Format(sqlCommand, GetTableName(isProposal));

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                DbParameter parameter = null;

                using (IDbCommand command = Statics.GetCommand(sql, this.DBConnection))
                {
                    // Parameters are added in a different order from their placeholders in the
                    // statement and are matched by name.
                    parameter = Database.GetDbParameter("id", trainedLineItem.Id, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("FileIdx", trainedLineItem.FileId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("TableIdx", trainedLineItem.TableId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("FingerprintIdx", trainedLineItem.FingerprintId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("deletedx", Convert.ToInt32(trainedLineItem.Deleted), DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // Same NULL mapping rules as insert: non-positive type, release and header ids
                    // are written as NULL.
                    if (trainedLineItem.LineItemTypeId > 0)
                    {
                        parameter = Database.GetDbParameter("LineItemTypex", trainedLineItem.LineItemTypeId, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }
                    else
                    {
                        parameter = Database.GetDbParameter("LineItemTypex", DBNull.Value, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }

                    parameter = Database.GetDbParameter("Activex1", Convert.ToInt32(trainedLineItem.Active), DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    if (trainedLineItem.ReleaseId > 0)
                    {
                        parameter = Database.GetDbParameter("ReleaseIdx", trainedLineItem.ReleaseId, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }
                    else
                    {
                        parameter = Database.GetDbParameter("ReleaseIdx", DBNull.Value, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }


                    if (trainedLineItem.TrainedHeaderId > 0)
                    {
                        parameter = Database.GetDbParameter("TrainedHeaderIdx", trainedLineItem.TrainedHeaderId, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }
                    else
                    {
                        parameter = Database.GetDbParameter("TrainedHeaderIdx", DBNull.Value, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }

                    parameter = Database.GetDbParameter("Datax", trainedLineItem.Data.ToByteArray(), DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // The affected-row count is not checked, so an Id with no matching row
                    // finishes without error.
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Removes one row by Id from the table chosen by isProposal; a non-positive Id is rejected
        /// first.
        /// </summary>
        public void DeleteTrainedLineItemData(TrainedLineItem trainedLineItem, bool isProposal)
        {
            if (trainedLineItem == null)
                throw new ArgumentNullException("trainedLineItem");

            if (trainedLineItem.Id <= 0)
                throw new ArgumentNullException("id");

            const string sqlCommand = @"DELETE FROM {0} WHERE Id=@id;";
            string sql = string.Format(sqlCommand, GetTableName(isProposal));
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, this.DBConnection))
                {
                    DbParameter parameter = Database.GetDbParameter("id", trainedLineItem.Id, DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Deletes every row of the given type in TrainedLineItemData only; proposal rows are left
        /// alone, and a non-positive id throws ArgumentNullException.
        /// </summary>
        public void DeleteTrainedLineItemDataForLineItemType(int lineItemTypeId)
        {
            if (lineItemTypeId <= 0)
                throw new ArgumentNullException("lineItemTypeId");

            try
            {
                string sql = @"DELETE FROM TrainedLineItemData WHERE LineItemType=@relid;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, this.DBConnection))
                {
                    DbParameter parameter = Database.GetDbParameter("relid", lineItemTypeId, DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Moves every row from typeToUpdate to newTypeId in TrainedLineItemData only; neither
        /// value is checked, and the parameter named "name" carries the new type id.
        /// </summary>
        public void UpdateTrainedLineItemDataForLineItemType(int typeToUpdate, int newTypeId)
        {
            const string sqlCommand = @"UPDATE TrainedLineItemData SET LineItemType=@name WHERE LineItemType=@id;";
            var sql = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                DbParameter parameter = null;

                using (IDbCommand command = Statics.GetCommand(sql, this.DBConnection))
                {
                    parameter = Database.GetDbParameter("id", typeToUpdate, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("name", newTypeId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Deletes every row for the table id in TrainedLineItemData only; proposal rows are not
        /// touched, and a non-positive id throws ArgumentNullException.
        /// </summary>
        public void DeleteTrainedLineItemDataForTable(int tableId)
        {
            if (tableId <= 0)
                throw new ArgumentNullException("tableId");

            try
            {
                string sql = @"DELETE FROM TrainedLineItemData WHERE TableId=@relid;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, this.DBConnection))
                {
                    DbParameter parameter = Database.GetDbParameter("relid", tableId, DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        ///     Gets a line item
        /// </summary>
        /// <param name="id">Line item id</param>
        /// <returns>line item</returns>
        public TrainedLineItem GetTrainedLineItem(int id)
        {
            // Reads without the NOLOCK hint; when no row has the Id, the private reader overload
            // returns null.
            string sql = "SELECT * FROM TrainedLineItemData where Id=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            using (var readCommand = Statics.GetCommand(sql, this.DBConnection))
            {
                DbParameter readParameter = Database.GetDbParameter("id", id, DBConnection.Connection);
                readCommand.Parameters.Add(readParameter);

                using (IDataReader reader = readCommand.ExecuteReaderWithRetry())
                {
                    return GetTrainedLineItem(reader);
                }
            }
        }

        /// <summary>
        /// Sets Active=1 on every row of the fingerprint, whatever their previous state.
        /// </summary>
        public object ReleaseLineItemsByFingerprintId(int fingerprintId)
        {
            string sql = "Update TrainedLineItemData Set Active = 1 Where FingerprintId=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            using (var readCommand = Statics.GetCommand(sql, this.DBConnection))
            {
                var readParameter = Database.GetDbParameter("id", fingerprintId, DBConnection.Connection);
                readCommand.Parameters.Add(readParameter);

                // Returns the raw scalar result of running the UPDATE, not a count of changed
                // rows.
                return readCommand.ExecuteScalarWithRetry();
            }
        }

        /// <summary>
        /// Returns the newest TrainingDate among active rows of the fingerprint, or
        /// DateTime.MinValue when there is none.
        /// </summary>
        public DateTime ReleaseForLineItemsExist(int fingerprintId)
        {
            string sql = "Select TrainingDate from TrainedLineItemData WHERE FingerprintId=@id AND Active = 1 ORDER BY TrainingDate DESC;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            using (var readCommand = Statics.GetCommand(sql, this.DBConnection))
            {
                var readParameter = Database.GetDbParameter("id", fingerprintId, DBConnection.Connection);
                readCommand.Parameters.Add(readParameter);

                using (var reader = readCommand.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        // A NULL date arrives as DBNull, which passes the null check; its ToString
                        // is empty, TryParse fails, and the loop moves to the next, older row.
                        var result = reader["TrainingDate"];
                        if (result != null)
                        {
                            var date = DateTime.MinValue;
                            // The value is turned into a string and parsed back, so with the
                            // default format the returned time has no fractional seconds.
                            if (DateTime.TryParse(result.ToString(), out date))
                            {
                                return date;
                            }
                        }
                    }
                }
            }
            // Reached when there are no active rows or no row's date parses.
            return DateTime.MinValue;
        }

        /// <summary>
        ///     Gets all the trained line items
        /// </summary>
        /// <returns>A list of line item trainings</returns>
        public List<TrainedLineItem> GetTrainedLineItems()
        {
            // Same rows as GetAllTrainedLineItems, read without the NOLOCK hint.
            string sql = "SELECT * FROM TrainedLineItemData;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            using (var readCommand = Statics.GetCommand(sql, this.DBConnection))
            {
                using (IDataReader reader = readCommand.ExecuteReaderWithRetry())
                {
                    return GetTrainedLineItems(reader);
                }
            }
        }

        /// <summary>
        /// Includes inactive items; the public overload below keeps only active ones.
        /// </summary>
        public Dictionary<int, List<TrainedLineItem>> GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId)
        {
            return this.GetTrainedLineItemsForFingerprintAndTableGroupedBySet(fingerprintId, tableId, false);
        }

        public Dictionary<int, List<TrainedLineItem>> GetTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId)
        {
            return this.GetTrainedLineItemsForFingerprintAndTableGroupedBySet(fingerprintId, tableId, true);
        }

        /// <summary>
        /// Items with no entry in the set link table are left out, and an item linked to several
        /// sets gives one row per link.
        /// </summary>
        private Dictionary<int, List<TrainedLineItem>> GetTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId, bool onlyActive)
        {
            // Selects DeletedRow and TrainedLineItemSetId explicitly, so both the mapper and the
            // grouping loop find the columns they read.
            string sql = "SELECT t.Id,t.FileId,t.TableId,t.FingerprintId,t.LineItemType,t.Active,t.DeletedRow,t.ReleaseId,t.Data,t.TrainingDate,ts.TrainedLineItemSetId FROM TrainedLineItemData t,TrainedLineItemSetLineItemData ts where t.FingerprintId=@id and t.Id=ts.TrainedLineItemId and TableId=@tableIdx";
            if (onlyActive)
            {
                // The Active filter is appended before the terminator; without it, the statement
                // only gets its closing semicolon.
                sql += " AND Active = 1;";
            }
            else
            {
                sql += ";";
            }
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            using (var readCommand = Statics.GetCommand(sql, this.DBConnection))
            {
                DbParameter readParameter = Database.GetDbParameter("id", fingerprintId, DBConnection.Connection);
                readCommand.Parameters.Add(readParameter);

                readParameter = Database.GetDbParameter("tableIdx", tableId, DBConnection.Connection);
                readCommand.Parameters.Add(readParameter);

                using (IDataReader reader = readCommand.ExecuteReaderWithRetry())
                {
                    return GetTrainedLineItemsGroupedBySet(reader);
                }
            }
        }

        /// <summary>
        /// MAX covers active and inactive rows; with no rows, MAX gives NULL and the method returns
        /// DateTime.MinValue.
        /// </summary>
        public DateTime GetMaximumDateForTrainedLineItems(int fingerprinId)
        {
            string sql = "Select MAX(TrainingDate) From TrainedLineItemData where FingerprintId = @fpId";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            using (var readCommand = Statics.GetCommand(sql, this.DBConnection))
            {
                DbParameter readParameter = Database.GetDbParameter("fpId", fingerprinId, DBConnection.Connection);
                readCommand.Parameters.Add(readParameter);

                object result = readCommand.ExecuteScalarWithRetry();
                if (result == null || result.GetType() == typeof(DBNull))
                {
                    return DateTime.MinValue;
                }
                // A direct cast, so the provider must return the value as a DateTime.
                return (DateTime)result;
            }
        }

        /// <summary>
        ///     Gets the count of line items for a finerprint and file
        /// </summary>
        /// <param name="fingerprintId">Fingerprint id</param>
        /// <param name="fileId">File Id</param>
        /// <returns></returns>
        public int GetCountOfTrainedLineItemsForFingerprintAndFile(int fingerprintId, int fileId)
        {
            // Other methods do not take this lock, so it only keeps the two count queries from
            // overlapping on this instance.
            lock (_lock)
            {
                string sql = "SELECT Count(Id) FROM TrainedLineItemData WITH (NOLOCK) WHERE FingerprintId=@id AND FileId=@fileId;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (var readCommand = Statics.GetCommand(sql, this.DBConnection))
                {
                    DbParameter readParameter = Database.GetDbParameter("id", fingerprintId, DBConnection.Connection);
                    readCommand.Parameters.Add(readParameter);

                    readParameter = Database.GetDbParameter("fileId", fileId, DBConnection.Connection);
                    readCommand.Parameters.Add(readParameter);

                    // COUNT always yields a number, 0 when nothing matches, so the conversion has
                    // a value to work on.
                    return Convert.ToInt32(readCommand.ExecuteScalarWithRetry());
                }
            }
        }

        public int GetCountOfTrainedLineItemsForFile(int fileId)
        {
            lock (_lock)
            {
                string sql = "SELECT Count(Id) FROM TrainedLineItemData WITH (NOLOCK) WHERE FileId=@fileId;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (var readCommand = Statics.GetCommand(sql, this.DBConnection))
                {
                    DbParameter readParameter = Database.GetDbParameter("fileId", fileId, DBConnection.Connection);
                    readCommand.Parameters.Add(readParameter);

                    return Convert.ToInt32(readCommand.ExecuteScalarWithRetry());
                }
            }
        }

        /// <summary>
        /// Reloads the row with the same Id from TrainedLineItemData and copies its data into the
        /// passed object; if no row exists, the lookup returns null and the WriteDataTo call throws
        /// NullReferenceException.
        /// </summary>
        public void Refresh(TrainedLineItem trainedLineItem)
        {
            TrainedLineItem temp = GetTrainedLineItem(trainedLineItem.Id);
            temp.WriteDataTo(trainedLineItem);
        }

        /// <summary>
        /// Deletes all proposal-table rows for the file and leaves TrainedLineItemData untouched.
        /// </summary>
        public void DeleteProposalsForFile(int fileId)
        {
            string sql = "DELETE FROM {0} WHERE FileId=@id;";
            // The table name is formatted in before the Oracle adjustment here.
            sql = string.Format(sql, GetTableName(true));
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, this.DBConnection))
                {
                    DbParameter parameter = Database.GetDbParameter("id", fileId, DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }
    }
}
