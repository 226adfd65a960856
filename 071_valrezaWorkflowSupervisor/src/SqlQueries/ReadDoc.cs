/*
 * Builds a SELECT of caller-chosen columns for the Documents row with the given ID; fieldsIn is
 * used as is, so its order sets the order of the result columns.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// Provides the query to read the data of a document into the dispatcher.
    /// </summary>
    public class ReadDoc : SqlStmtSELECTMsSql
    {
        public ReadDoc(string docIdIn, string[] fieldsIn)
                                : base()
        {
            _table_name = "Documents";

            _field_list = fieldsIn;

            _where_clause = string.Format(" ID = '{0}' ", SqlEscape.Text(docIdIn));
        }
    }
}
