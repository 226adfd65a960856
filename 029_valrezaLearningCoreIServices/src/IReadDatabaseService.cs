/*
 * Reads database content: all table names, a whole table by name, or the rows of a caller-supplied
 * SQL query as a DataTable.
 */
using System.Collections.Generic;
using System.Data;
using valreza.Learning.Domain.ValueObjects.Profiles;

namespace valreza.Learning.Core.IServices
{
    public interface IReadDatabaseService
    {
        List<string> GetAllTableNames();
        DataTable GetContentOfTable(string tableName);
        DataTable GetContentByQuery(string sqlQuery); 
    }
}
