/*
 * Declares how to list table names and how to return a named table's content or a SQL query's
 * result as a DataTable.
 */
using valreza.AF.Data.Repositories;
using System;
using System.Collections.Generic;
using System.Data;

namespace valreza.Learning.Data.IRepositories
{
    public interface IReadDatabaseRepository : IRepository, IDisposable
    {
        List<string> GetTablenames();

        DataTable GetContentOfTable(string tableName);

        DataTable GetContentByQuery(string sqlQuery);
    }
}
