/*
 * Stores AllowedValuesList rows and their element rows in AllowedValuesElements, using the
 * connection and helpers that RepositoryBase supplies for the unit of work. Each statement is
 * written as SQL text and passed through Database.AdjustSqlCommandForOracle. It is then turned
 * into a command by Statics.GetCommand, and its named parameters come from
 * Database.GetDbParameter. Reads map each row with createAllowedValuesListFromReader and then call
 * FillAllowedValues, so every returned list carries its element strings. Element rows are written
 * only by their own delete and insert methods, never by the list insert, update or delete. Most
 * methods log any exception and rethrow it; the two element-row writers and the change check do
 * not catch.
 */
using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Domain.Entities.CI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using valreza.Data;

namespace valreza.Learning.Data.Repositories.CaptureIntelligence
{
    public class AllowedValuesListRepository : RepositoryBase, IRepositories.CaptureIntelligence.IAllowedValuesListRepository
    {

        #region Fields
        /// <summary>
        /// Static logger shared by all instances and used only in the catch blocks before
        /// rethrowing.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(AllowedValuesListRepository));
        #endregion


        /// <summary>
        /// The unit of work goes to RepositoryBase; apart from the static logger, this class holds
        /// no state of its own.
        /// </summary>
        public AllowedValuesListRepository(IUnitOfWork unitOfWork) :
            base(unitOfWork)
        {

        }

        /// <summary>
        /// Builds the four parameters shared by insert and update. A null or empty Name or
        /// InternalName is sent as DBNull, so an empty string is read back as null. LastChangeOn is
        /// always the local current time rather than list.LastChangeOn, and the object's own
        /// LastChangeOn is not updated. Revision is passed unchanged.
        /// </summary>
        private IEnumerable<DbParameter> GetInsertOrUpdateParameters(AllowedValuesList list)
        {
            List<DbParameter> dbParameters = new List<DbParameter>();
            object value = !String.IsNullOrEmpty(list.Name) ? list.Name : Convert.DBNull;
            DbParameter param = Database.GetDbParameter("namex", value, DBConnection.Connection);
            dbParameters.Add(param);

            value = !String.IsNullOrEmpty(list.InternalName) ? list.InternalName : Convert.DBNull;
            param = Database.GetDbParameter("internalname", value, DBConnection.Connection);
            dbParameters.Add(param);

            param = Database.GetDbParameter("lastchangeon", DateTime.Now, DBConnection.Connection);
            dbParameters.Add(param);

            param = Database.GetDbParameter("revision", list.Revision, DBConnection.Connection);
            dbParameters.Add(param);
            return dbParameters;
        }


        /// <summary>
        /// Maps the reader's current row to a new object, using fallbacks for DBNull: Id becomes -1
        /// and Revision becomes 0. LastChangeOn falls back to DateTime.MinValue through
        /// DateTimeConverter. AllowedValues is left unset here, so callers run FillAllowedValues
        /// afterwards.
        /// </summary>
        private AllowedValuesList createAllowedValuesListFromReader(IDataReader reader)
        {
            AllowedValuesList list = new AllowedValuesList();
            object val = reader["Id"];
            list.Id = val != null && val != DBNull.Value ? Convert.ToInt32(val) : -1;

            val = reader["Name"];
            list.Name = val != null && val != DBNull.Value ? val.ToString() : null;

            val = reader["InternalName"];
            list.InternalName = val != null && val != DBNull.Value ? val.ToString() : null;

            val = reader["Revision"];
            list.Revision = val != null && val != DBNull.Value ? Convert.ToInt32(val) : 0;

            list.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"], DateTime.MinValue, false);
            return list;
        }

