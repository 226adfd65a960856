/*
 * Builds a SELECT of rows from Workflows; with no argument or an empty one, no WHERE clause is set
 * and every workflow is returned.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// Provides the query to read the workflow data out of the DB
    /// </summary>
    public class ReadWorkflowData : SqlStmtSELECT
    {
        public ReadWorkflowData(string name_or_id = "") : base()
        {
            _table_name = "Workflows";

            _field_list = new string[] {
                " Id ", " Name ", " Description ", " Status ", "Storage"
            };

            if (!string.IsNullOrEmpty(name_or_id))
            {
                // The same escaped text is tested against both Id and Name, so a caller may pass
                // either.
                _where_clause = string.Format(" ( Id = '{0}' ) OR ( Name = '{0}' ) ", SqlEscape.Text(name_or_id));
            }
        }
    }
}
