/*
 * Builds a SELECT of the Lock column for one document, matched on ID, NextStep and Status
 * together.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// checks if the current pointer is ok
    /// </summary>
    public class CheckCanReopen : SqlStmtSELECTMsSql
    {
        public CheckCanReopen(string docIdIn, int curStepIn, string curStatusIn)
                                : base()
        {
            _table_name = "Documents";

            _field_list = new string[] {
                " Lock "
            };

            // Id and status are quote-escaped and the step goes in as a bare int, so no row comes
            // back once the step or the status has changed.
            _where_clause = string.Format(" (ID = '{0}') AND (NextStep = {1}) AND (Status = '{2}') ",
                                            SqlEscape.Text(docIdIn), curStepIn, SqlEscape.Text(curStatusIn));
        }
    }
}
