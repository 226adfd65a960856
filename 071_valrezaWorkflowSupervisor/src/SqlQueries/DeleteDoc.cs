/*
 * Builds a DELETE that removes the Documents row whose ID equals the given value, with single
 * quotes doubled by SqlEscape.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// Delete a document from the documents table.
    /// </summary>
    public class DeleteDoc : SqlStmtDELETE
    {
        public DeleteDoc(string docIdIn) : base()
        {
            _table_name = "Documents";
            _where_clause = string.Format(" ID = '{0}' ", SqlEscape.Text(docIdIn));
        }
    }
}
