/*
 * Stores and loads CustomConditionType records in the CustomConditionTypes table with hand-written
 * parameterized SQL over the connection supplied by the unit of work. Each public method follows
 * the same order: check its arguments, pass the SQL text through
 * Database.AdjustSqlCommandForOracle, build a command from the adjusted text, bind values with
 * Database.GetDbParameter, and run it through a retrying execute call. Create and Delete also ask
 * for an Oracle output parameter and act differently depending on whether one comes back.
 * Row-to-object mapping is done only by the private Read(IDataReader), and every failure is logged
 * to the shared logger and rethrown.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace valreza.Learning.Data.Repositories.Lookup
{
    /// <summary>
    /// custom condition type repository
    /// </summary>
    public class CustomConditionTypeRepository : RepositoryBase, ICustomConditionTypeRepository
    {
        /// <summary>
        /// One logger shared by all instances; each catch block writes the exception here before
        /// rethrowing it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CustomConditionTypeRepository));

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="unitOfWork"></param>
        public CustomConditionTypeRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {

        }

        /// <summary>
        /// Does nothing; each command and reader is disposed by the using block of the method that
        /// creates it.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// create
        /// </summary>
        /// <param name="customConditionType"></param>
        /// <returns></returns>
        public int Create(CustomConditionType customConditionType)
        {
            // A null entity is rejected before any SQL is prepared.
            if (customConditionType == null)
                throw new ArgumentNullException("customConditionType");

            // Both the output-parameter branch and the scalar branch assign this, so a call that
            // completes never returns the initial value.
            var result = -1;
            // The INSERT and the SELECT scope_identity() run as one batch, so the scalar result is
            // the Id generated by this insert.
            var insertValue = "INSERT INTO CustomConditionTypes (Name, TypeName, IsActive) VALUES (@name, @typeName, @isActive);SELECT scope_identity();";

            // The text is adjusted for the current connection before the command is built, so the
            // command is created from the adjusted text.
            insertValue = Database.AdjustSqlCommandForOracle(insertValue, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(insertValue, DBConnection.Connection))
                {
                    // Starts from an empty parameter collection before the three column values are
                    // bound.
                    cmd.Parameters.Clear();
                    var nameParameter = Database.GetDbParameter("name", customConditionType.Name, DBConnection.Connection);
                    cmd.Parameters.Add(nameParameter);

                    var typeNameParam = Database.GetDbParameter("typeName", customConditionType.TypeName, DBConnection.Connection);
                    cmd.Parameters.Add(typeNameParam);

                    var isActiveParam = Database.GetDbParameter("isActive", customConditionType.IsActive, DBConnection.Connection);
                    cmd.Parameters.Add(isActiveParam);

                    // The returned value decides how the new Id is read: from this parameter after
                    // a non-query execute, or from the batch's scalar result.
                    DbParameter idParam = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (idParam != null) // != true if an ms sql db is in use
                    {
                        cmd.Parameters.Add(idParam);
                        cmd.ExecuteNonQueryWithRetry();
                        // The parameter's Value is only meaningful after the command has run, so
                        // it is read after ExecuteNonQueryWithRetry.
                        result = Convert.ToInt32(idParam.Value);
                    }
                    else
                        result = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // A bare throw rethrows the original exception with its stack trace, so callers
                // see the database error, not a wrapped one.
                throw;
            }

            return result;
        }

        /// <summary>
        /// read
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CustomConditionType Read(int id)
        {
            // Ids of zero or below are rejected without touching the database.
            if (id <= 0)
                throw new ArgumentOutOfRangeException("CustomConditionType Id");

            var selectSql = "SELECT * FROM CustomConditionTypes WITH (NOLOCK) WHERE Id=@id";
            selectSql = Database.AdjustSqlCommandForOracle(selectSql, DBConnection.Connection);

            try
            {
                using (IDbCommand selectCommand = Statics.GetCommand(selectSql, DBConnection.Connection))
                {
                    var idPara = Database.GetDbParameter("id", id, DBConnection.Connection);
                    selectCommand.Parameters.Add(idPara);
                    // The loop returns on the first row, so at most one entity is built; with no
                    // row the reader is disposed and the method falls through to return null.
                    using (IDataReader reader = selectCommand.ExecuteReaderWithRetry())
                        while (reader.Read())
                            return Read(reader);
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
        /// Both arguments must be non-empty, but a row matches when either its Name or its TypeName
        /// is equal. If one row matches the name and another the type name, the one returned is
        /// whichever the database yields first, since there is no ORDER BY.
        /// </summary>
        public CustomConditionType Read(string name, string typeName)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentOutOfRangeException("name");

            if (string.IsNullOrEmpty(typeName))
                throw new ArgumentOutOfRangeException("typeName");

            var selectSql = "SELECT * FROM CustomConditionTypes WITH (NOLOCK) WHERE Name=@name OR TypeName=@typeName";
            selectSql = Database.AdjustSqlCommandForOracle(selectSql, DBConnection.Connection);

            try
            {
                using (IDbCommand selectCommand = Statics.GetCommand(selectSql, DBConnection.Connection))
                {
                    var namePara = Database.GetDbParameter("name", name, DBConnection.Connection);
                    selectCommand.Parameters.Add(namePara);

                    var typeNamePara = Database.GetDbParameter("typeName", typeName, DBConnection.Connection);
                    selectCommand.Parameters.Add(typeNamePara);

                    using (IDataReader reader = selectCommand.ExecuteReaderWithRetry())
                        while (reader.Read())
                            return Read(reader);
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
        /// update
        /// </summary>
        /// <param name="customConditionType"></param>
        /// <returns></returns>
        public bool Update(CustomConditionType customConditionType)
        {
            if (customConditionType == null)
                throw new ArgumentNullException("customConditionType");

            // All three columns are overwritten from the entity, and the row is chosen by the
            // entity's Id.
            const string updateSql = "UPDATE CustomConditionTypes Set Name=@name, TypeName=@typeName, IsActive=@isActive WHERE Id=@id;";
            // Left unassigned here; the compiler accepts it because the catch block always
            // rethrows.
            bool result;
            var finalQuery = Database.AdjustSqlCommandForOracle(updateSql, DBConnection.Connection);

            try
            {
                using (IDbCommand updateCommand = Statics.GetCommand(finalQuery, DBConnection.Connection))
                {
                    var idParam = Database.GetDbParameter("id", customConditionType.Id, DBConnection.Connection);
                    updateCommand.Parameters.Add(idParam);

                    var nameParam = Database.GetDbParameter("name", customConditionType.Name, DBConnection.Connection);
                    updateCommand.Parameters.Add(nameParam);

                    var typeNameParam = Database.GetDbParameter("typeName", customConditionType.TypeName, DBConnection.Connection);
                    updateCommand.Parameters.Add(typeNameParam);

                    var isActiveParam = Database.GetDbParameter("isActive", customConditionType.IsActive, DBConnection.Connection);
                    updateCommand.Parameters.Add(isActiveParam);

                    // True only when exactly one row changed; an Id with no matching row gives 0
                    // and so false.
                    result = updateCommand.ExecuteNonQueryWithRetry() == 1;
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
        /// delete
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool Delete(int id)
        {
            // Ids of zero or below throw instead of returning false.
            if (id <= 0)
                throw new ArgumentOutOfRangeException("id");

            var result = false;
            const string deleteSql = "DELETE FROM CustomConditionTypes WHERE Id=@id;";
            var finalQuery = Database.AdjustSqlCommandForOracle(deleteSql, DBConnection.Connection);

            try
            {
                using (IDbCommand deleteCommand = Statics.GetCommand(finalQuery, DBConnection.Connection))
                {
                    var idParam = Database.GetDbParameter("id", id, DBConnection.Connection);
                    deleteCommand.Parameters.Add(idParam);

                    // Just add a return parameter if an Oracle is in use. Otherwise the application won't run with MsSqlDbServer
                    DbParameter rowsParam = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (rowsParam != null)
                        deleteCommand.Parameters.Add(rowsParam);
                    // Any count that is not negative gives true, so a delete that removes 0 rows
                    // still returns true.
                    result = deleteCommand.ExecuteNonQueryWithRetry() > -1;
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
        /// list
        /// </summary>
        /// <returns></returns>
        public List<CustomConditionType> List()
        {
            const string listQuery = "SELECT * FROM CustomConditionTypes WITH (NOLOCK)";

            var instantList = new List<CustomConditionType>();
            var finalQuery = Database.AdjustSqlCommandForOracle(listQuery, DBConnection.Connection);
            try
            {
                using (IDbCommand listcommand = Statics.GetCommand(finalQuery, DBConnection.Connection))
                {
                    using (IDataReader reader = listcommand.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var newobj = Read(reader);
                            instantList.Add(newobj);
                        }
                    }
                }

                // An empty table yields an empty list, never null.
                return instantList;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Converts each column through ToString and then parses. A DBNull becomes an empty string,
        /// so a null Name or TypeName maps to "" while a null Id or IsActive makes the parse throw.
        /// bool.Parse accepts only the text True or False in any case, so a value whose string form
        /// is 1 or 0 throws FormatException.
        /// </summary>
        private CustomConditionType Read(IDataReader reader)
        {
            var id = int.Parse(reader["Id"].ToString());
            var name = reader["Name"].ToString();
            var typeName = reader["TypeName"].ToString();
            var isActive = bool.Parse(reader["IsActive"].ToString());

            var customConditionType = new CustomConditionType
            {
                Id = id,
                Name = name,
                TypeName = typeName,
                IsActive = isActive
            };

            return customConditionType;
        }
    }
}
