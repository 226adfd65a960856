/*
 * Stores and reads task run records and task definitions through ADO.NET commands built on the
 * unit of work's connection. Each query string is first passed to
 * Database.AdjustSqlCommandForOracle, then wrapped by Statics.GetCommand and run with a retry
 * helper. InsertTaskProtokoll writes one record and copies the generated key back onto the object.
 * It takes that key either from a provider output parameter or from the scalar result of
 * scope_Identity(). Reader rows are turned into entities by the two mapping methods, and every
 * public method logs a failure before rethrowing it unchanged.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Domain.Entities.Tasks;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.AF.Common.Converter;

#endregion

namespace valreza.Learning.Data.Repositories.Tasks
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class TaskRepository : RepositoryBase, ITaskRepository
    {
        #region Constructoren
        /// <summary>
        /// Only hands the unit of work to RepositoryBase; the repository keeps no per-instance
        /// state of its own.
        /// </summary>
        public TaskRepository(IUnitOfWork unitOfWork)
                    : base(unitOfWork)
        {
        }
        #endregion

        #region Public methods
        /// <summary>
        /// One logger shared by all instances; each catch block writes the exception here and then
        /// rethrows it with throw; so the caller still sees the original stack trace.
        /// </summary>
        private static readonly ILog _log =
                                LogManager.GetLogger(typeof(TaskRepository));

        public void InsertTaskProtokoll(TaskProtokoll taskProtokoll)
        {
            if (taskProtokoll == null) throw new ArgumentNullException("taskProtokoll");
            // Placeholder only: the object's Id is assigned solely after a key has been read, so a
            // failed insert leaves the caller's Id untouched.
            var id = -1;


            const string sqlstr =
                "INSERT INTO TaskProtokolls(TaskId,StartDate,StopDate) VALUES (@taskId,@startDate,@stopDate);" +
                "SELECT scope_Identity();";

            var sqlString = Database.AdjustSqlCommandForOracle(sqlstr, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlString, DBConnection))
                {
                    // The parameter names taskId, startDate and stopDate built by the helper must
                    // match the placeholders in sqlstr.
                    var fields = GetFieldInsertOrUpdateParameters(taskProtokoll);

                    foreach (DbParameter pr in fields)
                    {
                        cmd.Parameters.Add(pr);
                    }

                    // A non-null result selects the output-parameter path, where the key arrives
                    // in outParam.Value after a non-query instead of as a query result.
                    var outParam = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (outParam != null)
                    {
                        cmd.Parameters.Add(outParam);
                        cmd.ExecuteNonQueryWithRetry();

                        id = Convert.ToInt32(outParam.Value);
                    }
                    else
                    {
                        // scope_Identity() yields a numeric value, so Convert.ToInt32 turns, for
                        // example, a decimal 42 into the int 42.
                        id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }
                    taskProtokoll.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #endregion

        #region Private Methods
        private IEnumerable<DbParameter> GetFieldInsertOrUpdateParameters
            (TaskProtokoll taskProtokoll)
        {
            var fields = new List<DbParameter>();

            DbParameter field = Database.GetDbParameter("taskId", taskProtokoll.TaskId, DBConnection.Connection);
            fields.Add(field);

            field = Database.GetDbParameter("startDate", taskProtokoll.StartDate, DBConnection.Connection);
            fields.Add(field);

            field = Database.GetDbParameter("stopDate", taskProtokoll.StopDate, DBConnection.Connection);
            fields.Add(field);

            return fields;
        }

        /// <summary>
        /// Returns the most recently stored row for the task, or null when it has none; rows are
        /// ordered by their generated key, newest first.
        /// </summary>
        public TaskProtokoll GetLastTaskProtokoll(int taskId)
        {
            // Ids of zero or below are rejected before any query is built, reported as an
            // ArgumentNullException.
            if (taskId <= 0) throw new ArgumentNullException("taskId");

            // Rows are sorted newest first by Id and only the first row is read below, so of rows
            // with Id 7, 9 and 12 the one with 12 is returned.
            const string sqlstr = "SELECT DISTINCT * FROM TaskProtokolls WHERE TaskId=@taskId ORDER BY Id DESC;";
            var sqlString = Database.AdjustSqlCommandForOracle(sqlstr, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlString, DBConnection))
                {
                    DbParameter field = Database.GetDbParameter("taskId", taskId, DBConnection.Connection);
                    cmd.Parameters.Add(field);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        if (reader.Read())
                        {
                            var ret = GetTaskProtokollFromReader(reader);
                            return ret;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            // Reached only when the reader had no row for the task.
            return null;
        }

        /// <summary>
        /// Maps the reader's current row; DateTime.MinValue is given as the fallback value for each
        /// of the three date columns.
        /// </summary>
        private TaskProtokoll GetTaskProtokollFromReader(IDataReader readerIn)
        {
            var reader = readerIn.MakeExtended();
            var taskProtokoll = new TaskProtokoll(Convert.ToInt32(reader["Id"]));
            taskProtokoll.StartDate = DateTimeConverter.ToDateTime(reader["StartDate"], DateTime.MinValue);
            taskProtokoll.StopDate = DateTimeConverter.ToDateTime(reader["StopDate"], DateTime.MinValue);
            taskProtokoll.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"], DateTime.MinValue);
            return taskProtokoll;
        }

        /// <summary>
        /// Public so other code can map Tasks rows as well; the row must contain Id, name,
        /// intervall, MaxDelayInMinutes and LastChangeOn.
        /// </summary>
        public Domain.Entities.Tasks.Task GetTaskFromReader(IDataReader readerIn)
        {
            var reader = readerIn.MakeExtended();
            var task = new Domain.Entities.Tasks.Task(Convert.ToInt32(reader["Id"]));
            // TrimEnd drops trailing whitespace, so "Backup   " becomes "Backup".
            task.Name = reader["name"].ToString().TrimEnd();
            task.Intervall = reader["intervall"].ToString().TrimEnd();
            // The stored minute count becomes a TimeSpan, e.g. "90" gives 1 h 30 min; int.Parse
            // throws if the text is not an integer.
            task.MaxDelay = TimeSpan.FromMinutes(int.Parse(reader["MaxDelayInMinutes"].ToString()));
            task.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"], DateTime.MinValue);
            return task;
        }

        /// <summary>
        /// Returns an empty list when the table has no rows; a failure is logged and rethrown
        /// instead of returning a partial list.
        /// </summary>
        public List<Domain.Entities.Tasks.Task> GetAll()
        {
            var tasks = new List<Domain.Entities.Tasks.Task>();

            try
            {
                const string sqlstr = "SELECT DISTINCT * FROM Tasks;";
                var sqlString = Database.AdjustSqlCommandForOracle(sqlstr, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sqlString, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var task = GetTaskFromReader(reader);
                            tasks.Add(task);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return tasks;
        }
        #endregion
    }
}
