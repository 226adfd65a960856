using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Data.IRepositories
{
    /// <summary>
    /// Reports with optional file content. Passing withFile false skips the file data, which suits
    /// list views.
    /// </summary>
    public interface IReportRepository : IRepository, IDisposable
    {
        /// <summary>
        /// Gets all reports
        /// </summary>
        /// <param name="withFile">if set to <c>true</c>, fileContent also gets loaded from db.</param>
        /// <returns></returns>
        List<Report> GetAll(bool withFile);

        /// <summary>
        /// Gets the report with the given id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="withFile">if set to <c>true</c>, fileContent also gets loaded from db.</param>
        /// <returns></returns>
        Report Get(int id, bool withFile);

        /// <summary>
        /// Inserts the report into the database.
        /// </summary>
        /// <param name="report">The report.</param>
        void Insert(Report report);

        /// <summary>
        /// Updates the report in the database.
        /// </summary>
        /// <param name="report">The report.</param>
        void Update(Report report);

        /// <summary>
        /// Deletes the report in the database.
        /// </summary>
        /// <param name="report">The report.</param>
        void Delete(Report report);

        /// <summary>
        /// Creates a datatable contaoning the result of the given sql query.
        /// </summary>
        /// <param name="commandText">The command text.</param>
        /// <returns></returns>
        DataTable GetDataTable(string commandText);

        /// <summary>
        /// Determines whether the given table exists.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>
        ///   <c>true</c> if [the given table exists] [the specified table name]; otherwise, <c>false</c>.
        /// </returns>
        bool TableExists(string tableName);
    }
}