        public void InsertAllowedValuesList(AllowedValuesList list)
        {
            // The insert and the scope_identity() select run in one batch, so the new key comes
            // back as the scalar result of the same command.
            string sql =
            "INSERT INTO AllowedValuesList (Name, LastChangeOn, Revision, InternalName)" +
            "VALUES (@namex, @lastchangeon, @revision, @internalname);" +
            "SELECT scope_identity();";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand dbCommand = Statics.GetCommand(sql, DBConnection))
                {
                    IEnumerable<DbParameter> dbParameters = GetInsertOrUpdateParameters(list);
                    foreach (DbParameter param in dbParameters)
                    {
                        dbCommand.Parameters.Add(param);
                    }
                    // get the ID after insert
                    int id;
                    // If the helper returns an output parameter, the key is read from its Value
                    // after ExecuteNonQueryWithRetry. Otherwise the key is the scalar returned by
                    // the trailing SELECT, for example 42 becoming list.Id = 42.
                    DbParameter identityParameter = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (identityParameter != null)
                    {
                        dbCommand.Parameters.Add(identityParameter);
                        dbCommand.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(identityParameter.Value);
                    }
                    else
                        id = Convert.ToInt32(dbCommand.ExecuteScalarWithRetry());
                    // The new key is written back to the caller's object. For a new list,
                    // InsertAllAllowedValuesForList reads this Id, so it must run after this
                    // method.
                    list.Id = id;
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Matches by Id and ignores the affected-row count, so an Id with no row changes nothing
        /// and raises no error here. Element rows are not touched.
        /// </summary>
        public void UpdateAllowedValuesList(AllowedValuesList list)
        {
            string sql =
                "UPDATE AllowedValuesList SET Name=@namex,LastChangeOn=@lastchangeon, Revision=@revision, InternalName=@internalname " +
                "WHERE Id=@idx;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand dbCommand = Statics.GetCommand(sql, DBConnection))
                {

                    DbParameter param = Database.GetDbParameter("idx", list.Id, DBConnection.Connection);
                    dbCommand.Parameters.Add(param);

                    IEnumerable<DbParameter> dbParameters = GetInsertOrUpdateParameters(list);

                    foreach (DbParameter dbParam in dbParameters)
                    {
                        dbCommand.Parameters.Add(dbParam);
                    }
                    dbCommand.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Removes only the list row; its rows in AllowedValuesElements stay until
        /// DeleteAllAllowedValuesForList is called for the same Id.
        /// </summary>
        public void DeleteAllowedValuesList(AllowedValuesList list)
        {
            try
            {
                string sql = "DELETE FROM AllowedValuesList WHERE Id=@idx;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand dbCommand = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("idx", list.Id, DBConnection.Connection);
                    dbCommand.Parameters.Add(param);
                    dbCommand.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Loads every list and runs FillAllowedValues for each one, so N lists cost one query plus
        /// N element queries.
        /// </summary>
        public List<AllowedValuesList> GetAllowedValuesLists()
        {
            List<AllowedValuesList> returnList = new List<AllowedValuesList>();
            string sql = "Select * FROM AllowedValuesList;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {

                using (IDbCommand dbCommand = Statics.GetCommand(sql, DBConnection))
                {
                    using (IDataReader reader = dbCommand.ExecuteReaderWithRetry())
                    {
                        // A null reader ends the loop at once, so the caller gets an empty list
                        // rather than null.
                        while (reader != null && reader.Read())
                        {
                            AllowedValuesList newList = createAllowedValuesListFromReader(reader);
                            if (newList != null)
                            {
                                FillAllowedValues(newList);
                                returnList.Add(newList);
                            }
                        }
                        return returnList;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }



        /// <summary>
        /// Uses only the first row the reader returns; it returns null when no row matches the id.
        /// </summary>
        public AllowedValuesList GetAllowedValuesList(int id)
        {
            string sql = "Select *  FROM AllowedValuesList where Id=@idx;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand dbCommand = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("idx", id, DBConnection.Connection);
                    dbCommand.Parameters.Add(param);
                    using (IDataReader reader = dbCommand.ExecuteReaderWithRetry())
                    {
                        if (reader != null && reader.Read())
                        {
                            AllowedValuesList newList = createAllowedValuesListFromReader(reader);
                            if (newList != null)
                            {
                                FillAllowedValues(newList);
                                return newList;
                            }
                        }
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }


        /// <summary>
        /// Fill the values of a specific AllowedValuesList in the supplied AllowedValuesList parameter
        /// </summary>
        public void FillAllowedValues(AllowedValuesList list)
        {
            string sql = "Select *  FROM AllowedValuesElements where AllowedValueListId=@idx;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                // AllowedValues is replaced with a new empty list before querying, so any earlier
                // contents are discarded even if the query then fails.
                list.AllowedValues = new List<string>();
                using (IDbCommand dbCommand = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("idx", list.Id, DBConnection.Connection);
                    dbCommand.Parameters.Add(param);
                    using (IDataReader reader = dbCommand.ExecuteReaderWithRetry())
                    {
                        while (reader != null && reader.Read())
                        {
                            object val = reader["Value"];
                            string valValue = val != null && val != DBNull.Value ? val.ToString() : null;
                            // DBNull, null and empty values are skipped. The query has no ORDER
                            // BY, so values keep whatever order the reader yields.
                            if (!String.IsNullOrEmpty(valValue))
                            {
                                list.AllowedValues.Add(valValue);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }



        /// <summary>
        /// Removes every element row whose AllowedValueListId equals list.Id. No exception is
        /// caught here, so failures reach the caller unlogged.
        /// </summary>
        public void DeleteAllAllowedValuesForList(AllowedValuesList list)
        {
            string sql = "DELETE FROM AllowedValuesElements where AllowedValueListId=@idx;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            using (IDbCommand dbCommand = Statics.GetCommand(sql, DBConnection))
            {
                DbParameter param = Database.GetDbParameter("idx", list.Id, DBConnection.Connection);
                dbCommand.Parameters.Add(param);
                dbCommand.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Issues one insert per string, each with its own command. Values are written as given,
        /// including duplicates and empty strings; empty strings are later skipped by
        /// FillAllowedValues. If AllowedValues is null, the foreach throws NullReferenceException.
        /// Values inserted before a failing one are not removed by this method.
        /// </summary>
        public void InsertAllAllowedValuesForList(AllowedValuesList list)
        {
            foreach (string value in list.AllowedValues)
            {
                // This statement is passed through the same Oracle adjustment used elsewhere.
                using (IDbCommand dbCommand = Statics.GetCommand(
                    Database.AdjustSqlCommandForOracle(
                    "INSERT INTO AllowedValuesElements (AllowedValueListId,Value)" +
                    "VALUES (@AllowedValueListId,@Value);" +
                    "SELECT scope_identity();",
                    DBConnection.Connection),
                    DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("Value", value, DBConnection.Connection);
                    dbCommand.Parameters.Add(param);
                    param = Database.GetDbParameter("AllowedValueListId", list.Id, DBConnection.Connection);
                    dbCommand.Parameters.Add(param);
                    // The output parameter is added when the helper supplies one, but its value is
                    // never read, so the new element ids are not kept.
                    DbParameter identityParameter = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (identityParameter != null)
                        dbCommand.Parameters.Add(identityParameter);
                    dbCommand.ExecuteNonQueryWithRetry();
                }
            }
        }

        /// <summary>
        /// Delegates to LastChangeOnForEntityChanged with the fixed key "AllowedValueLists". Note
        /// that the id comes before the timestamp there, the reverse of this method's parameter
        /// order.
        /// </summary>
        public bool LastChangeOnChangedForAllowedValueList(DateTime lastChangeOn, int listId)
        {
            return LastChangeOnForEntityChanged("AllowedValueLists", listId, lastChangeOn);
        }

    }
}
