/*
 * Stores RegexList rows in the RegexLists table and their elements in RegexListElements, with
 * every command built on the unit of work's shared connection. Reads map each row through
 * CreateRegexListFromReader and then call FillRegexes, which runs a second query per list to load
 * its elements. Element writes are chosen by each element's DataAction, and all three methods read
 * the same BaseList: DeleteRegexListElements takes Remove and Unknown, UpdateRegexListElements
 * takes Modify, and InsertRegexListElements takes Unknown and Add. An element marked Unknown is
 * picked by both the delete and the insert method. None of these methods resets DataAction
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Data;

namespace valreza.Learning.Data.Repositories.CaptureIntelligence
{
    /// <summary>
    /// The list-level methods and FillRegexes log an exception and rethrow it unchanged. The three
    /// element write methods and LastChangeOnChangedForRegexList have no catch block, so their
    /// exceptions reach the caller without being logged here.
    /// </summary>
    public class RegexListRepository : RepositoryBase, IRegexListRepository
    {
        #region construct

        public RegexListRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion construct

        #region private

        /// <summary>
        /// Builds the four parameters shared by InsertRegexList and UpdateRegexList. A null or
        /// empty Name or InternalName is sent as DBNull, so an empty string is stored as NULL and
        /// reads back as null. Revision is written exactly as the list holds it, because this
        /// method never changes it.
        /// </summary>
        private IEnumerable<DbParameter> GetInsertOrUpdateParameters(RegexList list)
        {
            List<DbParameter> parameters = new List<DbParameter>();

            object o = !string.IsNullOrEmpty(list.Name) ? (object)list.Name : Convert.DBNull;
            DbParameter p = Database.GetDbParameter("namex", o, DBConnection.Connection);
            parameters.Add(p);

            o = !string.IsNullOrEmpty(list.InternalName) ? (object)list.InternalName : Convert.DBNull;
            p = Database.GetDbParameter("internalname", o, DBConnection.Connection);
            parameters.Add(p);

            // The stored timestamp is the local clock at call time, not list.LastChangeOn. The
            // in-memory LastChangeOn is not updated, so after a save it differs from the stored
            // value until the list is read again.
            p = Database.GetDbParameter("lastchangeon", DateTime.Now, DBConnection.Connection);
            parameters.Add(p);
                
            p = Database.GetDbParameter("revision", list.Revision, DBConnection.Connection);
            parameters.Add(p);

            return parameters;
        }
        
         /// <summary>
         /// Maps one row by column name, so it works with the Select * queries. A NULL Id becomes
         /// -1, a NULL Name or InternalName becomes null and a NULL Revision becomes 0.
         /// LastChangeOn goes through DateTimeConverter with DateTime.MinValue as the fallback. It
         /// never returns null, so the callers' null checks always pass.
         /// </summary>
         private RegexList CreateRegexListFromReader(IDataReader reader)
        {
            RegexList list = new RegexList();

            object o = reader["Id"];
            list.Id = (o != null) && (o != System.DBNull.Value) ? Convert.ToInt32(o) : -1;

            o = reader["Name"];
            list.Name = (o != null) && (o != System.DBNull.Value) ? o.ToString() : null;

            o = reader["InternalName"];
            list.InternalName = (o != null) && (o != System.DBNull.Value) ? o.ToString() : null;

            o = reader["Revision"];
            list.Revision = (o != null) && (o != System.DBNull.Value) ? Convert.ToInt32(o) : 0;

            list.LastChangeOn = valreza.AF.Common.Converter.DateTimeConverter.ToDateTime(reader["LastChangeOn"],
                                                                                         DateTime.MinValue, false);
            
            return list;
        }

        #endregion private

        #region Crud
        /// <summary>
        /// Inserts only the list row, not its elements, and writes the new key into regexList.Id.
        /// The key comes from the output parameter when GetOracleOutputParameter returns one, and
        /// otherwise from the scalar result of scope_identity().
        /// </summary>
        public void InsertRegexList(RegexList regexList)
        {
            string sql = @"INSERT INTO RegexLists (Name, LastChangeOn, Revision, InternalName)VALUES (@namex,@lastchangeon, @revision, @internalname);SELECT scope_identity();";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand com = Statics.GetCommand(sql, DBConnection))
                {
                    IEnumerable<DbParameter> parameters = GetInsertOrUpdateParameters(regexList);
                    foreach (DbParameter p in parameters)
                    {
                        com.Parameters.Add(p);
                    }
                    DbParameter op = Database.GetOracleOutputParameter(DBConnection.Connection);
                    Int32 id;
                    if (op != null)
                    {
                        com.Parameters.Add(op);
                        com.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(op.Value);
                    }
                    else
                    {
                        id = Convert.ToInt32(com.ExecuteScalarWithRetry());
                    }
                    // Id is assigned only after the command has run, so a failed insert leaves the
                    // list's previous Id in place.
                    regexList.Id = id;
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Updates the row whose Id equals regexList.Id and leaves the elements alone. The
        /// affected-row count is not checked, so an Id with no stored row changes nothing and
        /// raises no error.
        /// </summary>
        public void UpdateRegexList(RegexList regexList)
        {
            string sql = @"UPDATE RegexLists SET Name=@namex,LastChangeOn=@lastchangeon, Revision=@revision, InternalName=@internalname WHERE Id=@idx;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand com = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("idx", regexList.Id, DBConnection.Connection);
                    com.Parameters.Add(p);
                    IEnumerable<DbParameter> parameters = GetInsertOrUpdateParameters(regexList);
                    foreach (DbParameter dbParameter in parameters)
                    {
                        com.Parameters.Add(dbParameter);
                    }
                    com.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Deletes only the RegexLists row by Id. Rows in RegexListElements are not touched by this
        /// statement, and regexList.Id keeps its value.
        /// </summary>
        public void DeleteRegexList(RegexList regexList)
        {
            try
            {
                string sql = @"DELETE FROM RegexLists WHERE Id=@rglid;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand com = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("rglid", regexList.Id, DBConnection.Connection);
                    com.Parameters.Add(p);
                    com.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns every list with its elements loaded. FillRegexes runs its own command on the
        /// same connection while this reader is still open and positioned on the current row.
        /// </summary>
        public List<RegexList> GetRegexLists()
        {
            List<RegexList> lists = new List<RegexList>();
            string sql = @"Select * FROM RegexLists;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand com = Statics.GetCommand(sql, DBConnection))
                using (IDataReader reader = com.ExecuteReaderWithRetry())
                {
                    // The null-conditional test ends the loop at once when the reader is null, so
                    // the method then returns an empty list.
                    while (reader?.Read() == true)
                    {
                        RegexList list = CreateRegexListFromReader(reader);
                        if (list != null)
                        {
                            FillRegexes(list);
                            lists.Add(list);
                        }
                    }
                    return lists;
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the first row whose Id matches, with its elements filled. It returns null when
        /// no row matches or the reader is null.
        /// </summary>
        public RegexList GetRegexList(int id)
        {
            string sql = @"Select *  FROM RegexLists where Id=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand com = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("id", id, DBConnection.Connection);
                    com.Parameters.Add(p);

                    using (IDataReader reader = com.ExecuteReaderWithRetry())
                    {
                        if ((reader != null) && reader.Read())
                        {
                            RegexList regexList = CreateRegexListFromReader(reader);
                            if (regexList != null)
                            {
                                FillRegexes(regexList);
                                return regexList;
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
        /// Replaces the list's elements with the rows stored under list.Id. Columns are read by
        /// position in the order of the SELECT, with 0 as Id, 1 as Regex, 2 as Source, 3 as
        /// IsActive and 4 as ImportHitCount, so the column list and the ordinals must change
        /// together. Source is read with GetByte and cast to RegexListElementSource, so the column
        /// must come back as a byte value.
        /// </summary>
        public void FillRegexes(RegexList list)
        {
            string sql =
                @"SELECT Id, Regex, Source, IsActive, ImportHitCount FROM RegexListElements WITH (NOLOCK) WHERE RegexListId=@rglid;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                // Clearing first stops a second call from duplicating elements. The clear runs
                // before the query, so if the query fails the list is left empty.
                list.Regexes.BaseList.Clear();
                using (IDbCommand com = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("rglid", list.Id, DBConnection.Connection);
                    com.Parameters.Add(p);
                    using (IDataReader reader = com.ExecuteReaderWithRetry())
                    {
                        while (reader?.Read() == true)
                        {
                            string regex = reader.GetString(1);
                            // A row whose Regex is an empty string is skipped and never reaches
                            // the list.
                            if (string.IsNullOrEmpty(regex))
                                continue;
                            RegexListElement e = new RegexListElement
                            {
                                Id = reader.GetInt32(0),
                                Regex = regex,
                                Source = (RegexListElementSource) reader.GetByte(2),
                                IsActive = reader.GetBoolean(3),
                                ImportHitCount = reader.GetInt32(4)
                            };

                            list.Regexes.Add(e);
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
        /// Deletes elements marked Remove or Unknown. When every element in BaseList qualifies, one
        /// statement deletes all rows stored under the list's Id, including rows missing from
        /// BaseList. Otherwise each element is deleted by its own Id. For example, with three
        /// elements all marked Remove, one delete by RegexListId runs; with two of the three marked
        /// Remove, two deletes by Id run.
        /// </summary>
        public void DeleteRegexListElements(RegexList regexList)
        {
            RegexListElement[] reToDelete = regexList.Regexes.BaseList
                .Where(x =>
                    x.DataAction.Equals(RegexListElementAction.Remove) ||
                    x.DataAction.Equals(RegexListElementAction.Unknown)).ToArray();
            // An empty BaseList also takes this branch, because 0 equals 0, and it removes every
            // stored element of the list.
            if (reToDelete.Length == regexList.Regexes.BaseList.Count)
            {
                string sql = @"DELETE FROM RegexListElements where RegexListId=@rglid;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand com = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("rglid", regexList.Id, DBConnection.Connection);
                    com.Parameters.Add(p);
                    com.ExecuteNonQueryWithRetry();
                }
            }
            else
            {
                // The adjusted statement is built once and reused for each element. Each element
                // still gets a fresh command and parameter.
                string sql = @"DELETE FROM RegexListElements where Id=@id;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                foreach (RegexListElement e in reToDelete)
                {
                    using (IDbCommand com = Statics.GetCommand(sql, DBConnection))
                    {
                        DbParameter p = Database.GetDbParameter("id", e.Id, DBConnection.Connection);
                        com.Parameters.Add(p);
                        com.ExecuteNonQueryWithRetry();
                    }
                }
            }
        }

        /// <summary>
        /// Writes back each element marked Modify with one UPDATE by its Id. RegexListId is not
        /// part of the statement, so an element cannot move to another list this way.
        /// </summary>
        public void UpdateRegexListElements(RegexList regexList)
        {
            IEnumerable<RegexListElement> reToUpdate =
                regexList.Regexes.BaseList.Where(x => x.DataAction.Equals(RegexListElementAction.Modify));
            string sql = @"UPDATE RegexListElements SET Regex=@regex, Source=@source, IsActive=@isactive, ImportHitCount=@importhitcount where Id=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            foreach (RegexListElement e in reToUpdate)
            {
                using (IDbCommand com = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("id", e.Id, DBConnection.Connection);
                    com.Parameters.Add(p);
                    p = Database.GetDbParameter("regex", e.Regex, DBConnection.Connection);
                    com.Parameters.Add(p);
                    p = Database.GetDbParameter("source", e.Source, DBConnection.Connection);
                    com.Parameters.Add(p);
                    p = Database.GetDbParameter("isactive", e.IsActive, DBConnection.Connection);
                    com.Parameters.Add(p);
                    p = Database.GetDbParameter("importhitcount", e.ImportHitCount, DBConnection.Connection);
                    com.Parameters.Add(p);
                    com.ExecuteNonQueryWithRetry();
                }
            }
        }
        /// <summary>
        /// Inserts elements marked Unknown or Add under regexList.Id, which must already hold the
        /// list's stored key, for example after InsertRegexList. Each element's new key is written
        /// into its Id as soon as its own insert finishes. Because the filter looks only at
        /// DataAction, assigning Id during the loop does not change which elements are picked.
        /// </summary>
        public void InsertRegexListElements(RegexList regexList)
        {
            IEnumerable<RegexListElement> reToInsert =
                regexList.Regexes.BaseList.Where(x => x.DataAction.Equals(RegexListElementAction.Unknown) || x.DataAction.Equals(RegexListElementAction.Add));
            foreach (RegexListElement e in reToInsert)
            {
                // This statement is passed through the Oracle adjustment. On Oracle the id comes
                // back through an output parameter, otherwise from ExecuteScalar.
                string sql = Database.AdjustSqlCommandForOracle(@"INSERT INTO RegexListElements (RegexListId, Regex, Source, IsActive, ImportHitCount)VALUES (@rglid, @regex, @source, @isactive, @importhitcount); SELECT scope_identity();", DBConnection.Connection);
                using (IDbCommand com = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("rglid", regexList.Id, DBConnection.Connection);
                    com.Parameters.Add(p);
                    p = Database.GetDbParameter("regex", e.Regex, DBConnection.Connection);
                    com.Parameters.Add(p);
                    p = Database.GetDbParameter("source", e.Source, DBConnection.Connection);
                    com.Parameters.Add(p);
                    p = Database.GetDbParameter("isactive", e.IsActive, DBConnection.Connection);
                    com.Parameters.Add(p);
                    p = Database.GetDbParameter("importhitcount", e.ImportHitCount, DBConnection.Connection);
                    com.Parameters.Add(p);
                    DbParameter op = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (op != null)
                    {
                        com.Parameters.Add(op);
                        com.ExecuteNonQueryWithRetry();
                        e.Id = Convert.ToInt32(op.Value);
                    }
                    else
                    {
                        e.Id = Convert.ToInt32(com.ExecuteScalarWithRetry());
                    }
                }
            }
        }
        #endregion

        #region helper

        /// <summary>
        /// Passes the table name RegexLists, the list id and the caller's timestamp to
        /// LastChangeOnForEntityChanged, and returns its answer unchanged.
        /// </summary>
        public bool LastChangeOnChangedForRegexList(DateTime lastChangeOn, int regexListId)
        {
            return LastChangeOnForEntityChanged("RegexLists", regexListId, lastChangeOn);
        }

        #endregion

        /// <summary>
        /// One logger shared by all instances; the catch blocks record the exception here before
        /// rethrowing it.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(RegexListRepository));
    }
}
