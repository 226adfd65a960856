/*
 * Builds a SELECT of the Lock column of the Documents row with the given ID; the id is escaped
 * before it is placed between quotes.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// Provides the query to get the LockRef of the document releasing the lock.
    /// </summary>
    public class GetLockRef : SqlStmtSELECTMsSql
    {
        public GetLockRef(string docIdIn) : base()
        {
            _table_name = "Documents";

            _field_list = new string[] {
                " Lock "
            };

            _where_clause = string.Format(" ID = '{0}' ", SqlEscape.Text(docIdIn));

        }
    }
}
