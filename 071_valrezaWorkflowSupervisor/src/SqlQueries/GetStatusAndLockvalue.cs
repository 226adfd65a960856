/*
 * Builds a SELECT of Lock and Status, in that order, for the Documents row with the given ID, so
 * column 0 holds the lock and column 1 the status.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// gets the status and lockvalue of a given document
    /// </summary>
    public class GetStatusAndLockvalue : SqlStmtSELECTMsSql
    {
        public GetStatusAndLockvalue(string docIdIn) : base()
        {
            _table_name = "Documents";

            _field_list = new string[] {
                " Lock ",
                "Status"
            };

            _where_clause = string.Format(" ID = '{0}' ", SqlEscape.Text(docIdIn));

        }
    }
}
