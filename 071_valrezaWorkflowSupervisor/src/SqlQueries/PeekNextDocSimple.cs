/*
 * Builds a SELECT of Id, Lock and NextStep for all documents with Lock 0, ordered by the same
 * priority and SLA columns.
 */
using valreza.Workflow.Core.Data;

namespace valreza.Workflow.Supervisor.SqlQueries
{
    public class PeekNextDocSimple : SqlStmtSELECTMsSql
    {
        public PeekNextDocSimple()
        {
            _table_name = "Documents";
            _field_list = new[] { " [Id], Lock, NextStep " };
            _where_clause = string.Format(" Lock = 0 ");

            _orderby = " Prio1, Prio2, SlaEndDate, CreationTime, OriginHint ";
        }
    }
}
