/*
 * Builds a SELECT that counts the Documents rows with the given ID, so the caller reads one
 * number, which is zero when no such document exists.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// checks if a doc with the given id exists
    /// </summary>
    public class CheckIfDocExists : SqlStmtSELECTMsSql
    {
        public CheckIfDocExists(string docIdIn)
                                : base()
        {
            _table_name = "Documents";

            _field_list = new string[] {

                " Count(Id) "
            };

            _where_clause = string.Format(" ID = '{0}' ", SqlEscape.Text(docIdIn));
        }
    }
}
