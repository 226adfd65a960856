/*
 * Builds a SELECT of NextStep from Documents for one document ID, with single quotes in the ID
 * doubled so it stays inside the SQL string literal.
 */
using System;
using valreza.Workflow.Core.Data;

namespace valreza.Workflow.Supervisor.SqlQueries
{
    public class CheckCanOpenSimple : SqlStmtSELECTMsSql
    {
        public CheckCanOpenSimple(string docIdIn)
        {
            _table_name = "Documents";

            _field_list            = new string[]
                                     {
                                         " NextStep "
                                     };

            _where_clause = string.Format(" (ID = '{0}')", docIdIn?.Replace("'", "''"));
        }
    }
}
