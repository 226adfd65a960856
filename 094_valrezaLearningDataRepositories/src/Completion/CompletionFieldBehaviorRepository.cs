/*
 * Stores and reads DoctypeDisplaySettingContainer objects in the CompletionFieldBehaviourSettings
 * table. Each whole object is kept as a binary-serialized blob in the Data column, next to
 * separate Id, FieldId, TableId and LastChangeOn columns. Inserts and updates serialize the
 * container and stamp LastChangeOn with local time, and inserts also write the generated key back
 * into the object. Reads deserialize the blob and then overwrite Id, FieldId, TableId and
 * LastChangeOn from the row's columns, so the column values win over whatever the blob holds.
 * Errors raised inside the database step are logged and rethrown, while argument checks throw
 * before any logging.
 */
using valreza.AF.Common.Converter;
using valreza.AF.Common.Serialization;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Completion;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using logging = valreza.AF.Common.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace valreza.Learning.Data.Repositories.Completion
{
    public class CompletionFieldBehaviorRepository : RepositoryBase, ICompletionFieldBehaviorRepository
    {
        /// <summary>
        /// One static logger shared by every instance and used by every catch block below.
        /// </summary>
        private static readonly logging.ILog Log = logging.LogManager.GetLogger(typeof (CompletionFieldBehaviorRepository));
        
        public CompletionFieldBehaviorRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        { }

        /// <summary>
        /// The reader must already be positioned on a row by the caller. The method returns null
        /// when the reader is null or closed, when Data is DBNull, or when deserialization yields
        /// null, and callers treat that null as no container.
        /// </summary>
        private DoctypeDisplaySettingContainer GetContainerFromReader(IDataReader reader)
        {
            if (reader != null && !reader.IsClosed)
            {
                //Get Data and deserialize it into a DoctypeDisplaySettingContainer
                var data = reader["Data"];
                if (data != DBNull.Value)
                {
                    var byteData = (byte[]) data;
                    var container = BinarySerializer.Deserialize<DoctypeDisplaySettingContainer>(byteData);

                    if (container != null)
                    {
                        // These are unboxing casts, so the provider must return Int32 values; a
                        // boxed long or decimal here would throw InvalidCastException.
                        container.Id = (int) reader["Id"];
                        container.FieldId = (int) reader["FieldId"];
                        // Going through text lets any integer-valued provider type through: a
                        // boxed long 7 becomes "7" and then 7. A DBNull TableId maps to null,
                        // which the by-field lookups and deletes treat as IS NULL.
                        container.TableId = reader["TableId"] != DBNull.Value
                            ? int.Parse(reader["TableId"]?.ToString() ?? "")
                            : (int?) null;
                        // DateTime.MinValue is passed as the fallback value for this column.
                        container.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"], DateTime.MinValue, false);
                        return container;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// An Id above zero means the row is already stored, so only containers with Id zero or
        /// less can be inserted. A null container and a FieldId of zero or less both raise
        /// ArgumentNullException.
        /// </summary>
        public void InsertSettingContainer(DoctypeDisplaySettingContainer container)
        {
            if (container == null || container.FieldId <= 0)
                throw new ArgumentNullException(nameof(container));
            if (container.Id > 0)
                throw new InvalidOperationException("The container already exists in the database");

            // The batch inserts the row and then selects the new identity, which the ExecuteScalar
            // branch below reads. The text is passed through AdjustSqlCommandForOracle before it
            // runs.
            var sqlCommand =
                "INSERT INTO CompletionFieldBehaviourSettings (FieldId, TableId, Data, LastChangeOn)" +
                " VALUES (@fieldid, @tableId, @datax, @LastChangeOnX);" +
                "SELECT scope_Identity();";
            sqlCommand = sqlCommand.AdjustSqlCommandForOracle(DBConnection.Connection);
            try
            {
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var param = Database.GetDbParameter("fieldid", container.FieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("tableId", container.TableId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    // The blob is serialized before LastChangeOn is restamped and while Id is
                    // still unset. The stored blob therefore holds stale values, which
                    // GetContainerFromReader replaces from the columns on every read.
                    param = Database.GetDbParameter("datax", BinarySerializer.Serialize(container), DBConnection.Connection);
                    command.Parameters.Add(param);
                    container.LastChangeOn = DateTime.Now;
                    param = Database.GetDbParameter("LastChangeOnX", container.LastChangeOn, DBConnection.Connection);
                    command.Parameters.Add(param);

                    // When this returns a parameter, the new key comes back through it and the
                    // statement runs as a non-query. Otherwise the key is the scalar result of the
                    // SELECT.
                    param = Database.GetOracleOutputParameter(DBConnection.Connection);
                    int newId;
                    if (param != null)
                    {
                        command.Parameters.Add(param);
                        command.ExecuteNonQueryWithRetry();
                        newId = Convert.ToInt32(param.Value);
                    }
                    else
                    {
                        newId = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    }

                    // Id is assigned only after the statement succeeds. If it fails, the container
                    // keeps its old Id, but LastChangeOn has already been changed.
                    container.Id = newId;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the rows for one field and table and returns the affected row count. A null
        /// tableId matches only rows whose TableId is NULL, not every table;
        /// DeleteAllSettingContainerForField covers all tables.
        /// </summary>
        public int DeleteSettingContainer(int fieldId, int? tableId)
        {
            if (fieldId <= 0)
                throw new ArgumentNullException(nameof(fieldId));
            try
            {
                // SQL comparisons with = NULL never match, so the null case needs IS NULL. The
                // tableId parameter is added only when its placeholder appears in the text.
                var sqlCommand =
                    "DELETE FROM CompletionFieldBehaviourSettings WHERE FieldId=@fieldid AND " +
                    (tableId.HasValue ? "TableId=@tableId;" : "TableId IS NULL;");
                sqlCommand = sqlCommand.AdjustSqlCommandForOracle(DBConnection.Connection);
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    if (tableId.HasValue)
                    {
                        param = Database.GetDbParameter("tableId", tableId, DBConnection.Connection);
                        command.Parameters.Add(param);
                    }
                    return command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes every row for the field whatever its TableId, null included, and returns how
        /// many rows went.
        /// </summary>
        public int DeleteAllSettingContainerForField(int fieldId)
        {
            if (fieldId <= 0)
                throw new ArgumentNullException(nameof(fieldId));
            try
            {
                var sqlCommand =
                    "DELETE FROM CompletionFieldBehaviourSettings WHERE FieldId=@fieldid;";
                sqlCommand = sqlCommand.AdjustSqlCommandForOracle(DBConnection.Connection);
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    return command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes by primary key only. container.Id is not checked here, so the returned count is
        /// the only sign of whether a row matched.
        /// </summary>
        public int DeleteSettingContainer(DoctypeDisplaySettingContainer container)
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));
            try
            {
                var sqlCommand =
                    "DELETE FROM CompletionFieldBehaviourSettings WHERE Id=@idx;";
                sqlCommand = sqlCommand.AdjustSqlCommandForOracle(DBConnection.Connection);
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var param = Database.GetDbParameter("idx", container.Id, DBConnection.Connection);
                    command.Parameters.Add(param);
                    return command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Only Data and LastChangeOn are rewritten. A changed FieldId or TableId reaches just the
        /// blob, and the next read replaces it with the unchanged column values.
        /// </summary>
        public void UpdateSettingContainer(DoctypeDisplaySettingContainer container)
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));
            if (container.Id <= 0)
                throw new InvalidOperationException("Container does not exist in database");
            try
            {
                var sqlCommand =
                    "UPDATE CompletionFieldBehaviourSettings SET Data=@datax, LastChangeOn=@LastChangeOnX WHERE Id=@idx;";

                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var param = Database.GetDbParameter("datax", BinarySerializer.Serialize(container), DBConnection.Connection);
                    command.Parameters.Add(param);
                    // As in the insert, the blob is serialized before the new timestamp is set, so
                    // only the column carries the new LastChangeOn.
                    container.LastChangeOn = DateTime.Now;
                    param = Database.GetDbParameter("LastChangeOnX", container.LastChangeOn, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("idx", container.Id, DBConnection.Connection);
                    command.Parameters.Add(param);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns null when no row has this Id or when its Data cannot become a container. The
        /// NOLOCK hint lets SQL Server read without shared locks, so uncommitted rows may be
        /// returned.
        /// </summary>
        public DoctypeDisplaySettingContainer GetSettingContainer(int id)
        {
            if (id <= 0)
                throw new ArgumentNullException(nameof(id));
            try
            {
                var sqlCommand =
                    "SELECT Id, FieldId, TableId, Data, LastChangeOn FROM CompletionFieldBehaviourSettings WITH (NOLOCK) WHERE Id=@idx;";
                sqlCommand = sqlCommand.AdjustSqlCommandForOracle(DBConnection.Connection);
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var param = Database.GetDbParameter("idx", id, DBConnection.Connection);
                    command.Parameters.Add(param);
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        if (reader.Read())
                        {
                            var container = GetContainerFromReader(reader);
                            return container;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Uses the same TableId null rule as the delete. If several rows match, only the first one
        /// read is returned.
        /// </summary>
        public DoctypeDisplaySettingContainer GetSettingContainerByFieldId(int fieldId, int? tableId)
        {
            if (fieldId <= 0)
                throw new ArgumentNullException(nameof(fieldId));
            try
            {
                var sqlCommand =
                    "SELECT Id, FieldId, TableId, Data, LastChangeOn FROM CompletionFieldBehaviourSettings WHERE FieldId=@fieldid AND " +
                    (tableId.HasValue ? "TableId=@tableId;" : "TableId IS NULL;");
                sqlCommand = sqlCommand.AdjustSqlCommandForOracle(DBConnection.Connection);
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    if (tableId.HasValue)
                    {
                        param = Database.GetDbParameter("tableId", tableId, DBConnection.Connection);
                        command.Parameters.Add(param);
                    }
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        if (reader.Read())
                        {
                            var container = GetContainerFromReader(reader);
                            return container;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads every row in the table. Rows with null Data, or whose Data deserializes to null,
        /// are skipped, and an empty table gives an empty list rather than null.
        /// </summary>
        public List<DoctypeDisplaySettingContainer> GetSettingContainers()
        {
            try
            {
                var containers = new List<DoctypeDisplaySettingContainer>();
                var sqlCommand =
                    "SELECT Id, FieldId, TableId, Data, LastChangeOn FROM CompletionFieldBehaviourSettings WITH (NOLOCK);";
                sqlCommand = sqlCommand.AdjustSqlCommandForOracle(DBConnection.Connection);
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var container = GetContainerFromReader(reader);
                            if (container != null)
                                containers.Add(container);
                        }
                    }
                }
                return containers;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }
    }
}
