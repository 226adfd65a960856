/*
 * Builds a SELECT of Id, Lock and NextStep for all unlocked documents, lowest Prio1 first, then
 * Prio2, then oldest CreationTime, with no workflow or step filter.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// Picks next doc
    /// </summary>
    public class PickNextDocSimple : SqlStmtSELECTMsSql
    {
        public PickNextDocSimple() : base()
        {
            _table_name = "Documents";

            _field_list = new string[] {
                " [Id], Lock, NextStep "
            };

            _where_clause = string.Format(
                " Lock = 0 "
                );

            _orderby = " Prio1, Prio2, CreationTime ";
        }
    }
}
