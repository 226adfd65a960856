/*
 * Persists trained line item sets, and the link rows that tie a set to trained line items, in two
 * tables: TrainedLineItemSets and TrainedLineItemSetLineItemData. Every public method builds its
 * SQL text, passes it through Database.AdjustSqlCommandForOracle with the current connection,
 * creates the command via Statics.GetCommand on DBConnection, binds named parameters and runs it
 * with a retrying execute call. Private helpers map reader rows into entities, one for sets and
 * one for link rows. Inserts write the new database key back into the passed entity, so Update and
 * Delete calls made later need that Id to be above zero. Write methods log any exception and
 * rethrow it, while read methods let exceptions pass without logging.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Learning.Data.Repositories.LineItems
{
    /// <summary>
    /// Takes its IUnitOfWork only to pass it to RepositoryBase, whose DBConnection every method
    /// here uses; the class declares no state of its own besides the static logger.
    /// </summary>
    public class TrainedLineItemSetRepository : RepositoryBase, ITrainedLineItemSetRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (TrainedLineItemSetRepository));

        public TrainedLineItemSetRepository (IUnitOfWork unitOfWork): base (unitOfWork)
        {
        }

        /// <summary>
        /// Returns the entity for the first row only, and null when the reader has no rows; the
        /// loop body returns on its first pass, so any further rows are never read.
        /// </summary>
        private TrainedLineItemSet GetTrainedLineItemSet (IDataReader reader)
        {
            while (reader.Read ())
            {
                var trainedLineItemSet = CreateTrainedLineItemSetFromReader (reader);
                return trainedLineItemSet;
            }
            return null;
        }

        /// <summary>
        /// Only Id is mapped, so LastChangeOn, which Insert and Update write, is not read back into
        /// the entity.
        /// </summary>
        private TrainedLineItemSet CreateTrainedLineItemSetFromReader (IDataReader reader)
        {
            var trainedLineItemSet = new TrainedLineItemSet ();
            // Going through ToString and int.Parse accepts any numeric column type, e.g. a value
            // 42 held as a decimal becomes "42" and then 42; a database NULL gives an empty
            // string, which makes int.Parse throw.
            trainedLineItemSet.Id = int.Parse (reader["Id"].ToString ());
            return trainedLineItemSet;
        }

        /// <summary>
        /// Looks a set up by primary key and returns null when no row has that id.
        /// </summary>
        public TrainedLineItemSet GetTrainedLineItemSet (int id)
        {
            var sql = Database.AdjustSqlCommandForOracle ("SELECT * FROM TrainedLineItemSets WHERE id=@idx", DBConnection.Connection);
            using (var cmd = Statics.GetCommand (sql, DBConnection))
            {
                var param = Database.GetDbParameter ("idx", id, DBConnection.Connection);
                cmd.Parameters.Add (param);
                using (var reader = cmd.ExecuteReaderWithRetry())
                {
                    return GetTrainedLineItemSet (reader);
                }
            }
        }

        /// <summary>
        /// Adds a set row whose LastChangeOn is the local time of the call and stores the generated
        /// key in trainedLineItemSet.Id; any Id already on the entity is ignored and overwritten.
        /// </summary>
        public void InsertTrainedLineItemSet (TrainedLineItemSet trainedLineItemSet)
        {
            if (trainedLineItemSet == null)
                throw new ArgumentNullException ("trainedLineItemSet");

            // The batch ends with SELECT scope_identity(), which in SQL Server returns the
            // identity value created by this insert in the same scope; the ExecuteScalar branch
            // below reads it.
            const string sql =
                "INSERT INTO TrainedLineItemSets([LastChangeOn])" +
                "VALUES (@lastChangeOn);" +
                "SELECT scope_identity();";

            var cmdSql = Database.AdjustSqlCommandForOracle (sql, DBConnection.Connection);

            try
            {
                DbParameter param = null;
                var id = 0;
                using (var cmd = Statics.GetCommand (cmdSql, DBConnection))
                {
                    param = Database.GetDbParameter ("lastChangeOn", DateTime.Now, DBConnection.Connection);
                    cmd.Parameters.Add (param);
                    // GetOracleOutputParameter picks one of two ways to read the new key: if it
                    // returns a parameter, the key arrives in that parameter's Value after
                    // ExecuteNonQuery; if it returns null, the key is the scalar result of the
                    // batch.
                    param = Database.GetOracleOutputParameter (DBConnection.Connection);

                    if (param != null)
                    {
                        cmd.Parameters.Add (param);
                        cmd.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32 (param.Value);
                    }
                    else
                        id = Convert.ToInt32 (cmd.ExecuteScalarWithRetry());

                    // Set only after the command has succeeded, so a failed insert leaves the
                    // entity's Id as it was.
                    trainedLineItemSet.Id = id;
                }
            }
            catch (Exception ex)
            {
                // Logs the exception and rethrows it with a bare throw, which keeps the original
                // stack trace for the caller.
                _log.Error (ex);
                throw;
            }
        }

        public void DeleteTrainedLineItemSet (TrainedLineItemSet trainedLineItemSet)
        {
            if (trainedLineItemSet == null)
                throw new ArgumentNullException ("trainedLineItemSet");

            // An Id of zero or below means the entity was never inserted, so it is rejected before
            // any SQL runs, with an ArgumentNullException naming "id".
            if (!(trainedLineItemSet.Id > 0))
                throw new ArgumentNullException ("id");

            // Removes only the set row; this method leaves the link rows in
            // TrainedLineItemSetLineItemData that point to this set untouched.
            const string sql = "DELETE FROM TrainedLineItemSets WHERE Id=@id;";
            var cmdSql = Database.AdjustSqlCommandForOracle (sql, DBConnection.Connection);

            try
            {
                using (var cmd = Statics.GetCommand (cmdSql, DBConnection))
                {
                    var param = Database.GetDbParameter ("id", trainedLineItemSet.Id, DBConnection.Connection);
                    cmd.Parameters.Add (param);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error (ex);
                throw;
            }
        }

        public void UpdateTrainedLineItemSet (TrainedLineItemSet trainedLineItemSet)
        {
            if (trainedLineItemSet == null)
                throw new ArgumentNullException ("trainedLineItemSet");

            if (!(trainedLineItemSet.Id > 0))
                throw new ArgumentNullException ("id");

            // LastChangeOn is the only column changed, stamped with the local time of the call, so
            // an update records when the set was last touched and nothing else.
            const string sql = "UPDATE TrainedLineItemSets SET LastChangeOn=@lastChangeOn WHERE Id=@id;";
            var cmdSql = Database.AdjustSqlCommandForOracle (sql, DBConnection.Connection);

            try
            {
                DbParameter param = null;
                using (var cmd = Statics.GetCommand (cmdSql, DBConnection))
                {
                    param = Database.GetDbParameter ("id", trainedLineItemSet.Id, DBConnection.Connection);
                    cmd.Parameters.Add (param);
                    param = Database.GetDbParameter ("lastChangeOn", DateTime.Now, DBConnection.Connection);
                    cmd.Parameters.Add (param);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error (ex);
                throw;
            }
        }

        /// <summary>
        /// Adds one link row between a set and a trained line item and writes its generated key
        /// into the entity's Id, reading that key in the same two ways as InsertTrainedLineItemSet.
        /// </summary>
        public void InsertTrainedLineItemSetLineItemData (TrainedLineItemSetLineItemData trainedLineItemSetLineItemData)
        {
            if (trainedLineItemSetLineItemData == null)
                throw new ArgumentNullException ("trainedLineItemSetLineItemData");

            const string sql =
                "INSERT INTO TrainedLineItemSetLineItemData (TrainedLineItemSetId, TrainedLineItemId)" +
                "VALUES (@trainedLineItemSetId,@trainedLineItemId);" +
                "SELECT scope_identity();";

            var cmdSql = Database.AdjustSqlCommandForOracle (sql, DBConnection.Connection);

            try
            {
                using (var cmd = Statics.GetCommand (cmdSql, DBConnection))
                {
                    // Both foreign key values are taken from the entity as they are; nothing here
                    // checks that they are above zero.
                    var param = Database.GetDbParameter ("trainedLineItemSetId", trainedLineItemSetLineItemData.TrainedLineItemSetId,
                        DBConnection.Connection);
                    cmd.Parameters.Add (param);
                    param = Database.GetDbParameter ("trainedLineItemId", trainedLineItemSetLineItemData.TrainedLineItemId,
                        DBConnection.Connection);
                    cmd.Parameters.Add (param);

                    param = Database.GetOracleOutputParameter (DBConnection.Connection);
                    var id = 0;
                    if (param != null)
                    {
                        cmd.Parameters.Add (param);
                        cmd.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32 (param.Value);
                    }
                    else
                    {
                        id = Convert.ToInt32 (cmd.ExecuteScalarWithRetry());
                    }
                    trainedLineItemSetLineItemData.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error (ex);
                throw;
            }
        }

        public void DeleteTrainedLineItemSetLineItemData (TrainedLineItemSetLineItemData trainedLineItemSetLineItemData)
        {
            if (trainedLineItemSetLineItemData == null)
                throw new ArgumentNullException ("trainedLineItemSetLineItemData");

            // Uses the same guard as the other update and delete methods: an Id that is not
            // positive is rejected before any SQL runs.
            if (!(trainedLineItemSetLineItemData.Id > 0))
                throw new ArgumentNullException ("id");

            const string sql = "DELETE FROM TrainedLineItemSetLineItemData WHERE Id=@id;";
            var cmdSql = Database.AdjustSqlCommandForOracle (sql, DBConnection.Connection);

            try
            {
                using (var cmd = Statics.GetCommand (cmdSql, DBConnection))
                {
                    var param = Database.GetDbParameter ("id", trainedLineItemSetLineItemData.Id, DBConnection.Connection);
                    cmd.Parameters.Add (param);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error (ex);
                throw;
            }
        }

        public void UpdateTrainedLineItemSetLineItemData (TrainedLineItemSetLineItemData trainedLineItemSetLineItemData)
        {
            if (trainedLineItemSetLineItemData == null)
                throw new ArgumentNullException ("trainedLineItemSetLineItemData");

            if (!(trainedLineItemSetLineItemData.Id > 0))
                throw new ArgumentNullException ("id");

            // Rewrites both foreign keys of the link row with this Id; the parameter lineItemSetId
            // carries TrainedLineItemSetId.
            const string sql =
                "UPDATE TrainedLineItemSetLineItemData SET TrainedLineItemSetId=@lineItemSetId,TrainedLineItemId=@trainedLineItemId " +
                "WHERE Id=@id;";
            var cmdSql = Database.AdjustSqlCommandForOracle (sql, DBConnection.Connection);
            try
            {
                DbParameter param = null;
                using (var cmd = Statics.GetCommand (cmdSql, DBConnection))
                {
                    param = Database.GetDbParameter ("id", trainedLineItemSetLineItemData.Id, DBConnection.Connection);
                    cmd.Parameters.Add (param);
                    param = Database.GetDbParameter ("lineItemSetId",
                        trainedLineItemSetLineItemData.TrainedLineItemSetId,
                        DBConnection.Connection);
                    cmd.Parameters.Add (param);
                    param = Database.GetDbParameter ("trainedLineItemId",
                        trainedLineItemSetLineItemData.TrainedLineItemId,
                        DBConnection.Connection);
                    cmd.Parameters.Add (param);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error (ex);
                throw;
            }
        }

        /// <summary>
        /// Returns every link row that belongs to the given set, as a list that is empty when none
        /// match.
        /// </summary>
        public List<TrainedLineItemSetLineItemData> GetTrainedLineItemSetLineItemDatasForSetId (int setId)
        {
            var sql = Database.AdjustSqlCommandForOracle ("SELECT * FROM TrainedLineItemSetLineItemData WHERE TrainedLineItemSetId=@idx",
                DBConnection.Connection);
            using (var cmd = Statics.GetCommand (sql, DBConnection))
            {
                var param = Database.GetDbParameter ("idx", setId, DBConnection.Connection);
                cmd.Parameters.Add (param);
                using (var reader = cmd.ExecuteReaderWithRetry())
                {
                    return GetTrainedLineItemSetLineItemDatas (reader);
                }
            }
        }

        /// <summary>
        /// Despite its name, setId is matched against TrainedLineItemId, so this returns every link
        /// row that references one trained line item.
        /// </summary>
        public List<TrainedLineItemSetLineItemData> GetTrainedLineItemSetLineItemDatasForTrainedLineItemId (int setId)
        {
            var sql = Database.AdjustSqlCommandForOracle ("SELECT * FROM TrainedLineItemSetLineItemData WHERE TrainedLineItemId=@idx",
                DBConnection.Connection);
            using (var cmd = Statics.GetCommand (sql, DBConnection))
            {
                var param = Database.GetDbParameter ("idx", setId, DBConnection.Connection);
                cmd.Parameters.Add (param);
                using (var reader = cmd.ExecuteReaderWithRetry())
                {
                    return GetTrainedLineItemSetLineItemDatas (reader);
                }
            }
        }

        /// <summary>
        /// Reads the reader to its end, so unlike GetTrainedLineItemSet(IDataReader) it keeps all
        /// rows; an empty result gives an empty list, never null.
        /// </summary>
        private List<TrainedLineItemSetLineItemData> GetTrainedLineItemSetLineItemDatas (IDataReader reader)
        {
            var trainedLineItemSetLineItemDatas = new List<TrainedLineItemSetLineItemData> ();

            while (reader.Read ())
            {
                var trainedLineItemSetLineItemDataData = CreateTrainedLineItemSetLineItemDataFromReader (reader);
                trainedLineItemSetLineItemDatas.Add (trainedLineItemSetLineItemDataData);
            }

            return trainedLineItemSetLineItemDatas;
        }

        private TrainedLineItemSetLineItemData CreateTrainedLineItemSetLineItemDataFromReader (IDataReader reader)
        {
            var trainedLineItemSetLineItemData = new TrainedLineItemSetLineItemData ();
            // All three columns go through ToString and int.Parse, so a NULL in any of them throws
            // and stops the whole list from being built.
            trainedLineItemSetLineItemData.Id = int.Parse (reader["Id"].ToString ());
            trainedLineItemSetLineItemData.TrainedLineItemSetId = int.Parse (reader["TrainedLineItemSetId"].ToString ());
            trainedLineItemSetLineItemData.TrainedLineItemId = int.Parse (reader["TrainedLineItemId"].ToString ());
            return trainedLineItemSetLineItemData;
        }
    }
}
