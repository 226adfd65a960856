/*
 * Builds a SELECT that returns Prio1 and then Prio2 of one Documents row, found by ID, with the id
 * quote-escaped before formatting.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// gets the Priority 1and 2 of a given document
    /// </summary>
    public class GetPrio1AndPrio2 : SqlStmtSELECTMsSql
    {
        public GetPrio1AndPrio2(string docIdIn) : base()
        {
            _table_name = "Documents";

            _field_list = new string[] {
                " Prio1 ",
                " Prio2 "
            };

            _where_clause = string.Format(" ID = '{0}' ", SqlEscape.Text(docIdIn));

        }
    }
}
