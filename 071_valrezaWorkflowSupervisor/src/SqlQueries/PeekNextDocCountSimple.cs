/*
 * Builds a SELECT counting every document whose Lock is 0, with no workflow, step or station
 * filter.
 */
using valreza.Workflow.Core.Data;

namespace valreza.Workflow.Supervisor.SqlQueries
{
    public class PeekNextDocCountSimple : SqlStmtSELECTMsSql
    {
        public PeekNextDocCountSimple()
        {
            _table_name = "Documents";
            _field_list = new[] { " COUNT([Id]) " };
            _where_clause = string.Format(" (Lock = 0)");
        }
    }
}
