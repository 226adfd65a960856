/*
 * Builds a SELECT that counts every Documents row whose Lock is 0, across all workflows and steps,
 * giving the number of unclaimed documents.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// Picks next doc and count all remaining
    /// </summary>
    public class PickNextDocCountSimple : SqlStmtSELECTMsSql
    {
        public PickNextDocCountSimple() : base()
        {
            _table_name = "Documents";

            _field_list = new string[] {
                " COUNT([Id]) "
            };

            _where_clause = string.Format(
                " (Lock = 0)"
                );
        }
    }
}
