/*
 * Builds a SELECT of the Status column for the Documents row with the given ID, which is
 * quote-escaped before it is placed in the filter.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// gets the status of a given document
    /// </summary>
    public class GetStatus : SqlStmtSELECTMsSql
    {
        public GetStatus(string docIdIn) : base()
        {
            _table_name = "Documents";

            _field_list = new string[] {
                " Status "
            };

            _where_clause = string.Format(" ID = '{0}' ", SqlEscape.Text(docIdIn));

        }
    }
}
